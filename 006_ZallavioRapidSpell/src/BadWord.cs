using System;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// A misspelt word with its start and end (exclusive) in the checked text.
	/// </summary>
	public class BadWord
	{
		private string word;
		private int startPosition;
		private int endPosition;

		public BadWord(string word, int startPosition, int endPosition)
		{
			this.word = word;
			this.startPosition = startPosition;
			this.endPosition = endPosition;
		}

		public string GetWord()
		{
			return word;
		}

		public int GetStartPosition()
		{
			return startPosition;
		}

		public int GetEndPosition()
		{
			return endPosition;
		}
	}
}
