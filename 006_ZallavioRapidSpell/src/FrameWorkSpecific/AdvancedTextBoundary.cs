using System;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	/// <summary>
	/// Word boundaries that keep an apostrophe between two letters inside the word (don't,
	/// l'homme), and a hyphen between two letters too unless SeparateHyphenWords is set.
	/// </summary>
	public class AdvancedTextBoundary : SimpleTextBoundary
	{
		public bool SeparateHyphenWords = false;

		protected override bool IsWordChar(int pos)
		{
			if (base.IsWordChar(pos))
				return true;
			if (pos <= 0 || pos >= text.Length - 1 || !Char.IsLetter(text[pos - 1]) || !Char.IsLetter(text[pos + 1]))
				return false;
			char c = text[pos];
			return c == '\'' || c == '\u2019' || (c == '-' && !SeparateHyphenWords);
		}
	}
}
