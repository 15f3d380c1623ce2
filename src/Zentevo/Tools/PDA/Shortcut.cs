namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Reads the device's shortcut files.
	/// </summary>
	public class Shortcut
	{
		/// <summary>
		/// A .lnk file holds one line, "count#target", with the target possibly quoted; arguments
		/// after a quoted target are left out.
		/// </summary>
		public static string GetTarget(string lnkFile)
		{
			string line = System.IO.File.ReadAllText(lnkFile).Trim();
			string target = line.Substring(line.IndexOf('#') + 1).Trim();
			if(target.StartsWith("\""))
			{
				int end = target.IndexOf('"', 1);
				return end == -1 ? target.Substring(1) : target.Substring(1, end - 1);
			}
			return target;
		}

		/// <summary>
		/// The value of the URL= line of a .url file, or "" without one.
		/// </summary>
		public static string GetTargetURL(string urlFile)
		{
			foreach(string line in System.IO.File.ReadAllLines(urlFile))
				if(line.Trim().ToUpper().StartsWith("URL="))
					return line.Trim().Substring(4);
			return string.Empty;
		}
	}
}
