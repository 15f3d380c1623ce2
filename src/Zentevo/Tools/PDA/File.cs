using System.IO;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// File facts of the device.
	/// </summary>
	public class File
	{
		// The in-ROM bit of the device's file attributes.
		private const FileAttributes InRom = (FileAttributes)0x40;

		/// <summary>
		/// The extension without the dot, as written: "Mail.lnk" gives "lnk"; none gives "".
		/// </summary>
		public static string GetExtension(string path)
		{
			int dot = path.LastIndexOf('.');
			if(dot <= path.LastIndexOfAny(new char[] { '\\', '/' }))
				return string.Empty;
			return path.Substring(dot + 1);
		}

		/// <summary>
		/// The folder in the root that is a mounted store of the device (it carries the temporary
		/// attribute), or "" where there is none.
		/// </summary>
		public static string GetDeviceSpecificFileStoreName()
		{
			foreach(DirectoryInfo dir in new DirectoryInfo(@"\").GetDirectories())
				if((dir.Attributes & FileAttributes.Temporary) != 0)
					return dir.Name;
			return string.Empty;
		}

		public static bool DeviceSpecificFileStore(string path)
		{
			string name = GetDeviceSpecificFileStoreName();
			if(name == string.Empty)
				return false;
			return (path + @"\").ToUpper().StartsWith(@"\" + name.ToUpper() + @"\");
		}

		public static bool IsROM(string path)
		{
			return (System.IO.File.GetAttributes(path) & InRom) != 0;
		}
	}
}
