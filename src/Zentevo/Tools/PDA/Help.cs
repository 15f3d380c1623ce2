using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// The help file that lies beside the program, opened by the desktop's viewer for it.
	/// </summary>
	public class Help
	{
		private string _helpFile;

		public Help(string helpFile)
		{
			this._helpFile = helpFile;
		}

		public void Open()
		{
			string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this._helpFile);
			try
			{
				ProcessStartInfo info = new ProcessStartInfo(path);
				info.UseShellExecute = true;
				Process.Start(info);
			}
			catch(Exception ex)
			{
				MessageBox.Show("Cannot open " + path + ": " + ex.Message, "Help",
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
		}
	}
}
