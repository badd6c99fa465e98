/*
 * Lets the user pick a capture screen, or a rectangle on one, and returns the choice as a
 * ScreenCaptureSetting. ShowSelectWindow resets the setting and shows this window modally.
 * OnLoaded then either fills the setting at once and closes, or starts a background thread that
 * polls the cursor about every 16 ms. That thread scales pixel positions by the monitor DPI, moves
 * the window to the screen under the cursor or measures the dragged rectangle, and writes the
 * numbers to the view model. Mouse and Escape handlers stop the thread and close the window, and
 * ShowSelectWindow then reads the setting back.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using InfoTracker;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// SelectWindow.xaml 的互動邏輯
    /// </summary>
    public partial class SelectWindow : Window
    {
        #region WindowsAPI DPI
        /// <summary>
        /// Used in the tracing loop to read the DPI of the monitor under the cursor; only
        /// EffectiveDpi is passed in this class.
        /// </summary>
        [DllImport("Shcore.dll", EntryPoint = "GetDpiForMonitor")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, MonitorDpiType dpiType, out uint dpiX, out uint dpiY);

        private enum MonitorDpiType
        {
            EffectiveDpi = 0,
            AngularDpi = 1,
            RawDpi = 2
        }

        /// <summary>
        /// The loop passes MONITOR_DEFAULTTONEAREST, so a cursor point that is on no screen still
        /// yields the closest monitor.
        /// </summary>
        private enum MonitorOptions
        {
            MONITOR_DEFAULTTONULL = 0x00000000,
            MONITOR_DEFAULTTOPRIMARY = 0x00000001,
            MONITOR_DEFAULTTONEAREST = 0x00000002
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowPos(
       IntPtr hWnd,
       IntPtr hWndInsertAfter,
       Int32 X,
       Int32 Y,
       Int32 cx,
       Int32 cy,
       UInt32 uFlags);

        [DllImport("User32.dll")]
        private static extern IntPtr MonitorFromPoint(
            System.Drawing.Point pt,
            MonitorOptions dwFlags);

        /// <summary>
        /// Called with the screen's bounds in physical pixels, unscaled, to place the window over
        /// the screen under the cursor.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// Factors that turn device pixels into WPF units. The constructor seeds them from the main
        /// window, and the tracing thread overwrites them with 96 / monitor DPI on each pass; for
        /// example, 120 DPI gives 0.8.
        /// </summary>
        private double dDpiX = 1;
        private double dDpiY = 1;

        private readonly Object oLock = new Object();
        #endregion

        /// <summary>
        /// Bound as DataContext; the tracing thread writes line positions and border sizes into it.
        /// </summary>
        private SelectWindowViewModel vm = new SelectWindowViewModel();
        
        /// <summary>
        /// The result object, created anew by each call to ShowSelectWindow or
        /// GetScreenInfoAccordingApplication, filled by OnLoaded, the loop and the mouse handlers,
        /// and returned after the dialog closes.
        /// </summary>
        private ScreenCaptureSetting m_ScreenCaptureSetting;
        private Thread thMouseTracing;
        /// <summary>
        /// Read by the loop on every pass; clearing it ends the loop at the next check.
        /// </summary>
        private bool bContinueTracing;
        /// <summary>
        /// Switches the loop between following the screen under the cursor (false) and measuring a
        /// drag (true).
        /// </summary>
        private bool bMouseDownSelected;
        private PresentationSource source;
        private System.Windows.Forms.Screen LastScreen;
        /// <summary>
        /// Decides whether a left click ends the selection (FullScreen) or starts a drag
        /// (RegionScreen).
        /// </summary>
        private ScreenCaptureMode m_Mode;
        /// <summary>
        /// When set, OnLoaded takes the screen under the cursor with no user input.
        /// </summary>
        private bool bIsForceMainFullScreen = false;

        /// <summary>
        /// SelectWindow
        /// </summary>
        public SelectWindow()
        {
            InitializeComponent();
            
            // M11 and M22 give device pixels per WPF unit, e.g. 1.5 at 144 DPI, so the factor
            // becomes 1 / 1.5 ≈ 0.667. Values of zero or less fall back to 1. The main window must
            // already be presented, or FromVisual yields null.
            System.Windows.Media.Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            dDpiX = 1.0 / ((m.M11 <= 0) ? 1 : m.M11);
            dDpiY = 1.0 / ((m.M22 <= 0) ? 1 : m.M22);

            // Set after InitializeComponent so the XAML bindings resolve against vm.
            DataContext = vm;
        }

        /// <summary>
        /// GetScreenInfoAccordingApplication
        /// </summary>
        /// <param name="pAppPosition">pAppPosition </param>
        /// <returns>ScreenCaptureSetting</returns>
        public ScreenCaptureSetting GetScreenInfoAccordingApplication(System.Drawing.Point pAppPosition) 
        {
            // Shows no window: picks the screen holding the given point and selects the whole of
            // it. On an exception the message is logged and the partly filled setting is still
            // returned.
            try
            {
                m_Mode = ScreenCaptureMode.FollowWindow;
                m_ScreenCaptureSetting = new ScreenCaptureSetting();
                
                m_ScreenCaptureSetting.CurrentScreenInfo = System.Windows.Forms.Screen.FromPoint(pAppPosition);
                m_ScreenCaptureSetting.bIsSuccess = true;
                // The Rect is in pixels relative to the chosen screen's own origin, so it always
                // starts at 0,0.
                m_ScreenCaptureSetting.Rect = new Rect(0, 0, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Width, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Height);
                m_ScreenCaptureSetting.ScreenFriendlyName = ScreenInterrogatory2.DeviceFriendlyName(m_ScreenCaptureSetting.CurrentScreenInfo);
            }
            catch (Exception Ex)
            {

                CAVerDebug.Log("Fail, error message :" + Ex.Message);
            }

            return m_ScreenCaptureSetting;
        }

        /// <summary>
        /// ShowSelectWindow
        /// </summary>
        /// <param name="Mode">ScreenCaptureMode</param>
        /// <param name="_bForceMainFullScreen">_bForceMainFullScreen</param>
        /// <returns>ScreenCaptureSetting</returns>
        public ScreenCaptureSetting ShowSelectWindow(ScreenCaptureMode Mode,bool _bForceMainFullScreen = false)
        {
            try
            {
                m_Mode = Mode;
                // A fresh setting per call keeps a previous selection from leaking into this one.
                m_ScreenCaptureSetting = new ScreenCaptureSetting();

                this.bIsForceMainFullScreen = _bForceMainFullScreen;

                if (Mode == ScreenCaptureMode.FullScreen)
                {
                    // In FullScreen mode the elements bound to NeedVisible are collapsed.
                    vm.NeedVisible = Visibility.Collapsed;
                }

                // FollowWindow returns the empty new setting without showing anything.
                if (m_Mode != ScreenCaptureMode.FollowWindow)
                {
                    // Blocks until OnLoaded, a mouse handler or Escape calls Close; by then those
                    // paths have filled m_ScreenCaptureSetting.
                    ShowDialog();

                    m_ScreenCaptureSetting.ScreenFriendlyName = ScreenInterrogatory2.DeviceFriendlyName(m_ScreenCaptureSetting.CurrentScreenInfo);

                    CAVerDebug.Log("bIsSuccess => " + m_ScreenCaptureSetting.bIsSuccess);
                    CAVerDebug.Log("Screen FriendlyName => " + ScreenInterrogatory2.DeviceFriendlyName(m_ScreenCaptureSetting.CurrentScreenInfo));
                    CAVerDebug.Log("Screen DeviceName => " + m_ScreenCaptureSetting.CurrentScreenInfo.DeviceName);
                    CAVerDebug.Log("Resolution => {0}x{1} ", m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Width, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Height);
                    CAVerDebug.Log("Selected Region => {0}x{1}", m_ScreenCaptureSetting.Rect.Width, m_ScreenCaptureSetting.Rect.Height);
                    CAVerDebug.Log("Selected Region Point => ({0},{1})", m_ScreenCaptureSetting.Rect.X, m_ScreenCaptureSetting.Rect.Y);

                    if (m_Mode == ScreenCaptureMode.RegionScreen)
                    {
                        // A click with no drag leaves width or height at 0; the whole screen is
                        // then used, e.g. 0,0,1920,1080 on a 1920x1080 screen.
                        if (m_ScreenCaptureSetting.Rect.Width == 0 || m_ScreenCaptureSetting.Rect.Height == 0)
                        {
                            // 場地Fix
                            m_ScreenCaptureSetting.Rect = new Rect(0, 0, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Width, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Height);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                CAVerDebug.Log("Fail, error message :" + Ex.Message);
            }

            return m_ScreenCaptureSetting;
        }

        /// <summary>
        /// OnLoaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The system cursor is hidden while the window is used for selection.
            this.Cursor = Cursors.None;

            var screens = System.Windows.Forms.Screen.AllScreens;

            // Forced mode takes the whole screen under the cursor and closes at once, before any
            // tracing starts.
            if (this.bIsForceMainFullScreen) 
            {
                m_ScreenCaptureSetting.CurrentScreenInfo = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);
                m_ScreenCaptureSetting.bIsSuccess = true;
                m_ScreenCaptureSetting.Rect = new Rect(0, 0, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Width, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Height);
                m_ScreenCaptureSetting.ScreenFriendlyName = ScreenInterrogatory2.DeviceFriendlyName(m_ScreenCaptureSetting.CurrentScreenInfo);

                Close();
                return;
            }

            // Tracing runs only when there is a choice to make: more than one screen, or a region
            // to drag. Otherwise the single screen is taken whole and the window closes from
            // within Loaded.
            if (screens.Count() > 1 || m_Mode == ScreenCaptureMode.RegionScreen)
            {
                StartTracingMouse();
            }
            else
            {
                m_ScreenCaptureSetting.CurrentScreenInfo = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);
                m_ScreenCaptureSetting.bIsSuccess = true;
                m_ScreenCaptureSetting.Rect = new Rect(0, 0, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Width, m_ScreenCaptureSetting.CurrentScreenInfo.Bounds.Height);
                m_ScreenCaptureSetting.ScreenFriendlyName = ScreenInterrogatory2.DeviceFriendlyName(m_ScreenCaptureSetting.CurrentScreenInfo);

                Close();
            }
        }
       
        /// <summary>
        /// To show dpi point
        /// </summary>
        /// <param name="p">Point</param>
        /// <returns>Point</returns>
        public System.Drawing.Point ToDpiPoint(System.Drawing.Point p)
        {
            // Multiplies by the current factors and truncates toward zero; at factor 0.5,
            // (301,151) becomes (150,75). The factors can change while the tracing thread runs.
            p.X = (int)(p.X * dDpiX);
            p.Y = (int)(p.Y * dDpiY);
            return p;
        }

        /// <summary>
        /// Start tracing mouse
        /// </summary>
        public void StartTracingMouse()
        {
            // A running tracer is stopped first: its flag is cleared, it gets up to 100 ms to
            // leave the loop, and is then aborted.
            if (thMouseTracing != null && thMouseTracing.IsAlive)
            {
                bContinueTracing = false;
                thMouseTracing.Join(100);
                thMouseTracing.Abort();
            }

            thMouseTracing = new Thread(oParam =>
            {
                // The screen under the cursor when the thread starts becomes the first selected
                // screen.
                vm.SelectedScreen = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);

                bContinueTracing = true;
                while (bContinueTracing)
                {
                    vm.CurrentScreen = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);

                    System.Drawing.Point pCursorPoint = System.Windows.Forms.Cursor.Position;

                    IntPtr hMonitor = MonitorFromPoint(pCursorPoint, MonitorOptions.MONITOR_DEFAULTTONEAREST);
                    uint dpiX = 1, dpiY = 1;
                    GetDpiForMonitor(hMonitor, MonitorDpiType.EffectiveDpi, out dpiX, out dpiY);

                    // For example, 120 DPI gives 96 / 120 = 0.8.
                    dDpiX = 96.0 / dpiX;
                    dDpiY = 96.0 / dpiY;

                    System.Drawing.Rectangle screenRect = vm.CurrentScreen.Bounds;
                    // Cursor X relative to the selected screen's left edge, scaled; with left edge
                    // 1920, cursor 2420 and factor 0.8 this is 400. At or left of the edge it uses
                    // the scaled edge coordinate instead.
                    vm.nLineX1 = System.Windows.Forms.Cursor.Position.X <= vm.SelectedScreen.Bounds.Left ? (int)(vm.SelectedScreen.Bounds.Left * dDpiX) : (int)((System.Windows.Forms.Cursor.Position.X - vm.SelectedScreen.Bounds.Left) * dDpiX);
                    vm.nLineX2 = (int)(vm.CurrentScreen.Bounds.Width * dDpiX);
                    vm.nLineY1 = System.Windows.Forms.Cursor.Position.Y <= vm.SelectedScreen.Bounds.Top ? (int)(vm.SelectedScreen.Bounds.Top * dDpiY) : (int)((System.Windows.Forms.Cursor.Position.Y - vm.SelectedScreen.Bounds.Top) * dDpiY);
                    vm.nLineY2 = (int)(vm.CurrentScreen.Bounds.Height * dDpiY);

                    // Short guide segments reach 35 units either side of nLineX1 or nLineY1,
                    // floored at 0; e.g. nLineX1 = 400 gives 365 to 435. The upper end becomes the
                    // scaled screen size when the sum passes the screen's pixel size.
                    vm.nCursorLineX1 = ((vm.nLineX1 - 35) <= 0) ? 0 : vm.nLineX1 - 35;
                    vm.nCursorLineX2 = ((vm.nLineX1 + 35) > vm.SelectedScreen.Bounds.Width) ? (int)(vm.SelectedScreen.Bounds.Width * dDpiX) : vm.nLineX1 + 35;
                    vm.nCursorLineY1 = ((vm.nLineY1 - 35) <= 0) ? 0 : vm.nLineY1 - 35;
                    vm.nCursorLineY2 = ((vm.nLineY1 + 35) > vm.SelectedScreen.Bounds.Height) ? (int)(vm.SelectedScreen.Bounds.Height * dDpiY) : vm.nLineY1 + 35;

                    int nTop, nLeft, nHeight, nWidth;
                    // With no drag in progress the window tracks whichever screen the cursor is
                    // on.
                    if (!bMouseDownSelected)
                    {
                        nTop = (int)(screenRect.Top * dDpiY);
                        nLeft = (int)(screenRect.Left * dDpiX);
                        nHeight = (int)(screenRect.Height * dDpiY);
                        nWidth = (int)(screenRect.Width * dDpiX);

                        // Crossing onto another screen makes it the selected screen and the screen
                        // stored in the result.
                        if (vm.SelectedScreen != vm.CurrentScreen)
                        {
                            vm.SelectedScreen = vm.CurrentScreen;
                            m_ScreenCaptureSetting.CurrentScreenInfo = vm.SelectedScreen;
                        }

                        try
                        {
                            bool fIsCanHander = false;
                            // The window work is passed to InvokeIfNecessary; any exception is
                            // swallowed so the loop keeps polling.
                            RECentral.CRecMain.Singleton.InvokeIfNecessary(fIsCanHander, new System.Action(() =>
                            {
                                var hWnd = new WindowInteropHelper(this).Handle;
                                // The window is moved on every pass, even when the screen has not
                                // changed.
                                MoveWindow(hWnd, screenRect.X, screenRect.Y, screenRect.Width, screenRect.Height, true);

                                // All four borders get the full scaled screen size while no region
                                // is being dragged.
                                vm.nTopHeight = nHeight;
                                vm.nRightWidth = nWidth;
                                vm.nLeftWidth = nWidth;
                                vm.nBottomHeight = nHeight;

                                if (m_Mode == ScreenCaptureMode.FullScreen)
                                {
                                    // FullScreen mode keeps the result as the whole current screen
                                    // in pixels, from 0,0.
                                    m_ScreenCaptureSetting.Rect = new Rect(0, 0, vm.CurrentScreen.Bounds.Width, vm.CurrentScreen.Bounds.Height);
                                }
                            }));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // Each border is the scaled distance from a screen edge to the nearer side
                        // of the selection, using vm.m_pMouseDownPoint. On a 1920x1080 screen at
                        // 0,0 with that point at (100,200), cursor at (500,600) and factor 1: top
                        // 200, bottom 480, left 100, right 1420.
                        int nTopHeight, nLeftWidth, nBottomHeight, nRightWidth;
                        nTopHeight = (vm.m_pMouseDownPoint.Y <= System.Windows.Forms.Cursor.Position.Y) ? (int)((vm.m_pMouseDownPoint.Y - vm.SelectedScreen.Bounds.Top) * dDpiY) : (int)((System.Windows.Forms.Cursor.Position.Y - vm.SelectedScreen.Bounds.Top) * dDpiY);
                        nBottomHeight = (vm.m_pMouseDownPoint.Y <= System.Windows.Forms.Cursor.Position.Y) ? (int)((vm.SelectedScreen.Bounds.Height - (System.Windows.Forms.Cursor.Position.Y - vm.SelectedScreen.Bounds.Top)) * dDpiY) : (int)((vm.SelectedScreen.Bounds.Height - (vm.m_pMouseDownPoint.Y - vm.SelectedScreen.Bounds.Top)) * dDpiY);
                        nLeftWidth = (vm.m_pMouseDownPoint.X <= System.Windows.Forms.Cursor.Position.X) ? (int)((vm.m_pMouseDownPoint.X - vm.SelectedScreen.Bounds.Left) * dDpiX) : (int)((System.Windows.Forms.Cursor.Position.X - vm.SelectedScreen.Bounds.Left) * dDpiX);
                        nRightWidth = (vm.m_pMouseDownPoint.X <= System.Windows.Forms.Cursor.Position.X) ? (int)((vm.SelectedScreen.Bounds.Width - (System.Windows.Forms.Cursor.Position.X - vm.SelectedScreen.Bounds.Left)) * dDpiX) : (int)((vm.SelectedScreen.Bounds.Width - (vm.m_pMouseDownPoint.X - vm.SelectedScreen.Bounds.Left)) * dDpiX);

                        System.Drawing.Point ddp = System.Windows.Forms.Cursor.Position;

                        // The cursor is clamped into the selected screen's pixel bounds, so a drag
                        // past an edge stops at that edge.
                        int x = ddp.X <= vm.SelectedScreen.Bounds.Left ? vm.SelectedScreen.Bounds.Left : System.Windows.Forms.Cursor.Position.X;
                        x = x >= vm.SelectedScreen.Bounds.Right ? vm.SelectedScreen.Bounds.Right : x;

                        int y = System.Windows.Forms.Cursor.Position.Y <= vm.SelectedScreen.Bounds.Top ? vm.SelectedScreen.Bounds.Top : System.Windows.Forms.Cursor.Position.Y;
                        y = y < vm.SelectedScreen.Bounds.Bottom ? y : vm.SelectedScreen.Bounds.Bottom;

                        System.Drawing.Point pp = new System.Drawing.Point(x, y);

                        // Size and top-left corner in unscaled pixels, the same whichever way the
                        // drag goes: down at (100,200) and cursor at (500,600), or the reverse,
                        // both give 400x400 at (100,200).
                        nHeight = (pp.Y >= vm.pMouseDownPoint.Y) ? pp.Y - vm.pMouseDownPoint.Y : vm.pMouseDownPoint.Y - pp.Y;
                        nWidth = (pp.X >= vm.pMouseDownPoint.X) ? pp.X - vm.pMouseDownPoint.X : vm.pMouseDownPoint.X - pp.X;
                        nLeft = (vm.pMouseDownPoint.X <= pp.X) ? vm.pMouseDownPoint.X : pp.X;
                        nTop = (vm.pMouseDownPoint.Y <= pp.Y) ? vm.pMouseDownPoint.Y : pp.Y;

                        try
                        {
                            bool fIsCanHander = false;
                            RECentral.CRecMain.Singleton.InvokeIfNecessary(fIsCanHander, new System.Action(() =>
                            {
                                // Capturing the mouse keeps button events coming to this window
                                // while the cursor is dragged.
                                Mouse.Capture(this);

                                vm.nTopHeight = nTopHeight;
                                vm.nRightWidth = nRightWidth;
                                vm.nLeftWidth = nLeftWidth;
                                vm.nBottomHeight = nBottomHeight;

                                if (m_Mode == ScreenCaptureMode.RegionScreen)
                                {
                                    // Stored relative to the selected screen's origin: with left
                                    // edge 1920 and nLeft 2020, X becomes 100.
                                    m_ScreenCaptureSetting.Rect = new Rect(nLeft - vm.SelectedScreen.Bounds.Left, nTop - vm.SelectedScreen.Bounds.Top, nWidth, nHeight);
                                }
                            }));
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // About 60 passes per second.
                    Thread.Sleep(16);
                }
            });

            // A background thread does not keep the process alive if the window is gone.
            thMouseTracing.IsBackground = true;
            thMouseTracing.Start();
        }
        #region Event
        /// <summary>
        /// When mouse on left button down
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void MouseLeftDownEvent(object sender, MouseButtonEventArgs e)
        {
            switch (m_Mode)
            {
                // In FullScreen a left click accepts the screen currently shown: the tracer is
                // stopped, success is flagged and the dialog closes.
                case ScreenCaptureMode.FullScreen:
                    {
                        if (thMouseTracing != null && thMouseTracing.IsAlive)
                        {
                            bContinueTracing = false;
                            thMouseTracing.Join(100);
                            thMouseTracing.Abort();
                        }

                        m_ScreenCaptureSetting.bIsSuccess = true;

                        Close();
                    }
                    break;

                case ScreenCaptureMode.RegionScreen:
                    // Records the drag start in screen pixels; the next pass of the loop switches
                    // to measuring the selection.
                    vm.pMouseDownPoint = System.Windows.Forms.Cursor.Position;
                    bMouseDownSelected = true;
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// When mouse on left button up
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void MouseLeftUpEvent(object sender, MouseButtonEventArgs e)
        {
            // Ends the selection only if a drag started. The tracer stops before Close so the Rect
            // keeps the value of its last pass.
            if (bMouseDownSelected)
            {
                vm.pMouseUpPoint = System.Windows.Forms.Cursor.Position;
                bMouseDownSelected = false;

                if (thMouseTracing != null && thMouseTracing.IsAlive)
                {
                    bContinueTracing = false;
                    thMouseTracing.Join(100);
                    thMouseTracing.Abort();
                }

                m_ScreenCaptureSetting.bIsSuccess = true;

                Close();
            }
        }
        /// <summary>
        /// When mouse on right button down
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void MouseRightDownEvent(object sender, MouseButtonEventArgs e)
        {
            // Abandons a drag in progress; the loop goes back to following the screen and the
            // window stays open.
            bMouseDownSelected = false;
        }

        /// <summary>
        /// PreKeyDownEvent
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void PreKeyDownEvent(object sender, KeyEventArgs e)
        {
            // ImeProcessedKey also catches an Escape that an IME handled. This path closes without
            // setting bIsSuccess.
            if (e.ImeProcessedKey == Key.Escape || e.Key == Key.Escape)
            {
                if (thMouseTracing != null && thMouseTracing.IsAlive)
                {
                    bContinueTracing = false;
                    thMouseTracing.Join(100);
                    thMouseTracing.Abort();
                }

                Close();
            }
        }
        #endregion

    }

}
