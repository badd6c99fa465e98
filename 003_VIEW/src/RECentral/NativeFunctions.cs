using System;
using System.Windows;
using System.Windows.Interop;

namespace RECentral
{
    internal static class NativeFunctions
    {
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Moves and sizes a window in screen pixels through its handle.
        /// </summary>
        public static bool SetWindowPos(Window wnd, double dLeft, double dTop, double dWidth, double dHeight)
        {
            if (wnd == null)
                return false;

            IntPtr hwnd = new WindowInteropHelper(wnd).Handle;
            if (hwnd == IntPtr.Zero)
                return false;

            return Win32Api.SetWindowPos(hwnd, IntPtr.Zero, (int)dLeft, (int)dTop, (int)dWidth, (int)dHeight,
                                         SWP_NOZORDER | SWP_NOACTIVATE);
        }
    }
}
