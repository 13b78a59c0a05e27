using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
	#region RapidSpellAsYouType
	/// <summary>
	///     Checks the spelling of the RapidSpellAsYouType 
	///     controls as the user is typing.
	/// </summary>
	/// <remarks>
	///     This class uses the RapidSpellChecker object to check the words entered
	///     by the user.  
	/// </remarks>
	[ToolboxItem(true), Designer(typeof(System.ComponentModel.Design.ComponentDesigner)), System.Drawing.ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap))]
	[DesignTimeVisibleAttribute(true) ]
	public class RapidSpellAsYouType : System.ComponentModel.Component
	{	
		#region definitions

		private static int OPTIMIZE_FOR_SPEED = 1;
		private RapidSpellChecker theSpellChecker = new RapidSpellChecker();
		private LanguageType guiLanguage = LanguageType.ENGLISH;
		private LanguageType languageParser = LanguageType.ENGLISH;
		
		//Text components Primary
		private IAYTTextBox theCurrentTextComponent = null;
		private int currentComponentIndex = 0;

		private IAYTTextBox[] theTextComponents = null;

		private TextBoxUtilityAdapter currentTbUtilityAdapter = null;
		private TextBoxUtilityAdapter[] tbUtilityAdapters = null;

		private string[] oldTexts = null;

		private BadWord theBadWord;

		//range of the text being checked
		private int checkFromPosition;
		private int checkToPosition;
		

		//underline color
		private UnderlineStyle underlineStyle = UnderlineStyle.Wavy;
		private System.Drawing.Color underlineColor = System.Drawing.Color.Red;

		//contex menu
		private MenuItem[] menuItems;
		private bool showAddMenuOption = true;

		//word indeterminer
		private Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary wordIt = new Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary();

		//if to check for compound words
		private bool checkCompoundWords = false;

		private bool suggestSplitWords = true;

		//optimization - allows for the algg to run quicker
		private int optimization = OPTIMIZE_FOR_SPEED;

		private string currentOldText = "";

        private SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;
        private String userDictionaryFile = null;
        private String dictFilePath = null;
        private bool separateHyphenWords = false;
        private bool lookIntoHyphenatedText = true;
        private bool includeUserDictionaryInSuggestions = false;
        private bool ignoreCapitalizedWords = false;
        private bool checkAsYouType = true;
        private int considerationRange = 80;
       
		#endregion
		
		#region Public Objects

		#region Events
		public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
		
		private SpellCheckEventHandler eventSpellCheckStarted;
		private SpellCheckEventHandler eventSpellCheckFinished;

		/// <summary>
		/// Signals that there has been some modification to the text in one of the text 
		/// components.
		/// </summary>
		public event SpellCheckEventHandler SpellCheckStarted{
			add {eventSpellCheckStarted += value;}
			remove {eventSpellCheckStarted -= value;}
		}
		/// <summary>
		/// Signals that spell check of the text components is finished
		/// </summary>
		public event SpellCheckEventHandler SpellCheckFinished{
			add {eventSpellCheckFinished += value;}
			remove {eventSpellCheckFinished -= value;}
		}
		#endregion

		#region CheckTextHelperMethods
		/// <summary>
		/// Constructor
		/// </summary>
		public RapidSpellAsYouType()
		{
			// Event handlers on the text components are removed when this component is disposed.
			Disposed += new EventHandler(OnDisposed);
		}
		
		/// <summary>
		/// Removes all the events attached to text component controls, sets all objects to null.
		/// </summary>
		/// <param name="s">the object sending the event</param>
		/// <param name="e">the arguments</param>
		private void OnDisposed(object s, EventArgs e)
		{	
			// When no components were ever attached, the loop throws. The catch writes the message
			// to the console, and finally still drops the references.
			try
			{

				// Removing with a new delegate works because delegates compare equal by target and
				// method.
				for (int i = 0; i < theTextComponents.Length; i++) {
					theTextComponents[i].GotFocus -= new System.EventHandler(this.OnFocus);
					tbUtilityAdapters[i].TextChanged -= new System.EventHandler(this.OnTextChanged);
					tbUtilityAdapters[i].KeyUp -= new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
					tbUtilityAdapters[i].MouseReleased -= new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
					tbUtilityAdapters[i].Finish();
					theTextComponents[i].ContextMenu.Popup -= new System.EventHandler(this.OnPopup);
				}

			}
			catch(Exception c) {System.Console.WriteLine(c.Message);}
			finally {
				theTextComponents = null;
				tbUtilityAdapters = null;
				theSpellChecker = null;
			}
		}

        /// <summary>
        /// 
        /// Gets the <see cref="Zallavio.RapidSpell.RapidSpellChecker"/> object that this 
        /// <see cref="Zallavio.RapidSpell.RapidSpellAsYouType"/> component is set to use to perform the spell check 
        /// on the textbox text.  
        /// 
        /// This method will only work if the <see cref="Zallavio.RapidSpell.RapidSpellAsYouType"/> 
        /// is directly responding to some user Event.
        /// </summary>
        public RapidSpellChecker RapidSpellChecker
        {
            get { return this.theSpellChecker; }
            set {this.theSpellChecker = value;}
        }

        #endregion

		#endregion

		#region TextComponentEventHandling

		/// <summary>
		/// Checks all text components and underlines all the words that are not
		/// spelt correctly - call this whenever you need to - e.g. changing the dictionary
		/// </summary>
		public void ForceCheckAll(){
			if (theTextComponents!=null && (this.CheckAsYouType)){
			for (int i =0; i<theTextComponents.Length; i++){
				// An empty old text makes IdentifyChange treat the whole text as new, so every
				// word is checked again.
				currentOldText = "";
				theCurrentTextComponent = theTextComponents[i];
				currentTbUtilityAdapter = tbUtilityAdapters[i];
                // The stored text must match the empty currentOldText, or the next focus change
                // would restore a stale difference.
                oldTexts[i] = "";
				if (theCurrentTextComponent != null)
				scanChange(true);}
				// After the loop the focused component, its adapter and its old text are current
				// again, ready for the next typed change.
				theCurrentTextComponent = theTextComponents[currentComponentIndex];
				currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
				currentOldText = oldTexts[currentComponentIndex];
			}
		}

		/// <summary>
		/// Clears the underlines from all of the underlined words in all of the components
		/// </summary>
		public void ClearAllHighlights(){
			if (theTextComponents!=null){
				for (int i =0; i<theTextComponents.Length; i++){
					tbUtilityAdapters[i].RemoveAllUnderlines();
				}
			}
		}

		/// <summary>
		/// Repaints the underlines on all relevant text boxes (see also <link>FullPaint</link>)
		/// </summary>
		public void RepaintUnderlines(){
			if (theTextComponents!=null){
				for (int i =0; i<theTextComponents.Length; i++){
				tbUtilityAdapters[i].FullPaint(true);
				}
			}
		}

		/// <summary>
		/// Opens a new user dictionary - note that all previously added words will be lost
		/// e.g. if you set a user dictionary called 'main' and add 5 words to it, then set
		/// a dictionary called 'sub', those 5 words will not be added to 'sub'.  Simply save
		/// the dictionary first and then set another one
		/// </summary>
		/// <param name="userDictionaryFile">a string that represents a file name of a 
		/// dictionary - if the file doesn't exist it will be created.  This file should
		/// be a plain text file, if you want to edit the file, please use the editor that
		/// comes with this software; changing the file directly will lead to undefined
		/// behaviour</param>
		public void SetUserDictionaryFile(String userDictionaryFile){
			// Unlike the UserDictionaryFile property, this method rejects null.
			if (userDictionaryFile == null)
				throw new System.ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
			
			theSpellChecker.SetUserDictionary(userDictionaryFile);
			
		}

		private void FireSpellCheckStarted(){
			if (eventSpellCheckStarted != null) eventSpellCheckStarted(this, new SpellCheckEventArgs());
		}

		private void FireSpellCheckFinished(){
			if (eventSpellCheckFinished != null) eventSpellCheckFinished(this, new SpellCheckEventArgs());
		}

		/// <summary>
		/// Extension point for derived classes
		/// </summary>
		protected virtual void HighlightText(BadWord theBadWord){
			// WordStart and WordEnd are relative to the substring passed to Check, so
			// checkFromPosition turns them into text-box positions. Example: checking from 10, a
			// bad word at 3..7 is underlined at 13..17.
			currentTbUtilityAdapter.Underline(theBadWord.GetStartPosition()+checkFromPosition, theBadWord.GetEndPosition()+checkFromPosition, underlineStyle, underlineColor);
		}

		/// <summary>
		/// Extension point for derived classes
		/// </summary>
		protected virtual void DeHighlightText(BadWord theBadWord){
			currentTbUtilityAdapter.RemoveUnderline(theBadWord.GetStartPosition()+checkFromPosition, theBadWord.GetEndPosition()+checkFromPosition, underlineStyle, underlineColor);
		}

		#region Context menu

		private ContextMenu currentCM = null;

		/// <summary>
		/// When the context menu pops up identifies the text that should be replaced
		/// by a suggestion should the user pick one.  Sets menuitems to contain the suggestions.
		/// </summary>
		/// <param name="sender">the item sending the event, should be a context menu</param>
		/// <param name="e">the arguments of the sender</param>
		protected void OnPopup(object sender, System.EventArgs e){
			// Every component's menu is hooked to this handler, so only the focused component's
			// menu is filled.
			if (sender==theCurrentTextComponent.ContextMenu){


				theCurrentTextComponent.ContextMenu.MenuItems.Clear();

				int rightClickCharLoc = currentTbUtilityAdapter.LastRightClickChar;

				System.Collections.ArrayList theSuggestions;
				// The menu was cleared above, so with no recorded right-click character, or an
				// empty word, it stays empty.
				if (rightClickCharLoc!=-1){
					// Example: "two r not tobe" the user right clicks on 'two' 'rightClickChar'
					// will be 2.
					int startOfWord = FindWordStart(rightClickCharLoc);
					int endOfWord = FindWordEnd(rightClickCharLoc);
					string s = theCurrentTextComponent.Text.Substring(startOfWord, 
						endOfWord-startOfWord);

					if (s.Equals("")) return; //no need to give menu contents

					currentCM = theCurrentTextComponent.ContextMenu;

					int maxNumberSuggestions = 1; //ignore item
					if (ShowAddMenuOption)
						maxNumberSuggestions = 2; //add and ignore item
					else
						maxNumberSuggestions = 1; //ignore item

					theSuggestions = this.theSpellChecker.FindSuggestions(s);
					
					// Layout is suggestions (at most seven), then a separator if there are any,
					// then Ignore All, then Add when shown. Example: 3 suggestions with Add gives
					// 1 + 2 + 3 = 6 items: 0-2 suggestions, 3 separator, 4 Ignore All, 5 Add.
					// OnPopUpClick depends on Add being last and Ignore All being just before it.
					if (theSuggestions.Count >= 7)
						menuItems = new MenuItem[8 + maxNumberSuggestions];
					else if (theSuggestions.Count > 0)
						menuItems = new MenuItem[1 + maxNumberSuggestions + theSuggestions.Count];
					else 
						menuItems = new MenuItem[maxNumberSuggestions + theSuggestions.Count];
				
					

					int n = 0;

					foreach(string sug in theSuggestions){
						if (n < 7){	//don't show any more than seven
							menuItems[n] = new MenuItem(sug, new EventHandler(this.OnPopUpClick));
							n++;
						}else{
                            break;
                        }
					}
				

					if (n>0){	//separator
						menuItems[n] = new MenuItem("-");
						menuItems[n].Enabled = false;
						n++;
					}

					//Ignore all item
					menuItems[n] = new MenuItem("&" + CultureText.Get("Ignore All",this.guiLanguage), new EventHandler(this.OnPopUpClick));
				
					//add item
					if (ShowAddMenuOption){
						menuItems[n+1] = new MenuItem("&" + CultureText.Get("Add", this.guiLanguage), new EventHandler(this.OnPopUpClick));
                        
						// Add is disabled when there is no valid user dictionary to add the word
						// to.
						if (this.theSpellChecker.userDictionary==null  || !this.theSpellChecker.userDictionary.IsValid())
                        {
							menuItems[n+1].Enabled = false;
                        }
					}
					theCurrentTextComponent.ContextMenu.MenuItems.AddRange(menuItems);
				}//end if rightClickChar != -1
			}//endifsender =contecxtmenu
		}//end popup click
        
       
		/// <summary>
		/// Gets notification when an item in the context menu is selected and replaces the 
		/// appropriate text portion with the suggestion.  If the item is the 'Add' item then
		/// the word is added to the users dictionary.  If it is the 'ignore' item then the word
		/// is added to the ignore list.
		/// </summary>
		/// <param name="sender">The menu item the user has selected</param>
		/// <param name="e">The event parameters</param>
		private void OnPopUpClick(object sender, System.EventArgs e){

			// The clicked item is found by reference in the menu most recently built by OnPopup.
			int i = -1;
			for (int j = 0; j < menuItems.Length; j++)
				if (sender==menuItems[j])
					i = j;

			if (i>-1){ //the item selected may be a word - we can replace it with this...

				int rightClickCharLoc = currentTbUtilityAdapter.LastRightClickChar;

				if (rightClickCharLoc!=-1){
				
					int startOfWord = FindWordStart(rightClickCharLoc);	
					int endOfWord = FindWordEnd(rightClickCharLoc);	
					string s = theCurrentTextComponent.Text.Substring(startOfWord, 
						endOfWord-startOfWord);	//get the word

					// Add and Ignore All are found by their position from the end of menuItems,
					// which matches the layout built in OnPopup.
					if (i == menuItems.Length-1 && ShowAddMenuOption){
						this.theSpellChecker.AddWord(s);
						this.ForceCheckAll();
						return;
					}

                    if ((i == menuItems.Length - 2 && ShowAddMenuOption)
                        || (i == menuItems.Length - 1 && !ShowAddMenuOption))
                    {
						this.theSpellChecker.IgnoreAll(s);
						this.ForceCheckAll();
						return;
					}
                    
					
					// The word is replaced through the selection. It is found again from
					// LastRightClickChar, so the text must not have changed since the menu opened.
					theCurrentTextComponent.SelectionStart = startOfWord;
					
				    theCurrentTextComponent.SelectionLength = endOfWord - startOfWord;
					theCurrentTextComponent.SelectedText = menuItems[i].Text;

					this.ForceCheckAll();
				}//endif rightclick !=-1
			}//endif i>-1
		}//end popupclick
        #endregion	//context menu

		#region TextChanged
		
		/// <summary>
		/// When the text changes get the component, see if the change needs checking and check it
		/// if need be - especially if they copy and paste bad text into the box, or load a new one
		/// </summary>
		/// <param name="sender">the text box text has changed on</param>
		/// <param name="e">the event</param>
		protected void OnTextChanged(object sender, System.EventArgs e)
		{
			// Every text change is scanned; key and mouse handlers add scans for caret moves that
			// finish a word without changing text.
			if (this.CheckAsYouType)
				scanChange(false);
		}

		/// <summary>
		/// When the text changes get the component, see if the change needs checking and check it
		/// if need be - especially if they copy and paste bad text into the box, or load a new one
		/// </summary>
		/// <param name="sender">the text box text has changed on</param>
		/// <param name="e">the event</param>
		protected void OnKeyUp(object sender, KeyEventArgs e)
		{
			// change only when there is a possibility for the current word to be
			// finalized
			if (e.KeyCode == Keys.Down
				|| e.KeyCode == Keys.Up
				|| e.KeyCode == Keys.Left
				|| e.KeyCode == Keys.Right
				|| e.KeyCode == Keys.Home
				|| e.KeyCode == Keys.End
				|| e.KeyCode == Keys.PageUp
				|| e.KeyCode == Keys.PageDown)
                if (this.CheckAsYouType)
				    scanChange(false);
		}
		
		/// <summary>
		/// Checks for changes after the mouse down - clicking on words will move the cusrsor
		/// </summary>
		/// <param name="sender">the text box text has changed on</param>
		/// <param name="e">the event</param>
		protected void OnMouseUp(object sender, MouseEventArgs e){
			// A left click can move the caret out of a word, which lets that word be checked.
			if ( e.Button == System.Windows.Forms.MouseButtons.Left )
				if (this.CheckAsYouType)
				    scanChange(false);
		}

		#endregion TextChanged
		
		/// <summary>
		/// Sets the currently highlighted text box
		/// </summary>
		/// <param name="sender">the sender of the event - the textbox that has the focus</param>
		/// <param name="e">the parameters of the event</param>
		protected void OnFocus(object sender, System.EventArgs e){
			theCurrentTextComponent = (IAYTTextBox)sender;
			// If the sender is not found among the components, the previous index and adapter stay
			// current.
			for (int i=0; i<theTextComponents.Length; i++)
				if (theTextComponents[i] == theCurrentTextComponent)
					currentComponentIndex = i;
			
			currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
			currentOldText = oldTexts[currentComponentIndex];

			currentTbUtilityAdapter.Refresh();

			
		}
		//Checks to see if any text has been underlined etc, and checks it is ready
		//allows us to use the same method all the time from for the chaeck all button
		private void scanChange(bool forceIncludeLastWord){
							
			// Scans of one component are serialised on that component object. When the static
			// lockScanText flag is set, every instance skips scanning, but the text it would have
			// checked is kept: the stored old text is not updated.
			lock(theCurrentTextComponent){
				
			if (lockScanText == false){
			int[] nums = IdentifyChange();

			if (nums[0] > -1){
			// The last word is left out only when the text did not shrink, the check is not
			// forced, nums[1] is not a left boundary and the caret sits on a right boundary. Any
			// one of these failing puts it back in.
			wordIt.SetText(theCurrentTextComponent.Text);

			//the reason below is that the word breakers reject if it is at the end and the last
			//word is not in the dictionary - so we just reject that double check - we don't need
			//it because if you modify the last word it will also return a value back, so checking
			//the last word twice is redundant when it also will be checked with a change
                bool includeLastWord = !(theCurrentTextComponent.Text.Length >= currentOldText.Length
                        && !forceIncludeLastWord
                        && (!wordIt.IsBoundaryLeft(nums[1])))
                        || !wordIt.IsBoundaryRight(theCurrentTextComponent.SelectionStart);

			// When includeLastWord is true, the range end moves to the end of its word. Otherwise
			// it moves back to the start of that word, so a word that is still being typed is left
			// out and not underlined too early.
			nums = AdjustAroundWords(nums, wordIt, includeLastWord);

			checkFromPosition = nums[0];//get postions to check from
			checkToPosition = nums[1]; //get position to check to

            // the check also runs after text was deleted, so that a removed bad word is rechecked
            if ((checkToPosition > checkFromPosition) || ((nums[0] == nums[1]) && (theCurrentTextComponent.Text.Length < currentOldText.Length )))
            {
                
                    // The range is checked if the word after its start still lies inside the text,
                    // or if the text shrank, or if the last word is included.
                    if ((checkFromPosition < theCurrentTextComponent.Text.Length 
                        && wordIt.Following(checkFromPosition) < theCurrentTextComponent.Text.Length) 
                        || (theCurrentTextComponent.Text.Length < currentOldText.Length || includeLastWord))
                    {
                        // The stored old text moves forward only after a check has run. A change
                        // that was skipped here stays in the difference next time, so unchecked
                        // edits add up until they are checked.
                        CheckNewText(); //check any modifications
                        currentOldText = theCurrentTextComponent.Text;
                        oldTexts[currentComponentIndex] = currentOldText;
                    }
            }

			}
			}

			}//end lock

		}

		//Identifies changes between the previously processed text and the newly processed
		//text.
		protected int[] IdentifyChange(){
			// Returns {start, end} of the changed span in the new text, end exclusive. Example:
			// old "a", new "a b" gives {1, 3}, which is " b". Example: old "abc", new "ac" gives
			// {1, 1}, an empty span that scanChange still checks because the text got shorter.
			string newText = theCurrentTextComponent.Text; //latest text
			int beginIndex = -1;
				//find the position on the text where the difference begins
                int tempLen = newText.Length > currentOldText.Length ? currentOldText.Length : newText.Length;
			
			//finds the position of the first difference (typed stuff) in the first text area
			for(int i = 0; i < tempLen && beginIndex < 0; i++)
				if(newText[i] != currentOldText[i]) 
					beginIndex = i;

			//example old = 'tobe' mew = 'to bee'
			if (beginIndex == -1)			
				beginIndex = newText.Length > currentOldText.Length ? currentOldText.Length : newText.Length;

			int lastDifferencePositionInTb1 = -1;
			// Walks back from both ends, without passing beginIndex, to the last character that
			// differs. The +1 makes the end exclusive.
			for(int i = 1; i <= currentOldText.Length - beginIndex && i <= newText.Length - beginIndex && lastDifferencePositionInTb1 < 0; i++)
			{
				if(newText[newText.Length - i] != currentOldText[currentOldText.Length - i])
					lastDifferencePositionInTb1 = newText.Length - i + 1; //i.e old was 'a' new is 'a b' the -1 + 1 is +0 which gets 'a ' which is wrong
			}
			
			// No difference was found from the end, so the span is as long as the growth. Example:
			// old "tobe", new "to be" gives begin 2, end 5 - (4 - 2) = 3, which covers the
			// inserted space.
			if(lastDifferencePositionInTb1 == -1)
				lastDifferencePositionInTb1 = (newText.Length) - ((currentOldText.Length) - beginIndex);//so the last character index is the position where the first difference
			

			if(beginIndex >= currentOldText.Length)  //something has been added such as 'a b c' -> 'a b c d'
				lastDifferencePositionInTb1 = newText.Length;
			
			if(lastDifferencePositionInTb1 == -1 && newText.Length > currentOldText.Length)
				lastDifferencePositionInTb1 = newText.Length - currentOldText.Length;
				
				// A deletion can give an end before the start. Clamping it gives an empty span at
				// the point of deletion.
				if(lastDifferencePositionInTb1 < beginIndex)
					lastDifferencePositionInTb1 = beginIndex;
				
				// One of the texts is empty, so the whole new text counts as changed. With an
				// empty new text this gives {0, 0}.
				if (tempLen==0) 
				{
					beginIndex=0;
					lastDifferencePositionInTb1 = newText.Length;
				}

				int[] returnedArray = new int[2];
				returnedArray[0] = beginIndex;
				returnedArray[1] = lastDifferencePositionInTb1;
				return returnedArray;
		
		}
	

		/// <summary>
		/// Extends the source interval at its borders in order that 
		/// the interval borders falls outside a word
		/// </summary>
		/// <param name="positions">the first position of the interval at [0], the last at [1]</param>
		/// <param name="stb">An object able to determine words from chars</param>
		/// <param name="includeLastWord">whether the interval end is moved to the end of the last word</param>
		private int[] AdjustAroundWords(int[] positions, SimpleTextBoundary stb, bool includeLastWord){
			int positionOfFirstChar = positions[0];
			int	positionOfLastChar = positions[1];

			positionOfFirstChar = FindWordStart(positionOfFirstChar);
			if (includeLastWord)
				positionOfLastChar = FindWordEnd(positionOfLastChar); //current .. after .. - the whole thing before white space - if include all is true
			else
				positionOfLastChar = FindWordStart(positionOfLastChar); //current .. after .. - the last word finished - if included all is false	

			positions[0] = positionOfFirstChar;//array positions - first  + last char for spell checker
			positions[1] = positionOfLastChar;
			return positions;
		}
		
		/// <summary>
		/// Checks the spelling of new text - uses private members, eg checkFromPosition and checkToPosition which are location of the text in the text box
		/// to check
		/// </summary>
		private void CheckNewText(){
			// Only the changed range, widened to whole words, is checked. The indexes come from
			// the last scanChange.
			string s = theCurrentTextComponent.Text.Substring(checkFromPosition, checkToPosition - checkFromPosition); //only check what reaally needs checking
			

			theSpellChecker.Check(s);	
			
            // The caret is read before underlining and written back after the repaint, so the
            // user's cursor ends where it was.
            int c = theCurrentTextComponent.SelectionStart;

			//highlights the text
			for (string badWord; (badWord = theSpellChecker.GetNextWord())!=null;){
				// Words that are not flagged, or that are on the ignore list, have their underline
				// removed. This clears stale underlines after a word is corrected, added or
				// ignored.
				if (theSpellChecker.Flagged(badWord) && !theSpellChecker.IgnoreList.Contains (badWord))
					HighlightText(new BadWord(badWord, theSpellChecker.WordStart, theSpellChecker.WordEnd));
				else
					DeHighlightText(new BadWord(badWord, theSpellChecker.WordStart, theSpellChecker.WordEnd));
			}
			currentTbUtilityAdapter.FullPaint(true);
            if (c >= 0)
                theCurrentTextComponent.SelectionStart = c;
		}

		//returns the index of the start of the word
		private int FindWordStart(int pos){
			int startOfWord=pos;
			wordIt.SetText(theCurrentTextComponent.Text);
			// A position outside the text is returned as given, so a position equal to the text
			// length stays at the end.
			if(pos<theCurrentTextComponent.Text.Length && pos >= 0)
            {
				 startOfWord=wordIt.Preceding(pos); //current char comes after us e.g asfde|r ,us between 'e' and 'r' , after returnsst
            }
			// A negative result from the boundary object is clamped to 0.
			if(startOfWord < 0)
            {
				 startOfWord = 0; 
            }
			return startOfWord;

		}
		
		//returns the index of the end of the word
		private int FindWordEnd(int pos){
			//if not a boundary
			int endOfWord = pos;
			wordIt.SetText(theCurrentTextComponent.Text);
			// The position moves forward only when it is not already at a right word boundary.
			if (theCurrentTextComponent.Text.Length > pos && (wordIt.IsBoundaryRight(pos) == false))
				endOfWord = wordIt.Following(pos);

			if(endOfWord < 0)
				endOfWord = 0;
			return endOfWord;
			
		}

		private void check(){
			// A single TextComponent is wrapped in an array of one, so the rest of the class
			// always works with arrays.
			if (theTextComponents==null){
				theTextComponents = new IAYTTextBox[1];
				theTextComponents[0]=theCurrentTextComponent;
			}
			
			tbUtilityAdapters = new TextBoxUtilityAdapter[theTextComponents.Length];
			// oldTexts, tbUtilityAdapters and theTextComponents share indexes; the index of a
			// component is the index of its adapter and stored text.
			oldTexts = new string[theTextComponents.Length];
			currentComponentIndex = 0;
			for (int i = 0; i < theTextComponents.Length; i++){
				theTextComponents[i].GotFocus += new System.EventHandler(this.OnFocus);
			
				//store the current text in _TextboxesText
				oldTexts[i] = theTextComponents[i].Text;

				//get the underlying text box and hope - this allows us to fire events - the user can't tell its there
				tbUtilityAdapters[i] = theTextComponents[i].GetTBU();
				// Text, key and mouse events come from the adapter, while focus and the context
				// menu come from the component itself.
				tbUtilityAdapters[i].TextChanged += new System.EventHandler(this.OnTextChanged);
				tbUtilityAdapters[i].KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
				tbUtilityAdapters[i].MouseReleased += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);

				//if no context menu is provided for the user to enter we create one
				if (theTextComponents[i].ContextMenu == null){
					// A menu is created when there is none, so OnPopup always has a Popup event to
					// hook.
					theTextComponents[i].ContextMenu = new System.Windows.Forms.ContextMenu();
				}
				theTextComponents[i].ContextMenu.Popup += new System.EventHandler(this.OnPopup);
			}	
				// Starting a check at once replaces the stored texts with "", so existing text is
				// underlined straight away.
				if (this.CheckAsYouType)
				{
                    FireSpellCheckStarted();
                    ForceCheckAll();
                }
		}
	   
			#endregion

		#region Public Properties

		#region Properties - Behavior
		/// <summary>
		/// Sets the suggestions method to use for the spell check e.g. phonetic
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("The suggestions algorithm to use.")]
		public SuggestionsMethodType SuggestionsMethod
		{
			get{ return this.suggestionsMethod; }
			set{ 
				this.suggestionsMethod = value;
                if (this.suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions)
					this.theSpellChecker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
				else
                    this.theSpellChecker.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);
			}
		}

		[CategoryAttribute("Behavior"),
		DescriptionAttribute("Whether to show the Add option in the context menu.")]
		public bool ShowAddMenuOption
		{
			get { return this.showAddMenuOption; }
			set{ this.showAddMenuOption = value;}
		}

		/// <summary>
		/// Can be null or a file path - this will cause the checker to create or use the user dictionary
		/// when necessary
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
		public String UserDictionaryFile
		{
			get{ return userDictionaryFile; }
			set{ 
				this.userDictionaryFile=value;

				// The user dictionary is replaced before the full check, because which words are
				// accepted may depend on it.
				if (this.userDictionaryFile != null && !this.userDictionaryFile.Equals("")){
					theSpellChecker.SetUserDictionary(this.userDictionaryFile);
				}else if (this.userDictionaryFile == null || this.userDictionaryFile.Equals("")){
					String file = null;
					theSpellChecker.SetUserDictionary(file);
				}
				this.ForceCheckAll();
			}
		}

		/// <summary>
		/// Whether or not the hyphenated words should be treated as separate words
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("Whether to treat hyphenated (-) words as separate words.")]
		public bool SeparateHyphenWords{
			get{ 
				return this.separateHyphenWords; 
			}
			set{ 
				this.separateHyphenWords = value;
				this.theSpellChecker.SetSeparateHyphenWords(this.separateHyphenWords); 
			}
		}

		/// <summary>
		/// Whether to check for compound words - set to true if it is german for example
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
		public bool CheckCompoundWords{
			get{
				return this.checkCompoundWords;
			}
			set{
				this.checkCompoundWords = value;				
				this.theSpellChecker.CheckCompoundWords = value;
			}
		}
		
		
		/// <summary>
		/// Whether to look for connected words in suggestions, e.g. myhouse -> my house
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
		public bool SuggestSplitWords{
			get{
				return this.suggestSplitWords;
			}
			set{
				 suggestSplitWords =value;
				this.theSpellChecker.SuggestSplitWords = value;
			}
		}

		/// <summary>
		/// The file path to the main dictionary file, used instead of the dictionary DLL when set
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
		public String DictFilePath{
			get{
				return dictFilePath;
			}
			set{
				dictFilePath = value;
				// An empty path is passed on as null.
				if (dictFilePath!=null && !dictFilePath.Equals(""))
					this.theSpellChecker.DictFilePath = dictFilePath;
				else if (dictFilePath==null || dictFilePath.Equals(""))
					this.theSpellChecker.DictFilePath = null;
			}
		}

		[CategoryAttribute("Advanced"),
		DescriptionAttribute("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
		public bool LookIntoHyphenatedText{
			get{ return this.lookIntoHyphenatedText; }
			set{
				this.lookIntoHyphenatedText = value;
				if (this.theSpellChecker!=null)
					this.theSpellChecker.LookIntoHyphenatedText = value;
			}
		}

		/// <summary>
		/// The type of language to process - so the language processor can select the right
		/// rules to apply.
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
		public LanguageType LanguageParser{
			get{ return this.languageParser; }
			set{ 
				this.languageParser = value; 
				this.theSpellChecker.LanguageParser=this.languageParser;
			}
		}	

		/// <summary>
		/// The language to show the GUI in
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("The language to show the UI in.")]
		public LanguageType GUILanguage{
			get{ return this.guiLanguage; }
			set{ this.guiLanguage = value; }
		}	

		/// <summary>
		/// True includes words from the User Dictionary in all suggestions
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
		public bool IncludeUserDictionaryInSuggestions{
			get{ return this.includeUserDictionaryInSuggestions; }
			set{ 
				this.includeUserDictionaryInSuggestions=value;
				this.theSpellChecker.SetIncludeUserDictionaryInSuggestions(this.includeUserDictionaryInSuggestions);

			}
		}

		/// <summary>
		/// True ignores words that look like WordWord or workWord etc.
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("Whether to ignore words with capital letters.")]
		public bool IgnoreCapitalizedWords{
			get{ return this.ignoreCapitalizedWords; }
			set{ 
				this.ignoreCapitalizedWords=value;
				this.theSpellChecker.SetIgnoreCapitalizedWords(this.ignoreCapitalizedWords);
			}
		}

		/// <summary>
		/// Sets the factor for words to consider for suggestions, lower values are faster
		/// but consider less words for suggestions (as does a higher quality parser)
		/// if this is &lt;=1 this method won't do anything
		/// </summary>
		[CategoryAttribute("Advanced"),
		DescriptionAttribute("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
		public int ConsiderationRange{
			get{ return this.considerationRange; }
			set{ 
				this.considerationRange=value;
				this.theSpellChecker.SetConsiderationRange(considerationRange);
			}
		}

		#endregion

        #region Properties - OnStartup

        /// <summary>
        /// If true, checking will begin as soon as a TextComponent is set on this object.  If false,
        /// checking will not begin until this property is changed to true.
        /// </summary>
        [CategoryAttribute("Behavior"),
		DescriptionAttribute("Whether to spell check words as the user types/modifies text. True turns spell checking on, false turns it off.")]
		public bool CheckAsYouType{
			get{ return this.checkAsYouType; }
			set
            { 
                // Only a change of value acts: turning on starts a full check, and turning off
                // removes all underlines.
                if (value == true && this.checkAsYouType == false)
                {
					this.checkAsYouType=value;
                    FireSpellCheckStarted();
                    ForceCheckAll();
                }
                else if (value == false && this.checkAsYouType == true)
                {
					this.checkAsYouType=value;
                    // Without a current component there are no adapters to clear.
                    if (this.theCurrentTextComponent != null)
                    {
                        FireSpellCheckFinished();
                        ClearAllHighlights();
                    }			
                }
            }
		}


		/// <summary>
		/// The TextComponent to check as the user types/modifies text.
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("The IAYTTextBox text box to check as the user types/modifies text.")] 
		public IAYTTextBox TextComponent  {
			get{ return this.theCurrentTextComponent; }
			set
			{
				if (value != null)
				{
					theCurrentTextComponent = value;
					// The list is made anew around this component in check().
					theTextComponents = null;
					check();
				}
				else theCurrentTextComponent = null;
			}
		}
		
		
		/// <summary>
		/// The TextComponents to check as the user types/modifies text. OnFocus, the TextComponent that corresponds to the
		/// focussed IAYTTextBox will be used to check the text.
		/// 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IAYTTextBox[] TextComponents {
			get{ return this.theTextComponents; }
			set
			{
				if (value != null)
				{
					theTextComponents = value;
					check();
				}
				else theTextComponents = null;
			}
		}
		#endregion

        #region Properties - Appearance
		[CategoryAttribute("Appearance"),
		DescriptionAttribute("The underline style to use with mis-spelt words."),
		RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		public UnderlineStyle UnderlineStyle 
		{
			get { return this.underlineStyle; }
			set
			{ 
				this.underlineStyle = value;
				// Existing underlines are removed before the check, so none remain in the previous
				// style.
				ClearAllHighlights();
				ForceCheckAll();
			}
		}

		[CategoryAttribute("Appearance"),
		DescriptionAttribute("The underline color to use with mis-spelt words."),
		RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		public System.Drawing.Color UnderlineColor 
		{
			get { return this.underlineColor; }
			set 
			{ 
				this.underlineColor = value;
				// Existing underlines are removed before the check, so none remain in the previous
				// colour.
				ClearAllHighlights();
				ForceCheckAll();
			}
		}
			#endregion
		#endregion		

		#region Public Methods - exposed for example if you want to tell the Text has just been edited
		#endregion 

		#region Extenders
		/// <summary>
		/// Shared by all instances: while true, scanChange does nothing in any of them.
		/// </summary>
		internal static bool lockScanText = false;
        #endregion
    }
    #endregion	//class def
}	//namespace
