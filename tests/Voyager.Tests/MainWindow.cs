/*
 * Opens the program's main form and drives it as a user would. Start optionally deletes the stored
 * settings, shows the form and finds its controls by type and button text. Menu finds menu items
 * by their text, and Click raises each parent's Popup before clicking the item. Select sets the
 * file list's selection by item name.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Zentevo.Tools.PDA;
using Zentevo.Voyager.Ppc;

namespace Zentevo.Voyager.Tests
{
	/// <summary>
	/// The program's main window as a test drives it: opened as Main opens it, with its controls
	/// and menus found by their texts.
	/// </summary>
	internal sealed class MainWindow : IDisposable
	{
		public MainForm Form;
		public FileListControl FileList;
		public ComboBox History;
		public Button UpButton;
		public Button ActionButton;
		public StatusBar StatusBar;

		/// <summary>
		/// Opens the main window; with clearSettings the program starts as on its first run.
		/// </summary>
		public static MainWindow Start(bool clearSettings = true)
		{
			// With false, a missing key raises no error, so a first run works too.
			if(clearSettings)
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + MainForm.ZENTEVO, false);
			MainWindow window = new MainWindow();
			window.Form = new MainForm();
			window.Form.Show();
			// Lets the shown form handle its pending messages before its controls are searched.
			Application.DoEvents();
			Control.ControlCollection controls = window.Form.Controls;
			// Single throws if a control is missing or appears twice.
			window.FileList = controls.OfType<FileListControl>().Single();
			window.History = controls.OfType<ComboBox>().Single();
			window.UpButton = controls.OfType<Button>().Single(b => b.Text == "..");
			window.ActionButton = controls.OfType<Button>().Single(b => b.Text == "!");
			window.StatusBar = controls.OfType<StatusBar>().Single();
			return window;
		}

		/// <summary>
		/// A new empty directory, by its device path.
		/// </summary>
		public static string TempDir()
		{
			string name = Guid.NewGuid().ToString("N").Substring(0, 8);
			System.IO.Directory.CreateDirectory("/tmp/voyager-tests/" + name);
			// Name "3f2a9c1b" creates "/tmp/voyager-tests/3f2a9c1b" and returns
			// "\tmp\voyager-tests\3f2a9c1b".
			return @"\tmp\voyager-tests\" + name;
		}

		public MenuItem Menu(params string[] path)
		{
			Menu menu = this.Form.Menu;
			MenuItem item = null;
			foreach(string text in path)
			{
				// Ampersands are dropped, so "&File" matches "File"; no match or two matches
				// throw.
				item = menu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", string.Empty) == text);
				menu = item;
			}
			return item;
		}

		public void Popup(params string[] path)
		{
			// OnPopup is not public, so reflection raises the item's Popup event.
			typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(this.Menu(path), new object[] { EventArgs.Empty });
		}

		public void Click(params string[] path)
		{
			// For "File", "Exit" only File pops up, so its Popup handlers run before the click.
			for(int length = 1; length < path.Length; length++)
				this.Popup(path.Take(length).ToArray());
			this.Menu(path).PerformClick();
		}

		public void Select(params string[] names)
		{
			// Items not named are deselected.
			foreach(ListViewItem item in this.FileList.Items)
				item.Selected = names.Contains(item.Text);
			ListViewItem first = this.FileList.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Selected);
			if(first != null)
				first.Focused = true;
		}

		public void Exit()
		{
			this.Click("File", "Exit");
		}

		public void Dispose()
		{
			if(!this.Form.IsDisposed)
				this.Form.Dispose();
		}
	}
}
