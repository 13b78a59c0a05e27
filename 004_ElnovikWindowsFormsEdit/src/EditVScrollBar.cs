/*
 * Vertical scroll bar that is not selectable and can jump its value to a clicked point.
 */
using System;
using System.Windows.Forms;

namespace Elnovik.Windows.Forms.Edit
{
	internal class EditVScrollBar : VScrollBar
	{
		internal EditVScrollBar()
		{
			SetStyle(ControlStyles.Selectable, false);
		}

		internal bool ScrollHere(int X, int Y)
		{
			if(X == -1 && Y == -1)
				return false;

			if(Maximum == Minimum)
				return false;

			int dy = SystemInformation.VerticalScrollBarArrowHeight;
			int height = this.ClientSize.Height;
			// E.g. LargeChange 10, range 100, track 166 pixels gives a thumb of 16.
			int thumbHeight = Math.Min(LargeChange, Maximum - Minimum) * (height - 2 * dy) / (Maximum - Minimum);

			if(Y <= dy + thumbHeight / 2)
				this.Value = Minimum;
			else if(Y >= height - dy - thumbHeight / 2)
				this.Value = Maximum - LargeChange + 1;
			else
				this.Value = Minimum + (Y - dy) * (Maximum - Minimum) / (height - 2 * dy) - LargeChange / 2;
			return true;
		}
	}
}
