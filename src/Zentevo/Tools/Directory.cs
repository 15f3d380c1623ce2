namespace Zentevo.Tools
{
	/// <summary>
	/// Device paths, rooted at \ and joined with \.
	/// </summary>
	public class Directory
	{
		#region -- methods --

		/// <summary>
		/// Tidies a joined path: "\\My Documents\\\\a" gives "\\My Documents\\a".
		/// </summary>
		public static string AdjustPath(string path)
		{
			while(path.IndexOf(@"\\") != -1)
				path = path.Replace(@"\\", @"\");
			return path;
		}

		public static bool IsDir(string path)
		{
			return System.IO.Directory.Exists(path);
		}

		#endregion
	}
}
