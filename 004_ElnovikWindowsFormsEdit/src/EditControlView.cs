using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Elnovik.Windows.Forms.Edit
{
	// The document, its view and the painting of the editor component

	public partial class EditControl : UserControl
	{
		#region Parts of the editor

		/// <summary>
		/// The settings the properties keep, with the defaults their DefaultValue attributes give.
		/// </summary>
		private class EditSettings
		{
			public bool HideSelection = false;
			public string FileDescription = string.Empty;
			public string FileExtension = string.Empty;
			public bool SyntaxColoringEnabled = true;
			public bool OutliningEnabled = false;
			public bool AutomaticOutliningEnabled = false;
			public bool SelectionMarginVisible = false;
			public string LineComment = string.Empty;
			public int UserMarginWidth = 50;
			public Color UserMarginForeColor = Color.Black;
			public Color UserMarginBackColor = Color.White;
			public bool Multiline = true;
			public bool ContextChoiceEnabled = true;
			public bool ContextPromptEnabled = true;
			public bool ContextTooltipEnabled = true;
			public bool ContentChangedEventEnabled = true;
			// "1" or "0"
			public string VirtualSpace = "0";
			public string WordWrap = "0";
			public bool GridLinesVisible = false;
			public bool RightMarginLineVisible = false;
			public string TabSize = "4";
			public string IndentSize = "4";
			public EditIndentType IndentType = EditIndentType.Block;
			public bool WhiteSpaceVisible = false;
			public Color BorderColor = Color.Gray;

			// A line comment tag is the single-line tag.
			public bool HasSingleLineTag
			{
				get { return LineComment != null && LineComment.Length > 0; }
			}

			// No multiline tag (block comment) is kept.
			public bool HasMultiLineTag
			{
				get { return false; }
			}
		}

		/// <summary>
		/// The document: its lines, without line breaks.
		/// </summary>
		private class EditData
		{
			public ArrayList LineList = new ArrayList();

			// No outlined block is ever collapsed, so every line is visible.
			public int VisibleLineCount
			{
				get { return LineList.Count; }
			}
		}

		/// <summary>
		/// The selection, from where it was begun to where the caret took it.
		/// </summary>
		private class EditSelection
		{
			public EditLocation Begin = new EditLocation(1, 1);
			public EditLocation End = new EditLocation(1, 1);

			public bool HasSelection
			{
				get { return Compare(Begin, End) != 0; }
			}

			public EditLocation First
			{
				get { return Compare(Begin, End) <= 0 ? Begin : End; }
			}

			public EditLocation Last
			{
				get { return Compare(Begin, End) <= 0 ? End : Begin; }
			}
		}

		/// <summary>
		/// The document as it was before each edit, to go back and forth through.
		/// </summary>
		private class EditUndoRedo
		{
			public Stack UndoStack = new Stack();
			public Stack RedoStack = new Stack();

			public bool CanUndo
			{
				get { return UndoStack.Count > 0; }
			}

			public bool CanRedo
			{
				get { return RedoStack.Count > 0; }
			}

			public void Clear()
			{
				UndoStack.Clear();
				RedoStack.Clear();
			}
		}

		/// <summary>
		/// The viewport: the lines and columns the text area shows.
		/// </summary>
		private class EditView
		{
			private EditControl edit;
			private int firstLine = 1;
			private int firstColumn = 1;

			public EditView(EditControl edit)
			{
				this.edit = edit;
			}

			public int ViewportFirstLine
			{
				get { return firstLine; }
				set
				{
					firstLine = Math.Max(1, Math.Min(value, edit.LineCount));
					edit.Redraw();
				}
			}

			public int ViewportFirstColumn
			{
				get { return firstColumn; }
				set
				{
					firstColumn = Math.Max(1, Math.Min(value, edit.MaxColumnCount));
					edit.Redraw();
				}
			}

			public int ViewportLineCount
			{
				get { return Math.Max(1, edit.TextArea.Height / edit.LineHeight); }
			}

			public int ViewportColumnCount
			{
				get { return Math.Max(1, (int)(edit.TextArea.Width / edit.CharWidth)); }
			}

			public int ViewportLastLine
			{
				get { return Math.Max(firstLine, Math.Min(firstLine + ViewportLineCount - 1, edit.LineCount)); }
			}
		}

		private EditSettings editSettings = new EditSettings();
		private EditData editData = new EditData();
		private EditSelection editSelection = new EditSelection();
		private EditUndoRedo editUndoRedo = new EditUndoRedo();
		private EditView editActiveView;
		private EditLocation editCurrentLineChar = new EditLocation(1, 1);
		private EditLocation editFirstLineChar = new EditLocation(1, 1);
		private EditLocation editLastLineChar = new EditLocation(1, 1);
		private string editCurrentFile = null;
		private bool bModified = false;
		private bool bInsertMode = true;
		private bool bReadOnly = false;
		private bool bBraceMatchingEnabled = true;
		private bool bFileNameVisible = true;
		private bool bHScrollBarVisible = true;
		private int editLineSpace = 1;
		private int editCaretWidth = 2;
		private int editCaretSize = 2;
		private float editCharWidth = 0;
		// the bracket at the caret and the one that matches it, or null
		private EditLocation[] editBraceMatch = null;
		private Point editScrollHerePoint = new Point(-1, -1);

		private MenuItem editMenuItemFile;
		private MenuItem editMenuItemEdit;
		private System.Windows.Forms.StatusBar editStatusBar;
		private System.Windows.Forms.StatusBarPanel editPanelFile;
		private System.Windows.Forms.StatusBarPanel editPanelLine;
		private System.Windows.Forms.StatusBarPanel editPanelColumn;
		private System.Windows.Forms.StatusBarPanel editPanelChar;
		private EditVScrollBar editVScrollBar;
		private EditHScrollBar editHScrollBar;
		private System.Windows.Forms.ContextMenu editScrollMenu;
		private System.Windows.Forms.MenuItem editMenuItemScrollHere;

		private static ResourceManager editResources = new ResourceManager(typeof(EditControl));

		// the width of the selection margin
		private const int SelectionMarginWidth = 16;
		// the column the right margin line stands after
		private const int RightMarginColumn = 80;

		#endregion

		public EditControl()
		{
			editActiveView = new EditView(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			InitializeComponent();
			InitializeMenus();
			SetPanelTextInternal(1, GetResourceString("StatusLine"));
			SetPanelTextInternal(2, GetResourceString("StatusColumn"));
			SetPanelTextInternal(3, GetResourceString("StatusChar"));
			UpdateAll();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.editStatusBar = new System.Windows.Forms.StatusBar();
			this.editPanelFile = new System.Windows.Forms.StatusBarPanel();
			this.editPanelLine = new System.Windows.Forms.StatusBarPanel();
			this.editPanelColumn = new System.Windows.Forms.StatusBarPanel();
			this.editPanelChar = new System.Windows.Forms.StatusBarPanel();
			this.editVScrollBar = new EditVScrollBar();
			this.editHScrollBar = new EditHScrollBar();
			this.editScrollMenu = new System.Windows.Forms.ContextMenu();
			this.editMenuItemScrollHere = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// editStatusBar
			// 
			this.editStatusBar.Dock = System.Windows.Forms.DockStyle.None;
			this.editStatusBar.Name = "editStatusBar";
			this.editStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.editPanelFile,
				this.editPanelLine,
				this.editPanelColumn,
				this.editPanelChar});
			this.editStatusBar.ShowPanels = true;
			this.editStatusBar.SizingGrip = false;
			this.editStatusBar.TabStop = false;
			// 
			// editPanelFile
			// 
			this.editPanelFile.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			// 
			// editPanelLine
			// 
			this.editPanelLine.Width = 64;
			// 
			// editPanelColumn
			// 
			this.editPanelColumn.Width = 64;
			// 
			// editPanelChar
			// 
			this.editPanelChar.Width = 64;
			// 
			// editVScrollBar
			// 
			this.editVScrollBar.ContextMenu = this.editScrollMenu;
			this.editVScrollBar.Minimum = 1;
			this.editVScrollBar.Name = "editVScrollBar";
			this.editVScrollBar.ValueChanged += new System.EventHandler(this.editVScrollBar_ValueChanged);
			// 
			// editHScrollBar
			// 
			this.editHScrollBar.Minimum = 1;
			this.editHScrollBar.Name = "editHScrollBar";
			this.editHScrollBar.ValueChanged += new System.EventHandler(this.editHScrollBar_ValueChanged);
			// 
			// editScrollMenu
			// 
			this.editScrollMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.editMenuItemScrollHere});
			this.editScrollMenu.Popup += new System.EventHandler(this.editScrollMenu_Popup);
			// 
			// editMenuItemScrollHere
			// 
			this.editMenuItemScrollHere.Text = GetResourceString("ScrollHere");
			this.editMenuItemScrollHere.Click += new System.EventHandler(this.editMenuItemScrollHere_Click);
			// 
			// EditControl
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.editHScrollBar);
			this.Controls.Add(this.editVScrollBar);
			this.Controls.Add(this.editStatusBar);
			this.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9.75F);
			this.Name = "EditControl";
			this.Size = new System.Drawing.Size(400, 300);
			this.ResumeLayout(false);
		}
		#endregion

		#region Events

		public event EventHandler CurrentLineChanged;
		public event EventHandler CurrentCharChanged;
		public event EventHandler SyntaxColoringEnabledChanged;
		public event EventHandler ModifiedChanged;
		public event EventHandler FileModified;
		public event EventHandler FileNameChanged;
		public event EventHandler HasContentChanged;
		public event EventHandler HasWorkingFileChanged;
		public event EventHandler UpdateableChanged;
		public event EventHandler InsertModeChanged;
		public event UserMarginPaintEventHandler UserMarginPaint;

		protected virtual void OnCurrentLineChanged(EventArgs e)
		{
			if (CurrentLineChanged != null)
				CurrentLineChanged(this, e);
		}

		protected virtual void OnCurrentCharChanged(EventArgs e)
		{
			if (CurrentCharChanged != null)
				CurrentCharChanged(this, e);
		}

		protected virtual void OnSyntaxColoringEnabledChanged(EventArgs e)
		{
			if (SyntaxColoringEnabledChanged != null)
				SyntaxColoringEnabledChanged(this, e);
		}

		protected virtual void OnModifiedChanged(EventArgs e)
		{
			if (ModifiedChanged != null)
				ModifiedChanged(this, e);
		}

		protected virtual void OnFileModified(EventArgs e)
		{
			if (FileModified != null)
				FileModified(this, e);
		}

		protected virtual void OnFileNameChanged(EventArgs e)
		{
			if (FileNameChanged != null)
				FileNameChanged(this, e);
		}

		protected virtual void OnHasContentChanged(EventArgs e)
		{
			if (HasContentChanged != null)
				HasContentChanged(this, e);
		}

		protected virtual void OnHasWorkingFileChanged(EventArgs e)
		{
			if (HasWorkingFileChanged != null)
				HasWorkingFileChanged(this, e);
		}

		protected virtual void OnUpdateableChanged(EventArgs e)
		{
			if (UpdateableChanged != null)
				UpdateableChanged(this, e);
		}

		protected virtual void OnInsertModeChanged(EventArgs e)
		{
			if (InsertModeChanged != null)
				InsertModeChanged(this, e);
		}

		protected virtual void OnUserMarginPaint(UserMarginPaintEventArgs e)
		{
			if (UserMarginPaint != null)
				UserMarginPaint(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The whole document, its lines joined by line breaks. Setting it puts a line for each
		/// line of the text and the caret at (1,1); null leaves no document.
		/// </summary>
		public override string Text
		{
			get
			{
				return String.Join("\r\n", (string[])editData.LineList.ToArray(typeof(string)));
			}
			set
			{
				editData.LineList.Clear();
				if (value != null)
					editData.LineList.AddRange(value.Replace("\r\n", "\n").Split('\n'));
				editUndoRedo.Clear();
				editActiveView.ViewportFirstLine = 1;
				editActiveView.ViewportFirstColumn = 1;
				MoveCaret(1, 1, false);
				UpdateAll();
				OnTextChanged(EventArgs.Empty);
			}
		}

		[Browsable(false)]
		[DefaultValue(false)]
		[Category("Essential Edit")]
		[Description("Determines whether the text is read-only.")]
		public bool ReadOnly
		{
			get
			{
				return bReadOnly;
			}
			set
			{
				if (bReadOnly != value)
				{
					bool bUpdateable = Updateable;
					bReadOnly = value;
					if (Updateable != bUpdateable)
						OnUpdateableChanged(new EventArgs());
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether the bracket matching the one at the caret is highlighted.")]
		public bool BraceMatchingEnabled
		{
			get
			{
				return bBraceMatchingEnabled;
			}
			set
			{
				bBraceMatchingEnabled = value;
				CheckBraceMatching();
			}
		}

		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether the file name is shown in the status bar.")]
		public bool FileNameVisible
		{
			get
			{
				return bFileNameVisible;
			}
			set
			{
				bFileNameVisible = value;
				SetPanelTextInternal(0, value ? CurrentFile : string.Empty);
			}
		}

		[Browsable(false)]
		[DefaultValue(true)]
		[Category("Essential Edit")]
		[Description("Determines whether the horizontal scroll bar is shown.")]
		public bool HScrollBarVisible
		{
			get
			{
				return bHScrollBarVisible;
			}
			set
			{
				bHScrollBarVisible = value;
				UpdateAll();
			}
		}

		#endregion

		#region Document

		// A negative result puts a before b.
		private static int Compare(EditLocation a, EditLocation b)
		{
			return a.L != b.L ? a.L - b.L : a.C - b.C;
		}

		/// <summary>
		/// The line's text, without its line break; empty for a line that is not there.
		/// </summary>
		internal string GetString(int line)
		{
			if (line < 1 || line > LineCount)
				return string.Empty;
			return (string)editData.LineList[line - 1];
		}

		/// <summary>
		/// The text the selection covers, lines joined by line breaks.
		/// </summary>
		private string GetString(EditSelection selection)
		{
			EditLocation first = selection.First;
			EditLocation last = selection.Last;
			if (first.L == last.L)
				return GetString(first.L).Substring(first.C - 1, last.C - first.C);
			string text = GetString(first.L).Substring(first.C - 1);
			for (int line = first.L + 1; line < last.L; line++)
				text += "\r\n" + GetString(line);
			return text + "\r\n" + GetString(last.L).Substring(0, last.C - 1);
		}

		/// <summary>
		/// The whole line, with its line break when another line follows.
		/// </summary>
		internal string GetWholeString(int line)
		{
			return GetString(line) + (line < LineCount ? "\r\n" : string.Empty);
		}

		internal int GetCharCount(int line)
		{
			return GetString(line).Length;
		}

		internal int GetLineLengthPlusOne(int line)
		{
			return GetCharCount(line) + 1;
		}

		/// <summary>
		/// The column where a char of the line is shown: a tab moves the column on to the next
		/// multiple of TabSize. E.g. with TabSize 4, "\tx" shows x at column 5.
		/// </summary>
		internal int GetColumnFromChar(int line, int ch)
		{
			string text = GetString(line);
			int column = 1;
			for (int i = 0; i < ch - 1; i++)
			{
				if (i < text.Length && text[i] == '\t')
					column = ((column - 1) / TabSize + 1) * TabSize + 1;
				else
					column++;
			}
			return column;
		}

		/// <summary>
		/// The char shown at a column of the line; a column inside a tab gives the tab, one past
		/// the line's end gives its end.
		/// </summary>
		internal int GetCharFromColumn(int line, int column)
		{
			int length = GetCharCount(line);
			for (int ch = 1; ch <= length; ch++)
				if (GetColumnFromChar(line, ch + 1) > column)
					return ch;
			return length + 1;
		}

		// The widest line's columns, at least 1.
		private int MaxColumnCount
		{
			get
			{
				int max = 1;
				for (int line = 1; line <= LineCount; line++)
					max = Math.Max(max, GetColumnFromChar(line, GetLineLengthPlusOne(line)) - 1);
				return max;
			}
		}

		/// <summary>
		/// Puts the caret at a location, kept inside the document, and the selection's end with
		/// it; the selection is dropped unless select is set.
		/// </summary>
		private void MoveCaret(int line, int ch, bool select)
		{
			line = Math.Max(1, Math.Min(line, Math.Max(1, LineCount)));
			ch = Math.Max(1, Math.Min(ch, GetLineLengthPlusOne(line)));
			CurrentLine = line;
			CurrentChar = ch;
			editSelection.End = new EditLocation(line, ch);
			if (!select)
				editSelection.Begin = new EditLocation(line, ch);
			Invalidate();
		}

		#endregion

		#region Status bar and resources

		private void SetPanelTextInternal(int panel, string text)
		{
			editStatusBar.Panels[panel].Text = text;
		}

		/// <summary>
		/// A string of the control's own resources.
		/// </summary>
		private string GetResourceString(string name)
		{
			return editResources.GetString(name);
		}

		#endregion

		#region Caret and brackets

		private void UpdateCaretSize()
		{
			editCaretSize = InsertMode ? CaretWidth : (int)Math.Ceiling(CharWidth);
			Invalidate();
		}

		/// <summary>
		/// Finds the bracket that matches the one at the caret (or just before it), nested
		/// brackets skipped, and keeps both to be highlighted.
		/// </summary>
		private void CheckBraceMatching()
		{
			const string brackets = "([{)]}";
			editBraceMatch = null;
			if (BraceMatchingEnabled)
			{
				for (int ch = CurrentChar; ch >= CurrentChar - 1 && editBraceMatch == null; ch--)
				{
					string text = GetString(CurrentLine);
					if (ch < 1 || ch > text.Length || brackets.IndexOf(text[ch - 1]) < 0)
						continue;
					int kind = brackets.IndexOf(text[ch - 1]);
					char open = brackets[kind % 3];
					char close = brackets[kind % 3 + 3];
					int step = kind < 3 ? 1 : -1;
					int depth = 0;
					int line = CurrentLine;
					int c = ch;
					while (line >= 1 && line <= LineCount)
					{
						string s = GetString(line);
						for (; c >= 1 && c <= s.Length; c += step)
						{
							if (s[c - 1] == open)
								depth += step;
							else if (s[c - 1] == close)
								depth -= step;
							if (depth == 0)
							{
								editBraceMatch = new EditLocation[] { new EditLocation(CurrentLine, ch), new EditLocation(line, c) };
								break;
							}
						}
						if (editBraceMatch != null)
							break;
						line += step;
						c = step > 0 ? 1 : GetCharCount(line);
					}
				}
			}
			Invalidate();
		}

		#endregion

		#region View

		// The width of one char of the font.
		private float CharWidth
		{
			get
			{
				if (editCharWidth == 0)
				{
					Graphics g = CreateGraphics();
					editCharWidth = g.MeasureString(new string('M', 100), Font, PointF.Empty, StringFormat.GenericTypographic).Width / 100;
					g.Dispose();
				}
				return editCharWidth;
			}
		}

		// The margins left of the text: border, user margin, selection margin and a gap.
		private int LeftMargin
		{
			get { return 1 + Math.Max(0, UserMarginWidth) + (editSettings.SelectionMarginVisible ? SelectionMarginWidth : 0) + 2; }
		}

		// The client area without the scroll bars and the status bar.
		private Rectangle EditArea
		{
			get
			{
				int width = ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
				int height = ClientSize.Height - editStatusBar.Height - (bHScrollBarVisible ? SystemInformation.HorizontalScrollBarHeight : 0);
				return new Rectangle(0, 0, Math.Max(0, width), Math.Max(0, height));
			}
		}

		// Where the lines are drawn.
		private Rectangle TextArea
		{
			get
			{
				Rectangle area = EditArea;
				return new Rectangle(LeftMargin, 1, Math.Max(0, area.Width - LeftMargin - 1), Math.Max(0, area.Height - 2));
			}
		}

		/// <summary>
		/// Lays the scroll bars and the status bar out and repaints everything.
		/// </summary>
		private void UpdateAll()
		{
			if (editStatusBar == null)
				return;
			Rectangle area = EditArea;
			editStatusBar.SetBounds(0, ClientSize.Height - editStatusBar.Height, ClientSize.Width, editStatusBar.Height);
			editVScrollBar.SetBounds(area.Right, 0, SystemInformation.VerticalScrollBarWidth, area.Height);
			editHScrollBar.SetBounds(0, area.Bottom, area.Width, SystemInformation.HorizontalScrollBarHeight);
			editHScrollBar.Visible = bHScrollBarVisible;
			Redraw();
		}

		/// <summary>
		/// Brings the scroll bars in line with the viewport and repaints the text.
		/// </summary>
		private void Redraw()
		{
			if (editVScrollBar == null)
				return;
			editVScrollBar.LargeChange = editActiveView.ViewportLineCount;
			// Lowered first, so that a lower Maximum does not clamp the bar's value and scroll the
			// view through ValueChanged.
			editVScrollBar.Value = Math.Min(editVScrollBar.Value, ViewportFirstLine);
			editVScrollBar.Maximum = Math.Max(1, LineCount) + editVScrollBar.LargeChange - 1;
			editVScrollBar.Value = ViewportFirstLine;
			editHScrollBar.LargeChange = editActiveView.ViewportColumnCount;
			editHScrollBar.Maximum = MaxColumnCount + editHScrollBar.LargeChange - 1;
			editHScrollBar.Value = ViewportFirstColumn;
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateAll();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			editCharWidth = 0;
			UpdateCaretSize();
			UpdateAll();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		private void editVScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			if (ViewportFirstLine != editVScrollBar.Value)
				ViewportFirstLine = editVScrollBar.Value;
		}

		private void editHScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			if (ViewportFirstColumn != editHScrollBar.Value)
				ViewportFirstColumn = editHScrollBar.Value;
		}

		private void editScrollMenu_Popup(object sender, System.EventArgs e)
		{
			editScrollHerePoint = editVScrollBar.PointToClient(Control.MousePosition);
		}

		private void editMenuItemScrollHere_Click(object sender, System.EventArgs e)
		{
			if (editVScrollBar.ScrollHere(editScrollHerePoint.X, editScrollHerePoint.Y))
				ViewportFirstLine = editVScrollBar.Value;
		}

		#endregion

		#region Painting

		// The line as shown: tabs expanded to the next multiple of TabSize.
		private string GetShownString(int line)
		{
			string text = GetString(line);
			System.Text.StringBuilder shown = new System.Text.StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\t')
					shown.Append(' ', GetColumnFromChar(line, i + 2) - GetColumnFromChar(line, i + 1));
				else
					shown.Append(text[i]);
			}
			return shown.ToString();
		}

		// The rows a line takes: with word wrap as many as it needs, else one.
		private int GetRowCount(int line)
		{
			int columns = editActiveView.ViewportColumnCount;
			return WordWrap ? Math.Max(1, (GetShownString(line).Length + columns - 1) / columns) : 1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle area = EditArea;
			Rectangle text = TextArea;
			float charWidth = CharWidth;
			int lineHeight = LineHeight;
			StringFormat format = StringFormat.GenericTypographic;
			Brush textBrush = new SolidBrush(ForeColor);
			Brush commentBrush = new SolidBrush(Color.Green);
			Brush userMarginBrush = new SolidBrush(UserMarginBackColor);
			Pen gridPen = new Pen(Color.LightGray);

			using (Brush backBrush = new SolidBrush(BackColor))
				g.FillRectangle(backBrush, area);
			bool showSelection = HasSelection && (!HideSelection || Focused);
			// with word wrap, a line takes as many rows as it needs
			int columns = WordWrap ? editActiveView.ViewportColumnCount : int.MaxValue;
			int firstColumn = WordWrap ? 1 : ViewportFirstColumn;
			int y = text.Top;
			for (int line = ViewportFirstLine; line <= LineCount && y < text.Bottom; line++)
			{
				string shown = GetShownString(line);
				int rows = GetRowCount(line);
				if (UserMarginWidth > 0)
				{
					Rectangle margin = new Rectangle(1, y, UserMarginWidth, lineHeight * rows);
					g.FillRectangle(userMarginBrush, margin);
					OnUserMarginPaint(new UserMarginPaintEventArgs(g, margin, line));
				}
				if (editSettings.SelectionMarginVisible)
					g.FillRectangle(SystemBrushes.Control, 1 + Math.Max(0, UserMarginWidth), y, SelectionMarginWidth, lineHeight * rows);
				// the column where a line comment starts
				int commentColumn = int.MaxValue;
				if (SyntaxColoringEnabled && HasSingleLineTag && GetString(line).IndexOf(LineComment) >= 0)
					commentColumn = GetColumnFromChar(line, GetString(line).IndexOf(LineComment) + 1);

				g.SetClip(text);
				for (int row = 0; row < rows && y < text.Bottom; row++, y += lineHeight)
				{
					// the row shows the columns from rowColumn on, the first of them at the text's left
					int rowColumn = firstColumn + (WordWrap ? row * columns : 0);
					float x = text.Left;
					int rowEnd = WordWrap ? rowColumn + columns : int.MaxValue;
					if (showSelection)
					{
						int from = line == editSelection.First.L ? GetColumnFromChar(line, editSelection.First.C) : 1;
						int to = line == editSelection.Last.L ? GetColumnFromChar(line, editSelection.Last.C) : shown.Length + 2;
						if (line >= editSelection.First.L && line <= editSelection.Last.L)
							FillColumns(g, SystemBrushes.Highlight, x, y, rowColumn, rowEnd, from, to);
					}
					if (editBraceMatch != null)
						foreach (EditLocation bracket in editBraceMatch)
							if (bracket.L == line)
							{
								int column = GetColumnFromChar(line, bracket.C);
								FillColumns(g, Brushes.LightGray, x, y, rowColumn, rowEnd, column, column + 1);
							}
					int start = rowColumn - 1;
					if (start < shown.Length)
					{
						string part = shown.Substring(start, Math.Min(shown.Length, rowEnd - 1) - start);
						int comment = Math.Max(0, Math.Min(part.Length, commentColumn - rowColumn));
						g.DrawString(part.Substring(0, comment), Font, textBrush, x, y, format);
						if (comment < part.Length)
							g.DrawString(part.Substring(comment), Font, commentBrush, x + comment * charWidth, y, format);
						if (WhiteSpaceVisible)
						{
							string original = GetString(line);
							for (int ch = 1; ch <= original.Length; ch++)
							{
								int column = GetColumnFromChar(line, ch);
								if ((original[ch - 1] == ' ' || original[ch - 1] == '\t') && column >= rowColumn && column < rowEnd)
									g.DrawString(original[ch - 1] == ' ' ? "\u00b7" : "\u00bb", Font, Brushes.Gray, x + (column - rowColumn) * charWidth, y, format);
							}
						}
					}
					if (GridLinesVisible)
						g.DrawLine(gridPen, text.Left, y + lineHeight - 1, text.Right, y + lineHeight - 1);
					if (Focused && line == CurrentLine)
					{
						int column = GetColumnFromChar(line, CurrentChar);
						if (column >= rowColumn && (column < rowEnd || (row == rows - 1)))
							g.FillRectangle(textBrush, x + (column - rowColumn) * charWidth, y, editCaretSize, lineHeight);
					}
				}
				g.ResetClip();
			}
			if (RightMarginLineVisible)
			{
				float x = text.Left + (RightMarginColumn - firstColumn + 1) * charWidth;
				if (x >= text.Left && x <= text.Right)
					g.DrawLine(gridPen, x, text.Top, x, text.Bottom);
			}
			using (Pen borderPen = new Pen(BorderColor))
				g.DrawRectangle(borderPen, 0, 0, area.Width - 1, area.Height - 1);
			textBrush.Dispose();
			commentBrush.Dispose();
			userMarginBrush.Dispose();
			gridPen.Dispose();
			base.OnPaint(e);
		}

		// Fills the columns from..to (exclusive) that fall in the row shown from rowColumn on.
		private void FillColumns(Graphics g, Brush brush, float x, int y, int rowColumn, int rowEnd, int from, int to)
		{
			from = Math.Max(from, rowColumn);
			to = Math.Min(to, rowEnd);
			if (to > from)
				g.FillRectangle(brush, x + (from - rowColumn) * CharWidth, y, (to - from) * CharWidth, LineHeight);
		}

		#endregion
	}
}
