// Tests of RapidSpellDialog (006) on text boxes, answered from a timer as a user would.
using System;
using System.IO;
using System.Windows.Forms;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Event;
using Xunit;

namespace Tests
{
	public class RapidSpellDialogTests
	{
		/// <summary>
		/// Buttons are found by their private field names in the dialog form.
		/// </summary>
		static void Click(Form gui, string button)
		{
			Ui.Get<Button>(gui, button).PerformClick();
		}

		static string BadWord(Form gui)
		{
			return Ui.Get<TextBox>(gui, "textBoxBadWord").Text;
		}

		[Fact]
		public void ChangeChangeAllIgnoreIgnoreAllAndAdd()
		{
			string userDictionary = Path.GetTempFileName();
			File.Delete(userDictionary);
			TextBox box = new TextBox();
			// In order: Change takes the default suggestion for "sentense". Change All with "the"
			// fixes both "teh". Ignore skips "qwzx" once. Ignore All skips both "vvbn", so "zzkr"
			// comes next. Add writes "zzkr" to the user dictionary, and the run ends with the
			// finished box.
			box.Text = "This sentense has teh mistake, teh qwzx and vvbn vvbn zzkr end.";
			RapidSpellDialog dialog = new RapidSpellDialog();
			dialog.Modal = true;
			dialog.ShowFinishedBoxAtEnd = true;
			dialog.UserDictionaryFile = userDictionary;
			dialog.TextBoxBaseToCheck = box;
			string words = "";
			// The first answer drives the spell window, and Ui.Close dismisses the finished box
			// that follows. The returned texts must include that box's message.
			string seen = Ui.Answer(delegate { dialog.Check(); }, delegate(Form gui)
			{
				words += BadWord(gui) + ",";
				// While a word is shown, the dialog selects it in the checked box.
				Assert.Equal("sentense", box.SelectedText);
				Click(gui, "buttonChange");
				words += BadWord(gui) + ",";
				Ui.Get<TextBox>(gui, "textBoxChangeTo").Text = "the";
				Click(gui, "buttonChangeAll");
				words += BadWord(gui) + ",";
				Click(gui, "buttonIgnore");
				words += BadWord(gui) + ",";
				Click(gui, "buttonIgnoreAll");
				words += BadWord(gui) + ",";
				Click(gui, "buttonAdd");
			}, Ui.Close);
			Assert.Equal("sentense,teh,qwzx,vvbn,zzkr,", words);
			Assert.Contains("The spelling check is complete.", seen);
			Assert.Equal("This sentence has the mistake, the qwzx and vvbn vvbn zzkr end.", box.Text);
			Assert.Equal("zzkr", File.ReadAllText(userDictionary).Trim());
			File.Delete(userDictionary);
		}

		[Fact]
		public void CancelStopsAndACorrectTextEndsAtOnce()
		{
			TextBox box = new TextBox();
			box.Text = "Sume wurds";
			RapidSpellDialog dialog = new RapidSpellDialog();
			dialog.Modal = true;
			dialog.ShowFinishedBoxAtEnd = true;
			dialog.TextBoxBaseToCheck = box;
			int finished = 0;
			dialog.SpellCheckFinished += delegate { finished++; };
			// Cancel still raises SpellCheckFinished once, shows no finished box and leaves the
			// text unchanged.
			string seen = Ui.Answer(delegate { dialog.Check(); }, delegate(Form gui) { Click(gui, "buttonCancel"); });
			Assert.Equal(1, finished);
			Assert.DoesNotContain("complete", seen);
			Assert.Equal("Sume wurds", box.Text);

			box.Text = "Some words";
			// A correct text opens no spell window: the first form answered is the finished
			// message box, and SpellCheckFinished is raised a second time.
			seen = Ui.Answer(delegate { dialog.Check(); }, Ui.Close);
			Assert.Equal(2, finished);
			Assert.StartsWith("Spell Check|OK|The spelling check is complete.", seen);
		}

		[Fact]
		public void TheCloseBoxEndsTheRunAsCancelDoes()
		{
			TextBox first = new TextBox();
			first.Text = "wrnog wurds";
			TextBox second = new TextBox();
			second.Text = "anothr";
			RapidSpellDialog dialog = new RapidSpellDialog();
			dialog.Modal = true;
			dialog.TextBoxBasesToCheck = new TextBoxBase[] { first, second };
			int finished = 0;
			dialog.SpellCheckFinished += delegate { finished++; };
			Ui.Answer(delegate { dialog.Check(); }, delegate(Form gui)
			{
				// The two Ignores skip "wrnog" and "wurds", so the next word shown comes from the
				// second box. Closing the window then ends the run like Cancel, with one
				// SpellCheckFinished and the second box's HideSelection set to true.
				Click(gui, "buttonIgnore");
				Click(gui, "buttonIgnore");
				Assert.Equal("anothr", BadWord(gui));
				gui.Close();
			});
			Assert.Equal(1, finished);
			Assert.True(second.HideSelection);
			string word = null;
			// A new Check starts again at the first box's first word, not where the closed run
			// stopped.
			Ui.Answer(delegate { dialog.Check(); }, delegate(Form gui) { word = BadWord(gui); Click(gui, "buttonCancel"); });
			Assert.Equal("wrnog", word);
		}

		[Fact]
		public void SeveralBoxesAreCheckedInOneWindow()
		{
			TextBox first = new TextBox();
			first.Text = "one wrnog";
			RichTextBox second = new RichTextBox();
			second.Text = "anothr";
			RichTextBox third = new RichTextBox();
			third.Text = "two misteaks";
			RapidSpellDialog dialog = new RapidSpellDialog();
			dialog.Modal = true;
			dialog.ShowFinishedBoxAtEnd = true;
			dialog.SuggestionsMethod = SuggestionsMethodType.HashingSuggestions;
			// The three boxes share one window. SpellCheckStarted is raised once per box, three
			// times in all. SpellCheckFinished is raised once, after the last box, which is why it
			// is still 0 before the final Change.
			dialog.TextBoxBasesToCheck = new TextBoxBase[] { first, second, third };
			int started = 0, finished = 0;
			dialog.SpellCheckStarted += delegate(object sender, SpellCheckEventArgs e) { Assert.Same(dialog, sender); started++; };
			dialog.SpellCheckFinished += delegate(object sender, SpellCheckEventArgs e) { Assert.Same(dialog, sender); finished++; };
			string seen = Ui.Answer(delegate { dialog.Check(); }, delegate(Form gui)
			{
				Click(gui, "buttonChange");
				Assert.Equal("anothr", BadWord(gui));
				Click(gui, "buttonChange");
				Assert.Equal("misteaks", BadWord(gui));
				Assert.Equal(0, finished);
				Click(gui, "buttonChange");
			}, Ui.Close);
			Assert.Equal(3, started);
			Assert.Equal(1, finished);
			Assert.Equal("one wrong", first.Text);
			Assert.Equal("another", second.Text);
			Assert.Equal("two mistakes", third.Text);
			// One spell check window, then the finished message after the last box only.
			Assert.Equal(2, seen.Split('\n').Length - 1);
			Assert.Contains("The spelling check is complete.", seen);
		}

		[Fact]
		public void ModelessRunLeavesTheCallerFree()
		{
			TextBox box = new TextBox();
			box.Text = "a wrnog word";
			RapidSpellDialog dialog = new RapidSpellDialog();
			dialog.TextBoxBaseToCheck = box;
			int finished = 0;
			dialog.SpellCheckFinished += delegate { finished++; };
			int before = Application.OpenForms.Count;
			// Without Modal, Check returns while the window stays open. The box's HideSelection is
			// false meanwhile, so the selected word stays visible.
			dialog.Check();
			Form gui = Application.OpenForms[Application.OpenForms.Count - 1];
			Assert.Equal(before + 1, Application.OpenForms.Count);
			Assert.True(gui.Visible);
			Assert.False(box.HideSelection);
			// Changing the only bad word ends the run: it raises SpellCheckFinished and disposes
			// the window.
			Click(gui, "buttonChange");
			Assert.Equal(1, finished);
			Assert.Equal("a wrong word", box.Text);
			Assert.True(gui.IsDisposed);
		}
	}
}
