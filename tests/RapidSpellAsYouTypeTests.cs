// Tests of RapidSpellAsYouType (006) on stand-in TX text controls through TXTextControlAdapter;
// keys, mouse and focus are given through the control's own input handlers.
using System;
using System.IO;
using System.Windows.Forms;
using TXTextControl;
using Zallavio.RapidSpell;
using Xunit;

namespace Tests
{
	public class RapidSpellAsYouTypeTests : IDisposable
	{
		Form form = new Form();

		public void Dispose()
		{
			form.Dispose();
		}

		TextControl NewBox(string text)
		{
			TextControl box = new TextControl();
			box.Text = text;
			form.Controls.Add(box);
			form.Show();
			return box;
		}

		// Sends the window messages of one key press to the box, as the keyboard does.
		static void Press(TextControl box, Keys key, char c)
		{
			foreach (int msg in new int[] { 0x0100, 0x0102, 0x0101 })
			{
				object[] args = { Message.Create(box.Handle, msg, (IntPtr)(msg == 0x0102 ? c : (int)key), IntPtr.Zero) };
				typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, args);
			}
		}

		static void Type(TextControl box, string text)
		{
			foreach (char c in text)
				Press(box, c == ' ' ? Keys.Space : c == '.' ? Keys.OemPeriod : (Keys)Char.ToUpper(c), c);
		}

		static void Backspace(TextControl box)
		{
			Press(box, Keys.Back, '\b');
		}

		// The underlined words of the box, as the user sees them.
		static string Underlined(TextControl box)
		{
			string text = box.Text.Replace("\n", "");
			string found = "";
			int start = box.Selection.Start;
			for (int i = 0; i < text.Length; i++)
			{
				if (!Char.IsLetter(text[i]) || (i > 0 && Char.IsLetter(text[i - 1])))
					continue;
				int end = i;
				while (end < text.Length && Char.IsLetter(text[end]))
					end++;
				box.Selection.Start = i;
				box.Selection.Length = end - i;
				if (box.Selection.Underline)
					found += text.Substring(i, end - i) + ",";
			}
			box.Selection.Length = 0;
			box.Selection.Start = start;
			return found;
		}

		static ContextMenu RightClick(TextControl box, int charIndex)
		{
			System.Drawing.Point p = box.GetPositionFromCharIndex(charIndex);
			Ui.Call(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, p.X + 2, p.Y + 2, 0));
			Ui.Call(box.ContextMenu, "OnPopup", EventArgs.Empty);
			return box.ContextMenu;
		}

		/// <summary>
		/// Right after attaching, only "wurds" is underlined. "Sum" is accepted, so the initial
		/// check covers the existing text before any key is pressed.
		/// </summary>
		[Fact]
		public void WordsAreUnderlinedAsTheUserTypesAndCorrects()
		{
			TextControl box = NewBox("Sum wurds");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			ayt.TextComponent = new TXTextControlAdapter(box);
			Assert.Equal("wurds,", Underlined(box));

			box.Selection.Start = 9;
			// The caret was put at 9, the end of "Sum wurds". While "tekst" is still being typed
			// it stays unmarked. It is underlined only once the "." ends the word.
			Type(box, " tekst");
			Assert.Equal("wurds,", Underlined(box));
			Type(box, ".");
			Assert.Equal("wurds,tekst,", Underlined(box));

			// wu|rds: backspace, then o
			box.Selection.Start = 6;
			// The caret at 6 sits between "wu" and "rds". Backspace removes the "u" and "o" is
			// typed in its place, so "wrds" becomes "words". After that edit only "tekst" stays
			// underlined.
			Backspace(box);
			Type(box, "o");
			Assert.Equal("Sum words tekst.", box.Text);
			Assert.Equal("tekst,", Underlined(box));

			// Replacing the whole text, line break included, rechecks all of it. The Underlined
			// helper drops the "\n", so the words of both lines are found.
			box.Text = "Pasted badd text\r\nand moar";
			Assert.Equal("badd,moar,", Underlined(box));

			// ClearAllHighlights only removes the marks. ForceCheckAll followed by
			// RepaintUnderlines brings back the same two words.
			ayt.ClearAllHighlights();
			Assert.Equal("", Underlined(box));
			ayt.ForceCheckAll();
			ayt.RepaintUnderlines();
			Assert.Equal("badd,moar,", Underlined(box));

			// another box in its place
			TextControl other = NewBox("Anothr box");
			// Assigning a new adapter moves checking to the other box, which is checked as soon as
			// it is attached.
			ayt.TextComponent = new TXTextControlAdapter(other);
			Assert.Equal("Anothr,", Underlined(other));
		}

		[Fact]
		public void UnderlinesFollowTheText()
		{
			TextControl box = NewBox("This is a test ");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			ayt.TextComponent = new TXTextControlAdapter(box);
			// "This is a test " with the caret at 10, just before "test". The typed "good " is
			// inserted there, not appended.
			box.Selection.Start = 10;
			Type(box, "good ");
			Assert.Equal("This is a good test ", box.Text);
			Assert.Equal("", Underlined(box));

			box.Selection.Start = 20;
			Type(box, "A happpy dog ");
			Assert.Equal("happpy,", Underlined(box));
			// The text is now "This is a good test A happpy dog ", and "happpy" spans 22 to 28.
			// Index 24 is inside it, and menu item 0 is the first suggestion, "happy". Choosing it
			// clears the underline.
			RightClick(box, 24).MenuItems[0].PerformClick();
			Assert.Equal("This is a good test A happy dog ", box.Text);
			Assert.Equal("", Underlined(box));

			// Selecting everything and pressing Delete empties the box. Typing into the empty box
			// is still checked: "tst" is marked once the following space ends it.
			box.Selection.Start = 0;
			box.Selection.Length = box.Text.Length;
			Press(box, Keys.Delete, '\x7f');
			Assert.Equal("", box.Text);
			Type(box, "A tst here ");
			Assert.Equal("tst,", Underlined(box));

			// Setting Text directly also removes underlines: after "badd" becomes "bad", nothing
			// is marked.
			box.Text = "A badd dog";
			Assert.Equal("badd,", Underlined(box));
			box.Text = "A bad dog";
			Assert.Equal("", Underlined(box));
		}

		[Fact]
		public void AChosenSuggestionLeavesTheCaretAfterIt()
		{
			TextControl box = NewBox("A happpy dog ");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			ayt.TextComponent = new TXTextControlAdapter(box);
			// Index 3 is inside "happpy", which spans 2 to 8. "happy" replaces it and the caret
			// lands at 7, with nothing selected, right after the replacement (2 + 5).
			RightClick(box, 3).MenuItems[0].PerformClick();
			Assert.Equal("A happy dog ", box.Text);
			Assert.Equal("7,0", box.Selection.Start + "," + box.Selection.Length);
			// a word that is not underlined
			box.Selection.Start = 2;
			box.Selection.Length = 5;
			box.Selection.Text = "hap";
			Assert.Equal("5,0", box.Selection.Start + "," + box.Selection.Length);
		}

		[Fact]
		public void ARightClickInTheBoxWithoutTheFocusGivesItsMenu()
		{
			TextControl first = NewBox("A dogg");
			TextControl second = NewBox("A happpy cat");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			// One instance watches both boxes through the TextComponents array. The focus goes to
			// the first box, then the right-click lands on the second. The menu shows the second
			// box's suggestion, the change is made in that box only, and "dogg" in the first box
			// is left untouched.
			ayt.TextComponents = new IAYTTextBox[] { new TXTextControlAdapter(first), new TXTextControlAdapter(second) };
			Ui.Call(first, "OnGotFocus", EventArgs.Empty);
			ContextMenu menu = RightClick(second, 3);
			Assert.Equal("happy", menu.MenuItems[0].Text);
			menu.MenuItems[0].PerformClick();
			Assert.Equal("A happy cat", second.Text);
			Assert.Equal("A dogg", first.Text);
		}

		[Fact]
		public void RightClickListsSuggestionsIgnoreAllAndAdd()
		{
			string userDictionary = Path.GetTempFileName();
			File.Delete(userDictionary);
			TextControl box = NewBox("wurds and zorblax and wurds zorblax");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			ayt.TextComponent = new TXTextControlAdapter(box);

			ContextMenu menu = RightClick(box, 2);
			Assert.Equal(10, menu.MenuItems.Count);
			// "words" is one of the seven suggestions one letter off
			int words = 0;
			while (menu.MenuItems[words].Text != "words")
				words++;
			Assert.True(words < 7);
			Assert.Equal("-", menu.MenuItems[7].Text);
			Assert.Equal("&Ignore All", menu.MenuItems[8].Text);
			Assert.Equal("&Add", menu.MenuItems[9].Text);
			Assert.False(menu.MenuItems[9].Enabled);
			menu.MenuItems[words].PerformClick();
			Assert.Equal("words and zorblax and wurds zorblax", box.Text);
			// Only the clicked occurrence changes, so the second "wurds" stays underlined.
			Assert.Equal("zorblax,wurds,zorblax,", Underlined(box));

			// After the change, the text is "words and zorblax and wurds zorblax". Index 23 falls
			// in the second "wurds" (22 to 27), and item 8 is Ignore All. Index 12, used below, is
			// inside the first "zorblax" (10 to 17).
			RightClick(box, 23).MenuItems[8].PerformClick();
			Assert.Equal("zorblax,zorblax,", Underlined(box));

			ayt.UserDictionaryFile = userDictionary;
			menu = RightClick(box, 12);
			// With a user dictionary set, the last item, Add, is enabled. Adding "zorblax" clears
			// both of its underlines and writes the word to the file.
			Assert.True(menu.MenuItems[menu.MenuItems.Count - 1].Enabled);
			menu.MenuItems[menu.MenuItems.Count - 1].PerformClick();
			Assert.Equal("", Underlined(box));
			Assert.Equal("zorblax", File.ReadAllText(userDictionary).Trim());
			File.Delete(userDictionary);
		}

		[Fact]
		public void CheckAsYouTypeOffAndOnAndIgnoreCapitalizedWords()
		{
			TextControl box = NewBox("wurds");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			ayt.TextComponent = new TXTextControlAdapter(box);
			// With CheckAsYouType off, neither the existing "wurds" nor the newly typed "moar" is
			// marked. Switching it back on checks the whole text, and both show up.
			ayt.CheckAsYouType = false;
			Assert.Equal("", Underlined(box));
			box.Selection.Start = 5;
			Type(box, " moar ");
			Assert.Equal("", Underlined(box));
			ayt.CheckAsYouType = true;
			Assert.Equal("wurds,moar,", Underlined(box));

			// "WordWord" is flagged without this option, as the checker tests show. With
			// IgnoreCapitalizedWords on, only "wurds" is marked.
			ayt.IgnoreCapitalizedWords = true;
			box.Text = "WordWord wurds";
			Assert.Equal("wurds,", Underlined(box));
		}

		[Fact]
		public void TheBoxWithTheFocusIsChecked()
		{
			TextControl first = NewBox("one");
			TextControl second = NewBox("two");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			ayt.TextComponents = new IAYTTextBox[] { new TXTextControlAdapter(first), new TXTextControlAdapter(second) };
			Ui.Call(second, "OnGotFocus", EventArgs.Empty);
			second.Selection.Start = 3;
			Type(second, " thre ");
			Assert.Equal("thre,", Underlined(second));
			Ui.Call(first, "OnGotFocus", EventArgs.Empty);
			first.Selection.Start = 3;
			Type(first, " fuor ");
			Assert.Equal("fuor,", Underlined(first));
			Assert.Equal("thre,", Underlined(second));

			// a shorter list after the second box had the focus
			Ui.Call(second, "OnGotFocus", EventArgs.Empty);
			TextControl third = NewBox("sevn");
			ayt.TextComponents = new IAYTTextBox[] { new TXTextControlAdapter(third) };
			Assert.Equal("sevn,", Underlined(third));
		}

		[Fact]
		public void IdentifyChangeFindsTheChangedSpan()
		{
			// Each row gives the old text, the new text and the expected "start,end" of the
			// changed span, with end exclusive in the new text. Common prefix and suffix are cut
			// off. For example, "tobe" to "to be" keeps "to" and "be", leaving the inserted space
			// at 2..3. "wurds" to "words" gives 1..2, and a deletion such as "abc" to "ac" gives
			// the empty span 1,1.
			string[,] cases = {
				{ "a", "a b", "1,3" }, { "abc", "ac", "1,1" }, { "tobe", "to be", "2,3" },
				{ "", "abc", "0,3" }, { "abc", "", "0,0" }, { "a b c", "a b c d", "5,7" }, { "wurds", "words", "1,2" } };
			TextControl box = NewBox("");
			RapidSpellAsYouType ayt = new RapidSpellAsYouType();
			// Checking is off before the box is attached. The non-public currentOldText is then
			// set by reflection for each case, so IdentifyChange compares exactly the case's old
			// text with the box text.
			ayt.CheckAsYouType = false;
			ayt.TextComponent = new TXTextControlAdapter(box);
			for (int i = 0; i < cases.GetLength(0); i++)
			{
				box.Text = cases[i, 1];
				typeof(RapidSpellAsYouType).GetField("currentOldText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ayt, cases[i, 0]);
				// IdentifyChange is not public, so it is reached through Ui.Call. It returns a
				// two-element int array.
				int[] span = (int[])Ui.Call(ayt, "IdentifyChange");
				Assert.Equal(cases[i, 2], span[0] + "," + span[1]);
			}
		}
	}
}
