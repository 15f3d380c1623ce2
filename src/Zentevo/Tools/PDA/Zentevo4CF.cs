using System;
using System.ComponentModel;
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
				bool exists = System.IO.File.Exists(executable);
				if(exists)
					executable = new System.IO.FileInfo(executable).FullName;
				ProcessStartInfo info = new ProcessStartInfo(executable, parameters);
				info.UseShellExecute = true;
				try
				{
					Process.Start(info);
				}
				// Mono starts a program itself, but hands no document or URL to the desktop's opener.
				catch(Win32Exception) when(exists || (Uri.TryCreate(executable, UriKind.Absolute, out Uri uri) && !uri.IsFile))
				{
					Process.Start("xdg-open", "\"" + executable + "\"");
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("Cannot open " + executable + ": " + ex.Message, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
		}
	}
}
