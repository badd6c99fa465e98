// Stand-in for WindowsHook, the global mouse-hook library that 003's desktop-capture picker uses (not served
// here). It holds only what 003 calls: MouseHook.Enabled installs or removes a Windows low-level mouse hook
// (WH_MOUSE_LL) on the calling thread, which must pump messages (the WPF UI thread does), and the hook raises
// GlobalMouseDown and GlobalMouseMove with the button and screen position. Off Windows the hook can't be set.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WindowsHook
{
    public enum Buttons
    {
        None,
        Left,
        Right,
        Middle
    }

    public static class MouseHook
    {
        public class MouseEventArgs : EventArgs
        {
            public MouseEventArgs(Buttons button, int x, int y)
            {
                Button = button;
                X = x;
                Y = y;
            }

            public Buttons Button { get; private set; }
            public int X { get; private set; }
            public int Y { get; private set; }
        }

        public static event EventHandler<MouseEventArgs> GlobalMouseDown;
        public static event EventHandler<MouseEventArgs> GlobalMouseMove;

        private const int WH_MOUSE_LL = 14;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;

        private delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct MSLLHOOKSTRUCT
        {
            public int x;
            public int y;
            public uint mouseData;
            public uint flags;
            public uint time;
            public IntPtr dwExtraInfo;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        private static readonly LowLevelMouseProc s_proc = HookProc; // kept alive while the hook is set
        private static IntPtr s_hHook = IntPtr.Zero;

        public static bool Enabled
        {
            get { return s_hHook != IntPtr.Zero; }
            set
            {
                if (value == Enabled)
                    return;
                if (value)
                {
                    s_hHook = SetWindowsHookEx(WH_MOUSE_LL, s_proc, GetModuleHandle(null), 0);
                    if (s_hHook == IntPtr.Zero)
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                else
                {
                    UnhookWindowsHookEx(s_hHook);
                    s_hHook = IntPtr.Zero;
                }
            }
        }

        private static IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                MSLLHOOKSTRUCT info = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));
                switch ((int)wParam)
                {
                    case WM_MOUSEMOVE:
                        GlobalMouseMove?.Invoke(null, new MouseEventArgs(Buttons.None, info.x, info.y));
                        break;
                    case WM_LBUTTONDOWN:
                        GlobalMouseDown?.Invoke(null, new MouseEventArgs(Buttons.Left, info.x, info.y));
                        break;
                    case WM_RBUTTONDOWN:
                        GlobalMouseDown?.Invoke(null, new MouseEventArgs(Buttons.Right, info.x, info.y));
                        break;
                    case WM_MBUTTONDOWN:
                        GlobalMouseDown?.Invoke(null, new MouseEventArgs(Buttons.Middle, info.x, info.y));
                        break;
                }
            }
            return CallNextHookEx(s_hHook, nCode, wParam, lParam);
        }
    }
}
