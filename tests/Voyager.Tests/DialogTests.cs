/*
 * Drives each dialog through the main window's menu commands and checks both what the dialog shows
 * and what it changes. The dialogs' private controls are reached by reflection, and a button on a
 * tab page is pressed only after its page has been selected. Steps that would open a message box
 * are posted with BeginInvoke, so they run inside the dialog's modal loop after the answering
 * callback has returned. Modal.Answer runs a command and answers each modal window in order; the
 * tests compare the list it returns against the expected sequence of captions and messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zentevo.Tools.PDA;
using File = System.IO.File;

namespace Zentevo.Voyager.Tests
{
	/// <summary>
	/// The dialogs' jobs, each run from the main window as the program opens the dialog.
	/// </summary>
	public class DialogTests
	{
		/// <summary>
		/// This text is compared with the message the window shows when \Windows is entered.
		/// </summary>
		private const string WindowsWarning = "Do you really like to open the \\Windows directory? This may take some time.";

		#region -- helpers --

		// a control (or other field) of a form by its name
		private static T Get<T>(Form form, string name)
		{
			// A name that matches no field makes GetField return null, and the test then fails
			// with a NullReferenceException; a field of another type fails the cast.
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static CheckBox Box(Form form, string name)
		{
			return Get<CheckBox>(form, name);
		}

		// clicks a button, on its tab page where it has one
		private static void Press(Form form, string button)
		{
			Button pressed = Get<Button>(form, button);
			// PerformClick does nothing for a button that can't be selected, as on a hidden tab
			// page, so the button's page is shown first.
			if(pressed.Parent is TabPage page)
				((TabControl)page.Parent).SelectedTab = page;
			pressed.PerformClick();
		}

		// the dialog's Cancel menu item
		private static void Cancel(Form form)
		{
			// The tests rely on the first item of the dialog's menu being Cancel.
			form.Menu.MenuItems[0].PerformClick();
		}

		// runs the steps after the answer returns, for steps that open a message box
		private static void Later(Form form, Action steps)
		{
			// BeginInvoke queues the steps on the form's message loop. Any message box they open
			// therefore appears while Modal.Answer can still answer it with the answers that
			// follow.
			form.BeginInvoke(steps);
		}

		private static List<string> Options(MainWindow window, Action<Form> change)
		{
			// The change runs and OK closes the dialog; a message box that may follow, such as the
			// icons notice, is answered with OK.
			return Modal.Answer(() => window.Click("Tools", "Options"), options => Later(options, () =>
			{
				change(options);
				options.DialogResult = DialogResult.OK;
			}), Modal.Result(DialogResult.OK));
		}

		private static List<string> Password(MainWindow window, params Action<Form>[] answers)
		{
			return Modal.Answer(() => window.Click("File", "CCrryyppttoo", "Set password..."), answers);
		}

		private static void Type(Form password, string first, string second)
		{
			Get<TextBox>(password, "Password1TextBox").Text = first;
			Get<TextBox>(password, "Password2TextBox").Text = second;
		}

		#endregion

		[Fact]
		public void ExecuteWithKeepsTheAddedApplicationAndStartsItWithTheQuotedFile()
		{
			// The same directory with forward slashes, used for the shell script's text and for
			// the calls that create and read its files.
			string dir = MainWindow.TempDir(), unix = dir.Replace('\\', '/');
			// The script writes the argument count and the first argument to marker, so "1:" plus
			// the item proves that exactly one argument arrived, holding the whole file name
			// including its space.
			File.WriteAllText(unix + "/run.exe", "#!/bin/sh\nprintf %s \"$#:$1\" > " + unix + "/marker\n");
			Process.Start("chmod", "+x " + unix + "/run.exe").WaitForExit();
			File.WriteAllText(unix + "/my doc.txt", "x");
			using(MainWindow window = MainWindow.Start())
			{
				window.FileList.CurrentDirectory = dir;
				window.Select("my doc.txt");
				string item = window.FileList.CurrentItem;
				string[] listed = null;
				// Each opening of Execute With first records the combo box's applications and
				// selects the first one, if there is any, then runs the given steps; the further
				// answers handle message boxes in order.
				Func<Action<Form>, Action<Form>[], List<string>> open = (steps, answers) => Modal.Answer(() => window.Click("File", "Execute With..."),
					new Action<Form>[] { form => Later(form, () =>
					{
						ComboBox applications = Get<ComboBox>(form, "ApplicationComboBox");
						listed = applications.Items.Cast<string>().ToArray();
						if(listed.Length > 0)
							applications.SelectedIndex = 0;
						steps(form);
					}) }.Concat(answers).ToArray());

				// browsed with "!", refused without a name, added, refused as listed already
				List<string> seen = open(form =>
				{
					ListView finder = Get<ListView>(form, "_applicationFinder");
					// The finder is walked from the root. The directory without its leading
					// backslash is split into names, and each name is selected and entered until
					// run.exe is selected; \tmp\x gives tmp, x, run.exe.
					foreach(string name in (dir.Substring(1) + @"\run.exe").Split('\\'))
					{
						foreach(ListViewItem entry in finder.Items)
							entry.Selected = entry.Text == name;
						if(name != "run.exe")
							Press(form, "ChangeDirectoryButton");
					}
					// The first add is refused because there is no friendly name. The second, with
					// the name and quotation marks set, is confirmed with Yes. The third is also
					// confirmed and then refused because Marker is already listed.
					Press(form, "AddApplicationButton");
					Get<TextBox>(form, "FriendlyNameTextBox").Text = "Marker";
					Box(form, "QuotationMarksCheckBox").Checked = true;
					Press(form, "AddApplicationButton");
					Press(form, "AddApplicationButton");
					Cancel(form);
				}, new[] { Modal.Result(DialogResult.OK), Modal.Result(DialogResult.Yes), Modal.Result(DialogResult.Yes), Modal.Result(DialogResult.OK) });
				Assert.Equal(new[] { "Execute With", "You have to provide a friendly application name", "Really add Marker?",
					"Really add Marker?", "Application list already contains Marker!" }, seen);
				// Cancelling the dialog starts nothing.
				Assert.False(File.Exists(unix + "/marker"));

				// a new dialog lists it; "=" refuses an empty name, then renames it; closing starts it with the quoted file
				seen = open(form =>
				{
					// An empty name makes the update fail with a message; the second update
					// renames Marker to Runner and is confirmed with Yes.
					Get<TextBox>(form, "FriendlyNameTextBox").Text = string.Empty;
					Press(form, "UpdateApplicationButton");
					Get<TextBox>(form, "FriendlyNameTextBox").Text = "Runner";
					Press(form, "UpdateApplicationButton");
					// Closing the form, unlike Cancel, starts the selected application with the
					// current file.
					form.Close();
				}, new[] { Modal.Result(DialogResult.OK), Modal.Result(DialogResult.Yes) });
				Assert.Equal(new[] { "Marker" }, listed);
				Assert.Equal(new[] { "Execute With", "You have to provide a friendly application name", "Update Marker?" }, seen);
				// The program runs as a separate process, so the test polls for up to 50 times 100
				// ms, which is 5 seconds.
				for(int wait = 0; wait < 50 && !File.Exists(unix + "/marker"); wait++)
					Thread.Sleep(100);
				Assert.Equal("1:" + item, File.ReadAllText(unix + "/marker"));

				// "-" removes it for good
				seen = open(form =>
				{
					Press(form, "RemoveApplicationButton");
					Cancel(form);
				}, new[] { Modal.Result(DialogResult.Yes) });
				Assert.Equal(new[] { "Runner" }, listed);
				Assert.Equal(new[] { "Execute With", "Really remove Runner?" }, seen);
				// A fourth opening needs no answers and shows that the removal lasted.
				open(Cancel, new Action<Form>[0]);
				Assert.Empty(listed);
			}
		}

		[Fact]
		public void PropertiesShowAShortcutAndWriteAChangedAttribute()
		{
			string dir = MainWindow.TempDir();
			// The file is "14#" and a quoted target: 3 + 16 characters, which is the 19 bytes the
			// dialog must show.
			File.WriteAllText(dir + @"\a.lnk", "14#\"\\Windows\\a.exe\"");
			using(MainWindow window = MainWindow.Start())
			{
				window.FileList.CurrentDirectory = dir;
				window.Select("a.lnk");
				string[] shown = null;
				Modal.Answer(() => window.Click("File", "Properties..."), form =>
				{
					shown = new[] { Get<TextBox>(form, "NameTextBox").Text, Get<TextBox>(form, "ShortcutTargetTextBox").Text,
						Get<Label>(form, "SizeValueLabel").Text, Box(form, "ReadOnlyAttributeCheckBox").Checked.ToString() };
					Box(form, "ReadOnlyAttributeCheckBox").Checked = true;
					form.DialogResult = DialogResult.OK;
				});
				// The name box shows the full path, the target appears without quotes, and
				// read-only starts unchecked.
				Assert.Equal(new[] { new System.IO.FileInfo(dir + @"\a.lnk").FullName, @"\Windows\a.exe", "19 bytes", "False" }, shown);
				Assert.True(new System.IO.FileInfo(dir + @"\a.lnk").IsReadOnly);
			}
		}

		[Fact]
		public void PropertiesOfSeveralItemsCountAndSetAnAttributeOnAll()
		{
			string dir = MainWindow.TempDir();
			foreach(string name in new[] { "a", "b", "c" })
				File.WriteAllText(dir + @"\" + name, name);
			// Only b is read-only, so the three files disagree on this attribute.
			new System.IO.FileInfo(dir + @"\b").IsReadOnly = true;
			using(MainWindow window = MainWindow.Start())
			{
				// Multiple selection must be turned on in Options before Select can pick three
				// items.
				Options(window, options => Box(options, "MultipleSelectionCheckBox").Checked = true);
				window.FileList.CurrentDirectory = dir;
				window.Select("a", "b", "c");
				string[] shown = null;
				Modal.Answer(() => window.Click("File", "Properties..."), form =>
				{
					shown = new[] { Get<Label>(form, "FilesSelectedInformationValueLabel").Text,
						Get<Label>(form, "ReadOnlyAttributeValueLabel").Text, Box(form, "ReadOnlyAttributeCheckBox").CheckState.ToString() };
					Box(form, "ReadOnlyAttributeCheckBox").CheckState = CheckState.Checked;
					form.DialogResult = DialogResult.OK;
				});
				// Three files, one of them read-only, so the check box starts indeterminate;
				// setting it to Checked must mark all three files.
				Assert.Equal(new[] { "3", "1", "Indeterminate" }, shown);
				Assert.All(new[] { "a", "b", "c" }, name => Assert.True(new System.IO.FileInfo(dir + @"\" + name).IsReadOnly));
			}
		}

		[Fact]
		public void OptionsActOnTheListAndTheMainWindowAndCancelChangesNothing()
		{
			// Five of these boxes map to the list properties read by state; the last one controls
			// whether clearing the password asks first.
			string[] boxes = { "FullRowSelectCheckBox", "MultipleSelectionCheckBox", "StatusbarShowFullNameCheckBox",
				"QuickWinDirCheckBox", "UseIconsCheckBox", "AskBeforeClearPasswordCheckBox" };
			using(MainWindow window = MainWindow.Start())
			{
				FileListControl list = window.FileList;
				Func<bool[]> state = () => new[] { list.FullRowSelect, list.MultiSelect, list.StatusbarFullName, list.QuickWindowsDirectory, list.UseIcons };
				bool[] before = state();
				Action<Form> change = options =>
				{
					foreach(string box in boxes)
						Box(options, box).Checked = !Box(options, box).Checked;
					// Index 2 is the caption mode that later shows only the directory in the
					// window title.
					Get<ComboBox>(options, "CaptionModeComboBox").SelectedIndex = 2;
				};
				Action<Form> secret = form =>
				{
					Type(form, "secret", "secret");
					Press(form, "OkButton");
				};
				// Cancelling opens no message box, so the steps can run directly without Later.
				Modal.Answer(() => window.Click("Tools", "Options"), options =>
				{
					change(options);
					Cancel(options);
				});
				Assert.Equal(before, state());
				Password(window, secret);
				// With the ask option in its starting state, clearing the password asks first and
				// then confirms.
				Assert.Equal(new[] { "Really clear password?", "Password cleared." },
					Modal.Answer(() => window.Click("File", "CCrryyppttoo", "Clear password"), Modal.Result(DialogResult.Yes), Modal.Result(DialogResult.OK)));

				List<string> seen = Modal.Answer(() => window.Click("Tools", "Options"), options => Later(options, () =>
				{
					change(options);
					options.DialogResult = DialogResult.OK;
				}), Modal.Result(DialogResult.OK));
				// seen[0] is the Options dialog itself; toggling the icons box adds this notice.
				Assert.StartsWith("You have changed the 'Display icons' setting", seen[1]);
				Assert.Equal(before.Select(b => !b), state());
				Assert.Equal(FileListControlAlpha.CaptionModeEnum.DirectoryOnly, list.CaptionMode);
				// In directory-only caption mode, the window title is just the current directory.
				Assert.Equal(list.CurrentDirectory, window.Form.Text);
				Password(window, secret);
				// With the ask option toggled, clearing goes straight to the confirmation message.
				Assert.Equal(new[] { "Password cleared." },
					Modal.Answer(() => window.Click("File", "CCrryyppttoo", "Clear password"), Modal.Result(DialogResult.OK)));
			}
		}

		[Fact]
		public void FavoritesListTheFolderShortcutsInTheListOrderAndOpenTheirTargets()
		{
			string favorites = MainWindow.TempDir(), target = MainWindow.TempDir();
			using(MainWindow window = MainWindow.Start())
			{
				// The popup has to run so the Favorites submenu is rebuilt before its items are
				// read.
				Func<string[]> shown = () => { window.Popup("Tools"); return window.Menu("Tools", "Favorites").MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray(); };
				// Before a favorites folder is set, the submenu holds only this placeholder.
				Assert.Equal(new[] { "(Empty)" }, shown());
				Options(window, options => Get<TextBox>(options, "FavoritesFolderTextBox").Text = favorites);
				Assert.Equal(new[] { "(No files found)" }, shown());
				File.WriteAllText(favorites + @"\b.lnk", "1#\"" + target + "\"");
				File.WriteAllText(favorites + @"\a.url", "[InternetShortcut]\r\nURL=file:///tmp/voyager-tests/none/\r\n");
				File.WriteAllText(favorites + @"\c.txt", string.Empty);
				// Neither the text file nor the directory named like a shortcut is listed.
				System.IO.Directory.CreateDirectory(favorites + @"\d.lnk");
				// Only the .lnk and .url files appear, named without their extensions.
				Assert.Equal(new[] { "a", "b" }, shown());
				window.Click("View", "Sort", "By Size");
				// The submenu follows the file list's sort order.
				Assert.Equal(new[] { "b", "a" }, shown());
				// Choosing a folder shortcut opens its target in the list.
				window.Click("Tools", "Favorites", "b");
				Assert.Equal(target, window.FileList.CurrentDirectory);
			}
		}

		[Fact]
		public void WindowsWarningKeepsTheListOutOfWindowsUntilItIsTurnedOff()
		{
			using(MainWindow window = MainWindow.Start())
			{
				window.FileList.CurrentDirectory = MainWindow.TempDir();
				// \Windows as an entry of the history, chosen there.
				Action choose = () => window.History.SelectedIndex = window.History.Items.Add(@"\Windows");
				// Answering No keeps the list out of \Windows, and it ends at the root.
				Assert.Equal(new[] { WindowsWarning }, Modal.Answer(choose, Modal.Result(DialogResult.No)));
				Assert.Equal(@"\", window.FileList.CurrentDirectory);
				Options(window, options => Box(options, "WinDirWarningCheckBox").Checked = false);
				// With the warning turned off, the message no longer appears; any other box is
				// answered with OK.
				Assert.DoesNotContain(WindowsWarning, Modal.Answer(choose, Modal.Result(DialogResult.OK)));
			}
		}

		[Fact]
		public void AskBeforeClosingLetsExitBeRefused()
		{
			using(MainWindow window = MainWindow.Start())
			{
				Options(window, options => Box(options, "AskBeforeClosingCheckBox").Checked = true);
				// Answering No keeps the window open; answering Yes lets it close and be disposed.
				Assert.Equal(new[] { "Really close Voyager?" }, Modal.Answer(window.Exit, Modal.Result(DialogResult.No)));
				Assert.True(window.Form.Visible);
				Modal.Answer(window.Exit, Modal.Result(DialogResult.Yes));
				Assert.True(window.Form.IsDisposed);
			}
		}

		[Fact]
		public void PasswordIsKeptOnlyWhenEqualAndOfAllowedLength()
		{
			using(MainWindow window = MainWindow.Start())
			{
				List<string> seen = Password(window, form => Later(form, () =>
				{
					// Unequal entries, two characters, and 33 characters are each refused with a
					// message answered with OK; the last, equal pair of 6 characters is kept and
					// closes the dialog, so the length range is 3 to 32.
					foreach(string[] pair in new[] { new[] { "abc", "abd" }, new[] { "ab", "ab" }, new[] { new string('x', 33), new string('x', 33) },
						new[] { "secret", "secret" } })
					{
						Type(form, pair[0], pair[1]);
						Press(form, "OkButton");
					}
				}), Modal.Result(DialogResult.OK), Modal.Result(DialogResult.OK), Modal.Result(DialogResult.OK));
				Assert.Equal(new[] { "Password", "Passwords are not equal!", "Password must be 3 to 32 characters long!",
					"Password must be 3 to 32 characters long!" }, seen);
				List<string> shown = new List<string>();
				// Each opening shows the kept password; Cancel discards "other", so the second
				// opening still shows secret.
				Action<Form> cancel = form =>
				{
					shown.Add(Get<TextBox>(form, "Password1TextBox").Text);
					Type(form, "other", "other");
					Press(form, "CancelButton");
				};
				Password(window, cancel);
				Password(window, cancel);
				Assert.Equal(new[] { "secret", "secret" }, shown);
			}
		}
	}
}
