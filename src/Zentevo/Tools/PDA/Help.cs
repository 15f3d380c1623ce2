using System;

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
			Zentevo4CF.OpenApplication(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this._helpFile), string.Empty);
		}
	}
}
