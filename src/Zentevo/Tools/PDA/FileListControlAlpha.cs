using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// The list of one directory of the device: its folders and files in the chosen order, with
	/// moving between directories and acting on an item. Paths are the device's: rooted at \ and
	/// joined with \, the directory without a trailing \ except the root.
	/// </summary>
	public class FileListControlAlpha : ListView
	{
		/// <summary>
		/// How the parent's caption follows the directory (the order of the Options dialog's combo).
		/// </summary>
		public enum CaptionModeEnum
		{
			NotControlled,
			TitlePlusDirectory,
			DirectoryOnly
		}

		#region -- Implementation --

		// the settings, transferred to and from the registry by FileListControl
		protected string _appName = string.Empty;
		protected SortModeEnum _sortMode = SortModeEnum.File;
		protected CaptionModeEnum _captionMode = CaptionModeEnum.NotControlled;
		protected bool _showHiddenFiles = false;
		protected bool _showAttrColumn = false;
		protected bool _quickWindowsDirectory = true;
		protected bool _useIcons = false;

		private string _currentDirectory = @"\";
		private bool _recycleIcons = true;
		private Dictionary<string, int> _iconList = null;

		/// <summary>
		/// Puts the list on the parent at the bounds given; it lists nothing until CurrentDirectory
		/// is set.
		/// </summary>
		public FileListControlAlpha(Control parent, int x, int y, int width, int height)
		{
			this.Bounds = new Rectangle(x, y, width, height);
			this.MultiSelect = false;
			this.ShowColumns();
			parent.Controls.Add(this);
		}

		protected override void Dispose(bool disposing)
		{
			// Image lists handed on from another list (RecycleIcons false) stay with their owner.
			if(disposing && this._recycleIcons)
			{
				this.LargeImageList?.Dispose();
				this.SmallImageList?.Dispose();
			}
			base.Dispose(disposing);
		}

		protected void ShowColumns()
		{
			this.Columns.Clear();
			this.Columns.Add("Name", 100, HorizontalAlignment.Left);
			this.Columns.Add("Size", 100, HorizontalAlignment.Right);
			this.Columns.Add("Last change", 120, HorizontalAlignment.Left);
			if(this._showAttrColumn)
				this.Columns.Add("Attributes", 70, HorizontalAlignment.Left);
		}

		/// <summary>
		/// Shows the directory's entries; one that can't be listed is reported and the list stays
		/// as it was (false).
		/// </summary>
		protected virtual bool ListDirectory(string directory)
		{
			FileSystemInfo[] infos;
			try
			{
				infos = new DirectoryInfo(directory).GetFileSystemInfos();
			}
			catch(Exception ex)
			{
				this.ErrorMessage("Cannot open " + directory + ": " + ex.Message);
				return false;
			}
			ListViewSort.Sort(ref infos, this._sortMode);
			// in \Windows every file gets the plain file icon, without looking at its kind
			bool quick = this._quickWindowsDirectory && directory.ToUpper() == @"\WINDOWS";
			this.BeginUpdate();
			this.Items.Clear();
			foreach(FileSystemInfo info in infos)
			{
				if((info.Attributes & FileAttributes.Hidden) != 0 && !this._showHiddenFiles)
					continue;
				ListViewItem item = new ListViewItem(new string[] { info.Name, string.Empty, string.Empty, string.Empty });
				this.ShowFacts(item, info);
				if(this._useIcons && this._iconList != null)
					item.ImageIndex = this._iconList[IconKind(info, quick)];
				this.Items.Add(item);
			}
			this.EndUpdate();
			return true;
		}

		// size, last change and attributes, the columns after the name
		private void ShowFacts(ListViewItem item, FileSystemInfo info)
		{
			FileInfo file = info as FileInfo;
			item.SubItems[1].Text = file != null ? StringSizeInfo.B(file.Length) : string.Empty;
			item.SubItems[2].Text = info.LastWriteTime.ToString("g");
			string attributes = string.Empty;
			if((info.Attributes & FileAttributes.ReadOnly) != 0) attributes += "R";
			if((info.Attributes & FileAttributes.Hidden) != 0) attributes += "H";
			if((info.Attributes & FileAttributes.System) != 0) attributes += "S";
			if((info.Attributes & FileAttributes.Archive) != 0) attributes += "A";
			item.SubItems[3].Text = attributes;
		}

		private static string IconKind(FileSystemInfo info, bool quick)
		{
			if((info.Attributes & FileAttributes.Directory) != 0)
				return "dir";
			if(!quick && File.GetExtension(info.Name).ToUpper() == "LNK")
				return "lnk";
			return "file";
		}

		private static ImageList MakeImageList(int size)
		{
			ImageList images = new ImageList();
			images.ImageSize = new Size(size, size);
			// blank placeholders, one a kind, in the order of IconList
			for(int i = 0; i < 3; i++)
				images.Images.Add(new Bitmap(size, size));
			return images;
		}

		private void ShowCaption()
		{
			switch(this._captionMode)
			{
				case CaptionModeEnum.TitlePlusDirectory:
					this.Parent.Text = this._appName + " - " + this._currentDirectory;
					break;
				case CaptionModeEnum.DirectoryOnly:
					this.Parent.Text = this._currentDirectory;
					break;
			}
		}

		protected string ItemPath(string name)
		{
			return Directory.AdjustPath(this._currentDirectory + @"\" + name);
		}

		protected void ErrorMessage(string message)
		{
			MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		#endregion
		#region -- properties --

		/// <summary>
		/// Setting it lists that directory; one that can't be listed leaves everything as it was.
		/// </summary>
		public virtual string CurrentDirectory
		{
			get { return this._currentDirectory; }
			set
			{
				string directory = Directory.AdjustPath(value).TrimEnd('\\');
				if(directory == string.Empty)
					directory = @"\";
				if(!this.ListDirectory(directory))
					return;
				this._currentDirectory = directory;
				this.ShowCaption();
			}
		}

		public SortModeEnum SortMode
		{
			get { return this._sortMode; }
			set
			{
				this._sortMode = value;
				this.ListDirectory(this._currentDirectory);
			}
		}

		public CaptionModeEnum CaptionMode
		{
			get { return this._captionMode; }
			set
			{
				this._captionMode = value;
				this.ShowCaption();
			}
		}

		public bool ShowHiddenFiles
		{
			get { return this._showHiddenFiles; }
			set
			{
				this._showHiddenFiles = value;
				this.ListDirectory(this._currentDirectory);
			}
		}

		public bool ShowAttrColumn
		{
			get { return this._showAttrColumn; }
			set
			{
				this._showAttrColumn = value;
				this.ShowColumns();
			}
		}

		public bool QuickWindowsDirectory
		{
			get { return this._quickWindowsDirectory; }
			set { this._quickWindowsDirectory = value; }
		}

		/// <summary>
		/// Icons in the list; takes effect with InitControlIcons (at the next start).
		/// </summary>
		public bool UseIcons
		{
			get { return this._useIcons; }
			set { this._useIcons = value; }
		}

		/// <summary>
		/// False where the image lists are shared with another list, which frees them.
		/// </summary>
		public bool RecycleIcons
		{
			get { return this._recycleIcons; }
			set { this._recycleIcons = value; }
		}

		/// <summary>
		/// The image index of each kind of item: "dir", "file", "lnk".
		/// </summary>
		public Dictionary<string, int> IconList
		{
			get { return this._iconList; }
			set { this._iconList = value; }
		}

		/// <summary>
		/// The name of the selected item (the first one of several), or "" with none.
		/// </summary>
		public string CurrentListViewItem
		{
			get { return this.SelectedIndices.Count == 0 ? string.Empty : this.Items[this.SelectedIndices[0]].Text; }
		}

		/// <summary>
		/// The full path of the selected item, or "" with none.
		/// </summary>
		public string CurrentItem
		{
			get { return this.SelectedIndices.Count == 0 ? string.Empty : this.ItemPath(this.CurrentListViewItem); }
		}

		public bool IsCurrentItemFile
		{
			get { return this.CurrentItem != string.Empty && System.IO.File.Exists(this.CurrentItem); }
		}

		public bool IsCurrentItemDirectory
		{
			get { return this.CurrentItem != string.Empty && Directory.IsDir(this.CurrentItem); }
		}

		public bool IsCurrentItemShortcut
		{
			get { return this.IsCurrentItemFile && File.GetExtension(this.CurrentItem).ToUpper() == "LNK"; }
		}

		#endregion
		#region -- methods --

		public void InitControlIcons()
		{
			if(!this._useIcons)
				return;
			this.LargeImageList = MakeImageList(32);
			this.SmallImageList = MakeImageList(16);
			this._iconList = new Dictionary<string, int>();
			this._iconList["dir"] = 0;
			this._iconList["file"] = 1;
			this._iconList["lnk"] = 2;
			this.ListDirectory(this._currentDirectory);
		}

		/// <summary>
		/// To the parent directory; at \ the list stays.
		/// </summary>
		public void DoChDirUp()
		{
			this.CurrentDirectory = this._currentDirectory.Substring(0, this._currentDirectory.LastIndexOf('\\'));
		}

		/// <summary>
		/// Enters a directory, follows a shortcut (.lnk) to its target with its arguments, opens a
		/// .url, and executes or opens any other file. The item is a name in the current directory,
		/// or a full path.
		/// </summary>
		public void DoItemAction(string item, bool inCurrentDirectory)
		{
			string path = inCurrentDirectory ? this.ItemPath(item) : item;
			string extension = File.GetExtension(path).ToUpper();
			if(Directory.IsDir(path))
				this.CurrentDirectory = path;
			else if(extension == "LNK")
			{
				string target = Shortcut.GetTarget(path, out string arguments);
				if(Directory.IsDir(target))
					this.CurrentDirectory = target;
				else
					Zentevo4CF.OpenApplication(target, arguments);
			}
			else if(extension == "URL")
				Zentevo4CF.OpenApplication(Shortcut.GetTargetURL(path), string.Empty);
			else
				Zentevo4CF.OpenApplication(path, string.Empty);
		}

		/// <summary>
		/// Reads the selected items again from disk (dropping those gone), or the whole list with
		/// none selected.
		/// </summary>
		public void DoRefreshSelected()
		{
			if(this.SelectedIndices.Count == 0)
			{
				this.ListDirectory(this._currentDirectory);
				return;
			}
			ListViewItem[] items = new ListViewItem[this.SelectedItems.Count];
			this.SelectedItems.CopyTo(items, 0);
			foreach(ListViewItem item in items)
			{
				string path = this.ItemPath(item.Text);
				FileSystemInfo info = Directory.IsDir(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
				if(info.Exists)
					this.ShowFacts(item, info);
				else
					this.Items.Remove(item);
			}
		}

		#endregion
	}
}
