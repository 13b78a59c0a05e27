/*
 * Walks a text component's misspelt words one at a time. Check passes the component's text to the
 * checker engine, then NextWord takes bad words from it, selects each one in the component and
 * fills the suggestion list. Each button acts on the current word and then calls NextWord again,
 * so the run advances one user event at a time rather than in a loop. Replacements chosen with
 * Change All are kept in changeAllWords and applied without stopping when the word comes up again.
 * Finish restores the component's HideSelection, raises SpellCheckFinished and closes the form
 * unless disposeAtEnd is false and the run was not cancelled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The spell check dialog that RapidSpellDialog drives: it runs the checker over a text
	/// component, selects each misspelt word in it and offers its suggestions.
	/// </summary>
	public class RapidSpellGUI : System.Windows.Forms.Form
	{
		public const int PHONETIC_SUGGESTIONS = RapidSpellChecker.PHONETIC_SUGGESTIONS;
		public const int HASHING_SUGGESTIONS = RapidSpellChecker.HASHING_SUGGESTIONS;

		private System.Windows.Forms.Label labelNotInDictionary;
		private System.Windows.Forms.TextBox textBoxBadWord;
		private System.Windows.Forms.Label labelChangeTo;
		private System.Windows.Forms.TextBox textBoxChangeTo;
		private System.Windows.Forms.Label labelSuggestions;
		private System.Windows.Forms.ListBox listBoxSuggestions;
		private System.Windows.Forms.Button buttonIgnore;
		private System.Windows.Forms.Button buttonIgnoreAll;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonChange;
		private System.Windows.Forms.Button buttonChangeAll;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Every option setter below passes straight through to this engine, which holds the
		/// checked text and the current bad word.
		/// </summary>
		private ICheckerEngine checker = new RapidSpellChecker();
		private ISpellCheckableTextComponent textComponent;
		/// <summary>
		/// The word on show, or null after Finish; buttonCancel_Click uses null to tell that the
		/// run has already ended.
		/// </summary>
		private BadWord badWord;
		//words Change All replaces, with their replacements
		private Hashtable changeAllWords = new Hashtable();
		/// <summary>
		/// Saved by Check and restored by Finish.
		/// </summary>
		private bool oldHideSelection;
		private bool showFinishedMessageBox = true;
		private bool modalMode;
		private IWin32Window modalOwner;
		private LanguageType guiLanguage;

		///<summary>Whether the form closes when this component is finished; false keeps it open for the next one.</summary>
		public bool disposeAtEnd = true;
		///<summary>Whether the user cancelled the check.</summary>
		public bool cancelled = false;

		public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
		/// <summary>
		/// Raised after the checker has the text but before the first word is shown.
		/// </summary>
		public event SpellCheckEventHandler SpellCheckStarted;
		public event SpellCheckEventHandler SpellCheckFinished;

		public RapidSpellGUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The designer code leaves every label and button text empty; this setter fills them.
			GUILanguage = LanguageType.ENGLISH;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelNotInDictionary = new System.Windows.Forms.Label();
			this.textBoxBadWord = new System.Windows.Forms.TextBox();
			this.labelChangeTo = new System.Windows.Forms.Label();
			this.textBoxChangeTo = new System.Windows.Forms.TextBox();
			this.labelSuggestions = new System.Windows.Forms.Label();
			this.listBoxSuggestions = new System.Windows.Forms.ListBox();
			this.buttonIgnore = new System.Windows.Forms.Button();
			this.buttonIgnoreAll = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonChangeAll = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelNotInDictionary
			// 
			this.labelNotInDictionary.Location = new System.Drawing.Point(8, 8);
			this.labelNotInDictionary.Name = "labelNotInDictionary";
			this.labelNotInDictionary.Size = new System.Drawing.Size(256, 16);
			this.labelNotInDictionary.TabIndex = 0;
			// 
			// textBoxBadWord
			// 
			this.textBoxBadWord.Location = new System.Drawing.Point(8, 24);
			this.textBoxBadWord.Name = "textBoxBadWord";
			this.textBoxBadWord.ReadOnly = true;
			this.textBoxBadWord.Size = new System.Drawing.Size(256, 20);
			this.textBoxBadWord.TabIndex = 1;
			// 
			// labelChangeTo
			// 
			this.labelChangeTo.Location = new System.Drawing.Point(8, 56);
			this.labelChangeTo.Name = "labelChangeTo";
			this.labelChangeTo.Size = new System.Drawing.Size(256, 16);
			this.labelChangeTo.TabIndex = 2;
			// 
			// textBoxChangeTo
			// 
			this.textBoxChangeTo.Location = new System.Drawing.Point(8, 72);
			this.textBoxChangeTo.Name = "textBoxChangeTo";
			this.textBoxChangeTo.Size = new System.Drawing.Size(256, 20);
			this.textBoxChangeTo.TabIndex = 3;
			// 
			// labelSuggestions
			// 
			this.labelSuggestions.Location = new System.Drawing.Point(8, 104);
			this.labelSuggestions.Name = "labelSuggestions";
			this.labelSuggestions.Size = new System.Drawing.Size(256, 16);
			this.labelSuggestions.TabIndex = 4;
			// 
			// listBoxSuggestions
			// 
			this.listBoxSuggestions.Location = new System.Drawing.Point(8, 120);
			this.listBoxSuggestions.Name = "listBoxSuggestions";
			this.listBoxSuggestions.Size = new System.Drawing.Size(256, 108);
			this.listBoxSuggestions.TabIndex = 5;
			this.listBoxSuggestions.SelectedIndexChanged += new System.EventHandler(this.listBoxSuggestions_SelectedIndexChanged);
			this.listBoxSuggestions.DoubleClick += new System.EventHandler(this.buttonChange_Click);
			// 
			// buttonIgnore
			// 
			this.buttonIgnore.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonIgnore.Location = new System.Drawing.Point(280, 24);
			this.buttonIgnore.Name = "buttonIgnore";
			this.buttonIgnore.Size = new System.Drawing.Size(104, 23);
			this.buttonIgnore.TabIndex = 6;
			this.buttonIgnore.Click += new System.EventHandler(this.buttonIgnore_Click);
			// 
			// buttonIgnoreAll
			// 
			this.buttonIgnoreAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonIgnoreAll.Location = new System.Drawing.Point(280, 52);
			this.buttonIgnoreAll.Name = "buttonIgnoreAll";
			this.buttonIgnoreAll.Size = new System.Drawing.Size(104, 23);
			this.buttonIgnoreAll.TabIndex = 7;
			this.buttonIgnoreAll.Click += new System.EventHandler(this.buttonIgnoreAll_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonAdd.Location = new System.Drawing.Point(280, 80);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(104, 23);
			this.buttonAdd.TabIndex = 8;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonChange
			// 
			this.buttonChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonChange.Location = new System.Drawing.Point(280, 120);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(104, 23);
			this.buttonChange.TabIndex = 9;
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			// 
			// buttonChangeAll
			// 
			this.buttonChangeAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonChangeAll.Location = new System.Drawing.Point(280, 148);
			this.buttonChangeAll.Name = "buttonChangeAll";
			this.buttonChangeAll.Size = new System.Drawing.Size(104, 23);
			this.buttonChangeAll.TabIndex = 10;
			this.buttonChangeAll.Click += new System.EventHandler(this.buttonChangeAll_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(280, 204);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(104, 23);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// RapidSpellGUI
			// 
			this.AcceptButton = this.buttonChange;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(392, 240);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonChangeAll);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonIgnoreAll);
			this.Controls.Add(this.buttonIgnore);
			this.Controls.Add(this.listBoxSuggestions);
			this.Controls.Add(this.labelSuggestions);
			this.Controls.Add(this.textBoxChangeTo);
			this.Controls.Add(this.labelChangeTo);
			this.Controls.Add(this.textBoxBadWord);
			this.Controls.Add(this.labelNotInDictionary);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RapidSpellGUI";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		#region Options

		public void SetSuggestionsMethod(int method)
		{
			checker.SetSuggestionsMethod(method);
		}

		public void SetIgnoreCapitalizedWords(bool ignore)
		{
			checker.SetIgnoreCapitalizedWords(ignore);
		}

		public void SetConsiderationRange(int range)
		{
			checker.SetConsiderationRange(range);
		}

		public void SetSeparateHyphenWords(bool separate)
		{
			checker.SetSeparateHyphenWords(separate);
		}

		public void SetIncludeUserDictionaryInSuggestions(bool include)
		{
			checker.SetIncludeUserDictionaryInSuggestions(include);
		}

		public void SetShowFinishedMessageBox(bool show)
		{
			showFinishedMessageBox = show;
		}

		public void SetUserDictionaryFile(string userDictionaryFile)
		{
			checker.SetUserDictionary(userDictionaryFile);
		}

		public bool LookIntoHyphenatedText
		{
			get { return checker.LookIntoHyphenatedText; }
			set { checker.LookIntoHyphenatedText = value; }
		}

		public bool IgnoreXML
		{
			get { return checker.IgnoreXML; }
			set { checker.IgnoreXML = value; }
		}

		public bool CheckCompoundWords
		{
			get { return checker.CheckCompoundWords; }
			set { checker.CheckCompoundWords = value; }
		}

		public bool SuggestSplitWords
		{
			get { return checker.SuggestSplitWords; }
			set { checker.SuggestSplitWords = value; }
		}

		public string DictFilePath
		{
			get { return checker.DictFilePath; }
			set { checker.DictFilePath = value; }
		}

		public LanguageType LanguageParser
		{
			get { return checker.LanguageParser; }
			set { checker.LanguageParser = value; }
		}

		///<summary>The language the form's texts are shown in.</summary>
		public LanguageType GUILanguage
		{
			get { return guiLanguage; }
			set
			{
				guiLanguage = value;
				this.Text = CultureText.Get("Spell Check", value);
				labelNotInDictionary.Text = CultureText.Get("Not in Dictionary:", value);
				labelChangeTo.Text = CultureText.Get("Change To:", value);
				labelSuggestions.Text = CultureText.Get("Suggestions:", value);
				buttonIgnore.Text = CultureText.Get("Ignore", value);
				buttonIgnoreAll.Text = CultureText.Get("Ignore All", value);
				buttonAdd.Text = CultureText.Get("Add", value);
				buttonChange.Text = CultureText.Get("Change", value);
				buttonChangeAll.Text = CultureText.Get("Change All", value);
				buttonCancel.Text = CultureText.Get("Cancel", value);
			}
		}

		///<summary>Whether the form is shown modally.</summary>
		public bool ModalMode
		{
			get { return modalMode; }
			set { modalMode = value; }
		}

		///<summary>The owner of the form when it is shown modally.</summary>
		public IWin32Window ModalOwner
		{
			get { return modalOwner; }
			set { modalOwner = value; }
		}

		#endregion

		/// <summary>
		/// Checks a text component: shows its first misspelt word, or finishes at once when it has
		/// none. The form is shown when it is not yet, modally as ModalMode says.
		/// </summary>
		public void Check(ISpellCheckableTextComponent textComponent)
		{
			this.textComponent = textComponent;
			cancelled = false;
			// A hidden form means a new run, so Change All choices carry over only between
			// components checked while the form stays open.
			if (!Visible)
				changeAllWords.Clear();
			// The selection has to stay visible while focus is on the dialog, or the highlighted
			// bad word would not show in the component.
			oldHideSelection = textComponent.HideSelection;
			textComponent.HideSelection = false;
			checker.Check(textComponent.Text);
			if (SpellCheckStarted != null)
				SpellCheckStarted(this, new SpellCheckEventArgs());

			// When there is no bad word, NextWord has already finished, so the form is never
			// shown. In modal mode ShowDialog blocks, so the rest of the run takes place inside
			// this call.
			if (NextWord() && !Visible)
			{
				if (modalMode)
					ShowDialog(modalOwner);
				else
					Show();
			}
		}

		//moves on to the next misspelt word and shows it; false when the component is finished
		private bool NextWord()
		{
			// The loop ends when the checker returns null, and the run then finishes.
			while ((badWord = checker.NextBadWord()) != null)
			{
				string word = badWord.GetWord();
				// A word already given Change All is replaced without stopping: after "teh" is
				// changed all to "the", each later "teh" is replaced and the loop moves on.
				if (changeAllWords.ContainsKey(word))
				{
					Replace((string)changeAllWords[word]);
					continue;
				}
				textComponent.SelectionStart = badWord.GetStartPosition();
				textComponent.SelectionLength = word.Length;
				textBoxBadWord.Text = word;
				// Setting SelectedIndex below raises SelectedIndexChanged, which overwrites this
				// with the first suggestion; the bad word itself stays only when there are no
				// suggestions.
				textBoxChangeTo.Text = word;
				listBoxSuggestions.Items.Clear();
				ArrayList suggestions = checker.FindSuggestions();
				// The list is disabled while it holds only the placeholder, so the placeholder is
				// never copied into Change To.
				listBoxSuggestions.Enabled = suggestions.Count > 0;
				if (suggestions.Count > 0)
				{
					listBoxSuggestions.Items.AddRange(suggestions.ToArray());
					listBoxSuggestions.SelectedIndex = 0;
				}
				else
					listBoxSuggestions.Items.Add(CultureText.Get("(no suggestions)", guiLanguage));
				// Add is offered only when a user dictionary has loaded.
				buttonAdd.Enabled = checker.userDictionary != null && checker.userDictionary.IsValid();
				return true;
			}
			Finish();
			return false;
		}

		private void Replace(string newWord)
		{
			// Selects the word again from the checker's position, since the user may have moved
			// the selection in the component while the form was open.
			textComponent.SelectionStart = badWord.GetStartPosition();
			textComponent.SelectionLength = badWord.GetWord().Length;
			textComponent.SelectedText = newWord;
			checker.ChangeBadWord(newWord);
		}

		private void Finish()
		{
			badWord = null;
			textComponent.HideSelection = oldHideSelection;
			// The finished handler may start the next component, which sets disposeAtEnd anew.
			bool close = disposeAtEnd || cancelled;
			// No completion message appears after a cancel.
			if (showFinishedMessageBox && !cancelled)
				MessageBox.Show(CultureText.Get("The spelling check is complete.", guiLanguage), CultureText.Get("Spell Check", guiLanguage));
			if (SpellCheckFinished != null)
				SpellCheckFinished(this, new SpellCheckEventArgs());
			if (close)
				Close();
		}

		private void listBoxSuggestions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The Enabled test skips the "(no suggestions)" placeholder.
			if (listBoxSuggestions.Enabled && listBoxSuggestions.SelectedItem != null)
				textBoxChangeTo.Text = (string)listBoxSuggestions.SelectedItem;
		}

		private void buttonIgnore_Click(object sender, System.EventArgs e)
		{
			NextWord();
		}

		private void buttonIgnoreAll_Click(object sender, System.EventArgs e)
		{
			checker.IgnoreAll(badWord.GetWord());
			NextWord();
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			checker.AddWord(badWord.GetWord());
			NextWord();
		}

		private void buttonChange_Click(object sender, System.EventArgs e)
		{
			Replace(textBoxChangeTo.Text);
			NextWord();
		}

		private void buttonChangeAll_Click(object sender, System.EventArgs e)
		{
			// The text is recorded before Replace, so NextWord applies it to every later
			// occurrence; it may be a suggestion or the user's own edit.
			changeAllWords[badWord.GetWord()] = textBoxChangeTo.Text;
			Replace(textBoxChangeTo.Text);
			NextWord();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			//the run may have ended already: in a modal form the Cancel button closes the form,
			//which ends the run, before its click
			if (badWord == null)
				return;
			cancelled = true;
			Finish();
		}

		//the window's close box ends a run as the Cancel button does
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// The Close call in Finish also lands here, but badWord is null by then, so
			// buttonCancel_Click returns without finishing a second time.
			if (!e.Cancel)
				buttonCancel_Click(this, e);
		}
	}
}
