using System;
using System.Drawing;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// One underlined span of a text box: start and end (exclusive), style and colour.
	/// </summary>
	public class Underline
	{
		public int Start;
		public int End;
		public UnderlineStyle Style;
		public Color Color;

		public Underline(int start, int end, UnderlineStyle style, Color color)
		{
			Start = start;
			End = end;
			Style = style;
			Color = color;
		}
	}
}
