using System;

namespace Elnovik.Windows.Forms.Edit
{
	/// <summary>
	/// A location in the document: line L and char C, both 1-based.
	/// </summary>
	public class EditLocation
	{
		private int line;
		private int ch;

		public EditLocation(int line, int ch)
		{
			this.line = line;
			this.ch = ch;
		}

		/// <summary>
		/// The line, 1-based.
		/// </summary>
		public int L
		{
			get { return line; }
			set { line = value; }
		}

		/// <summary>
		/// The char, 1-based; one past the line's last char is its end.
		/// </summary>
		public int C
		{
			get { return ch; }
			set { ch = value; }
		}
	}

	/// <summary>
	/// How a new line is indented.
	/// </summary>
	public enum EditIndentType
	{
		/// <summary>No indenting.</summary>
		None,
		/// <summary>A new line starts with the indent of the line above.</summary>
		Block
	}

	/// <summary>
	/// Provides data for the OutliningCollapsedChanged event.
	/// </summary>
	public class OutliningCollapsedChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The editor's horizontal scroll bar: like EditVScrollBar, it takes no focus from the editor.
	/// </summary>
	internal class EditHScrollBar : System.Windows.Forms.HScrollBar
	{
		internal EditHScrollBar()
		{
			SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
		}
	}

	/// <summary>
	/// Provides data for the UserMarginPaint event: what a handler needs to draw in the user
	/// margin of one line.
	/// </summary>
	public class UserMarginPaintEventArgs : EventArgs
	{
		private System.Drawing.Graphics graphics;
		private System.Drawing.Rectangle clipRectangle;
		private int line;

		public UserMarginPaintEventArgs(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipRectangle, int line)
		{
			this.graphics = graphics;
			this.clipRectangle = clipRectangle;
			this.line = line;
		}

		/// <summary>The graphics to draw with.</summary>
		public System.Drawing.Graphics Graphics
		{
			get { return graphics; }
		}

		/// <summary>The user margin's rectangle for the line.</summary>
		public System.Drawing.Rectangle ClipRectangle
		{
			get { return clipRectangle; }
		}

		/// <summary>The line number, 1-based.</summary>
		public int Line
		{
			get { return line; }
		}
	}
}
