/*
 * Remembers two sets of bounds for each registered control and applies one of them on demand. Add
 * captures the control's current Bounds as the portrait set, so it must be called while the
 * control still has its designer layout. ResizeAndMoveControls then chooses, for each control
 * separately, from its parent's client size.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Keeps for each control its designer bounds, used in portrait, and the bounds given for
	/// landscape.
	/// </summary>
	public class OrientationHelper
	{
		private class Placement
		{
			public Control Control;
			public Rectangle Portrait;
			public Rectangle Landscape;
		}

		private ArrayList _placements = new ArrayList();

		public void Add(Control control, int x, int y, int width, int height)
		{
			Placement placement = new Placement();
			placement.Control = control;
			placement.Portrait = control.Bounds;
			placement.Landscape = new Rectangle(x, y, width, height);
			this._placements.Add(placement);
		}

		public void ResizeAndMoveControls()
		{
			foreach(Placement placement in this._placements)
			{
				Control parent = placement.Control.Parent;
				// Only a parent strictly wider than high counts as landscape; a square parent or a
				// missing parent keeps the portrait bounds.
				bool landscape = parent != null && parent.ClientSize.Width > parent.ClientSize.Height;
				placement.Control.Bounds = landscape ? placement.Landscape : placement.Portrait;
			}
		}
	}
}
