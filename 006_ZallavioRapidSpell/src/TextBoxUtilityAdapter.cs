using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Keeps the underlines of a text box and passes its text, key and mouse events on to
	/// RapidSpellAsYouType; a subclass for each kind of box underlines and paints.
	/// </summary>
	public abstract class TextBoxUtilityAdapter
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

		public abstract void Underline(int start, int end, UnderlineStyle u, Color c);

		/// <summary>
		/// Drops every underline lying wholly inside start..end.
		/// </summary>
		public abstract void RemoveUnderline(int start, int end, UnderlineStyle u, Color c);

		public abstract void RemoveAllUnderlines();

		public virtual void Refresh()
		{
			FullPaint(true);
		}

		/// <summary>
		/// Draws the underlines again, after repainting the box when refreshTextBox is set.
		/// </summary>
		public abstract void FullPaint(bool refreshTextBox);

		protected abstract void prePaint();

		protected abstract void paint();

		/// <summary>
		/// Raises TextChanged as if the box's text had changed, so its text is checked again.
		/// </summary>
		protected void forceTextChangedEvent()
		{
			OnTextChanged(textBox, EventArgs.Empty);
		}

		protected virtual void OnTextChanged(object sender, EventArgs e)
		{
			// The edit lies between what the old and new text share at their start and end:
			// underlines after it move with the text; those it reaches into are removed, in the
			// box too, and their words are checked again. Text added right after an underline
			// is not taken in (TXTextBoxUtilityAdapter clears what the box took in as typed).
			string text = textBox.Text;
			int p = 0;
			while (p < text.Length && p < currentText.Length && text[p] == currentText[p])
				p++;
			int s = 0;
			while (s < text.Length - p && s < currentText.Length - p && text[text.Length - 1 - s] == currentText[currentText.Length - 1 - s])
				s++;
			int moved = text.Length - currentText.Length;
			int from = p, to = text.Length - s;
			Underline touched = null;
			foreach (Underline current in underlines)
				if (current.Start > currentText.Length - s)
				{
					current.Start += moved;
					current.End += moved;
				}
				else if (current.End > p)
				{
					touched = current;
					current.Start = from = Math.Min(from, current.Start);
					current.End = to = Math.Max(to, current.End + moved);
				}
			if (touched != null)
				RemoveUnderline(from, to, touched.Style, touched.Color);
			currentText = text;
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
