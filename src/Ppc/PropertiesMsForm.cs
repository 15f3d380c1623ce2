/*
 * Shows and edits the Read-only, Archive, System and Hidden attributes of the files selected in a
 * FileListControl. On load, DoEnumFiles walks the selection once and counts each attribute into
 * _fileInfos. InitControls then turns those counts into value labels and three-state check boxes.
 * When the form closes with any result other than Cancel, DoEnumFiles walks the selection again
 * and Apply writes the check-box states back to each file. The encrypted and storage states are
 * only shown and are never written.
 */
namespace Zentevo.Voyager.Ppc
{
	using System.IO;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using File = Zentevo.Tools.PDA.File;

	public class PropertiesMsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu TheMainMenu;
		private System.Windows.Forms.MenuItem CancelMenuItem;

		private System.Windows.Forms.Label FilesSelectedInformationLabel;
		private System.Windows.Forms.Label FilesSelectedInformationValueLabel;
		private System.Windows.Forms.Label ReadOnlyAttributeLabel;
		private System.Windows.Forms.Label ReadOnlyAttributeValueLabel;
		private System.Windows.Forms.Label ArchiveAttributeLabel;
		private System.Windows.Forms.Label ArchiveAttributeValueLabel;
		private System.Windows.Forms.Label SystemAttributeLabel;
		private System.Windows.Forms.Label SystemAttributeValueLabel;
		private System.Windows.Forms.Label HiddenAttributeLabel;
		private System.Windows.Forms.Label HiddenAttributeValueLabel;

		private System.Windows.Forms.CheckBox RomAttributeCheckBox;
		private System.Windows.Forms.CheckBox HiddenAttributeCheckBox;
		private System.Windows.Forms.CheckBox SystemAttributeCheckBox;
		private System.Windows.Forms.CheckBox ArchiveAttributeCheckBox;
		private System.Windows.Forms.CheckBox ReadOnlyAttributeCheckBox;
		private System.Windows.Forms.CheckBox StorageCheckBox;
		private System.Windows.Forms.CheckBox EncryptedCheckBox;

		/// <summary>
		/// Per-attribute counts over the selection; count is the number of files visited, and every
		/// other field is at most count.
		/// </summary>
		private class FileInfos
		{
			public int count = 0;
			public int countReadOnly = 0;
			public int countArchive = 0;
			public int countSystem = 0;
			public int countHidden = 0;
			public int countEncrypted = 0;
			public int countStorage = 0;
		}

		private enum Action
		{
			InitControls,
			Apply
		}


		private FileInfos _fileInfos = new FileInfos();
		/// <summary>
		/// Gives the directory and the selection; it is read at load and read again at close, so
		/// each pass sees the selection as it is at that moment.
		/// </summary>
		private Zentevo.Tools.PDA.FileListControl _fileList;

		public PropertiesMsForm(Zentevo.Tools.PDA.FileListControl fileList)
		{
			_fileList = fileList;
			InitializeComponent();
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// A failure while loading is reported, but the form stays open with whatever controls
			// were already filled.
			try
			{
				InitializeDeviceSpecificStoreFolder();
				InitControls();
			}
			catch(System.Exception ex)
			{
				ErrorMessageBox(ex.Message);
			}
		}

		private void ErrorMessageBox(string message)
			=> System.Windows.Forms.MessageBox.Show(message, "Properties", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

		private void InitializeDeviceSpecificStoreFolder()
		{
			string name = File.GetDeviceSpecificFileStoreName();
			// An empty store name hides the storage box; any other name becomes its caption.
			if(name == string.Empty)
				StorageCheckBox.Visible = false;
			else
				StorageCheckBox.Text = name;
		}

		/// <summary>
		/// Maps a count to a check state against the selection size: with 3 files selected, 0 gives
		/// Unchecked, 3 gives Checked and 2 gives Indeterminate. Zero is tested first, so an empty
		/// selection shows every box Unchecked.
		/// </summary>
		private CheckState CalcCheckState(int count)
		{
			if(count == 0) return CheckState.Unchecked;
			if(count == _fileInfos.count) return CheckState.Checked;
			return CheckState.Indeterminate;
		}

		private void InitControls()
		{
			// The counts add up in _fileInfos and are never reset, so this must run only once per
			// form.
			DoEnumFiles(Action.InitControls);

			FilesSelectedInformationValueLabel.Text = _fileInfos.count.ToString();
			ReadOnlyAttributeValueLabel.Text = _fileInfos.countReadOnly.ToString();
			ArchiveAttributeValueLabel.Text = _fileInfos.countArchive.ToString();
			SystemAttributeValueLabel.Text = _fileInfos.countSystem.ToString();
			HiddenAttributeValueLabel.Text = _fileInfos.countHidden.ToString();

			ReadOnlyAttributeCheckBox.CheckState = CalcCheckState(_fileInfos.countReadOnly);
			ArchiveAttributeCheckBox.CheckState = CalcCheckState(_fileInfos.countArchive);
			SystemAttributeCheckBox.CheckState = CalcCheckState(_fileInfos.countSystem);
			HiddenAttributeCheckBox.CheckState = CalcCheckState(_fileInfos.countHidden);
			EncryptedCheckBox.CheckState = CalcCheckState(_fileInfos.countEncrypted);
			StorageCheckBox.CheckState = CalcCheckState(_fileInfos.countStorage);
		}

		private void InitializeComponent()
		{
			FilesSelectedInformationLabel = new System.Windows.Forms.Label();
			FilesSelectedInformationValueLabel = new System.Windows.Forms.Label();
			RomAttributeCheckBox = new System.Windows.Forms.CheckBox();
			HiddenAttributeCheckBox = new System.Windows.Forms.CheckBox();
			SystemAttributeCheckBox = new System.Windows.Forms.CheckBox();
			ArchiveAttributeCheckBox = new System.Windows.Forms.CheckBox();
			ReadOnlyAttributeCheckBox = new System.Windows.Forms.CheckBox();
			StorageCheckBox = new System.Windows.Forms.CheckBox();
			ReadOnlyAttributeValueLabel = new System.Windows.Forms.Label();
			ReadOnlyAttributeLabel = new System.Windows.Forms.Label();
			ArchiveAttributeLabel = new System.Windows.Forms.Label();
			ArchiveAttributeValueLabel = new System.Windows.Forms.Label();
			SystemAttributeValueLabel = new System.Windows.Forms.Label();
			SystemAttributeLabel = new System.Windows.Forms.Label();
			HiddenAttributeLabel = new System.Windows.Forms.Label();
			HiddenAttributeValueLabel = new System.Windows.Forms.Label();
			EncryptedCheckBox = new System.Windows.Forms.CheckBox();
			TheMainMenu = new System.Windows.Forms.MainMenu();
			CancelMenuItem = new System.Windows.Forms.MenuItem();
			// 
			// FilesSelectedInformationLabel
			// 
			FilesSelectedInformationLabel.Location = new System.Drawing.Point(8, 8);
			FilesSelectedInformationLabel.Size = new System.Drawing.Size(104, 20);
			FilesSelectedInformationLabel.Text = "Files selected:";
			// 
			// FilesSelectedInformationValueLabel
			// 
			FilesSelectedInformationValueLabel.Location = new System.Drawing.Point(128, 8);
			FilesSelectedInformationValueLabel.Size = new System.Drawing.Size(104, 20);
			FilesSelectedInformationValueLabel.Text = "?";
			// 
			// RomAttributeCheckBox
			// 
			RomAttributeCheckBox.Enabled = false;
			RomAttributeCheckBox.Location = new System.Drawing.Point(8, 104);
			RomAttributeCheckBox.Text = "R&OM";
			RomAttributeCheckBox.ThreeState = true;
			RomAttributeCheckBox.Visible = false;
			// 
			// HiddenAttributeCheckBox
			// 
			HiddenAttributeCheckBox.Location = new System.Drawing.Point(112, 72);
			HiddenAttributeCheckBox.Text = "&Hidden";
			HiddenAttributeCheckBox.ThreeState = true;
			// 
			// SystemAttributeCheckBox
			// 
			SystemAttributeCheckBox.Location = new System.Drawing.Point(8, 72);
			SystemAttributeCheckBox.Text = "&System";
			SystemAttributeCheckBox.ThreeState = true;
			// 
			// ArchiveAttributeCheckBox
			// 
			ArchiveAttributeCheckBox.Location = new System.Drawing.Point(112, 40);
			ArchiveAttributeCheckBox.Text = "&Archive";
			ArchiveAttributeCheckBox.ThreeState = true;
			// 
			// ReadOnlyAttributeCheckBox
			// 
			ReadOnlyAttributeCheckBox.Location = new System.Drawing.Point(8, 40);
			ReadOnlyAttributeCheckBox.Text = "&Read-only";
			ReadOnlyAttributeCheckBox.ThreeState = true;
			// 
			// StorageCheckBox
			//
			StorageCheckBox.Enabled = false;
			StorageCheckBox.Location = new System.Drawing.Point(112, 136);
			StorageCheckBox.Size = new System.Drawing.Size(129, 20);
			StorageCheckBox.Text = "????";
			StorageCheckBox.ThreeState = true;
			// 
			// ReadOnlyAttributeValueLabel
			// 
			ReadOnlyAttributeValueLabel.Location = new System.Drawing.Point(128, 168);
			ReadOnlyAttributeValueLabel.Size = new System.Drawing.Size(104, 20);
			ReadOnlyAttributeValueLabel.Text = "?";
			// 
			// ReadOnlyAttributeLabel
			// 
			ReadOnlyAttributeLabel.Location = new System.Drawing.Point(8, 168);
			ReadOnlyAttributeLabel.Size = new System.Drawing.Size(104, 20);
			ReadOnlyAttributeLabel.Text = "Read-only:";
			// 
			// ArchiveAttributeLabel
			// 
			ArchiveAttributeLabel.Location = new System.Drawing.Point(8, 192);
			ArchiveAttributeLabel.Size = new System.Drawing.Size(104, 20);
			ArchiveAttributeLabel.Text = "Archive:";
			// 
			// ArchiveAttributeValueLabel
			// 
			ArchiveAttributeValueLabel.Location = new System.Drawing.Point(128, 192);
			ArchiveAttributeValueLabel.Size = new System.Drawing.Size(104, 20);
			ArchiveAttributeValueLabel.Text = "?";
			// 
			// SystemAttributeValueLabel
			// 
			SystemAttributeValueLabel.Location = new System.Drawing.Point(128, 216);
			SystemAttributeValueLabel.Size = new System.Drawing.Size(104, 20);
			SystemAttributeValueLabel.Text = "?";
			// 
			// SystemAttributeLabel
			// 
			SystemAttributeLabel.Location = new System.Drawing.Point(8, 216);
			SystemAttributeLabel.Size = new System.Drawing.Size(104, 20);
			SystemAttributeLabel.Text = "System:";
			// 
			// HiddenAttributeLabel
			// 
			HiddenAttributeLabel.Location = new System.Drawing.Point(8, 240);
			HiddenAttributeLabel.Size = new System.Drawing.Size(104, 20);
			HiddenAttributeLabel.Text = "Hidden:";
			// 
			// HiddenAttributeValueLabel
			// 
			HiddenAttributeValueLabel.Location = new System.Drawing.Point(128, 240);
			HiddenAttributeValueLabel.Size = new System.Drawing.Size(104, 20);
			HiddenAttributeValueLabel.Text = "?";
			// 
			// EncryptedCheckBox
			// 
			EncryptedCheckBox.Enabled = false;
			EncryptedCheckBox.Location = new System.Drawing.Point(8, 136);
			EncryptedCheckBox.Size = new System.Drawing.Size(88, 20);
			EncryptedCheckBox.Text = "&Encrypted";
			EncryptedCheckBox.ThreeState = true;
			// 
			// MainMenu
			// 
			this.TheMainMenu.MenuItems.Add(CancelMenuItem);
			// 
			// CancelMenuItem
			// 
			CancelMenuItem.Text = "&Cancel";
			CancelMenuItem.Click += new System.EventHandler(CancelMenuItem_Click);
			// 
			// PropertiesMsForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 287);
			this.Controls.Add(EncryptedCheckBox);
			this.Controls.Add(FilesSelectedInformationLabel);
			this.Controls.Add(FilesSelectedInformationValueLabel);
			this.Controls.Add(ReadOnlyAttributeLabel);
			this.Controls.Add(ReadOnlyAttributeValueLabel);
			this.Controls.Add(ArchiveAttributeLabel);
			this.Controls.Add(ArchiveAttributeValueLabel);
			this.Controls.Add(SystemAttributeLabel);
			this.Controls.Add(SystemAttributeValueLabel);
			this.Controls.Add(HiddenAttributeLabel);
			this.Controls.Add(HiddenAttributeValueLabel);
			this.Controls.Add(ReadOnlyAttributeCheckBox);
			this.Controls.Add(ArchiveAttributeCheckBox);
			this.Controls.Add(SystemAttributeCheckBox);
			this.Controls.Add(HiddenAttributeCheckBox);
			this.Controls.Add(RomAttributeCheckBox);
			this.Controls.Add(StorageCheckBox);
			this.MaximizeBox = false;
			this.Menu = TheMainMenu;
			this.MinimizeBox = false;
			this.Text = "Properties";
			this.Closing += new System.ComponentModel.CancelEventHandler(PropertiesMsForm_Closing);
		}

		private void PropertiesMsForm_Closing(object sender, CancelEventArgs e)
		{
			// Cancel skips applying; any other result writes the check-box states to every
			// selected file.
			if(DialogResult == DialogResult.Cancel)
				return;
			try
			{
				DoEnumFiles(Action.Apply);
			}
			catch(System.Exception ex)
			{
				// Cancelling the close keeps the dialog open after an error; files handled before
				// the failing one keep their new attributes.
				e.Cancel = true;
				ErrorMessageBox(ex.Message);
				return;
			}
		}

		private void DoEnumFiles(Action action)
		{
			// The root is mapped to an empty prefix, so a file at the root becomes \name and not a
			// path with a doubled separator.
			string fullName = _fileList.CurrentDirectory == @"\" ? string.Empty : _fileList.CurrentDirectory;
			int count = _fileList.SelectedIndices.Count;
			for(int index = 0; index < count; index ++)
			{
				// The item's Text is taken as the file name within the current directory.
				string selectedFullName = fullName + @"\" + _fileList.Items[_fileList.SelectedIndices[index]].Text;
				switch(action)
				{
					case Action.InitControls:
						InitControls(selectedFullName);
						break;
					case Action.Apply:
						Apply(selectedFullName);
						break;
				}
			}
		}

		private void InitControls(string filename)
		{
			_fileInfos.count ++;
			System.IO.FileInfo fi = new System.IO.FileInfo(filename);
			if((fi.Attributes & System.IO.FileAttributes.ReadOnly) != 0) _fileInfos.countReadOnly ++;
			if((fi.Attributes & System.IO.FileAttributes.Archive) != 0) _fileInfos.countArchive ++;
			if((fi.Attributes & System.IO.FileAttributes.System) != 0) _fileInfos.countSystem ++;
			if((fi.Attributes & System.IO.FileAttributes.Hidden) != 0) _fileInfos.countHidden ++;
			// Directories are ruled out before IsEncrypted is called, so only files are checked
			// for encryption.
			if((fi.Attributes & System.IO.FileAttributes.Directory) == 0 && Zentevo.Tools.CCrryyppttoo.CCrryyppttoo.IsEncrypted(filename)) _fileInfos.countEncrypted ++;
			if(File.DeviceSpecificFileStore(filename)) _fileInfos.countStorage ++;
		}

		private void ApplyAttribute(FileInfo fileInfo, CheckBox checkbox, FileAttributes attr)
		{
			// Indeterminate means the selection was mixed and the user left it that way, so each
			// file keeps its own value.
			if(checkbox.CheckState == CheckState.Indeterminate) return;
			if(checkbox.CheckState == CheckState.Checked)
			{
				// Attributes is written only when the bit must change, because each assignment to
				// FileInfo.Attributes updates the file.
				if((fileInfo.Attributes & attr) == 0)
					fileInfo.Attributes |= attr;
			}
			else
			{
				if((fileInfo.Attributes & attr) != 0)
					fileInfo.Attributes &= ~attr;
			}
		}

		/// <summary>
		/// Only the four editable attributes are written; the encrypted and storage boxes are
		/// disabled and only report state.
		/// </summary>
		private void Apply(string filename)
		{
			System.IO.FileInfo fi = new System.IO.FileInfo(filename);
			ApplyAttribute(fi, ReadOnlyAttributeCheckBox, FileAttributes.ReadOnly);
			ApplyAttribute(fi, ArchiveAttributeCheckBox, FileAttributes.Archive);
			ApplyAttribute(fi, SystemAttributeCheckBox, FileAttributes.System);
			ApplyAttribute(fi, HiddenAttributeCheckBox, FileAttributes.Hidden);
		}

		private void CancelMenuItem_Click(object sender, System.EventArgs e)
		{
			// Setting Cancel makes the Closing handler skip applying.
			DialogResult = DialogResult.Cancel;
		}
    }
}
