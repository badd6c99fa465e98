using System.Runtime.InteropServices;

namespace DesktopWindowCapture
{
    class Kernal32
    {
        [DllImport("kernel32.dll")]
        public static extern bool QueryPerformanceFrequency(ref ulong lpFrequency);

        [DllImport("kernel32.dll")]
        public static extern bool QueryPerformanceCounter(ref ulong lpPerformanceCount);
    }
}
