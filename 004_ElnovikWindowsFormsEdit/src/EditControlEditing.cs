/*
 * Turns key and mouse input into caret moves through MoveCaret and into edits of the line list
 * editData.LineList. Each edit runs between BeginEdit and EndEdit. BeginEdit pushes a snapshot of
 * the lines and the caret onto the undo stack and clears redo. EndEdit marks the document
 * modified, raises ContentChanged, rechecks bracket matching, redraws and scrolls to the caret.
 * Undo and Redo swap whole snapshots between the two stacks. The File and Edit menus set up by
 * InitializeMenus enable their items on Popup from the current state and call the same methods.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Elnovik.Windows.Forms.Edit
{
	// Editing in the editor component: keys, mouse, undo and redo, the clipboard and the menus

	public partial class EditControl : UserControl
	{
		/// <summary>
		/// These fields are built by InitializeMenus; the File and Edit Popup handlers set their
		/// Enabled state each time a menu opens.
		/// </summary>
		private MenuItem editMenuItemNew;
		private MenuItem editMenuItemOpen;
		private MenuItem editMenuItemSave;
		private MenuItem editMenuItemSaveAs;
		private MenuItem editMenuItemClose;
		private MenuItem editMenuItemUndo;
		private MenuItem editMenuItemRedo;
		private MenuItem editMenuItemCut;
		private MenuItem editMenuItemCopy;
		private MenuItem editMenuItemPaste;
		private MenuItem editMenuItemSelectAll;
		// set while the left button drags a selection
		private bool bMouseSelecting = false;

		/// <summary>
		/// Raised after each edit while ContentChangedEventEnabled is on.
		/// </summary>
		public event EventHandler ContentChanged;

		protected virtual void OnContentChanged(EventArgs e)
		{
			if (ContentChanged != null)
				ContentChanged(this, e);
		}

		/// <summary>
		/// Item texts come from the control's own resources, and "-" entries are separators;
		/// editMenuItemFile and editMenuItemEdit are declared in the view part.
		/// </summary>
		private void InitializeMenus()
		{
			editMenuItemNew = new MenuItem(GetResourceString("MenuNew"), new EventHandler(editMenuItemNew_Click));
			editMenuItemOpen = new MenuItem(GetResourceString("MenuOpen"), new EventHandler(editMenuItemOpen_Click));
			editMenuItemSave = new MenuItem(GetResourceString("MenuSave"), new EventHandler(editMenuItemSave_Click));
			editMenuItemSaveAs = new MenuItem(GetResourceString("MenuSaveAs"), new EventHandler(editMenuItemSaveAs_Click));
			editMenuItemClose = new MenuItem(GetResourceString("MenuClose"), new EventHandler(editMenuItemClose_Click));
			editMenuItemFile = new MenuItem(GetResourceString("MenuFile"), new MenuItem[] {
				editMenuItemNew, editMenuItemOpen, editMenuItemSave, editMenuItemSaveAs, new MenuItem("-"), editMenuItemClose });
			editMenuItemFile.Popup += new EventHandler(editMenuItemFile_Popup);

			editMenuItemUndo = new MenuItem(GetResourceString("MenuUndo"), new EventHandler(editMenuItemUndo_Click));
			editMenuItemRedo = new MenuItem(GetResourceString("MenuRedo"), new EventHandler(editMenuItemRedo_Click));
			editMenuItemCut = new MenuItem(GetResourceString("MenuCut"), new EventHandler(editMenuItemCut_Click));
			editMenuItemCopy = new MenuItem(GetResourceString("MenuCopy"), new EventHandler(editMenuItemCopy_Click));
			editMenuItemPaste = new MenuItem(GetResourceString("MenuPaste"), new EventHandler(editMenuItemPaste_Click));
			editMenuItemSelectAll = new MenuItem(GetResourceString("MenuSelectAll"), new EventHandler(editMenuItemSelectAll_Click));
			editMenuItemEdit = new MenuItem(GetResourceString("MenuEdit"), new MenuItem[] {
				editMenuItemUndo, editMenuItemRedo, new MenuItem("-"), editMenuItemCut, editMenuItemCopy, editMenuItemPaste, new MenuItem("-"), editMenuItemSelectAll });
			editMenuItemEdit.Popup += new EventHandler(editMenuItemEdit_Popup);
		}

		#region Edits

		// Keeps the document as it is before an edit, for Undo; false when nothing may change.
		private bool BeginEdit()
		{
			if (!Updateable)
				return false;
			// An empty document has no line to edit, so one empty line is added first. This
			// happens before the snapshot, so undoing returns to that one-line document rather
			// than to an empty list.
			if (LineCount == 0)
				editData.LineList.Add(string.Empty);
			// The snapshot is taken before anything changes. Redo is cleared because after a new
			// edit the redo history no longer follows from the current text.
			editUndoRedo.UndoStack.Push(TakeSnapshot());
			editUndoRedo.RedoStack.Clear();
			return true;
		}

		// After an edit: the document is modified, and ContentChanged tells of it.
		private void EndEdit()
		{
			// EndEdit also runs after Undo and Redo, so those also mark the document modified and
			// raise ContentChanged.
			Modified = true;
			if (ContentChangedEventEnabled)
				OnContentChanged(new EventArgs());
			CheckBraceMatching();
			Redraw();
			ScrollToCaret();
		}

		private object[] TakeSnapshot()
		{
			// LineList.Clone makes a shallow copy. That is enough because lines are immutable
			// strings and every edit replaces or inserts list entries instead of changing a string
			// in place.
			return new object[] { editData.LineList.Clone(), CurrentLine, CurrentChar };
		}

		private void RestoreSnapshot(object[] snapshot)
		{
			// The cloned list itself becomes the document, so a snapshot is used once; Undo and
			// Redo pop it off its stack.
			editData.LineList = (ArrayList)snapshot[0];
			MoveCaret((int)snapshot[1], (int)snapshot[2], false);
		}

		// Removes the selected text; the caret goes where it began.
		private void DeleteSelectionText()
		{
			EditLocation first = editSelection.First;
			EditLocation last = editSelection.Last;
			string joined = GetString(first.L).Substring(0, first.C - 1) + GetString(last.L).Substring(last.C - 1);
			editData.LineList.RemoveRange(first.L - 1, last.L - first.L + 1);
			editData.LineList.Insert(first.L - 1, joined);
			MoveCaret(first.L, first.C, false);
		}

		// Inserts text at the caret, a line break splitting the line; the caret goes after it.
		private void InsertText(string text)
		{
			string[] parts = text.Replace("\r\n", "\n").Split('\n');
			string line = GetString(CurrentLine);
			// tail is the text after the caret, and it moves to the end of the last inserted line.
			// With the caret at char 3 of "abcd" and text "X\nY", the line becomes "abX" and a new
			// line "Y" follows. The tail "cd" turns that line into "Ycd", and the caret goes to
			// char 2 of it.
			string tail = line.Substring(CurrentChar - 1);
			editData.LineList[CurrentLine - 1] = line.Substring(0, CurrentChar - 1) + parts[0];
			for (int i = 1; i < parts.Length; i++)
				editData.LineList.Insert(CurrentLine - 1 + i, parts[i]);
			int lastLine = CurrentLine + parts.Length - 1;
			// lastChar is read before the tail is appended, so the caret ends right after the
			// inserted text and before the tail.
			int lastChar = GetLineLengthPlusOne(lastLine);
			editData.LineList[lastLine - 1] = GetString(lastLine) + tail;
			MoveCaret(lastLine, lastChar, false);
		}

		/// <summary>
		/// Types a character at the caret: it replaces the selection, or in overwrite mode the
		/// character under the caret (at a line's end it is added).
		/// </summary>
		private void TypeChar(char c)
		{
			// BeginEdit returns false when the document is not Updateable, and nothing is changed
			// then.
			if (!BeginEdit())
				return;
			// The overwritten char is removed inside the same snapshot as the insertion, so one
			// Undo brings it back.
			if (HasSelection)
				DeleteSelectionText();
			else if (!InsertMode && CurrentChar <= GetCharCount(CurrentLine))
				editData.LineList[CurrentLine - 1] = GetString(CurrentLine).Remove(CurrentChar - 1, 1);
			InsertText(c.ToString());
			EndEdit();
		}

		/// <summary>
		/// Splits the line at the caret; with Block indenting the new line starts with the
		/// indent of the line above. A control that is not multiline takes no line break.
		/// </summary>
		private void NewLine()
		{
			// Multiline is tested first so that a single-line control pushes no undo snapshot for
			// Enter.
			if (!Multiline || !BeginEdit())
				return;
			if (HasSelection)
				DeleteSelectionText();
			string line = GetString(CurrentLine);
			// The indent is the leading spaces and tabs of the line, taken after any selection is
			// deleted; "\t  foo" gives "\t  ". The whole indent is used even when the caret is
			// inside it.
			string indent = IndentType == EditIndentType.Block ? line.Substring(0, line.Length - line.TrimStart(' ', '\t').Length) : string.Empty;
			InsertText("\n" + indent);
			EndEdit();
		}

		/// <summary>
		/// Deletes the selection, or else the character before (back) or at the caret; at a
		/// line's start or end the lines are joined.
		/// </summary>
		private void DeleteChar(bool back)
		{
			EditLocation caret = new EditLocation(CurrentLine, CurrentChar);
			EditLocation other = caret;
			if (back && CurrentChar > 1)
				other = new EditLocation(CurrentLine, CurrentChar - 1);
			else if (back && CurrentLine > 1)
				other = new EditLocation(CurrentLine - 1, GetLineLengthPlusOne(CurrentLine - 1));
			else if (!back && CurrentChar <= GetCharCount(CurrentLine))
				other = new EditLocation(CurrentLine, CurrentChar + 1);
			else if (!back && CurrentLine < LineCount)
				other = new EditLocation(CurrentLine + 1, 1);
			// With no selection and nothing to delete, the method returns before BeginEdit, so no
			// empty undo step is pushed.
			if ((!HasSelection && Compare(caret, other) == 0) || !BeginEdit())
				return;
			if (!HasSelection)
			{
				// The one-char span becomes the selection so that DeleteSelectionText does the
				// work; First and Last put Begin and End in order. When a selection already
				// exists, other is ignored.
				editSelection.Begin = other;
				editSelection.End = caret;
			}
			DeleteSelectionText();
			EndEdit();
		}

		/// <summary>
		/// The current state goes onto the redo stack before the undo snapshot is restored, so Redo
		/// can return to it.
		/// </summary>
		private void Undo()
		{
			if (!CanUndo || !Updateable)
				return;
			editUndoRedo.RedoStack.Push(TakeSnapshot());
			RestoreSnapshot((object[])editUndoRedo.UndoStack.Pop());
			EndEdit();
		}

		private void Redo()
		{
			if (!CanRedo || !Updateable)
				return;
			// This mirrors Undo: the current state goes back onto the undo stack.
			editUndoRedo.UndoStack.Push(TakeSnapshot());
			RestoreSnapshot((object[])editUndoRedo.RedoStack.Pop());
			EndEdit();
		}

		private void Copy()
		{
			// Passing true to SetDataObject keeps the text on the clipboard after the application
			// exits.
			if (HasSelection)
				Clipboard.SetDataObject(SelectedText, true);
		}

		private void Cut()
		{
			if (!HasSelection || !Updateable)
				return;
			// Copy runs while the selection still exists, before DeleteSelectionText removes it.
			Copy();
			BeginEdit();
			DeleteSelectionText();
			EndEdit();
		}

		private void Paste()
		{
			if (!CanPaste)
				return;
			IDataObject data = Clipboard.GetDataObject();
			// Unicode text is preferred, and the plain text format is used when it is not present.
			string text = (string)(data.GetDataPresent(DataFormats.UnicodeText) ? data.GetData(DataFormats.UnicodeText) : data.GetData(DataFormats.Text));
			// a control that is not multiline takes the first line alone
			if (!Multiline)
				text = text.Replace("\r\n", "\n").Split('\n')[0];
			// One snapshot covers both the deletion of the selection and the insertion, so a
			// single Undo reverts the whole paste.
			BeginEdit();
			if (HasSelection)
				DeleteSelectionText();
			InsertText(text);
			EndEdit();
		}

		private void SelectAll()
		{
			if (LineCount == 0)
				return;
			// The first move drops the selection and anchors it at (1,1); the second extends it to
			// just after the last char of the last line.
			MoveCaret(1, 1, false);
			MoveCaret(LineCount, GetLineLengthPlusOne(LineCount), true);
		}

		#endregion

		#region Keys and mouse

		protected override bool IsInputKey(Keys keyData)
		{
			// Without this, these keys are used by the form to move focus or press default
			// buttons. Masking with KeyCode keeps Shift and Control combinations of them too.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Tab:
				case Keys.Enter:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			int line = CurrentLine;
			int ch = CurrentChar;
			switch (e.KeyCode)
			{
				case Keys.Left:
					if (ch > 1)
						MoveCaret(line, ch - 1, e.Shift);
					else if (line > 1)
						MoveCaret(line - 1, GetLineLengthPlusOne(line - 1), e.Shift);
					break;
				case Keys.Right:
					if (ch < GetLineLengthPlusOne(line))
						MoveCaret(line, ch + 1, e.Shift);
					else if (line < LineCount)
						MoveCaret(line + 1, 1, e.Shift);
					break;
				case Keys.Up:
					// Up and Down keep the display column rather than the char index, so the caret
					// stays at the same visual place across lines with tabs.
					MoveCaret(line - 1, GetCharFromColumn(line - 1, CurrentColumn), e.Shift);
					break;
				case Keys.Down:
					MoveCaret(line + 1, GetCharFromColumn(line + 1, CurrentColumn), e.Shift);
					break;
				case Keys.PageUp:
					MoveCaret(line - editActiveView.ViewportLineCount, GetCharFromColumn(line - editActiveView.ViewportLineCount, CurrentColumn), e.Shift);
					break;
				case Keys.PageDown:
					MoveCaret(line + editActiveView.ViewportLineCount, GetCharFromColumn(line + editActiveView.ViewportLineCount, CurrentColumn), e.Shift);
					break;
				case Keys.Home:
					// Control moves Home and End to the document's start or end. Shift, passed as
					// select, extends the selection in all of these moves.
					MoveCaret(e.Control ? 1 : line, 1, e.Shift);
					break;
				case Keys.End:
					MoveCaret(e.Control ? LineCount : line, e.Control ? GetLineLengthPlusOne(LineCount) : GetLineLengthPlusOne(line), e.Shift);
					break;
				case Keys.Insert:
					InsertMode = !InsertMode;
					break;
				case Keys.Back:
					DeleteChar(true);
					break;
				case Keys.Delete:
					DeleteChar(false);
					break;
				case Keys.Enter:
					NewLine();
					break;
				case Keys.Tab:
					TypeChar('\t');
					break;
				case Keys.Z:
				case Keys.Y:
				case Keys.C:
				case Keys.X:
				case Keys.V:
				case Keys.A:
					// Without Control these letters are left for OnKeyPress to type, and Handled
					// stays unset.
					if (!e.Control)
						return;
					if (e.KeyCode == Keys.Z)
						Undo();
					else if (e.KeyCode == Keys.Y)
						Redo();
					else if (e.KeyCode == Keys.C)
						Copy();
					else if (e.KeyCode == Keys.X)
						Cut();
					else if (e.KeyCode == Keys.V)
						Paste();
					else
						SelectAll();
					break;
				default:
					// Other keys return unhandled, so printable chars reach OnKeyPress.
					return;
			}
			// Plain caret moves do not run EndEdit, so the scroll to the caret is done here.
			e.Handled = true;
			ScrollToCaret();
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			// Control chars, such as Backspace, Enter, Tab and Ctrl+letter codes, are left out
			// because OnKeyDown handles those keys.
			if (!Char.IsControl(e.KeyChar))
			{
				TypeChar(e.KeyChar);
				e.Handled = true;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Any button takes the focus so the caret shows, but only the left button moves it.
			Focus();
			if (e.Button != MouseButtons.Left || LineCount == 0)
				return;
			EditLocation at = LocationFromPoint(e.X, e.Y);
			// The selection margin starts after the 1-pixel border and the user margin, with a
			// negative width counted as 0, as in LeftMargin. With UserMarginWidth 50, a click at x
			// 51 to 66 selects a line.
			int selectionMargin = 1 + Math.Max(0, UserMarginWidth);
			if (editSettings.SelectionMarginVisible && e.X >= selectionMargin && e.X < selectionMargin + SelectionMarginWidth)
			{
				// the whole line, its line break too
				MoveCaret(at.L, 1, false);
				// The selection runs to the start of the next line so that the line break is
				// included; the last line has no break, so it stops at that line's end.
				if (at.L < LineCount)
					MoveCaret(at.L + 1, 1, true);
				else
					MoveCaret(at.L, GetLineLengthPlusOne(at.L), true);
			}
			else
			{
				// Shift extends from the existing anchor. bMouseSelecting lets OnMouseMove drag
				// the selection until the button is released; margin clicks do not set it.
				MoveCaret(at.L, at.C, (Control.ModifierKeys & Keys.Shift) != 0);
				bMouseSelecting = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (bMouseSelecting && e.Button == MouseButtons.Left)
			{
				EditLocation at = LocationFromPoint(e.X, e.Y);
				MoveCaret(at.L, at.C, true);
				ScrollToCaret();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			bMouseSelecting = false;
		}

		// The caret location nearest a point of the text area.
		private EditLocation LocationFromPoint(int x, int y)
		{
			Rectangle text = TextArea;
			// row is the screen row under y; a point above the text gives row 0. With LineHeight
			// 15 and a text top of 1, y 47 gives row (47-1)/15 = 3.
			int row = Math.Max(0, (y - text.Top) / LineHeight);
			int columns = editActiveView.ViewportColumnCount;
			int line = ViewportFirstLine;
			// with word wrap, a line takes as many rows as it needs
			while (WordWrap && line < LineCount)
			{
				// With a first visible line of 2 rows, row 3 gives the next line at its row 1.
				int rows = GetRowCount(line);
				if (row < rows)
					break;
				row -= rows;
				line++;
			}
			// Without word wrap, each line is one row.
			if (!WordWrap)
				line += row;
			line = Math.Max(1, Math.Min(line, LineCount));
			// With word wrap, rowColumn is the first column of the wrapped row, capped at the
			// line's last row; with 40 columns, row 1 gives 41. Without wrap it is the first
			// column in view.
			int rowColumn = WordWrap ? 1 + Math.Min(row, Math.Max(0, (GetShownString(line).Length - 1) / columns)) * columns : ViewportFirstColumn;
			// x is rounded to whole columns, so a click past the middle of a char lands after it.
			// GetCharFromColumn maps a column inside a tab to the tab.
			int column = rowColumn + Math.Max(0, (int)Math.Round((x - text.Left) / CharWidth));
			return new EditLocation(line, GetCharFromColumn(line, column));
		}

		// Scrolls the viewport so that it shows the caret.
		private void ScrollToCaret()
		{
			int lines = editActiveView.ViewportLineCount;
			// The first line is changed only when the caret is out of view, which puts the caret
			// on the first or last visible line.
			if (CurrentLine < ViewportFirstLine)
				ViewportFirstLine = CurrentLine;
			else if (CurrentLine >= ViewportFirstLine + lines)
				ViewportFirstLine = CurrentLine - lines + 1;
			if (!WordWrap)
			{
				int columns = editActiveView.ViewportColumnCount;
				if (CurrentColumn < ViewportFirstColumn)
					ViewportFirstColumn = CurrentColumn;
				else if (CurrentColumn >= ViewportFirstColumn + columns)
					ViewportFirstColumn = CurrentColumn - columns + 1;
			}
			else
			{
				// wrapped lines take several rows: lines go out of view at the top until the
				// rows down to the caret's line fit
				int rows = 0;
				// The rows from the first visible line through the caret's line are summed, and
				// lines leave at the top while that sum exceeds the rows in view. With 10 rows in
				// view and lines of 4, 4 and 4 rows, the first line drops, leaving 8.
				for (int line = ViewportFirstLine; line <= CurrentLine; line++)
					rows += GetRowCount(line);
				int first = ViewportFirstLine;
				for (; rows > lines && first < CurrentLine; first++)
					rows -= GetRowCount(first);
				if (first != ViewportFirstLine)
					ViewportFirstLine = first;
			}
		}

		#endregion

		#region Menus

		private void editMenuItemFile_Popup(object sender, EventArgs e)
		{
			editMenuItemSave.Enabled = HasContent;
			editMenuItemSaveAs.Enabled = HasContent;
			editMenuItemClose.Enabled = HasContent;
		}

		private void editMenuItemEdit_Popup(object sender, EventArgs e)
		{
			// Undo, Redo and Cut need a changeable document; Copy needs only a selection.
			editMenuItemUndo.Enabled = Updateable && CanUndo;
			editMenuItemRedo.Enabled = Updateable && CanRedo;
			editMenuItemCut.Enabled = Updateable && HasSelection;
			editMenuItemCopy.Enabled = HasSelection;
			editMenuItemPaste.Enabled = CanPaste;
			editMenuItemSelectAll.Enabled = LineCount > 0;
		}

		private void editMenuItemNew_Click(object sender, EventArgs e)
		{
			// The Text setter splits "" into one empty line. An empty CurrentFile marks a document
			// with no file name, which Save sends on to Save As.
			Text = string.Empty;
			CurrentFile = string.Empty;
			Modified = false;
		}

		private void editMenuItemOpen_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				// The Text setter then clears the undo history and puts the caret at (1,1).
				Text = File.ReadAllText(dialog.FileName);
				CurrentFile = dialog.FileName;
				Modified = false;
			}
		}

		private void editMenuItemSave_Click(object sender, EventArgs e)
		{
			// A null CurrentFile, as left by Close, means there is no document, so nothing is
			// saved.
			if (CurrentFile == null)
				return;
			if (CurrentFile.Length == 0)
			{
				editMenuItemSaveAs_Click(sender, e);
				return;
			}
			// Text joins lines with CRLF, so the file is written with CRLF breaks whatever it used
			// when it was read.
			File.WriteAllText(CurrentFile, Text);
			Modified = false;
		}

		private void editMenuItemSaveAs_Click(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			// CurrentFile is tested first, so no dialog appears when there is no document.
			if (CurrentFile != null && dialog.ShowDialog() == DialogResult.OK)
			{
				CurrentFile = dialog.FileName;
				// the new name puts the line, column and char panels at 1: they show the caret again
				SetPanelTextInternal(1, GetResourceString("StatusLine") + " " + CurrentLine);
				SetPanelTextInternal(2, GetResourceString("StatusColumn") + " " + CurrentColumn);
				SetPanelTextInternal(3, GetResourceString("StatusChar") + " " + CurrentChar);
				File.WriteAllText(CurrentFile, Text);
				Modified = false;
			}
		}

		private void editMenuItemClose_Click(object sender, EventArgs e)
		{
			// A null Text leaves the line list empty, and a null CurrentFile makes Save and Save
			// As do nothing.
			Text = null;
			CurrentFile = null;
			Modified = false;
		}

		private void editMenuItemUndo_Click(object sender, EventArgs e)
		{
			Undo();
		}

		private void editMenuItemRedo_Click(object sender, EventArgs e)
		{
			Redo();
		}

		private void editMenuItemCut_Click(object sender, EventArgs e)
		{
			Cut();
		}

		private void editMenuItemCopy_Click(object sender, EventArgs e)
		{
			Copy();
		}

		private void editMenuItemPaste_Click(object sender, EventArgs e)
		{
			Paste();
		}

		private void editMenuItemSelectAll_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		#endregion
	}
}
