/*
 * Exposes the editor's state as properties, most of which forward to shared objects. editSettings
 * holds display and language options, editData holds the line list, and editActiveView holds the
 * viewport, with editSelection and editUndoRedo alongside. Viewport properties fall back to fixed
 * values when no active view exists. Setters for caret position, modification state and file name
 * update status-bar panels through SetPanelTextInternal and raise change events, and several
 * visual settings call Redraw or UpdateAll after storing the value. Lines and chars are 1-based
 * and carried in EditLocation values, and OutliningEnabled and WordWrap switch each other off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

namespace Elnovik.Windows.Forms.Edit
{
	// Essential members of editor component

	public partial class EditControl : UserControl
	{
		// Settings' Views

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The File menu item.")]
		public MenuItem FileMenu
		{
			// DebuggerStepThrough applies to the getter alone, so the debugger steps over these
			// one-line reads; the same attribute recurs on most simple getters below.
			[DebuggerStepThrough]
			get
			{
				return editMenuItemFile;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The Edit menu item.")]
		public MenuItem EditMenu
		{
			[DebuggerStepThrough]
			get
			{
				return editMenuItemEdit;
			}
		}

		[DefaultValue(1)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The starting line of the current viewport.")]
		public int ViewportFirstLine
		{
			[DebuggerStepThrough]
			get
			{
				if (editActiveView != null)
					return editActiveView.ViewportFirstLine;
				return 1;
			}
			set
			{
				if (editActiveView != null)
					editActiveView.ViewportFirstLine = value;
			}
		}
		/// <summary>
		/// With no active view this and the two viewport counts below report -1, while the first
		/// line and first column report 1, so callers should test for -1 before using these as a
		/// range end.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The ending line of the current viewport.")]
		public int ViewportLastLine
		{
			[DebuggerStepThrough]
			get
			{
				if (editActiveView != null)
					return editActiveView.ViewportLastLine;
				return -1;
			}
		}

		[DefaultValue(1)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The starting column of the current viewport.")]
		public int ViewportFirstColumn
		{
			[DebuggerStepThrough]
			get
			{
				if (editActiveView != null)
					return editActiveView.ViewportFirstColumn;
				return 1;
			}
			set
			{
				if (editActiveView != null)
					editActiveView.ViewportFirstColumn = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The total number of lines in the current viewport.")]
		public int ViewportLineCount
		{
			[DebuggerStepThrough]
			get
			{
				if (editActiveView != null)
					return editActiveView.ViewportLineCount;
				return -1;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The total number of columns in the current viewport.")]
		public int ViewportColumnCount
		{
			[DebuggerStepThrough]
			get
			{
				if (editActiveView != null)
					return editActiveView.ViewportColumnCount;
				return -1;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The total number of lines in the edit control.")]
		public int LineCount
		{
			[DebuggerStepThrough]
			get
			{
				// Counts every entry in editData.LineList, whatever outlining may hide;
				// VisibleLineCount is the figure to use for what is shown.
				return editData.LineList.Count;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The total number of visible lines in the edit control.")]
		public int VisibleLineCount
		{
			[DebuggerStepThrough]
			get
			{
				// With outlining off nothing can be collapsed, so the full line count stands in
				// for editData's visible count.
				if (OutliningEnabled)
					return editData.VisibleLineCount;
				return editData.LineList.Count;
			}
		}

		/// <summary>
		/// Returns the stored field as is, whereas LastLineChar rewrites its field on every read.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The first valid location of the document.")]
		public EditLocation FirstLineChar
		{
			[DebuggerStepThrough]
			get
			{
				return editFirstLineChar;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The last valid location of the document.")]
		public EditLocation LastLineChar
		{
			[DebuggerStepThrough]
			get
			{
				// An empty document still has one valid position, 1:1, so callers always get a
				// usable location. Otherwise the char comes from GetLineLengthPlusOne for the last
				// line, the slot after its final character.
				if (LineCount == 0)
				{
					editLastLineChar.L = 1;
					editLastLineChar.C = 1;
				}
				else
				{
					editLastLineChar.L = LineCount;
					editLastLineChar.C = GetLineLengthPlusOne(LineCount);
				}

				// editLastLineChar is overwritten on each read, so the result always reflects the
				// current line count rather than an earlier cached value.
				return editLastLineChar;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether there is any text selected.")]
		public bool HasSelection
		{
			[DebuggerStepThrough]
			get
			{
				return editSelection.HasSelection;
			}
		}

		// Position Properties
		[Browsable(false)]
		[DefaultValue(1)]
		[Category("Essential Edit")]
		[Description("The value of the current line number.")]
		public int CurrentLine
		{
			get
			{
				return editCurrentLineChar.L;
			}
			set
			{
				// All follow-up work runs only on a real change. When InsertMode is false the
				// caret is resized for the new position, brace matching is rechecked if enabled,
				// then the line panel and CurrentLineChanged follow.
				if (editCurrentLineChar.L != value)
				{
					editCurrentLineChar.L = value;
					if (!InsertMode)
					{
						UpdateCaretSize();
					}
					if (BraceMatchingEnabled)
					{
						CheckBraceMatching();
					}
					SetPanelTextInternal(1/*STATUS_LINE*/, "Ln " + value);
					OnCurrentLineChanged(new EventArgs());
				}
			}
		}
		[Browsable(false)]
		[DefaultValue(1)]
		[Category("Essential Edit")]
		[Description("The value of the current char number.")]
		public int CurrentChar
		{
			get
			{
				return editCurrentLineChar.C;
			}
			set
			{
				if (editCurrentLineChar.C != value)
				{
					editCurrentLineChar.C = value;
					// Panel 3 is updated only for positive values, so assigning 0 or a negative
					// char leaves the previous text in place.
					if (value > 0)
					{
						SetPanelTextInternal(3, "Ch " + value);
					}

					if (!InsertMode)
					{
						UpdateCaretSize();
					}
					if (BraceMatchingEnabled)
					{
						CheckBraceMatching();
					}

					OnCurrentCharChanged(new EventArgs());
				}
				// The column panel is refreshed on every set, even when the char is unchanged,
				// because GetColumnFromChar depends on CurrentLine too, which may have just
				// changed. It is skipped while no file is open.
				if (HasContent)
				{
					SetPanelTextInternal(2, this.GetResourceString("StatusColumn") + " " + GetColumnFromChar(CurrentLine, value));
				}
			}
		}
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The current location of the caret.")]
		public EditLocation CurrentLineChar
		{
			get
			{
				return editCurrentLineChar;
			}
			set
			{
				// Line is assigned before char so that the column text computed in CurrentChar's
				// setter uses the new line. Each part raises its own change event, so one move can
				// raise both CurrentLineChanged and CurrentCharChanged.
				CurrentLine = value.L;
				CurrentChar = value.C;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The selected text.")]
		public string SelectedText
		{
			get
			{
				// Checked first so an empty document yields an empty string rather than reading a
				// line that does not exist.
				if (LineCount == 0)
					return string.Empty;
				// With no selection the whole current line is returned, so selection-based callers
				// act on that line instead.
				if (!HasSelection)
					return GetWholeString(CurrentLine);
				return GetString(editSelection);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The length of the selected text.")]
		public int SelectionLength
		{
			get
			{
				// Builds the full selected text on each read just to measure it, so the cost grows
				// with the selection, or with the current line when nothing is selected.
				return SelectedText.Length;
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether to show selection when focus is lost.")]
		public bool HideSelection
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.HideSelection;
			}
			set
			{
				editSettings.HideSelection = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether there is any single-line tag presented.")]
		public bool HasSingleLineTag
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.HasSingleLineTag;
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether there is any multiline tag presented.")]
		public bool HasMultiLineTag
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.HasMultiLineTag;
			}
		}

		// File Type Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The description of the file type.")]
		public string FileDescription
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.FileDescription;
			}
		}
		[Browsable(false)]
		[DefaultValue("")]
		[Category("Essential Edit")]
		[Description("The extension of the file type.")]
		public string FileExtension
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.FileExtension;
			}
			set
			{
				editSettings.FileExtension = value;
			}
		}
		[Browsable(false)]
		[DefaultValue("")]
		[Category("Essential Edit")]
		[Description("The extension of the file type (obselete, please use FileExtension instead)")]
		public string FileSuffix
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.FileExtension;
			}
			set
			{
				editSettings.FileExtension = value;
			}
		}

		// Syntax Coloring
		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether syntax coloring is enabled.")]
		public bool SyntaxColoringEnabled
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.SyntaxColoringEnabled;
			}
			set
			{
				// Comparing first means Redraw and the change event happen only when the flag
				// actually flips.
				if (editSettings.SyntaxColoringEnabled != value)
				{
					editSettings.SyntaxColoringEnabled = value;

					Redraw();

					OnSyntaxColoringEnabledChanged(new EventArgs());
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether outlining is enabled.")]
		public bool OutliningEnabled
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.OutliningEnabled;
			}
			set
			{
				if (editSettings.OutliningEnabled != value)
				{
					editSettings.OutliningEnabled = value;
					// Turning outlining off hides the selection margin, which holds the outlining
					// toggles, and clears automatic outlining along with it.
					if (!editSettings.OutliningEnabled)
					{
						editSettings.SelectionMarginVisible = false; // remove all toggles
						editSettings.AutomaticOutliningEnabled = false;
					}
					else
					{
						// Turning outlining on shows the margin so its toggles are reachable.
						editSettings.SelectionMarginVisible = true;

						// outline does NOT work with word wrap on,
						// so turn it off
						WordWrap = false;
					}

					// force user margin to redraw, position update
					UpdateAll();
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether automatic outlining is enabled.")]
		public bool AutomaticOutliningEnabled
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.AutomaticOutliningEnabled;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DefaultValue("")]
		[Category("Essential Edit")]
		[Description("The tag that starts line comments.")]
		public string LineComment
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.LineComment;
			}
			set
			{
				editSettings.LineComment = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether the current file has been modified.")]
		public bool Modified
		{
			[DebuggerStepThrough]
			get
			{
				return bModified;
			}
			set
			{
				// ModifiedChanged fires only on a transition between clean and modified.
				if (bModified != value)
				{
					bModified = value;

					OnModifiedChanged(new EventArgs());
				}
				// FileModified and TextChanged fire on every assignment of true, even when the
				// flag was already set, so each edit that sets it notifies listeners again.
				if (bModified)
				{
					OnFileModified(new EventArgs());
					OnTextChanged(new EventArgs());
				}
			}
		}

		[Category("Essential Edit")]
		[Browsable(false)]
		[DefaultValue((string)null)]
		[Description("The name of the currently opened file.")]
		public string CurrentFile
		{
			get
			{
				return editCurrentFile;
			}
			set
			{
				// The old name is captured before assignment so the content-state test below can
				// compare before and after.
				string strOldName = editCurrentFile;
				if (editCurrentFile != value)
				{
					editCurrentFile = value;

					// The name is stored either way; FileNameVisible only decides whether panel 0
					// shows it or is blanked.
					if (FileNameVisible)
						SetPanelTextInternal(0 /*STATUS_FILE*/, value);
					else
						SetPanelTextInternal(0 /*STATUS_FILE*/, string.Empty);


					// A null file means no content, so the panels show bare labels. Any other name
					// resets them to position 1, as for a freshly opened file.
					if (value == null)
					{
						SetPanelTextInternal(1, GetResourceString("StatusLine"));
						SetPanelTextInternal(2, GetResourceString("StatusColumn"));
						SetPanelTextInternal(3, GetResourceString("StatusChar"));
					}
					else
					{
						SetPanelTextInternal(1, GetResourceString("StatusLine") + " 1");
						SetPanelTextInternal(2, GetResourceString("StatusColumn") + " 1");
						SetPanelTextInternal(3, GetResourceString("StatusChar") + " 1");
					}

					OnFileNameChanged(new EventArgs());
				}

				// Fires when the name moves from null or empty to a different value, or to null or
				// empty from a different value. For example, null to "a.txt" fires, "a.txt" to
				// "b.txt" does not, and "" to null fires because the values differ. Since
				// HasContent tests only for null, switching between a name and "" also fires while
				// HasContent stays true.
				if ((strOldName == null || strOldName == string.Empty) && editCurrentFile != strOldName ||
					(editCurrentFile == null || editCurrentFile == string.Empty) && editCurrentFile != strOldName)
				{
					OnHasContentChanged(new EventArgs());
					OnHasWorkingFileChanged(new EventArgs());
					OnUpdateableChanged(new EventArgs());
				}
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether there is any text content in the edit control.")]
		public bool HasContent
		{
			[DebuggerStepThrough]
			get
			{
				// Only null means no content; an empty-string file name still counts as an open
				// file.
				return CurrentFile != null;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether a working file is present (obselete, please use HasContent instead).")]
		public bool HasWorkingFile
		{
			[DebuggerStepThrough]
			get
			{
				return HasContent;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether the text content in the edit control is updateable.")]
		public bool Updateable
		{
			[DebuggerStepThrough]
			get
			{
				// Needs both an open file and an editable control; CanPaste and the related change
				// events depend on this.
				return HasContent && !ReadOnly;
			}
		}

		[Browsable(false)]
		[DefaultValue(50)]
		[Category("Essential Edit")]
		[Description("The width of the user margin.")]
		public int UserMarginWidth
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.UserMarginWidth;
			}
			set
			{
				editSettings.UserMarginWidth = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(typeof(System.Drawing.Color), "Black")]
		[Category("Essential Edit")]
		[Description("The foreground color of the user margin.")]
		public System.Drawing.Color UserMarginForeColor
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.UserMarginForeColor;
			}
			set
			{
				editSettings.UserMarginForeColor = value;
			}
		}
		[Browsable(false)]
		[DefaultValue(typeof(System.Drawing.Color), "White")]
		[Category("Essential Edit")]
		[Description("The background color of the user margin.")]
		public System.Drawing.Color UserMarginBackColor
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.UserMarginBackColor;
			}
			set
			{
				editSettings.UserMarginBackColor = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("The inserting mode.")]
		public bool InsertMode
		{
			[DebuggerStepThrough]
			get
			{
				return bInsertMode;
			}
			set
			{
				// The caret is resized on a mode change. The CurrentLine and CurrentChar setters
				// resize it only when insert mode is off.
				if (bInsertMode != value)
				{
					bInsertMode = value;
					UpdateCaretSize();

					OnInsertModeChanged(new EventArgs());
				}
			}
		}
		[Browsable(false)]
		[DefaultValue(1)]
		[Category("Essential Edit")]
		[Description("The current column.")]
		public int CurrentColumn
		{
			get
			{
				// The column is derived from the char on the current line, so its value changes
				// with CurrentLine even if CurrentChar does not.
				return GetColumnFromChar(CurrentLine, CurrentChar);
			}
			set
			{
				// Setting a column converts it back to a char and goes through CurrentChar, so the
				// char's panel updates, brace check and change event all run.
				CurrentChar = GetCharFromColumn(CurrentLine, value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether Paste can be processed.")]
		public bool CanPaste
		{
			get
			{
				// Checked first so the clipboard is never queried while the control is read-only
				// or has no file.
				if (!Updateable)
					return false;

				// Windows Forms clipboard access requires the calling thread to be in a
				// single-threaded apartment; it throws otherwise.
				IDataObject obj = Clipboard.GetDataObject();
				// Both the ANSI and Unicode text formats are accepted as pasteable content. An empty
				// clipboard gives no data object under Mono.
				if (obj != null && (obj.GetDataPresent(DataFormats.Text) || obj.GetDataPresent(DataFormats.UnicodeText)))
				{
					return true;
				}

				return false;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether there is any undoable action.")]
		public bool CanUndo
		{
			[DebuggerStepThrough]
			get
			{
				return editUndoRedo.CanUndo;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether there is any redoable action.")]
		public bool CanRedo
		{
			[DebuggerStepThrough]
			get
			{
				return editUndoRedo.CanRedo;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The maximum number of characters among lines.")]
		public int MaxCharCount
		{
			get
			{
				// Scans every line on each read, so the cost is linear in the line count. An empty
				// document gives 0, because the loop runs from 1 to LineCount inclusive.
				int nMax = 0;
				for (int i = 1; i <= LineCount; i++)
				{
					nMax = Math.Max(nMax, GetCharCount(i));
				}
				return nMax;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The array of line strings.")]
		public string[] Lines
		{
			get
			{
				string[] rgLines = new string[LineCount];
				for (int i = 1; i <= LineCount; i++)
				{
					rgLines[i - 1] = GetString(i);
				}
				return rgLines;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("A value indicating whether to adjust the control size with font size.")]
		public bool AutoSize
		{
			[DebuggerStepThrough]
			get
			{
				// Fixed at false with no setter, so through this property the control never sizes
				// itself to its font.
				return false;
			}
		}

		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether multiline is enabled.")]
		public bool Multiline
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.Multiline;
			}
			set
			{
				if (editSettings.Multiline != value)
				{
					editSettings.Multiline = value;
				}
			}
		}
		#region "IntelliPrompt Properties"
		/// <summary>
		/// These IntelliPrompt setters only store the value after comparing. Nothing is redrawn and
		/// no event is raised here.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether the ContextChoice feature is enabled.")]
		public bool ContextChoiceEnabled
		{
			get
			{
				return editSettings.ContextChoiceEnabled;
			}
			set
			{
				if (editSettings.ContextChoiceEnabled != value)
				{
					editSettings.ContextChoiceEnabled = value;
				}
			}
		}
		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether the ContextPrompt feature is enabled.")]
		public bool ContextPromptEnabled
		{
			get
			{
				return editSettings.ContextPromptEnabled;
			}
			set
			{
				if (editSettings.ContextPromptEnabled != value)
				{
					editSettings.ContextPromptEnabled = value;
				}
			}
		}
		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether the ContextTooltip feature is enabled.")]
		public bool ContextTooltipEnabled
		{
			get
			{
				return editSettings.ContextTooltipEnabled;
			}
			set
			{
				if (editSettings.ContextTooltipEnabled != value)
				{
					editSettings.ContextTooltipEnabled = value;
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether the ContextChanged event is enabled.")]
		public bool ContentChangedEventEnabled
		{
			get
			{
				return editSettings.ContentChangedEventEnabled;
			}
			set
			{
				if (editSettings.ContentChangedEventEnabled != value)
				{
					editSettings.ContentChangedEventEnabled = value;
				}
			}
		}

		#endregion

		// other properties
		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether virtual space is enabled.")]
		public bool VirtualSpace
		{
			[DebuggerStepThrough]
			get
			{
				// The settings keep this flag as text, and only the exact string "1" counts as on.
				// WordWrap is stored the same way.
				return editSettings.VirtualSpace == "1";
			}
			set
			{
				// since we disabled virtual space, ignore this call
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether word wrap is enabled.")]
		public bool WordWrap
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.WordWrap == "1";
			}
			// WordWrap and OutliningEnabled call each other, but each only switches the other off.
			// OutliningEnabled returns early when its value is unchanged, so the pair cannot
			// recurse endlessly.
			set
			{
				// Wrapping and the horizontal scrollbar exclude each other: turning wrap on hides
				// the scrollbar, and turning it off shows it again.
				editSettings.WordWrap = value ? "1" : "0";
				HScrollBarVisible = !value;

				if (value)
				{
					// outline does NOT work with word wrap on,
					// so turn it off
					OutliningEnabled = false;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Essential Edit")]
		[Description("The line height in pixels.")]
		public int LineHeight
		{
			[DebuggerStepThrough]
			get
			{
				// Row height in pixels is the font height plus the extra spacing. For example, a
				// 15 px font with LineSpace 1 gives 16 px rows.
				return Font.Height + editLineSpace;
			}
		}

		[Browsable(false)]
		[DefaultValue(1)]
		[Category("Essential Edit")]
		[Description("The space between lines in pixels.")]
		public int LineSpace
		{
			[DebuggerStepThrough]
			get
			{
				return editLineSpace;
			}
			set
			{
				editLineSpace = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether to draw the grid lines or not.")]
		public bool GridLinesVisible
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.GridLinesVisible;
			}
			set
			{
				if (editSettings.GridLinesVisible != value)
				{
					editSettings.GridLinesVisible = value;
					Redraw();
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether to draw the right margin line or not.")]
		public bool RightMarginLineVisible
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.RightMarginLineVisible;
			}
			set
			{
				if (editSettings.RightMarginLineVisible != value)
				{
					editSettings.RightMarginLineVisible = value;
					Redraw();
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(4)]
		[Category("Essential Edit")]
		[Description("The number of spaces for a tab character.")]
		public int TabSize
		{
			[DebuggerStepThrough]
			get
			{
				// The setting is kept as text and parsed on every read, so a stored value that is
				// not a valid integer makes this getter throw.
				return int.Parse(editSettings.TabSize);
			}
			set
			{
				editSettings.TabSize = value.ToString();
			}
		}

		[Browsable(false)]
		[DefaultValue(4)]
		[Category("Essential Edit")]
		[Description("The number of spaces for indenting.")]
		public int IndentSize
		{
			[DebuggerStepThrough]
			get
			{
				// Parsed from text on every read like TabSize, with the same failure when the
				// stored text is not numeric.
				return int.Parse(editSettings.IndentSize);
			}
			set
			{
				editSettings.IndentSize = value.ToString();
			}
		}

		[Browsable(false)]
		[DefaultValue(EditIndentType.Block)]
		[Category("Essential Edit")]
		[Description("The type of the indenting.")]
		public EditIndentType IndentType
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.IndentType;
			}
			set
			{
				editSettings.IndentType = value;
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether to display white spaces or not.")]
		public bool WhiteSpaceVisible
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.WhiteSpaceVisible;
			}
			set
			{
				if (editSettings.WhiteSpaceVisible != value)
				{
					editSettings.WhiteSpaceVisible = value;
					Redraw();
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(2)]
		[Category("Essential Edit")]
		[Description("The width of the caret.")]
		public int CaretWidth
		{
			[DebuggerStepThrough]
			get
			{
				return editCaretWidth;
			}
			set
			{
				// The caret is resized only on a real change of width.
				if (editCaretWidth != value)
				{
					editCaretWidth = value;
					UpdateCaretSize();
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(typeof(Color), "Gray")]
		[Category("Essential Edit")]
		[Description("The color of the border line.")]
		public Color BorderColor
		{
			[DebuggerStepThrough]
			get
			{
				return editSettings.BorderColor;
			}
			set
			{
				// Unlike the other visual settings here, this stores and redraws without first
				// comparing, so assigning the same color still repaints.
				editSettings.BorderColor = value;
				Redraw();
			}
		}
	}
}
