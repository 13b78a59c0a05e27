// Tests of EditControl (004) on a form; keys and mouse are given through the control's own
// input handlers.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Elnovik.Windows.Forms.Edit;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests EditControl docked in a 500x300 form, which each test gets fresh and disposes
	/// afterwards. The helpers pass the names of the control's handlers and members to Ui.Call:
	/// OnKeyDown, OnKeyPress, the mouse handlers, the text area, the character width and the column
	/// mapping. This lets tests feed keys and clicks without a real keyboard or mouse. Tests read
	/// the status-bar panels and compare screenshots. Lines, characters and columns are all
	/// 1-based, and a tab reaches the next tab stop, every 4 columns by default.
	/// </summary>
	public class EditControlTests : IDisposable
	{
		Form form = new Form();
		EditControl edit = new EditControl();

		public EditControlTests()
		{
			form.ClientSize = new Size(500, 300);
			edit.Dock = DockStyle.Fill;
			form.Controls.Add(edit);
			// Showing the form before each test gives the control its handle and its size, which
			// PointOf and Shot rely on.
			form.Show();
			Ui.Pump();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		string Panels()
		{
			string s = "";
			foreach (StatusBarPanel panel in Ui.Get<StatusBar>(edit, "editStatusBar").Panels)
				s += panel.Text + "|";
			return s;
		}

		void Key(Keys key)
		{
			// Modifiers are combined into the key, as in Keys.Control | Keys.End.
			Ui.Call(edit, "OnKeyDown", new KeyEventArgs(key));
		}

		void Type(string text)
		{
			// One OnKeyPress per character, so "YZW" is three presses.
			foreach (char c in text)
				Ui.Call(edit, "OnKeyPress", new KeyPressEventArgs(c));
		}

		/// <summary>
		/// Maps a line and character to a client point inside that character's cell.
		/// GetColumnFromChar gives the column, and (column - 1) times CharWidth is the offset from
		/// the text area's left edge. The line's distance from ViewportFirstLine times LineHeight
		/// is the offset from its top. The +1 and +2 keep the point off the cell's edge. For
		/// example, column 5 with width 7.0 gives Left + 28 + 1.
		/// </summary>
		Point PointOf(int line, int ch)
		{
			Rectangle text = (Rectangle)Ui.Call(edit, "get_TextArea");
			float charWidth = (float)Ui.Call(edit, "get_CharWidth");
			int column = (int)Ui.Call(edit, "GetColumnFromChar", line, ch);
			return new Point(text.Left + (int)((column - 1) * charWidth) + 1, text.Top + (line - edit.ViewportFirstLine) * edit.LineHeight + 2);
		}

		void Mouse(string handler, int line, int ch)
		{
			Point p = PointOf(line, ch);
			// Always the left button with a single click.
			Ui.Call(edit, handler, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
		}

		Bitmap Shot()
		{
			// Captures the whole control, borders and scroll bars included.
			Bitmap bitmap = new Bitmap(edit.Width, edit.Height);
			edit.DrawToBitmap(bitmap, new Rectangle(0, 0, edit.Width, edit.Height));
			return bitmap;
		}

		static bool Same(Bitmap a, Bitmap b)
		{
			// Sizes are taken from a, so b must be at least as large or GetPixel throws; here both
			// shots come from the same control at the same size.
			for (int x = 0; x < a.Width; x++)
				for (int y = 0; y < a.Height; y++)
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
						return false;
			return true;
		}

		[Fact]
		public void DocumentIsReported()
		{
			Assert.Equal(0, edit.LineCount);
			Assert.Equal("1,1", edit.LastLineChar.L + "," + edit.LastLineChar.C);
			Assert.Equal("", edit.SelectedText);
			Assert.Equal(0, edit.MaxCharCount);

			// Both "\n" and "\r\n" split lines, and Text gives every break back as "\r\n".
			// MaxCharCount is 7, the length of "three33", and the last position is just past it at
			// char 8.
			edit.Text = "one\n\ttwo\r\nthree33";
			Assert.Equal(3, edit.LineCount);
			Assert.Equal(3, edit.VisibleLineCount);
			Assert.Equal(new string[] { "one", "\ttwo", "three33" }, edit.Lines);
			Assert.Equal(7, edit.MaxCharCount);
			Assert.Equal("3,8", edit.LastLineChar.L + "," + edit.LastLineChar.C);
			Assert.Equal("one\r\n\ttwo\r\nthree33", edit.Text);
			// The first line with its break is reported as selected text, 5 characters long, while
			// HasSelection stays false.
			Assert.Equal("one\r\n", edit.SelectedText);
			Assert.Equal(5, edit.SelectionLength);
			Assert.False(edit.HasSelection);
		}

		[Fact]
		public void CaretMovesFillsThePanelsAndRaisesEvents()
		{
			// A file name is set first so there is a document whose name fills the first panel.
			edit.CurrentFile = "a.txt";
			edit.Text = "one\n\ttwo";
			int lineEvents = 0, charEvents = 0;
			edit.CurrentLineChanged += delegate { lineEvents++; };
			edit.CurrentCharChanged += delegate { charEvents++; };
			// In "\ttwo" the tab spans columns 1-4, "t" is at column 5, and char 3 ("w") is at
			// column 6. Each event fires once for the single move.
			edit.CurrentLineChar = new EditLocation(2, 3);
			Assert.Equal("a.txt|Ln 2|Col 6|Ch 3|", Panels());
			Assert.Equal(6, edit.CurrentColumn);
			Assert.Equal(1, lineEvents);
			Assert.Equal(1, charEvents);
			// Column 3 falls inside the tab, so the caret lands on char 1, the tab itself.
			edit.CurrentColumn = 3;
			Assert.Equal(1, edit.CurrentChar);
			Assert.Equal("a.txt|Ln 2|Col 1|Ch 1|", Panels());
		}

		[Fact]
		public void ColumnsAndCharsWithTabs()
		{
			edit.Text = "\ta\tb\nab\tc";
			edit.CurrentLine = 1;
			// In "\ta\tb" the tabs end at stops 5 and 9, giving the chars columns 1, 5, 6 and 9.
			// The end of the line, char 5, is at column 10.
			int[] columns = { 1, 5, 6, 9, 10, 11 };
			for (int ch = 1; ch <= 6; ch++)
			{
				edit.CurrentChar = ch;
				Assert.Equal(columns[ch - 1], edit.CurrentColumn);
			}
			edit.CurrentColumn = 3;
			Assert.Equal(1, edit.CurrentChar);
			// Column 7 lies inside the second tab (columns 6-8), which gives char 3. Column 40 is
			// past the end and stops at char 5.
			edit.CurrentColumn = 7;
			Assert.Equal(3, edit.CurrentChar);
			edit.CurrentColumn = 40;
			Assert.Equal(5, edit.CurrentChar);
			edit.CurrentLine = 2;
			edit.CurrentChar = 4;
			Assert.Equal(5, edit.CurrentColumn);
			// In "ab\tc" the tab starts at column 3. At size 4 it reaches column 5; at size 8 it
			// reaches column 9.
			edit.TabSize = 8;
			Assert.Equal(9, edit.CurrentColumn);
		}

		[Fact]
		public void FileStateEventsCrossOnlyBetweenNoNameAndAName()
		{
			// Renaming from a.txt to b.txt fires FileNameChanged each time, but HasContentChanged
			// and UpdateableChanged fire only on the first name. A null name clears the document
			// and panels, while an empty name is an unnamed document that still has content.
			int content = 0, names = 0, updateable = 0, modified = 0, fileModified = 0, textChanged = 0;
			edit.HasContentChanged += delegate { content++; };
			edit.FileNameChanged += delegate { names++; };
			edit.UpdateableChanged += delegate { updateable++; };
			edit.ModifiedChanged += delegate { modified++; };
			edit.FileModified += delegate { fileModified++; };
			edit.TextChanged += delegate { textChanged++; };
			Assert.False(edit.HasContent);
			edit.CurrentFile = "a.txt";
			Assert.True(edit.HasContent && edit.HasWorkingFile && edit.Updateable);
			Assert.Equal("a.txt|Ln 1|Col 1|Ch 1|", Panels());
			edit.CurrentFile = "b.txt";
			Assert.Equal("1,2,1", content + "," + names + "," + updateable);
			edit.ReadOnly = true;
			Assert.False(edit.Updateable);
			Assert.Equal(2, updateable);
			edit.CurrentFile = null;
			Assert.Equal("2,3", content + "," + names);
			Assert.Equal("|Ln|Col|Ch|", Panels());
			edit.CurrentFile = "";
			Assert.Equal(3, content);
			Assert.True(edit.HasContent);

			// Setting Modified to true twice counts once, so true then false fires each of the
			// three events twice.
			edit.Modified = true;
			edit.Modified = true;
			edit.Modified = false;
			Assert.Equal("2,2,2", modified + "," + fileModified + "," + textChanged);
		}

		[Fact]
		public void SettingsTurnEachOtherOffAndRedraw()
		{
			edit.Text = "code; // note\n\tx  y";
			// Outlining and word wrap exclude each other. Word wrap also hides the horizontal bar
			// and drops the outline margin, which moves the text area left.
			edit.OutliningEnabled = true;
			Rectangle withMargin = (Rectangle)Ui.Call(edit, "get_TextArea");
			edit.WordWrap = true;
			Assert.False(edit.OutliningEnabled);
			Assert.False(edit.HScrollBarVisible);
			Assert.True(((Rectangle)Ui.Call(edit, "get_TextArea")).Left < withMargin.Left);
			edit.OutliningEnabled = true;
			Assert.False(edit.WordWrap);
			Assert.True(edit.HScrollBarVisible);

			edit.LineComment = "//";
			// wide enough for the right margin line at column 80
			form.ClientSize = new Size(1000, 300);
			Bitmap before = Shot();
			// Each change is compared with the shot taken after the previous one, so every setting
			// must redraw on its own.
			foreach (Action change in new Action[] {
				delegate { edit.GridLinesVisible = true; }, delegate { edit.RightMarginLineVisible = true; },
				delegate { edit.WhiteSpaceVisible = true; }, delegate { edit.SyntaxColoringEnabled = false; },
				delegate { edit.BorderColor = Color.Red; } })
			{
				change();
				Bitmap after = Shot();
				Assert.False(Same(before, after));
				before = after;
			}
		}

		[Fact]
		public void ViewportScrollsWithTheScrollBar()
		{
			// 100 lines, more than fit, so the viewport shows fewer than all of them.
			string[] lines = new string[100];
			for (int i = 0; i < 100; i++)
				lines[i] = "line " + (i + 1);
			edit.Text = String.Join("\n", lines);
			int count = edit.ViewportLineCount;
			Assert.True(count > 3 && count < 100);
			Assert.Equal(count, edit.ViewportLastLine);
			edit.ViewportFirstLine = 50;
			VScrollBar bar = Ui.Get<VScrollBar>(edit, "editVScrollBar");
			Assert.Equal(50, bar.Value);
			Assert.Equal(50 + count - 1, edit.ViewportLastLine);
			bar.Value = 10;
			Assert.Equal(10, edit.ViewportFirstLine);
			// A first line past the end is held at 100, the last line.
			edit.ViewportFirstLine = 500;
			Assert.Equal(100, edit.ViewportFirstLine);

			// Scroll Here at the middle of the bar
			Cursor.Position = bar.PointToScreen(new Point(bar.Width / 2, bar.Height / 2));
			// The cursor sits at the bar's middle before the menu pops up, so Scroll Here on 100
			// lines lands between 35 and 65.
			Ui.Call(bar.ContextMenu, "OnPopup", EventArgs.Empty);
			bar.ContextMenu.MenuItems[0].PerformClick();
			Assert.InRange(edit.ViewportFirstLine, 35, 65);

			// Scroll Here near the ends of a bar whose range starts at 100
			VScrollBar other = (VScrollBar)Activator.CreateInstance(bar.GetType(), true);
			other.Minimum = 100;
			other.Maximum = 199;
			other.LargeChange = 10;
			other.Height = 200;
			int arrow = SystemInformation.VerticalScrollBarArrowHeight;
			// Just above the down arrow, the value goes to Maximum - LargeChange + 1 = 199 - 10 +
			// 1 = 190, the highest value a user can scroll to. Just below the up arrow, it goes to
			// Minimum, 100.
			Ui.Call(other, "ScrollHere", 1, 200 - arrow - 2);
			Assert.Equal(190, other.Value);
			Ui.Call(other, "ScrollHere", 1, arrow + 2);
			Assert.Equal(100, other.Value);

			// a new document shows from its first line
			edit.Text = "a\nb\nc";
			Assert.Equal(1, edit.ViewportFirstLine);
			Assert.Equal(1, bar.Value);
		}

		[Fact]
		public void WithWordWrapTheCaretsLineComesIntoView()
		{
			edit.CurrentFile = "";
			edit.WordWrap = true;
			// each line wraps into three rows
			string[] lines = new string[20];
			// Each line is twice the viewport's column count plus one character.
			for (int i = 0; i < 20; i++)
				lines[i] = new string('x', edit.ViewportColumnCount * 2 + 1);
			edit.Text = String.Join("\n", lines);
			Key(Keys.Control | Keys.End);
			Assert.Equal(20, edit.CurrentLine);
			Assert.True(3 * (20 - edit.ViewportFirstLine + 1) <= edit.ViewportLineCount);
		}

		[Fact]
		public void AClickOnTheHorizontalScrollBarLeavesTheKeysToTheEditor()
		{
			edit.CurrentFile = "";
			edit.Text = new string('x', 300);
			edit.Focus();
			HScrollBar bar = Ui.Get<HScrollBar>(edit, "editHScrollBar");
			// WM_LBUTTONDOWN then WM_LBUTTONUP, with wParam 1 (MK_LBUTTON) and lParam holding y in
			// the high word and x in the low word: the bar's center.
			foreach (int msg in new int[] { 0x0201, 0x0202 })
			{
				object[] args = { Message.Create(bar.Handle, msg, (IntPtr)1, (IntPtr)(bar.Height / 2 << 16 | bar.Width / 2)) };
				// Control.WndProc is protected, so it is reached by reflection to deliver the
				// messages straight to the bar.
				typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(bar, args);
			}
			Assert.False(bar.Focused);
			Assert.True(edit.Focused);
		}

		[Fact]
		public void TypingOverwritingSplittingJoiningAndDeleting()
		{
			edit.CurrentFile = "";
			edit.Text = "ab";
			edit.CurrentChar = 2;
			Type("X");
			Assert.Equal("aXb", edit.Text);
			Assert.True(edit.Modified);
			Key(Keys.Insert);
			Assert.False(edit.InsertMode);
			// In overwrite mode "Y" replaces "b", and "ZW" are then added past the line's end.
			Type("YZW");
			// overwrite at the end of a line adds
			Assert.Equal("aXYZW", edit.Text);
			Key(Keys.Insert);
			Key(Keys.Home);
			Key(Keys.Right);
			Key(Keys.Enter);
			Assert.Equal("a\r\nXYZW", edit.Text);
			Assert.Equal("|Ln 2|Col 1|Ch 1|", Panels());
			Key(Keys.Back);
			Assert.Equal("aXYZW", edit.Text);
			// After the join the caret is after "a", so Delete removes "X", and Back at the end
			// removes "W".
			Key(Keys.Delete);
			Key(Keys.End);
			Key(Keys.Back);
			Assert.Equal("aYZ", edit.Text);
			Key(Keys.Tab);
			// The tab goes in at column 4 and reaches the stop at 5, counting as one character.
			Assert.Equal("|Ln 1|Col 5|Ch 5|", Panels());
		}

		[Fact]
		public void EnterKeepsTheBlockIndentUnlessNoneOrSingleLine()
		{
			edit.CurrentFile = "";
			edit.Text = "\t  if";
			Key(Keys.End);
			Key(Keys.Enter);
			Type("x");
			// Enter copies the line's indent, "\t  ", onto the new line.
			Assert.Equal("\t  if\r\n\t  x", edit.Text);
			edit.IndentType = EditIndentType.None;
			Key(Keys.Enter);
			// With IndentType.None, Enter adds only the break.
			Assert.Equal("\t  if\r\n\t  x\r\n", edit.Text);
			edit.Multiline = false;
			Key(Keys.Enter);
			// A single-line control ignores Enter, so the count stays at 3.
			Assert.Equal(3, edit.LineCount);
		}

		[Fact]
		public void SelectingWithMouseAndKeys()
		{
			edit.CurrentFile = "";
			edit.Text = "hello world\nsecond";
			Mouse("OnMouseDown", 1, 7);
			Mouse("OnMouseMove", 2, 4);
			Mouse("OnMouseUp", 2, 4);
			Assert.True(edit.HasSelection);
			Assert.Equal("world\r\nsec", edit.SelectedText);
			Assert.Equal(10, edit.SelectionLength);
			// Typing replaces the selection.
			Type("!");
			Assert.Equal("hello !ond", edit.Text);

			Key(Keys.Home);
			Key(Keys.Shift | Keys.Right);
			Key(Keys.Shift | Keys.Right);
			Assert.Equal("he", edit.SelectedText);
			Key(Keys.Right);
			Assert.False(edit.HasSelection);

			edit.OutliningEnabled = true;
			Rectangle text = (Rectangle)Ui.Call(edit, "get_TextArea");
			// A press 8 pixels left of the text area, in the outline margin, selects the line on
			// that row, here the only one.
			Ui.Call(edit, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, text.Left - 8, text.Top + 2, 0));
			Assert.Equal("hello !ond", edit.SelectedText);
		}

		[Fact]
		public void UndoAndRedoIncludingAMultiLinePaste()
		{
			edit.CurrentFile = "";
			edit.Text = "start";
			Assert.False(edit.CanUndo);
			Key(Keys.End);
			// With copy set to true, the clipboard keeps the data after the test ends.
			Clipboard.SetDataObject("one\r\ntwo\r\nthree", true);
			Assert.True(edit.CanPaste);
			Key(Keys.Control | Keys.V);
			Assert.Equal("startone\r\ntwo\r\nthree", edit.Text);
			Type("!");
			// The first undo takes back "!", and the second takes back the whole three-line paste
			// as one step.
			Key(Keys.Control | Keys.Z);
			Assert.Equal("startone\r\ntwo\r\nthree", edit.Text);
			Key(Keys.Control | Keys.Z);
			Assert.Equal("start", edit.Text);
			Assert.False(edit.CanUndo);
			Assert.True(edit.CanRedo);
			Key(Keys.Control | Keys.Y);
			Assert.Equal("startone\r\ntwo\r\nthree", edit.Text);
			Assert.Equal(3, edit.CurrentLine);
			Assert.True(edit.CanUndo);
		}

		[Fact]
		public void CutCopyAndPaste()
		{
			edit.CurrentFile = "";
			edit.Text = "cut me";
			Key(Keys.Control | Keys.A);
			Key(Keys.Control | Keys.C);
			Assert.Equal("cut me", Clipboard.GetDataObject().GetData(DataFormats.UnicodeText));
			Key(Keys.Control | Keys.X);
			Assert.Equal("", edit.Text);
			Key(Keys.Control | Keys.V);
			Key(Keys.Control | Keys.V);
			Assert.Equal("cut mecut me", edit.Text);

			// a control that is not multiline takes no line break
			Clipboard.SetDataObject("one\r\ntwo", true);
			edit.Multiline = false;
			// Pasting a break into a single-line control still leaves one line.
			Key(Keys.Control | Keys.V);
			Assert.Equal(1, edit.LineCount);
			edit.ReadOnly = true;
			// A read-only control cannot paste, even with text on the clipboard.
			Assert.False(edit.CanPaste);
		}

		[Fact]
		public void FileAndEditMenusOpenEditSaveAndClose()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "first\nsecond");
			MenuItem fileMenu = edit.FileMenu, editMenu = edit.EditMenu;
			// Items are found by position: file item 0 starts an unnamed document, 1 opens, 2
			// saves (asking for a name when there is none) and 5 closes.
			fileMenu.MenuItems[0].PerformClick();
			Assert.Equal("", edit.CurrentFile);
			Type("new");
			Ui.Answer(delegate { fileMenu.MenuItems[2].PerformClick(); }, BackupUtilityTests.Choose(file + ".saved"));
			Assert.Equal(file + ".saved", edit.CurrentFile);
			// The caret stays after "new", at char 4.
			Assert.Equal(file + ".saved|Ln 1|Col 4|Ch 4|", Panels());
			Assert.Equal("new", File.ReadAllText(file + ".saved"));
			Assert.False(edit.Modified);

			Ui.Answer(delegate { fileMenu.MenuItems[1].PerformClick(); }, BackupUtilityTests.Choose(file));
			Assert.Equal(file, edit.CurrentFile);
			Assert.Equal("first\r\nsecond", edit.Text);
			// Enabled is read after OnPopup has run, as when the menu opens. Edit item 0 is off
			// until there is a change, and clicking it undoes "x".
			Ui.Call(editMenu, "OnPopup", EventArgs.Empty);
			Assert.False(editMenu.MenuItems[0].Enabled);
			Assert.False(editMenu.MenuItems[3].Enabled);
			editMenu.MenuItems[7].PerformClick();
			Type("x");
			Assert.True(edit.Modified);
			Ui.Call(editMenu, "OnPopup", EventArgs.Empty);
			Assert.True(editMenu.MenuItems[0].Enabled);
			editMenu.MenuItems[0].PerformClick();
			Assert.Equal("first\r\nsecond", edit.Text);
			Type("y");
			// The document now has a name, so saving asks nothing and writes straight to it.
			fileMenu.MenuItems[2].PerformClick();
			Assert.Equal("first\r\nsecondy", File.ReadAllText(file));
			Assert.False(edit.Modified);
			fileMenu.MenuItems[5].PerformClick();
			Assert.Null(edit.CurrentFile);
			Assert.Equal(0, edit.LineCount);
			File.Delete(file);
			File.Delete(file + ".saved");
		}

		[Fact]
		public void NoEditWhenReadOnlyOrWithoutADocument()
		{
			// With no document, neither typing nor Enter changes the text.
			edit.Text = "text";
			Type("a");
			Key(Keys.Enter);
			Assert.Equal("text", edit.Text);
			// An empty name makes a document, but ReadOnly still blocks typing, Delete and paste,
			// and leaves nothing to undo.
			edit.CurrentFile = "";
			edit.ReadOnly = true;
			Type("a");
			Key(Keys.Delete);
			Key(Keys.Control | Keys.V);
			Assert.Equal("text", edit.Text);
			Assert.False(edit.Modified);
			Assert.False(edit.CanUndo);
		}
	}
}
