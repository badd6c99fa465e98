/*
 * Keeps the main window's title-bar state in sync with its window state, size and zoom, and
 * exposes that state as bindable properties that raise change notifications. Setting CurWinState
 * is the central path. It records the previous state, replaces the requested state with the
 * remembered pre-minimize state when leaving Minimized, refreshes the header buttons, and then
 * moves the window. Maximizing fills the screen's working area, and restoring from Maximized puts
 * back the saved normal bounds. dWidth and dHeight clamp stored base sizes and scale them by
 * dZoomSize. Changing the zoom re-raises these values and asks CRecMain.Singleton to resize the
 * application.
 */
namespace VIEWMODELS.VIEWMODEL
{
    using DorteRo;
    using DorteRo.UTIL;
    using InfoTracker;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;

    internal class CRecMainWindowViewModel : ViewModel
    {
        /// <summary>
        /// Last captured normal-mode window bounds in screen pixels from GetWindowRect, used by
        /// SetWindowPos when leaving Maximized; for example Left 100 and Right 1300 store a width
        /// of 1200.
        /// </summary>
        private int nPreNormalTop;
        private int nPreNormalLeft;
        private int nPreNormalWidth;
        private int nPreNormalHeight;
        private WindowState m_eCurWinState;
        /// <summary>
        /// Public field holding the state the window was in before it was minimized, so leaving
        /// Minimized can return to it instead of to whatever state was requested.
        /// </summary>
        public WindowState m_ePreBeforeMininumWinState;
        /// <summary>
        /// State held just before the latest change to CurWinState; it selects which restore or
        /// capture branch runs.
        /// </summary>
        private WindowState m_ePreWinState;
        /// <summary>
        /// Page mode value; only 0 lets RefreshTileHeaderButtons change the simple-mode and pin
        /// visibilities.
        /// </summary>
        private int m_nPageMode;
        private Visibility m_eNormalBtnVisibility;
        private Visibility m_eMaximalBtnVisibility;
        private Visibility m_eIntroductionBtnVisibility = Visibility.Collapsed;
        private Visibility m_eUploadTaskWindowVisibility = Visibility.Collapsed;
        private Visibility m_ePinTopmostVisibility;
        private Visibility m_eSimplyModeVisibility;
        private bool m_bIsSimplyMode;
        private bool m_bIsDoModal;
        private bool m_bSimplyModeIsEnable = true;
        private bool m_bIsEnabledMaximalBtn = true;
        private Thickness m_tkWinBorderThickness = new Thickness(5.0);
        private string m_strPageUri = "";
        /// <summary>
        /// Unzoomed base size; the dHeight and dWidth setters keep it within 700–1440 and
        /// 1200–2560.
        /// </summary>
        private double m_dHeight = 700.0;
        private double m_dWidth = 1200.0;
        /// <summary>
        /// Maximum size limits handed to bindings as they are, with no clamping or zoom.
        /// </summary>
        private double m_dMaxdHeight = 2160.0;
        private double m_dMaxWidth = 0xf00;
        /// <summary>
        /// Zoom factor, kept at 0.6 or above by its setter, so the reciprocal in dZoomSizeOpposite
        /// never divides by zero.
        /// </summary>
        private double m_dZoomSize = 1.0;
        private Visibility m_VisibleUpload = Visibility.Hidden;
        private bool m_bIsEnabledWizard = true;
        /// <summary>
        /// Initialised to true; no code in this class reads it.
        /// </summary>
        private bool m_bIsSpeedTestRunning = true;
        private bool m_bIsEnabledCircle = true;

        /// <summary>
        /// Window state bound to the view; the setter decides where the window goes and which
        /// header buttons show.
        /// </summary>
        public WindowState CurWinState
        {
            get => 
                this.m_eCurWinState;
            set
            {
                // Setting the current state again does nothing: no repositioning and no
                // notification.
                if (this.m_eCurWinState != value)
                {
                    this.m_ePreWinState = this.m_eCurWinState;
                    // Coming out of Minimized, the requested value is replaced by the state
                    // remembered before minimizing, and that memory resets to Normal; Maximized
                    // then Minimized then a request for Normal ends up Maximized.
                    if (this.m_ePreWinState == WindowState.Minimized)
                    {
                        value = this.m_ePreBeforeMininumWinState;
                        this.m_ePreBeforeMininumWinState = WindowState.Normal;
                    }
                    this.m_eCurWinState = value;
                    // Button visibilities are refreshed before any notification so bindings read
                    // visibilities that match the new state.
                    this.RefreshTileHeaderButtons();
                    // Only non-maximized states raise the CurWinState notification here; the
                    // maximized path raises only IsCanResize.
                    if (value != WindowState.Maximized)
                    {
                        base.OnPropertyChanged("CurWinState");
                        if (value == WindowState.Minimized)
                        {
                            // Remember where we minimized from so the next change out of Minimized
                            // can return there.
                            this.m_ePreBeforeMininumWinState = this.m_ePreWinState;
                        }
                        // Leaving Maximized for Normal restores the bounds captured before
                        // maximizing.
                        if ((this.m_ePreWinState == WindowState.Maximized) && (value == WindowState.Normal))
                        {
                            RECentral.NativeFunctions.SetWindowPos(System.Windows.Application.Current.MainWindow, this.nPreNormalLeft, this.nPreNormalTop, this.nPreNormalWidth, this.nPreNormalHeight);
                        }
                        else if ((value == WindowState.Normal) && (this.m_ePreWinState != WindowState.Minimized))
                        {
                            WindowInteropHelper helper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                            if (helper.Handle != IntPtr.Zero)
                            {
                                IntPtr handle = helper.Handle;
                                Win32Api.RECT rect = new Win32Api.RECT();
                                Win32Api.GetWindowRect(handle, ref rect);
                                this.nPreNormalTop = rect.Top;
                                this.nPreNormalLeft = rect.Left;
                                this.nPreNormalWidth = rect.Right - rect.Left;
                                this.nPreNormalHeight = rect.Bottom - rect.Top;
                            }
                        }
                    }
                    else
                    {
                        // Maximize path: the window is sized to its screen's working area rather
                        // than left to the default maximize.
                        Screen screen = Screen.FromWindow(System.Windows.Application.Current.MainWindow);
                        WindowInteropHelper helper2 = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                        if (helper2.Handle != IntPtr.Zero)
                        {
                            IntPtr handle2 = helper2.Handle;
                            Win32Api.RECT rect2 = new Win32Api.RECT();
                            Win32Api.GetWindowRect(handle2, ref rect2);
                            // Bounds are captured only when coming straight from Normal, before
                            // SetWindowPos overwrites them, so a later restore has the real normal
                            // rectangle.
                            if (this.m_ePreWinState == WindowState.Normal)
                            {
                                this.nPreNormalTop = rect2.Top;
                                this.nPreNormalLeft = rect2.Left;
                                this.nPreNormalWidth = rect2.Right - rect2.Left;
                                this.nPreNormalHeight = rect2.Bottom - rect2.Top;
                            }
                            // The monitor for the window rectangle is looked up only to query its
                            // effective DPI, which is logged and not used for sizing.
                            IntPtr monitor = Win32Api.MonitorFromRect(ref rect2, 1);
                            uint dpiX = 0;
                            uint dpiY = 0;
                            CPlusHelp.GetDpiForMonitor(monitor, MonitorDpiType.EffectiveDpi, ref dpiX, ref dpiY);
                            CAVerDebug.Log("[TestScreen] GetDpiForMonitor EffectiveDpi dpix = {0} dpiY = {1}", new object[] { dpiX, dpiY });
                        }
                        CAVerDebug.Log("[TestScreen2] screen.WorkingArea.X = {0} screen.WorkingArea.Y = {1} screen.WorkingArea.Width = {2} screen.WorkingArea.Height = {3}", new object[] { screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height });
                        // Position and size come straight from the working-area values of the
                        // screen found for the main window.
                        RECentral.NativeFunctions.SetWindowPos(System.Windows.Application.Current.MainWindow, screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
                    }
                    // Raised on every effective change because resize mode depends on whether the
                    // new state is Maximized.
                    base.OnPropertyChanged("IsCanResize");
                }
            }
        }

        /// <summary>
        /// A maximized window gets NoResize so its edges cannot be dragged; every other state gets
        /// CanMinimize.
        /// </summary>
        public ResizeMode IsCanResize =>
            (this.CurWinState == WindowState.Maximized) ? ResizeMode.NoResize : ResizeMode.CanMinimize;

        public WindowState PreBeforeMinimumWinState =>
            this.m_ePreBeforeMininumWinState;

        public WindowState PreWinState =>
            this.m_ePreWinState;

        /// <summary>
        /// Plain setter with no notification; the value is only read when RefreshTileHeaderButtons
        /// next runs.
        /// </summary>
        public int PageMode
        {
            get => 
                this.m_nPageMode;
            set
            {
                this.m_nPageMode = value;
            }
        }

        /// <summary>
        /// Restore-button visibility; the setter notifies only on an actual change.
        /// </summary>
        public Visibility eNormalBtnVisibility
        {
            get => 
                this.m_eNormalBtnVisibility;
            set
            {
                if (this.m_eNormalBtnVisibility != value)
                {
                    this.m_eNormalBtnVisibility = value;
                    base.OnPropertyChanged("eNormalBtnVisibility");
                }
            }
        }

        public Visibility eMaximalBtnVisibility
        {
            get => 
                this.m_eMaximalBtnVisibility;
            set
            {
                if (this.m_eMaximalBtnVisibility != value)
                {
                    this.m_eMaximalBtnVisibility = value;
                    base.OnPropertyChanged("eMaximalBtnVisibility");
                }
            }
        }

        /// <summary>
        /// Unlike the button visibilities above, this and the following setters notify even when
        /// the value is unchanged.
        /// </summary>
        public Visibility eIntroductionBtnVisibility
        {
            get => 
                this.m_eIntroductionBtnVisibility;
            set
            {
                this.m_eIntroductionBtnVisibility = value;
                base.OnPropertyChanged("eIntroductionBtnVisibility");
            }
        }

        public Visibility eUploadTaskWindowVisibility
        {
            get => 
                this.m_eUploadTaskWindowVisibility;
            set
            {
                this.m_eUploadTaskWindowVisibility = value;
                base.OnPropertyChanged("eUploadTaskWindowVisibility");
            }
        }

        /// <summary>
        /// The pin state lives on CRecMain.Singleton, so this view model cannot see it change;
        /// callers invoke this after toggling it so both pin bindings re-read.
        /// </summary>
        public void UpdatePin()
        {
            base.OnPropertyChanged("IsPinOn");
            base.OnPropertyChanged("IsPinOff");
        }

        /// <summary>
        /// IsPinOn and IsPinOff are always opposite, which lets two controls bind to the same flag.
        /// </summary>
        public bool IsPinOn =>
            RECentral.CRecMain.Singleton.IsPinTopmost;

        public bool IsPinOff =>
            !RECentral.CRecMain.Singleton.IsPinTopmost;

        public Visibility ePinTopmostVisibility
        {
            get => 
                this.m_ePinTopmostVisibility;
            set
            {
                this.m_ePinTopmostVisibility = value;
                base.OnPropertyChanged("ePinTopmostVisibility");
            }
        }

        public Visibility eSimplyModeVisibility
        {
            get => 
                this.m_eSimplyModeVisibility;
            set
            {
                this.m_eSimplyModeVisibility = value;
                base.OnPropertyChanged("eSimplyModeVisibility");
            }
        }

        /// <summary>
        /// Whether the simple-mode control is enabled; true by default.
        /// </summary>
        public bool bSimplyModeIsEnable
        {
            get => 
                this.m_bSimplyModeIsEnable;
            set
            {
                this.m_bSimplyModeIsEnable = value;
                base.OnPropertyChanged("bSimplyModeIsEnable");
            }
        }

        /// <summary>
        /// Enabled state of the maximize button, set from bIsSimplyMode in
        /// RefreshTileHeaderButtons.
        /// </summary>
        public bool bIsEnabledMaximalBtn
        {
            get => 
                this.m_bIsEnabledMaximalBtn;
            set
            {
                if (this.m_bIsEnabledMaximalBtn != value)
                {
                    this.m_bIsEnabledMaximalBtn = value;
                    base.OnPropertyChanged("bIsEnabledMaximalBtn");
                }
            }
        }

        public Thickness WinBorderThickness
        {
            get => 
                this.m_tkWinBorderThickness;
            set
            {
                this.m_tkWinBorderThickness = value;
                base.OnPropertyChanged("WinBorderThickness");
            }
        }

        public string strPageUri
        {
            get => 
                this.m_strPageUri;
            set
            {
                this.m_strPageUri = value;
                base.OnPropertyChanged("strPageUri");
            }
        }

        /// <summary>
        /// Re-raises both sizes so bindings recompute the zoomed values after something outside
        /// these setters changes.
        /// </summary>
        public void updateSizeProperty()
        {
            base.OnPropertyChanged("dHeight");
            base.OnPropertyChanged("dWidth");
        }

        /// <summary>
        /// The getter clamps the stored height to 700–1440 and multiplies it by the zoom; with 900
        /// stored and zoom 1.25 it returns 1125. The setter stores the given value clamped but not
        /// divided by the zoom, so 500 becomes 700.
        /// </summary>
        public double dHeight
        {
            get
            {
                if (this.m_dHeight < 700.0)
                {
                    CAVerDebug.Log("get 700 dHeight = {0}", new object[] { 700.0 * this.dZoomSize });
                    return (700.0 * this.dZoomSize);
                }
                if (this.m_dHeight > 1440.0)
                {
                    CAVerDebug.Log("get 700 dHeight = {0}", new object[] { 1440.0 * this.dZoomSize });
                    return (1440.0 * this.dZoomSize);
                }
                CAVerDebug.Log("get m_dHeight dHeight = {0}", new object[] { this.m_dHeight * this.dZoomSize });
                return (this.m_dHeight * this.dZoomSize);
            }
            set
            {
                this.m_dHeight = value;
                if (this.m_dHeight < 700.0)
                {
                    this.m_dHeight = 700.0;
                }
                if (this.m_dHeight > 1440.0)
                {
                    this.m_dHeight = 1440.0;
                }
                CAVerDebug.Log("set m_dHegiht = {0}", new object[] { this.m_dHeight });
                base.OnPropertyChanged("dHeight");
            }
        }

        /// <summary>
        /// Same scheme as dHeight with a 1200–2560 range; setting 3000 stores 2560, and with zoom
        /// 0.8 the getter returns 2048.
        /// </summary>
        public double dWidth
        {
            get
            {
                if (this.m_dWidth < 1200.0)
                {
                    CAVerDebug.Log("[TestScreen] get 1200 dWidth = {0}", new object[] { 1200.0 * this.dZoomSize });
                    return (1200.0 * this.dZoomSize);
                }
                if (this.m_dWidth > 2560.0)
                {
                    CAVerDebug.Log("[TestScreen] get 2560 dWidth = {0}", new object[] { 2560.0 * this.dZoomSize });
                    return (2560.0 * this.dZoomSize);
                }
                CAVerDebug.Log("[TestScreen] get m_dWidth  dWidth = {0}", new object[] { this.m_dWidth * this.dZoomSize });
                return (this.m_dWidth * this.dZoomSize);
            }
            set
            {
                this.m_dWidth = value;
                if (this.m_dWidth < 1200.0)
                {
                    this.m_dWidth = 1200.0;
                }
                if (this.m_dWidth > 2560.0)
                {
                    this.m_dWidth = 2560.0;
                }
                CAVerDebug.Log("set m_dWidth = {0}", new object[] { this.m_dWidth });
                base.OnPropertyChanged("dWidth");
            }
        }

        public double dMaxdHeight
        {
            get
            {
                return this.m_dMaxdHeight;
            }
            set
            {
                this.m_dMaxdHeight = value;
                base.OnPropertyChanged("dMaxdHeight");
            }
        }

        public double dMaxWidth
        {
            get
            {
                return this.m_dMaxWidth;
            }
            set
            {
                this.m_dMaxWidth = value;
                base.OnPropertyChanged("dMaxWidth");
            }
        }

        /// <summary>
        /// Reciprocal of the zoom, for bindings that must undo the scaling; zoom 0.8 gives 1.25 and
        /// the 0.6 floor gives about 1.667.
        /// </summary>
        public double dZoomSizeOpposite
        {
            get
            {
                CAVerDebug.Log("[TestScreen] get dZoomSizeOpposite = {0}", new object[] { 1.0 / this.m_dZoomSize });
                return (1.0 / this.m_dZoomSize);
            }
        }

        /// <summary>
        /// Re-raises every zoom-dependent property and resizes the application without changing the
        /// zoom, for when something outside this class has changed what the zoom means.
        /// </summary>
        public void UpdateZoomSize()
        {
            CAVerDebug.Log("[TestScreen] UpdateZoomSize +", new object[0]);
            base.OnPropertyChanged("dZoomSize");
            base.OnPropertyChanged("dZoomSizeOpposite");
            base.OnPropertyChanged("dWidth");
            base.OnPropertyChanged("dHeight");
            RECentral.CRecMain.Singleton.UpdateApSizeAccordingScreen();
            CAVerDebug.Log("[TestScreen] UpdateZoomSize -", new object[0]);
        }

        /// <summary>
        /// Values below 0.6 are raised to 0.6. The equality check runs before clamping, so setting
        /// 0.5 twice repeats the notifications and the resize both times.
        /// </summary>
        public double dZoomSize
        {
            get
            {
                CAVerDebug.Log("[TestScreen] get m_dZoomSize = {0}", new object[] { this.m_dZoomSize });
                return this.m_dZoomSize;
            }
            set
            {
                if (this.m_dZoomSize != value)
                {
                    this.m_dZoomSize = value;
                    if (this.m_dZoomSize < 0.6)
                    {
                        this.m_dZoomSize = 0.6;
                    }
                    DorviTecDebug.Log("[TestScreen] set m_dZoomSize = {0}", new object[] { this.m_dZoomSize });
                    // The four notifications are raised before the application resize so it runs
                    // after bindings have read the new zoom.
                    base.OnPropertyChanged("dZoomSize");
                    base.OnPropertyChanged("dZoomSizeOpposite");
                    base.OnPropertyChanged("dWidth");
                    base.OnPropertyChanged("dHeight");
                    CAVerDebug.Log("set m_dZoomSize = {0}", new object[] { this.m_dZoomSize });
                    RECentral.CRecMain.Singleton.UpdateApSizeAccordingScreen();
                }
            }
        }

        public Visibility IsVisibleUpload
        {
            get => 
                this.m_VisibleUpload;
            set
            {
                if (this.m_VisibleUpload != value)
                {
                    this.m_VisibleUpload = value;
                    base.OnPropertyChanged("IsVisibleUpload");
                }
            }
        }

        /// <summary>
        /// The wizard is enabled only when both its own flag and IsEnabledCircle are true, so
        /// clearing IsEnabledCircle disables it without touching m_bIsEnabledWizard.
        /// </summary>
        public bool IsEnabledWizard
        {
            get => 
                this.IsEnabledCircle && this.m_bIsEnabledWizard;
            set
            {
                if (this.m_bIsEnabledWizard != value)
                {
                    this.m_bIsEnabledWizard = value;
                    base.OnPropertyChanged("IsEnabledWizard");
                }
            }
        }

        public bool IsSpeedTestRunning
        {
            get => 
                this.m_bIsSpeedTestRunning;
            set
            {
                if (this.m_bIsSpeedTestRunning != value)
                {
                    this.m_bIsSpeedTestRunning = value;
                    base.OnPropertyChanged("IsSpeedTestRunning");
                }
            }
        }

        public bool IsEnabledCircle
        {
            get => 
                this.m_bIsEnabledCircle;
            set
            {
                if (this.m_bIsEnabledCircle != value)
                {
                    this.m_bIsEnabledCircle = value;
                    base.OnPropertyChanged("IsEnabledCircle");
                    // IsEnabledWizard depends on this flag, so its binding must be told to re-read
                    // too.
                    base.OnPropertyChanged("IsEnabledWizard");
                }
            }
        }

        /// <summary>
        /// Routed commands assigned from outside; the class only stores them.
        /// </summary>
        public RoutedCommand RadioCommand { get; set; }

        public RoutedCommand ButtonCommand { get; set; }

        /// <summary>
        /// The setter always refreshes the header buttons, including the maximize-button enable
        /// state, and raises the two inverse button flags; it does not raise its own name.
        /// </summary>
        public bool bIsSimplyMode
        {
            get => 
                this.m_bIsSimplyMode;
            set
            {
                this.m_bIsSimplyMode = value;
                this.RefreshTileHeaderButtons();
                base.OnPropertyChanged("SimplyBtn");
                base.OnPropertyChanged("StandardBtn");
            }
        }

        /// <summary>
        /// SimplyBtn and StandardBtn are opposite views of simple mode, so exactly one of the two
        /// mode buttons applies at a time.
        /// </summary>
        public bool SimplyBtn =>
            !this.m_bIsSimplyMode;

        public bool StandardBtn =>
            this.m_bIsSimplyMode;

        public bool bIsDoModal
        {
            get => 
                this.m_bIsDoModal;
            set
            {
                this.m_bIsDoModal = value;
                base.OnPropertyChanged("bIsDoModal");
            }
        }

        /// <summary>
        /// The window state starts as the default Normal and PageMode as 0, so the Normal header
        /// layout with simple-mode and pin controls visible is set up at once.
        /// </summary>
        public CRecMainWindowViewModel()
        {
            this.RefreshTileHeaderButtons();
        }

        ~CRecMainWindowViewModel()
        {
        }

        /// <summary>
        /// Maps the current window state to header-button visibilities; Minimized matches no case
        /// and leaves them as they were.
        /// </summary>
        private void RefreshTileHeaderButtons()
        {
            switch (this.CurWinState)
            {
                case WindowState.Maximized:
                    // When maximized the restore button shows and maximize collapses; in page mode
                    // 0 the simple-mode toggle is collapsed while the pin stays visible.
                    this.eNormalBtnVisibility = Visibility.Visible;
                    this.eMaximalBtnVisibility = Visibility.Collapsed;
                    if (this.PageMode == 0)
                    {
                        this.eSimplyModeVisibility = Visibility.Collapsed;
                        this.ePinTopmostVisibility = Visibility.Visible;
                    }
                    break;

                case WindowState.Normal:
                    // Hidden rather than Collapsed keeps the restore button's layout space, so the
                    // header does not shift when the state changes.
                    this.eNormalBtnVisibility = Visibility.Hidden;
                    this.eMaximalBtnVisibility = Visibility.Visible;
                    if (this.PageMode == 0)
                    {
                        this.eSimplyModeVisibility = Visibility.Visible;
                        this.ePinTopmostVisibility = Visibility.Visible;
                    }
                    break;
            }
            // Maximizing is disabled in simple mode, whatever the window state.
            this.bIsEnabledMaximalBtn = !this.bIsSimplyMode;
        }
    }
}
