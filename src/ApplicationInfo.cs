/*
 * Holds the fixed name and version string that the about form passes on with its system
 * information.
 */
using System.Windows.Forms;
using Zentevo.Tools.PDA;

namespace Zentevo.Voyager
{
	public class ApplicationInfo
	{
		#region -- properties --

		public static string NameAndVersion
		{
			get { return "Voyager 3.1 RC2"; }
		}

		#endregion
	}
}
