using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    /// <summary>
    /// Sequential layout matches the native structure field order for interop; do not reorder
    /// fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PAINTSTRUCT
    {
        public Int32 hdc;
        public bool fErase;
        public RECT rcPaint;
        public bool fRestore;
        public bool fIncUpdate;
        /// <summary>
        /// Fixed 32-byte reserved block keeps the marshalled size equal to the native one.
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
    /// Pack = 1 removes padding; with four Int32 fields the size is 16 bytes either way.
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
