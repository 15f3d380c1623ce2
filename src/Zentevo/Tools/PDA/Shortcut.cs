namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Reads the device's shortcut files.
	/// </summary>
	public class Shortcut
	{
		public static string GetTarget(string lnkFile)
		{
			return GetTarget(lnkFile, out _);
		}

		/// <summary>
		/// A .lnk file holds one line, "count#target", with the target possibly quoted; the text after
		/// a quoted target is its arguments.
		/// </summary>
		public static string GetTarget(string lnkFile, out string arguments)
		{
			string line = System.IO.File.ReadAllText(lnkFile).Trim();
			string target = line.Substring(line.IndexOf('#') + 1).Trim();
			arguments = string.Empty;
			if(target.StartsWith("\""))
			{
				int end = target.IndexOf('"', 1);
				if(end == -1)
					return target.Substring(1);
				arguments = target.Substring(end + 1).Trim();
				return target.Substring(1, end - 1);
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
