using System;
using System.Collections;
using System.IO;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The user's own word list: a plain text file, one word a line, created when it is missing.
	/// Words added are saved to it at once.
	/// </summary>
	public class UserDictionary
	{
		private string file;
		private bool valid;
		internal ArrayList words = new ArrayList();

		public UserDictionary(string file)
		{
			this.file = file;
			try
			{
				if (!File.Exists(file))
					File.Create(file).Close();
				foreach (string line in File.ReadAllLines(file))
					if (line.Trim().Length > 0)
						words.Add(line.Trim());
				valid = true;
			}
			catch (Exception)
			{
				valid = false;
			}
		}

		public bool IsValid()
		{
			return valid;
		}

		public bool Contains(string word)
		{
			return words.Contains(word);
		}

		/// <summary>
		/// Adds the word and appends it to the file; false when the dictionary is not valid.
		/// </summary>
		public bool AddWord(string word)
		{
			if (!valid)
				return false;
			if (!words.Contains(word))
			{
				words.Add(word);
				// on a line of its own, also after a last line with no line break
				string text = File.ReadAllText(file);
				File.AppendAllText(file, (text.Length == 0 || text.EndsWith("\n") ? "" : Environment.NewLine) + word + Environment.NewLine);
			}
			return true;
		}
	}
}
