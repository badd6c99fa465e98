using System;
using System.Runtime.InteropServices;
using DesktopWindowCapture;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Takes frames of windows of the stand-in desktop (stubs/WindowsDesktop) through DwcInfo.CaptureWindow,
    /// as the capture thread does for a program's main window.
    /// </summary>
    public class DesktopWindowCaptureTests
    {
        const int SW_HIDE = 0, SW_MINIMIZE = 6, SW_RESTORE = 9;

        [DllImport("desktop")]
        static extern IntPtr DesktopCreateWindow(int left, int top, int width, int height, uint[] pixels);

        [DllImport("desktop")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        static uint[] Pixels(int nWidth, int nHeight)
        {
            var pixels = new uint[nWidth * nHeight];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = 0xFF000000u | (uint)(i * 2654435761u >> 8);
            return pixels;
        }

        /// <summary>
        /// Calls CaptureWindow as the capture thread does, up to the 12th call (the size is taken, then has to stay
        /// for 10 calls), and returns the frame or IntPtr.Zero.
        /// </summary>
        static IntPtr Capture(DwcInfo info, IntPtr hWnd)
        {
            IntPtr hFrame = IntPtr.Zero;
            for (int i = 0; i < 12 && hFrame == IntPtr.Zero; i++)
                hFrame = info.CaptureWindow(hWnd, true);
            return hFrame;
        }

        static void AssertFrame(IntPtr hFrame, uint[] pixels, int nWidth, int nHeight)
        {
            Assert.NotEqual(IntPtr.Zero, hFrame);
            var frame = new int[nWidth * nHeight];
            Marshal.Copy(hFrame, frame, 0, frame.Length);
            for (int y = 0; y < nHeight; y++)   // a bottom-up 32-bit DIB: its first row is the window's bottom row
                for (int x = 0; x < nWidth; x++)
                    Assert.Equal(pixels[(nHeight - 1 - y) * nWidth + x], (uint)frame[y * nWidth + x]);
        }

        [Fact]
        public void CaptureWindow_GivesTheWindowsPixelsOnceItsSizeHasStayed()
        {
            uint[] pixels = Pixels(37, 21);
            IntPtr hWnd = DesktopCreateWindow(200, 100, 37, 21, pixels);
            var info = new DwcInfo();

            for (int i = 0; i < 11; i++)
                Assert.Equal(IntPtr.Zero, info.CaptureWindow(hWnd, true));
            AssertFrame(info.CaptureWindow(hWnd, true), pixels, 37, 21);
            Assert.Equal(37, info.nWindowWidth);
            Assert.Equal(21, info.nWindowHeight);
        }

        [Fact]
        public void CaptureWindow_GivesNoFrameOfAHiddenOrMinimisedWindow()
        {
            uint[] pixels = Pixels(16, 9);
            IntPtr hWnd = DesktopCreateWindow(0, 0, 16, 9, pixels);
            var info = new DwcInfo();

            ShowWindow(hWnd, SW_HIDE);
            Assert.Equal(IntPtr.Zero, Capture(info, hWnd));
            ShowWindow(hWnd, SW_MINIMIZE);
            Assert.Equal(IntPtr.Zero, Capture(info, hWnd));
            Assert.Equal(IntPtr.Zero, Capture(info, IntPtr.Zero));   // no window at all
            ShowWindow(hWnd, SW_RESTORE);
            AssertFrame(Capture(info, hWnd), pixels, 16, 9);
        }
    }
}
