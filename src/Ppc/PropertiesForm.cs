/*
 * Shows a properties dialog for one file or directory path: its full name, size, last-modified
 * time, shortcut target and attribute flags, and writes the edited attributes back when the dialog
 * closes. The constructor stores the path and the mode. OnLoad fills the controls. The Closing
 * handler calls Save unless the dialog was cancelled or is read-only. Save reads the current
 * attributes from the path in the name box again, and changes only the Archive, Hidden, ReadOnly
 * and System bits.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Zentevo.Tools;
using Zentevo.Tools.PDA;

namespace Zentevo.Voyager.Ppc
{
	public class PropertiesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu TheMainMenu;
		private System.Windows.Forms.MenuItem CancelMenuItem;
		private System.Windows.Forms.CheckBox ReadOnlyAttributeCheckBox;
		private System.Windows.Forms.CheckBox ArchiveAttributeCheckBox;
		private System.Windows.Forms.CheckBox SystemAttributeCheckBox;
		private System.Windows.Forms.CheckBox HiddenAttributeCheckBox;
		private System.Windows.Forms.CheckBox RomAttributeCheckBox;
		private System.Windows.Forms.Label SizeLabel;
		private System.Windows.Forms.Label SizeValueLabel;
		private System.Windows.Forms.Label ModifiedLabel;
		private System.Windows.Forms.Label ModifiedValueLabel;
		private System.Windows.Forms.TextBox NameTextBox;
		private System.Windows.Forms.TextBox ShortcutTargetTextBox;
		private System.Windows.Forms.CheckBox StorageCheckBox;
		private System.Windows.Forms.CheckBox EncryptedCheckBox;

		/// <summary>
		/// Path of the item being shown. InitControls treats it as a file when FileInfo reports it
		/// exists, and as a directory otherwise.
		/// </summary>
		private string _item;
		/// <summary>
		/// When true, the four editable attribute boxes are disabled and closing the form never
		/// calls Save.
		/// </summary>
		private bool _readonlymode;
		
		public PropertiesForm(string item, bool readonlymode)
		{
			_item = item;
			_readonlymode = readonlymode;

			InitializeComponent();
			
			Zentevo.Tools.PDA.TextBoxMenu.Init(this);
			this.ContextMenu = Zentevo.Tools.PDA.TextBoxMenu.ContextMenu;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Any failure here is shown in a message box and the form stays open. Controls filled
			// before the exception keep their values.
			try
			{
				// Runs first so the storage checkbox's caption or visibility is settled before
				// FileInfoToControls sets its checked state.
				InitializeDeviceSpecificStoreFolder();
				InitControls();
			}
			catch(Exception ex)
			{
				ErrorMessageBox(ex.Message);			
			}
		}
		
		private void ErrorMessageBox(string message)
		{
			MessageBox.Show(message, "Properties", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);		
		}

		private void InitControls()
		{
			// Hidden by default and shown only for .LNK and .URL files below.
			ShortcutTargetTextBox.Visible = false;
			SetControlsMode();
			
			FileInfo fileInfo = new FileInfo(_item);
			// Any path that is not an existing file, including a missing one, takes the directory
			// branch.
			if(fileInfo.Exists)
			{/* file */
				FileInfoToControls(fileInfo, null);
				NameTextBox.Text = fileInfo.FullName;
				// A zero-length selection at the end moves the caret there, so the tail of a long
				// path is in view.
				NameTextBox.Select(NameTextBox.Text.Length,0);
				SizeValueLabel.Text = StringSizeInfo.B(fileInfo.Length);
				
				// The extension is upper-cased before comparing, so "x.lnk" and "X.LNK" both
				// match.
				if(fileInfo.Extension.ToUpper()==".LNK")
				{
					ShortcutTargetTextBox.Text = Zentevo.Tools.PDA.Shortcut.GetTarget(fileInfo.FullName);
					ShortcutTargetTextBox.Select(ShortcutTargetTextBox.Text.Length, 0);
					ShortcutTargetTextBox.Visible = true;
				}
				else if(fileInfo.Extension.ToUpper()==".URL")
				{
					ShortcutTargetTextBox.Text = Zentevo.Tools.PDA.Shortcut.GetTargetURL(fileInfo.FullName);
					ShortcutTargetTextBox.Select(ShortcutTargetTextBox.Text.Length, 0);
					ShortcutTargetTextBox.Visible = true;					
				}
			}
			else
			{/* directory */
				DirectoryInfo dirInfo = new DirectoryInfo(_item);
				FileInfoToControls(null, dirInfo);
				NameTextBox.Text = dirInfo.FullName;
				NameTextBox.Select(NameTextBox.Text.Length,0);
				// Directories have no size here, so both size labels are greyed out and keep their
				// designer text.
				SizeValueLabel.Enabled = false;
				SizeLabel.Enabled = false;
			}
		}

		private void InitializeDeviceSpecificStoreFolder()
		{
			string deviceSpecificFileStoreName = Zentevo.Tools.PDA.File.GetDeviceSpecificFileStoreName();
			// An empty store name hides the storage checkbox. Otherwise the name becomes its
			// caption.
			if(deviceSpecificFileStoreName==string.Empty)
				StorageCheckBox.Visible=false;
			else
				StorageCheckBox.Text = deviceSpecificFileStoreName;
		}

		/// <summary>
		/// Callers pass exactly one non-null argument. If both are null, the method returns and
		/// leaves every control unchanged.
		/// </summary>
		private void FileInfoToControls(FileInfo fileInfo, DirectoryInfo dirInfo)
		{
			FileAttributes fileAttributes;
			DateTime dateTime;
			bool encrypted;
			string fullName;
			
			if(fileInfo!=null)
			{
				fileAttributes = fileInfo.Attributes;
				dateTime = fileInfo.LastWriteTime;
				fullName = fileInfo.FullName;
				encrypted = Zentevo.Tools.CCrryyppttoo.CCrryyppttoo.IsEncrypted(fullName);
			}
			else if(dirInfo!=null)
			{
				fileAttributes = dirInfo.Attributes;
				dateTime = dirInfo.LastWriteTime;
				fullName = dirInfo.FullName;
				encrypted = false;
			}
			else
				return;
			// Each box mirrors one bit. For example, ReadOnly|Archive checks those two boxes and
			// clears Hidden and System.
			ArchiveAttributeCheckBox.Checked = (fileAttributes&FileAttributes.Archive) == FileAttributes.Archive;
			HiddenAttributeCheckBox.Checked = (fileAttributes&FileAttributes.Hidden) == FileAttributes.Hidden;
			ReadOnlyAttributeCheckBox.Checked = (fileAttributes&FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
			SystemAttributeCheckBox.Checked = (fileAttributes&FileAttributes.System) == FileAttributes.System;
			ModifiedValueLabel.Text = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
			StorageCheckBox.Checked = Zentevo.Tools.PDA.File.DeviceSpecificFileStore(fullName);
			RomAttributeCheckBox.Checked = Zentevo.Tools.PDA.File.IsROM(fullName);
			EncryptedCheckBox.Checked = encrypted;
		}

		private void SetControlsMode()
		{
			NameTextBox.ReadOnly = true;
			
			ReadOnlyAttributeCheckBox.Enabled = !_readonlymode;
			ArchiveAttributeCheckBox.Enabled = !_readonlymode;
			HiddenAttributeCheckBox.Enabled = !_readonlymode;
			SystemAttributeCheckBox.Enabled = !_readonlymode;
			
			// These three boxes are display-only and Save never reads them.
			RomAttributeCheckBox.Enabled = false;
			StorageCheckBox.Enabled = false;
			EncryptedCheckBox.Enabled = false;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.NameTextBox = new System.Windows.Forms.TextBox();
			this.ReadOnlyAttributeCheckBox = new System.Windows.Forms.CheckBox();
			this.ArchiveAttributeCheckBox = new System.Windows.Forms.CheckBox();
			this.SystemAttributeCheckBox = new System.Windows.Forms.CheckBox();
			this.HiddenAttributeCheckBox = new System.Windows.Forms.CheckBox();
			this.RomAttributeCheckBox = new System.Windows.Forms.CheckBox();
			this.SizeLabel = new System.Windows.Forms.Label();
			this.SizeValueLabel = new System.Windows.Forms.Label();
			this.ModifiedLabel = new System.Windows.Forms.Label();
			this.ModifiedValueLabel = new System.Windows.Forms.Label();
			this.ShortcutTargetTextBox = new System.Windows.Forms.TextBox();
			this.StorageCheckBox = new System.Windows.Forms.CheckBox();
			this.EncryptedCheckBox = new System.Windows.Forms.CheckBox();
			this.TheMainMenu = new System.Windows.Forms.MainMenu();
			this.CancelMenuItem = new System.Windows.Forms.MenuItem();
			
			this.NameTextBox.Location = new System.Drawing.Point(8, 8);
			this.NameTextBox.ReadOnly = true;
			this.NameTextBox.Size = new System.Drawing.Size(224, 20);
			this.NameTextBox.Text = "";
			this.ReadOnlyAttributeCheckBox.Location = new System.Drawing.Point(8, 64);
			this.ReadOnlyAttributeCheckBox.Text = "&Read-only";
			this.ArchiveAttributeCheckBox.Location = new System.Drawing.Point(111, 64);
			this.ArchiveAttributeCheckBox.Text = "&Archive";
			this.SystemAttributeCheckBox.Location = new System.Drawing.Point(8, 96);
			this.SystemAttributeCheckBox.Text = "&System";
			this.HiddenAttributeCheckBox.Location = new System.Drawing.Point(111, 96);
			this.HiddenAttributeCheckBox.Text = "&Hidden";
			this.RomAttributeCheckBox.Enabled = false;
			this.RomAttributeCheckBox.Location = new System.Drawing.Point(8, 128);
			this.RomAttributeCheckBox.Text = "R&OM";
			this.SizeLabel.Location = new System.Drawing.Point(8, 208);
			this.SizeLabel.Size = new System.Drawing.Size(48, 20);
			this.SizeLabel.Text = "Size:";
			this.SizeValueLabel.Location = new System.Drawing.Point(96, 208);
			this.SizeValueLabel.Size = new System.Drawing.Size(136, 20);
			this.SizeValueLabel.Text = "0";
			this.ModifiedLabel.Location = new System.Drawing.Point(8, 232);
			this.ModifiedLabel.Size = new System.Drawing.Size(72, 20);
			this.ModifiedLabel.Text = "Modified:";
			this.ModifiedValueLabel.Location = new System.Drawing.Point(96, 232);
			this.ModifiedValueLabel.Size = new System.Drawing.Size(136, 20);
			this.ShortcutTargetTextBox.Location = new System.Drawing.Point(8, 35);
			this.ShortcutTargetTextBox.ReadOnly = true;
			this.ShortcutTargetTextBox.Size = new System.Drawing.Size(224, 20);
			this.ShortcutTargetTextBox.Text = "";
			this.StorageCheckBox.Enabled = false;
			this.StorageCheckBox.Location = new System.Drawing.Point(111, 160);
			this.StorageCheckBox.Size = new System.Drawing.Size(129, 20);
			this.StorageCheckBox.Text = "????";
			this.EncryptedCheckBox.Location = new System.Drawing.Point(8, 160);
			this.EncryptedCheckBox.Size = new System.Drawing.Size(88, 20);
			this.EncryptedCheckBox.Text = "&Encrypted";
			
			this.TheMainMenu.MenuItems.Add(this.CancelMenuItem);
			this.CancelMenuItem.Text = "&Cancel";		
			this.CancelMenuItem.Click += new EventHandler(CancelMenuItem_Click);
			
			this.ClientSize = new System.Drawing.Size(240, 279);
			this.Controls.Add(this.EncryptedCheckBox);
			this.Controls.Add(this.ShortcutTargetTextBox);
			this.Controls.Add(this.ModifiedValueLabel);
			this.Controls.Add(this.ModifiedLabel);
			this.Controls.Add(this.SizeValueLabel);
			this.Controls.Add(this.SizeLabel);
			this.Controls.Add(this.RomAttributeCheckBox);
			this.Controls.Add(this.HiddenAttributeCheckBox);
			this.Controls.Add(this.SystemAttributeCheckBox);
			this.Controls.Add(this.ArchiveAttributeCheckBox);
			this.Controls.Add(this.ReadOnlyAttributeCheckBox);
			this.Controls.Add(this.NameTextBox);
			this.Controls.Add(this.StorageCheckBox);
			
			this.MaximizeBox = false;
			this.Menu = this.TheMainMenu;
			this.MinimizeBox = false;
			this.Text = "Properties";
			this.Closing += new System.ComponentModel.CancelEventHandler(PropertiesForm_Closing);

		}
		#endregion

		private void PropertiesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A cancelled dialog or read-only mode closes without writing anything.
			if(this.DialogResult == DialogResult.Cancel || _readonlymode)
				return;
			try
			{
				Save();
			}
			catch(Exception ex)
			{
				// A failed save keeps the form open, so the user sees the error and can retry or
				// cancel.
				e.Cancel=true;
				ErrorMessageBox(ex.Message);
			}
		}

		private void Save()
		{
			FileAttributes fileAttributes;
			DirectoryInfo dirInfo=null;
			FileInfo fileInfo=null;
			// Decides between file and directory again from the read-only name box, which holds
			// the full name set in InitControls.
			if(Zentevo.Tools.Directory.IsDir(NameTextBox.Text))
			{
				dirInfo = new DirectoryInfo(NameTextBox.Text);
				fileAttributes = dirInfo.Attributes;
			}
			else
			{
				fileInfo = new FileInfo(NameTextBox.Text);	
				fileAttributes = fileInfo.Attributes;
			}
				
			// Example: current Archive|ReadOnly, with Archive unchecked and Hidden checked, gives
			// Hidden|ReadOnly. Bits that have no checkbox stay as read.
			if(ArchiveAttributeCheckBox.Checked)
				fileAttributes |= FileAttributes.Archive;
			else
				fileAttributes &= ~FileAttributes.Archive;
								
			if(HiddenAttributeCheckBox.Checked)
				fileAttributes |= FileAttributes.Hidden;
			else
				fileAttributes &= ~FileAttributes.Hidden;

			if(ReadOnlyAttributeCheckBox.Checked)
				fileAttributes |= FileAttributes.ReadOnly;
			else
				fileAttributes &= ~FileAttributes.ReadOnly;

			if(SystemAttributeCheckBox.Checked)
				fileAttributes |= FileAttributes.System;
			else
				fileAttributes &= ~FileAttributes.System;
							
			if(dirInfo!=null)
			{
				// Writes only when something changed, so closing an untouched dialog leaves the
				// file system alone.
				if(dirInfo.Attributes!=fileAttributes)
					dirInfo.Attributes=fileAttributes;
			}			
			else if(fileInfo!=null)
				if(fileInfo.Attributes!=fileAttributes)
					fileInfo.Attributes=fileAttributes;	
		}

		private void CancelMenuItem_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the dialog. The Closing handler then sees Cancel and
			// skips Save.
			this.DialogResult=DialogResult.Cancel;
		}		
	}
}
