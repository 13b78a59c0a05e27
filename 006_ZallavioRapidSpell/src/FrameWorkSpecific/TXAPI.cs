/*
 * Reaches the TX Text Control behind a window handle. TXAPI looks the handle up with
 * Control.FromHandle and casts the result to TXTextControl.TextControl, then reads a character
 * index, suspends or resumes layout, or sets or reads the Underline flag of the control's current
 * selection. To underline a span, TXTextBoxUtilityAdapter selects it, calls UnderlineWavy or
 * RemoveUnderlineWavy, and then restores the caret. It brackets those steps with
 * SetLockWindowUpdate(true) and SetLockWindowUpdate(false). The structs above declare sequential
 * layouts for native interop.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct PAINTSTRUCT
    {
        public Int32 hdc;
        public bool fErase;
        public RECT rcPaint;
        public bool fRestore;
        public bool fIncUpdate;
        /// <summary>
        /// Marshalled inline as a fixed block of 32 bytes rather than as a pointer to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] rgbReserved;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CHARRANGE
    {
        internal Int32 cpMin;
        internal Int32 cpMax;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct FORMATRANGE
    {
        internal IntPtr hdc;
        internal IntPtr hdcTarget;
        internal RECT rc;
        internal RECT rcPage;
        internal CHARRANGE chrg;
    }

    /// <summary>
    /// Pack = 1 removes padding between fields, but with four Int32 fields the layout is 16 bytes
    /// either way.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]

    internal struct RECT
    {
        internal Int32 left;
        internal Int32 top;
        internal Int32 right;
        internal Int32 bottom;
    }
}

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    /// <summary>
    /// Calls on the TX Text Control behind a window handle; the underline calls act on its
    /// selection.
    /// </summary>
    internal class TXAPI
    {
        private static TXTextControl.TextControl TextControl(IntPtr handle)
        {
            // Control.FromHandle only finds controls that WinForms created in this process, and a
            // control of any other type makes the cast throw.
            return (TXTextControl.TextControl)Control.FromHandle(handle);
        }

        /// <summary>
        /// The text position of the character at a client point.
        /// </summary>
        internal static int InputPosFromPoint(IntPtr handle, int x, int y)
        {
            return TextControl(handle).GetCharIndexFromPosition(new System.Drawing.Point(x, y));
        }

        /// <summary>
        /// Holds back the control's layout and drawing while locked, and redraws it when unlocked.
        /// </summary>
        internal static void SetLockWindowUpdate(IntPtr handle, bool lockUpdate)
        {
            // SuspendLayout and ResumeLayout count nested calls, so each lock must be matched by
            // an unlock. The unlock also invalidates the whole control so it repaints with the new
            // formatting.
            TXTextControl.TextControl txc = TextControl(handle);
            if (lockUpdate)
                txc.SuspendLayout();
            else
            {
                txc.ResumeLayout();
                txc.Invalidate();
            }
        }

        internal static void UnderlineWavy(IntPtr handle)
        {
            TextControl(handle).Selection.Underline = true;
        }

        internal static void RemoveUnderlineWavy(IntPtr handle)
        {
            TextControl(handle).Selection.Underline = false;
        }

        internal static bool IsWavyUnderline(IntPtr handle)
        {
            return TextControl(handle).Selection.Underline;
        }
    }
}
