/*
 * Adapts a TXTextControl.TextControl to IAYTTextBox so the underlining code can treat it like a
 * text box. Selection, text, size, font, handle and context menu go straight to the wrapped
 * control. A client point is turned into a character index through TXAPI, using the control's own
 * handle, which FromHandle maps back to this same control. The constructor subscribes to the
 * control's Changed, key, mouse and focus events and re-raises each through this adapter's events
 * with the adapter as sender. GetTBU pairs the adapter with a TXTextBoxUtilityAdapter.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    public class TXTextControlAdapter : IAYTTextBox
    {
        /// <summary>
        /// The wrapped control, set once by the constructor and used by every member.
        /// </summary>
        TXTextControl.TextControl txc;

        public event EventHandler VScrolled;

        public event EventHandler VScrollEnd;

        public event EventHandler HScrolled;

        public event EventHandler ControlPaint;

        public event EventHandler TextChanged;
        /// <summary>
        /// Forwards the control's Changed event as TextChanged with this adapter as sender; the key
        /// and mouse forwarders below work the same way.
        /// </summary>
        void OnTextChanged(object sender, EventArgs e)
        {
            if (TextChanged != null) TextChanged(this, e);
        }

        public event KeyEventHandler KeyUp;
        void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null) KeyUp(this, e);
        }
        public event KeyEventHandler KeyDown;
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null) KeyDown(this, e);
        }

        public event MouseEventHandler MouseDown;
        void OnMousePressed(object sender, MouseEventArgs e)
        {
            if (MouseDown != null) MouseDown(this, e);
        }

        public event EventHandler GotFocus;
        public event EventHandler Disposed;
        public event EventHandler FormatChanged;

        public event MouseEventHandler MouseUp;
        void OnMouseReleased(object sender, MouseEventArgs e)
        {
            if (MouseUp != null) MouseUp(this, e);
        }

        public event MouseEventHandler MouseWheel;

        public event EventHandler ScrollCaret;

        public event EventHandler Resize;

        public int GetLineFromCharIndex(int index)
        {
            return 0;
        }

        public int SelectionStart
        {
            get
            {
                return this.txc.Selection.Start;
            }
            // Setting does nothing when the control's Selection is null.
            set
            {
                if (this.txc.Selection != null)
                    this.txc.Selection.Start = value;
            }
        }

        public int SelectionLength
        {
            get
            {
                return this.txc.Selection.Length;
            }
            set
            {
                if (this.txc.Selection != null)
                    this.txc.Selection.Length = value;
            }
        }

        public int GetBaselineOffsetAtCharIndex(int index)
        {
            return 0;
        }

        public int GetCharIndexFromPos(Point pos)
        {
            return TXAPI.InputPosFromPoint(this.txc.Handle, pos.X, pos.Y);
        }

        public string SelectedText
        {
            get
            {
                return this.txc.Selection.Text;
            }
            set
            {
                this.txc.Selection.Text = value;
            }
        }

        public Point GetPosFromCharIndex(int index)
        {
            return new Point(0, 0);
        }

        public string Text
        {
            get
            {
                // Removing every \n turns each \r\n pair into a lone \r, so "a\r\nb" reads back as
                // "a\rb", three characters instead of four. The setter passes text through
                // unchanged, so reading back what was set can differ.
                return this.txc.Text.Replace("\n", string.Empty);
            }
            set
            {
                this.txc.Text = value;
            }
        }

        /// <summary>
        /// Constructs a TextControlAdapter
        /// </summary>
        /// <param name="txc">The TextControl to use</param>
        public TXTextControlAdapter(TXTextControl.TextControl txc)
        {
            this.txc = txc;

            
            // Changed is the control's event that this adapter re-raises as TextChanged.
            txc.Changed+=new EventHandler(OnTextChanged);

            this.txc.KeyDown +=new KeyEventHandler(OnKeyDown);
            this.txc.KeyUp+=new KeyEventHandler(OnKeyUp);
            
            this.txc.MouseDown+=new MouseEventHandler(OnMousePressed);
            this.txc.MouseUp += new MouseEventHandler(OnMouseReleased); 
            // Focus is forwarded by an inline delegate, so there is no named method for a later -=
            // to refer to.
            this.txc.GotFocus += delegate(object sender, EventArgs e) { if (GotFocus != null) GotFocus(this, e); };
        }

        ~TXTextControlAdapter()
        {
            // Each -= builds a new delegate, which still removes the earlier subscription because
            // delegates with the same target and method compare equal.
            txc.Changed -= new EventHandler(OnTextChanged);

            this.txc.KeyDown -= new KeyEventHandler(OnKeyDown);
            this.txc.KeyUp -= new KeyEventHandler(OnKeyUp);

            this.txc.MouseDown -= new MouseEventHandler(OnMousePressed);
            this.txc.MouseUp -= new MouseEventHandler(OnMouseReleased);
        }

        #region ContextMenu
        /// <summary>
        /// Gets or sets the TXTextControl's ContextMenu
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                return this.txc.ContextMenu;
            }
            set
            {
                this.txc.ContextMenu = value;
            }
        }
        #endregion

        #region Handle
        /// <summary>
        /// Gets the TXTextControl's Handle
        /// </summary>
        public IntPtr Handle
        {
            get { return txc.Handle; }
        }
        #endregion

        public Size ClientSize
        {
            get
            {
                return txc.ClientSize;
            }
            set
            {
                txc.ClientSize = value;
            }
        }

        public Font Font
        {
            get
            {
                return txc.Font;
            }
            set
            {
                txc.Font = value;
            }
        }

        public void Refresh()
        {
        }

        public int Width
        {
            get
            {
                return txc.Width;
            }
            set
            {
                txc.Width = value;
            }
        }

        public int Height
        {
            get
            {
                return txc.Height;
            }
            set
            {
                txc.Height = value;
            }
        }

        public void SuspendLayout()
        {
            txc.SuspendLayout();
        }

        /// <summary>
        /// Each call builds a fresh TXTextBoxUtilityAdapter, so state such as its keydownfrom and
        /// underline list is not shared with earlier ones.
        /// </summary>
        public TextBoxUtilityAdapter GetTBU()
        {
            return new TXTextBoxUtilityAdapter(this);
        }
    }
}
