using System.ComponentModel;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	public class HResult
	{
		/// <summary>
		/// Shows the system's message for an error code, with the code itself where showCode is set.
		/// </summary>
		public static void Display(int code, bool showCode, string caption, MessageBoxButtons buttons,
			MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			string message = new Win32Exception(code).Message;
			if(showCode)
				message += " (" + code + ")";
			MessageBox.Show(message, caption, buttons, icon, defaultButton);
		}
	}
}
