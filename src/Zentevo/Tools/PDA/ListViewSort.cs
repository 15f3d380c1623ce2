using System;
using System.IO;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Orders the entries of a directory for the file list and the favourites menu.
	/// </summary>
	public class ListViewSort
	{
		#region -- methods --

		/// <summary>
		/// Directories before files, each ordered by the mode and then by name; None leaves the
		/// order the file system gives.
		/// </summary>
		public static void Sort(ref FileSystemInfo[] infos, SortModeEnum mode)
		{
			if(mode == SortModeEnum.None)
				return;
			Array.Sort(infos, delegate(FileSystemInfo a, FileSystemInfo b) { return Compare(a, b, mode); });
		}

		#endregion
		#region -- Implementation --

		private static int Compare(FileSystemInfo a, FileSystemInfo b, SortModeEnum mode)
		{
			bool aIsDir = (a.Attributes & FileAttributes.Directory) != 0;
			bool bIsDir = (b.Attributes & FileAttributes.Directory) != 0;
			if(aIsDir != bIsDir)
				return aIsDir ? -1 : 1;
			int result = 0;
			switch(mode)
			{
				case SortModeEnum.Size:
					// directories have no size of their own, so they stay in name order
					if(!aIsDir)
						result = ((FileInfo)a).Length.CompareTo(((FileInfo)b).Length);
					break;
				case SortModeEnum.DateModified:
					result = a.LastWriteTime.CompareTo(b.LastWriteTime);
					break;
				case SortModeEnum.Attributes:
					result = ((int)a.Attributes).CompareTo((int)b.Attributes);
					break;
			}
			return result != 0 ? result : string.Compare(a.Name, b.Name, true);
		}

		#endregion
	}
}
