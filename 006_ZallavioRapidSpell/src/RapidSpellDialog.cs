using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Zallavio.RapidSpell.Event;
namespace Zallavio.RapidSpell
{
	///<summary>The main spell checker component.</summary>
    [DesignTimeVisible(true), ToolboxItem(true), ToolboxBitmap(typeof(System.Drawing.Bitmap)), Designer(typeof(System.ComponentModel.Design.ComponentDesigner))]
	public class RapidSpellDialog : System.ComponentModel.Component
	{
		/// <summary>
		/// Reused across the components of one run, and rebuilt only when it is null or disposed.
		/// </summary>
		private RapidSpellGUI rs;

		LanguageType guiLanguage;
		LanguageType languageParser;
		
        private TextBoxBase referenceTextBoxBase;
		private SuggestionsMethodType suggestionsMethod;
		private String userDictionaryFile;
		private String dictFilePath;
		private bool separateHyphenWords;
		private bool ignoreXML;
		private bool showFinishedBoxAtEnd;
		private bool includeUserDictionaryInSuggestions;
		private bool ignoreCapitalizedWords;
		private bool lookIntoHyphenatedText;
		private bool modal;		
		private int considerationRange;

		/// <summary>
		/// Index into textComponents of the component being checked. It only moves forward in
		/// RSListenerEnd and goes back to 0 when the run ends.
		/// </summary>
		int cptr=0;
		/// <summary>
		/// Holds the caller's ShowFinishedBoxAtEnd, because Check overwrites showFinishedBoxAtEnd
		/// for every component except the last.
		/// </summary>
		bool origShowMessage;
		
		/// <summary>
		/// A saved location with either coordinate equal to -1 is treated as unset and is not
		/// applied.
		/// </summary>
		Point guiLoc = new Point(-1,-1); //set to -1 if not loaded yet.
        
        //this array is used to store the user's text boxes and rich text boxes to be checked.
        TextBoxBase[] refComponentsToCheck;

        //this array is always used to do the spell checking - the original TextBoxBase[] refComponentsToCheck
        //and the third party components implementing ISpellCheckableTextComponent are added to this array
        //if the user sets any third party components.
        ISpellCheckableTextComponent[] textComponents;

		///<summary>Whether the spell checker will run modally. (Modal operation blocks the parent form).</summary>
        [Description("Whether the spell checker will run modally. (Modal operation blocks the parent form)."), Category("Behavior")]
		public bool Modal
		{
			get{return modal;}
			set{modal = value;}
		}

		///<summary>A text component to spell check.</summary>
		[Category("Behavior"), Description("A text component to spell check.")]
        public TextBoxBase TextBoxBaseToCheck
		{
			get{return referenceTextBoxBase;}
			set
			{
				TextBoxBase[] t = new TextBoxBase[1];
				
				referenceTextBoxBase = value;
				t[0] = referenceTextBoxBase;
				// Replaces textComponents with a one-element proxy array, dropping any third party
				// list.
				TextBoxBasesToCheck = t;

                // Makes ThirdPartyTextComponentToCheck return null from now on.
                isChecking3rdParty = false;
			}
		}
        
        ///<summary>Owner of the checker form when it is shown modally</summary>
        [Description("Owner of the checker form when it is shown modally"), Category("Behavior")]
        public System.Windows.Forms.IWin32Window ModalOwner
        {
            get { return modalOwner; }
            set { modalOwner = value; }
        }
        System.Windows.Forms.IWin32Window modalOwner;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextBoxBase[] TextBoxBasesToCheck
        {
            get { return refComponentsToCheck; }
            set
            {
                if (value != null)          
                {
                    refComponentsToCheck = value;
                    textComponents = new ISpellCheckableTextComponent[value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        // Null entries stay null, so the indices match refComponentsToCheck.
                        if (refComponentsToCheck[i] != null)
                            textComponents[i] = new TextComponentProxy(refComponentsToCheck[i]);
                        else
                            textComponents[i] = null;
                    }
                }
                else
                    refComponentsToCheck = null;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISpellCheckableTextComponent[] ThirdPartyTextComponentsToCheck
        {
            get { return textComponents; }
            set
            {
                // Null is ignored and the previous list is kept. isChecking3rdParty is not changed
                // here.
                if (value != null)          
                    textComponents = value;
            }
        }
        bool checkCompoundWords;

        ///<summary>Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.</summary>
        [Category("Behavior"), Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
		public bool CheckCompoundWords
		{
			get{return checkCompoundWords;}
			set{checkCompoundWords = value;}
		}

        bool suggestSplitWords;

        ///<summary>Whether to look for connected words in suggestions. Eg.myhouse -> my house </summary>
        [Category("Behavior"), Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
        public bool SuggestSplitWords
        {
            get { return suggestSplitWords; }
            set { suggestSplitWords = value; }
        }

        bool isChecking3rdParty=false;

        ///<summary>A 3rd Party Component that this GUI will spell check.</summary>
        [Category("Behavior"), Description("A 3rd Party Component that this GUI will spell check.")]
        public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck
        {
            get {
                // Returns the first component only while the single third party setter was the
                // last one used.
                if (isChecking3rdParty)
                    return textComponents[0];
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Replaces any text box list; refComponentsToCheck is left as it was.
                    textComponents = new ISpellCheckableTextComponent[1];
                    textComponents[0] = value;
                    isChecking3rdParty = true;
                }
            }  
           
        }

		///<summary>The suggestions algorithm to use.</summary>
		[Category("Behavior"), Description("The suggestions algorithm to use.")]
		public SuggestionsMethodType SuggestionsMethod
		{
			get{return suggestionsMethod;}
			set{suggestionsMethod = value;}
		}

		/// <summary>(Optional) The user dictionary file path, if this file doesn't exist it will be created.</summary>
		[Category("Behavior"), Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
		public string UserDictionaryFile
		{
			get{return userDictionaryFile;}
			set{userDictionaryFile = value;}
		}
        
		///<summary>Whether to treat hyphenated (-) words as separate words.</summary>
        [Category("Behavior"), Description("Whether to treat hyphenated (-) words as separate words.")]
		public bool SeparateHyphenWords
		{
			get{return separateHyphenWords;}
			set{separateHyphenWords = value;}
		}

		///<summary>(Optional) The file path to the main dictionary .dict file to use.  This should be set
		/// if the dictionary DLL should not be used.</summary> 
		[Category("Behavior"),Description("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
		public string DictFilePath
		{
			get{return dictFilePath;}
			set{dictFilePath = value;}
		}

		///<summary>The type of language parsing to use. Eg. If the dictionary is set to French, you should use the
		/// French parser.</summary>
		[Category("Behavior"),Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
		public LanguageType LanguageParser
		{
			get{return languageParser;}
			set{languageParser = value;}
		}
        
		///<summary>The language to show the UI in.</summary>	
		[Category("Behavior"),Description("The language to show the UI in.")]
		public LanguageType GUILanguage
		{
			get{return guiLanguage;}
			set{guiLanguage = value;}
		}
        
		///<summary>Whether to ignore XML/HTML tags.  </summary>
		[Category("Behavior"),Description("Whether to ignore XML/HTML tags.  ")]
		public bool IgnoreXML
		{
			get{return ignoreXML;}
			set{ignoreXML = value;}
		}

		///<summary>Whether to show the spell check complete dialog box at the end.</summary>
		[Category("Behavior"),Description("Whether to show the spell check complete dialog box at the end.")]
		public bool ShowFinishedBoxAtEnd
		{
			get{return showFinishedBoxAtEnd;}
			// Also records the value as the caller's choice, which Check restores for the last
			// component.
			set{showFinishedBoxAtEnd = value; origShowMessage = value;}
		}

		///<summary>Whether the user dictionary should be used in finding suggestions for misspelt words.</summary>
		[Category("Behavior"),Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
		public bool IncludeUserDictionaryInSuggestions
		{
			get{return includeUserDictionaryInSuggestions;}
			set{includeUserDictionaryInSuggestions = value;}
		}
        
		///<summary>Whether to ignore words with capital letters.</summary>
		[Category("Behavior"),Description("Whether to ignore words with capital letters.")]
		public bool IgnoreCapitalizedWords
		{
			get{return ignoreCapitalizedWords;}
			set{ignoreCapitalizedWords = value;}
		}

		///<summary>Sets the factor for words to consider for suggestions, lower values are faster but consider less words for
		/// suggestions. If this <= 1 this method won't do anything.</summary>
		[Category("Advanced"),Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
		public int ConsiderationRange
		{
			get{return considerationRange;}
			set{considerationRange = value;}
		}
		
		///<summary>Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true, 
		/// the parts of the text around the hyphens will be checked individually.</summary>
		[Category("Advanced"),Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
		public bool LookIntoHyphenatedText
		{
			get{return lookIntoHyphenatedText;}
			set{lookIntoHyphenatedText = value;}
		}

		/// <summary>
		/// This delegate is used to handle the spell check started and finished events
		/// </summary>
        public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
        private SpellCheckEventHandler startedHandler;
		/// <summary>
		/// This event is triggered when the spell check is started
		/// </summary>
		public event SpellCheckEventHandler SpellCheckStarted
		{
			// Synchronized locks on this instance, so concurrent add and remove calls cannot lose
			// handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { startedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { startedHandler -= value; }
		}

        /// <summary>
        /// This event is triggered when the spell check is finished
        /// </summary>
        public event SpellCheckEventHandler SpellCheckFinished
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { finishedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { finishedHandler -= value; }
        }
        private SpellCheckEventHandler finishedHandler;

		///<summary>Starts the checking process.</summary>
		public void Check()
		{
            //if the rapidspell form is null or disposed, we need to make a new one 
            //+ add in the event handlers for start and finish.
			if(rs==null || rs.IsDisposed)
			{
				rs = new RapidSpellGUI();
				rs.SpellCheckStarted  += new RapidSpellGUI.SpellCheckEventHandler(this.RSListenerStart);
				rs.SpellCheckFinished += new RapidSpellGUI.SpellCheckEventHandler(this.RSListenerEnd);
			}

			// Every value other than Phonetic selects hashing.
			if(suggestionsMethod==SuggestionsMethodType.PhoneticSuggestions)
                rs.SetSuggestionsMethod(RapidSpellGUI.PHONETIC_SUGGESTIONS);
			else
                rs.SetSuggestionsMethod(RapidSpellGUI.HASHING_SUGGESTIONS);

			rs.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
			rs.SetConsiderationRange(considerationRange);
			rs.SetSeparateHyphenWords(separateHyphenWords);
			rs.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
			rs.LookIntoHyphenatedText = lookIntoHyphenatedText;

			rs.IgnoreXML=ignoreXML;
			// An empty string leaves the form's current path as it is, which matters when the form
			// is reused. Null clears it.
			if(dictFilePath!=null && !dictFilePath.Equals(""))
				rs.DictFilePath=dictFilePath;
			else if(dictFilePath==null)
				rs.DictFilePath=null;

			rs.LanguageParser=languageParser;
			rs.GUILanguage=guiLanguage;

			//if there are more text boxes to check, don't show the message box at the end.
			if(cptr<textComponents.Length-1)
				showFinishedBoxAtEnd=false;
			else
				showFinishedBoxAtEnd=origShowMessage;

			rs.SetShowFinishedMessageBox(showFinishedBoxAtEnd);
			
			// A null or empty path leaves the reused form's current user dictionary in place.
			if(userDictionaryFile!=null && !userDictionaryFile.Equals(""))
				rs.SetUserDictionaryFile(userDictionaryFile);

            rs.CheckCompoundWords= checkCompoundWords;
            rs.SuggestSplitWords = suggestSplitWords;

			rs.ModalMode=Modal;

			rs.ModalOwner=modalOwner;

			// Applies the saved window position when the form loads; the form may be reused, so
			// the handler is taken off first and added once.
			rs.Load-=new EventHandler(this.CheckerLoaded);
			rs.Load+=new EventHandler(this.CheckerLoaded);
		
			//keep the form alive until the last component has been checked
            if (textComponents.Length > 1 && cptr != textComponents.Length - 1)
                rs.disposeAtEnd = false;
            else
                rs.disposeAtEnd = true;

            // There must be at least one component. If none was ever set, textComponents is null,
            // and an empty array makes this index fail.
            rs.Check(textComponents[cptr]);			
		}

		private void CheckerLoaded(object sender, System.EventArgs e)
		{
			if(guiLoc.X!=-1 && guiLoc.Y!=-1)
				rs.Location=guiLoc;
		}
		
		private void RSListenerStart(object sender, SpellCheckEventArgs e)
		{
            // Raised again with this component as sender instead of the form.
            if (startedHandler != null)
                startedHandler(this, e);
		}

		private void RSListenerEnd(object sender, SpellCheckEventArgs e)
		{
			// Saved before the next Check so that the next form, or the next run, opens where the
			// user left the window.
			guiLoc=rs.Location;
			
			cptr++;

			// Moves on to the next component unless the user cancelled. SpellCheckFinished is
			// raised once for the whole run, not once per component.
			if(cptr<textComponents.Length && !rs.cancelled)
				Check();
			else
			{
				// Resets the index so the next Check call starts again from the first component.
				cptr=0;
				if(finishedHandler!=null)
					finishedHandler(this, e);
			}	
		}
	}
}
