/*
 * Main window of a file browser: it builds the menus, a path combo box, two buttons and a status
 * bar, then in OnLoad places a FileListControl under the combo box and loads settings from the
 * registry. Most menu, button and context-menu handlers forward to the file list's Do... methods.
 * The form adds confirmation prompts, a warning before entering \Windows, and enabling of items
 * whenever the File, Tools and context menus pop up. Settings live in private fields: they are
 * read in OnLoad, changed by the Options dialog and written back by the same
 * InitializeFromRegistry routine when the form closes. Encryption and decryption use a password
 * kept in a field that InitializeFromRegistry does not transfer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Zentevo.Tools.PDA;
using Zentevo.Tools.CCrryyppttoo;


namespace Zentevo.Voyager.Ppc
{
	/// <summary>
	///  This is the main form class
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Used as the registry application name, the caption of message boxes, the
		/// window-independent name passed to FileListControl and the first argument of OptionsForm.
		/// </summary>
		public static readonly string APPNAME = "Voyager";
		/// <summary>
		/// Passed together with APPNAME to the QRegistry constructor, for both reading and writing
		/// settings.
		/// </summary>
		public static readonly string ZENTEVO = "PelviNor";
		
		// MainMenu
		private MainMenu TheMainMenu;
		/// <summary>
		/// Wired in InitializeComponent; several of these texts are copied into the list's context
		/// menu and compared by text in fileListcontextMenu_Popup, so changing a Text here changes
		/// both menus.
		/// </summary>
		private MenuItem FileMenuItem;
		private MenuItem HelpMenuItem;
		private MenuItem AboutMenuItem;
		private MenuItem ExitMenuItem;
		private MenuItem ViewMenuItem;
		private MenuItem DetailsMenuItem;
		private MenuItem ListMenuItem;
		private MenuItem LargeIconsMenuItem;
		private MenuItem SmallIconsMenuItem;
		private MenuItem SortMenuItem;
		private MenuItem SortByNameMenuItem;
		private MenuItem SortBySizeMenuItem;
		private MenuItem SortByLastChangeMenuItem;
		private MenuItem SortByAttributesMenuItem;
		private MenuItem NotSortedMenuItem;
		private MenuItem PropertiesMenuItem;
		private MenuItem OptionsMenuItem;
		private MenuItem ToolsMenuItem;
		private MenuItem ExecuteMenuItem;
		private MenuItem ExecuteWithMenuItem;
		private MenuItem DeleteMenuItem;
		private MenuItem RenameMenuItem;
		private MenuItem NewDirectoryMenuItem;
		private MenuItem CopyMenuItem;
		private MenuItem PasteShortcutMenuItem;
		private MenuItem PasteMenuItem;
		private MenuItem CutMenuItem;
		private MenuItem ClearAllHistoryMenuItem;
		private MenuItem RemoveCurrentHistoryMenuItem;
		private MenuItem CCrryyppttooMenuItem;
		private MenuItem EncodeMenuItem;
		private MenuItem DecodeMenuItem;
		private MenuItem SetPasswordMenuItem;
		private MenuItem ClearPasswordMenuItem;
		private MenuItem HelpContentsMenuItem;
		private MenuItem FavoritesMenuItem;
		private MenuItem FavoriteRootMenuItem;
		private MenuItem RefreshMenuItem;
		private MenuItem AboutCIMenuItem;
		private MenuItem CIFileInfoMenuItem;
  		
		// Seperators
		private MenuItem CCrryyppttooMenuItemSeperator1;
		private MenuItem CCrryyppttooMenuItemSeperator2;
		private MenuItem CCrryyppttooMenuItemSeperator3;
		/// <summary>
		/// Handed to FileListControl as a required control; its selection change drives navigation
		/// and its Bottom sets where the list starts.
		/// </summary>
		private ComboBox UrlHistoryComboBox;
		/// <summary>
		/// Position and height are recomputed by AdjustControlAreas on every resize.
		/// </summary>
		private Button ToUpperDirectoryButton;
		private Button ActionButton;
		private MenuItem FileMenuSeparator1;
		private MenuItem FileMenuSeparator2;
		private MenuItem FileMenuSeparator3;
		private MenuItem ViewMenuSeparator1;
		private MenuItem ViewMenuSeparator2;
		private MenuItem ToolsMenuSeparator1;
		private MenuItem ToolsMenuSeparator2;
		private MenuItem HelpMenuSeparator1;
        
		// StatusBar
		private StatusBar TheStatusBar;

		// the file listview
		private FileListControl _fileList = null;
		
		// CCrryyppttoo instance
		private CCrryyppttooVoyager _ccrryyppttooVoyager = null;
		
		// Registry variable
		private bool _multiInstance = false;
		/// <summary>
		/// Registry-backed settings: these initial values match the defaults given to Transfer, and
		/// OptionsMenuItem_Click updates them only when the dialog returns OK.
		/// </summary>
		private bool _askBeforeClosing = false;
		/// <summary>
		/// When false, WarnWindowsDirAbort returns false without asking, so every \Windows check
		/// passes.
		/// </summary>
		private bool _windowsDirWarning = true;
		/// <summary>
		/// When true, activating a list item runs the same path as the "!" button.
		/// </summary>
		private bool _doubleClick4Execute = false;
		/// <summary>
		/// Empty or pointing to a missing folder makes FavoritesFolder null, and the Favorites
		/// submenu then shows only the disabled "(Empty)" item.
		/// </summary>
		private string _favoritesFolder = String.Empty;

		// Temporary variable
		private string _password = String.Empty;
		/// <summary>
		/// Created with the form and opened from Help &gt; Contents through the public Help
		/// property.
		/// </summary>
		private Zentevo.Tools.PDA.Help _help = new Zentevo.Tools.PDA.Help("Voyager.htp");
        
		#region Constructor/Init/Show GUI elements

		/// <summary>
		/// Builds the static controls only; _fileList and _ccrryyppttooVoyager stay null until
		/// OnLoad.
		/// </summary>
		public MainForm()
		{            
			// GUI initialization
			InitializeComponent();
		}

		/// <summary>
		/// Order matters here: the file list must exist before InitializeFromRegistry and
		/// InitializeMenuChecks use it, and its ContextMenu must be assigned before its Popup event
		/// is hooked.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Base handling runs first so the form's own load processing completes before the list
			// is added.
			base.OnLoad (e);

			// ccryyppttoo instance
			_ccrryyppttooVoyager = new CCrryyppttooVoyager();
						
			// create the FilelistControl
			_fileList = new FileListControl(this, // parent Form
				0, // x   
				UrlHistoryComboBox.Bottom - 1, // y
				this.FileListControlWidth, // width
				this.FileListControlHeight, // height
				this.TheStatusBar, //required	
				UrlHistoryComboBox, // required
				APPNAME // Zentevo.Tools.PDA.QRegistry.AppName
				);

			// Fills the fields, the file list and the crypto object from stored values.
			InitializeFromRegistry(Zentevo.Tools.PDA.QRegistry.QMode.Read);
			InitializeIcons();
			InitializeListViewContextMenu();
			// Runs after the registry read, so the View and Sort check marks match the stored view
			// and sort mode.
			InitializeMenuChecks();

			// Events for context menu and opening file
			this.FileMenuItem.Popup += new EventHandler(FileMenuItem_Popup);
			// Relies on InitializeListViewContextMenu having just assigned ContextMenu.
			_fileList.ContextMenu.Popup += new EventHandler(fileListcontextMenu_Popup);
			// The handler executes only when _doubleClick4Execute is set.
			_fileList.ItemActivate += new EventHandler(fileList_ItemActivate);

			// set position
			this.SetFileListControlSize();
		}

		/// <summary>
		/// Realigns the top row and then stretches the list to the new client size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			this.AdjustControlAreas();
			this.SetFileListControlSize();
		}

		/// <summary>
		/// The list always spans the full client width.
		/// </summary>
		private int FileListControlWidth
		{
			get{return this.ClientSize.Width;}
		}
		/// <summary>
		/// Client height minus the combo box and status bar, plus one because the list starts one
		/// pixel above the combo's bottom; with the designer's 308 height, a combo of 21 and a
		/// status bar of 22 this gives 308 - 21 - 22 + 1 = 266.
		/// </summary>
		private int FileListControlHeight
		{
			get{return this.ClientSize.Height - UrlHistoryComboBox.Height  - this.TheStatusBar.Height + 1;}
		}
		/// <summary>
		/// Only the size changes; the list's position is set once when it is created.
		/// </summary>
		private void SetFileListControlSize()
		{
			// The list is null if a resize arrives before OnLoad has created it.
			if(_fileList == null)
				return;
            
			_fileList.Width = this.FileListControlWidth;
			_fileList.Height = this.FileListControlHeight;
		}
		/// <summary>
		/// Pins ActionButton to the right edge and ToUpperDirectoryButton left of it, and gives the
		/// combo box the remaining width. Example: with a width of 240 and 24-pixel buttons, the
		/// combo is 192 wide, the up button sits at 192 and the action button at 216, which matches
		/// the designer layout.
		/// </summary>
		private void AdjustControlAreas()
		{
			// Determine position & dimension
			UrlHistoryComboBox.Top = this.ClientRectangle.Top;
			ToUpperDirectoryButton.Top = this.ClientRectangle.Top;
			ActionButton.Top = this.ClientRectangle.Top;
			ActionButton.Height = this.UrlHistoryComboBox.Height;
			ToUpperDirectoryButton.Height = this.UrlHistoryComboBox.Height;
			UrlHistoryComboBox.Width = this.ClientSize.Width - this.ToUpperDirectoryButton.Width - this.ActionButton.Width;
			ActionButton.Left = this.ClientSize.Width - this.ActionButton.Width;
			ToUpperDirectoryButton.Left = this.ClientSize.Width - this.ActionButton.Width - this.ToUpperDirectoryButton.Width;
		}

		/// <summary>
		/// Called with QMode.Read from OnLoad and with QMode.Write from MainForm_Closing, so this
		/// one list of Transfer calls defines both what is loaded and what is saved; a key added
		/// here takes part in both directions.
		/// </summary>
		private void InitializeFromRegistry(Zentevo.Tools.PDA.QRegistry.QMode mode)
		{
			// A fresh QRegistry is built on each call.
			Zentevo.Tools.PDA.QRegistry _reg = new Zentevo.Tools.PDA.QRegistry(ZENTEVO, APPNAME);
			_reg.Mode = mode;

            // general settings
			_reg.Section = "Init.Settings";
			_reg.Transfer("MultiInstance", ref this._multiInstance, false);
			_reg.Transfer("AskBeforeClose", ref this._askBeforeClosing, false);
			_reg.Transfer("WindowsDirWarning", ref this._windowsDirWarning, true);
			_reg.Transfer("DoubleClick4Execute", ref this._doubleClick4Execute, false);
			_reg.Transfer("FavoritesFolder", ref this._favoritesFolder, String.Empty);

			// Init _fileList
			_reg.Section = "Init.FileList";
			// Each group is preceded by its own Section assignment, and the file list receives the
			// same registry object by ref with the section already switched.
			this._fileList.InitControlFromRegistry(ref _reg);
			
			// init ccrryyppttoo component
			_reg.Section = "Init.CCrryyppttoo";
			// Requires _ccrryyppttooVoyager, which OnLoad creates before calling this method.
			this._ccrryyppttooVoyager.InitFromRegistry(ref _reg);
		}
		
		/// <summary>
		/// Hides the list while its icons load. Any error is reported in a message box instead of
		/// aborting the load, and finally makes the list visible again in both cases.
		/// </summary>
		private void InitializeIcons()
		{
			try
			{
				this._fileList.Visible = false;
				this._fileList.InitControlIcons();
			}
			catch(Exception ex)
			{
				MessageBox.Show(string.Format(
					"Internal error. (InitializeIcons: {0})",
					 ex.Message),
					APPNAME);
			}
			finally
			{
				this._fileList.Visible = true;
			}
		}

		/// <summary>
		/// Brings the menu check marks in line with the list's state by calling the click handlers
		/// with null arguments. The handlers do not read their arguments and reassign the list's
		/// current View or SortMode. A value that no case matches leaves that group without a check
		/// mark.
		/// </summary>
		private void InitializeMenuChecks()
		{
			switch(this._fileList.View)
			{
				case View.Details:
					DetailsMenuItem_Click(null, null);
					break;
				case View.LargeIcon:
					LargeIconsMenuItem_Click(null, null);
					break;
				case View.List:
					ListMenuItem_Click(null, null);
					break;
				case View.SmallIcon:
					SmallIconsMenuItem_Click(null, null);
					break;
			}
			// The sort group is handled the same way as the view group: the current SortModeEnum
			// value picks one handler.
			switch(this._fileList.SortMode)
			{
				case SortModeEnum.DateModified:
					SortByLastChangeMenuItem_Click(null, null);
					break;
				case SortModeEnum.File:
					SortByNameMenuItem_Click(null, null);
					break;
				case SortModeEnum.Attributes:
					SortByAttributesMenuItem_Click(null, null);
					break;
				case SortModeEnum.Size:
					SortBySizeMenuItem_Click(null, null);
					break;
				case SortModeEnum.None:
					NotSortedMenuItem_Click(null, null);
					break;
			}
		}

		/// <summary>
		/// Builds the main menu tree, the top row of controls and the status bar for a 240 by 308
		/// client area, and wires every Click and Popup handler. The file list itself is not
		/// created here.
		/// </summary>
		private void InitializeComponent()
		{
			this.TheMainMenu = new MainMenu();
			this.FileMenuItem = new MenuItem();
			this.PropertiesMenuItem = new MenuItem();
			this.ExecuteMenuItem = new MenuItem();
			this.ExecuteWithMenuItem = new MenuItem();
			this.FileMenuSeparator1 = new MenuItem();
			this.CCrryyppttooMenuItem = new MenuItem();
			this.EncodeMenuItem = new MenuItem();
			this.DecodeMenuItem = new MenuItem();
			this.CCrryyppttooMenuItemSeperator1 = new MenuItem();
			this.CIFileInfoMenuItem = new MenuItem();
			this.CCrryyppttooMenuItemSeperator2 = new MenuItem();
			this.SetPasswordMenuItem = new MenuItem();
			this.ClearPasswordMenuItem = new MenuItem();
			this.CCrryyppttooMenuItemSeperator3 = new MenuItem();
			this.AboutCIMenuItem = new MenuItem();
			this.FileMenuSeparator2 = new MenuItem();
			this.CopyMenuItem = new MenuItem();
			this.CutMenuItem = new MenuItem();
			this.PasteMenuItem = new MenuItem();
			this.PasteShortcutMenuItem = new MenuItem();
			this.DeleteMenuItem = new MenuItem();
			this.RenameMenuItem = new MenuItem();
			this.NewDirectoryMenuItem = new MenuItem();
			this.FileMenuSeparator3 = new MenuItem();
			this.ExitMenuItem = new MenuItem();
			this.ViewMenuItem = new MenuItem();
			this.LargeIconsMenuItem = new MenuItem();
			this.SmallIconsMenuItem = new MenuItem();
			this.ListMenuItem = new MenuItem();
			this.DetailsMenuItem = new MenuItem();
			this.ViewMenuSeparator1 = new MenuItem();
			this.SortMenuItem = new MenuItem();
			this.SortByNameMenuItem = new MenuItem();
			this.SortByAttributesMenuItem = new MenuItem();
			this.SortBySizeMenuItem = new MenuItem();
			this.SortByLastChangeMenuItem = new MenuItem();
			this.NotSortedMenuItem = new MenuItem();
			this.ViewMenuSeparator2 = new MenuItem();
			this.RefreshMenuItem = new MenuItem();
			this.ToolsMenuItem = new MenuItem();
			this.OptionsMenuItem = new MenuItem();
			this.ToolsMenuSeparator1 = new MenuItem();
			this.ClearAllHistoryMenuItem = new MenuItem();
			this.RemoveCurrentHistoryMenuItem = new MenuItem();
			this.ToolsMenuSeparator2 = new MenuItem();
			this.FavoritesMenuItem = new MenuItem();
			this.FavoriteRootMenuItem = new MenuItem();
			this.HelpMenuItem = new MenuItem();
			this.HelpContentsMenuItem = new MenuItem();
			this.HelpMenuSeparator1 = new MenuItem();
			this.AboutMenuItem = new MenuItem();
			this.UrlHistoryComboBox = new ComboBox();
			this.ToUpperDirectoryButton = new Button();
			this.TheStatusBar = new StatusBar();
			this.ActionButton = new Button();
            //
            // TheMainMenu
            //
            this.TheMainMenu.MenuItems.Add(this.FileMenuItem);
            this.TheMainMenu.MenuItems.Add(this.ViewMenuItem);
            this.TheMainMenu.MenuItems.Add(this.ToolsMenuItem);
            this.TheMainMenu.MenuItems.Add(this.HelpMenuItem);
            //
            // FileMenuItem
            //
            this.FileMenuItem.MenuItems.Add(this.PropertiesMenuItem);
			this.FileMenuItem.MenuItems.Add(this.ExecuteMenuItem);
			this.FileMenuItem.MenuItems.Add(this.ExecuteWithMenuItem);
			this.FileMenuItem.MenuItems.Add(this.FileMenuSeparator1);
			this.FileMenuItem.MenuItems.Add(this.CCrryyppttooMenuItem);
			this.FileMenuItem.MenuItems.Add(this.FileMenuSeparator2);			
			this.FileMenuItem.MenuItems.Add(this.CopyMenuItem);
			this.FileMenuItem.MenuItems.Add(this.CutMenuItem);
			this.FileMenuItem.MenuItems.Add(this.PasteMenuItem);
			this.FileMenuItem.MenuItems.Add(this.PasteShortcutMenuItem);
			this.FileMenuItem.MenuItems.Add(this.DeleteMenuItem);
			this.FileMenuItem.MenuItems.Add(this.RenameMenuItem);
			this.FileMenuItem.MenuItems.Add(this.NewDirectoryMenuItem);
			this.FileMenuItem.MenuItems.Add(this.FileMenuSeparator3);
			this.FileMenuItem.MenuItems.Add(this.ExitMenuItem);
			this.FileMenuItem.Text = "&File";
			//
			//PropertiesMenuItem
			//
			this.PropertiesMenuItem.Text = "&Properties...";
			this.PropertiesMenuItem.Click +=new EventHandler(PropertiesMenuItem_Click);
			//
			// ExecuteMenuItem
			//
			this.ExecuteMenuItem.Text = "&Execute";
			this.ExecuteMenuItem.Click += new EventHandler(ExecuteMenuItem_Click);
			//
			// ExecuteWithMenuItem
			//
			this.ExecuteWithMenuItem.Text = "Execute &With...";
			this.ExecuteWithMenuItem.Click +=new EventHandler(ExecuteWithMenuItem_Click);
			//
			// FileMenuSeparator1
			//
			this.FileMenuSeparator1.Text = "-";
			//
			// CCrryyppttooMenuItem
			//
			this.CCrryyppttooMenuItem.MenuItems.Add(this.EncodeMenuItem);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.DecodeMenuItem);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.CCrryyppttooMenuItemSeperator1);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.CIFileInfoMenuItem);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.CCrryyppttooMenuItemSeperator2);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.SetPasswordMenuItem);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.ClearPasswordMenuItem);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.CCrryyppttooMenuItemSeperator3);
			this.CCrryyppttooMenuItem.MenuItems.Add(this.AboutCIMenuItem);
			this.CCrryyppttooMenuItem.Text = "CCrryyppttoo";
			//
			// EncodeMenuItem
			//
			this.EncodeMenuItem.Text = "&Encrypt";
			this.EncodeMenuItem.Click +=new EventHandler(EncodeMenuItem_Click);
			//
			// DecodeMenuItem
			//
			this.DecodeMenuItem.Text = "&Decrypt";
			this.DecodeMenuItem.Click +=new EventHandler(DecodeMenuItem_Click);
			//
			// CCrryyppttooMenuItemSeperator1
			//
			this.CCrryyppttooMenuItemSeperator1.Text = "-";
			//
			// CIFileInfoMenuItem
			//
			this.CIFileInfoMenuItem.Text = "File &info...";
			this.CIFileInfoMenuItem.Click +=new EventHandler(CIFileInfoMenuItem_Click);
			//
			// CCrryyppttooMenuItemSeperator2
			//
			this.CCrryyppttooMenuItemSeperator2.Text = "-";
			//
			// SetPasswordMenuItem
			//
			this.SetPasswordMenuItem.Text = "&Set password...";
			this.SetPasswordMenuItem.Click +=new EventHandler(SetPasswordMenuItem_Click);
			//
			// ClearPasswordMenuItem
			//
			this.ClearPasswordMenuItem.Text = "&Clear password";
			this.ClearPasswordMenuItem.Click +=new EventHandler(ClearPasswordMenuItem_Click);
            //
			// CCrryyppttooMenuItemSeperator3
			//
			this.CCrryyppttooMenuItemSeperator3.Text = "-";
			//
			// AboutCIMenuItem
			//
			this.AboutCIMenuItem.Text = "&About";
			this.AboutCIMenuItem.Click +=new EventHandler(AboutCIMenuItem_Click);
			//
			// FileMenuSeparator2
			//
			this.FileMenuSeparator2.Text = "-";
            //
			// CopyMenuItem
			//
			this.CopyMenuItem.Text = "&Copy";
			this.CopyMenuItem.Click += new EventHandler(CopyMenuItem_Click);
			//
			// CutMenuItem
			//
			this.CutMenuItem.Text = "C&ut";
			this.CutMenuItem.Click += new EventHandler(CutMenuItem_Click);
			//
			// PasteMenuItem
			//
			this.PasteMenuItem.Text = "Pas&te";
			this.PasteMenuItem.Click += new EventHandler(PasteMenuItem_Click);
			//
			// PasteShortcutMenuItem
			//
			this.PasteShortcutMenuItem.Text = "Paste &Shortcut";
			this.PasteShortcutMenuItem.Click += new EventHandler(PasteShortcutMenuItem_Click);
			//
			// DeleteMenuItem
			//
			this.DeleteMenuItem.Text = "&Delete";
			this.DeleteMenuItem.Click += new EventHandler(DeleteMenuItem_Click);
			//
			// RenameMenuItem
			//
			this.RenameMenuItem.Text = "&Rename...";
			this.RenameMenuItem.Click += new EventHandler(RenameMenuItem_Click);
			//
			// NewDirectoryMenuItem
			//
			this.NewDirectoryMenuItem.Text = "&New Directory...";
			this.NewDirectoryMenuItem.Click += new EventHandler(NewDirectoryMenuItem_Click);
			//
			// FileMenuSeparator3
			//
			this.FileMenuSeparator3.Text = "-";
			//
			// ExitMenuItem
			//
			this.ExitMenuItem.Text = "E&xit";
			this.ExitMenuItem.Click += new EventHandler(ExitMenuItem_Click);
            //
			// ViewMenuItem
			//
			this.ViewMenuItem.MenuItems.Add(this.LargeIconsMenuItem);
			this.ViewMenuItem.MenuItems.Add(this.SmallIconsMenuItem);
			this.ViewMenuItem.MenuItems.Add(this.ListMenuItem);
			this.ViewMenuItem.MenuItems.Add(this.DetailsMenuItem);
			this.ViewMenuItem.MenuItems.Add(this.ViewMenuSeparator1);
			this.ViewMenuItem.MenuItems.Add(this.SortMenuItem);
			this.ViewMenuItem.MenuItems.Add(this.ViewMenuSeparator2);
			this.ViewMenuItem.MenuItems.Add(this.RefreshMenuItem);
			this.ViewMenuItem.Text = "&View";
			//
			// LargeIconsMenuItem
			//
			this.LargeIconsMenuItem.Text = "Lar&ge Icons";
			this.LargeIconsMenuItem.Click += new EventHandler(LargeIconsMenuItem_Click);
			//
			// SmallIconsMenuItem
			//
			this.SmallIconsMenuItem.Text = "S&mall Icons";
			this.SmallIconsMenuItem.Click += new EventHandler(SmallIconsMenuItem_Click);
			//
			// ListMenuItem
			//
			this.ListMenuItem.Text = "&List";
			this.ListMenuItem.Click += new EventHandler(ListMenuItem_Click);
			//
			// DetailsMenuItem
			//
			this.DetailsMenuItem.Text = "&Details";
			this.DetailsMenuItem.Click += new EventHandler(DetailsMenuItem_Click);
			//
			// ViewMenuSeparator1
			//
			this.ViewMenuSeparator1.Text = "-";
			//
			// SortMenuItem
			//
			this.SortMenuItem.MenuItems.Add(this.SortByNameMenuItem);
			this.SortMenuItem.MenuItems.Add(this.SortByAttributesMenuItem);
			this.SortMenuItem.MenuItems.Add(this.SortBySizeMenuItem);
			this.SortMenuItem.MenuItems.Add(this.SortByLastChangeMenuItem);
			this.SortMenuItem.MenuItems.Add(this.NotSortedMenuItem);
			this.SortMenuItem.Text = "&Sort";
			//
			// SortByNameMenuItem
			//
			this.SortByNameMenuItem.Text = "By &Name";
			this.SortByNameMenuItem.Click += new EventHandler(SortByNameMenuItem_Click);
			//
			// SortByAttributesMenuItem
			//
			this.SortByAttributesMenuItem.Text = "By &Attributes";
			this.SortByAttributesMenuItem.Click += new EventHandler(SortByAttributesMenuItem_Click);
			//
			// SortBySizeMenuItem
			//
			this.SortBySizeMenuItem.Text = "By &Size";
			this.SortBySizeMenuItem.Click += new EventHandler(SortBySizeMenuItem_Click);
			//
			// SortByLastChangeMenuItem
			//
			this.SortByLastChangeMenuItem.Text = "By &Last change";
			this.SortByLastChangeMenuItem.Click += new EventHandler(SortByLastChangeMenuItem_Click);
			//
			// NotSortedMenuItem
			//
			this.NotSortedMenuItem.Text = "&Not sorted";
			this.NotSortedMenuItem.Click += new EventHandler(NotSortedMenuItem_Click);
			//
			// ViewMenuSeparator2
			//
			this.ViewMenuSeparator2.Text = "-";
			//
			// RefreshMenuItem
			//
			this.RefreshMenuItem.Text = "&Refresh";
			this.RefreshMenuItem.Click += new EventHandler(RefreshMenuItem_Click);
            //
			// ToolsMenuItem
			//
			this.ToolsMenuItem.MenuItems.Add(this.OptionsMenuItem);
			this.ToolsMenuItem.MenuItems.Add(this.ToolsMenuSeparator1);
			this.ToolsMenuItem.MenuItems.Add(this.ClearAllHistoryMenuItem);
			this.ToolsMenuItem.MenuItems.Add(this.RemoveCurrentHistoryMenuItem);
			this.ToolsMenuItem.MenuItems.Add(this.ToolsMenuSeparator2);
			this.ToolsMenuItem.MenuItems.Add(this.FavoritesMenuItem);
			this.ToolsMenuItem.Text = "&Tools";
			this.ToolsMenuItem.Popup += new EventHandler(ToolsMenuItem_Popup);
			//
			// OptionsMenuItem
			//
			this.OptionsMenuItem.Text = "&Options";
			this.OptionsMenuItem.Click +=new EventHandler(OptionsMenuItem_Click);
			//
			// ToolsMenuSeparator1
			//
			this.ToolsMenuSeparator1.Text = "-";
			//
			// ClearAllHistoryMenuItem
			//
			this.ClearAllHistoryMenuItem.Text = "Clear &whole history";
			this.ClearAllHistoryMenuItem.Click +=new EventHandler(ClearAllHistoryMenuItem_Click);
			//
			// RemoveCurrentHistoryMenuItem
			//
			this.RemoveCurrentHistoryMenuItem.Text = "Remove &current history";
			this.RemoveCurrentHistoryMenuItem.Click += new EventHandler(RemoveCurrentHistoryMenuItem_Click);
			//
			// ToolsMenuSeparator2
			//
			this.ToolsMenuSeparator2.Text = "-";
			//
			// FavoritesMenuItem
			//
			this.FavoritesMenuItem.MenuItems.Add(this.FavoriteRootMenuItem);
			this.FavoritesMenuItem.Text = "&Favorites";
			//
			// FavoriteRootMenuItem
			// 
			this.FavoriteRootMenuItem.Enabled = false;
			this.FavoriteRootMenuItem.Text = "(Empty)";
            //
			// HelpMenuItem
			//
			this.HelpMenuItem.MenuItems.Add(this.HelpContentsMenuItem);
			this.HelpMenuItem.MenuItems.Add(this.HelpMenuSeparator1);
			this.HelpMenuItem.MenuItems.Add(this.AboutMenuItem);
			this.HelpMenuItem.Text = "&Help";
            //
			// HelpContentsMenuItem
			//
			this.HelpContentsMenuItem.Text = "&Contents";
			this.HelpContentsMenuItem.Click +=new EventHandler(HelpContentsMenuItem_Click);
			//
			// HelpMenuSeparator1
			//
			this.HelpMenuSeparator1.Text = "-";
			//
			// AboutMenuItem
			//
			this.AboutMenuItem.Text = "&About";
			this.AboutMenuItem.Click += new EventHandler(AboutMenuItem_Click);
			//
			// UrlHistoryComboBox
			//
			this.UrlHistoryComboBox.Items.Add("\\");
			this.UrlHistoryComboBox.Items.Add("\\My Documents");
			this.UrlHistoryComboBox.Location = new Point(0, 22);
			this.UrlHistoryComboBox.Size = new Size(192, 21);			
			this.UrlHistoryComboBox.SelectedValueChanged += new EventHandler(UrlHistoryComboBox_SelectedValueChanged);
			//
			// ToUpperDirectoryButton
			//
			this.ToUpperDirectoryButton.Location = new Point(192, 22);
			this.ToUpperDirectoryButton.Size = new Size(24, 24);
			this.ToUpperDirectoryButton.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.ToUpperDirectoryButton.Text = "..";
			this.ToUpperDirectoryButton.Click +=new EventHandler(ToUpperDirectoryButton_Click);
			//
			// TheStatusBar
			//
			this.TheStatusBar.Location = new Point(0, 286);
			this.TheStatusBar.Size = new Size(240, 22);
			this.TheStatusBar.Text = "Ready";
			//
			// ActionButton
			//
			this.ActionButton.Location = new Point(216, 22);
			this.ActionButton.Size = new Size(24, 24);
			this.ActionButton.Font = new Font("Tahoma", 8F, FontStyle.Regular);
			this.ActionButton.Text = "!";
			this.ActionButton.Click += new EventHandler(ActionButton_Click);
            //
			// MainForm
			//
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.ClientSize = new Size(240, 308);
			this.Controls.Add(this.ActionButton);
			this.Controls.Add(this.TheStatusBar);
			this.Controls.Add(this.ToUpperDirectoryButton);
			this.Controls.Add(this.UrlHistoryComboBox);
			this.Menu = this.TheMainMenu;
			this.Text = "Voyager";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
		}

		#endregion Constructor and member initialization
        
		#region The app entry point

		/// <summary>
		/// Application.Run returns only after the main form has closed.
		/// </summary>
		static void Main() 
		{
			Application.Run(new MainForm());
		}

		#endregion

		#region Utilities

		// setup a dynamic context menu
		// add menu-items for execute, copy, cut, delete, rename, properties, encrypt and decrypt
		void InitializeListViewContextMenu()
		{
			// The context menu uses new items that copy the texts of the main-menu items and share
			// their handlers. It has Execute, Execute With, Copy, Cut, Delete, Rename, Properties,
			// Encrypt and Decrypt, but no Paste or New Directory.
			ContextMenu _contextMenu = new ContextMenu();
			MenuItem _listViewContextExecuteMenuItem = new MenuItem();
			_listViewContextExecuteMenuItem.Text = ExecuteMenuItem.Text;
			// Context-menu Execute goes straight to ActionButton_Click, the same path as the File
			// menu's Execute.
			_listViewContextExecuteMenuItem.Click +=new EventHandler(ActionButton_Click);
            MenuItem _listViewContextExecuteWithMenuItem = new MenuItem();
			_listViewContextExecuteWithMenuItem.Text = ExecuteWithMenuItem.Text;
			_listViewContextExecuteWithMenuItem.Click +=new EventHandler(ExecuteWithMenuItem_Click);
			MenuItem _listViewContextPropertiesMenuItem = new MenuItem();
			_listViewContextPropertiesMenuItem.Text = PropertiesMenuItem.Text;
			_listViewContextPropertiesMenuItem.Click += new EventHandler(PropertiesMenuItem_Click);
            MenuItem _listViewContextDeleteMenuItem = new MenuItem();
			_listViewContextDeleteMenuItem.Text = DeleteMenuItem.Text;
			_listViewContextDeleteMenuItem.Click += new EventHandler(DeleteMenuItem_Click);
			MenuItem _listViewContextRenameMenuItem = new MenuItem();
			_listViewContextRenameMenuItem.Text = RenameMenuItem.Text;
			_listViewContextRenameMenuItem.Click += new EventHandler(RenameMenuItem_Click);
			MenuItem _listViewContextCopyMenuItem = new MenuItem();
			_listViewContextCopyMenuItem.Text = CopyMenuItem.Text;
			_listViewContextCopyMenuItem.Click += new EventHandler(CopyMenuItem_Click);
			MenuItem _listViewContextCutMenuItem = new MenuItem();
			_listViewContextCutMenuItem.Text = CutMenuItem.Text;
			_listViewContextCutMenuItem.Click += new EventHandler(CutMenuItem_Click);
			MenuItem _listViewContextEncodeMenuItem = new MenuItem();
			_listViewContextEncodeMenuItem.Text = EncodeMenuItem.Text;
			_listViewContextEncodeMenuItem.Click += new EventHandler(EncodeMenuItem_Click);
			MenuItem _listViewContextDecodeMenuItem = new MenuItem();
			_listViewContextDecodeMenuItem.Text = DecodeMenuItem.Text;
			_listViewContextDecodeMenuItem.Click += new EventHandler(DecodeMenuItem_Click);

			// Order: Execute, Execute With, separator, Copy, Cut, separator, Delete, Rename,
			// separator, Properties, separator, Encrypt, Decrypt.
			_contextMenu.MenuItems.Add(_listViewContextExecuteMenuItem);
			_contextMenu.MenuItems.Add(_listViewContextExecuteWithMenuItem);
			// A new separator item is created for each gap.
			MenuItem _separator = new MenuItem();
			_separator.Text = "-";
			_contextMenu.MenuItems.Add(_separator);
			_contextMenu.MenuItems.Add(_listViewContextCopyMenuItem);
			_contextMenu.MenuItems.Add(_listViewContextCutMenuItem);
			_separator = new MenuItem();
			_separator.Text = "-";
			_contextMenu.MenuItems.Add(_separator);
			_contextMenu.MenuItems.Add(_listViewContextDeleteMenuItem);
			_contextMenu.MenuItems.Add(_listViewContextRenameMenuItem);
			_separator = new MenuItem();
			_separator.Text = "-";
			_contextMenu.MenuItems.Add(_separator);
			_contextMenu.MenuItems.Add(_listViewContextPropertiesMenuItem);
			_separator = new MenuItem();
			_separator.Text = "-";
			_contextMenu.MenuItems.Add(_separator);
			_contextMenu.MenuItems.Add(_listViewContextEncodeMenuItem);
			_contextMenu.MenuItems.Add(_listViewContextDecodeMenuItem);
			// Must be assigned before OnLoad subscribes to ContextMenu.Popup.
			this._fileList.ContextMenu = _contextMenu;
		}

		#endregion Utilities

		#region MainMenu-Events

		/// <summary>
		/// Goes through Close so that MainForm_Closing still asks for confirmation and saves
		/// settings.
		/// </summary>
		void ExitMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// When the close is cancelled, the method returns before the write, so settings are saved
		/// only when the form really closes.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// if _askBeforeClosing then check
			if(this._askBeforeClosing == true)
			{
				DialogResult _dlg = MessageBox.Show(
					"Really close " + MainForm.APPNAME + "?",
					MainForm.APPNAME,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2);
				
				// No is the default button, so simply confirming the dialog keeps the program
				// open.
				if(_dlg == DialogResult.No)
				{
					e.Cancel = true; // abort close
					return;
				}
			}
            
			// write settings to the registry
			InitializeFromRegistry(Zentevo.Tools.PDA.QRegistry.QMode.Write);
		}
		
		/// <summary>
		/// The using block disposes the about form once the dialog returns.
		/// </summary>
		void AboutMenuItem_Click(object sender, EventArgs e)
		{
			using (AboutForm AboutForm = new AboutForm())
			{
				Zentevo.Tools.PDA.Dialog.Show(this, AboutForm);
			}
		}

		#endregion MainMenu-Events

		#region UI events
        
		/// <summary>
		/// Shared error box with an OK button and an Exclamation icon; it is used when a favorite
		/// cannot be resolved.
		/// </summary>
		private void ExclamationMessage(string message)
		{
			MessageBox.Show(message,
				"Error",
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Returns without navigating while the file list's InCurrentDirectorySetAccessor is true.
		/// Otherwise the typed or chosen path is compared in upper case with \WINDOWS. For example,
		/// "\windows" triggers the prompt and, if the user declines, the list goes to the root
		/// instead; "\Windows\Fonts" is not matched.
		/// </summary>
		private void UrlHistoryComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			if(this._fileList.InCurrentDirectorySetAccessor == true)
				return;
			// \Windows warning
			// the user does not want to navigate to the Windows directory
			if(this.WarnWindowsDirAbort(this.UrlHistoryComboBox.Text.ToUpper() == @"\WINDOWS"))
				this._fileList.CurrentDirectory = @"\";
			else
				this._fileList.CurrentDirectory = this.UrlHistoryComboBox.Text;
		}

		// return - true when \Windows warning is enabled & warncondition is true & user does not want to continue
		private bool WarnWindowsDirAbort(bool warncondition)
		{
			// Returns true only when the warning is enabled, the caller's condition holds and the
			// user answers No, which is the default button.
			if(_windowsDirWarning == true)
			{
				if(warncondition == true && MessageBox.Show(
					"Do you really like to open the \\Windows directory? This may take some time.",
					"Warning",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2) == DialogResult.No)
					return true;
				else
					return false;
			}
			// With the warning disabled, no path is ever blocked.
			return false;
		}

		// executes the current item or refreshes the list
		private void ActionButton_Click(object sender, EventArgs e)
		{
			// windows directory warning
			if(WarnWindowsDirAbort(this._fileList.CurrentDirectory == @"\"
				&& this._fileList.CurrentListViewItem != null
				&& this._fileList.CurrentListViewItem.ToUpper() == @"WINDOWS"))
				return;

			// execute item OR simulate combobox item selection to open filelistview
			if(this._fileList.CurrentListViewItem != null
				&& this._fileList.CurrentListViewItem != string.Empty)
				this._fileList.DoItemAction(this._fileList.CurrentListViewItem, true);
			// refresh
			else if(this._fileList.SelectedIndices.Count == 0)
				this.UrlHistoryComboBox_SelectedValueChanged(null, null);
			// refresh selected
			else
				this._fileList.DoRefreshSelected();
		}

		/// <summary>
		/// Same behaviour as the "!" button, including a refresh when nothing is selected.
		/// </summary>
		private void ExecuteMenuItem_Click(object sender, EventArgs e)
		{
			ActionButton_Click(sender, e);
		}

		/// <summary>
		/// Does nothing for directories; the field is passed by ref, so the dialog gets the form's
		/// own reference.
		/// </summary>
		private void ExecuteWithMenuItem_Click(object sender, EventArgs e)
		{
			if(this._fileList.IsCurrentItemDirectory == false)
				Zentevo.Tools.PDA.Dialog.Show(this, new ExecuteWithForm(ref this._fileList));
		}

		/// <summary>
		/// Any confirmation is left to the file list; the form adds none.
		/// </summary>
		private void DeleteMenuItem_Click(object sender, EventArgs e)
		{		
			_fileList.DoDeleteAction();
		}

		/// <summary>
		/// Warns only when going up from a folder directly inside \Windows, that is, when the
		/// target would be \Windows itself.
		/// </summary>
		private void ToUpperDirectoryButton_Click(object sender, System.EventArgs e)
		{
			// \Windows warning :
			// you're in the windows root and you want to go up
			string _currentDir = this._fileList.CurrentDirectory.ToUpper();
			// The trailing backslash means "\Windows" itself is not matched; going up from it
			// needs no warning.
			if(_currentDir.StartsWith(@"\WINDOWS\"))
			{
				// Example: "\WINDOWS\FONTS" becomes "FONTS", which has no backslash, so the
				// warning is shown; "\WINDOWS\A\B" becomes "A\B" and is not warned.
				_currentDir = _currentDir.Replace(@"\WINDOWS\", string.Empty);
				if(WarnWindowsDirAbort(_currentDir.IndexOf('\\') == -1))
					return;
			}
			// Reached when the warning is disabled, not applicable or accepted by the user.
			_fileList.DoChDirUp();
		}

		#endregion UI events

		#region View MenuItem-Events

		// unchecks all menuitems in the view-menu
		private void UncheckViewMenuItems()
		{
			// Clears the view group so that the handler can check exactly one item.
			this.LargeIconsMenuItem.Checked = false;
			this.SmallIconsMenuItem.Checked = false;
			this.ListMenuItem.Checked = false;
			this.DetailsMenuItem.Checked = false;
		}

		/// <summary>
		/// Each view handler sets the list's View and then moves the single check mark to its own
		/// item.
		/// </summary>
		private void LargeIconsMenuItem_Click(object sender, System.EventArgs e)
		{
			this._fileList.View = View.LargeIcon;
			this.UncheckViewMenuItems();
			this.LargeIconsMenuItem.Checked = true;
		}

		private void SmallIconsMenuItem_Click(object sender, System.EventArgs e)
		{
			this._fileList.View = View.SmallIcon;
			this.UncheckViewMenuItems();
			this.SmallIconsMenuItem.Checked = true;
		}

		private void ListMenuItem_Click(object sender, System.EventArgs e)
		{
			this._fileList.View = View.List;
			this.UncheckViewMenuItems();
			this.ListMenuItem.Checked = true;
		}

		private void DetailsMenuItem_Click(object sender, System.EventArgs e)
		{
			this._fileList.View = View.Details;
			this.UncheckViewMenuItems();
			this.DetailsMenuItem.Checked = true;
		}

		/// <summary>
		/// Same single-check scheme for the sort group.
		/// </summary>
		private void UncheckSortMenuItems()
		{
			this.SortByLastChangeMenuItem.Checked = false;
			this.SortByAttributesMenuItem.Checked = false;
			this.SortByNameMenuItem.Checked = false;
			this.SortBySizeMenuItem.Checked = false;
			this.NotSortedMenuItem.Checked = false;
		}

		private void SortByNameMenuItem_Click(object sender, EventArgs e)
		{
			this.UncheckSortMenuItems();
			this.SortByNameMenuItem.Checked = true;
			this._fileList.SortMode = SortModeEnum.File;
		}

		private void SortByAttributesMenuItem_Click(object sender, EventArgs e)
		{
			this.UncheckSortMenuItems();
			this.SortByAttributesMenuItem.Checked = true;
			this._fileList.SortMode = SortModeEnum.Attributes;
		}

		private void SortBySizeMenuItem_Click(object sender, EventArgs e)
		{
			this.UncheckSortMenuItems();
			this.SortBySizeMenuItem.Checked = true;
			this._fileList.SortMode = SortModeEnum.Size;
		}

		private void SortByLastChangeMenuItem_Click(object sender, EventArgs e)
		{
			this.UncheckSortMenuItems();
			this.SortByLastChangeMenuItem.Checked = true;
			this._fileList.SortMode = SortModeEnum.DateModified;
		}

		/// <summary>
		/// Here the sort mode is assigned before the check mark, unlike the other sort handlers.
		/// </summary>
		private void NotSortedMenuItem_Click(object sender, EventArgs e)
		{
			this.UncheckSortMenuItems();
			this._fileList.SortMode = SortModeEnum.None;
			this.NotSortedMenuItem.Checked = true;
		}

		/// <summary>
		/// With nothing selected, the current directory is assigned to itself to reload it (after
		/// the \Windows check); otherwise only the selected items are refreshed.
		/// </summary>
		private void RefreshMenuItem_Click(object sender, System.EventArgs e)
		{
			if(this._fileList.SelectedIndices.Count == 0)
			{
				// manual refresh of the current directory: warn-abort ?
				if(!WarnWindowsDirAbort(this._fileList.CurrentDirectory.ToUpper() == @"\WINDOWS"))
					this._fileList.CurrentDirectory = this._fileList.CurrentDirectory;
			}
            // refresh selected directory item
			else
				this._fileList.DoRefreshSelected();
		}

		#endregion View MenuItem-Events

		#region Tools MenuItem-Events

		/// <summary>
		/// A multi-selection opens PropertiesMsForm on the whole list. A single item needs a
		/// non-empty CurrentItem. In both cases OK refreshes the selection and the dialog is
		/// disposed afterwards.
		/// </summary>
		private void PropertiesMenuItem_Click(object sender, System.EventArgs e)
		{
			if(MultipleItemsSelected==false)
			{
				// No current item, so there is nothing to show.
				if(this._fileList.CurrentItem == string.Empty)
					return;
				PropertiesForm properties = new PropertiesForm(this._fileList.CurrentItem, false);
				if(Zentevo.Tools.PDA.Dialog.Show(this, properties) == DialogResult.OK)
					this._fileList.DoRefreshSelected();
				properties.Dispose();
			}
			else
			{
				// multiple items properties
				PropertiesMsForm properties = new PropertiesMsForm(this._fileList);
				if(Zentevo.Tools.PDA.Dialog.Show(this, properties) == DialogResult.OK)
					this._fileList.DoRefreshSelected();
				properties.Dispose();
			}
		}

		/// <summary>
		/// The dialog receives the current values and the live file list and crypto objects. The
		/// four settings are copied back only on OK and reach the registry only when the form
		/// closes.
		/// </summary>
		private void OptionsMenuItem_Click(object sender, EventArgs e)
		{
			OptionsForm options_form = new OptionsForm(MainForm.APPNAME, 
				this._fileList, this._ccrryyppttooVoyager,
				this._askBeforeClosing, this._windowsDirWarning,
				this._doubleClick4Execute,
				this._favoritesFolder);
			if(Zentevo.Tools.PDA.Dialog.Show(this, options_form) == DialogResult.OK)
			{
				this._askBeforeClosing = options_form.AskBeforeClosing;
				this._windowsDirWarning = options_form.WindowsDirWarning;
				this._doubleClick4Execute = options_form.DoubleClick4Execute;
				this._favoritesFolder = options_form.FavoritesFolder;
			}			
			options_form.Dispose();
		}

		private void RenameMenuItem_Click(object sender, EventArgs e)
		{	
			_fileList.DoRenameAction();
		}

		private void NewDirectoryMenuItem_Click(object sender, EventArgs e)
		{
			_fileList.DoNewDirectoryAction();
		}

		private void CopyMenuItem_Click(object sender, EventArgs e)
		{		
			this._fileList.DoCopyToClipboard(FileListControl.CopyPasteOperationEnum.copy);
		}

		private void CutMenuItem_Click(object sender, EventArgs e)
		{
			this._fileList.DoCopyToClipboard(FileListControl.CopyPasteOperationEnum.move);
		}

		private void PasteShortcutMenuItem_Click(object sender, EventArgs e)
		{
			this._fileList.DoPasteShortcut();
		}

		private void PasteMenuItem_Click(object sender, EventArgs e)
		{
			this._fileList.DoPasteFileOrDirectory();
		}

		/// <summary>
		/// Does nothing on an empty history; unlike the other prompts, Yes is the default here.
		/// </summary>
		private void ClearAllHistoryMenuItem_Click(object sender, EventArgs e)
		{
			if(this._fileList.HistoryCount <= 0)
				return;
			if(MessageBox.Show("Really remove whole history?",
				"History",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				this._fileList.HistoryRemove(true);
		}

		/// <summary>
		/// Passing false removes only the current entry, with no confirmation.
		/// </summary>
		private void RemoveCurrentHistoryMenuItem_Click(object sender, EventArgs e)
		{
			this._fileList.HistoryRemove(false);
		}

		#endregion Tools MenuItem-Events

		#region event handler for double click within the filelist-control

		/// <summary>
		/// Activation without _doubleClick4Execute set does nothing here.
		/// </summary>
		private void fileList_ItemActivate(object sender, System.EventArgs e)
		{
			// double click on the listitem means execute
			if(this._doubleClick4Execute)
				this.ActionButton_Click(null, null);
		}

		#endregion event handler for double click within the filelist-control

		#region Support multiselection

		// multiselect false OR number of selected indecies = 1
		private bool OneItemSelected
		{
			// True when there is a current item and either multiselect is off or exactly one index
			// is selected. Example: with multiselect and 2 selected items this is false, while
			// MultipleItemsSelected is true.
			get
			{
				if(this._fileList.CurrentItem != string.Empty)
				{
					if(_fileList.MultiSelect && _fileList.SelectedIndices.Count != 1)
						return false;
					else
						return true;
				}
				else
					return false;
			}
		}

		// number of selected indecies > 1
		private bool MultipleItemsSelected
		{
			// Ignores CurrentItem; only the count of selected indices matters.
			get{return _fileList.SelectedIndices.Count > 1;}
		}

		#endregion Support multiselection

		#region Popup events for the "File"-menu and the context menu

		// Menu: File
		private void FileMenuItem_Popup(object sender, EventArgs e)
		{
			// Properties, Copy, Cut and Delete accept one or more items. Execute and Rename need
			// exactly one, and Execute With needs exactly one file. Paste depends on the list's
			// clipboard state.
			this.PropertiesMenuItem.Enabled = this.OneItemSelected || this.MultipleItemsSelected;
			this.ExecuteMenuItem.Enabled = OneItemSelected;
			this.ExecuteWithMenuItem.Enabled = OneItemSelected && _fileList.IsCurrentItemFile;
			this.CopyMenuItem.Enabled = this.OneItemSelected || this.MultipleItemsSelected;
			this.CutMenuItem.Enabled = this.OneItemSelected || this.MultipleItemsSelected;
			this.PasteMenuItem.Enabled = this._fileList.SomethingOnClipboard;	
			this.PasteShortcutMenuItem.Enabled = this._fileList.SomethingOnClipboard;
			this.DeleteMenuItem.Enabled = this.OneItemSelected || this.MultipleItemsSelected;
			this.RenameMenuItem.Enabled = this.OneItemSelected;
			
			// CCryyppttoo Menu:
			if(this.OneItemSelected == true && this._fileList.IsCurrentItemFile == true)
			{
				// Crypto items need a single file. Encrypt needs an unencrypted file, Decrypt an
				// encrypted one, and both need a password; File info does not need one.
				bool _encrypted = CCrryyppttoo.IsEncrypted(this._fileList.CurrentItem);
				this.EncodeMenuItem.Enabled = !_encrypted && this._password != string.Empty;
				this.DecodeMenuItem.Enabled = _encrypted && this._password != string.Empty;
				this.CIFileInfoMenuItem.Enabled = _encrypted;
			}
			else
			{
				this.EncodeMenuItem.Enabled = false;
				this.DecodeMenuItem.Enabled = false;
				this.CIFileInfoMenuItem.Enabled = false;
			}
			// Clear is available only while a password is held.
			this.ClearPasswordMenuItem.Enabled = this._password != string.Empty;

			// Favorites
			// will be added on tools-popup
		}
		
		// context menu
		private void fileListcontextMenu_Popup(object sender, System.EventArgs e)
		{
			// Context items are separate instances, so each one is recognised by comparing its
			// text with the matching main-menu item.
			foreach(MenuItem item in this._fileList.ContextMenu.MenuItems)
			{
				// disable items that does not supports multiple selcetions independend of the
				// item type
				if(item.Text == this.DeleteMenuItem.Text
					|| item.Text == this.CopyMenuItem.Text
					|| item.Text == this.CutMenuItem.Text
					|| item.Text == this.PropertiesMenuItem.Text)
					item.Enabled = this.OneItemSelected || this.MultipleItemsSelected;
				else
				{
					// The remaining items need exactly one item; if that fails, the file-specific
					// checks below are skipped.
					item.Enabled = this.OneItemSelected;
					if(!item.Enabled)
						continue;

					// For a directory, Execute With is disabled and the crypto items stay off
					// because _encrypted remains false.
					bool _isfile = this._fileList.IsCurrentItemFile;
					// isDir => ExecuteWith disabled
					if(!_isfile && item.Text == this.ExecuteWithMenuItem.Text)
						item.Enabled = false;

					// disable/enable the ccrryyppttoo menu items
					bool _encrypted = false; // _isfile == false
					// IsEncrypted is only asked about files.
					if(_isfile)
						_encrypted = CCrryyppttoo.IsEncrypted(this._fileList.CurrentItem);

					// Encrypt Item is only enabled when...
					if(item.Text == this.EncodeMenuItem.Text)
						item.Enabled = !_encrypted && this._password != string.Empty && _isfile != false && this.OneItemSelected == true;
					// Decrypt Item is only enabled when...
					if(item.Text == this.DecodeMenuItem.Text)
						item.Enabled = _encrypted && this._password != string.Empty && _isfile != false && this.OneItemSelected == true;
				}
			}
		}

		#endregion Popup events for the "File"-menu and the context menu

		#region Build the favorites-menu

		/// <summary>
		/// Built anew on each access; null for an empty setting, a missing folder or any exception
		/// while checking.
		/// </summary>
		private DirectoryInfo FavoritesFolder
		{	
			get
			{
				try
				{
					if(_favoritesFolder == String.Empty)
						return null;
					DirectoryInfo _di = new DirectoryInfo(_favoritesFolder);
					return _di.Exists ? _di : null;
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Clear All needs more than one history entry; Remove Current needs at least one entry and
		/// a directory other than the root. Favorites are rebuilt on every popup, so changes in the
		/// folder show up without a restart.
		/// </summary>
		private void ToolsMenuItem_Popup(object sender, EventArgs e)
		{
			this.ClearAllHistoryMenuItem.Enabled = _fileList.HistoryCount > 1;
			this.RemoveCurrentHistoryMenuItem.Enabled = _fileList.HistoryCount > 0 && _fileList.CurrentDirectory !=@"\";
			this.BuildFavoritesMenu();
		}
		// in this method .lnk and .url files are added as favorite-bookmarks
		private void BuildFavoritesMenu()
		{
			// Without a usable folder, only the disabled "(Empty)" item remains.
			if(this.FavoritesFolder == null)
			{
				FavoritesMenuItem.MenuItems.Clear();
				FavoritesMenuItem.MenuItems.Add(FavoriteRootMenuItem);
			}
			else
			{
				// get favorite directories and build the favorites menu
				int _count = 0;
				// The old dynamic items are removed before the rebuild.
				FavoritesMenuItem.MenuItems.Clear();
				FileSystemInfo[] _fi;
				try
				{
					_fi = this.FavoritesFolder.GetFileSystemInfos();
					// Favorites are ordered with the same sort mode as the file list.
					ListViewSort.Sort(ref _fi, this._fileList.SortMode);
					foreach(FileSystemInfo item in _fi)
					{
						// Subfolders of the favorites folder are not listed.
						if((item.Attributes & FileAttributes.Directory) != 0)
							continue;
						string _ext = Zentevo.Tools.PDA.File.GetExtension(item.Name).ToUpper();
						// The extension is compared in upper case without a dot, so "a.Lnk" and
						// "b.URL" both match.
						if(_ext == "LNK" || _ext == "URL")
						{
							MenuItem _menuItem = new MenuItem();
							// Drops the last four characters, the dot and three-letter extension:
							// "News.url" becomes "News". The click handler adds the extension
							// back.
							_menuItem.Text = item.Name.Substring(0, item.Name.Length-4);
							_menuItem.Click +=new EventHandler(menuDynItemFavorites_Click);
							FavoritesMenuItem.MenuItems.Add(_menuItem);
							_count ++;
						}
					}
				}
				catch 
				{
				}
				// Listing errors are swallowed above; if nothing was added, a disabled placeholder
				// keeps the submenu from being empty.
				if(_count == 0)
				{
					MenuItem _menuItem = new MenuItem();
					_menuItem.Text = "(No files found)";
					_menuItem.Enabled = false;
					FavoritesMenuItem.MenuItems.Add(_menuItem);
				}
			}
		}

		#endregion Build the favorites-menu

		#region Dynamic menu handler

		// invoke the lnk- or url-file of the favorites folder
		private void menuDynItemFavorites_Click(object sender, EventArgs e)
		{
			// Dynamic items are rebuilt by BuildFavoritesMenu, and only those items use this
			// handler.
			if(sender == null)
				return;
			// The path is rebuilt from the folder setting and the item text, because the item
			// stores no file name.
			MenuItem _mi = (MenuItem)sender;
			// If both "X.lnk" and "X.url" exist, the .lnk is opened; unlike the "!" button,
			// DoItemAction receives false here.
			string _link = Zentevo.Tools.Directory.AdjustPath(_favoritesFolder
				+ @"\"
				+ _mi.Text);
			// .lnk
			if(System.IO.File.Exists(_link + ".lnk"))
				_fileList.DoItemAction(_link + ".lnk", false);
			// .url
			else if(System.IO.File.Exists(_link + ".url"))
				_fileList.DoItemAction(_link + ".url", false);
			// ... not found ?
			else
				this.ExclamationMessage(_link + " must be a shortcut!");
		}	

		#endregion Dynamic menu handler

		#region Events for ccryyppttoo menu

		#region Processing funcs

		/// <summary>
		/// Encryption starts only when the user answers Yes to the warning, and No is the default.
		/// </summary>
		private void EncodeMenuItem_Click(object sender, EventArgs e)
		{
			// show unveiling warning only during encryption
			if(DialogResult.Yes == MessageBox.Show("CAUTION: If you forget the password you will not be able to decrypt the file! Continue?",
				APPNAME,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button2))
			{
				// A new CCrryyppttoo is built per operation with the mode held by
				// _ccrryyppttooVoyager; the int result goes to ShowCCrryyppttooResult.
				int _result = new CCrryyppttoo(this._fileList.CurrentItem, this._ccrryyppttooVoyager.Mode).Encrypt(this._password);
				this.ShowCCrryyppttooResult(_result, false);
			}
		}
		
		/// <summary>
		/// Decryption starts without a confirmation prompt.
		/// </summary>
		private void DecodeMenuItem_Click(object sender, EventArgs e)
		{
			int _result = new CCrryyppttoo(this._fileList.CurrentItem, this._ccrryyppttooVoyager.Mode).Decrypt(this._password);
			this.ShowCCrryyppttooResult(_result, true);
		}
		
		/// <summary>
		/// Refreshes the selected items before any message, so the list already shows the changed
		/// file. Result 0 means success, WRONGPASSWORD gives its own box, and any other value goes
		/// to HResult.Display.
		/// </summary>
		private void ShowCCrryyppttooResult(int result, bool decrypt)
		{
			// refresh first
			this._fileList.DoRefreshSelected();
			
			// Just success without errors
			if(result == 0)
			{	
				string _message = decrypt == true ? "File was successfully decrypted so you can use it again!"
					: "File was successfully encrypted!";
				MessageBox.Show(
					_message,
					APPNAME,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1);
			}
			// Just message box and no errorhandling (bad password)
			else if(result == CCrryyppttoo.WRONGPASSWORD)
				MessageBox.Show(
					"Wrong password!",
					APPNAME,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			else
				// errorhandling
				HResult.Display(result, true, APPNAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}
		
		/// <summary>
		/// Uses ShowDialog directly instead of Dialog.Show; the current password is replaced only
		/// on OK.
		/// </summary>
		private void SetPasswordMenuItem_Click(object sender, EventArgs e)
		{
			PasswordForm _passwordDialog = new PasswordForm(this, this._password);
			if(_passwordDialog.ShowDialog() == DialogResult.OK)
				this._password = _passwordDialog.Password;
			_passwordDialog.Dispose();
		}

		private void ClearPasswordMenuItem_Click(object sender, EventArgs e)
		{
			// Whether to confirm comes from the crypto settings object; No is the default.
			if(this._ccrryyppttooVoyager.AskBeforeClear == true)
			{
				if(DialogResult.No == MessageBox.Show("Really clear password?",
					APPNAME,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2))
					return;
			}
			// clear password
			this._password = "**********************";
			// After this, the popups disable Encrypt, Decrypt and Clear password until a new
			// password is set.
			this._password = String.Empty;
			MessageBox.Show("Password cleared.",
				APPNAME,
				MessageBoxButtons.OK,
				MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button1);
		}
		
		/// <summary>
		/// Menu enabling limits this to a single encrypted file.
		/// </summary>
		private void CIFileInfoMenuItem_Click(object sender, EventArgs e)
		{
			CCrryyppttoo.DisplayFileInfo(this._fileList.CurrentItem);
		}
		
		private void AboutCIMenuItem_Click(object sender, EventArgs e)
		{
			// Shows the CCrryyppttoo version message.
			CCrryyppttoo.DisplayIntegrationVersion();
		}
	
		#endregion Processing funcs
		#region HtmlHelpTutor

		/// <summary>
		/// Opens the help file given to _help when the form was constructed.
		/// </summary>
		private void HelpContentsMenuItem_Click(object sender, EventArgs e)
		{	
			this.Help.Open();
		}
		/// <summary>
		/// Exposes the form's help object to other code.
		/// </summary>
		public Zentevo.Tools.PDA.Help Help
		{
			get{return this._help;}
		}

		#endregion HtmlHelpTutor

		#endregion Events for ccryyppttoo menu
    }
}
