// Stand-in for the Pocket PC's soft keyboard (the input panel), which this machine has not: the
// program's text boxes ask for it on focus and let it go again, and here that changes nothing.
namespace Zentevo.Tools.PDA
{
	public class InputPanel
	{
		public static void Show()
		{
		}

		public static void Hide()
		{
		}
	}
}
