/*
 * One shared context menu with Cut, Copy and Paste that act on whichever text box inside the given
 * container has focus when an item is clicked. Init must run before ContextMenu is read; calling
 * it again replaces the menu and the container it serves.
 */
using System;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// One context menu with Cut, Copy and Paste for the text boxes of a container.
	/// </summary>
	public class TextBoxMenu
	{
		/// <summary>
		/// Static, so every text box that is given this menu shares the same instance.
		/// </summary>
		private static ContextMenu s_contextMenu;

		public static ContextMenu ContextMenu
		{
			get { return s_contextMenu; }
		}

		public static void Init(Control container)
		{
			s_contextMenu = new ContextMenu();
			s_contextMenu.MenuItems.Add(new MenuItem("Cu&t", delegate { Act(container, "Cut"); }));
			s_contextMenu.MenuItems.Add(new MenuItem("&Copy", delegate { Act(container, "Copy"); }));
			s_contextMenu.MenuItems.Add(new MenuItem("&Paste", delegate { Act(container, "Paste"); }));
		}

		private static void Act(Control container, string action)
		{
			TextBox textBox = FocusedTextBox(container);
			// When no text box inside the container has focus, the item does nothing.
			if(textBox == null)
				return;
			// Any action other than Cut or Copy pastes.
			if(action == "Cut")
				textBox.Cut();
			else if(action == "Copy")
				textBox.Copy();
			else
				textBox.Paste();
		}

		private static TextBox FocusedTextBox(Control container)
		{
			foreach(Control control in container.Controls)
			{
				if(control is TextBox && control.Focused)
					return (TextBox)control;
				// The search recurses depth first into child controls, so text boxes nested in
				// panels or tab pages are found; the first focused box in control order is
				// returned.
				TextBox inner = FocusedTextBox(control);
				if(inner != null)
					return inner;
			}
			return null;
		}
	}
}
