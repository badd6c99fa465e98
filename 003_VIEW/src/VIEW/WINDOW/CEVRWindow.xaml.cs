/*
 * Shows the capture device's video in a borderless child window laid over a placement element of
 * its owner window, and carries the control bar for recording, streaming, snapshots and live
 * editing. The constructor hosts a WinForms display form and, if the owner is visible, shows the
 * window, calls Initialize to wire placement-target, mouse and application events, and binds the
 * shared view model. Size changes flow from the placement target into ViewModel.sizeContainer,
 * through CalculatePreviewScreenSizeLocation into the preview width and height, then
 * UpdateDisplaySize pushes them to the display host and OnSizeLocationChanged moves the native
 * window in device pixels. In fullscreen a 500 ms thread-pool timer counts idle ticks to hide the
 * control bar and cursor. Unloading runs UnInitialize and then Dispose.
 */
using HCControlLibrary;
using InfoTracker;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using DorteRo;
using DorteRo.UTIL;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using VIEW.MESSAGE;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;
using RECentral;
using USER_COLLECT_API = Controllayer.USER_COLLECT_API;

namespace VIEW.WINDOW
{
    public partial class CEVRWindow : Window
    {
        /// <summary>
        /// Extra height in device-independent units that OnSizeLocationChanged adds below the
        /// placement target in SIMPLE and REAL_SIMPLE modes, before converting the size to device
        /// pixels.
        /// </summary>
        private const int SimplyModeHeight = 36;
        private const int ControlBarWFHHeight = 65;

        /// <summary>
        /// Native handle cache filled lazily by GetWindowHandle and reset to zero in UnInitialize.
        /// </summary>
        private IntPtr m_hWindow = IntPtr.Zero;
        /// <summary>
        /// Element of the owner window whose position and size this window follows. UnInitialize
        /// sets it to null, and the handlers that read it catch the resulting exceptions or check
        /// for null first.
        /// </summary>
        private FrameworkElement m_PlacementTarget = null;
        /// <summary>
        /// WinForms control that shows the video. Its SinkHandle and SrcHandle are passed to the
        /// view model in Initialize, and its mouse events drive fullscreen toggling and the panel
        /// timer.
        /// </summary>
        private WinForm            DisplayWinForm;

        /// <summary>
        /// Panel timer and idle counter. The timer fires on the thread pool every 500 ms, and 10
        /// consecutive idle ticks, about 5 seconds, hide the control bar.
        /// </summary>
        private System.Threading.Timer m_PanelTimer = null;
        private int m_nCheckPanelTimers = 0;

        /// <summary>
        /// Set when fullscreen is entered, so that the first tick of the next panel timer hides the
        /// bar at once instead of counting ticks.
        /// </summary>
        private bool m_bFirstTimeFullscreenFlag = false;
        /// <summary>
        /// Window bounds saved when fullscreen is entered. Leaving fullscreen restores them only
        /// when width and height are non-zero, then clears all four values back to zero.
        /// </summary>
        private double dPreWidth = 0;
        private double dPreHeight = 0;
        private double dPreTop = 0;
        private double dPreLeft = 0;
        private bool bAltF4Pressed = false;
        /// <summary>
        /// Last mouse point seen on the display form. Move events that report the same point are
        /// ignored.
        /// </summary>
        private Point m_ptPreMouseLocation = new Point(0, 0);
        /// <summary>
        /// Worker thread that performs a seek. Only one runs at a time, and slider changes that
        /// arrive while it is alive are dropped.
        /// </summary>
        private Thread m_tdCurrentPos = null;

        /// <summary>
        /// Returns the window view model held by the CRecMain singleton, so any code that uses
        /// CRecMain.Singleton.vmEVRWindow works on this same object.
        /// </summary>
        private CEVRWindowViewModel ViewModel
        {
            get
            {
                return CRecMain.Singleton.vmEVRWindow;
            }
        }

        public MessageManager MessageManager
        {
            get
            {
                return MessageManager.Singleton;
            }
        }
        /// <summary>
        /// Starts at zero size, because the real bounds come from OnSizeLocationChanged. If the
        /// owner is not visible, the window is neither shown nor initialized here, so no events are
        /// registered.
        /// </summary>
        public CEVRWindow(FrameworkElement _placementTarget)
        {
            InitializeComponent();

            // The display form is built from the main device's display name; SetCurrentPos and
            // OpenWebBrowser look that same name up again later.
            String strDisplayDevice = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            DisplayWinForm = new WinForm(strDisplayDevice);
            DisplayWFH.Child = DisplayWinForm;

            m_PlacementTarget = _placementTarget;
            m_PlacementTarget.SizeChanged += M_PlacementTarget_SizeChanged;
            Window owner = Window.GetWindow(m_PlacementTarget);

            this.Width = 0;
            this.Height = 0;

            // Owner is set and Show is called before Initialize and OnSizeLocationChanged.
            // WindowInteropHelper.Handle is zero until the window has been shown, and MoveWindow
            // needs the real handle as well as the owner's HwndSource.
            if (owner.IsVisible)
            {
                this.Owner = owner;
                this.Show();
                Initialize();
                OnSizeLocationChanged();
            }
        }

        private void M_PlacementTarget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        /// <summary>
        /// Walks RootGrid's children as WindowsFormsHost items, so RootGrid is expected to hold
        /// only such hosts. For an ElementHost child it detaches the hosted element's size handler,
        /// clears and disposes the ElementHost, and detaches it from its parent. Any other child is
        /// disposed directly. Each host's child is then cleared and the host disposed.
        /// </summary>
        public void Dispose()
        {
            foreach (WindowsFormsHost item in RootGrid.Children)
            {
                if (item.Child is System.Windows.Forms.Integration.ElementHost)
                {
                    System.Windows.Forms.Integration.ElementHost elementHost = item.Child as System.Windows.Forms.Integration.ElementHost;
                    FrameworkElement frameworkElement = elementHost.Child as FrameworkElement;
                    if (frameworkElement != null)
                    {
                        // Binds a delegate by name to the ElementHost instance's own handler
                        // method, so the removal on the next line matches the handler the
                        // ElementHost attached. CreateDelegate throws if no method with that name
                        // and signature exists.
                        SizeChangedEventHandler d = (SizeChangedEventHandler)Delegate.CreateDelegate(typeof(SizeChangedEventHandler), elementHost, "childFrameworkElement_SizeChanged");
                        frameworkElement.SizeChanged -= d;
                    }
                    elementHost.Child = null;
                    elementHost.Visible = false;
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }
                else
                {
                    item.Child.Dispose();
                }
                item.Child = null;
                item.Dispose();
            }
        }

        /// <summary>
        /// If called before the window has a native handle, nothing is cached and the next call
        /// queries again.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            if (IntPtr.Zero == m_hWindow)
            {
                WindowInteropHelper wih = new WindowInteropHelper(this);
                m_hWindow = wih.Handle;
            }

            return m_hWindow;
        }

        #region Private Method

        /// <summary>
        /// Refresh the Video
        /// </summary>
        private void RefreshVideo()
        {
            CRecMain.Singleton.RefreshDashBoardWindow();
        }

        /// <summary>
        /// PanelTimer Setting
        /// </summary>
        /// <param name="_bFired">Start the panel timer</param>
        private void FirePanelTimer(bool _bFired = true)
        {
            if (_bFired)
            {
                if (m_PanelTimer == null)
                {
                    m_PanelTimer = new System.Threading.Timer(PanelAnimationTicks, null, 0, 500);
                }
                else
                {
                    m_nCheckPanelTimers = 0;
                }
            }
            else
            {
                ShowPanelAnimation(false);
                m_nCheckPanelTimers = 0;
                if (m_PanelTimer != null)
                {
                    m_PanelTimer.Dispose();
                    m_PanelTimer = null;
                }
            }
        }


        /// <summary>
        /// Show panel animation
        /// </summary>
        /// <param name="_bShow">Show or hide</param>
        private void ShowPanelAnimation(bool _bShow = true)
        {
            InfoTracker.CAVerDebug.Log("ShowPanelAnimation, bShow={0}", _bShow);
            if (_bShow)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    VisualStateManager.GoToElementState(RootGrid, "ShowControlBarWFH", true);
                });
            }
            else
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    VisualStateManager.GoToElementState(RootGrid, "HideControlBarWFH", true);
                });
            }
        }

        /// <summary>
        /// Panel timer tick
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        private void PanelAnimationTicks(object sender)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => PanelAnimationTicks(sender)));
                return;
            }

            if (!this.ControlBarWFH.IsMouseOver)
            {
                if ((null == LiveEditingBar) || (null == LiveEditingBar.ThumbnailWindow) || (!LiveEditingBar.ThumbnailWindow.IsVisible))
                {
                    m_nCheckPanelTimers++;
                }
                else
                {
                    m_nCheckPanelTimers = 0;
                }
            }
            else
            {
                m_nCheckPanelTimers = 0;
            }

            // Example: in fullscreen with the mouse idle, ticks at 0, 0.5 … 4.5 s raise the count
            // to 10. On the tenth tick the timer is disposed, the bar hides, and the cursor hides
            // too unless the audio mixer window is visible.
            if (m_nCheckPanelTimers >= 10 || m_bFirstTimeFullscreenFlag)
            {
                if (true == m_bFirstTimeFullscreenFlag)
                {
                    m_bFirstTimeFullscreenFlag = false;
                }

                m_nCheckPanelTimers = 0;
                // After this, the next mouse activity runs CheckPanelTimer, which starts a new
                // timer. Its immediate tick finds a count of 1 and the bar hidden, so it takes the
                // show branch below.
                FirePanelTimer(false);

                // The cursor stays visible while the audio mixer window is open, so that dialog
                // can still be used with the mouse.
                if (UI_MODE.FULLSCREEN == ViewModel.eUiMode
                    && CRecMain.Singleton.vmCapturePage != null
                    && (null == CRecMain.Singleton.vmCapturePage.AudioMixerWindow
                    || (null != CRecMain.Singleton.vmCapturePage.AudioMixerWindow && !CRecMain.Singleton.vmCapturePage.AudioMixerWindow.IsVisible)))
                {
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        DisplayWinForm.CursorShown = false;
                    });
                }
            }
            else if (UI_MODE.FULLSCREEN == ViewModel.eUiMode
                    && Visibility.Hidden == ControlBarWFH.Visibility)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    ShowPanelAnimation(true);
                    DisplayWinForm.CursorShown = true;
                });
            }
        }
        /// <summary>
        /// Refreshes the live editing bar through InvokeIfNecessary. It is used when switching into
        /// the simple modes.
        /// </summary>
        private void SetBarToActive()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, ()=> 
            {
                LiveEditingBar.Refresh();
            });
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Copies the thumbnail window's new visibility (IsVisible carries a bool) into the capture
        /// page view model, but only while the live editing bar is shown.
        /// </summary>
        private void OnThumbnailWindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility.Visible != LiveEditingBar.Visibility)
                return;
            CRecMain.Singleton.vmCapturePage.ThumbnailWindowIsVisibility = (bool)e.NewValue;
        }
        /// <summary>
        /// EVRWindow initialize
        /// </summary>
        private void Initialize()
        {
            RegEvent();
            RegAPEvent();

            //Hide the ControlBarWFH first, and show it when user interface is ready.
            ControlBarWFH.Visibility = Visibility.Hidden;

            // A failure to hand over the warning panel is swallowed, so initialization still
            // continues.
            try
            {
                CRecMain.Singleton.SetMessageManagerPanel(WarningMessagePanel);
            }
            catch (Exception E)
            {

            }
            LiveEditingBar.OnValueChanged += OnTimeShiftBarValueChanged;
            LiveEditingBar.OnThumbnailPositionChanged += OnThumbnailPositionChanged;
            LiveEditingBar.IsVisibleChanged += OnLiveEditingBarIsVisibleChanged;

            // Each window creates its own thumbnail window; UnInitialize unhooks it, closes it and
            // clears it.
            LiveEditingBar.ThumbnailWindow = new LiveEditingThumbnailWindow();
            LiveEditingBar.ThumbnailWindow.IsVisibleChanged += OnThumbnailWindowIsVisibleChanged;

            if(null != LiveEditingBar.ThumbnailWindow)
            {
                LiveEditingThumbnailWindow window = (LiveEditingThumbnailWindow)LiveEditingBar.ThumbnailWindow;
                window.ResetThumbnailViewModel();
            }
            Grid_LiveEditExport.DataContext = CRecMain.Singleton.vmLiveEditExportProgressBar;
            if (null != ViewModel)
            {
                // The display form's two native handles are stored in the view model before the
                // view model becomes the DataContext.
                ViewModel.ipHandle = DisplayWinForm.SinkHandle;
                ViewModel.ipSrcHandle = DisplayWinForm.SrcHandle;
            }
            this.DataContext = ViewModel;
            gdControlBar.DataContext = ViewModel;

            // CalculatePreviewScreenSizeLocation reads sizeContainer as the space the preview must
            // fit, so it has to hold the target's current size first.
            this.ViewModel.sizeContainer.Width = m_PlacementTarget.ActualWidth;
            this.ViewModel.sizeContainer.Height = m_PlacementTarget.ActualHeight;
            CalculatePreviewScreenSizeLocation();
        }

        /// <summary>
        /// EVRWindow uninitialize
        /// </summary>
        private void UnInitialize()
        {
            UnRegEvent();
            UnRegAPEvent();
            CRecMain.Singleton.SetMessageManagerPanel(null);

            LiveEditingBar.OnValueChanged -= OnTimeShiftBarValueChanged;
            LiveEditingBar.OnThumbnailPositionChanged -= OnThumbnailPositionChanged;
            LiveEditingBar.IsVisibleChanged -= OnLiveEditingBarIsVisibleChanged;

            if (null != LiveEditingBar.ThumbnailWindow)
            {
                LiveEditingBar.ThumbnailWindow.IsVisibleChanged -= OnThumbnailWindowIsVisibleChanged;
                LiveEditingBar.ThumbnailWindow.Close();
                LiveEditingBar.ThumbnailWindow = null;
            }
            Grid_LiveEditExport.DataContext = null;

            this.FirePanelTimer(false);
            DisplayWinForm.Close();
            this.Owner = null;
            m_PlacementTarget = null;
            this.DataContext = null;
            gdControlBar.DataContext = null;

            m_hWindow = IntPtr.Zero;
        }

        /// <summary>
        /// Subscribes the placement target's size and visibility changes and the display form's
        /// mouse events, skipping whichever object is null. UnRegEvent must remove these exact
        /// methods.
        /// </summary>
        private void RegEvent()
        {
            if (null != m_PlacementTarget)
            {
                // This overload takes SizeChangedEventArgs, so a target resize also refreshes
                // sizeContainer and recalculates the preview before the window moves.
                m_PlacementTarget.SizeChanged += new SizeChangedEventHandler(OnSizeLocationChanged);
                m_PlacementTarget.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.Onm_PlacementTargetIsVisibleChanged);
            }

            if (null != DisplayWinForm)
            {
                DisplayWinForm.AddMouseDoubleClickEvent(OnDisplayWinFormMouseDoubleClick);
                DisplayWinForm.AddMouseDownEvent(OnDisplayWinFormMouseDown);
                DisplayWinForm.AddMouseMoveEvent(OnDisplayWinFormMouseMove);
            }
        }

        private void UnRegEvent()
        {
            if (null != m_PlacementTarget)
            {
                m_PlacementTarget.SizeChanged -= OnSizeLocationChanged;
                m_PlacementTarget.IsVisibleChanged -= Onm_PlacementTargetIsVisibleChanged;
            }

            if (null != DisplayWinForm)
            {
                DisplayWinForm.RemoveMouseDoubleClickEvent(OnDisplayWinFormMouseDoubleClick);
                DisplayWinForm.RemoveMouseDownEvent(OnDisplayWinFormMouseDown);
                DisplayWinForm.RemoveMouseMoveEvent(OnDisplayWinFormMouseMove);
            }
        }

        /// <summary>
        /// RegEvent
        /// </summary>
        private void RegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);

            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.RECORDAIR_TIMER, OnRecAirTimerUI);

            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapshot);

            // The (object, EventArgs) overload of OnSizeLocationChanged is the one registered
            // here. It only moves the window and does not recalculate the preview size.
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);

            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged += OnUiModeChanged;
        }

        /// <summary>
        /// UnregEvent
        /// </summary>
        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);

            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.RECORDAIR_TIMER, OnRecAirTimerUI);

            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapshot);

            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);

            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged -= OnUiModeChanged;
        }

        /// <summary>
        /// On Command Click
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (null == e || null == e.Parameter)
                return;

            long Cmd = (long)e.Parameter;
            if (Cmd < 20 && Cmd > 0)
            {
                switch ((UI_CMD)Cmd)
                {
                    case UI_CMD.RECORD:
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
                        break;
                    case UI_CMD.SNAPSHOT:
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
                        break;
                    case UI_CMD.STANDARD_MODE:
                        CRecMain.Singleton.SetFullScreen(false);
                        break;                    
                    case UI_CMD.FULLSCREEN_MODE:
                        CRecMain.Singleton.SetFullScreen(true);
                        break;
                    // Same three steps as OnBtnLiveClick: go live, then refresh the
                    // snapshot-allowed state in both view models.
                    case UI_CMD.LIVE_PSP:
                        CRecMain.Singleton.SetApCommand(AP_CMD.GO_LIVE);
                        CRecMain.Singleton.vmCapturePage.UpdateSnapshotAllowState();
                        CRecMain.Singleton.vmEVRWindow.UpdateSnapshotAllowState();
                        break;
                    case UI_CMD.BACKTIME_PSP:
                        CRecMain.Singleton.SetApCommand(AP_CMD.BACK_TIME);
                        break;
                    case UI_CMD.LIVE_EDIT_CUT:
                        CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
                        break;
                    case UI_CMD.LIVE_EDIT_EXPORT:
                        CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
                        break;
                    case UI_CMD.LIVE_EDIT_EXPORT_STOP:
                        CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
                        break;
                    case UI_CMD.WEB_LINK:
                        OpenWebBrowser();
                        break;
                    case UI_CMD.STREAM_ON_OFF:
                        ChangeStreamState();
                        break;
                    case UI_CMD.SHOW_FULLVERSION:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a page address for the current stream profile's service and opens it. Nothing
        /// happens if there is no main device, no device view model or no current profile. Services
        /// not listed leave the address empty, so nothing is opened.
        /// </summary>
        private void OpenWebBrowser()
        {
            String strDisplayDevice = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            if (strDisplayDevice == string.Empty)
                return;

            DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (null == vmDeviceInfo)
                return;

            CREG_USER_PROFILE vmCurProfile = null;
            vmCurProfile = vmDeviceInfo.vmStreamProfile.GetCurProfile();
            if (null != vmCurProfile)
            {
                String url = String.Empty;
                switch (vmCurProfile.eStreamService)
                {
                    case STREAM_SERVICE.MIXER:
                        url += "https://mixer.com/";
                        url += vmCurProfile.strUserID;
                        break;
                    case STREAM_SERVICE.TWITCH:
                        url += "http://www.twitch.tv/";
                        url += vmCurProfile.strUserID;
                        break;
                    case STREAM_SERVICE.NICO:
                        url += "http://live.nicovideo.jp/watch/";

                        // GetStreamKey fills four values by reference; only the third one is
                        // appended to the address.
                        String strBoCd = string.Empty;
                        String strUrl = string.Empty;
                        String strAddresses = string.Empty;
                        bool bIsBilling = false;
                        vmDeviceInfo.vmStreamProfile.GetStreamKey(ref strUrl, ref strAddresses, ref strBoCd, ref bIsBilling);
                        if (!String.IsNullOrEmpty(strBoCd))
                        {
                            url += strBoCd;
                        }
                        break;
                    case STREAM_SERVICE.KUAISHOU:
                        url = "https://live.kuaishou.com";
                        break;
                    case STREAM_SERVICE.SOOP:
                        url = "http://dashboard.sooplive.co.kr/index.php";
                        break;
                    // For this service the address ends with the broadcast id held by the stream
                    // profile's broadcast info, rather than the user id.
                    case STREAM_SERVICE.YOUTUBE:
                        url += "https://www.youtube.com/watch?v=";
                        url += vmDeviceInfo.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetBroadcastId();
                        break;
                    case STREAM_SERVICE.SMASHCAST:
                        url += "http://www.Smashcast.tv/";
                        url += vmCurProfile.strUserID;
                        break;
                    case STREAM_SERVICE.FACEBOOK:
                        url += "http://www.facebook.com/";
                        url += vmDeviceInfo.vmStreamProfile.strUserAccountCode;
                        break;
                }
                // Process.Start with an address string opens it with the system's default handler.
                // Any exception is logged and not rethrown.
                if (!String.IsNullOrEmpty(url))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(url);
                    }
                    catch (Exception e)
                    {
                        CAVerDebug.Log(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles streaming based on the main device state. In LIVE it either starts the
        /// ending-tail stream or sends START_STREAM_PREVIEW. In PREVIEW it starts streaming if
        /// logged in, and otherwise opens profile creation. Other states do nothing.
        /// </summary>
        private void ChangeStreamState()
        {
            DeviceState eDeviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
            switch (eDeviceState)
            {
                case DeviceState.LIVE:
                    // The ending-tail path is taken only when ending tail is enabled and
                    // bSupportPIPReadOnly is true.
                    if ((CRecMain.Singleton.vmEndingTail.EndingTail == true) && (CRecMain.Singleton.bSupportPIPReadOnly != false))
                    {
                        CRecMain.Singleton.vmCapturePage.StartEndingTailStream();
                    }
                    else
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                    }
                    break;
                case DeviceState.PREVIEW:
                    if (CRecMain.Singleton.DeviceManager.IsStreamLogin())
                    {
                        // The service name and link flag are updated only when the START_STREAM
                        // command reports success.
                        bool bRet = CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM);

                        if (bRet)
                        {
                            DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();

                            CREG_USER_PROFILE vmCurProfile = null;                           
                            if (null != vmDeviceInfo)
                            {
                                vmCurProfile = vmDeviceInfo.vmStreamProfile.GetCurProfile();
                            }

                            if (null != vmCurProfile)
                            {
                                String strStreamService = EnumHelper.GetEnumDescription(vmCurProfile.eStreamService);
                                // ViewModel returns CRecMain.Singleton.vmEVRWindow, so this line
                                // and the next write to the same object.
                                ViewModel.strStreamService = strStreamService;
                                CRecMain.Singleton.vmEVRWindow.strStreamService = strStreamService;

                                // Services are compared by their enum descriptions. A custom
                                // service or file output gets bHttpLink false, and every other
                                // service gets true.
                                if (0 == String.Compare(strStreamService, EnumHelper.GetEnumDescription(STREAM_SERVICE.CUSTOM), StringComparison.CurrentCulture)
                                ||  0 == String.Compare(strStreamService, EnumHelper.GetEnumDescription(STREAM_SERVICE.MP4_FILE_Wav_E), StringComparison.CurrentCulture))
                                {
                                    ViewModel.bHttpLink = false;
                                    CRecMain.Singleton.vmEVRWindow.bHttpLink = false;
                                }
                                else
                                {
                                    ViewModel.bHttpLink = true;
                                    CRecMain.Singleton.vmEVRWindow.bHttpLink = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a stream login the toggle is unchecked and the user is sent to
                        // add a profile: the single-profile form when nRecAirMultiAir is 1, the
                        // multi-stream form otherwise.
                        BtnStream.IsChecked = false;

                        DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        if (null != vmDeviceInfo)
                        {
                            if (vmDeviceInfo.nRecAirMultiAir == 1)
                            {
                                CRecMain.Singleton.DeviceManager.StreamProfileAdd();
                            }
                            else
                            {
                                CRecMain.Singleton.DeviceManager.MultiStreamProfileAdd();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts the panel timer only in fullscreen and only when none is running. While a timer
        /// runs, mouse activity here does not reset the idle count; only hovering the control bar
        /// or a visible thumbnail window does that.
        /// </summary>
        private void CheckPanelTimer()
        {
            bool bIsFullScreen = false;
            switch (ViewModel.eUiMode)
            {
                case UI_MODE.SIMPLE:
                case UI_MODE.STANDARD:
                case UI_MODE.REAL_SIMPLE:
                    bIsFullScreen = false;
                    break;
                case UI_MODE.FULLSCREEN:
                    bIsFullScreen = true;
                    break;
                default:
                    bIsFullScreen = false;
                    break;
            }

            if (bIsFullScreen && (null == m_PanelTimer))
            {
                FirePanelTimer(true);
            }
        }

        /// <summary>
        /// Plays the FlashSB storyboard from the window's resources unless the UI mode is NONE. A
        /// missing resource or a failed cast is caught and logged.
        /// </summary>
        private void SnapShotAnimation()
        {
            try
            {
                if (UI_MODE.NONE == MessageManager.Singleton.enumUiMode)
                {
                    return;
                }

                CRecMain.Singleton.InvokeIfNecessary(false, ()=> 
                {
                    Storyboard sb = FindResource("FlashSB") as Storyboard;
                    sb.Begin();
                });
            }
            catch (Exception e)
            {
                CAVerDebug.Log("SnapShot Animation Failed = {0}", e);
            }
        }

        /// <summary>
        /// Records the new mode in MessageManager and the view model, stops the panel timer and
        /// switches RootGrid's visual state. It then restores the saved bounds and repositions over
        /// the placement target, or saves the bounds and covers the whole screen. It ends by going
        /// live.
        /// </summary>
        private void OnUiModeChanged(object sender, UiModeChangedEventArgs e)
        {
            CAVerDebug.Log("+, e.Mode={0}, bUseTransitions={1}", e.Mode, e.bUseTransitions);

            MessageManager.Singleton.enumUiMode = e.Mode;
            ViewModel.eUiMode = e.Mode;
            // Cleared here; OnSizeLocationChanged sets it again for the simple modes, and
            // AdjustDisplayWFHHeight reads it.
            m_bAdjustDisplayHeight = false;
            FirePanelTimer(false);

            switch (e.Mode)
            {
                case UI_MODE.SIMPLE:
                    VisualStateManager.GoToElementState(RootGrid, "SimpleMode", e.bUseTransitions);
                    SetBarToActive();
                    DisplayWinForm.CursorShown = true;
                    break;
                case UI_MODE.STANDARD:
                    VisualStateManager.GoToElementState(RootGrid, "StandardMode", e.bUseTransitions);
                    // NaN makes AdjustDisplayWFHHeight measure the control bar's actual height
                    // again the next time it runs.
                    ViewModel.nControlBarHeight = Double.NaN;
                    DisplayWinForm.CursorShown = true;
                    break;
                case UI_MODE.REAL_SIMPLE:
                    VisualStateManager.GoToElementState(RootGrid, "RealSimpleMode", e.bUseTransitions);
                    SetBarToActive();
                    DisplayWinForm.CursorShown = true;
                    break;
                case UI_MODE.FULLSCREEN:
                    // The panel timer is not started here. The first mouse activity afterwards
                    // starts it, and this flag makes that first tick hide the bar rather than
                    // reveal it.
                    m_bFirstTimeFullscreenFlag = true;
                    DisplayWinForm.CursorShown = false;

                    VisualStateManager.GoToElementState(RootGrid, "FullScreenMode", e.bUseTransitions);
                    break;
                default:
                    break;
            }

            if (e.Mode != UI_MODE.FULLSCREEN)
            {
                // Non-zero saved bounds exist only after an earlier switch into fullscreen. The
                // bounds are changed while the window is hidden, and the window is shown again
                // afterwards.
                if(0 != dPreWidth && 0 != dPreHeight)
                {
                    this.Hide();
                        this.Left = dPreLeft;
                        this.Top = dPreTop;
                        this.Width = dPreWidth;
                        this.Height = dPreHeight;
                        this.Show();
                }

                CalculatePreviewScreenSizeLocation();
                OnSizeLocationChanged();
                dPreWidth = 0;
                dPreHeight = 0;
                dPreTop = 0;
                dPreLeft = 0;
            }
            else
            {
                dPreWidth = this.Width;
                dPreHeight = this.Height;
                dPreLeft = this.Left;
                dPreTop = this.Top;

                // Clearing the preview size to NaN before FullWindowsResizeEvrWindows lets that
                // method compute the preview from the window's actual size.
                ViewModel.nPrevWinWidth = Double.NaN;
                ViewModel.nPrevWinHeight = Double.NaN;
                FullWindowsResizeEvrWindows();

                WindowInteropHelper helper = new WindowInteropHelper(this);
                // Uses the screen that holds this window, so fullscreen covers the monitor the
                // window is on.
                Screen curentScreen = Screen.FromHandle(helper.Handle);

                if(null == helper || null == curentScreen)
                {
                    return;
                }

                // Falls back to 96, a scale of 1, when the Graphics query fails, so the screen
                // bounds are then used unscaled.
                double dpiX = 96.0;
                double dpiY = 96.0;

                try
                {
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(helper.Handle);
                    dpiX = graphics.DpiX;
                    dpiY = graphics.DpiY;
                    CAVerDebug.Log("fDpiX = {0}", dpiX);
                    CAVerDebug.Log("fDpiY = {0}", dpiY);
                }
                catch (Exception)
                {
                }


                this.Hide();
                    // Screen bounds are in device pixels, while Left, Top, Width and Height are in
                    // device-independent units, hence the division by dpi/96. Example: X 1920,
                    // width 2560 at 144 dpi (scale 1.5) gives Left 1280 and Width about 1706.67.
                    this.Left = curentScreen.Bounds.X / (dpiX / 96.0);
                    this.Top = curentScreen.Bounds.Y / (dpiY / 96.0);
                    this.Width = curentScreen.Bounds.Width / (dpiX / 96.0);
                    this.Height = curentScreen.Bounds.Height / (dpiY / 96.0);
                    this.Show();
                
                CAVerDebug.Log("CurrentScreen.Bounds.Width = {0}", curentScreen.Bounds.Width);
                CAVerDebug.Log("CurrentScreen.Bounds.Height = {0}", curentScreen.Bounds.Height);
                CAVerDebug.Log("CurrentScreen.Bounds.X = {0}", curentScreen.Bounds.X);
                CAVerDebug.Log("CurrentScreen.Bounds.Y = {0}", curentScreen.Bounds.Y);
                
            }

            try
            {
                // Every mode change ends by sending GO_LIVE through the live button handler.
                // Exceptions from it are ignored.
                CRecMain.Singleton.InvokeIfNecessary(false, ()=> 
                {
                    OnBtnLiveClick(null, null);
                });
            }
            catch
            {
                //To ignore any exception.
            }
        }

        /// <summary>
        /// Asks CRecMain to fit the source into sizeContainer, then scales the result to fit inside
        /// the window's actual size while keeping its aspect ratio. The result is written to the
        /// preview size and pushed to the display host.
        /// </summary>
        private void FullWindowsResizeEvrWindows()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                try
                {
                    if (null == ViewModel)
                    {
                        return;
                    }
                    Size sizeContainer = ViewModel.sizeContainer;
                    Size sizeSource = new Size(this.ActualWidth, this.ActualHeight);
                    bool bIsAvailable = CRecMain.Singleton.CalculatePreviewScreenWidthAndHeight(sizeContainer, ref sizeSource);
                    if ((bIsAvailable == true) && (sizeSource.Width > 0 && sizeSource.Height > 0) && null != this)
                    {
                        // Example: window 1920x1080 and source 2560x1080. The width exceeds the
                        // window and the height fits, so the scale is 2560/1920 ≈ 1.333, giving
                        // width 1920 and height 810.
                        if (sizeSource.Width > this.ActualWidth && sizeSource.Height <= this.ActualHeight)
                        {
                            Double dRecWinScale = sizeSource.Width / this.ActualWidth;
                            ViewModel.nPrevWinWidth = this.ActualWidth;
                            ViewModel.nPrevWinHeight = sizeSource.Height / dRecWinScale;
                        }
                        else if (sizeSource.Height > this.ActualHeight && sizeSource.Width <= this.ActualWidth)
                        {
                            Double dRecWinScale = sizeSource.Height / this.ActualHeight;
                            ViewModel.nPrevWinHeight = this.ActualHeight;
                            ViewModel.nPrevWinWidth = sizeSource.Width / dRecWinScale;
                        }
                        else if ((sizeSource.Width / sizeSource.Height) < (this.ActualWidth / this.ActualHeight))
                        {
                            Double dRecWinScale = sizeSource.Height / this.ActualHeight;
                            ViewModel.nPrevWinHeight = this.ActualHeight;
                            ViewModel.nPrevWinWidth = sizeSource.Width / dRecWinScale;
                        }
                        else if ((sizeSource.Width / sizeSource.Height) > (this.ActualWidth / this.ActualHeight))
                        {
                            Double dRecWinScale = sizeSource.Width / this.ActualWidth;
                            ViewModel.nPrevWinWidth = this.ActualWidth;
                            ViewModel.nPrevWinHeight = sizeSource.Height / dRecWinScale;
                        }
                        else
                        {
                            ViewModel.nPrevWinHeight = this.ActualHeight;
                            ViewModel.nPrevWinWidth = this.ActualWidth;
                        }

                        UpdateDisplaySize();
                    }

                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Moves the native window over the placement target. The target's origin relative to the
        /// owner and its size are converted to device pixels, the origin is mapped from the owner's
        /// client area to the screen, and MoveWindow is called. Any failure, such as a null target
        /// after UnInitialize, is swallowed.
        /// </summary>
        private void OnSizeLocationChanged(bool _bRefreshVideo = true)
        {
            try
            {
                Point ptPostion = m_PlacementTarget.TranslatePoint(new Point(), Owner);
                Point ptSize = new Point(m_PlacementTarget.ActualWidth, m_PlacementTarget.ActualHeight);

                HwndSource wndSource = PresentationSource.FromVisual(Owner) as HwndSource;
                CompositionTarget compTarget = wndSource.CompositionTarget;

                ptPostion = compTarget.TransformToDevice.Transform(ptPostion);

                // nHeight is subtracted in device pixels after conversion, while SimplyModeHeight
                // is added before conversion.
                int nHeight = 0;

                switch (ViewModel.eUiMode)
                {
                    case UI_MODE.SIMPLE:
                    case UI_MODE.REAL_SIMPLE:
                        nHeight = 4;
                        ptSize.Y = ptSize.Y + SimplyModeHeight;
                        m_bAdjustDisplayHeight = true;
                        break;
                    case UI_MODE.STANDARD:
                    case UI_MODE.FULLSCREEN:
                    default:
                        m_bAdjustDisplayHeight = false;
                        break;
                }

                // Example at 150% scale in SIMPLE mode: an 800x450 target becomes 800x486, that is
                // 1200x729 device pixels, and the window is moved to 1200x725.
                ptSize = compTarget.TransformToDevice.Transform(ptSize);

                Win32Api.POINT formPosition = new Win32Api.POINT(ptPostion);
                Win32Api.ClientToScreen(wndSource.Handle, ref formPosition);
                Win32Api.POINT formSize = new Win32Api.POINT(ptSize);

                bool bRet = Win32Api.MoveWindow(this.GetWindowHandle(), formPosition.X, formPosition.Y,
                                  formSize.X, formSize.Y - nHeight, true);
                // The display height is adjusted only after a successful move, since it compares
                // the window's new actual height with the display's.
                if (bRet)
                {
                    AdjustDisplayWFHHeight();
                }

                this.ViewModel.sizeContainer.Width = m_PlacementTarget.ActualWidth;
                this.ViewModel.sizeContainer.Height = m_PlacementTarget.ActualHeight;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Handler for the application's size/location event; it only repositions the window.
        /// </summary>
        private void OnSizeLocationChanged(object sender, EventArgs e)
        {
            OnSizeLocationChanged(false);
        }
        /// <summary>
        /// Handler for the placement target's resize. It refreshes the container size and the
        /// preview size before repositioning.
        /// </summary>
        private void OnSizeLocationChanged(object sender, SizeChangedEventArgs e)
        {
            this.ViewModel.sizeContainer.Width = m_PlacementTarget.ActualWidth;
            this.ViewModel.sizeContainer.Height = m_PlacementTarget.ActualHeight;

            CAVerDebug.Log("OnSizeLocationChanged => ViewModel.sizeContainer.Width:" + ViewModel.sizeContainer.Width);
            CAVerDebug.Log("OnSizeLocationChanged => ViewModel.sizeContainer.Height:" + ViewModel.sizeContainer.Height);

            CalculatePreviewScreenSizeLocation();
            OnSizeLocationChanged(true);
        }

        /// <summary>
        /// The method used to calculate screen size depending on the actual size of the window
        /// </summary>
        /// <param name="bUpdate">Whether need to update the size</param>
        public void CalculatePreviewScreenSizeLocation(bool bUpdate = true)
        {
            CAVerDebug.Log("+");
            if (null == m_PlacementTarget || null == ViewModel)
            {
                return;
            }
            Size sizeContainer  = ViewModel.sizeContainer;
            try
            {
                // The source may be NaN here after a mode change or SetExtendScreen cleared the
                // preview size.
                Size sizeSource = new Size(ViewModel.nPrevWinWidth, ViewModel.nPrevWinHeight);

                bool bIsAvailable = CRecMain.Singleton.CalculatePreviewScreenWidthAndHeight(sizeContainer, ref sizeSource);

                if (bIsAvailable == true)
                {
                    ViewModel.nPrevWinHeight = sizeSource.Height;
                    ViewModel.nPrevWinWidth = sizeSource.Width;
                }
                else
                {
                    ViewModel.nPrevWinHeight = sizeContainer.Height;
                    ViewModel.nPrevWinWidth = sizeContainer.Width;
                }

                CRecMain.Singleton.RefreshMDISizeLocation(false);

                if (bUpdate)
                {
                    UpdateDisplaySize();
                }
            }
            catch (Exception e)
            {
                CAVerDebug.Log(e.Message);
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// To get current screen size
        /// </summary>
        /// <returns>The size of the screen</returns>
        public Point GetCurrentScreenSize()
        {
            Point pResult = new Point(0, 0);
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                try
                {
                    Point pt = this.PointToScreen(new Point(0, 0));
                    pt.X += this.Width / 2;
                    pt.Y += this.Height / 2;
                    foreach (System.Windows.Forms.Screen myScreen in System.Windows.Forms.Screen.AllScreens)
                    {
                        if (myScreen.Bounds.X <= pt.X &&
                            (myScreen.Bounds.X + myScreen.Bounds.Width) > pt.X &&
                            myScreen.Bounds.Y <= pt.Y &&
                            (myScreen.Bounds.Y + myScreen.Bounds.Height) > pt.Y)
                        {
                            pResult.X = myScreen.Bounds.Width;
                            pResult.Y = myScreen.Bounds.Height;
                            break;
                        }
                    }

                }
                catch(Exception E)
                {
                    CAVerDebug.Log(E.Message);
                }
            });

            return pResult;
        }

        /// <summary>
        /// Update the Screen Size for FullScreen
        /// </summary>
        public void UpdateFullScreenSize(double dWidth = 0, double dHeight = 0)
        {
            if (dWidth == 0 || dHeight == 0)
            {
                ViewModel.nPrevWinHeight = Double.NaN;
                ViewModel.nPrevWinWidth = Double.NaN;
                return;
            }
                
            Point pScreenSize = GetCurrentScreenSize();
            // If no screen contained the window's center, the primary screen's size is used
            // instead.
            if(0 == pScreenSize.X || 0 == pScreenSize.Y)
            {
                pScreenSize.X = SystemParameters.PrimaryScreenWidth;
                pScreenSize.Y = SystemParameters.PrimaryScreenHeight;
            }
            Size sizeContainer = new Size(pScreenSize.X, pScreenSize.Y);
            Size sizeSource = ViewModel.sizeContainer;

            bool bIsAvailable = CRecMain.Singleton.CalculateSingleFullScreenPreviewScreenWidthAndHeight(sizeContainer, ref sizeSource);
            if (bIsAvailable == true)
            {
                ViewModel.nPrevWinHeight = sizeSource.Height;
                ViewModel.nPrevWinWidth = sizeSource.Width;
            }
            else
            {
                ViewModel.nPrevWinHeight = sizeContainer.Height;
                ViewModel.nPrevWinWidth = sizeContainer.Width;
            }

            UpdateDisplaySize();
        }

        /// <summary>
        /// Set the extended screen
        /// </summary>
        public void SetExtendScreen()
        {
            ViewModel.nPrevWinHeight = Double.NaN;
            ViewModel.nPrevWinWidth = Double.NaN;
            UpdateDisplaySize();
        }

        /// <summary>
        /// Forces DisplayWFH to re-read its bound Width and Height, so preview sizes just written
        /// to the view model take effect at once. Both properties must have bindings, or
        /// GetBindingExpression returns null.
        /// </summary>
        private void UpdateDisplaySize()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                BindingExpression be = DisplayWFH.GetBindingExpression(FrameworkElement.WidthProperty);
                BindingExpression beHeight = DisplayWFH.GetBindingExpression(FrameworkElement.HeightProperty);

                be.UpdateTarget();
                beHeight.UpdateTarget();
            });
        }

        /// <summary>
        /// OnSizeChanging
        /// </summary>
        public void OnSizeChanging()
        {
            UpdateDisplaySize();
            OnSizeLocationChanged(true);
        }

        /// <summary>
        /// Rendering
        /// </summary>
        /// <param name="drawingContext">The drawing context</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Thread.Sleep(100);
            CRecMain.Singleton.RefreshDashBoardWindow();
            ThreadPool.QueueUserWorkItem(o =>
            {
                Thread.Sleep(500);
                InfoTracker.RECT rect = new InfoTracker.RECT();
                InfoTracker.CAVerDebug.Log("[TestWindow] OnRender handle");
                InfoTracker.CPlusHelp.GetWindowRect(DisplayWFH.Handle, ref rect);
                CRecMain.Singleton.RefreshSourceWindow(rect);
            });
        }

        #endregion
        #region Event Handler
        /// <summary>
        /// Event handler for the  IsVisibleChanged of Onm_PlacementTarget 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Arguements</param>
        private void Onm_PlacementTargetIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                this.Visibility = m_PlacementTarget.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
                // WINDOW Disposed.
            }
        }

        /// <summary>
        /// On window closing event handler
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (bAltF4Pressed == true)
            {
                bool bReturn = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP);

                if (bReturn == false)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
            this.Width = 0;
            this.Height = 0;
        }

        /// <summary>
        /// On window Key Down
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            // For Alt combinations WPF reports Key.System and puts the real key in SystemKey,
            // which is why F4 is read from there.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                bAltF4Pressed = true;
            }
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape only has an effect in fullscreen, where it switches back to the
                    // standard layout.
                    if (UI_MODE.FULLSCREEN == ViewModel.eUiMode)
                    {
                        CRecMain.Singleton.SetFullScreen(false);
                    }
                    break;
                case Key.D:
                    break;
            }
        }

        /// <summary>
        /// On window loaded
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// On FunctionalPanel_PreviewTimeshift mouse enter event handler
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnFunctionalPanelPreviewTimeshiftMouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering either functional panel shows the functional message, and leaving it sends
            // the command that hides the message again.
            CRecMain.Singleton.SetFunctionalMessageVisible();
        }

        /// <summary>
        /// On FunctionalPanel_PreviewTimeshift mouse left event handler
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnFunctionalPanelPreviewTimeshiftMouseLeave(object sender, MouseEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.SET_HIDEFUNCTIONALMESSAGE);
        }

        private void FunctionalPanel_LiveEdit_MouseEnter(object sender, MouseEventArgs e)
        {
            CRecMain.Singleton.SetFunctionalMessageVisible();
        }

        private void FunctionalPanel_LiveEdit_MouseLeave(object sender, MouseEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.SET_HIDEFUNCTIONALMESSAGE);
        }

        /// <summary>
        /// While not streaming, each visibility change of the speed display resets the network
        /// state to NONE and sets the quality values shown.
        /// </summary>
        private void OnStreamSpeedIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (false == ViewModel.IsStreaming)
            {
                ViewModel.eNetState = NET_STATE.NONE;
                ViewModel.SetNetQuality(0, 0.00001);
            }
        }

        /// <summary>
        /// The bar is refreshed when it becomes visible; hiding it does nothing.
        /// </summary>
        private void OnLiveEditingBarIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(Visibility.Visible != LiveEditingBar.Visibility)
                return;

            CRecMain.Singleton.InvokeIfNecessary(false, ()=> 
            {
                LiveEditingBar.Refresh();
            });
        }

        /// <summary>
        /// Public entry point for the same refresh of the live editing bar.
        /// </summary>
        public void updateLiveEditingBar()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, ()=> 
            {
                LiveEditingBar.Refresh();
            });
        }

        /// <summary>
        /// Hides the thumbnail when the mouse is outside both the bar and the thumbnail window,
        /// each tested in its own coordinates. Otherwise it stores the position event on the
        /// thumbnail window and asks the application to refresh it. Exceptions are swallowed.
        /// </summary>
        private void OnThumbnailPositionChanged(object sender, ThumbnailPositionChangedEvent e)
        {
            try
            {
                if (Visibility.Visible != LiveEditingBar.Visibility)
                    return;

                if (null != LiveEditingBar && null != LiveEditingBar.ThumbnailWindow && e.bVisible)
                {
                    Point mousePosInCurrentBar = Mouse.GetPosition(LiveEditingBar);
                    Point mousePosInCurrentThumbWindow = Mouse.GetPosition(LiveEditingBar.ThumbnailWindow);

                    if((mousePosInCurrentBar.X > LiveEditingBar.Width || mousePosInCurrentBar.X < 0
                        || mousePosInCurrentBar.Y > LiveEditingBar.Height || mousePosInCurrentBar.Y < 0)
                        && (mousePosInCurrentThumbWindow.X > LiveEditingBar.ThumbnailWindow.Width || mousePosInCurrentThumbWindow.X < 0 
                        || mousePosInCurrentThumbWindow.Y > LiveEditingBar.ThumbnailWindow.Height || mousePosInCurrentThumbWindow.Y < 0))
                    {
                        LiveEditingBar.ThumbnailWindow.Visibility = Visibility.Hidden;
                        return;
                    }
                    LiveEditingThumbnailWindow CurrentThumbWindow = (LiveEditingThumbnailWindow)LiveEditingBar.ThumbnailWindow;
                    CurrentThumbWindow.CurThumbnailPositionChangedEvent = e;
                    CRecMain.Singleton.SetApCommand(AP_CMD.REFLESH_THUMBNAIL_WINDOW, CurrentThumbWindow);
                }
            }
            catch (System.Exception)
            {
            }

        }
        private void OnTimeShiftBarIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Logs the slider's current position only.
        /// </summary>
        private void OnTimeShiftBarMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CAVerDebug.Log("+");
            DorteRo.TimeShiftSliderBar bar = (DorteRo.TimeShiftSliderBar)sender;
            CAVerDebug.Log("CurrentPos = {0}", bar.ViewModel.CurrentTimePosition.Ticks.ToString());
            CAVerDebug.Log("-");
        }
 

        /// <summary>
        /// Seeking runs on a separate thread, and only one at a time. During a fast drag, positions
        /// that arrive while a seek is running are skipped rather than queued.
        /// </summary>
        private void OnTimeShiftBarValueChanged(object sender, DorteRo.ValueChangedEvent e)
        {
            if (Visibility.Visible != LiveEditingBar.Visibility)
                return;
            CAVerDebug.Log("+");
            TimeSpan currentPos = e.sliderValue.sliderViewModel.CurrentTimePosition;
            CAVerDebug.Log("CurrentPos = {0}", currentPos.ToString());
            if (null != m_tdCurrentPos && m_tdCurrentPos.IsAlive)
            {
                return;
            }

            m_tdCurrentPos = new Thread(SetCurrentPos);
            m_tdCurrentPos.Start(currentPos);
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Static and run off the UI thread. A position within 10000 ticks (1 ms) of the end
        /// switches to FILE_TO_MAIN and seeks to one second before the end; any other position
        /// switches to FILE. Example: with a 600 s duration, a position 5000 ticks short of the end
        /// becomes 599 s.
        /// </summary>
        static private void SetCurrentPos(object value)
        {
            String strDisplayDevice = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            if(String.IsNullOrEmpty(strDisplayDevice))
            {
                return ;
            }

            TimeSpan currentPos = (TimeSpan)value;
            long lCurrentPos = currentPos.Ticks;
            CAVerDebug.Log("CurrentPos = {0}",lCurrentPos.ToString());
            long lDuration = CRecMain.Singleton.vmLiveEditing.Duration.Ticks;
            CAVerDebug.Log("Duration = {0}", lDuration.ToString());

            if (lDuration - lCurrentPos <= 10000)
            {
                CRecMain.Singleton.SwitchEVRWindow(strDisplayDevice, EVR_SWITCH_MODE.FILE_TO_MAIN);
                lCurrentPos = lDuration - TimeSpan.FromSeconds(1).Ticks;
            }
            else
            {
                CRecMain.Singleton.SwitchEVRWindow(strDisplayDevice, EVR_SWITCH_MODE.FILE);
            }
            // The controller receives the position in ticks, keyed by the main device's display
            // name.
            Dictionary<String, long> dPosition = new Dictionary<String, long>();
            dPosition.Add(strDisplayDevice, lCurrentPos);
            bool bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.CUREENT_POSITION, dPosition);
            if (!bRet)
            {
                CAVerDebug.Log("[Set - CTRL_CMD.CUREENT_POSITION]is Fail.");
            }
        }
        #endregion

        #region Control Event Handler
        /// <summary>
        /// On window unloaded
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            UnInitialize();
            Dispose();
        }

        /// <summary>
        /// On snapshot button clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnSnapShotClick(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken only if CRecMain accepts the save path.
            if (false == CRecMain.Singleton.CheckPathValid())
                return;

            CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
        }

        /// <summary>
        /// On record button clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnRecordClick(object sender, RoutedEventArgs e)
        {
            // When the function buttons are disabled or the path is invalid, the toggle is
            // unchecked again. Otherwise the buttons are disabled before the command, so further
            // clicks are refused by the same check until EnableFuncButtons becomes true.
            if (false == ViewModel.EnableFuncButtons || false == CRecMain.Singleton.CheckPathValid())
            {
                BtnRecord.IsChecked = false;
                return;
            }
            ViewModel.EnableFuncButtons = false;
            CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
        }

        /// <summary>
        /// On stream button clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnStreamClick(object sender, RoutedEventArgs e)
        { 
            // The path check applies only to single-stream output with stream dump enabled. Other
            // setups need only enabled function buttons.
            if (false == ViewModel.EnableFuncButtons ||
                (false == CRecMain.Singleton.DeviceManager.IsMultiStream() &&
                CRecMain.Singleton.DeviceManager.GetStreamDump() &&
                false == CRecMain.Singleton.CheckPathValid()))
            {
                BtnStream.IsChecked = false;
                return;
            }
            ViewModel.EnableFuncButtons = false;
            ChangeStreamState();
        }

        /// <summary>
        /// On btn mute audio clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnCheckBtnVolumeClick(object sender, RoutedEventArgs e)
        {
        }

        private void OnCheckFullVersionClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel VMDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (null == VMDeviceInfo)
                return;

            VMDeviceInfo.UpdateScreenSize("null", "null", true);
        }
        /// <summary>
        /// On Standard Mode button clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnStandardModeClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetFullScreen(false);
        }

        /// <summary>
        /// On FullScreen Mode Button clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnFullScreenModeClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetFullScreen(true);
        }

        /// <summary>
        /// On BtnBackTime clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnBackTimeClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.BACK_TIME);
        }

        /// <summary>
        /// On Live clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnLiveClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.GO_LIVE);
            CRecMain.Singleton.vmCapturePage.UpdateSnapshotAllowState();
            CRecMain.Singleton.vmEVRWindow.UpdateSnapshotAllowState();
        }

        /// <summary>
        /// On http link clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnHttpLinkClick(object sender, RoutedEventArgs e)
        {
            OpenWebBrowser();
        }

        /// <summary>
        /// On export  clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnExportClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
        }

        /// <summary>
        /// Stop Export clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        private void OnBtnExportStopClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
        }
        /// <summary>
        /// On cut clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnBtnCutClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
            return;

        }
        #endregion

        #region AP-Event Handler
        /// <summary>
        /// A left double click toggles fullscreen. Any other click counts as activity for the panel
        /// timer.
        /// </summary>
        private void OnErrorMsgGridMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (null == sender)
                return;
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                if (ViewModel.eUiMode != UI_MODE.FULLSCREEN && e.ChangedButton == MouseButton.Left)
                {
                    CRecMain.Singleton.SetFullScreen(true);
                }
                else if (ViewModel.eUiMode == UI_MODE.FULLSCREEN && e.ChangedButton == MouseButton.Left)
                {
                    CRecMain.Singleton.SetFullScreen(false);
                }
            }
            else
            {
                CheckPanelTimer();
            }

        }

        /// <summary>
        /// Mouse movement over the message grid counts as activity, like movement over the display.
        /// </summary>
        private void OnErrorMsgGridMouseMove(object sender, MouseEventArgs e)
        {
            CheckPanelTimer();
        }

        /// <summary>
        /// On RecordInformation
        /// </summary>
        /// <param name="eArgs">Record information</param>
        public void OnRecordInformation(ref RecordInfoArgs eArgs)
        {
            if ((Visibility.Visible != RemainingTime.Visibility) &&
                (Visibility.Visible != InstantHighLight_RemainingTime.Visibility) &&
                (Visibility.Visible != LiveEditRemainingTime.Visibility))
            {
                return;
            }

            ViewModel.UpdateLiveEditFlashBackReadyState();

            int nHours = 0;
            int nMinutes = 0;

            nHours = Convert.ToInt32(Math.Floor(eArgs.TS.TotalHours));
            nMinutes = eArgs.TS.Minutes;

            if ((0 == nHours) && (15 > nMinutes))
            {
                RemainingTime.TemplateStyle = GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_SMALLHM_RED;
            }
            else if (GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_SMALLHM_RED == RemainingTime.TemplateStyle)
            {
                RemainingTime.TemplateStyle = GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_SMALLHM;
            }

            // Hours above three digits are capped: 1000 or more shows 999:59, and exactly 999
            // shows 999 with the real minutes.
            if (nHours >= 1000)
            {
                ViewModel.RemainTimeHourHundreds = 9;
                ViewModel.RemainTimeHourTens = 9;
                ViewModel.RemainTimeHourUnits = 9;

                ViewModel.RemainTimeMinuteTens = 5;
                ViewModel.RemainTimeMinuteUnits = 9;

            }
            else if (999 == nHours)
            {
                ViewModel.RemainTimeHourHundreds = 9;
                ViewModel.RemainTimeHourTens = 9;
                ViewModel.RemainTimeHourUnits = 9;

                ViewModel.RemainTimeMinuteTens = (nMinutes / 10) % 10;
                ViewModel.RemainTimeMinuteUnits = nMinutes % 10;
            }
            else
            {
                ViewModel.RemainTimeHourHundreds = (nHours / 100) % 10;
                ViewModel.RemainTimeHourTens = (nHours / 10) % 10;
                ViewModel.RemainTimeHourUnits = nHours % 10;

                ViewModel.RemainTimeMinuteTens = (nMinutes / 10) % 10;
                ViewModel.RemainTimeMinuteUnits = nMinutes % 10;
            }
        }


        /// <summary>
        /// Adapter for MgrAPEvent. The cast throws if the event carries anything other than
        /// RecordInfoArgs.
        /// </summary>
        private void OnRecordInformation(object sender, EventArgs e)
        {
            RecordInfoArgs eArgs = (RecordInfoArgs)e;
            OnRecordInformation(ref eArgs);
        }

        /// <summary>
        /// On RecAirTime
        /// </summary>
        /// <param name="e">Event arguments</param>
        public void OnRecAirTimerUI(ref CRecAirArgs e)
        {
            if (Visibility.Visible != ControlBarWFH.Visibility)
                return;
            CAVerDebug.Log("+");
            CRecAirArgs RecAirArgs = e;

            if (RecAirArgs.Show == false)
            {
                ViewModel.RecAirTimeHourHundreds = 0;
                ViewModel.RecAirTimeHourTens = 0;
                ViewModel.RecAirTimeHourUnits = 0;
                ViewModel.RecAirTimeMinuteTens = 0;
                ViewModel.RecAirTimeMinuteUnits = 0;
                ViewModel.RecAirTimeSecondTens = 0;
                ViewModel.RecAirTimeSecondUnits = 0;
            }
            else
            {
                int nHours = Convert.ToInt32(Math.Floor(RecAirArgs.TS.TotalHours));
                if (nHours >= 999)
                {
                    ViewModel.RecAirTimeHourHundreds = 9;
                    ViewModel.RecAirTimeHourTens = 9;
                    ViewModel.RecAirTimeHourUnits = 9;
                }
                else
                {
                    ViewModel.RecAirTimeHourHundreds = (nHours / 100) % 10;
                    ViewModel.RecAirTimeHourTens = (nHours / 10) % 10;
                    ViewModel.RecAirTimeHourUnits = (nHours) % 10;
                }

                int nMinute = Convert.ToInt32(RecAirArgs.TS.Minutes);
                ViewModel.RecAirTimeMinuteTens = (nMinute / 10) % 10;
                ViewModel.RecAirTimeMinuteUnits = nMinute % 10;

                int nSecond = Convert.ToInt32(RecAirArgs.TS.Seconds);
                ViewModel.RecAirTimeSecondTens = (nSecond / 10) % 10;
                ViewModel.RecAirTimeSecondUnits = nSecond % 10;
                CAVerDebug.Log("ViewModel.RecAirTimeSecondUnits = {0}", ViewModel.RecAirTimeSecondUnits);
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Adapter for MgrAPEvent; the cast throws if the event carries anything other than
        /// CRecAirArgs.
        /// </summary>
        private void OnRecAirTimerUI(object sender, EventArgs e)
        {
            CRecAirArgs RecAirArgs = (CRecAirArgs)e;
            OnRecAirTimerUI(ref RecAirArgs);
        }

        /// <summary>
        /// On Snapshot
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnSnapshot(object sender, EventArgs e)
        {
            SnapShotAnimation();
        }
        #endregion
        #region Windows Form Event Handler
        /// <summary>
        /// A left double click on the video toggles between fullscreen and the standard layout.
        /// </summary>
        private void OnDisplayWinFormMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((UI_MODE.FULLSCREEN != ViewModel.eUiMode)
                && (System.Windows.Forms.MouseButtons.Left == e.Button))
            {
                CRecMain.Singleton.SetFullScreen(true);
            }
            else if ((UI_MODE.FULLSCREEN == ViewModel.eUiMode)
                    && (System.Windows.Forms.MouseButtons.Left == e.Button))
            {
                CRecMain.Singleton.SetFullScreen(false);
            }
        }
        /// <summary>
        /// A press on the video counts as activity for the panel timer.
        /// </summary>
        private void OnDisplayWinFormMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (null == sender)
                return;
            CheckPanelTimer();
        }
        /// <summary>
        /// Only real movement counts as activity; repeated move events at the same point are
        /// ignored.
        /// </summary>
        private void OnDisplayWinFormMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_ptPreMouseLocation.X != e.Location.X
                || m_ptPreMouseLocation.Y != e.Location.Y)
            {
                m_ptPreMouseLocation.X = e.Location.X;
                m_ptPreMouseLocation.Y = e.Location.Y;
                CheckPanelTimer();
            }
        }
        #endregion
        #region Live Editing UIAnimation Event
        /// <summary>
        /// Checking the box starts an export when the path is not full and
        /// CRecMain.ExportWithNoEnoughSpace returns false. Unchecking stops the running export. The
        /// export UI status is refreshed either way.
        /// </summary>
        private void OnCheckBoxExportClick(object sender, RoutedEventArgs e)
        {
            if (false == ViewModel.EnableFuncButtons || false == CRecMain.Singleton.CheckPathValid())
            {
                CheckBoxExport.IsChecked = false;
                return;
            }
            bool bExport = Convert.ToBoolean(CheckBoxExport.IsChecked);
            if (bExport)
			{
				if (GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL != this.ViewModel.GraphInfoState && !CRecMain.Singleton.ExportWithNoEnoughSpace(this.CheckBoxExport))
				{
					this.ViewModel.EnableFuncButtons = false;
					CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE, null);
				}
			}
			else
			{
				this.ViewModel.EnableFuncButtons = false;
				CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
			}
			CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT, false, true);
        }

        /// <summary>
        /// Opens a new modal mixer window when none is visible, otherwise brings the open one
        /// forward. ShowDialog blocks until the mixer closes, so the usage event below is sent only
        /// after that.
        /// </summary>
        private void OnbtnAudioMixerClick(object sender, RoutedEventArgs e)
        {
            CCapturePageViewModel vmCapturePage = CRecMain.Singleton.vmCapturePage;
            if (null == vmCapturePage)
                return;

            if ((null == vmCapturePage.AudioMixerWindow) || (!vmCapturePage.AudioMixerWindow.IsVisible))
            {
                try
                {
                    vmCapturePage.AudioMixerWindow = new AudioMixerWindow(CRecMain.Singleton.vmAudioMixer);
                    vmCapturePage.AudioMixerWindow.Owner = Application.Current.MainWindow;
                    vmCapturePage.AudioMixerWindow.ShowDialog();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                vmCapturePage.AudioMixerWindow.Activate();
            }
            try
            {
                CControllayer.Singleton.Ga4Controller.SendGaFunction(USER_COLLECT_API.GA_FUNCTION_ACTION.GA_FUNCTION_ACTION_FUNCTION, USER_COLLECT_API.GA_FUNCTION_DETIAL.GA_FUNCTION_DETIAL_NULL, -1, -1, "", "", -1);
            }
            catch(Exception E)
            {
                DorviTecDebug.Log(E.Message);
            }
        }
        #endregion
        /// <summary>
        /// Called when a storyboard completes, so the display height is checked again against the
        /// final control bar size.
        /// </summary>
        private void OnAnimationCompleted(object sender, System.EventArgs e)
        {
            AdjustDisplayWFHHeight();   
        }

        /// <summary>
        /// True only after OnSizeLocationChanged ran in SIMPLE or REAL_SIMPLE mode; OnUiModeChanged
        /// clears it.
        /// </summary>
        Boolean m_bAdjustDisplayHeight = false;
        /// <summary>
        /// In the simple modes it measures the control bar's height once, using NaN as "not
        /// measured". It shrinks the preview to fit above the bar if the space left is not enough,
        /// then sets a bottom margin of the bar's height. Example: window 486, display 486, bar 36
        /// gives preview height 450 and margin 36.
        /// </summary>
        private void AdjustDisplayWFHHeight()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                if (m_bAdjustDisplayHeight == true)
                {
                    // Equals treats NaN as equal to NaN, unlike ==, which is why NaN can serve as
                    // the "not measured" marker here.
                    if (ViewModel.nControlBarHeight.Equals(Double.NaN))
                    {
                        ViewModel.nControlBarHeight = ControlBarWFH.ActualHeight;
                    }

                    if ((this.ActualHeight - DisplayWFH.ActualHeight) <= Math.Ceiling(ViewModel.nControlBarHeight))
                    {
                        ViewModel.nPrevWinHeight = this.ActualHeight - ViewModel.nControlBarHeight;
                        UpdateDisplaySize();
                    }

                    DisplayWFH.Margin = new Thickness(0, 0, 0, ViewModel.nControlBarHeight);
                }
                else
                {
                    DisplayWFH.Margin = new Thickness(0, 0, 0, 0);
                }
            });
        }

        /// <summary>
        /// Shows or hides the WorkaroundOfHdrFullScreen element according to the HDR flag. A window
        /// already torn down is ignored.
        /// </summary>
        public void SetHdrPreviewWorkaround(bool bHdrOn)
        {
            CRecMain.Singleton.InvokeIfNecessary(true, ()=>
            {
                try
                {
                    WorkaroundOfHdrFullScreen.Visibility = bHdrOn ? Visibility.Visible : Visibility.Collapsed;
                }
                catch
                {
                    // WINDOW Disposed.
                }
            });
        }

        /// <summary>
        /// The control bar is hidden while the error grid is visible or no UI mode is set, and
        /// shown otherwise.
        /// </summary>
        private void OnErrorMsgGridIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if((Boolean)e.NewValue || ViewModel.eUiMode == UI_MODE.NONE)
            {
                ControlBarWFH.Visibility = Visibility.Hidden;               
            }
            else
            {
                ControlBarWFH.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Any resize of the display host refreshes the dashboard window.
        /// </summary>
        private void OnDisplayWFHSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshVideo();
        }

        public void SwitchHandle(bool bShowSink)
        {
            DisplayWinForm.SwitchHandle(bShowSink);
        }
        public void SinkWindowUpdate()
        {
            DisplayWinForm.SinkWindowUpdate();
        }

        /// <summary>
        /// Replaces the control bar's resources with the application's current ones, so resource
        /// lookups pick up the new language, then hands the warning panel to CRecMain again.
        /// </summary>
        public void SetLanguage()
        {
            try
            {
                gdControlBar.Resources = ((App)Application.Current).Resources;

                CRecMain.Singleton.SetMessageManagerPanel(WarningMessagePanel);
            }
            catch (Exception E)
            {
                CAVerDebug.Log(E.Message);
            }
        }

        /// <summary>
        /// While the flash-back box has focus the capture page stops adding a unit to its value;
        /// losing focus turns this back on.
        /// </summary>
        private void LiveEditingFlashBackTextBoxGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (null == CRecMain.Singleton.vmCapturePage)
                {
                    return;
                }
                else
                {
                    CRecMain.Singleton.vmCapturePage.bIsNeedUnitForFlashBack = false;
                }
            }
            catch
            {
            }
        }

        private void LiveEditingFlashBackTextBoxLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (null == CRecMain.Singleton.vmCapturePage)
                {
                    return;
                }
                else
                {
                    CRecMain.Singleton.vmCapturePage.bIsNeedUnitForFlashBack = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The checks and flag changes run on a background thread, and the command is marshalled
        /// through InvokeIfNecessary. Nothing happens if there is no device, the buttons are
        /// disabled, the path is invalid or full. The combo box Tag must hold a boxed int, or the
        /// cast fails and is swallowed.
        /// </summary>
        private void OnBtnFlashBackSaveClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                new Thread(new ParameterizedThreadStart((o) => 
                {
                    DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (null != vmDeviceInfo)
                    {
                        if (false == ViewModel.EnableFuncButtons || false == CRecMain.Singleton.CheckPathValid())
                            return;

                        if (GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL == ViewModel.GraphInfoState)
                            return;

                        vmDeviceInfo.bFlashBackRecord = true;

                        ViewModel.EnableFuncButtons = false;
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            try
                            {
                                ViewModel.EnableFuncButtons = false;
                                CRecMain.Singleton.SetApCommand(AP_CMD.REPLAYREC_FLASHBACK, (int)ViewModel.cbbxLiveEditingTime.Tag);
                            }
                            catch
                            {
                                ;
                            }
                        });
                    }
                    
                })) { IsBackground = true }.Start(); 
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts as a toggle. While a highlight recording runs, it sends START_LIVE_EDITING with 3
        /// and clears the flag. Otherwise, after the button and path checks, a negative space
        /// result shows the no-space dialog; if space is enough it sets the flag, disables the
        /// buttons and starts the recording.
        /// </summary>
        private void OnBtnInstantHighLightRecordClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (null != vmDeviceInfo)
                {
                    if (vmDeviceInfo.bInstanthightLightRecording)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 3);
                        vmDeviceInfo.bInstanthightLightRecording = false;
                    }
                    else
                    {

                        if (false == ViewModel.EnableFuncButtons || false == CRecMain.Singleton.CheckPathValid())
                            return;

                        if (0 > vmDeviceInfo.bIsEnoughtSpaceForInstantHighLightFlashBack())
                        {
                            LiveEditingMessageWindow dialog = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.NO_SPACE_FOR_RECORD, 3600);
                            dialog.Owner = Application.Current.MainWindow;
                            dialog.ShowDialogEx();
                            vmDeviceInfo.bInstanthightLightRecording = false;
                            return;
                        }
                       
                        vmDeviceInfo.bInstanthightLightRecording = true;
                        ViewModel.EnableFuncButtons = false;
                        CRecMain.Singleton.SetApCommand(AP_CMD.INSTANT_HIGH_LIGHT_RECORD);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The live editing bar is shown only when live editing is enabled and the control bar's
        /// Visibility equals the window's. View model UI updates are allowed only while the control
        /// bar is visible, with a full refresh each time it appears.
        /// </summary>
        private void ControlBarWFH_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LiveEditingBar.Visibility =( ViewModel.EnableLiveEditing && (ControlBarWFH.Visibility == this.Visibility)) ? Visibility.Visible : Visibility.Collapsed;
            if (Visibility.Visible == ControlBarWFH.Visibility)
            {
                ViewModel.bIsAllowUpdateUi = true;
                ViewModel.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ALL);
            }
            else
            {
                ViewModel.bIsAllowUpdateUi = false;
            }
        }
    }
}
