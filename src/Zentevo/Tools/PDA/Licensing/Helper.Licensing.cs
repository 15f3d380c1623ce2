/*
 * Builds device-bound license keys, checks them and asks the user for a key when none matches.
 * LicenseBase normalizes a device ID and derives a key from the application name and that ID.
 * LicenseCe computes the key for the preset device ID and compares it with the key read from the
 * registry at the user location. If they differ, it shows LicenseInputForm and stores whatever was
 * entered with OK. LicenseInputForm hands back the typed text only when it closes with OK.
 */
namespace Zentevo.Tools.PDA.Licensing
{
	using System.Windows.Forms;

	internal class LicenseBase
	{
		protected string _fullApplicationName;
		protected string _deviceID;

		protected static string NormalizeDeviceID(string deviceID)
		{
			// For example, " ab-12 cd " becomes "AB12CD"; a null ID throws at Trim.
			deviceID = deviceID.Trim();
			deviceID = deviceID.Replace("-", string.Empty);
			deviceID = deviceID.Replace(" ", string.Empty);
			deviceID = deviceID.ToUpper();
			return deviceID;
		}

		protected static string CalculateGetLicenseID(string fullApplicationName, string deviceID)
		{
			// The key adds up character codes in runs and writes each sum in lowercase hex
			// followed by a dash. At every index that is a positive multiple of 7, the running sum
			// is written out and that character is not added, so positions 7, 14 and so on never
			// count. For example, if the first seven characters were all 'A' (65), the first group
			// is 455, written 1c7. The last group is always written, followed by -a.
			string str = fullApplicationName + NormalizeDeviceID(deviceID) + "zentevo";
			long value = 0;
			string relt = string.Empty;
			for(int index=0; index<str.Length; index++)
				if(index > 0 && (index % 7) == 0)
				{
					relt += value.ToString("x") + "-";
					value = 0;
				}
				else
					value += str[index];
			relt += value.ToString("x") + "-a";
			return relt;
		}

		protected LicenseBase(string fullApplicationName)
		{
			_fullApplicationName = fullApplicationName;
			// Names must be 5 to 10 characters long; a failing check throws out of the constructor
			// even though the field was already set.
			if(fullApplicationName.Length < 5) throw new LicensingException("Application name is too short.");
			if(fullApplicationName.Length > 10) throw new LicensingException("Application name is too long.");
		}

		public LicenseBase(string fullApplicationName, string deviceID) : this(fullApplicationName)
		{
			_deviceID = NormalizeDeviceID(deviceID);
		}

		public string Generate()
		{
			// The ID comes from the public constructor; LicenseCe sets it itself from the preset
			// device ID.
			if(_deviceID == string.Empty || _deviceID == null) throw new LicensingException("DeviceID not set.");
			return CalculateGetLicenseID(_fullApplicationName, _deviceID);
		}

		public static void AddSystemInfo(System.Windows.Forms.TextBox textBox, string appinfo)
		{
			string systemInfo;
			try
			{
	    	    System.Version ver = System.Environment.Version;
				System.OperatingSystem os = System.Environment.OSVersion;
				DeviceID did = new DeviceID();
				systemInfo = "System information:\r\n  APP: " + appinfo + "\r\n  CLR: " + ver.ToString() + "\r\n  OS: " + os.ToString().Replace("Microsoft ", string.Empty) + "\r\n  Device ID: " + did.GetID();
			}
			catch(System.Exception e)
			{
				systemInfo = "Error retrieving system information: " + e.Message;
			}
			// The block is added after two line breaks and keeps the box's existing text; on any
			// failure the error message is added instead.
			textBox.Text += "\r\n\r\n" + systemInfo;
		}
	}

	internal class LicenseCe : LicenseBase
	{
		/// <summary>
		/// Static, so the parent from the most recent LicenseCe constructor owns the input dialog.
		/// </summary>
		static private Control s_parent;
		private string _storedLicenseID;
		private string _currentLicenseID;

		static private string GetDeviceID()
		{
			DeviceID id = new DeviceID();
			string data = id.GetPresetID();
			return NormalizeDeviceID(data);
		}

		static private void InputLicense(string fullApplicationName, ref string licenseCode)
		{
			LicenseInputForm dlg = new LicenseInputForm(licenseCode);
			if(Dialog.Show(s_parent, dlg) == DialogResult.OK)
			{
				licenseCode = dlg.License;
				// The entered key is stored only when the dialog returns OK; on Cancel,
				// licenseCode keeps its previous value.
				QRegistry reg = new QRegistry("ZentevoSoft", "Licensing");
				reg.Mode = QRegistry.QMode.Write;
				reg.Location = QRegistry.QLocation.User;
				reg.Transfer(fullApplicationName, ref licenseCode, string.Empty);
			}
		}

		static private string GetLicenseIDFromRegistry(string fullApplicationName)
		{
			QRegistry reg = new QRegistry("ZentevoSoft", "Licensing");
			string relt = string.Empty;
			reg.Mode = QRegistry.QMode.Read;
			reg.Location = QRegistry.QLocation.User;
			reg.Transfer(fullApplicationName, ref relt, string.Empty);
			return relt;
		}

		public bool HasLicense
		{
			get
			{
				// An empty stored key never counts as licensed.
				return _currentLicenseID == _storedLicenseID && _storedLicenseID != string.Empty;
			}
		}

		public LicenseCe(string fullApplicationName, bool hideHourClass, Control parent) : base(fullApplicationName)
		{
			s_parent = parent;
			_deviceID = GetDeviceID();
			// The stored and computed keys are both set before HasLicense is read; InputLicense
			// may replace the stored key, so HasLicense afterwards compares against the entered
			// text.
			_storedLicenseID = GetLicenseIDFromRegistry(fullApplicationName);
			_currentLicenseID = CalculateGetLicenseID(fullApplicationName, _deviceID);
			if(this.HasLicense == false)
			{
				// When the caller asks for it, the wait cursor is hidden only while the dialog is
				// up and is shown again afterwards.
				if(hideHourClass)
					WaitCursor.Hide();
				InputLicense(fullApplicationName, ref _storedLicenseID);
				if(hideHourClass)
					WaitCursor.Show();
			}
		}
	}

	internal class LicenseInputForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label InputLicenseLabel;
		private System.Windows.Forms.TextBox LicenseTextBox;
		private System.Windows.Forms.Label InfoLabel;
		private System.Windows.Forms.Label InfoLabelTwo;

		private System.Windows.Forms.MenuItem MenuItemCancel;
		private System.Windows.Forms.MainMenu MainMenu;

		private string _license;
		public string License
		{
			get
			{
				return _license;
			}
		}

		private bool _initialized = false;
		private OrientationHelper _orientationHelper = null;

		public LicenseInputForm(string license)
		{
			InitializeComponent();
			// The flag is set only after InitializeComponent, so OnResize, which can run while
			// ClientSize is being set, skips layout until the constructor calls it.
			_initialized = true;
			ResizeAndMoveControls();
			InfoLabelTwo.Text += "\n" + new DeviceID().GetID();
			_license = license;
			// Preset to OK; only MenuItemCancel_Click sets Cancel, and the Closed handler copies
			// the text only on OK.
			this.DialogResult = DialogResult.OK;
	    }

#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.MenuItemCancel = new System.Windows.Forms.MenuItem();
			this.InputLicenseLabel = new System.Windows.Forms.Label();
			this.LicenseTextBox = new System.Windows.Forms.TextBox();
			this.InfoLabel = new System.Windows.Forms.Label();
			this.InfoLabelTwo = new System.Windows.Forms.Label();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.MenuItemCancel);
			// 
			// MenuItemCancel
			// 
			this.MenuItemCancel.Text = "&Cancel";
			this.MenuItemCancel.Click += new System.EventHandler(this.MenuItemCancel_Click);
			// 
			// InputLicenseLabel
			// 
			this.InputLicenseLabel.Location = new System.Drawing.Point(8, 64);
			this.InputLicenseLabel.Size = new System.Drawing.Size(16, 20);
			this.InputLicenseLabel.Text = "#";
			// 
			// LicenseTextBox
			// 
			this.LicenseTextBox.Location = new System.Drawing.Point(32, 64);
			this.LicenseTextBox.Size = new System.Drawing.Size(192, 20);
			this.LicenseTextBox.Text = "";
			// 
			// InfoLabel
			// 
			this.InfoLabel.Location = new System.Drawing.Point(8, 16);
			this.InfoLabel.Size = new System.Drawing.Size(216, 40);
			this.InfoLabel.Text = "Input the license key which you have received via e-mail.";
			// 
			// InfoLabelTwo
			// 
			this.InfoLabelTwo.Location = new System.Drawing.Point(8, 104);
			this.InfoLabelTwo.Size = new System.Drawing.Size(216, 104);
			this.InfoLabelTwo.Text = "Your device ID is:";
			// 
			// LicenseInputForm
			// 
			this.ClientSize = new System.Drawing.Size(234, 284);
			this.Controls.Add(this.InfoLabel);
			this.Controls.Add(this.LicenseTextBox);
			this.Controls.Add(this.InputLicenseLabel);
			this.Controls.Add(this.InfoLabelTwo);
			this.MaximizeBox = false;
			this.Menu = this.MainMenu;
			this.MinimizeBox = false;
			this.Text = "Licensing";
			this.Load += new System.EventHandler(this.LicenseInputForm_Load);
			this.Closed += new System.EventHandler(this.LicenseInputForm_Closed);
		}
#endregion

		private void ResizeAndMoveControls()
		{
			// The helper and its per-control layout are built once and reused on every resize.
			if(_orientationHelper == null)
			{
				_orientationHelper = new OrientationHelper();
				_orientationHelper.Add(this.InputLicenseLabel, 5, 45, 16, 20);
				_orientationHelper.Add(this.LicenseTextBox, 32, 45, 192, 20);
				_orientationHelper.Add(this.InfoLabel, 5, 5, 251, 32);
				_orientationHelper.Add(this.InfoLabelTwo, 5, 72, 296, 64);
			}
			_orientationHelper.ResizeAndMoveControls();
		}

		protected override void OnResize(System.EventArgs e)
		{
			if(_initialized)
				ResizeAndMoveControls();
			base.OnResize (e);
		}

		private void LicenseInputForm_Load(object sender, System.EventArgs e)
		{
			InputPanel.Show();
			LicenseTextBox.Text = _license;
			// Puts the caret after the prefilled key.
			LicenseTextBox.Select(LicenseTextBox.Text.Length, 0);
			LicenseTextBox.Focus();
		}

		private void LicenseInputForm_Closed(object sender, System.EventArgs e)
		{
			InputPanel.Hide();
			// Only on OK does the typed text replace the key passed to the constructor.
			if(this.DialogResult == DialogResult.OK)
				_license = LicenseTextBox.Text;
		}

		private void MenuItemCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
