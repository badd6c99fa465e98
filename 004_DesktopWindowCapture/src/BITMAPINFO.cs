using System.Runtime.InteropServices;

namespace DesktopWindowCapture
{
    /// <summary>
    /// BITMAPINFOHEADER (40 bytes); a 32-bit BI_RGB request has no colour table.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct BITMAPINFO
    {
        public uint biSize;
        public int biWidth;
        public int biHeight;
        public ushort biPlanes;
        public ushort biBitCount;
        public uint biCompression;
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;
    }
}
