/*
 * Places a string on the system clipboard and keeps it there after the program exits.
 */
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	public class TextClipboard
	{
		public static void Put(string text)
		{
			Clipboard.SetDataObject(text, true);
		}
	}
}
