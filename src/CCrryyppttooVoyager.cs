/*
 * Holds two settings, an integer Mode and the AskBeforeClear flag, and ties each one to a registry
 * value of the same name through InitFromRegistry.
 */
using System.Windows.Forms;
using Zentevo.Tools.PDA;

namespace Zentevo.Voyager
{
	public class CCrryyppttooVoyager
	{
		#region -- Implementation --

		private int _mode = 0;
		private bool _askBeforeClear = true;

		public int Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		public bool AskBeforeClear
		{
			get { return _askBeforeClear; }
			set { _askBeforeClear = value; }
		}

		#endregion
		#region -- methods --

		public void InitFromRegistry(ref QRegistry r)
		{
			// The defaults passed here match the field initializers.
			r.Transfer("Mode", ref _mode, 0);
			r.Transfer("AskBeforeClear", ref _askBeforeClear, true);
		}

		#endregion
	}
}
