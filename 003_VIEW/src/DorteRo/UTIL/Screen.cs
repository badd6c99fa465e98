/*
 * Wraps the native monitor API so WPF code can ask which display holds a window, control, point or
 * rectangle, and read that display's full and work-area rectangles. Every lookup produces a Screen
 * from a monitor handle, and assigning Handle fetches the monitor info that Bounds, WorkingArea,
 * DeviceName and Primary then read. A static list, filled by a monitor-enumeration callback,
 * caches all displays. It is refilled only when empty or when RefreshAllScreens is called.
 * ToString and PrimaryScreen read that cached list, so they reflect the displays seen at the last
 * refresh.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;


namespace DorteRo.UTIL
{
    class Screen
    {
        /// <summary>
        /// Monitor handle; IntPtr.Zero marks a Screen that was never resolved to a display.
        /// </summary>
        private IntPtr _handle;

        /// <summary>
        /// Snapshot of the native monitor info, taken at the moment Handle was last set to a
        /// non-zero value.
        /// </summary>
        private Win32Api.MonitorInfoEx MonitorInfo { get; set; }

        public IntPtr Handle
        {
            get
            {
                return _handle;
            }
            // Setting the handle is what loads the monitor data, so every factory below must
            // assign Handle rather than the field.
            private set
            {
                _handle = value;

                Win32Api.MonitorInfoEx info = new Win32Api.MonitorInfoEx();
                // The size field has to be filled in before GetMonitorInfo, which uses it to know
                // how much of the structure to write.
                info.cbSize = 104;
                // A zero handle leaves MonitorInfo unchanged, so a Screen built with IntPtr.Zero
                // reports an all-zero rectangle and no device name.
                if (IntPtr.Zero != _handle)
                {
                    var bRet = Win32Api.GetMonitorInfo(_handle, ref info);

                    DorviTecDebug.Log("bRet {0}, _handle: {1}, deviceName:{2}", bRet, _handle, info.szDevice);

                    // Stored even when the native call fails, since bRet is only logged.
                    MonitorInfo = info;
                }
            }
        }

        /// <summary>
        /// With an object initializer, this constructor runs first with a zero handle, then the
        /// initializer sets the real handle and loads its info.
        /// </summary>
        public Screen()
        {
            Handle = IntPtr.Zero;
            MonitorInfo = new Win32Api.MonitorInfoEx();
        }
        ~Screen()
        {

        }

        /// <summary>
        /// Holding the delegate in a static field keeps it from being garbage-collected while
        /// native code is calling it.
        /// </summary>
        private static Win32Api.MonitorEnumProc _callback = MonitorEnumProc;

        /// <summary>
        /// Shared cache for all Screen instances; it is not locked, so concurrent refreshes would
        /// interleave.
        /// </summary>
        private static List<Screen> _allScreens = new List<Screen>();

        /// <summary>
        /// An empty list is taken to mean "not loaded yet", so enumeration runs at most once until
        /// the list is cleared.
        /// </summary>
        public static List<Screen> AllScreens
        {
            get
            {
                DorviTecDebug.Log("+");

                if (!_allScreens.Any())
                {
                    RefreshAllScreens();
                }
                DorviTecDebug.Log("-");

                return _allScreens;
            }
        }

        /// <summary>
        /// Clears first so the callback's appends rebuild the list from scratch instead of
        /// duplicating entries.
        /// </summary>
        public static void RefreshAllScreens()
        {
            _allScreens.Clear();
            Win32Api.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, _callback, IntPtr.Zero);
        }

        /// <summary>
        /// Called once per display during EnumDisplayMonitors; only the handle is used, and the
        /// rectangle argument is just logged.
        /// </summary>
        private static bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, ref Win32Api.RECT lprcMonitor, IntPtr dwData)
        {
            DorviTecDebug.Log("+");
            DorviTecDebug.Log("hMonitor: {0}, hdcMonitor: {1}, lprcMonitor.Left: {2}, lprcMonitor.Top: {3}, lprcMonitor.Right: {4}, lprcMonitor.Bottom: {5}, dwData: {6}",
                                                 hMonitor, hdcMonitor, lprcMonitor.Left, lprcMonitor.Top, lprcMonitor.Right, lprcMonitor.Bottom, dwData);

            Screen newScreen = new Screen() { Handle = hMonitor };
            _allScreens.Add(newScreen);

            DorviTecDebug.Log("-");

            // Returning true tells the enumeration to continue with the next monitor.
            return true;
        }

        /// <summary>
        /// Full monitor rectangle, converted from edge coordinates to origin plus size.
        /// </summary>
        public System.Drawing.Rectangle Bounds { get
            {
                System.Drawing.Rectangle newInfo;
                Win32RectToRectangle(this.MonitorInfo.rcMonitor, out newInfo);
                return newInfo;
            }
        }

        public string DeviceName { get { return MonitorInfo.szDevice; } }

        public bool Primary
        {
            get {
                // Primary is true only when dwFlags equals exactly 1; any other flag value gives
                // false.
                if(MonitorInfo.dwFlags != 1 )
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Prefers the display flagged primary and otherwise falls back to the first enumerated
        /// one, returning null only when no display was found.
        /// </summary>
        public static Screen PrimaryScreen
        {
            get
            {
                if(!AllScreens.Any())
                {
                    return null;
                }                
                return AllScreens.FirstOrDefault(s => s.Primary) ?? AllScreens[0];
            }
        }

        //Screen :: Win32RectToRectangle
        public static void Win32RectToRectangle(Win32Api.RECT src, out System.Drawing.Rectangle target)
        {
            // Right and bottom edges become sizes, e.g. Left 1920, Right 3840 gives X 1920 and
            // Width 1920.
            target = new System.Drawing.Rectangle
            {
                X = src.Left,
                Y = src.Top,
                Width = src.Right - src.Left,
                Height = src.Bottom - src.Top
            };
        }

        /// <summary>
        /// Monitor area minus reserved regions such as the taskbar, taken from rcWork.
        /// </summary>
        public System.Drawing.Rectangle WorkingArea
        {
            get
            {
                System.Drawing.Rectangle newInfo;
                Win32RectToRectangle(this.MonitorInfo.rcWork, out newInfo);
                return newInfo;
            }
        }

        /// <summary>
        /// Any failure, for example a control that is not hosted in a window, makes this return
        /// null instead of throwing.
        /// </summary>
        public static Screen FromControl(DependencyObject control)
        {
            try
            {
                System.Windows.Window wnd = Window.GetWindow(control);
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(wnd);
                
                return Screen.FromHandle(helper.Handle);

            }
            catch (Exception)
            {
            }

            return null;
        }

        public static Screen FromHandle(IntPtr hwnd)
        {

            // Flag 2 asks for the nearest monitor, so a window that lies off all screens still
            // maps to a display.
            Screen foundScreen = new Screen()
            {
                Handle = Win32Api.MonitorFromWindow(hwnd, 2)
            };
            
            return foundScreen;
        }

        public static Screen FromWindow(System.Windows.Window window)
        {
            var helper = new System.Windows.Interop.WindowInteropHelper(window);
            return Screen.FromHandle(helper.Handle);
        }
        /// <summary>
        /// Returns the screen under the window's centre; if the lookup throws, the pre-made empty
        /// Screen with a zero handle is returned instead of null.
        /// </summary>
        public static Screen GetCurrentScreenInMiddleOfAp(System.Windows.Window window)

        {
            Screen ResultScreen = new Screen();
            RECentral.CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                try
                {
                    Point p = window.PointToScreen(new Point(0, 0));
                    // Adds half the width and height to the top-left corner to reach the centre
                    // point.
                    p.X += window.Width / 2;
                    p.Y += window.Height / 2;
                    ResultScreen = FromPoint(p);
                }
                catch (System.Exception)
                {
                }
            });
            return ResultScreen;

        }

        public static Screen FromPoint(Point point)
        {
            // The cast truncates toward zero, so 10.7 becomes 10 and -0.5 becomes 0.
            Win32Api.POINT newPoint = new Win32Api.POINT { X = (int)point.X, Y = (int)point.Y };
            return FromPoint(newPoint);
        }

        public static Screen FromPoint(Win32Api.POINT point)
        {
            var foundHandle = Win32Api.MonitorFromPoint(point, 2);
            return new Screen { Handle = foundHandle };
        }

        public static Screen FromRectangle(System.Drawing.Rectangle rect)
        {
            Win32Api.RECT newRect = new Win32Api.RECT { Left = rect.Left, Top = rect.Top, Right = rect.Right, Bottom = rect.Bottom };
            return FromRectangle(newRect);
        }

        public static Screen FromRectangle(Win32Api.RECT rect)
        {
            var foundHandle = Win32Api.MonitorFromRect(ref rect, 2);
            Screen foundScreen = new Screen { Handle = foundHandle };

            return foundScreen;
        }

        /// <summary>
        /// If the control cannot be resolved, the zero-window lookup is used so that a Screen is
        /// always returned.
        /// </summary>
        public static System.Drawing.Rectangle GetBounds(DependencyObject ctl)
        {
            Screen foundScreen = FromControl(ctl) ?? FromHandle(IntPtr.Zero);
            return foundScreen.Bounds;
        }

        public static System.Drawing.Rectangle GetBounds(Point pt)
        {
            Screen foundScreen = FromPoint(pt);
            return foundScreen.Bounds;
        }

        public static System.Drawing.Rectangle GetBounds(System.Drawing.Rectangle rect)
        {
            Screen foundScreen = FromRectangle(rect);
            return foundScreen.Bounds;
        }

        public static System.Drawing.Rectangle GetWorkingArea(DependencyObject ctl)
        {
            Screen foundScreen = FromControl(ctl) ?? FromHandle(IntPtr.Zero);
            return foundScreen.WorkingArea;
        }

        public static System.Drawing.Rectangle GetWorkingArea(Point pt)
        {
            Screen foundScreen = FromPoint(pt);
            return foundScreen.WorkingArea;
        }

        public static System.Drawing.Rectangle GetWorkingArea(System.Drawing.Rectangle rect)
        {
            Screen foundScreen = FromRectangle(rect);
            return foundScreen.WorkingArea;
        }

        /// <summary>
        /// Finds this handle's position in the cached list, e.g. the second non-primary display
        /// gives "Screen 1-" plus its device name; handles not in the list give "Empty Screen".
        /// </summary>
        public override string ToString()
        {
            int index;
            for (index = 0; index < AllScreens.Count; index++)
            {
                if (this.Handle == AllScreens[index].Handle)
                {
                    break;
                }
            }
            if (index >= AllScreens.Count)
            {
                return "Empty Screen";
            }

            if (!Primary)
            {
                return string.Format("Screen {0}-{1}", index, MonitorInfo.szDevice);
            }
            return "Primary Screen";

        }
    }
}
