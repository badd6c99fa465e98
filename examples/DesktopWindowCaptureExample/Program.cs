using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using DesktopWindowCapture;

// Makes a window on the stand-in desktop (stubs/WindowsDesktop) and takes a frame of it as the capture thread does
// (DwcInfo.CaptureWindow), checking the frame's pixels; then runs DesktopWindowCapture's own Start and Stop, which look
// for a program's main window through Process.MainWindowHandle (always 0 under Mono on Linux, so they find none here).
//   mono DesktopWindowCaptureExample.exe [width] [height]
class Program
{
    [DllImport("desktop")]
    static extern IntPtr DesktopCreateWindow(int left, int top, int width, int height, uint[] pixels);

    static int Main(string[] args)
    {
        int nWidth = args.Length > 0 ? int.Parse(args[0]) : 320;
        int nHeight = args.Length > 1 ? int.Parse(args[1]) : 240;

        // a window with a gradient: red grows to the right, green downwards, blue in a checkerboard
        var pixels = new uint[nWidth * nHeight];
        for (int y = 0; y < nHeight; y++)
            for (int x = 0; x < nWidth; x++)
                pixels[y * nWidth + x] = 0xFF000000u | (uint)(x * 255 / nWidth) << 16 | (uint)(y * 255 / nHeight) << 8 | (uint)((x / 8 + y / 8) % 2 * 255);
        IntPtr hWnd = DesktopCreateWindow(10, 20, nWidth, nHeight, pixels);

        var info = new DwcInfo();
        IntPtr hFrame = IntPtr.Zero;
        int nCalls = 0;
        while (hFrame == IntPtr.Zero && nCalls < 100)
        {
            hFrame = info.CaptureWindow(hWnd, true);
            nCalls++;
        }
        Console.WriteLine("CaptureWindow: a {0} x {1} frame after {2} calls (the size has to stay for 10 calls first)", info.nWindowWidth, info.nWindowHeight, nCalls);
        if (hFrame == IntPtr.Zero)
            return 1;

        var frame = new int[nWidth * nHeight];
        Marshal.Copy(hFrame, frame, 0, frame.Length);
        int nWrong = 0;
        for (int y = 0; y < nHeight; y++)   // bottom-up, 32 bits a pixel (BGRA)
            for (int x = 0; x < nWidth; x++)
                if ((uint)frame[y * nWidth + x] != pixels[(nHeight - 1 - y) * nWidth + x])
                    nWrong++;
        Console.WriteLine("  pixels that differ from the window's: {0} of {1}", nWrong, frame.Length);

        var capture = new DesktopWindowCapture.DesktopWindowCapture();
        capture.OnCallBackEvent = (process, strTitle, hBitmap, nW, nH, bIsStop) =>
        {
            var empty = new byte[nW * nH * 4];
            Marshal.Copy(hBitmap, empty, 0, empty.Length);
            Console.WriteLine("  callback: \"{0}\" {1} x {2} stop={3}, blank={4}", strTitle, nW, nH, bIsStop, Array.TrueForAll(empty, b => b == 0));
            return true;
        };
        Console.WriteLine("MainWindowHandle of this process: {0}; capturable programs: {1}", Process.GetCurrentProcess().MainWindowHandle, capture.GetLegalProcesses().Count);
        Console.WriteLine("Start(\"Stand-in window\"): {0}", capture.Start("Stand-in window", ""));
        Thread.Sleep(1000);
        Console.WriteLine("Stop(\"Stand-in window\", 1): {0}", capture.Stop("Stand-in window", 1));
        return nWrong == 0 ? 0 : 1;
    }
}
