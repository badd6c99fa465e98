using System;
using System.Runtime.InteropServices;

namespace InfoTracker
{
    public enum MonitorDpiType
    {
        EffectiveDpi = 0
    }

    /// <summary>
    /// Native helpers: a window's rectangle and a monitor's DPI.
    /// </summary>
    public static class CPlusHelp
    {
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("Shcore.dll", EntryPoint = "GetDpiForMonitor")]
        private static extern int NativeGetDpiForMonitor(IntPtr hmonitor, MonitorDpiType dpiType, out uint dpiX, out uint dpiY);

        public static bool GetDpiForMonitor(IntPtr hMonitor, MonitorDpiType dpiType, ref uint dpiX, ref uint dpiY)
        {
            uint x, y;
            if (NativeGetDpiForMonitor(hMonitor, dpiType, out x, out y) != 0)
                return false;
            dpiX = x;
            dpiY = y;
            return true;
        }
    }
}
