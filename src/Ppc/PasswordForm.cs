/*
 * Shows a borderless dialog that asks for a password twice and only accepts it when both entries
 * match and the length lies within the configured limits. The constructor fills both boxes with
 * the initial password, focuses the first with the caret at its end, and centres the dialog on the
 * parent's size. The accepted text is copied into Password and the result set to OK. Focus
 * handlers show and hide the input panel and remember the last box left, so a warning can return
 * focus to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zentevo.Tools;
using Zentevo.Tools.PDA;

namespace Zentevo.Voyager.Ppc
{
	public class PasswordForm : Form
	{
		private Button CancelButton;
		private Button OkButton;
		private Label Password1Label;
		private Label Password2Label;
		private TextBox Password1TextBox;
		private TextBox Password2TextBox;
		/// <summary>
		/// Set whenever a password box loses focus; ShowInfo uses it to refocus that box after the
		/// message box closes.
		/// </summary>
		private Control _lastControlWithFocus;
		
		private int _minPasswordLength;
		private int _maxPasswordLength;
		/// <summary>
		/// Stays empty unless OK passes validation, so a cancelled dialog reports an empty
		/// password.
		/// </summary>
		private string _password;
		
		public PasswordForm(object parent, string initialpassword)
		{
			_lastControlWithFocus = null;
			_minPasswordLength = 3;
			_maxPasswordLength = 32;
			_password = string.Empty;
			
			InitializeComponent();

			Password1TextBox.Text = initialpassword;
			Password1TextBox.Focus();
			Password1TextBox.Select(Password1TextBox.Text.Length, 0);
			Password2TextBox.Text = initialpassword;
			
			if (parent != null)
			{
				// Centres relative to the parent's size: a 320-high parent and a 96-high form give
				// Top = 112.
				Top  = (((Control)parent).Size.Height - this.Size.Height) / 2;
				Left = (((Control)parent).Size.Width - this.Size.Width) / 2;
			}
		}
		
		/// <summary>
		/// The chained constructor runs first, so these limits replace its defaults of 3 and 32;
		/// they are read only when OK is pressed.
		/// </summary>
		public PasswordForm(object parent, string initialpassword, int minPasswordLength, int maxPasswordLength) : this(parent, initialpassword)
		{
			_minPasswordLength = minPasswordLength;
			_maxPasswordLength = maxPasswordLength;
		}
		
		private void InitializeComponent(){
			
			this.Password1Label = new System.Windows.Forms.Label();
			this.Password1TextBox = new System.Windows.Forms.TextBox();
			this.Password2Label = new System.Windows.Forms.Label();
			this.Password2TextBox = new System.Windows.Forms.TextBox();
			this.CancelButton = new System.Windows.Forms.Button();
			this.OkButton = new System.Windows.Forms.Button();
			
			this.Password1Label.Location = new System.Drawing.Point(8, 9);
			this.Password1Label.Size = new System.Drawing.Size(72, 20);
			this.Password1Label.Text = "&Password:";
			
			this.Password1TextBox.Location = new System.Drawing.Point(88, 8);
			this.Password1TextBox.PasswordChar = '*';
			this.Password1TextBox.Size = new System.Drawing.Size(104, 22);
			this.Password1TextBox.Text = "";
			this.Password1TextBox.LostFocus += new System.EventHandler(Password1TextBox_LostFocus);
			this.Password1TextBox.GotFocus += new System.EventHandler(Password1TextBox_GotFocus);

			this.Password2Label.Location = new System.Drawing.Point(8, 41);
			this.Password2Label.Size = new System.Drawing.Size(64, 20);
			this.Password2Label.Text = "&Confirm:";
			
			this.Password2TextBox.Location = new System.Drawing.Point(88, 40);
			this.Password2TextBox.PasswordChar = '*';
			this.Password2TextBox.Size = new System.Drawing.Size(104, 22);
			this.Password2TextBox.Text = "";
			this.Password2TextBox.LostFocus += new System.EventHandler(Password2TextBox_LostFocus);
			this.Password2TextBox.GotFocus += new System.EventHandler(Password2TextBox_GotFocus);
			
			this.CancelButton.Location = new System.Drawing.Point(104, 70);
			this.CancelButton.Text = "&Cancel";
			this.CancelButton.Click += new System.EventHandler(CancelButton_Click);
			
			this.OkButton.Location = new System.Drawing.Point(24, 70);
			this.OkButton.Text = "OK";
			this.OkButton.Click += new System.EventHandler(OkButton_Click);
			
			this.FormBorderStyle = FormBorderStyle.None;
			this.ClientSize = new System.Drawing.Size(200, 96);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.Password1TextBox);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.Password2TextBox);
			this.Controls.Add(this.Password2Label);
			this.Controls.Add(this.Password1Label);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "Password";	
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.PasswordForm_Paint);
		}

		public string Password { get { return _password; } }
		
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
		
		/// <summary>
		/// The match is checked before the length, so a mismatch is reported even if the length is
		/// also wrong. Both bounds are inclusive: with 3 to 32, "ab" is rejected and "abc"
		/// accepted.
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// check that passwords are equal
			if (Password1TextBox.Text != Password2TextBox.Text)
				ShowInfo("Passwords are not equal!");
			// check password length
			else if (Password1TextBox.Text.Length < _minPasswordLength || Password1TextBox.Text.Length > _maxPasswordLength)
				ShowInfo(string.Format("Password must be {0} to {1} characters long!", _minPasswordLength, _maxPasswordLength));
			else
			{
				_password = Password1TextBox.Text;
				DialogResult = DialogResult.OK;
			}
		}
		
		private void ShowInfo(string info)
		{
			MessageBox.Show(info, MainForm.APPNAME, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			if (_lastControlWithFocus != null) _lastControlWithFocus.Focus();
		}

		private void Password1TextBox_GotFocus(object sender, System.EventArgs e)
		{
			InputPanel.Show();
		}

		private void Password1TextBox_LostFocus(object sender, System.EventArgs e)
		{
			InputPanel.Hide();
			_lastControlWithFocus = Password1TextBox;
		}

		private void Password2TextBox_GotFocus(object sender, System.EventArgs e)
		{
			InputPanel.Show();
		}

		private void Password2TextBox_LostFocus(object sender, System.EventArgs e)
		{
			InputPanel.Hide();
			_lastControlWithFocus = Password2TextBox;
		}

		private void PasswordForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// The border is drawn by hand because FormBorderStyle is None. Width - 1 and Height -
			// 1 keep the right and bottom edges inside the form.
			using(Pen blackPen = new Pen(Color.Black))
				g.DrawRectangle(blackPen, 0, 0, this.Width - 1, this.Height - 1);
		}
	}
}
