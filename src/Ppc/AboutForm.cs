/*
 * Builds the about dialog. The constructor hands Initalize to an InitializeTool. Initalize creates
 * the controls through the designer method, then passes the information text box and
 * ApplicationInfo.NameAndVersion to LicenseBase.AddSystemInfo. Clicking the form copies that text
 * box's contents to the clipboard and tells the user to mail them to get a license.
 */
using System;
using System.Windows.Forms;
using Zentevo.Tools.PDA;
using Zentevo.Tools.PDA.Licensing;


namespace Zentevo.Voyager.Ppc
{
	/// <summary>
	/// About form
	/// </summary>
	public partial class AboutForm : System.Windows.Forms.Form
	{
		#region -- properties --

		#region -- controls --

		private System.Windows.Forms.Label ApplicationNameLabel;
		private System.Windows.Forms.Label VersionLabel;
		private System.Windows.Forms.Label CopyrightLabel;
		private System.Windows.Forms.TextBox InformationTextBox;
		private System.Windows.Forms.Label ZentevoMobileWebUrlLabel;
		private System.Windows.Forms.Label ZentevoMobileMailLabel;
		private System.Windows.Forms.Label AuthorLabel;
		private System.Windows.Forms.PictureBox ApplicationIconPictureBox;

		#endregion
		#endregion

		#region -- ctor --

		public AboutForm()
		{
			new Zentevo.Tools.InitializeTool( new Zentevo.Tools.InitializeTool.InitalizeFunction( Initalize ) );
		}

		#endregion

		#region -- implementation --

		private void Initalize()
		{
			// Initializing the components on the from (for the advanced PPC layout)
			this.InitializeComponentOptimized();

			// Must come after InitializeComponent, which is what assigns InformationTextBox;
			// before that call the field is still null.
			Zentevo.Tools.PDA.Licensing.LicenseBase.AddSystemInfo( this.InformationTextBox, ApplicationInfo.NameAndVersion );
		}

		private void AboutForm_Click(object sender, System.EventArgs e)
		{
			// The appended CRLF ends the copied text with a Windows line break.
			TextClipboard.Put(this.InformationTextBox.Text + "\r\n");
			MessageBox.Show(
				"Application information was copied to the clipboard. " +
				"Paste this information into an e-mail and send it to me in order " +
				"to obtain a license for extended features.");
		}

		private void InitializeComponentOptimized()
		{
			this.InitializeComponent();
		}

		void IDisposable.Dispose()
		{
			base.Dispose();
		}

		#endregion
	}
}
