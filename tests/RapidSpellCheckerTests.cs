// Tests of the spelling engine's rules (006): options, the user dictionary file, suggestions.
using System;
using System.Collections;
using System.IO;
using Zallavio.RapidSpell;
using Xunit;

namespace Tests
{
	public class RapidSpellCheckerTests
	{
		/// <summary>
		/// Check loads the text, and NextBadWord then yields each misspelling in turn until null.
		/// Each one is written as word@start-end with an exclusive end. For example, "WordWord" at
		/// 6 is written as 6-14.
		/// </summary>
		static string BadWords(RapidSpellChecker checker, string text)
		{
			string bad = "";
			checker.Check(text);
			for (BadWord word; (word = checker.NextBadWord()) != null; )
				bad += word.GetWord() + "@" + word.GetStartPosition() + "-" + word.GetEndPosition() + ",";
			return bad;
		}

		[Fact]
		public void CaseCapitalsHyphensCompoundsAndXml()
		{
			RapidSpellChecker checker = new RapidSpellChecker();
			// By default, mixed-case words and the all-caps "HOUSE" are flagged, while "Hello",
			// "house" and "42nd" pass. SetIgnoreCapitalizedWords(true) skips the capitalized ones.
			Assert.Equal("WordWord@6-14,workWord@15-23,HOUSE@24-29,", BadWords(checker, "Hello WordWord workWord HOUSE house 42nd"));
			checker.SetIgnoreCapitalizedWords(true);
			Assert.Equal("", BadWords(checker, "Hello WordWord workWord HOUSE"));

			// By default, the parts of "blue-green" are looked into, so it passes. With
			// LookIntoHyphenatedText off, the whole token is reported.
			// SetSeparateHyphenWords(true) checks the parts again and reports only the bad part,
			// with its own span, for example "bleu" at 0-4.
			Assert.Equal("", BadWords(checker, "blue-green"));
			checker.LookIntoHyphenatedText = false;
			Assert.Equal("blue-green@0-10,", BadWords(checker, "blue-green"));
			checker.SetSeparateHyphenWords(true);
			Assert.Equal("", BadWords(checker, "blue-green"));
			Assert.Equal("bleu@0-4,", BadWords(checker, "bleu-green"));

			// "catdog" is flagged until CheckCompoundWords lets it pass as two known words.
			Assert.Equal("catdog@0-6,", BadWords(checker, "catdog"));
			checker.CheckCompoundWords = true;
			Assert.Equal("", BadWords(checker, "catdog"));

			// Without IgnoreXML, tag names are checked as words, and their positions skip the "<"
			// and "</". With it on, only "helo" between the tags is checked.
			Assert.Equal("tagg@1-5,helo@6-10,tagg@12-16,", BadWords(checker, "<tagg>helo</tagg>"));
			checker.IgnoreXML = true;
			Assert.Equal("helo@6-10,", BadWords(checker, "<tagg>helo</tagg>"));
		}

		[Fact]
		public void LanguageParserAndMainDictionaryFile()
		{
			// The main dictionary here holds just "homme" and "le". The default parser reports
			// "l'homme" whole. The FRENCH parser accepts the elided article, so only "l'hommes",
			// at 8-16, is reported, and the separate "le" passes.
			string dict = Path.GetTempFileName();
			File.WriteAllLines(dict, new string[] { "homme", "le" });
			RapidSpellChecker checker = new RapidSpellChecker();
			Assert.Equal("", BadWords(checker, "don't"));
			checker.DictFilePath = dict;
			Assert.Equal("l'homme@0-7,", BadWords(checker, "l'homme"));
			checker.LanguageParser = LanguageType.FRENCH;
			Assert.Equal("l'hommes@8-16,", BadWords(checker, "l'homme l'hommes le"));
			File.Delete(dict);
		}

		[Fact]
		public void UserDictionaryFileIsCreatedAndKeepsAddedWords()
		{
			string file = Path.GetTempFileName();
			File.Delete(file);
			RapidSpellChecker checker = new RapidSpellChecker();
			// AddWord returns false while no user dictionary is set. SetUserDictionary creates the
			// file at the path, which was deleted above.
			Assert.False(checker.AddWord("zorblax"));
			checker.SetUserDictionary(file);
			Assert.True(File.Exists(file));
			Assert.True(checker.userDictionary.IsValid());
			Assert.True(checker.AddWord("zorblax"));
			Assert.Equal("", BadWords(checker, "zorblax"));

			// A second checker picks up "zorblax" only after loading the same file. User words
			// appear in its suggestions only after SetIncludeUserDictionaryInSuggestions(true).
			RapidSpellChecker other = new RapidSpellChecker();
			Assert.Equal("zorblax@0-7,", BadWords(other, "zorblax"));
			other.SetUserDictionary(file);
			Assert.Equal("", BadWords(other, "zorblax"));
			Assert.DoesNotContain("zorblax", other.FindSuggestions("zorblix").ToArray());
			other.SetIncludeUserDictionaryInSuggestions(true);
			Assert.Contains("zorblax", other.FindSuggestions("zorblix").ToArray());

			// A last line without a line break keeps its word.
			File.WriteAllText(file, "zorblax");
			other.SetUserDictionary(file);
			// The file ends in "zorblax" with no line break. Adding "qwimp" and reloading in the
			// first checker must leave both words known.
			Assert.True(other.AddWord("qwimp"));
			checker.SetUserDictionary(file);
			Assert.Equal("", BadWords(checker, "zorblax qwimp"));
			File.Delete(file);

			// The path runs below a file name that was deleted, so its folder does not exist and
			// IsValid reports false.
			Assert.False(new UserDictionary(Path.Combine(file, "no", "such", "folder")).IsValid());
		}

		[Fact]
		public void SuggestionsForMisspellings()
		{
			RapidSpellChecker checker = new RapidSpellChecker();
			// The obvious word, one letter off, is among the first seven (the as-you-type menu).
			foreach (int method in new int[] { RapidSpellChecker.PHONETIC_SUGGESTIONS, RapidSpellChecker.HASHING_SUGGESTIONS })
			{
				checker.SetSuggestionsMethod(method);
				foreach (string pair in new string[] { "helllo hello", "tesst test", "thhe the", "speling spelling" })
				{
					ArrayList suggestions = checker.FindSuggestions(pair.Split(' ')[0]);
					Assert.Contains(pair.Split(' ')[1], suggestions.GetRange(0, Math.Min(7, suggestions.Count)).ToArray());
				}
			}
			Assert.Equal("the", checker.FindSuggestions("teh")[0]);
			Assert.Equal("Sentence", checker.FindSuggestions("Sentense")[0]);
			Assert.Contains("my house", checker.FindSuggestions("myhouse").ToArray());
			checker.SuggestSplitWords = false;
			Assert.DoesNotContain("my house", checker.FindSuggestions("myhouse").ToArray());

			// The method is still HASHING_SUGGESTIONS from the loop's last pass. With range 0 it
			// misses "photograph" for "fotograf", while PHONETIC_SUGGESTIONS finds it. With range
			// 3, at most three are returned for "fone".
			checker.SetConsiderationRange(0);
			Assert.DoesNotContain("photograph", checker.FindSuggestions("fotograf").ToArray());
			checker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
			Assert.Contains("photograph", checker.FindSuggestions("fotograf").ToArray());
			Assert.True(checker.FindSuggestions("fone").Count > 3);
			checker.SetConsiderationRange(3);
			Assert.True(checker.FindSuggestions("fone").Count <= 3);
		}
	}
}
