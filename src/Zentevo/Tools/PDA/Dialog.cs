using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	public class Dialog
	{
		/// <summary>
		/// Shows the dialog modally over its parent, or over none where the parent is null.
		/// </summary>
		public static DialogResult Show(Control parent, Form dialog)
		{
			if(parent == null)
				return dialog.ShowDialog();
			return dialog.ShowDialog(parent);
		}
	}
}
