/*
 * Code-behind for the capture page, which connects the page's controls to the shared
 * CRecMain.Singleton object that holds the view models, device manager and event managers. Paired
 * register and unregister methods attach this page's handlers to the graph event manager
 * (MgrGraphEvent) and the application event manager (MgrAPEvent), and paired init and uninit
 * methods wire the live-editing bar and its thumbnail window to the singleton's view models.
 * ChangeDeviceWarnMsg checks the device list and switches the page between its device and
 * no-device states, either at once or through a background dispatcher that waits for nPageMode to
 * return to 0. Each Reg or Init call must be matched by its Un counterpart with the same handlers,
 * or the singleton keeps references to this page.
 */
#region 

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Input;
using MdiContainer = VIEW.MDI.MdiContainer;
using System.Threading;
using System.Windows.Threading;
using System.IO;
using System.Windows.Forms;
using DorteRo;
using RECentral;
using HCControlLibrary;

using VIEWMODELS.VIEWMODEL;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using InfoTracker;
using AVerFileManager;
using System.Net.NetworkInformation;
using Microsoft.Win32;

using Controllayer;
#endregion
namespace VIEW.PAGE
{
    /// <summary>
    /// Interaction logic for CCapturePage.xaml
    /// </summary>
    public partial class CCapturePage : Page
    {
        #region Constructor
        /// <summary>
        /// Each new page replaces the singleton's external audio device name list with an empty
        /// list, so names gathered for an earlier page instance do not carry over.
        /// </summary>
        public CCapturePage()
        {
            CAVerDebug.Log("+");
            InitializeComponent();
            CRecMain.Singleton.strAudioExternalDeviceDisplayNameList = new List<string>();
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// The finalizer only writes entry and exit log lines and releases nothing.
        /// </summary>
        ~CCapturePage()
        {
            CAVerDebug.Log("+");
            CAVerDebug.Log("-");
        }

        private bool EnableHook
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the view model held by the singleton rather than this page's DataContext, so
        /// every page instance shares the same capture view model.
        /// </summary>
        private CCapturePageViewModel ViewModel
        {
            get
            {
                return CRecMain.Singleton.vmCapturePage;
            }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Used as MaximumTime of the live-editing slider in InitLiveEditingComponent.
        /// </summary>
        readonly TimeSpan LiveEditingMaxTime = new TimeSpan(30, 00, 00); //30 hour
        /// <summary>
        /// Loaded while the field initializers run, so a missing cursor file makes FileMode.Open
        /// throw and the page cannot be constructed; the relative path resolves against the process
        /// working directory.
        /// </summary>
        readonly System.Windows.Input.Cursor m_LoadingCursor = LoadCursorFromFile(@"RESOURCE/IMAGE/CURSORS/loading.cur");

        private static System.Windows.Input.Cursor LoadCursorFromFile(string strPath)
        {
            // The cursor is built inside the using block, before the file stream is disposed.
            using (FileStream fs = new FileStream(strPath, FileMode.Open))
            {
                return new System.Windows.Input.Cursor(fs);
            }
        }

        protected bool m_bWaitChangeDev = false;
        protected bool m_bPreWaitChangeDev = false;

        /// <summary>
        /// Started on demand in ChangeDeviceWarnMsg when bisRun is false, and then runs the posted
        /// device-UI tasks off the UI thread.
        /// </summary>
        private CustomDispatcher oUiUpdateCustomDispatcher = new CustomDispatcher { nLessNumber = 1, nSleepTime = 50, strUserName = "UiUpdate" };

        private object oSingleSelectedlock = new object();

        public SceneSourceViewModel vmPIPListPanelViewModel;
        private Thread UiUpdate;
        private List<DTVCAP_PRCSINFO> m_listApplication = new List<DTVCAP_PRCSINFO>();
        private IntPtr m_lastWnd = System.Windows.Win32Api.NULL;
        #endregion
        #region Imported Properties        
        #endregion
        private bool bAlreadyLoad = true;
        List<VideoInfoStruct> CurrentVideoInfo = new List<VideoInfoStruct>();

        DateTime clickTime = DateTime.Now;

        /// <summary>
        /// Resets the live-editing view model to an empty timeline with no marks, then subscribes
        /// the bar's events and creates its thumbnail window. Call it once per matching
        /// UnInitLiveEditingComponent call, because a second call adds each handler again. The
        /// casts throw if vmLiveEditing is not of the cast view model types.
        /// </summary>
        private void InitLiveEditingComponent()
        {
            // Publishes the bar's own view model on the singleton, so later code that reads
            // vmLiveEditing operates on this bar.
            CRecMain.Singleton.vmLiveEditing = LiveEditingBar.ViewModel;

            ((TimeShiftSliderBarViewModel)CRecMain.Singleton.vmLiveEditing).MaximumTime = LiveEditingMaxTime;
            ((DorviTecScrollableSliderBarViewModel)CRecMain.Singleton.vmLiveEditing).Duration = new TimeSpan(0, 0, 1);
            ((DorviTecScrollableSliderBarViewModel)CRecMain.Singleton.vmLiveEditing).CurrentTimePosition = new TimeSpan(0);
            // A 1-second duration at position 0 with all marks removed gives the bar a blank
            // starting state.
            CRecMain.Singleton.vmLiveEditing.RemoveAllMarks();

            LiveEditingBar.OnValueChanged += OnTimeShiftBarValueChanged;
            LiveEditingBar.OnThumbnailPositionChanged += OnThumbnailPositionChanged;
            LiveEditingBar.IsVisibleChanged += OnLiveEditingBarIsVisibleChanged;

            LiveEditingBar.ThumbnailWindow = new LiveEditingThumbnailWindow();
            LiveEditingBar.ThumbnailWindow.IsVisibleChanged += OnThumbnailWindowIsVisibleChanged;
            // The bar is given the application's main window as its ancestor window, not the
            // window that hosts this page.
            LiveEditingBar.AncestorWindow = System.Windows.Application.Current.MainWindow;

            Grid_LiveEditExport.DataContext = CRecMain.Singleton.vmLiveEditExportProgressBar;
        }

        /// <summary>
        /// Reverses InitLiveEditingComponent: it detaches the same three bar handlers, closes and
        /// releases the thumbnail window, and unbinds the export progress grid.
        /// </summary>
        private void UnInitLiveEditingComponent()
        {
            // when looping back to capture page, it still showing export progress bar. Then trigger to cancel export.
            CRecMain.Singleton.vmLiveEditExportProgressBar.CancelLiveEditExport();

            LiveEditingBar.OnValueChanged -= OnTimeShiftBarValueChanged;
            LiveEditingBar.OnThumbnailPositionChanged -= OnThumbnailPositionChanged;
            LiveEditingBar.IsVisibleChanged -= OnLiveEditingBarIsVisibleChanged;

            // The null check lets this method run more than once; after the first run the
            // thumbnail window is already null.
            if (LiveEditingBar.ThumbnailWindow != null)
            {
                LiveEditingBar.ThumbnailWindow.IsVisibleChanged -= OnThumbnailWindowIsVisibleChanged;
                LiveEditingBar.ThumbnailWindow.Close();
                LiveEditingBar.ThumbnailWindow = null;
            }
            Grid_LiveEditExport.DataContext = null;
        }

        private void InitTimeShiftComponent()
        {
        }
        #region PrivateMethod
        /// <summary>
        /// Returns at once whether any device is an AVer device that is not a screen-capture
        /// device. If nPageMode is 0 it switches the UI immediately. Otherwise it posts a task that
        /// polls every 500 ms until nPageMode becomes 0, and then runs the same check again.
        /// Example: with nPageMode 1, the caller gets the result now, and the UI changes only after
        /// the mode returns to 0.
        /// </summary>
        private bool ChangeDeviceWarnMsg()
        {
            // The device names are read once; the deferred task looks up fresh view models for
            // these names, but devices added in the meantime are not seen.
            List<string> listDevice = CRecMain.Singleton.DeviceManager.GetListDevInfo();
            bool IsAVerAVdevice = false;
            foreach (string strDeviceName in listDevice)
            {
                DeviceInfoViewModel deviceinfoVM = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDeviceName);
                // A null view model for a name is skipped, as if the device did not qualify.
                if (deviceinfoVM != null &&
                    deviceinfoVM.IsAVerDevice == true &&
                    deviceinfoVM.IsScreenCapture == false)
                {
                    IsAVerAVdevice = true;
                    break;
                }
            }
            if (CRecMain.Singleton.nPageMode == 0)
            {
                if (!IsAVerAVdevice)
                {
                    ChangeToNoDeviceUI();
                }
                else
                {
                    ChangeToHasDeviceUI();
                }
            }
            else
            {
                if (!oUiUpdateCustomDispatcher.bisRun)
                {
                    oUiUpdateCustomDispatcher.Start();
                }
                // This loop runs on the dispatcher's thread, not the UI thread; the ChangeTo
                // methods move the UI work back through InvokeIfNecessary.
                Action ChangeDeviceTask = () =>
                {
                    while (CRecMain.Singleton.nPageMode != 0)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    bool bIsAVerAVdevice = false;
                    foreach (string strDeviceName in listDevice)
                    {
                        DeviceInfoViewModel deviceinfoVM = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDeviceName);
                        if (deviceinfoVM != null &&
                            deviceinfoVM.IsAVerDevice == true &&
                            deviceinfoVM.IsScreenCapture == false)
                        {
                            bIsAVerAVdevice = true;
                            break;
                        }
                    }
                    if (!bIsAVerAVdevice)
                    {
                        ChangeToNoDeviceUI();
                    }
                    else
                    {
                        ChangeToHasDeviceUI();
                    }
                };
                oUiUpdateCustomDispatcher.PostTask(ChangeDeviceTask);
            }
            return IsAVerAVdevice;
        }
        /// <summary>
        /// No-device state: besides the steps it shares with ChangeToHasDeviceUI, it issues the EVR
        /// window OP_ALL command, reports that the device disappeared, refreshes the device state
        /// and enables the circle control. It then marks the page load as complete and calls
        /// UpdateUIStatus(false).
        /// </summary>
        private void ChangeToNoDeviceUI()
        {
            CRecMain.Singleton.InvokeIfNecessary(true, () => //因為會用到原始框架裡面的WPF物件，所以要
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.EVR_WINDOW_OPERATION, EVR_WINDOW_OPERATION.OP_ALL);
                CRecMain.Singleton.RefreshDashBoardWindow(false);
                CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_DISAPPEAR);
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON, true);
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true);
                CRecMain.Singleton.SetIsEnabledCircle(true);
                CRecMain.Singleton.vmCapturePage.m_bIsCapturePageLoadCompleted = true;
                UpdateUIStatus(false);
            });
        }
        /// <summary>
        /// Device-present state: it refreshes the dashboard and the animation button, reports that
        /// the device exists, marks the page load as complete and calls UpdateUIStatus(true).
        /// </summary>
        private void ChangeToHasDeviceUI()
        {
            CRecMain.Singleton.InvokeIfNecessary(true, () => //因為會用到原始框架裡面的WPF物件，所以要
            {
                CRecMain.Singleton.RefreshDashBoardWindow(false);
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON, true);
                CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_EXIST);
                CRecMain.Singleton.vmCapturePage.m_bIsCapturePageLoadCompleted = true;
                UpdateUIStatus(true);
            });
        }
        /// <summary>
        /// Subscribes thirteen graph-controller events. UnRegCtrlerEvent must list the same event
        /// IDs with the same handler methods so that every subscription is removed.
        /// </summary>
        private void RegCtrlerEvent()
        {
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GRAPH_READY, OnGraphIsReady);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GRAPHINFO, OnGraphInfo);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_TIMESHIFTINFO, OnTimeShiftInfo);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_HOTFUCTION, OnHotButton);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_UPDATEINFO, OnUpdateVideoInfo);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_SCREENCAPTUREINFO, OnScreenCaptureInfo);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_LIVEEDIT_EXPORT_FINISH, OnLiveEditExportFinish);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_NO_ENOUGH_SPACE, OnNoEnoughSpace);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GETTING_SENDERINFO, OnGettingSenderInfo);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GETTING_SENDERINFOMULTSTREAM, OnGettingSenderInfoMultStream);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_REFRESH_EVENT, OnRefreshAudioIn);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_REFRESH_FPS, OnRefreshFPS);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_INSTANTHIGHLIGHT_EXPORT_FINISH, OnInstantHighlightExport);
        }
        /// <summary>
        /// Mirrors RegCtrlerEvent one entry for one entry; when an event is added there, add it
        /// here as well.
        /// </summary>
        private void UnRegCtrlerEvent()
        {
            CAVerDebug.Log("+");
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GRAPH_READY, OnGraphIsReady);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GRAPHINFO, OnGraphInfo);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_TIMESHIFTINFO, OnTimeShiftInfo);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_HOTFUCTION, OnHotButton);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_UPDATEINFO, OnUpdateVideoInfo);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_SCREENCAPTUREINFO, OnScreenCaptureInfo);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_LIVEEDIT_EXPORT_FINISH, OnLiveEditExportFinish);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_NO_ENOUGH_SPACE, OnNoEnoughSpace);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GETTING_SENDERINFO, OnGettingSenderInfo);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_GETTING_SENDERINFOMULTSTREAM, OnGettingSenderInfoMultStream);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_REFRESH_EVENT, OnRefreshAudioIn);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_REFRESH_FPS, OnRefreshFPS);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.CTRL_EVENT_INSTANTHIGHLIGHT_EXPORT_FINISH, OnInstantHighlightExport);
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// Subscribes the application events, the UI-mode C# event and the device manager's
        /// current-device event. OnLiveEditExportFinish is also registered on the graph manager, so
        /// it can run for an export finish reported by either manager.
        /// </summary>
        private void RegAPEvent()
        {
            CAVerDebug.Log("+");
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.REFLASH_DEVICE, OnReflashDeviceList);
            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged += OnUiModeChanged;
            CRecMain.Singleton.DeviceManager.OnCurDeviceChanged += OnCurDeviceChanged;

            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, OnInitTimeShiftComponent);

            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.NETWORKUP, OnNetWorkUp);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.UI_MODE_CHANGED, OnUiModeChangedEvent);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, OnLiveEditExportFinish);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.CAPTURE_MODE_CHANGED_EVENT, OnCaptureModeChangedEvent);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.RECORDAIR_TIMER, OnRecAirTimerUI);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapshot);
            CAVerDebug.Log("-");


        }

        /// <summary>
        /// Public so the owner can detach the page; it removes exactly what RegAPEvent added,
        /// including both C# events.
        /// </summary>
        public void UnRegAPEvent()
        {
            CAVerDebug.Log("+");
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.REFLASH_DEVICE, OnReflashDeviceList);
            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged -= OnUiModeChanged;
            CRecMain.Singleton.DeviceManager.OnCurDeviceChanged -= OnCurDeviceChanged;

            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, OnInitTimeShiftComponent);

            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.NETWORKUP, OnNetWorkUp);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.UI_MODE_CHANGED, OnUiModeChangedEvent);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, OnLiveEditExportFinish);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.CAPTURE_MODE_CHANGED_EVENT, OnCaptureModeChangedEvent);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.RECORDAIR_TIMER, OnRecAirTimerUI);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapshot);
            CAVerDebug.Log("-");
        }


        #endregion
        #region Timer

        /// <summary>
        /// The fields below start at zero, false or null for each page instance.
        /// </summary>
        uint nCount = 0;
        private bool bEndingCapGroupRecordOff = false;
        private bool bEndingExtGroupRecordOff = false;


        bool bIsLiveEditWhenOpen = false;
        bool bIsInstantHightlightWhenOpen = false;
        private int nCountForStableFps;
        int nCountForLossFrame;
        private System.Threading.Timer m_endingTailTimer = null;
        private int m_nLiveEditingMode = 0;
        Thread m_tdCurrentPos = null;
        private bool bIsRecord = false;
        private bool bIsResolutionChange = false;
        private PickupWindow m_wndTracker = null;
        /// <summary>
        /// Routes the bar refresh through the singleton's InvokeIfNecessary helper, the same helper
        /// the device-state methods use to reach WPF objects.
        /// </summary>
        private void SetBarToActive()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, () => {
                LiveEditingBar.Refresh();
            });
        }
        #endregion
    }
}
