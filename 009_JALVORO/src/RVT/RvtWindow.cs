/*
 * Wraps a native window handle and looks up its WinForms NativeWindow.
 */
using System;
using System.Windows.Forms;

namespace JALVORO.RVT
{
    public class RvtWindow
    {
        private readonly IntPtr _intPtr;
        private readonly NativeWindow _rvtNativeWindow;

        public RvtWindow(IntPtr intPtr)
        {
            _intPtr = intPtr;
            // This is null when no NativeWindow has been attached to the handle.
            _rvtNativeWindow = NativeWindow.FromHandle(_intPtr);
        }
    }
}
