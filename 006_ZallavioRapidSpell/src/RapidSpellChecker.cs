using System;
using System.Collections;
using System.IO;
using System.Text;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The spelling engine. The main dictionary is a plain word list, one word a line: the file
	/// DictFilePath names, else the list embedded in this library. A word is right when the main
	/// or user dictionary holds it, or holds its lower case when only its first letter is a
	/// capital; the options widen that as their descriptions say.
	/// </summary>
	public class RapidSpellChecker : ICheckerEngine
	{
		public const int PHONETIC_SUGGESTIONS = 0;
		public const int HASHING_SUGGESTIONS = 1;

		/// <summary>
		/// Main dictionaries already read, by file path ("" for the embedded one), shared by all
		/// checkers.
		/// </summary>
		private static Hashtable dictionaries = new Hashtable();

		private Hashtable mainDictionary;
		private string dictFilePath;
		private UserDictionary theUserDictionary;
		private ArrayList ignoreList = new ArrayList();
		private AdvancedTextBoundary boundary = new AdvancedTextBoundary();

		private string text = "";
		//scan position of NextBadWord
		private int position;
		//scan position of GetNextWord, with the bounds of the word it returned last
		private int wordPosition;
		private int wordStart;
		private int wordEnd;
		private BadWord lastBadWord;

		private int suggestionsMethod = HASHING_SUGGESTIONS;
		private bool lookIntoHyphenatedText = true;
		private bool checkCompoundWords;
		private bool suggestSplitWords = true;
		private bool includeUserDictionaryInSuggestions;
		private bool ignoreXML;
		private bool ignoreCapitalizedWords;
		private int considerationRange = 80;
		private LanguageType languageParser = LanguageType.ENGLISH;

		#region Options

		public bool LookIntoHyphenatedText
		{
			get { return lookIntoHyphenatedText; }
			set { lookIntoHyphenatedText = value; }
		}

		public bool CheckCompoundWords
		{
			get { return checkCompoundWords; }
			set { checkCompoundWords = value; }
		}

		public bool SuggestSplitWords
		{
			get { return suggestSplitWords; }
			set { suggestSplitWords = value; }
		}

		public bool IgnoreXML
		{
			get { return ignoreXML; }
			set { ignoreXML = value; }
		}

		public LanguageType LanguageParser
		{
			get { return languageParser; }
			set { languageParser = value; }
		}

		/// <summary>
		/// The main dictionary file; null uses the embedded word list.
		/// </summary>
		public string DictFilePath
		{
			get { return dictFilePath; }
			set
			{
				dictFilePath = value;
				mainDictionary = null;
			}
		}

		public void SetSuggestionsMethod(int method)
		{
			suggestionsMethod = method;
		}

		public void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions)
		{
			this.includeUserDictionaryInSuggestions = includeUserDictionaryInSuggestions;
		}

		public bool GetIncludeUserDictionaryInSuggestions()
		{
			return includeUserDictionaryInSuggestions;
		}

		public void SetIgnoreCapitalizedWords(bool ignore)
		{
			ignoreCapitalizedWords = ignore;
		}

		public bool GetIgnoreCapitalizedWords()
		{
			return ignoreCapitalizedWords;
		}

		public void SetConsiderationRange(int range)
		{
			considerationRange = range;
		}

		public int GetConsiderationRange()
		{
			return considerationRange;
		}

		public void SetSeparateHyphenWords(bool separate)
		{
			boundary.SeparateHyphenWords = separate;
		}

		#endregion

		#region Dictionaries

		public UserDictionary userDictionary
		{
			get { return theUserDictionary; }
		}

		public void SetUserDictionary(UserDictionary userDictionary)
		{
			theUserDictionary = userDictionary;
		}

		/// <summary>
		/// Opens the user dictionary file, creating it when missing; null sets none.
		/// </summary>
		public void SetUserDictionary(string userDictionary)
		{
			theUserDictionary = userDictionary == null ? null : new UserDictionary(userDictionary);
		}

		/// <summary>
		/// Adds the word to the user dictionary; false when there is no valid one.
		/// </summary>
		public bool AddWord(string word)
		{
			return theUserDictionary != null && theUserDictionary.AddWord(word);
		}

		/// <summary>
		/// Words that are not flagged again while this checker lives.
		/// </summary>
		public ArrayList IgnoreList
		{
			get { return ignoreList; }
		}

		public void IgnoreAll(string word)
		{
			if (!ignoreList.Contains(word))
				ignoreList.Add(word);
		}

		private Hashtable MainDictionary
		{
			get
			{
				if (mainDictionary == null)
				{
					lock (dictionaries)
					{
						string key = dictFilePath == null ? "" : dictFilePath;
						mainDictionary = (Hashtable)dictionaries[key];
						if (mainDictionary == null)
						{
							TextReader reader;
							if (dictFilePath == null)
								reader = new StreamReader(typeof(RapidSpellChecker).Assembly.GetManifestResourceStream("Zallavio.RapidSpell.Dictionary.txt"), Encoding.UTF8);
							else
								reader = new StreamReader(dictFilePath, Encoding.UTF8);
							mainDictionary = new Hashtable();
							for (string line; (line = reader.ReadLine()) != null; )
								if (line.Trim().Length > 0)
									mainDictionary[line.Trim()] = null;
							reader.Close();
							dictionaries[key] = mainDictionary;
						}
					}
				}
				return mainDictionary;
			}
		}

		private bool Holds(string word)
		{
			return MainDictionary.ContainsKey(word) || (theUserDictionary != null && theUserDictionary.Contains(word));
		}

		/// <summary>
		/// Whether the main or user dictionary holds the word, or its lower case when only its
		/// first letter is a capital.
		/// </summary>
		public bool LookUp(string word)
		{
			if (Holds(word))
				return true;
			if (word.Length < 2 || !Char.IsUpper(word[0]))
				return false;
			string rest = word.Substring(1);
			return rest == rest.ToLower() && Holds(word.ToLower());
		}

		/// <summary>
		/// Whether the word is misspelt under the options; ignored words are not.
		/// </summary>
		public bool Flagged(string word)
		{
			if (ignoreList.Contains(word) || LookUp(word))
				return false;
			foreach (char c in word)
				if (Char.IsDigit(c))
					return false;
			// WordWord or workWord
			if (ignoreCapitalizedWords)
				for (int i = 1; i < word.Length; i++)
					if (Char.IsUpper(word[i]))
						return false;
			// l'homme checks homme
			int apostrophe = word.IndexOfAny(new char[] { '\'', '\u2019' });
			if (apostrophe > 0 && (languageParser == LanguageType.FRENCH || languageParser == LanguageType.ITALIAN))
				return Flagged(word.Substring(apostrophe + 1));
			if (lookIntoHyphenatedText && word.IndexOf('-') > 0)
			{
				foreach (string part in word.Split('-'))
					if (Flagged(part))
						return true;
				return false;
			}
			return !(checkCompoundWords && IsCompound(word));
		}

		/// <summary>
		/// Whether the word is dictionary words of three letters or more joined together.
		/// </summary>
		private bool IsCompound(string word)
		{
			bool[] joined = new bool[word.Length + 1];
			joined[0] = true;
			for (int end = 3; end <= word.Length; end++)
				for (int start = 0; start <= end - 3 && !joined[end]; start++)
					joined[end] = joined[start] && LookUp(word.Substring(start, end - start));
			return joined[word.Length];
		}

		#endregion

		#region Checking

		/// <summary>
		/// Sets the text to check; NextBadWord and GetNextWord start again from its beginning.
		/// </summary>
		public void Check(string text)
		{
			this.text = text == null ? "" : text;
			boundary.SetText(this.text);
			position = 0;
			wordPosition = 0;
			lastBadWord = null;
		}

		public void SetPosition(int pos)
		{
			position = pos;
		}

		//finds the word at or after pos, moving pos past it; false at the end of the text
		private bool NextWord(ref int pos, out int start, out int end)
		{
			while (pos < text.Length)
			{
				if (ignoreXML && text[pos] == '<')
				{
					int close = text.IndexOf('>', pos);
					pos = close < 0 ? text.Length : close + 1;
					continue;
				}
				end = boundary.Following(pos);
				if (end > pos)
				{
					start = pos;
					pos = end;
					return true;
				}
				pos++;
			}
			start = end = pos;
			return false;
		}

		public BadWord NextBadWord()
		{
			int start, end;
			lastBadWord = null;
			while (NextWord(ref position, out start, out end))
			{
				string word = text.Substring(start, end - start);
				if (Flagged(word))
				{
					lastBadWord = new BadWord(word, start, end);
					break;
				}
			}
			return lastBadWord;
		}

		/// <summary>
		/// Replaces the bad word NextBadWord returned last; the scan goes on after the new word.
		/// </summary>
		public void ChangeBadWord(string newWord)
		{
			text = text.Substring(0, lastBadWord.GetStartPosition()) + newWord + text.Substring(lastBadWord.GetEndPosition());
			boundary.SetText(text);
			position = lastBadWord.GetStartPosition() + newWord.Length;
		}

		/// <summary>
		/// Each word of the checked text in turn, null at the end; WordStart and WordEnd give
		/// its bounds.
		/// </summary>
		public string GetNextWord()
		{
			if (!NextWord(ref wordPosition, out wordStart, out wordEnd))
				return null;
			return text.Substring(wordStart, wordEnd - wordStart);
		}

		public int WordStart
		{
			get { return wordStart; }
		}

		public int WordEnd
		{
			get { return wordEnd; }
		}

		#endregion

		#region Suggestions

		/// <summary>
		/// Suggestions for the bad word NextBadWord returned last.
		/// </summary>
		public ArrayList FindSuggestions()
		{
			if (lastBadWord == null)
				return new ArrayList();
			return FindSuggestions(lastBadWord.GetWord());
		}

		/// <summary>
		/// Suggestions for a word, best first. Hashing suggests words a few letters' edits away,
		/// phonetic words that sound alike; candidates of about the word's length are weighed,
		/// fewest letters not shared first, at most ConsiderationRange of them when it is over 1.
		/// </summary>
		public ArrayList FindSuggestions(string word)
		{
			string lower = word.ToLower();
			ArrayList candidates = new ArrayList();
			ArrayList scores = new ArrayList();
			ArrayList all = new ArrayList(MainDictionary.Keys);
			if (includeUserDictionaryInSuggestions && theUserDictionary != null)
				foreach (string userWord in theUserDictionary.words)
					if (!MainDictionary.ContainsKey(userWord))
						all.Add(userWord);
			foreach (string candidate in all)
			{
				if (Math.Abs(candidate.Length - word.Length) > 2)
					continue;
				candidates.Add(candidate);
				scores.Add(word.Length + candidate.Length - 2 * SharedLetters(lower, candidate.ToLower()));
			}
			object[] weighed = candidates.ToArray();
			Array.Sort(scores.ToArray(), weighed);
			int count = considerationRange > 1 ? Math.Min(considerationRange, weighed.Length) : weighed.Length;

			string sound = Phonetic(lower);
			ArrayList found = new ArrayList();
			ArrayList distances = new ArrayList();
			for (int i = 0; i < count; i++)
			{
				string candidate = (string)weighed[i];
				int distance = EditDistance(lower, candidate.ToLower());
				if (distance == 0 || (suggestionsMethod == PHONETIC_SUGGESTIONS ? Phonetic(candidate.ToLower()) != sound : distance > 2))
					continue;
				found.Add(candidate);
				distances.Add((distance * 10 + Math.Abs(candidate.Length - word.Length)) * 100000 + i);
			}
			object[] best = found.ToArray();
			Array.Sort(distances.ToArray(), best);

			ArrayList words = new ArrayList(best);
			// myhouse -> my house, after the words found
			if (suggestSplitWords)
				for (int i = 1; i < word.Length; i++)
					if (LookUp(word.Substring(0, i)) && LookUp(word.Substring(i)))
						words.Add(word.Substring(0, i) + " " + word.Substring(i));
			ArrayList suggestions = new ArrayList();
			foreach (string suggestion in words)
			{
				string s = Char.IsUpper(word[0]) ? Char.ToUpper(suggestion[0]) + suggestion.Substring(1) : suggestion;
				if (!suggestions.Contains(s))
					suggestions.Add(s);
			}
			return suggestions;
		}

		//letters the two words have in common, each counted as often as both have it
		private static int SharedLetters(string a, string b)
		{
			int shared = 0;
			foreach (char c in a)
			{
				int at = b.IndexOf(c);
				if (at >= 0)
				{
					shared++;
					b = b.Remove(at, 1);
				}
			}
			return shared;
		}

		//edits (insert, delete, change, swap of two neighbours) that turn a into b
		private static int EditDistance(string a, string b)
		{
			int[,] d = new int[a.Length + 1, b.Length + 1];
			for (int i = 0; i <= a.Length; i++)
				d[i, 0] = i;
			for (int j = 0; j <= b.Length; j++)
				d[0, j] = j;
			for (int i = 1; i <= a.Length; i++)
				for (int j = 1; j <= b.Length; j++)
				{
					int cost = a[i - 1] == b[j - 1] ? 0 : 1;
					d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
					if (i > 1 && j > 1 && a[i - 1] == b[j - 2] && a[i - 2] == b[j - 1])
						d[i, j] = Math.Min(d[i, j], d[i - 2, j - 2] + 1);
				}
			return d[a.Length, b.Length];
		}

		//a sound code: the consonant groups of the word, repeats folded, vowels dropped
		private static string Phonetic(string word)
		{
			const string groups = "01230120022455012623010202";
			StringBuilder code = new StringBuilder();
			char last = '0';
			foreach (char c in word)
			{
				if (c < 'a' || c > 'z')
					continue;
				char group = groups[c - 'a'];
				if (group != '0' && group != last)
					code.Append(group);
				if (c != 'h' && c != 'w')
					last = group;
			}
			return code.ToString();
		}

		#endregion
	}
}
