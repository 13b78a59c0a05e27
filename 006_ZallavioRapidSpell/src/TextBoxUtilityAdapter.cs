using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Keeps the underlines of a text box and passes its text, key and mouse events on to
	/// RapidSpellAsYouType. This class draws the underlines over the box; a subclass for a box
	/// that formats its own text overrides the underline and paint members.
	/// </summary>
	public class TextBoxUtilityAdapter
	{
		protected IAYTTextBox textBox;
		//the underlined spans, as Underline
		protected ArrayList underlines = new ArrayList();
		//the box's text as last seen
		protected string currentText;
		private int lastRightClickChar = -1;

		public event EventHandler TextChanged;
		public event KeyEventHandler KeyUp;
		public event MouseEventHandler MouseReleased;

		public TextBoxUtilityAdapter(IAYTTextBox textBox)
		{
			this.textBox = textBox;
			currentText = textBox.Text;
			textBox.TextChanged += new EventHandler(OnTextChanged);
			textBox.KeyDown += new KeyEventHandler(OnKeyDown);
			textBox.KeyUp += new KeyEventHandler(OnKeyUp);
			textBox.MouseDown += new MouseEventHandler(OnMousePressed);
			textBox.MouseUp += new MouseEventHandler(OnMouseReleased);
		}

		/// <summary>
		/// Unhooks this adapter from the box.
		/// </summary>
		public void Finish()
		{
			textBox.TextChanged -= new EventHandler(OnTextChanged);
			textBox.KeyDown -= new KeyEventHandler(OnKeyDown);
			textBox.KeyUp -= new KeyEventHandler(OnKeyUp);
			textBox.MouseDown -= new MouseEventHandler(OnMousePressed);
			textBox.MouseUp -= new MouseEventHandler(OnMouseReleased);
		}

		/// <summary>
		/// The character under the last right click, -1 before any.
		/// </summary>
		public int LastRightClickChar
		{
			get { return lastRightClickChar; }
		}

		public virtual void Underline(int start, int end, UnderlineStyle u, Color c)
		{
			foreach (Underline current in underlines)
				if (current.Start == start && current.End == end)
					return;
			underlines.Add(new Underline(start, end, u, c));
		}

		/// <summary>
		/// Drops every underline lying wholly inside start..end.
		/// </summary>
		public virtual void RemoveUnderline(int start, int end, UnderlineStyle u, Color c)
		{
			for (int i = underlines.Count - 1; i >= 0; i--)
			{
				Underline current = (Underline)underlines[i];
				if (current.Start >= start && current.End <= end)
					underlines.RemoveAt(i);
			}
		}

		public virtual void RemoveAllUnderlines()
		{
			underlines.Clear();
			Refresh();
		}

		public virtual void Refresh()
		{
			FullPaint(true);
		}

		/// <summary>
		/// Draws the underlines again, after repainting the box when refreshTextBox is set.
		/// </summary>
		public virtual void FullPaint(bool refreshTextBox)
		{
			if (refreshTextBox)
				textBox.Refresh();
			prePaint();
			paint();
		}

		protected virtual void prePaint()
		{
		}

		protected virtual void paint()
		{
			Graphics g = Graphics.FromHwnd(textBox.Handle);
			foreach (Underline current in underlines)
			{
				Point from = textBox.GetPosFromCharIndex(current.Start);
				Point to = textBox.GetPosFromCharIndex(current.End);
				int y = from.Y + textBox.GetBaselineOffsetAtCharIndex(current.Start) + 1;
				Pen pen = new Pen(current.Color);
				g.DrawLine(pen, from.X, y, to.X, y);
				pen.Dispose();
			}
			g.Dispose();
		}

		/// <summary>
		/// Raises TextChanged as if the box's text had changed, so its text is checked again.
		/// </summary>
		protected void forceTextChangedEvent()
		{
			OnTextChanged(textBox, EventArgs.Empty);
		}

		protected virtual void OnTextChanged(object sender, EventArgs e)
		{
			currentText = textBox.Text;
			if (TextChanged != null)
				TextChanged(textBox, e);
		}

		protected virtual void OnKeyDown(object sender, KeyEventArgs e)
		{
		}

		protected virtual void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (KeyUp != null)
				KeyUp(textBox, e);
		}

		protected virtual void OnMousePressed(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				lastRightClickChar = textBox.GetCharIndexFromPos(new Point(e.X, e.Y));
		}

		protected virtual void OnMouseReleased(object sender, MouseEventArgs e)
		{
			if (MouseReleased != null)
				MouseReleased(textBox, e);
		}
	}
}
