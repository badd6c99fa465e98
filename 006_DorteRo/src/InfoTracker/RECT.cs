using System.Runtime.InteropServices;

namespace InfoTracker
{
    /// <summary>
    /// A rectangle in pixels (left, top, right, bottom), laid out as the Win32 RECT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
