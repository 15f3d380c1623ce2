/*
 * Switches the current cursor to the wait cursor and back to the default cursor.
 */
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	public class WaitCursor
	{
		public static void Show()
		{
			Cursor.Current = Cursors.WaitCursor;
		}

		public static void Hide()
		{
			Cursor.Current = Cursors.Default;
		}
	}
}
