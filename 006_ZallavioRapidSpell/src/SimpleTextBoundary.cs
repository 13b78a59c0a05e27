using System;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Finds word boundaries in a text. A word is a run of letters and digits; a position is the
	/// index of a character, or the text's length for its end.
	/// </summary>
	public class SimpleTextBoundary
	{
		protected string text = "";

		public void SetText(string text)
		{
			this.text = text == null ? "" : text;
		}

		/// <summary>
		/// Whether the character at pos belongs to a word.
		/// </summary>
		protected virtual bool IsWordChar(int pos)
		{
			return pos >= 0 && pos < text.Length && Char.IsLetterOrDigit(text[pos]);
		}

		/// <summary>
		/// The start of the word the character at pos belongs to, or pos when it is no word's.
		/// </summary>
		public int Preceding(int pos)
		{
			if (!IsWordChar(pos))
				return pos;
			while (IsWordChar(pos - 1))
				pos--;
			return pos;
		}

		/// <summary>
		/// The end of the word the character at pos belongs to, or pos when it is no word's.
		/// </summary>
		public int Following(int pos)
		{
			while (IsWordChar(pos))
				pos++;
			return pos;
		}

		/// <summary>
		/// Whether a word starts at pos.
		/// </summary>
		public bool IsBoundaryLeft(int pos)
		{
			return IsWordChar(pos) && !IsWordChar(pos - 1);
		}

		/// <summary>
		/// Whether a word ends at pos.
		/// </summary>
		public bool IsBoundaryRight(int pos)
		{
			return IsWordChar(pos - 1) && !IsWordChar(pos);
		}
	}
}
