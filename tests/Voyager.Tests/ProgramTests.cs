/*
 * UI tests that drive MainWindow through its menus, answer each modal dialog through Modal.Answer,
 * and check two things: that the About box shows and copies system information, and that view,
 * sort and option choices are reloaded after an exit and a fresh start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zentevo.Tools.PDA;

namespace Zentevo.Voyager.Tests
{
	public class ProgramTests
	{
		/// <summary>
		/// Depth-first, pre-order walk that yields each child before its descendants, so controls
		/// nested inside panels are found too.
		/// </summary>
		private static IEnumerable<Control> AllControls(Control parent)
		{
			foreach(Control control in parent.Controls)
			{
				yield return control;
				foreach(Control inner in AllControls(control))
					yield return inner;
			}
		}

		private static CheckBox Box(Form form, string text)
		{
			// Single throws unless exactly one check box has this text, mnemonic ampersand
			// included.
			return AllControls(form).OfType<CheckBox>().Single(c => c.Text == text);
		}

		[Fact]
		public void AboutShowsTheSystemInformationAndAClickCopiesIt()
		{
			using(MainWindow window = MainWindow.Start())
			{
				string information = null;
				// The second entry of seen is expected to be the message shown after the About
				// form is clicked.
				List<string> seen = Modal.Answer(() => window.Click("Help", "About"),
					about =>
					{
						information = AllControls(about).OfType<TextBox>().Single().Text;
						// Clicked after this answer returns, so that the box it opens is answered too.
						about.BeginInvoke(new Action(() =>
						{
							// OnClick is protected, so reflection raises the form's Click as a
							// user's click would.
							typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
								.Invoke(about, new object[] { EventArgs.Empty });
							about.DialogResult = DialogResult.OK;
						}));
					},
					Modal.Result(DialogResult.OK));

				Assert.Contains("APP: " + ApplicationInfo.NameAndVersion, information);
				Assert.Contains("Device ID: " + new DeviceID().GetID(), information);
				Assert.StartsWith("Application information was copied", seen[1]);
				// The clipboard is expected to hold the shown text plus a trailing CRLF.
				Assert.Equal(information + "\r\n", Clipboard.GetText());
			}
		}

		[Fact]
		public void OptionsAndViewSurviveARestart()
		{
			using(MainWindow window = MainWindow.Start())
			{
				window.Click("View", "Details");
				window.Click("View", "Sort", "By Size");
				// Four boxes are ticked and the text box set, so the next session can tell saved
				// values from defaults.
				Modal.Answer(() => window.Click("Tools", "Options"), options =>
				{
					Box(options, "&Show hidden files").Checked = true;
					Box(options, "&Display attribute column").Checked = true;
					Box(options, "&Double click for 'Execute'").Checked = true;
					Box(options, "&Keep file time").Checked = true;
					AllControls(options).OfType<TextBox>().Single().Text = @"\tmp";
					options.Close();
				});
				window.Exit();
			}
			using(MainWindow window = MainWindow.Start(false))
			{
				Assert.Equal(View.Details, window.FileList.View);
				Assert.True(window.Menu("View", "Details").Checked);
				Assert.Equal(SortModeEnum.Size, window.FileList.SortMode);
				Assert.True(window.Menu("View", "Sort", "By Size").Checked);
				Assert.True(window.FileList.ShowHiddenFiles);
				Assert.True(window.FileList.ShowAttrColumn);
				string[] shown = null;
				Modal.Answer(() => window.Click("Tools", "Options"), options =>
				{
					shown = new string[] { Box(options, "&Double click for 'Execute'").CheckState.ToString(),
						Box(options, "&Keep file time").CheckState.ToString(),
						Box(options, "&Ask before closing").CheckState.ToString(),
						AllControls(options).OfType<TextBox>().Single().Text };
					// Closes the dialog through its first menu item; Ask before closing was never
					// set, so it should read Unchecked.
					options.Menu.MenuItems[0].PerformClick();
				});
				Assert.Equal(new string[] { "Checked", "Checked", "Unchecked", @"\tmp" }, shown);
			}
		}
	}
}
