/*
 * Shows an options dialog that edits settings of a FileListControl, a CCrryyppttooVoyager and four
 * flags owned by the caller. The constructor stores the current flag values, OnLoad copies every
 * setting into the tab page controls, and the Closing handler writes the edited values back.
 * Settings on the two passed objects change in place, while the four flags are kept in fields that
 * the caller reads through the read-only properties after the dialog closes. Choosing Cancel sets
 * a flag first, so that closing leaves every value unchanged and does not set DialogResult to OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zentevo.Tools.PDA;

namespace Zentevo.Voyager.Ppc
{
	/// <summary>
	/// Options dialog
	/// </summary>
	public class OptionsForm : System.Windows.Forms.Form
	{
		private MainMenu TheMainMenu;
		private MenuItem CancelMenuItem;
		private TabControl TheTabControl;
		private TabPage GeneralTabPage;
		private TabPage ExtendedTabPage;
		private TabPage CCrryyppttooTabPage;
		private Label FavoritesFolderLabel;
		private Label CaptionModeLabel;
		private TextBox FavoritesFolderTextBox;
		private CheckBox FullRowSelectCheckBox;
		private CheckBox ShowHiddenFilesCheckBox;
		private ComboBox CaptionModeComboBox;
		private CheckBox AskBeforeClosingCheckBox;
		private CheckBox MultipleSelectionCheckBox;
		private CheckBox AttributeColumnCheckBox;
		private CheckBox WinDirWarningCheckBox;
		private CheckBox DoubleClick4ExecuteCheckBox;
		private CheckBox QuickWinDirCheckBox;
		private CheckBox UseIconsCheckBox;
		private CheckBox KeepFileTimeCheckBox;
		private CheckBox AskBeforeClearPasswordCheckBox;
		private CheckBox StatusbarShowFullNameCheckBox;
		private string _applicationName;
		private FileListControl _fileList;
		private CCrryyppttooVoyager _ccrryyppttooVoyager;
		/// <summary>
		/// Set only by the Cancel menu item; when true, the Closing handler records nothing.
		/// </summary>
		private bool _canceledDialog=false;
		/// <summary>
		/// These four defaults are replaced by the constructor and, unless the dialog is canceled,
		/// by the Closing handler.
		/// </summary>
		private bool _askBeforeClosing=false;
		private bool _windowsDirWarning=true;
		private bool _doubleClick4Execute=false;
		private string _favoritesFolder=String.Empty;

		/// <summary>
		/// Initializes the dialog
		/// </summary>
		/// <param name="applicationName">application name, to be used as message box caption</param>
		/// <param name="file">file list control</param>
		/// <param name="askBeforeClosing">ask before closing flag</param>
		public OptionsForm(string applicationName, FileListControl file, CCrryyppttooVoyager ccrryyppttooVoyager, 
			bool askBeforeClosing, bool windowsDirWarning, bool doubleClick4Execute, string favoritesFolder)
		{
			// Creates the controls; their values are filled in OnLoad, not here.
			InitializeComponent();
			_applicationName=applicationName;
			_fileList=file;
			_ccrryyppttooVoyager=ccrryyppttooVoyager;
			_askBeforeClosing=askBeforeClosing;
			_windowsDirWarning=windowsDirWarning;
			_doubleClick4Execute=doubleClick4Execute;
			_favoritesFolder=favoritesFolder;
		}

		/// <summary>
		/// Called when the form is loaded
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// show tabs in full area
			TheTabControl.Width=Width;
			// Sizes the tab control to the form's full width and to one pixel more than the form's
			// height.
			TheTabControl.Height=Height+1;
			// init text box menu
			TextBoxMenu.Init(GeneralTabPage);
			// Gives the General page the context menu that TextBoxMenu.Init has just set up.
			GeneralTabPage.ContextMenu=TextBoxMenu.ContextMenu;
			// init values
			FullRowSelectCheckBox.Checked=_fileList.FullRowSelect;
			ShowHiddenFilesCheckBox.Checked=_fileList.ShowHiddenFiles;
			// Uses the enum's numeric value as the list index, so the order of the combo items
			// must match the enum. For example, value 2 selects "Directory only", and the Closing
			// handler casts the index back the same way.
			CaptionModeComboBox.SelectedIndex=(int)_fileList.CaptionMode;
			StatusbarShowFullNameCheckBox.Checked=_fileList.StatusbarFullName;
			MultipleSelectionCheckBox.Checked=_fileList.MultiSelect;
			AttributeColumnCheckBox.Checked=_fileList.ShowAttrColumn;
			QuickWinDirCheckBox.Checked=_fileList.QuickWindowsDirectory;
			UseIconsCheckBox.Checked=_fileList.UseIcons;
			// Only bit 1 of Mode stands for keeping the file time: Mode 3 shows checked and Mode 2
			// unchecked. On close the bit is set with |=1 or cleared with &=~1, leaving the other
			// bits as they were, so Mode 3 becomes 2 when unchecked.
			KeepFileTimeCheckBox.Checked=((_ccrryyppttooVoyager.Mode&1)!=0);
			AskBeforeClearPasswordCheckBox.Checked=_ccrryyppttooVoyager.AskBeforeClear;
			AskBeforeClosingCheckBox.Checked=_askBeforeClosing;
			WinDirWarningCheckBox.Checked=_windowsDirWarning;
			DoubleClick4ExecuteCheckBox.Checked=_doubleClick4Execute;
			FavoritesFolderTextBox.Text=_favoritesFolder;
		}

		/// <summary>
		/// Gets the ask before closing flag
		/// </summary>
		public bool AskBeforeClosing
		{
			get { return _askBeforeClosing; }
		}

		/// <summary>
		/// Gets the windows dir warning
		/// </summary>
		public bool WindowsDirWarning
		{
			get { return _windowsDirWarning; }
		}

		/// <summary>
		/// Gets the double-click for execute flag
		/// </summary>
		public bool DoubleClick4Execute
		{
			get { return _doubleClick4Execute; }
		}

		/// <summary>
		/// Gets the favorites folder
		/// </summary>
		public string FavoritesFolder
		{
			get { return _favoritesFolder; }
		}

		/// <summary>
		/// Builds the three tab pages and the Cancel menu, and hooks the text box focus events, the
		/// Cancel click and the form's Closing event.
		/// </summary>
		private void InitializeComponent()
		{
			this.FullRowSelectCheckBox = new System.Windows.Forms.CheckBox();
			this.ShowHiddenFilesCheckBox = new System.Windows.Forms.CheckBox();
			this.CaptionModeLabel = new System.Windows.Forms.Label();
			this.CaptionModeComboBox = new System.Windows.Forms.ComboBox();
			this.AskBeforeClosingCheckBox = new System.Windows.Forms.CheckBox();
			this.StatusbarShowFullNameCheckBox = new System.Windows.Forms.CheckBox();
			this.MultipleSelectionCheckBox = new System.Windows.Forms.CheckBox();
			this.TheTabControl = new System.Windows.Forms.TabControl();
			this.GeneralTabPage = new System.Windows.Forms.TabPage();
			this.FavoritesFolderTextBox = new System.Windows.Forms.TextBox();
			this.FavoritesFolderLabel = new System.Windows.Forms.Label();
			this.AttributeColumnCheckBox = new System.Windows.Forms.CheckBox();
			this.ExtendedTabPage = new System.Windows.Forms.TabPage();
			this.UseIconsCheckBox = new System.Windows.Forms.CheckBox();
			this.QuickWinDirCheckBox = new System.Windows.Forms.CheckBox();
			this.DoubleClick4ExecuteCheckBox = new System.Windows.Forms.CheckBox();
			this.WinDirWarningCheckBox = new System.Windows.Forms.CheckBox();
			this.CCrryyppttooTabPage = new System.Windows.Forms.TabPage();
			this.AskBeforeClearPasswordCheckBox = new System.Windows.Forms.CheckBox();
			this.KeepFileTimeCheckBox = new System.Windows.Forms.CheckBox();
			this.TheMainMenu = new System.Windows.Forms.MainMenu();
			this.CancelMenuItem = new System.Windows.Forms.MenuItem();
			//
			// FullRowSelectCheckBox
			//
			this.FullRowSelectCheckBox.Location = new System.Drawing.Point(8, 56);
			this.FullRowSelectCheckBox.Size = new System.Drawing.Size(104, 20);
			this.FullRowSelectCheckBox.Text = "Full &row select";
			//
			// ShowHiddenFilesCheckBox
			//
			this.ShowHiddenFilesCheckBox.Location = new System.Drawing.Point(8, 104);
			this.ShowHiddenFilesCheckBox.Size = new System.Drawing.Size(128, 20);
			this.ShowHiddenFilesCheckBox.Text = "&Show hidden files";
			//
			// CaptionModeLabel
			//
			this.CaptionModeLabel.Location = new System.Drawing.Point(8, 136);
			this.CaptionModeLabel.Size = new System.Drawing.Size(97, 20);
			this.CaptionModeLabel.Text = "&Caption Mode:";
			//
			// CaptionModeComboBox
			//
			this.CaptionModeComboBox.Items.Add("Not controlled");
			this.CaptionModeComboBox.Items.Add("Title plus directory");
			this.CaptionModeComboBox.Items.Add("Directory only");
			this.CaptionModeComboBox.Location = new System.Drawing.Point(104, 134);
			this.CaptionModeComboBox.Size = new System.Drawing.Size(128, 21);
			//
			// AskBeforeClosingCheckBox
			//
			this.AskBeforeClosingCheckBox.Location = new System.Drawing.Point(8, 8);
			this.AskBeforeClosingCheckBox.Size = new System.Drawing.Size(224, 20);
			this.AskBeforeClosingCheckBox.Text = "&Ask before closing";
			//
			// StatusbarShowFullNameCheckBox
			//
			this.StatusbarShowFullNameCheckBox.Location = new System.Drawing.Point(8, 168);
			this.StatusbarShowFullNameCheckBox.Size = new System.Drawing.Size(176, 20);
			this.StatusbarShowFullNameCheckBox.Text = "Show &full name in status bar";
			//
			// MultipleSelectionCheckBox
			//
			this.MultipleSelectionCheckBox.Location = new System.Drawing.Point(8, 80);
			this.MultipleSelectionCheckBox.Size = new System.Drawing.Size(128, 20);
			this.MultipleSelectionCheckBox.Text = "&Multiple selection";
			//
			// TheTabControl
			//
			this.TheTabControl.Controls.Add(this.GeneralTabPage);
			this.TheTabControl.Controls.Add(this.ExtendedTabPage);
			this.TheTabControl.Controls.Add(this.CCrryyppttooTabPage);
			this.TheTabControl.SelectedIndex = 0;
			this.TheTabControl.Size = new System.Drawing.Size(248, 256);
			//
			// GeneralTabPage
			//
			this.GeneralTabPage.Controls.Add(this.FavoritesFolderTextBox);
			this.GeneralTabPage.Controls.Add(this.FavoritesFolderLabel);
			this.GeneralTabPage.Controls.Add(this.AttributeColumnCheckBox);
			this.GeneralTabPage.Controls.Add(this.FullRowSelectCheckBox);
			this.GeneralTabPage.Controls.Add(this.MultipleSelectionCheckBox);
			this.GeneralTabPage.Controls.Add(this.ShowHiddenFilesCheckBox);
			this.GeneralTabPage.Controls.Add(this.CaptionModeComboBox);
			this.GeneralTabPage.Controls.Add(this.CaptionModeLabel);
			this.GeneralTabPage.Controls.Add(this.StatusbarShowFullNameCheckBox);
			this.GeneralTabPage.Location = new System.Drawing.Point(4, 22);
			this.GeneralTabPage.Size = new System.Drawing.Size(240, 230);
			this.GeneralTabPage.Text = "General";
			//
			// FavoritesFolderTextBox
			//
			this.FavoritesFolderTextBox.Location = new System.Drawing.Point(8, 28);
			this.FavoritesFolderTextBox.Size = new System.Drawing.Size(224, 20);
			this.FavoritesFolderTextBox.Text = "";
			this.FavoritesFolderTextBox.LostFocus += new System.EventHandler(this.FavoritesFolderTextBox_LostFocus);
			this.FavoritesFolderTextBox.GotFocus += new System.EventHandler(this.FavoritesFolderTextBox_GotFocus);
			//
			// FavoritesFolderLabel
			//
			this.FavoritesFolderLabel.Location = new System.Drawing.Point(8, 8);
			this.FavoritesFolderLabel.Size = new System.Drawing.Size(112, 16);
			this.FavoritesFolderLabel.Text = "F&avorites folder:";
			//
			// AttributeColumnCheckBox
			//
			this.AttributeColumnCheckBox.Location = new System.Drawing.Point(8, 192);
			this.AttributeColumnCheckBox.Size = new System.Drawing.Size(160, 20);
			this.AttributeColumnCheckBox.Text = "&Display attribute column";
			//
			// ExtendedTabPage
			//
			this.ExtendedTabPage.Controls.Add(this.UseIconsCheckBox);
			this.ExtendedTabPage.Controls.Add(this.QuickWinDirCheckBox);
			this.ExtendedTabPage.Controls.Add(this.DoubleClick4ExecuteCheckBox);
			this.ExtendedTabPage.Controls.Add(this.WinDirWarningCheckBox);
			this.ExtendedTabPage.Controls.Add(this.AskBeforeClosingCheckBox);
			this.ExtendedTabPage.Location = new System.Drawing.Point(4, 22);
			this.ExtendedTabPage.Size = new System.Drawing.Size(240, 230);
			this.ExtendedTabPage.Text = "Extended";
			//
			// UseIconsCheckBox
			//
			this.UseIconsCheckBox.Location = new System.Drawing.Point(8, 104);
			this.UseIconsCheckBox.Size = new System.Drawing.Size(216, 20);
			this.UseIconsCheckBox.Text = "Di&splay icons";
			//
			// QuickWinDirCheckBox
			//
			this.QuickWinDirCheckBox.Location = new System.Drawing.Point(8, 56);
			this.QuickWinDirCheckBox.Size = new System.Drawing.Size(256, 20);
			this.QuickWinDirCheckBox.Text = "Improve &performance for \\Windows";
			//
			// DoubleClick4ExecuteCheckBox
			//
			this.DoubleClick4ExecuteCheckBox.Location = new System.Drawing.Point(8, 80);
			this.DoubleClick4ExecuteCheckBox.Size = new System.Drawing.Size(208, 20);
			this.DoubleClick4ExecuteCheckBox.Text = "&Double click for 'Execute'";
			//
			// WinDirWarningCheckBox
			//
			this.WinDirWarningCheckBox.Location = new System.Drawing.Point(8, 32);
			this.WinDirWarningCheckBox.Size = new System.Drawing.Size(216, 20);
			this.WinDirWarningCheckBox.Text = "&Warn before open \\Windows";
			//
			// CCrryyppttooTabPage
			//
			this.CCrryyppttooTabPage.Controls.Add(this.AskBeforeClearPasswordCheckBox);
			this.CCrryyppttooTabPage.Controls.Add(this.KeepFileTimeCheckBox);
			this.CCrryyppttooTabPage.Location = new System.Drawing.Point(4, 22);
			this.CCrryyppttooTabPage.Size = new System.Drawing.Size(240, 230);
			this.CCrryyppttooTabPage.Text = "CCrryyppttoo";
			//
			// AskBeforeClearPasswordCheckBox
			//
			this.AskBeforeClearPasswordCheckBox.Location = new System.Drawing.Point(8, 32);
			this.AskBeforeClearPasswordCheckBox.Size = new System.Drawing.Size(192, 20);
			this.AskBeforeClearPasswordCheckBox.Text = "Ask before clear password";
			//
			// KeepFileTimeCheckBox
			//
			this.KeepFileTimeCheckBox.Location = new System.Drawing.Point(8, 8);
			this.KeepFileTimeCheckBox.Size = new System.Drawing.Size(192, 20);
			this.KeepFileTimeCheckBox.Text = "&Keep file time";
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
			// OptionsForm
			//
			this.ClientSize = new System.Drawing.Size(240, 255);
			this.Controls.Add(this.TheTabControl);
			this.MaximizeBox = false;
			this.Menu = this.TheMainMenu;
			this.MinimizeBox = false;
			this.Text = "Options";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionsForm_Closing);
		}
		/// <summary>
		/// Commits the dialog's edits whenever the form closes by any path other than the Cancel
		/// menu.
		/// </summary>
		private void OptionsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A canceled close returns before DialogResult is set, so it keeps its previous value.
			if (_canceledDialog)
				return;
			// HINT: all value changes are recorded here
			DialogResult=DialogResult.OK;
			// get caption mode
			FileListControlAlpha.CaptionModeEnum captionMode=(FileListControlAlpha.CaptionModeEnum)CaptionModeComboBox.SelectedIndex;
			// check each individual value and set only if different
			if (_fileList.FullRowSelect!=FullRowSelectCheckBox.Checked)
				_fileList.FullRowSelect=FullRowSelectCheckBox.Checked;
			if (_fileList.ShowHiddenFiles!=ShowHiddenFilesCheckBox.Checked)
				_fileList.ShowHiddenFiles=ShowHiddenFilesCheckBox.Checked;
			if (_fileList.CaptionMode!=captionMode)
				_fileList.CaptionMode=captionMode;
			if (_fileList.StatusbarFullName!=StatusbarShowFullNameCheckBox.Checked)
				_fileList.StatusbarFullName=StatusbarShowFullNameCheckBox.Checked;
			if (_fileList.MultiSelect!=MultipleSelectionCheckBox.Checked)
				_fileList.MultiSelect=MultipleSelectionCheckBox.Checked;
			if (_fileList.ShowAttrColumn!=AttributeColumnCheckBox.Checked)
				_fileList.ShowAttrColumn=AttributeColumnCheckBox.Checked;
			if (_fileList.QuickWindowsDirectory!=QuickWinDirCheckBox.Checked)
				_fileList.QuickWindowsDirectory=QuickWinDirCheckBox.Checked;
			// if icon option is changed, restart is required
			if (_fileList.UseIcons!=UseIconsCheckBox.Checked)
			{
				// The message is shown first and the new value is stored right away, even though
				// it only takes effect after a restart.
				MessageBox.Show("You have changed the 'Display icons' setting which requires a restart until this setting takes effect.", 
					_applicationName, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				_fileList.UseIcons=UseIconsCheckBox.Checked;
			}
			// keep file time flag is a part of the mode property in the CCRRYYYYPPPPTTTTTTOOOO tool
			if (KeepFileTimeCheckBox.Checked)
				_ccrryyppttooVoyager.Mode|=1;
			else
				_ccrryyppttooVoyager.Mode&=~1;
			if (_ccrryyppttooVoyager.AskBeforeClear!=AskBeforeClearPasswordCheckBox.Checked)
				_ccrryyppttooVoyager.AskBeforeClear=AskBeforeClearPasswordCheckBox.Checked;
			// local properties
			_askBeforeClosing=AskBeforeClosingCheckBox.Checked;
			_windowsDirWarning=WinDirWarningCheckBox.Checked;
			_doubleClick4Execute=DoubleClick4ExecuteCheckBox.Checked;
			// The text is stored exactly as typed, with no check, so an empty string is kept as
			// well.
			_favoritesFolder=FavoritesFolderTextBox.Text;
		}

		private void FavoritesFolderTextBox_GotFocus(object sender, EventArgs e)
		{
			// Shows the soft input panel only while the favorites text box has focus.
			InputPanel.Show();
		}

		private void FavoritesFolderTextBox_LostFocus(object sender, EventArgs e)
		{
			// Hides the input panel again once the text box loses focus.
			InputPanel.Hide();
		}

		private void CancelMenuItem_Click(object sender, EventArgs e)
		{
			// The flag must be set before Close, because Close raises Closing, and that handler
			// reads it.
			_canceledDialog=true;
			Close();
		}
	}
}
