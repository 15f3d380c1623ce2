/*
 * Lets the user pick a stored application and launch it with a parameter taken from the explorer's
 * current item, and lets them add, rename or remove entries in that application list. The list is
 * read from the QRegistry section "ExecWithAppList" into _execInfoList at construction and
 * rewritten in full after each change. RefreshExecInfoList mirrors the list into the combo box and
 * sets _currentExecuteWithInfo. A second FileListControl on the Edit tab browses for the
 * executable, and the launch happens while the form is closing unless Cancel was chosen.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using Zentevo.Tools.PDA;
using Shortcut = Zentevo.Tools.PDA.Shortcut;

namespace Zentevo.Voyager.Ppc
{
	public class ExecuteWithForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox ApplicationComboBox;
		private System.Windows.Forms.Label ApplicationLabel;
		private System.Windows.Forms.Label ParameterLabel;
		private System.Windows.Forms.Label BrowseLabel;
		private System.Windows.Forms.TabPage ExecuteTabPage;
		private System.Windows.Forms.TabPage EditTabPage;
		private System.Windows.Forms.TextBox CurrentDirectoryTextBox;
		private System.Windows.Forms.Panel FileListPanel;
		private System.Windows.Forms.Button ChangeDirectoryButton;
		private System.Windows.Forms.Button ChangeToUpperDirectoryButton;
		private System.Windows.Forms.Button AddApplicationButton;
		private System.Windows.Forms.Button RemoveApplicationButton;
		private System.Windows.Forms.TabControl TheTabControl;
		private System.Windows.Forms.Label FriendlyNameLabel;
		private System.Windows.Forms.TextBox FriendlyNameTextBox;
		private System.Windows.Forms.Label ApplicationExecutableLabel;
		private System.Windows.Forms.TextBox ApplicationExecutableTextBox;
		private System.Windows.Forms.CheckBox QuotationMarksCheckBox;
		private System.Windows.Forms.Button UpdateApplicationButton;
		private System.Windows.Forms.TextBox ParameterTextBox;
		private System.Windows.Forms.MainMenu TheMainMenu;
		private System.Windows.Forms.MenuItem CancelMenuItem;
		
		private static void DbgLog(string text)
		{
		}

		/// <summary>
		/// Set only by the Cancel menu item; any other way of closing the form counts as OK and
		/// launches the selected application.
		/// </summary>
		private bool _canceled = false;
		/// <summary>
		/// Entries in display and storage order; index i is stored under the key prefix
		/// i.ToString("d2"), e.g. 0 becomes "00" and 12 becomes "12".
		/// </summary>
		private ArrayList _execInfoList = new ArrayList();
		/// <summary>
		/// The entry whose friendly name matched in the last refresh, or null; Remove, Update and
		/// the launch on closing act on it.
		/// </summary>
		private ExecuteWithInfo _currentExecuteWithInfo = null;
		private FileListControl _applicationFinder = null;
		/// <summary>
		/// Guard counter for RefreshExecInfoList, whose own changes to the combo box can raise
		/// SelectedIndexChanged and call it again.
		/// </summary>
		private int refreshExecInfoListRecursion = 0;

		/// <summary>
		/// The list must be loaded before RefreshExecInfoList, which only mirrors _execInfoList;
		/// passing an empty name leaves no entry selected at start.
		/// </summary>
		public ExecuteWithForm(ref FileListControl voyagerExplorer)
		{
			InitializeComponent();

			// textbox stuff
			TextBoxMenu.Init(ExecuteTabPage);
			this.ExecuteTabPage.ContextMenu = TextBoxMenu.ContextMenu;

			ReadExecInfoList();
			RefreshExecInfoList(string.Empty);

			DbgLog("before new _applicationFinder");
			// The hidden FileListPanel only supplies the bounds at which the browser control is
			// placed.
			_applicationFinder = new FileListControl(this.EditTabPage, FileListPanel.Left, FileListPanel.Top, FileListPanel.Width, FileListPanel.Height);
			DbgLog("after new _applicationFinder");

			DbgLog(string.Format("FileListPanel: {0}, {1}, {2}, {3}", FileListPanel.Left, FileListPanel.Top, FileListPanel.Width, FileListPanel.Height));
			DbgLog(string.Format("_applicationFinder: {0}, {1}, {2}, {3}", _applicationFinder.Left, _applicationFinder.Top, _applicationFinder.Width, _applicationFinder.Height));

			_applicationFinder.RecycleIcons = false;

			this.EditTabPage.Controls.Add(_applicationFinder);
			_applicationFinder.FullRowSelect = voyagerExplorer.FullRowSelect;
			_applicationFinder.SortMode = voyagerExplorer.SortMode;
			_applicationFinder.UseIcons = voyagerExplorer.UseIcons;
			_applicationFinder.IconList = voyagerExplorer.IconList;
			_applicationFinder.LargeImageList = voyagerExplorer.LargeImageList;
			_applicationFinder.SmallImageList = voyagerExplorer.SmallImageList;
			_applicationFinder.ShowHiddenFiles = false;
			_applicationFinder.View = View.List;

			_applicationFinder.Focus();
			DbgLog("_applicationFinder finsihed");

			// For a shortcut the parameter is its target, for a plain file the item path itself;
			// otherwise the box stays empty.
			if(voyagerExplorer.IsCurrentItemShortcut)
				this.ParameterTextBox.Text = Shortcut.GetTarget(voyagerExplorer.CurrentItem);
			else if(voyagerExplorer.IsCurrentItemFile)
				this.ParameterTextBox.Text = voyagerExplorer.CurrentItem;
			ScrollParameterText();
			
			DbgLog("ExecuteWithForm ctor finished");
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Browsing starts at the root each time the form loads, and SetCurrentDirectory then
			// shows that path.
			_applicationFinder.CurrentDirectory = "\\";
			SetCurrentDirectory();
		}

		/// <summary>
		/// Puts the caret at the last character (position 0 for empty text) so a long path scrolls
		/// to its end.
		/// </summary>
		private void ScrollParameterText() { ParameterTextBox.Select(Math.Max(0, ParameterTextBox.Text.Length - 1), 0); }
		
		private void ReadExecInfoList()
		{
			QRegistry qr = new QRegistry(MainForm.ZENTEVO, MainForm.APPNAME);
			qr.Mode = QRegistry.QMode.Read;
			qr.Section = "ExecWithAppList";

			_execInfoList.Clear();

			string t = "?";
			int i = 0;
			// t starts as "?" only to enter the loop; reading stops at the first index whose
			// friendly-name value comes back empty, so entries are read as an unbroken run from
			// "00".
			while(t != string.Empty)
			{
				string ix = i.ToString("d2");
				qr.Transfer(ix + ".FN", ref t, string.Empty);
				if((t != string.Empty) && (! this.ApplicationComboBox.Items.Contains(t)))
				{
					ExecuteWithInfo ewi = new ExecuteWithInfo();
					ewi.FriendlyAppName = t;
					// Fields are passed by ref, which is why ExecuteWithInfo exposes fields rather
					// than properties.
					qr.Transfer(ix + ".EX", ref ewi.Executeable, string.Empty);
					qr.Transfer(ix + ".QM", ref ewi.NeedQuotation, false);
					_execInfoList.Add(ewi);
				}
				i++;
			}
		}

		/// <summary>
		/// Rewrites every entry from "00" up, then writes an empty entry at the next index as a
		/// terminator. Example: after removing one of three entries, "00" and "01" hold the
		/// remaining two and "02" is blanked, so ReadExecInfoList stops there instead of reading
		/// the removed entry back.
		/// </summary>
		private void WriteExecInfoList()
		{
			QRegistry qr = new QRegistry(MainForm.ZENTEVO, MainForm.APPNAME);
			qr.Mode = QRegistry.QMode.Write;
			qr.Section = "ExecWithAppList";

			string ix;
			int i = 0;
			foreach(ExecuteWithInfo ewi in _execInfoList)
			{
				ix = i.ToString("d2");
				qr.Transfer(ix + ".FN", ref ewi.FriendlyAppName, string.Empty);
				qr.Transfer(ix + ".EX", ref ewi.Executeable, string.Empty);
				qr.Transfer(ix + ".QM", ref ewi.NeedQuotation, false);
				i++;
			}
			ix = i.ToString("d2");
			ExecuteWithInfo ewi2 = new ExecuteWithInfo();
			qr.Transfer(ix + ".FN", ref ewi2.FriendlyAppName, string.Empty);
			qr.Transfer(ix + ".EX", ref ewi2.Executeable, string.Empty);
			qr.Transfer(ix + ".QM", ref ewi2.NeedQuotation, false);
		}

		private void RefreshExecInfoList(string currentFriendlyAppName)
		{
			// Re-entrant calls return at once without touching the list or the fields.
			if(refreshExecInfoListRecursion > 0) return;
			refreshExecInfoListRecursion++;

			// Starts from no selection; if several entries share the name, the last one in the
			// list wins.
			_currentExecuteWithInfo = null;
			ApplicationComboBox.Items.Clear();
			foreach(ExecuteWithInfo ewi in _execInfoList)
			{
				ApplicationComboBox.Items.Add(ewi.FriendlyAppName);
				if(ewi.FriendlyAppName == currentFriendlyAppName)
					_currentExecuteWithInfo = ewi;
			}
			// When nothing matches, the edit fields keep whatever they held before.
			if(_currentExecuteWithInfo != null)
			{
				ApplicationComboBox.Text = _currentExecuteWithInfo.FriendlyAppName;
				FriendlyNameTextBox.Text = _currentExecuteWithInfo.FriendlyAppName;
				ApplicationExecutableTextBox.Text = _currentExecuteWithInfo.Executeable;
				// Setting Checked can raise CheckedChanged, which rewrites the quotation marks in
				// the parameter text.
				QuotationMarksCheckBox.Checked = _currentExecuteWithInfo.NeedQuotation;
			}
			refreshExecInfoListRecursion--;
		}

		private void ApplicationComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The selection is matched by its display text, not by index.
			RefreshExecInfoList(ApplicationComboBox.Text);
		}

		private void InitializeComponent()
		{
			this.ApplicationComboBox = new System.Windows.Forms.ComboBox();
			this.ApplicationLabel = new System.Windows.Forms.Label();
			this.ParameterLabel = new System.Windows.Forms.Label();
			this.BrowseLabel = new System.Windows.Forms.Label();
			this.TheTabControl = new System.Windows.Forms.TabControl();
			this.ExecuteTabPage = new System.Windows.Forms.TabPage();
			this.ApplicationExecutableTextBox = new System.Windows.Forms.TextBox();
			this.ApplicationExecutableLabel = new System.Windows.Forms.Label();
			this.ParameterTextBox = new System.Windows.Forms.TextBox();
			this.EditTabPage = new System.Windows.Forms.TabPage();
			this.FriendlyNameTextBox = new System.Windows.Forms.TextBox();
			this.FriendlyNameLabel = new System.Windows.Forms.Label();
			this.FileListPanel = new System.Windows.Forms.Panel();
			this.CurrentDirectoryTextBox = new System.Windows.Forms.TextBox();
			this.ChangeDirectoryButton = new System.Windows.Forms.Button();
			this.ChangeToUpperDirectoryButton = new System.Windows.Forms.Button();
			this.AddApplicationButton = new System.Windows.Forms.Button();
			this.RemoveApplicationButton = new System.Windows.Forms.Button();
			this.QuotationMarksCheckBox = new System.Windows.Forms.CheckBox();
			this.UpdateApplicationButton = new System.Windows.Forms.Button();
			this.TheMainMenu = new System.Windows.Forms.MainMenu();
			this.CancelMenuItem = new System.Windows.Forms.MenuItem();
			// 
			// ApplicationComboBox
			// 
			this.ApplicationComboBox.Location = new System.Drawing.Point(8, 32);
			this.ApplicationComboBox.Size = new System.Drawing.Size(218, 21);
			this.ApplicationComboBox.SelectedIndexChanged += new System.EventHandler(this.ApplicationComboBox_SelectedIndexChanged);
			// 
			// ApplicationLabel
			// 
			this.ApplicationLabel.Location = new System.Drawing.Point(8, 8);
			this.ApplicationLabel.Size = new System.Drawing.Size(80, 20);
			this.ApplicationLabel.Text = "&Application:";
			// 
			// ParameterLabel
			// 
			this.ParameterLabel.Location = new System.Drawing.Point(8, 152);
			this.ParameterLabel.Size = new System.Drawing.Size(128, 20);
			this.ParameterLabel.Text = "&Parameter:";
			// 
			// BrowseLabel
			// 
			this.BrowseLabel.Location = new System.Drawing.Point(8, 8);
			this.BrowseLabel.Size = new System.Drawing.Size(208, 20);
			this.BrowseLabel.Text = "&Browse for an application:";
			// 
			// TheTabControl
			// 
			this.TheTabControl.Controls.Add(this.ExecuteTabPage);
			this.TheTabControl.Controls.Add(this.EditTabPage);
			this.TheTabControl.SelectedIndex = 0;
			this.TheTabControl.Size = new System.Drawing.Size(240, 269);
			// 
			// ExecuteTabPage
			// 
			this.ExecuteTabPage.Controls.Add(this.ApplicationExecutableTextBox);
			this.ExecuteTabPage.Controls.Add(this.ApplicationExecutableLabel);
			this.ExecuteTabPage.Controls.Add(this.ApplicationLabel);
			this.ExecuteTabPage.Controls.Add(this.ApplicationComboBox);
			this.ExecuteTabPage.Controls.Add(this.ParameterLabel);
			this.ExecuteTabPage.Controls.Add(this.ParameterTextBox);
			this.ExecuteTabPage.Location = new System.Drawing.Point(4, 22);
			this.ExecuteTabPage.Size = new System.Drawing.Size(232, 243);
			this.ExecuteTabPage.Text = "Execute";
			// 
			// ApplicationExecutableTextBox
			// 
			this.ApplicationExecutableTextBox.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular);
			this.ApplicationExecutableTextBox.Location = new System.Drawing.Point(8, 88);
			this.ApplicationExecutableTextBox.Multiline = true;
			this.ApplicationExecutableTextBox.ReadOnly = true;
			this.ApplicationExecutableTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ApplicationExecutableTextBox.Size = new System.Drawing.Size(216, 54);
			this.ApplicationExecutableTextBox.Text = "";
			// 
			// ApplicationExecutableLabel
			// 
			this.ApplicationExecutableLabel.Location = new System.Drawing.Point(8, 64);
			this.ApplicationExecutableLabel.Size = new System.Drawing.Size(184, 20);
			this.ApplicationExecutableLabel.Text = "Application &executable:";
			// 
			// ParameterTextBox
			// 
			this.ParameterTextBox.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular);
			this.ParameterTextBox.Location = new System.Drawing.Point(8, 176);
			this.ParameterTextBox.Multiline = true;
			this.ParameterTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ParameterTextBox.Size = new System.Drawing.Size(216, 54);
			this.ParameterTextBox.Text = "";
			// 
			// EditTabPage
			// 
			this.EditTabPage.Controls.Add(this.FriendlyNameTextBox);
			this.EditTabPage.Controls.Add(this.FriendlyNameLabel);
			this.EditTabPage.Controls.Add(this.FileListPanel);
			this.EditTabPage.Controls.Add(this.CurrentDirectoryTextBox);
			this.EditTabPage.Controls.Add(this.ChangeDirectoryButton);
			this.EditTabPage.Controls.Add(this.ChangeToUpperDirectoryButton);
			this.EditTabPage.Controls.Add(this.AddApplicationButton);
			this.EditTabPage.Controls.Add(this.RemoveApplicationButton);
			this.EditTabPage.Controls.Add(this.BrowseLabel);
			this.EditTabPage.Controls.Add(this.QuotationMarksCheckBox);
			this.EditTabPage.Controls.Add(this.UpdateApplicationButton);
			this.EditTabPage.Location = new System.Drawing.Point(4, 22);
			this.EditTabPage.Size = new System.Drawing.Size(232, 243);
			this.EditTabPage.Text = "Edit";
			// 
			// FriendlyNameTextBox
			// 
			this.FriendlyNameTextBox.Location = new System.Drawing.Point(8, 84);
			this.FriendlyNameTextBox.Size = new System.Drawing.Size(216, 20);
			this.FriendlyNameTextBox.Text = "";
			this.FriendlyNameTextBox.LostFocus+=new EventHandler(FriendlyNameTextBox_LostFocus);
			this.FriendlyNameTextBox.GotFocus+=new EventHandler(FriendlyNameTextBox_GotFocus);
			// 
			// FriendlyNameLabel
			// 
			this.FriendlyNameLabel.Location = new System.Drawing.Point(8, 64);
			this.FriendlyNameLabel.Size = new System.Drawing.Size(96, 20);
			this.FriendlyNameLabel.Text = "&Friendly name:";
			// 
			// FileListPanel
			// 
			this.FileListPanel.Location = new System.Drawing.Point(8, 112);
			this.FileListPanel.Size = new System.Drawing.Size(188, 116);
			this.FileListPanel.Visible = false;
			// 
			// CurrentDirectoryTextBox
			// 
			this.CurrentDirectoryTextBox.Location = new System.Drawing.Point(8, 28);
			this.CurrentDirectoryTextBox.ReadOnly = true;
			this.CurrentDirectoryTextBox.Size = new System.Drawing.Size(216, 20);
			this.CurrentDirectoryTextBox.Text = "";
			// 
			// ChangeDirectoryButton
			// 
			this.ChangeDirectoryButton.Location = new System.Drawing.Point(200, 112);
			this.ChangeDirectoryButton.Size = new System.Drawing.Size(24, 20);
			this.ChangeDirectoryButton.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.ChangeDirectoryButton.Text = "!";
			this.ChangeDirectoryButton.Click += new System.EventHandler(this.ChangeDirectoryButton_Click);
			// 
			// ChangeToUpperDirectoryButton
			// 
			this.ChangeToUpperDirectoryButton.Location = new System.Drawing.Point(200, 136);
			this.ChangeToUpperDirectoryButton.Size = new System.Drawing.Size(24, 20);
			this.ChangeToUpperDirectoryButton.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.ChangeToUpperDirectoryButton.Text = "..";
			this.ChangeToUpperDirectoryButton.Click += new System.EventHandler(this.ChangeToUpperDirectoryButton_Click);
			// 
			// AddApplicationButton
			// 
			this.AddApplicationButton.Location = new System.Drawing.Point(200, 160);
			this.AddApplicationButton.Size = new System.Drawing.Size(24, 20);
			this.AddApplicationButton.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.AddApplicationButton.Text = "+";
			this.AddApplicationButton.Click += new System.EventHandler(this.AddApplicationButton_Click);
			// 
			// RemoveApplicationButton
			// 
			this.RemoveApplicationButton.Location = new System.Drawing.Point(200, 184);
			this.RemoveApplicationButton.Size = new System.Drawing.Size(24, 20);
			this.RemoveApplicationButton.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.RemoveApplicationButton.Text = "-";
			this.RemoveApplicationButton.Click += new System.EventHandler(this.RemoveApplicationButton_Click);
			// 
			// QuotationMarksCheckBox
			// 
			this.QuotationMarksCheckBox.Location = new System.Drawing.Point(112, 62);
			this.QuotationMarksCheckBox.Size = new System.Drawing.Size(120, 20);
			this.QuotationMarksCheckBox.Text = "Quotation &marks";
			this.QuotationMarksCheckBox.CheckedChanged += new System.EventHandler(this.QuotationMarksCheckBox_CheckStateChanged);
			// 
			// UpdateApplicationButton
			// 
			this.UpdateApplicationButton.Location = new System.Drawing.Point(200, 208);
			this.UpdateApplicationButton.Size = new System.Drawing.Size(24, 20);
			this.UpdateApplicationButton.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.UpdateApplicationButton.Text = "=";
			this.UpdateApplicationButton.Click += new System.EventHandler(this.UpdateApplicationButton_Click);
			// 
			// TheMainMenu
			// 
			this.TheMainMenu.MenuItems.Add(this.CancelMenuItem);
			// 
			// CancelMenuItem
			// 
			this.CancelMenuItem.Text = "&Cancel";
			this.CancelMenuItem.Click += new System.EventHandler(this.CancelMenuItem_Click);
			// 
			// ExecuteWithForm
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(240, 270);
			this.Controls.Add(this.TheTabControl);
			this.MaximizeBox = false;
			this.Menu = this.TheMainMenu;
			this.MinimizeBox = false;
			this.Text = "Execute With";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ExecuteWithForm_Closing);
		}

		private void ExecuteWithForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// DialogResult is set here, so the caller sees Cancel only after the Cancel menu item.
			DialogResult = (_canceled ? DialogResult.Cancel : DialogResult.OK);
			if(DialogResult == DialogResult.Cancel) return;

			// The launch uses the parameter text as it stands, including any quotation marks added
			// by the check box.
			if(_currentExecuteWithInfo != null)
				Zentevo4CF.OpenApplication(_currentExecuteWithInfo.Executeable, ParameterTextBox.Text);
		}

		private void SetCurrentDirectory()
		{
			// Putting the caret at the end keeps the tail of a long path visible.
			CurrentDirectoryTextBox.Text = _applicationFinder.CurrentDirectory;
			CurrentDirectoryTextBox.Select(CurrentDirectoryTextBox.Text.Length, 0);
		}

		private void QuotationMarksCheckBox_CheckStateChanged(object sender, EventArgs e)
		{
			// Both branches strip every double quote first, and checking then wraps the whole text
			// once. Example: a "b" c becomes a b c, or "a b c" with the box checked.
			if(! this.QuotationMarksCheckBox.Checked)
				this.ParameterTextBox.Text = this.ParameterTextBox.Text.Replace("\"", string.Empty);
			else
			{
				this.ParameterTextBox.Text = this.ParameterTextBox.Text.Replace("\"", string.Empty);
				this.ParameterTextBox.Text = "\"" + this.ParameterTextBox.Text + "\"";
			}
			ScrollParameterText();
		}

		private void ChangeDirectoryButton_Click(object sender, System.EventArgs e)
		{
			// Acts on the item selected in the browser, then copies the browser's directory into
			// the path box.
			_applicationFinder.DoItemAction(_applicationFinder.CurrentListViewItem, true);
			SetCurrentDirectory();
		}

		private void ChangeToUpperDirectoryButton_Click(object sender, System.EventArgs e)
		{
			_applicationFinder.DoChDirUp();
			SetCurrentDirectory();
		}

		private void MakeExecuteTabVisible() { TheTabControl.SelectedIndex = 0; }

		/// <summary>
		/// Returns the target of a .lnk file or the full path of a .exe file, comparing extensions
		/// case-insensitively. Directories, no selection, missing files and other types give an
		/// empty string.
		/// </summary>
		private string GetApplicationExe()
		{
			if((_applicationFinder.CurrentItem == string.Empty) || _applicationFinder.IsCurrentItemDirectory)
				return string.Empty;
			FileInfo fi = new FileInfo(_applicationFinder.CurrentItem);
			if(fi.Exists)
			{
				if(fi.Extension.ToUpper() == ".LNK")
					return Shortcut.GetTarget(fi.FullName);
				if(fi.Extension.ToUpper() == ".EXE")
					return fi.FullName;
			}
			return string.Empty;
		}

		private void AddApplicationButton_Click(object sender, System.EventArgs e)
		{	// Add
			string s = GetApplicationExe();
			// Without a usable executable the button does nothing and shows no message.
			if(s == string.Empty) return;

			if(FriendlyNameTextBox.Text == string.Empty)
				MessageBox.Show("You have to provide a friendly application name",
					MainForm.APPNAME, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
			else
			{
				// The default button is No, so a stray Enter does not add the entry.
				DialogResult res = MessageBox.Show("Really add " + FriendlyNameTextBox.Text + "?", MainForm.APPNAME, MessageBoxButtons.YesNo,
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if(res == DialogResult.No) return;

				// Names must be unique in the combo box; the comparison is exact.
				if(ApplicationComboBox.Items.Contains(FriendlyNameTextBox.Text))
					MessageBox.Show("Application list already contains " + FriendlyNameTextBox.Text + "!",
						MainForm.APPNAME, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
				else
				{
					ExecuteWithInfo ewi = new ExecuteWithInfo();
					ewi.FriendlyAppName = FriendlyNameTextBox.Text;
					ewi.Executeable = s;
					ewi.NeedQuotation = QuotationMarksCheckBox.Checked;
					// The entry is appended at the end, persisted, then selected by name so the
					// Execute tab shows it.
					_execInfoList.Add(ewi);
					WriteExecInfoList();
					RefreshExecInfoList(FriendlyNameTextBox.Text);
					MakeExecuteTabVisible();
				}
			}
		}

		private void RemoveApplicationButton_Click(object sender, System.EventArgs e)
		{	// Remove
			if(_currentExecuteWithInfo == null) return;
			DialogResult res = MessageBox.Show("Really remove " + _currentExecuteWithInfo.FriendlyAppName + "?", MainForm.APPNAME, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if(res == DialogResult.Yes)
			{
				// The edit fields are cleared here because refreshing with an empty name selects
				// nothing and leaves them untouched. Unchecking the box also strips quotes from
				// the parameter.
				_execInfoList.Remove(_currentExecuteWithInfo);
				ApplicationExecutableTextBox.Text = string.Empty;
				QuotationMarksCheckBox.Checked = false;
				FriendlyNameTextBox.Text = string.Empty;
				WriteExecInfoList();
				RefreshExecInfoList(string.Empty);
				MakeExecuteTabVisible();
			}
		}

		private void UpdateApplicationButton_Click(object sender, System.EventArgs e)
		{	// Update
			if(_currentExecuteWithInfo == null) return;
			// An empty name would be stored as the end of the list, dropping this entry and the
			// ones after it.
			if(FriendlyNameTextBox.Text == string.Empty)
			{
				MessageBox.Show("You have to provide a friendly application name",
					MainForm.APPNAME, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
				return;
			}
			DialogResult res = MessageBox.Show("Update " + _currentExecuteWithInfo.FriendlyAppName + "?", MainForm.APPNAME, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if(res == DialogResult.Yes)
			{
				// Only the name and the quotation flag change; the executable stays as stored, and
				// the new name is not checked against the others.
				_currentExecuteWithInfo.FriendlyAppName = FriendlyNameTextBox.Text;
				_currentExecuteWithInfo.NeedQuotation = QuotationMarksCheckBox.Checked;
				WriteExecInfoList();
				RefreshExecInfoList(FriendlyNameTextBox.Text);
				MakeExecuteTabVisible();
			}
		}

		private void FriendlyNameTextBox_GotFocus(object sender, EventArgs e)
		{
			// Shows the on-screen input panel only while the friendly-name box has focus.
			InputPanel.Show();
		}

		private void FriendlyNameTextBox_LostFocus(object sender, EventArgs e)
		{
			InputPanel.Hide();
		}

		private void CancelMenuItem_Click(object sender, System.EventArgs e)
		{
			// Must be set before Close, so that the Closing handler reports Cancel and skips the
			// launch.
			_canceled = true;
			this.Close();
		}

		/// <summary>
		/// One list entry; on read and write, an empty FriendlyAppName marks the end of the stored
		/// list.
		/// </summary>
		private class ExecuteWithInfo
		{
			public string FriendlyAppName = string.Empty;
			public string Executeable = string.Empty;
			public bool NeedQuotation = false;
		}
	}
}
