namespace Zentevo.Voyager.Ppc
{
	partial class AboutForm : System.Windows.Forms.Form, System.IDisposable
	{
		#region -- designer --

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = 
				new System.Resources.ResourceManager(typeof(AboutForm));

			// create all controls
			this.ApplicationNameLabel = new System.Windows.Forms.Label();
			this.VersionLabel = new System.Windows.Forms.Label();
			this.CopyrightLabel = new System.Windows.Forms.Label();
			this.AuthorLabel = new System.Windows.Forms.Label();
			this.InformationTextBox = new System.Windows.Forms.TextBox();
			this.ZentevoMobileWebUrlLabel = new System.Windows.Forms.Label();
			this.ZentevoMobileMailLabel = new System.Windows.Forms.Label();
			this.ApplicationIconPictureBox = new System.Windows.Forms.PictureBox();

			// 
			// ApplicationNameLabel
			// 
			this.ApplicationNameLabel.Location = new System.Drawing.Point(5, 8);
			this.ApplicationNameLabel.Size = new System.Drawing.Size(248, 32);
			this.ApplicationNameLabel.Text = "Voyager";
			this.ApplicationNameLabel.Font = new System.Drawing.Font("Arial", 14f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
				   
			// 
			// VersionLabel
			// 
			this.VersionLabel.Location = new System.Drawing.Point(8, 88);
			this.VersionLabel.Size = new System.Drawing.Size(224, 24);
			this.VersionLabel.Text = "Version 3.1 RC2";
			this.VersionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;

			// 
			// CopyrightLabel
			// 
			this.CopyrightLabel.Location = new System.Drawing.Point(64, 40);
			this.CopyrightLabel.Size = new System.Drawing.Size(152, 16);
			this.CopyrightLabel.Text = "Copyright © 2002-2007";
				   
			// 
			// AuthorLabel
			// 
			this.AuthorLabel.Location = new System.Drawing.Point(64, 58);
			this.AuthorLabel.Size = new System.Drawing.Size(160, 20);
			this.AuthorLabel.Text = "Alex Sample";

			// 
			// InformationTextBox
			// 
			this.InformationTextBox.Location = new System.Drawing.Point(8, 112);
			this.InformationTextBox.Size = new System.Drawing.Size(224, 136);
			this.InformationTextBox.Multiline = true;
			this.InformationTextBox.ReadOnly = true;
			this.InformationTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.InformationTextBox.Text = 
				"This software is provided \"as is\" without warranty of any kind. " +
				"The author disclaims all warranties, either express or implied, " +
				"including the warranties of merchantability and fitness for a " +
				"particular purpose. In no event shall the author be liable for " +
				"any damages whatsoever including direct, indirect, incidental, " +
				"consequential, loss of business profits or special damages.";
				   
			// 
			// ZentevoMobileWebUrlLabel
			// 
			this.ZentevoMobileWebUrlLabel.Location = new System.Drawing.Point(8, 256);
			this.ZentevoMobileWebUrlLabel.Size = new System.Drawing.Size(224, 16);
			this.ZentevoMobileWebUrlLabel.Text = "http://www.mobilesoft.example";
			this.ZentevoMobileWebUrlLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
				   
			// 
			// ZentevoMobileMailLabel
			// 
			this.ZentevoMobileMailLabel.Location = new System.Drawing.Point(8, 272);
			this.ZentevoMobileMailLabel.Size = new System.Drawing.Size(224, 16);
			this.ZentevoMobileMailLabel.Text = "mailto:info@mobilesoft.example";
			this.ZentevoMobileMailLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
				   
			// 
			// ApplicationIconPictureBox
			// 
			this.ApplicationIconPictureBox.Image = 
				((System.Drawing.Image)(resources.GetObject("ApplicationIconPictureBox.Image")));
			this.ApplicationIconPictureBox.Location = new System.Drawing.Point(8, 40);
			this.ApplicationIconPictureBox.Size = new System.Drawing.Size(40, 40);

			// 
			// AboutForm
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 295);
			// add all controls
			this.Controls.Add(this.ApplicationIconPictureBox);
			this.Controls.Add(this.ApplicationNameLabel);
			this.Controls.Add(this.VersionLabel);
			this.Controls.Add(this.CopyrightLabel);
			this.Controls.Add(this.AuthorLabel);
			this.Controls.Add(this.InformationTextBox);
			this.Controls.Add(this.ZentevoMobileWebUrlLabel);
			this.Controls.Add(this.ZentevoMobileMailLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;

			// attach events
			this.Click += new System.EventHandler(this.AboutForm_Click);
		}

		#endregion
	}
}
