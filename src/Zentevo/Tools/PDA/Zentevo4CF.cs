using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	public class Zentevo4CF
	{
		/// <summary>
		/// Starts a program, or has the desktop open a document or URL; a failure is shown.
		/// </summary>
		public static void OpenApplication(string executable, string parameters)
		{
			try
			{
				// A device path of an existing file is handed on as this machine's path.
				if(System.IO.File.Exists(executable))
					executable = new System.IO.FileInfo(executable).FullName;
				ProcessStartInfo info = new ProcessStartInfo(executable, parameters);
				info.UseShellExecute = true;
				Process.Start(info);
			}
			catch(Exception ex)
			{
				MessageBox.Show("Cannot open " + executable + ": " + ex.Message, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
		}
	}
}
