/*
 * Part of the main application class. Its constructor loads persisted settings and wires global
 * callbacks, and its helpers scale WPF windows to the screen. The constructor reads the
 * picture-in-picture flag, hot keys, save folder, UI culture and live-editing limits from the
 * registry, falls back to defaults or manager-supplied values, and registers the hot-key and
 * task-list callbacks. The scaling methods read sizes and zoom through Singleton and clamp the
 * window to the minimum size. They then either compute a ratio from size and device DPI or reuse
 * the stored zoom, and can apply it as a ScaleTransform; an exception yields a ratio of 1. A
 * private helper reads the desktop DPI through GDI.
 */
using DorteRo.UTIL;
using CefSharp;
using Controllayer.EMBWEB;
using Controllayer.EMBWEB.CefSharp;
using InfoTracker;
using MgrControllayer;
using MgrControllayer.SharedSDKParam;
using Microsoft.Win32;
using PciInfoLibrary;
using RECentral.CONFIG.LANGUAGE;
using RECentral.MANAGER;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VIEWMODEL.EndingTail;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ComBox = System.Windows.Controls.ComboBox;

namespace RECentral
{
    internal sealed partial class CRecMain
    {
        #region  ----- 內部變數 -----
        private UI_MODE m_eUiMode = UI_MODE.NONE;
        /// <summary>
        /// Set equal to m_bSupportPIP at the end of the constructor, so the true initializer is
        /// always overwritten.
        /// </summary>
        public bool m_bPreviousSupportPIP = true;
        /// <summary>
        /// Picture-in-picture support flag. The constructor sets it from the registry, and an
        /// absent value means false.
        /// </summary>
        private bool m_bSupportPIP = true;
        private Dictionary<string, TaskQueue> m_TaskQueueMap = new Dictionary<string, TaskQueue>();
        private TaskQueue m_taskQue = new TaskQueue(true);
        private object m_objLockGraphAction = new object();
        private DateTime m_tStartTime = new DateTime();
        private DateTime m_tLastImgGettingTime = DateTime.Now;
        private string m_strNewVer = string.Empty;
        private string m_strUpdateUri = string.Empty;
        private object m_dNumOfTask = 0;
        private object m_dTaskList = new List<UploadFileInfo>();
        private object m_dIsUploadFinish = false;
        /// <summary>
        /// Default values. The constructor assigns parsed registry values through the matching
        /// properties; a missing or unparsable string leaves the property unassigned.
        /// </summary>
        private TimeSpan m_liveEditingLimitTime = TimeSpan.FromMinutes(0d);
        private TimeSpan m_finalLiveEditingLimitTime = TimeSpan.FromMinutes(60d);
        public CStreamIDManager objCStreamIdManager = new CStreamIDManager();
        public int nLimitSize = 80;
        public Stopwatch TimerWatcher = new Stopwatch();
        public Stopwatch SwitchWatcher = new Stopwatch();
        /// <summary>
        /// Minimum window size in device-independent units. The scaling methods treat any smaller
        /// actual size as this size. The maximum pair is passed to GetAdjustRatio as its upper
        /// bounds.
        /// </summary>
        public readonly double dMinWidth = 1200d;
        public readonly double dMinHeight = 700d;
        public readonly double dMaxWidth = 7680d;
        public readonly double dMaxHeight = 3840d;
        private UsbCompatiblity m_CompatiblityXmlPaser = new UsbCompatiblity();
        private UsbCompatiblity.CompatiblityList m_CompatiblityList = default(UsbCompatiblity.CompatiblityList);
        private object m_lockUploadList = new object();
        private WebResourceControl m_webObject = new WebResourceControl();
        public double nMaxZoomSize = 10.0;
        private CDeviceManager m_DeviceManager = new CDeviceManager();
        private HDCPStatusManager m_vmCMacroVisionHDCPManager = new HDCPStatusManager();
        private CRecMainWindowViewModel m_vmRecMainWindow = new CRecMainWindowViewModel();
        private ManagementPageViewModel m_vmManagementPage = new ManagementPageViewModel();
        private CCapturePageViewModel m_vmCapturePage = new CCapturePageViewModel();
        private CEndingTailViewModel m_vmEndingTail = new CEndingTailViewModel();
        private CAudioMixerCtrlViewModel m_vmAudioMixer = new CAudioMixerCtrlViewModel();
        private SettingPageViewModel m_vmSettingPage = new SettingPageViewModel();
        private CEVRWindowViewModel m_vmEVRWindow = new CEVRWindowViewModel();
        public List<CustomTimer> TimerList = new List<CustomTimer>();
        private CPIPManager m_ManagerPIP = new CPIPManager();
        private FileUploadManagementViewModel m_vmFileUploadManagment = new FileUploadManagementViewModel();
        private LiveEditProgressBarViewModel m_vmLiveEditExportProgressBar = new LiveEditProgressBarViewModel();
        /// <summary>
        /// Created signaled, so WaitOne returns at once until some caller resets it.
        /// </summary>
        public ManualResetEvent m_eMainDeviceBuildingEvent = new ManualResetEvent(true);
        public List<YoutubeBrocastStateParameter> oCurrentYoutubeUnsightedBrocastList = new List<YoutubeBrocastStateParameter>();
        private object m_lockWaitingThread = new object();
        private int nCountToSleepCircleThread = 30;
        private object MuteLock = new object();
        public int nAx310LedLightSetting_Max = 10;
        public List<string> strAudioExternalDeviceDisplayNameList = new List<string>();
        #endregion

        #region ----- public method -----

        public CRecMain()
        {
            CAVerDebug.Log("+");

            // Reads the scene-template enable flag as a nullable int; null means the value is
            // absent.
            object enable_PIP = RegistryAdapter.Read<int?>(Registry.CurrentUser, @"SOFTWARE\DorteRo\RECentral 3\Scene", EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE));

            // 不存在 [pip模式 enable註冊檔]，代表不支援pip
            if (enable_PIP == null)
            {
                m_bSupportPIP = false;
            }
            else
            {
                // Any nonzero stored value means enabled, and zero means disabled.
                m_bSupportPIP = Convert.ToBoolean(enable_PIP);
            }

            m_bPreviousSupportPIP = m_bSupportPIP;

            bool bEVR = vmSettingPage.bEnableEVR;

            // Hot keys are loaded from settings before this instance subscribes to the global
            // press event.
            vmSettingPage.InitialHotKey();
            CHotKeyManager.Singleton.OnHotKeyPressed += OnHotKeyPressed;

            object oRead = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.SAVE_FOLDER);
            // When no save folder is stored, the manager layer's default database directory is
            // fetched, with oRead passed by ref so the command overwrites it. If the call succeeds
            // with a non-empty string, that path is written as the save, database and directory
            // settings at once.
            if (oRead == null || String.IsNullOrEmpty(oRead.ToString()))
            {
                bool bRet = MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_DEFAULT_DIR, ref oRead);
                if (bRet && "" != (oRead as string))
                {
                    CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, oRead as string);
                    CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, oRead as string);
                    CRegistryConfig.Singleton.Write(REG_CONFIG.DIRECTORY, oRead as string);
                }
            }

            CAVerDebug.Log("-");
            CREG_USER_CULTURE oConfCulture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
            CultureInfo culture = CultureInfo.CreateSpecificCulture(oConfCulture.strCulture);
            // ChangeCulture returns false when the stored culture can't be applied. The registry
            // is then reset to a fresh CREG_USER_CULTURE and that culture is applied, so the next
            // start reads the default.
            bool isCorrect = CLangRes.Signleton.ChangeCulture(culture);
            if (false == isCorrect)
            {
                CREG_USER_CULTURE oUserCulture = new CREG_USER_CULTURE();
                CRegistryManager.Singleton.RegSettingPage.SetCultureInfo(oUserCulture);
                CLangRes.Signleton.ChangeCulture(CultureInfo.CreateSpecificCulture(oUserCulture.strCulture));
            }
            try
            {
                // Cef can be initialized only once per process, hence the guard. Any exception
                // here is swallowed and construction continues.
                if (!CefSharp.Cef.IsInitialized)
                    CefSharpControl.InitSetting(30, culture);//連線神馬的timeout時間然後語系
            }
            catch (Exception) { }


            // Registers OnTaskListStatus with the manager layer so task list status is reported
            // back to this instance.
            TASK_LIST_STATUS_CALLBACK_FUNC tTaskListStatusCallback = new TASK_LIST_STATUS_CALLBACK_FUNC(OnTaskListStatus);
            MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TASK_LIST_STATUS_CALLBACK, tTaskListStatusCallback);

            try
            {
                // TimeSpan.Parse throws on a null or malformed string, and the exception is
                // ignored. For example, "01:30:00" gives 90 minutes, while a bad value leaves the
                // property unassigned.
                LiveEditingLimitTime = TimeSpan.Parse(CRegistryConfig.Singleton.Read<string>(REG_CONFIG.LIVE_EDITING_LIMIT_TIME));
            }
            catch (Exception) { }

            try
            {
                FinalLiveEditingLimitTime = TimeSpan.Parse(CRegistryConfig.Singleton.Read<string>(REG_CONFIG.FINAL_LIVE_EDITING_LIMIT_TIME));
            }
            catch (Exception) { }
        }

        #endregion

        #region ----- Get,Set value -----

        public double dWindowZoomSize
        {
            get { return m_dWindowZoomSize; }
            set { m_dWindowZoomSize = value; }
        }

        public UpdateChecker2 UpdateChecker2
        {
            get
            {
                if (m_UpdateChecker2 == null)
                {
                    m_UpdateChecker2 = new UpdateChecker2();
                }
                return m_UpdateChecker2;
            }
        }

        #endregion

        #region  ----- Static method -----

        /// <summary>
        /// Returns the scale ratio for _window and, when bNeedChage is true, applies it uniformly
        /// to ScalePanel. If the stored zoom is 0 or bForce is set, GetAdjustRatio computes the
        /// ratio; otherwise the main window view model's dZoomSize is reused. A window not attached
        /// to a presentation source, or any exception, gives 1.
        /// </summary>
        public double ScaleAccordingScreen(Window _window, Panel ScalePanel, bool bNeedChage = true, bool bForce = false)
        {
            double dRetRatio = 1d;
            try
            {
                PresentationSource oSource = PresentationSource.FromVisual(_window);
                // Clamp to the minimum: an ActualWidth of 1000 becomes 1200 while 1600 stays 1600,
                // so a small or not-yet-measured window (ActualWidth 0) still has a usable size.
                double dCurrWidth = Singleton.dMinWidth >= _window.ActualWidth ? Singleton.dMinWidth : _window.ActualWidth;
                double dCurrHeight = Singleton.dMinHeight >= _window.ActualHeight ? Singleton.dMinHeight : _window.ActualHeight;
                if (oSource != null)
                {
                    if (Singleton.dWindowZoomSize == 0d || bForce)
                    {
                        CAVerDebug.Log($"[TestScreen] dWindowZoomSize = 0 bForce = {bForce}");
                        // TransformToDevice.M11 is device pixels per unit horizontally, for
                        // example 1.5 at 150% display scaling.
                        double dFinalRatio = Singleton.GetAdjustRatio(_window, dCurrWidth, dCurrHeight, Singleton.dMaxWidth, Singleton.dMaxHeight, oSource.CompositionTarget.TransformToDevice.M11);
                        ScaleTransform tTransform = new ScaleTransform(dFinalRatio, dFinalRatio);
                        if (bNeedChage)
                            ScalePanel.RenderTransform = tTransform;
                        dRetRatio = dFinalRatio;
                    }
                    else
                    {
                        CAVerDebug.Log("[TestScreen] dWindowZoomSize not 0");
                        // This branch reads vmRecMainWindow.dZoomSize, not dWindowZoomSize; the
                        // latter only selects the branch.
                        ScaleTransform tTransform = new ScaleTransform(Singleton.vmRecMainWindow.dZoomSize, Singleton.vmRecMainWindow.dZoomSize);
                        if (bNeedChage)
                            ScalePanel.RenderTransform = tTransform;
                        dRetRatio = Singleton.vmRecMainWindow.dZoomSize;
                    }
                }
                else
                {
                    CAVerDebug.Log("[TestScreen] source = null");
                }
            }
            catch
            {
                dRetRatio = 1d;
            }
            return dRetRatio;
        }

        /// <summary>
        /// Resize variant. The minimum floor is raised by dPlusMinSize, so (100, 50) gives 1300 by
        /// 750. The ratio is always recomputed, ignoring any stored zoom. A null source returns 1
        /// without logging.
        /// </summary>
        public double ScaleAccordingScreenResize(Window _window, Panel ScalePanel, Point dPlusMinSize, bool bNeedChage = true)
        {
            double dRetRatio = 1d;
            try
            {
                PresentationSource oSource = PresentationSource.FromVisual(_window);
                double dCurrWidth = Singleton.dMinWidth + dPlusMinSize.X >= _window.ActualWidth ? Singleton.dMinWidth + dPlusMinSize.X : _window.ActualWidth;
                double dCurrHeight = Singleton.dMinHeight + dPlusMinSize.Y >= _window.ActualHeight ? Singleton.dMinHeight + dPlusMinSize.Y : _window.ActualHeight;
                if (oSource != null)
                {
                    double dFinalRatio = Singleton.GetAdjustRatio(_window, dCurrWidth, dCurrHeight, Singleton.dMaxWidth, Singleton.dMaxHeight, oSource.CompositionTarget.TransformToDevice.M11);
                    ScaleTransform tTransform = new ScaleTransform(dFinalRatio, dFinalRatio);
                    if (bNeedChage)
                        ScalePanel.RenderTransform = tTransform;
                    dRetRatio = dFinalRatio;
                }
            }
            catch
            {
                dRetRatio = 1d;
            }
            return dRetRatio;
        }

        /// <summary>
        /// Border counterpart of the first panel overload, with no force option, so a nonzero
        /// stored zoom always wins. A null source returns 1 without logging.
        /// </summary>
        public double ScaleAccordingScreen(Window _window, Border ScaleBorder, bool bNeedChage = true)
        {
            double dRetRatio = 1d;
            try
            {
                PresentationSource oSource = PresentationSource.FromVisual(_window);
                double dCurrWidth = Singleton.dMinWidth >= _window.ActualWidth ? Singleton.dMinWidth : _window.ActualWidth;
                double dCurrHeight = Singleton.dMinHeight >= _window.ActualHeight ? Singleton.dMinHeight : _window.ActualHeight;
                if (oSource != null)
                {
                    if (Singleton.dWindowZoomSize == 0d)
                    {
                        double dFinalRatio = Singleton.GetAdjustRatio(_window, dCurrWidth, dCurrHeight, Singleton.dMaxWidth, Singleton.dMaxHeight, oSource.CompositionTarget.TransformToDevice.M11);
                        ScaleTransform tTransform = new ScaleTransform(dFinalRatio, dFinalRatio);
                        if (bNeedChage)
                            ScaleBorder.RenderTransform = tTransform;
                        dRetRatio = dFinalRatio;
                    }
                    else
                    {
                        ScaleTransform tTransform = new ScaleTransform(Singleton.vmRecMainWindow.dZoomSize, Singleton.vmRecMainWindow.dZoomSize);
                        if (bNeedChage)
                            ScaleBorder.RenderTransform = tTransform;
                        dRetRatio = Singleton.vmRecMainWindow.dZoomSize;
                    }
                }
            }
            catch
            {
                dRetRatio = 1d;
            }
            return dRetRatio;
        }

        /// <summary>
        /// Queries the desktop's DPI through a GDI device context obtained for window handle zero,
        /// which is the whole screen.
        /// </summary>
        private static void GetDPI(System.Drawing.Rectangle bounds, out float dpiX, out float dpiY)
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                IntPtr desktop = g.GetHdc();
                try
                {
                    dpiX = GetDeviceCaps(desktop, 88);
                    dpiY = GetDeviceCaps(desktop, 90);
                }
                finally
                {
                    // Released in finally so the device context is returned even if GetDeviceCaps
                    // throws; the using block then disposes the Graphics.
                    g.ReleaseHdc(desktop);
                }
            }
        }
        #endregion

    }
}
