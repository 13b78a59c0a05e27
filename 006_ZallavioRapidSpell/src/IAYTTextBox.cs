/*
 * Describes a text box as the underlining code sees it. It offers events for text, scrolling,
 * painting, keys, mouse, focus, format and size changes, access to selection, text, size and font,
 * and conversions between character indices, lines and client points. GetTBU returns the
 * TextBoxUtilityAdapter that works on this box, and TXTextControlAdapter builds a new
 * TXTextBoxUtilityAdapter on each call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// A wrapper for the TextBox control
    /// </summary>
    public interface IAYTTextBox
    {
        event EventHandler VScrolled;
        event EventHandler VScrollEnd;
        event EventHandler HScrolled;
        event EventHandler ControlPaint;
        event EventHandler TextChanged;

        event KeyEventHandler KeyUp;
        event KeyEventHandler KeyDown;
        event MouseEventHandler MouseDown;

        event EventHandler GotFocus;
        event EventHandler Disposed;
        event EventHandler FormatChanged;

        event MouseEventHandler MouseUp;

        event MouseEventHandler MouseWheel;
        event EventHandler ScrollCaret;

        event EventHandler Resize;

        int GetLineFromCharIndex(int index);

        int SelectionStart { get; set; }
        int SelectionLength { get; set;}

        int Width { get; set; }
        int Height { get; set; }

        int GetBaselineOffsetAtCharIndex(int index);
        int GetCharIndexFromPos(Point pos);

        string SelectedText { get; set; }
        string Text { get; set; }

        ContextMenu ContextMenu { get; set; }
        IntPtr Handle { get; }

        Size ClientSize { get; set; }

        Font Font { get; set; }
        void Refresh();

        Point GetPosFromCharIndex(int index);
        void SuspendLayout();

        TextBoxUtilityAdapter GetTBU();
    }
}
