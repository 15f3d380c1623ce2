/*
 * Tests the file list's copy, cut, paste, paste-shortcut, delete, rename and new-directory
 * actions. xUnit makes a new instance for each test, so every test gets a newly started main
 * window and two new temp directories, and Dispose closes the window afterwards. The constructor
 * fills the source directory with f.txt and a directory d holding g.txt, turns on multiple
 * selection and opens the source. Actions are started through the File menu or through the list's
 * context menu after its popup has been raised, and dialogs are answered through Modal.Answer.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Zentevo.Voyager.Tests
{
	/// <summary>
	/// The file list's file actions through the File menu and the list's context menu.
	/// </summary>
	public class FileActionTests : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the window and both directories
		/// exist when the constructor fills them.
		/// </summary>
		private readonly MainWindow _window = MainWindow.Start();
		private readonly string _source = MainWindow.TempDir();
		private readonly string _target = MainWindow.TempDir();

		public FileActionTests()
		{
			System.IO.File.WriteAllText(this._source + @"\f.txt", "new");
			System.IO.Directory.CreateDirectory(this._source + @"\d");
			System.IO.File.WriteAllText(this._source + @"\d\g.txt", "g");
			// Multiple selection lets Select pick f.txt and d together.
			this._window.FileList.MultiSelect = true;
			this._window.FileList.CurrentDirectory = this._source;
		}

		public void Dispose()
		{
			this._window.Dispose();
		}

		private string[] Names()
		{
			return this._window.FileList.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		private static void Quiet(Action action)
		{
			// No answers are given, and the list must stay empty: the action may open no modal
			// window at all.
			Assert.Empty(Modal.Answer(action));
		}

		// an item of the list's context menu, after its popup, as a right tap opens it
		private void Context(string text)
		{
			ContextMenu menu = this._window.FileList.ContextMenu;
			// OnPopup is protected, so it is invoked by reflection; this raises Popup, which sets
			// the items' Enabled states for the current selection as a real popup would.
			typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
			// Items are matched with their mnemonic markers removed, so "Cu&t" matches "Cut".
			MenuItem item = menu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", string.Empty) == text);
			// A disabled item fails the test here instead of being clicked.
			Assert.True(item.Enabled);
			item.PerformClick();
		}

		// answers the name dialog with a name and OK
		private static Action<Form> Name(string name)
		{
			return form =>
			{
				// The name dialog must hold exactly one text box; Single throws otherwise.
				form.Controls.OfType<TextBox>().Single().Text = name;
				form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
			};
		}

		[Fact]
		public void CopyAndPasteCopiesFilesAndDirectories()
		{
			this._window.Select("f.txt", "d");
			this._window.Click("File", "Copy");
			this._window.FileList.CurrentDirectory = this._target;
			Quiet(() => this._window.Click("File", "Paste"));
			// The directory is listed before the file.
			Assert.Equal(new[] { "d", "f.txt" }, this.Names());
			Assert.Equal("g", System.IO.File.ReadAllText(this._target + @"\d\g.txt"));
			// Copying leaves the source intact and keeps the items on the clipboard for another
			// paste.
			Assert.Equal("new", System.IO.File.ReadAllText(this._source + @"\f.txt"));
			Assert.True(this._window.FileList.SomethingOnClipboard);
		}

		[Fact]
		public void CutAndPasteMovesAndForgets()
		{
			this._window.Select("f.txt", "d");
			this.Context("Cut");
			this._window.FileList.CurrentDirectory = this._target;
			Quiet(() => this._window.Click("File", "Paste"));
			Assert.Equal(new[] { "d", "f.txt" }, this.Names());
			Assert.Equal("g", System.IO.File.ReadAllText(this._target + @"\d\g.txt"));
			// The source is left empty, and the cut is forgotten, so Paste is disabled after the
			// next popup.
			Assert.Empty(System.IO.Directory.GetFileSystemEntries(this._source));
			this._window.Popup("File");
			Assert.False(this._window.Menu("File", "Paste").Enabled);
		}

		[Fact]
		public void PasteShortcutWritesThePocketPcForm()
		{
			this._window.Select("d");
			this._window.Click("File", "Copy");
			this._window.FileList.CurrentDirectory = this._target;
			Quiet(() => this._window.Click("File", "Paste Shortcut"));
			Assert.Equal(new[] { "d.lnk" }, this.Names());
			string quoted = "\"" + this._source + "\\d\"";
			// The shortcut holds the quoted target's length, '#' and the quoted target; a source
			// \t\s gives the 8-character "\t\s\d", so the file reads 8# followed by it.
			Assert.Equal(quoted.Length + "#" + quoted, System.IO.File.ReadAllText(this._target + @"\d.lnk"));
			// Shortcut.GetTarget reads the target back without its quotes.
			Assert.Equal(this._source + @"\d", Zentevo.Tools.PDA.Shortcut.GetTarget(this._target + @"\d.lnk"));
		}

		[Fact]
		public void PasteAsksBeforeOverwriting()
		{
			System.IO.File.WriteAllText(this._target + @"\f.txt", "old");
			this._window.Select("f.txt");
			this._window.Click("File", "Copy");
			this._window.FileList.CurrentDirectory = this._target;
			// Answering No keeps the old file; the clipboard still holds f.txt, so the second
			// paste asks again and Yes overwrites.
			Assert.Equal(new[] { "f.txt exists already. Overwrite it?" },
				Modal.Answer(() => this._window.Click("File", "Paste"), Modal.Result(DialogResult.No)));
			Assert.Equal("old", System.IO.File.ReadAllText(this._target + @"\f.txt"));
			Modal.Answer(() => this._window.Click("File", "Paste"), Modal.Result(DialogResult.Yes));
			Assert.Equal("new", System.IO.File.ReadAllText(this._target + @"\f.txt"));
		}

		[Fact]
		public void DeleteAsksOnceThenDeletesAll()
		{
			this._window.Select("f.txt", "d");
			// Two selected items lead to a single question that names their count.
			Assert.Equal(new[] { "Really delete these 2 items?" },
				Modal.Answer(() => this.Context("Delete"), Modal.Result(DialogResult.Yes)));
			Assert.Empty(this.Names());
			Assert.Empty(System.IO.Directory.GetFileSystemEntries(this._source));
		}

		[Fact]
		public void RenameRenamesTheItem()
		{
			this._window.Select("d");
			// Renaming a directory takes its contents along.
			Assert.Equal(new[] { "Rename" }, Modal.Answer(() => this.Context("Rename..."), Name("e")));
			Assert.Equal(new[] { "e", "f.txt" }, this.Names());
			Assert.True(System.IO.File.Exists(this._source + @"\e\g.txt"));
		}

		[Fact]
		public void RenameRefusesAnExistingName()
		{
			this._window.Select("f.txt");
			// The refusal is a second box answered with OK, after which both names and the file's
			// content are unchanged.
			Assert.Equal(new[] { "Rename", "d exists already!" },
				Modal.Answer(() => this._window.Click("File", "Rename..."), Name("d"), Modal.Result(DialogResult.OK)));
			Assert.Equal(new[] { "d", "f.txt" }, this.Names());
			Assert.Equal("new", System.IO.File.ReadAllText(this._source + @"\f.txt"));
		}

		[Fact]
		public void NewDirectoryIsMade()
		{
			Assert.Equal(new[] { "New Directory" }, Modal.Answer(() => this._window.Click("File", "New Directory..."), Name("n")));
			Assert.True(System.IO.Directory.Exists(this._source + @"\n"));
			// The new directory is sorted in among the directories, ahead of the file.
			Assert.Equal(new[] { "d", "n", "f.txt" }, this.Names());
		}

		[Fact]
		public void CancelledDialogChangesNothing()
		{
			this._window.Select("f.txt");
			Assert.Equal(new[] { "Rename" }, Modal.Answer(() => this._window.Click("File", "Rename..."),
				form => { form.Controls.OfType<TextBox>().Single().Text = "e"; form.DialogResult = DialogResult.Cancel; }));
			Assert.Equal(new[] { "d", "f.txt" }, this.Names());
		}
	}
}
