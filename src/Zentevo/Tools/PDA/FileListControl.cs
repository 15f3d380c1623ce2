using System;
using System.IO;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// The program's file list: the list of one directory with the history combo box, the status
	/// bar, its settings in the registry and the file actions (copy, cut, paste, paste shortcut,
	/// delete, rename, new directory).
	/// </summary>
	public class FileListControl : FileListControlAlpha
	{
		public enum CopyPasteOperationEnum
		{
			copy,
			move
		}

		#region -- Implementation --

		private StatusBar _statusBar = null;
		private ComboBox _history = null;
		private bool _inCurrentDirectorySetAccessor = false;
		private bool _statusbarFullName = false;

		// the full paths remembered by Copy or Cut
		private string[] _clipboard = new string[0];
		private CopyPasteOperationEnum _clipboardOperation = CopyPasteOperationEnum.copy;

		public FileListControl(Control parent, int x, int y, int width, int height, StatusBar statusBar, ComboBox history, string appName)
			: base(parent, x, y, width, height)
		{
			this._statusBar = statusBar;
			this._history = history;
			this._appName = appName;
		}

		/// <summary>
		/// A list without history and status bar (e.g. to browse for a program).
		/// </summary>
		public FileListControl(Control parent, int x, int y, int width, int height)
			: base(parent, x, y, width, height)
		{
		}

		protected override bool ListDirectory(string directory)
		{
			bool listed = base.ListDirectory(directory);
			this.ShowStatus();
			return listed;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			this.ShowStatus();
		}

		// the selected item, or the number of items
		private void ShowStatus()
		{
			if(this._statusBar == null)
				return;
			if(this.SelectedIndices.Count == 1)
				this._statusBar.Text = this._statusbarFullName ? this.CurrentItem : this.CurrentListViewItem;
			else
				this._statusBar.Text = "Items: " + this.Items.Count;
		}

		// Adds the current directory to the history once and selects it there; the caller sets
		// _inCurrentDirectorySetAccessor, so that the combo's handler leaves it alone.
		private void HistorySelect()
		{
			if(this._history == null)
				return;
			if(!this._history.Items.Contains(this.CurrentDirectory))
				this._history.Items.Add(this.CurrentDirectory);
			this._history.SelectedItem = this.CurrentDirectory;
		}

		private string[] SelectedPaths()
		{
			string[] paths = new string[this.SelectedIndices.Count];
			for(int i = 0; i < paths.Length; i++)
				paths[i] = this.ItemPath(this.Items[this.SelectedIndices[i]].Text);
			return paths;
		}

		private static string NameOf(string path)
		{
			return path.Substring(path.LastIndexOf('\\') + 1);
		}

		// false where the path exists and the user does not want it overwritten
		private bool MayWrite(string path)
		{
			if(!System.IO.File.Exists(path) && !Directory.IsDir(path))
				return true;
			return MessageBox.Show(NameOf(path) + " exists already. Overwrite it?", this._appName,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
		}

		// a file, or a directory with all it holds, into an existing directory's content
		private static void Copy(string source, string target)
		{
			if(!Directory.IsDir(source))
			{
				System.IO.File.Copy(source, target, true);
				return;
			}
			// read before the target is made, which may lie inside the source
			FileSystemInfo[] infos = new DirectoryInfo(source).GetFileSystemInfos();
			System.IO.Directory.CreateDirectory(target);
			foreach(FileSystemInfo info in infos)
				Copy(source + @"\" + info.Name, target + @"\" + info.Name);
		}

		private static void Delete(string path)
		{
			if(Directory.IsDir(path))
				System.IO.Directory.Delete(path, true);
			else
				System.IO.File.Delete(path);
		}

		// the path of a new name in the current directory, or null (with a message) for an empty
		// name or one that exists
		private string NewItemPath(string name)
		{
			string path = this.ItemPath(name);
			if(name == string.Empty)
				this.ErrorMessage("Please enter a name!");
			else if(System.IO.File.Exists(path) || Directory.IsDir(path))
				this.ErrorMessage(name + " exists already!");
			else
				return path;
			return null;
		}

		#endregion
		#region -- properties --

		/// <summary>
		/// Also puts the directory into the history and selects it there, while
		/// InCurrentDirectorySetAccessor is true.
		/// </summary>
		public override string CurrentDirectory
		{
			get { return base.CurrentDirectory; }
			set
			{
				this._inCurrentDirectorySetAccessor = true;
				base.CurrentDirectory = value;
				this.HistorySelect();
				this._inCurrentDirectorySetAccessor = false;
			}
		}

		public bool InCurrentDirectorySetAccessor
		{
			get { return this._inCurrentDirectorySetAccessor; }
		}

		/// <summary>
		/// The status bar names the selected item by its full path instead of its name.
		/// </summary>
		public bool StatusbarFullName
		{
			get { return this._statusbarFullName; }
			set
			{
				this._statusbarFullName = value;
				this.ShowStatus();
			}
		}

		public int HistoryCount
		{
			get { return this._history == null ? 0 : this._history.Items.Count; }
		}

		public bool SomethingOnClipboard
		{
			get { return this._clipboard.Length > 0; }
		}

		#endregion
		#region -- methods --

		/// <summary>
		/// Reads (then shows the stored directory) or writes the settings, by the registry's Mode,
		/// in its current section.
		/// </summary>
		public void InitControlFromRegistry(ref QRegistry reg)
		{
			int view = (int)this.View;
			int sortMode = (int)this._sortMode;
			int captionMode = (int)this._captionMode;
			bool fullRowSelect = this.FullRowSelect;
			bool multiSelect = this.MultiSelect;
			string currentDirectory = this.CurrentDirectory;
			reg.Transfer("View", ref view, (int)View.Details);
			reg.Transfer("SortMode", ref sortMode, (int)SortModeEnum.File);
			reg.Transfer("CaptionMode", ref captionMode, (int)CaptionModeEnum.TitlePlusDirectory);
			reg.Transfer("FullRowSelect", ref fullRowSelect, true);
			reg.Transfer("MultiSelect", ref multiSelect, false);
			reg.Transfer("ShowHiddenFiles", ref this._showHiddenFiles, false);
			reg.Transfer("ShowAttrColumn", ref this._showAttrColumn, false);
			reg.Transfer("StatusbarFullName", ref this._statusbarFullName, false);
			reg.Transfer("QuickWindowsDirectory", ref this._quickWindowsDirectory, true);
			reg.Transfer("UseIcons", ref this._useIcons, true);

			// the history: its count, then its entries, which default to the combo's own
			int historyCount = this.HistoryCount;
			reg.Transfer("HistoryCount", ref historyCount, historyCount);
			string[] history = new string[historyCount];
			for(int i = 0; i < historyCount; i++)
			{
				history[i] = i < this.HistoryCount ? (string)this._history.Items[i] : string.Empty;
				reg.Transfer("History" + i.ToString("d2"), ref history[i], history[i]);
			}
			reg.Transfer("CurrentDirectory", ref currentDirectory, @"\");

			if(reg.Mode != QRegistry.QMode.Read)
				return;
			this.View = (View)view;
			this._sortMode = (SortModeEnum)sortMode;
			this._captionMode = (CaptionModeEnum)captionMode;
			this.FullRowSelect = fullRowSelect;
			this.MultiSelect = multiSelect;
			this.ShowColumns();
			this._inCurrentDirectorySetAccessor = true;
			this._history.Items.Clear();
			this._history.Items.AddRange(history);
			this._inCurrentDirectorySetAccessor = false;
			this.CurrentDirectory = currentDirectory;
		}

		/// <summary>
		/// all: clears the history, but for the current directory; else removes the current
		/// directory's entry.
		/// </summary>
		public void HistoryRemove(bool all)
		{
			this._inCurrentDirectorySetAccessor = true;
			if(all)
			{
				this._history.Items.Clear();
				this.HistorySelect();
			}
			else
			{
				this._history.Items.Remove(this.CurrentDirectory);
				this._history.Text = this.CurrentDirectory;
			}
			this._inCurrentDirectorySetAccessor = false;
		}

		public void DoCopyToClipboard(CopyPasteOperationEnum operation)
		{
			this._clipboard = this.SelectedPaths();
			this._clipboardOperation = operation;
		}

		/// <summary>
		/// Copies the remembered items into the current directory, or moves them after Cut.
		/// </summary>
		public void DoPasteFileOrDirectory()
		{
			foreach(string source in this._clipboard)
			{
				string target = this.ItemPath(NameOf(source));
				try
				{
					// pasted where it is, there is nothing to do (a copy onto itself would lose it)
					if(string.Compare(source, target, true) == 0)
						continue;
					if(target.ToUpper().StartsWith(source.ToUpper() + @"\"))
						throw new IOException("A directory cannot be pasted into itself.");
					if(!this.MayWrite(target))
						continue;
					Copy(source, target);
					if(this._clipboardOperation == CopyPasteOperationEnum.move)
						Delete(source);
				}
				catch(Exception ex)
				{
					this.ErrorMessage("Cannot paste " + source + ": " + ex.Message);
				}
			}
			if(this._clipboardOperation == CopyPasteOperationEnum.move)
				this._clipboard = new string[0];
			this.ListDirectory(this.CurrentDirectory);
		}

		/// <summary>
		/// Writes a shortcut to each remembered item into the current directory.
		/// </summary>
		public void DoPasteShortcut()
		{
			foreach(string source in this._clipboard)
			{
				string target = this.ItemPath(NameOf(source) + ".lnk");
				try
				{
					if(!this.MayWrite(target))
						continue;
					// the Pocket PC form: the length of the quoted target, '#', the quoted target
					string quoted = "\"" + source + "\"";
					System.IO.File.WriteAllText(target, quoted.Length + "#" + quoted);
				}
				catch(Exception ex)
				{
					this.ErrorMessage("Cannot write " + target + ": " + ex.Message);
				}
			}
			this.ListDirectory(this.CurrentDirectory);
		}

		public void DoDeleteAction()
		{
			string[] paths = this.SelectedPaths();
			if(paths.Length == 0)
				return;
			string question = paths.Length == 1 ? "Really delete " + NameOf(paths[0]) + "?"
				: "Really delete these " + paths.Length + " items?";
			if(MessageBox.Show(question, this._appName, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;
			foreach(string path in paths)
			{
				try
				{
					Delete(path);
				}
				catch(Exception ex)
				{
					this.ErrorMessage("Cannot delete " + path + ": " + ex.Message);
				}
			}
			this.ListDirectory(this.CurrentDirectory);
		}

		public void DoRenameAction()
		{
			string oldName = this.CurrentListViewItem;
			string oldPath = this.CurrentItem;
			if(oldName == string.Empty)
				return;
			NameForm nameDialog = new NameForm(this.Parent, "Rename", oldName);
			if(Dialog.Show(this, nameDialog) != DialogResult.OK || nameDialog.NewName == oldName)
				return;
			string newPath = this.NewItemPath(nameDialog.NewName);
			if(newPath == null)
				return;
			try
			{
				if(Directory.IsDir(oldPath))
					System.IO.Directory.Move(oldPath, newPath);
				else
					System.IO.File.Move(oldPath, newPath);
			}
			catch(Exception ex)
			{
				this.ErrorMessage("Cannot rename " + oldName + ": " + ex.Message);
			}
			this.ListDirectory(this.CurrentDirectory);
		}

		public void DoNewDirectoryAction()
		{
			NameForm nameDialog = new NameForm(this.Parent, "New Directory", string.Empty);
			if(Dialog.Show(this, nameDialog) != DialogResult.OK)
				return;
			string path = this.NewItemPath(nameDialog.NewName);
			if(path == null)
				return;
			try
			{
				System.IO.Directory.CreateDirectory(path);
			}
			catch(Exception ex)
			{
				this.ErrorMessage("Cannot create " + path + ": " + ex.Message);
			}
			this.ListDirectory(this.CurrentDirectory);
		}

		#endregion
	}
}
