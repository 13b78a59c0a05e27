// Stand-in for the TX Text Control, a host text control that can't be had here: a RichTextBox
// with only the members that Zallavio.RapidSpell's TXTextControlAdapter and TXAPI call. As the
// adapter expects, Text gives each line break as "\r\n" while the selection counts a break as
// one character. Mono's RichTextBox neither draws underlines nor formats the last character of
// a line on its own, so the stand-in keeps its underlined spans itself, moves them with the text
// as formatting moves (typing at the end of a span extends it) and draws them as red wavy lines.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
	public class TextControl : RichTextBox
	{
		private Selection selection;
		//the underlined spans, as int[] { start, end }
		internal ArrayList underlines = new ArrayList();
		private string lastText = "";

		public TextControl()
		{
			selection = new Selection(this);
		}

		/// <summary>
		/// Raised when the text changes.
		/// </summary>
		public event EventHandler Changed;

		public Selection Selection
		{
			get { return selection; }
		}

		public override string Text
		{
			get { return base.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
			set { base.Text = value.Replace("\r\n", "\n"); }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// The changed part lies between what the old and new text share at their start and end.
			string text = base.Text;
			int p = 0;
			while (p < text.Length && p < lastText.Length && text[p] == lastText[p])
				p++;
			int s = 0;
			while (s < text.Length - p && s < lastText.Length - p && text[text.Length - 1 - s] == lastText[lastText.Length - 1 - s])
				s++;
			int removedEnd = lastText.Length - s;
			int inserted = text.Length - s - p;
			for (int i = underlines.Count - 1; i >= 0; i--)
			{
				int[] span = (int[])underlines[i];
				span[0] = Move(span[0], p, removedEnd, inserted, false);
				span[1] = Move(span[1], p, removedEnd, inserted, span[0] < p);
				if (span[1] <= span[0])
					underlines.RemoveAt(i);
			}
			lastText = text;
			base.OnTextChanged(e);
			if (Changed != null)
				Changed(this, e);
		}

		//where a position goes when the text from p to removedEnd becomes inserted characters;
		//an end that the insertion follows takes the inserted text in
		private static int Move(int position, int p, int removedEnd, int inserted, bool takeInserted)
		{
			if (position >= removedEnd && (position > p || takeInserted))
				return position - (removedEnd - p) + inserted;
			return position < p ? position : p;
		}

		/// <summary>
		/// Underlines or clears the characters from start to end.
		/// </summary>
		internal void SetUnderline(int start, int end, bool underline)
		{
			for (int i = underlines.Count - 1; i >= 0; i--)
			{
				int[] span = (int[])underlines[i];
				if (span[1] <= start || span[0] >= end)
					continue;
				underlines.RemoveAt(i);
				if (span[0] < start)
					underlines.Add(new int[] { span[0], start });
				if (span[1] > end)
					underlines.Add(new int[] { end, span[1] });
			}
			if (underline && end > start)
				underlines.Add(new int[] { start, end });
			Invalidate();
		}

		internal bool IsUnderlined(int position)
		{
			foreach (int[] span in underlines)
				if (span[0] <= position && position < span[1])
					return true;
			return false;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press of either button takes the focus, as the control does on Windows; under Mono
			// a right click does not.
			Focus();
			base.OnMouseDown(e);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// WM_PAINT: the underlines go over what the box has drawn.
			if (m.Msg == 0x000F && underlines.Count > 0)
			{
				Graphics g = CreateGraphics();
				foreach (int[] span in underlines)
				{
					Point from = GetPositionFromCharIndex(span[0]);
					Point to = GetPositionFromCharIndex(span[1] - 1);
					to.X += TextRenderer.MeasureText(g, base.Text.Substring(span[1] - 1, 1), Font, Size.Empty, TextFormatFlags.NoPadding).Width;
					int y = from.Y + Font.Height - 2;
					for (int x = from.X; x < to.X; x += 2)
						g.DrawLine(Pens.Red, x, y + (x - from.X) % 4 / 2, x + 2, y + 2 - (x - from.X) % 4 / 2);
				}
				g.Dispose();
			}
		}
	}

	/// <summary>
	/// The control's selection; a line break counts as one character.
	/// </summary>
	public class Selection
	{
		private TextControl textControl;

		internal Selection(TextControl textControl)
		{
			this.textControl = textControl;
		}

		public int Start
		{
			get { return textControl.SelectionStart; }
			set { textControl.SelectionStart = value; }
		}

		public int Length
		{
			get { return textControl.SelectionLength; }
			set { textControl.SelectionLength = value; }
		}

		public string Text
		{
			get { return textControl.SelectedText; }
			set
			{
				// The caret goes after the new text with nothing selected, whatever the handlers of
				// the change did with the selection meanwhile.
				int start = Start;
				value = value.Replace("\r\n", "\n");
				textControl.SelectedText = value;
				textControl.Select(start + value.Length, 0);
			}
		}

		/// <summary>
		/// Whether the selection starts in underlined text; set, underlines or clears it.
		/// </summary>
		public bool Underline
		{
			get { return textControl.IsUnderlined(Start); }
			set { textControl.SetUnderline(Start, Start + Length, value); }
		}
	}
}
