/*
 * Tests the file list as the main window shows it: its layout, moving between directories with the
 * action and up buttons and the history combo, running documents and shortcuts, the sort orders,
 * the history commands, and a directory that can't be opened. Some tests close the window with
 * Exit and start a second one with Start(false), then check what the first one left behind, such
 * as the directory, the sort mode or the history.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Zentevo.Voyager.Tests
{
	/// <summary>
	/// The file list as the main window shows it: moving between directories, the sort orders, the
	/// history and a directory that can't be listed.
	/// </summary>
	public class FileListTests
	{
		private static string[] Names(MainWindow window)
		{
			return window.FileList.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		// chooses a directory in the history combo, as the user does; gives the boxes shown
		private static List<string> Choose(MainWindow window, string directory, params Action<Form>[] answers)
		{
			// ComboBox.SelectedItem only picks an item that is already in the list, so the
			// directory is added first.
			window.History.Items.Add(directory);
			// Setting SelectedItem raises the selection change, as the user's choice would.
			return Modal.Answer(() => window.History.SelectedItem = directory, answers);
		}

		[Fact]
		public void MovesBetweenDirectoriesWithTheButtonsAndTheCombo()
		{
			string dir = MainWindow.TempDir();
			System.IO.Directory.CreateDirectory(dir + @"\a");
			System.IO.File.WriteAllText(dir + @"\a\f.txt", "f");
			string quoted = "\"" + dir + "\\a\"";
			// A shortcut to dir\a, written as the quoted target's length, '#' and the quoted
			// target.
			System.IO.File.WriteAllText(dir + @"\l.lnk", quoted.Length + "#" + quoted);
			using(MainWindow window = MainWindow.Start())
			{
				Assert.Equal(@"\", window.FileList.CurrentDirectory);
				// the list fills the client area between the combo box and the status bar
				Rectangle client = window.Form.ClientRectangle;
				Assert.True(client.Contains(window.FileList.Bounds));
				Assert.Equal(window.StatusBar.Top, window.FileList.Bottom);
				Assert.True(client.Contains(window.UpButton.Bounds));
				// The action button ends at the client area's right edge.
				Assert.Equal(client.Right, window.ActionButton.Right);
				// No message box may appear while the directory is listed.
				Assert.Empty(Choose(window, dir));
				Assert.Equal(dir, window.FileList.CurrentDirectory);
				// The directory comes before the shortcut.
				Assert.Equal(new[] { "a", "l.lnk" }, Names(window));
				// With nothing selected, the status bar shows the item count.
				Assert.Equal("Items: 2", window.StatusBar.Text);

				window.Select("a");
				Assert.Equal("a", window.StatusBar.Text);
				// The action button enters a selected directory and updates the history text and
				// the window title.
				Assert.Empty(Modal.Answer(window.ActionButton.PerformClick));
				Assert.Equal(dir + @"\a", window.FileList.CurrentDirectory);
				Assert.Equal(new[] { "f.txt" }, Names(window));
				Assert.Equal(dir + @"\a", window.History.Text);
				Assert.Equal("Voyager - " + dir + @"\a", window.Form.Text);

				window.UpButton.PerformClick();
				Assert.Equal(dir, window.FileList.CurrentDirectory);
				// the shortcut leads to its target directory
				window.Select("l.lnk");
				Assert.Empty(Modal.Answer(window.ActionButton.PerformClick));
				Assert.Equal(dir + @"\a", window.FileList.CurrentDirectory);
				// Exit lets the window store its state, which the second start reads back.
				window.Exit();
			}
			// The second window reopens the last directory, dir\a.
			using(MainWindow window = MainWindow.Start(false))
				Assert.Equal(new[] { "f.txt" }, Names(window));
		}

		[Fact]
		public void ExecuteOpensADocumentInTheOpenerAndStartsAShortcutWithItsArguments()
		{
			string dir = MainWindow.TempDir(), unix = dir.Replace('\\', '/');
			// the desktop's opener and a program, each writing down what it was given
			System.IO.File.WriteAllText(unix + "/xdg-open", "#!/bin/sh\nprintf '%s|' \"$@\" > " + unix + "/opened\n");
			// Each script writes every argument it received followed by '|', so the argument
			// boundaries can be checked.
			System.IO.File.WriteAllText(unix + "/prog", "#!/bin/sh\nprintf '%s|' \"$@\" > " + unix + "/ran\n");
			Process.Start("chmod", "+x " + unix + "/xdg-open " + unix + "/prog").WaitForExit();
			System.IO.File.WriteAllText(unix + "/my doc.txt", "x");
			// The program path is quoted and followed by its arguments; "two words" is quoted so
			// that it stays one argument.
			string line = "\"" + dir + "\\prog\" -x \"two words\"";
			System.IO.File.WriteAllText(unix + "/p.lnk", line.Length + "#" + line);
			System.IO.File.WriteAllText(unix + "/broken.lnk", "10#\\missing");
			string path = Environment.GetEnvironmentVariable("PATH");
			// The script directory goes first on PATH, so the fake opener is found before any real
			// one; the finally block restores PATH.
			Environment.SetEnvironmentVariable("PATH", unix + ":" + path);
			try
			{
				using(MainWindow window = MainWindow.Start())
				{
					window.FileList.CurrentDirectory = dir;
					foreach(string name in new[] { "my doc.txt", "p.lnk" })
					{
						window.Select(name);
						Assert.Empty(Modal.Answer(window.ActionButton.PerformClick));
					}
					window.Select("broken.lnk");
					// The broken shortcut shows exactly one message, which starts with the missing
					// target.
					Assert.StartsWith("Cannot open \\missing", Modal.Answer(window.ActionButton.PerformClick, Modal.Result(DialogResult.OK)).Single());
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
			// Both scripts run as separate processes, so the test polls for up to 5 seconds.
			for(int wait = 0; wait < 50 && !(System.IO.File.Exists(unix + "/opened") && System.IO.File.Exists(unix + "/ran")); wait++)
				Thread.Sleep(100);
			// The opener receives the document's path as a single argument, with its space kept.
			Assert.Equal(unix + "/my doc.txt|", System.IO.File.ReadAllText(unix + "/opened"));
			// The program receives only its arguments, with the quotes removed and "two words"
			// kept whole.
			Assert.Equal("-x|two words|", System.IO.File.ReadAllText(unix + "/ran"));
		}

		[Fact]
		public void SortsByTheChosenOrderWithDirectoriesFirst()
		{
			string dir = MainWindow.TempDir();
			System.IO.Directory.CreateDirectory(dir + @"\z");
			System.IO.File.WriteAllText(dir + @"\a", "aaa");
			System.IO.File.WriteAllText(dir + @"\b", "b");
			System.IO.File.WriteAllText(dir + @"\c", "cc");
			// The leading dot makes .h hidden, so it stays out of the list until ShowHiddenFiles
			// is set.
			System.IO.File.WriteAllText(dir + @"\.h", "hidden");
			System.IO.File.SetLastWriteTime(dir + @"\c", new DateTime(2001, 1, 1));
			System.IO.File.SetLastWriteTime(dir + @"\a", new DateTime(2002, 1, 1));
			System.IO.File.SetLastWriteTime(dir + @"\b", new DateTime(2003, 1, 1));
			System.IO.File.SetAttributes(dir + @"\b", FileAttributes.ReadOnly);
			using(MainWindow window = MainWindow.Start())
			{
				Assert.Empty(Choose(window, dir));
				// Directories come first in every order, so z leads even though it sorts last by
				// name.
				Assert.Equal(new[] { "z", "a", "b", "c" }, Names(window));
				window.Click("View", "Sort", "By Size");
				// Sizes are b 1, c 2 and a 3 bytes.
				Assert.Equal(new[] { "z", "b", "c", "a" }, Names(window));
				window.Click("View", "Sort", "By Last change");
				// c has the oldest write time, then a, then b.
				Assert.Equal(new[] { "z", "c", "a", "b" }, Names(window));
				window.Click("View", "Sort", "By Attributes");
				// b, the only read-only file, comes first; a and c follow in name order.
				Assert.Equal(new[] { "z", "b", "a", "c" }, Names(window));
				window.Click("View", "Sort", "Not sorted");
				// Unsorted means the file system's own enumeration order without hidden entries,
				// so z need not come first.
				string[] unsorted = new DirectoryInfo(dir).GetFileSystemInfos().Select(i => i.Name).Where(n => n != ".h").ToArray();
				Assert.Equal(unsorted, Names(window));
				window.FileList.ShowHiddenFiles = true;
				Assert.Contains(".h", Names(window));
				window.Exit();
			}
			// The unsorted mode survives a restart.
			using(MainWindow window = MainWindow.Start(false))
				Assert.Equal(Zentevo.Tools.PDA.SortModeEnum.None, window.FileList.SortMode);
		}

		[Fact]
		public void HistoryRemovesTheCurrentEntryOrAllOthers()
		{
			string dir = MainWindow.TempDir();
			using(MainWindow window = MainWindow.Start())
			{
				window.FileList.CurrentDirectory = dir;
				// The history starts with the root and \My Documents; the visited directory is
				// appended after them.
				Assert.Equal(new[] { @"\", @"\My Documents", dir }, window.History.Items.Cast<string>());
				// Removing the current entry leaves the list where it is.
				window.Click("Tools", "Remove current history");
				Assert.Equal(new[] { @"\", @"\My Documents" }, window.History.Items.Cast<string>());
				Assert.Equal(dir, window.FileList.CurrentDirectory);

				window.FileList.CurrentDirectory = dir;
				// Clearing the whole history after confirmation keeps only the current directory.
				Assert.Equal(new[] { "Really remove whole history?" },
					Modal.Answer(() => window.Click("Tools", "Clear whole history"), Modal.Result(DialogResult.Yes)));
				Assert.Equal(new[] { dir }, window.History.Items.Cast<string>());
				window.Exit();
			}
			// Both the reduced history and the current directory survive a restart.
			using(MainWindow window = MainWindow.Start(false))
			{
				Assert.Equal(new[] { dir }, window.History.Items.Cast<string>());
				Assert.Equal(dir, window.FileList.CurrentDirectory);
			}
		}

		[Fact]
		public void DirectoryThatCannotBeListedLeavesTheList()
		{
			string dir = MainWindow.TempDir();
			System.IO.File.WriteAllText(dir + @"\f", "f");
			using(MainWindow window = MainWindow.Start())
			{
				Assert.Empty(Choose(window, dir));
				string missing = dir + @"\missing";
				// A missing directory shows one message, and the list, its items and the combo
				// text all stay on the previous directory.
				string message = Choose(window, missing, Modal.Result(DialogResult.OK)).Single();
				Assert.StartsWith("Cannot open " + missing, message);
				Assert.Equal(dir, window.FileList.CurrentDirectory);
				Assert.Equal(new[] { "f" }, Names(window));
				Assert.Equal(dir, window.History.Text);
			}
		}
	}
}
