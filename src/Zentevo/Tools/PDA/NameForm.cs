/*
 * A borderless modal dialog with a bold caption, a text box prefilled with a name, and OK and
 * Cancel buttons. Either button sets DialogResult, which ends a modal ShowDialog; the caller then
 * reads NewName. While the text box has focus the input panel is shown, and it is hidden again
 * when focus leaves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Asks for the name of a file or directory (rename, new directory); the caller checks it.
	/// </summary>
	public class NameForm : Form
	{
		private Button CancelButton;
		private Button OkButton;
		private Label CaptionLabel;
		private TextBox NameTextBox;

		public NameForm(object parent, string caption, string name)
		{
			InitializeComponent();

			this.Text = caption;
			this.CaptionLabel.Text = caption;
			this.NameTextBox.Text = name;
			this.NameTextBox.Focus();
			// A zero-length selection at the text's length puts the caret after the prefilled
			// name, so typing appends to it; "notes.txt" puts the caret at 9.
			this.NameTextBox.Select(this.NameTextBox.Text.Length, 0);

			if(parent != null)
			{
				// centred on the parent, which must be a Control or null
				this.Top = (((Control)parent).Size.Height - this.Size.Height) / 2;
				// The form is centred within the parent's size: a parent 240 wide and 320 high
				// with this 200 by 96 form gives Left 20 and Top 112.
				this.Left = (((Control)parent).Size.Width - this.Size.Width) / 2;
			}
		}

		private void InitializeComponent()
		{
			this.CaptionLabel = new System.Windows.Forms.Label();
			this.NameTextBox = new System.Windows.Forms.TextBox();
			this.CancelButton = new System.Windows.Forms.Button();
			this.OkButton = new System.Windows.Forms.Button();

			this.CaptionLabel.Location = new System.Drawing.Point(8, 9);
			this.CaptionLabel.Size = new System.Drawing.Size(184, 20);
			this.CaptionLabel.Font = new System.Drawing.Font(this.CaptionLabel.Font, System.Drawing.FontStyle.Bold);

			this.NameTextBox.Location = new System.Drawing.Point(8, 36);
			this.NameTextBox.Size = new System.Drawing.Size(184, 22);
			this.NameTextBox.Text = "";
			this.NameTextBox.LostFocus += new System.EventHandler(NameTextBox_LostFocus);
			this.NameTextBox.GotFocus += new System.EventHandler(NameTextBox_GotFocus);

			this.CancelButton.Location = new System.Drawing.Point(104, 66);
			this.CancelButton.Text = "&Cancel";
			this.CancelButton.Click += new System.EventHandler(CancelButton_Click);

			this.OkButton.Location = new System.Drawing.Point(24, 66);
			this.OkButton.Text = "OK";
			this.OkButton.Click += new System.EventHandler(OkButton_Click);

			this.FormBorderStyle = FormBorderStyle.None;
			this.ClientSize = new System.Drawing.Size(200, 96);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.NameTextBox);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.CaptionLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.NameForm_Paint);
		}

		/// <summary>
		/// The name entered, without leading and trailing blanks.
		/// </summary>
		public string NewName { get { return this.NameTextBox.Text.Trim(); } }

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a form shown with ShowDialog closes it and makes ShowDialog
			// return this value.
			DialogResult = DialogResult.OK;
		}

		private void NameTextBox_GotFocus(object sender, System.EventArgs e)
		{
			InputPanel.Show();
		}

		private void NameTextBox_LostFocus(object sender, System.EventArgs e)
		{
			InputPanel.Hide();
		}

		private void NameForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// The rectangle is one pixel smaller than the form in each direction, so its right and
			// bottom edges fall on the last visible pixel.
			Pen blackPen = new Pen(Color.Black);
			// the form has no border style of its own
			g.DrawRectangle(blackPen, 0, 0, this.Width - 1, this.Height - 1);
		}
	}
}
