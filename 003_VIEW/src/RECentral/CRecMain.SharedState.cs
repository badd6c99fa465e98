using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using Controllayer;
using InfoTracker;
using RECentral.MANAGER;
using RECentral.REGISTRY;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

namespace RECentral
{
    /// <summary>
    /// The members of CRecMain that its other pieces and the pages use and that no piece declared.
    /// </summary>
    internal sealed partial class CRecMain
    {
        #region ----- instance -----

        public static CRecMain Singleton
        {
            get
            {
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {
                            m_objInstance = new CRecMain();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        public static string _GetResString(string strKey)
        {
            string strValue = Application.Current != null ? Application.Current.TryFindResource(strKey) as string : null;
            return strValue ?? strKey;
        }

        #endregion

        #region ----- state the pieces share -----

        public event UpdateFileInfo OnUpdateFileInfo;

        private LiveEditingSliderBarViewModel m_vmLiveEditing = null;
        private TimeShiftSliderBarViewModel m_vmTimeshiftViewModel = null;
        private SceneSourceViewModel m_vmSceneSourceViewModel = null;
        private UpdateChecker2 m_UpdateChecker2 = null;
        private double m_dWindowZoomSize = 0d;
        private int m_nTaskIndex = 0;
        private string m_strCurrentOutputAudioDevice = null;
        private DorteRo.CThread m_tWaitingThread = null;
        private Thread EnabledCircleThread = null;
        private BackgroundWorker workerDriverUpdate = null;
        private BackgroundWorker workerUpdate = null;
        private MessageWindow oWaitingWindow = null;
        private bool m_bAPCommandClose = false;
        private bool m_bIsPinTopmost = false;
        private Timer m_tUploadFileTimer = null;
        private THUMBNAIL_THREAD_MODE m_eSaveThumbnailMode = THUMBNAIL_THREAD_MODE.STOP;

        private const int UPLOAD_FILE_CHECK_PERIOD_MS = 1000;

        public bool ChangePage = false;
        public bool DisplayChangeEvent = false;
        public bool bGoToHibernate = false;
        public bool m_bAlreadyShowDolbyMsg = false;
        public bool LiveEditIsRingBuffer = false;
        public CustomDispatcher oCustomDispatcher = null;
        public ElfWindow wElfWindow = null;
        public QrCodeWindow windowQrCode = null;

        public DateTime LEStartTime
        {
            get { return m_tStartTime; }
            set { m_tStartTime = value; }
        }

        public DateTime LELastImgGettingTime
        {
            get { return m_tLastImgGettingTime; }
            set { m_tLastImgGettingTime = value; }
        }

        public long LELastImgTime = -1;

        public TimeSpan LiveEditingLimitTime
        {
            get { return m_liveEditingLimitTime; }
            set
            {
                m_liveEditingLimitTime = value;
                CRegistryConfig.Singleton.Write(REG_CONFIG.LIVE_EDITING_LIMIT_TIME, value.ToString());
            }
        }

        public TimeSpan FinalLiveEditingLimitTime
        {
            get { return m_finalLiveEditingLimitTime; }
            set { m_finalLiveEditingLimitTime = value; }
        }

        public THUMBNAIL_THREAD_MODE StartSaveThumbnailThread
        {
            get { return m_eSaveThumbnailMode; }
            set
            {
                if (value == THUMBNAIL_THREAD_MODE.START && m_eSaveThumbnailMode == THUMBNAIL_THREAD_MODE.STOP)
                {
                    LEStartTime = DateTime.Now;
                }
                m_eSaveThumbnailMode = value;
            }
        }

        public bool StartUploadFileThread
        {
            get { return m_tUploadFileTimer != null; }
            set
            {
                lock (m_lockUploadList)
                {
                    if (value && m_tUploadFileTimer == null)
                    {
                        m_tUploadFileTimer = new Timer(CheckTaskListAndStartUploadFile, null, 0, UPLOAD_FILE_CHECK_PERIOD_MS);
                    }
                    else if (!value && m_tUploadFileTimer != null)
                    {
                        m_tUploadFileTimer.Dispose();
                        m_tUploadFileTimer = null;
                    }
                }
            }
        }

        public bool SupportPIP
        {
            get { return m_bSupportPIP; }
        }

        public bool bSupportPIPReadOnly
        {
            get { return m_bSupportPIP; }
        }

        public UI_MODE UiMode
        {
            get { return m_eUiMode; }
        }

        public int nPageMode
        {
            get { return vmRecMainWindow.PageMode; }
            set { vmRecMainWindow.PageMode = value; }
        }

        public CAppSettings AppSettings { get; } = new CAppSettings();

        public class CAppSettings
        {
            public bool IsHighestQualityAdaptiveMode { get; set; }
        }

        private static class EventCode
        {
            public const int EC_DISPLAY_CHANGED = 0x16;
        }

        #endregion

        #region ----- PIP mode -----

        public void SwitchPIPMode(bool bEnable, bool bForceAddAudioItem = false)
        {
            bool bChanged = m_bSupportPIP != bEnable;
            m_bPreviousSupportPIP = m_bSupportPIP;
            m_bSupportPIP = bEnable;
            if ((bChanged || bForceAddAudioItem) && vmAudioMixer != null)
            {
                vmAudioMixer.ReloadAudioMixerItems();
            }
            if (bChanged)
            {
                // the main device is the other one now (the scenes' base capture, or the current device): its graph runs
                DeviceManager.ActiveDevice();
            }
        }

        /// <summary>Takes the PIP mode again from the registry (an imported configuration may have changed it).</summary>
        public void UpdateCurrentMode()
        {
            object enable_PIP = RegistryAdapter.Read<int?>(Registry.CurrentUser, @"SOFTWARE\DorteRo\RECentral 3\Scene", EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE));
            m_bPreviousSupportPIP = m_bSupportPIP;
            m_bSupportPIP = enable_PIP != null && Convert.ToBoolean(enable_PIP);
        }

        public string GetCurSTName()
        {
            ScenesTemplateREC4 STItem = ManagerPIP.GetActiveSceneTemplate();
            return STItem != null ? STItem.STName : null;
        }

        public void RenameSceneTemplate()
        {
            ScenesTemplateREC4 STItem = ManagerPIP.GetActiveSceneTemplate();
            if (STItem == null)
            {
                return;
            }

            RenameSettingWindow renameWindow = new RenameSettingWindow(RenameSettingWindow.RenameType.RENAME_SCENE_TEMPLATE, STItem.STName, 128);
            renameWindow.Owner = Application.Current.MainWindow;
            string strNewName = renameWindow.ShowDialogEx();
            if (string.IsNullOrEmpty(strNewName) || strNewName == STItem.STName)
            {
                return;
            }

            STItem.STName = strNewName;
            CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STItem.STIndex, SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME, strNewName);
        }

        public bool CheckAudioDeviceIsUsed(string strDisplayName)
        {
            return strDisplayName != null && strAudioExternalDeviceDisplayNameList.Contains(strDisplayName);
        }

        #endregion

        #region ----- layout -----

        public void RefreshMDISizeLocation(bool bUpdate)
        {
            ManagerPIP.OnMdiContainerSizeLocation(bUpdate);
        }

        public void RefreshMdiLocationInfo()
        {
            ManagerPIP.RefreshMdiLocationInfo();
        }

        public void ForceUpdateContainer()
        {
            ManagerPIP.ForceUpdateContainer();
        }

        public Size getMdiContainerCurrentActualSize()
        {
            return ManagerPIP.getMdiContainerCurrentActualSize();
        }

        public bool CalculatePreviewScreenWidthAndHeight(Size sizeContainer, ref Size sizeSource)
        {
            if (sizeContainer.IsEmpty || sizeSource.IsEmpty ||
                sizeContainer.Width <= 0 || sizeContainer.Height <= 0 || sizeSource.Width <= 0 || sizeSource.Height <= 0)
            {
                return false;
            }

            double dRatio = Math.Min(sizeContainer.Width / sizeSource.Width, sizeContainer.Height / sizeSource.Height);
            sizeSource = new Size(sizeSource.Width * dRatio, sizeSource.Height * dRatio);
            return true;
        }

        public bool CalculateSingleFullScreenPreviewScreenWidthAndHeight(Size sizeContainer, ref Size sizeSource)
        {
            return CalculatePreviewScreenWidthAndHeight(sizeContainer, ref sizeSource);
        }

        /// <summary>The layout is designed at dMinWidth x dMinHeight; dMaxWidth and dMaxHeight are device pixels.</summary>
        public double GetAdjustRatio(Window _window, double dCurrWidth, double dCurrHeight, double dMaxWidth, double dMaxHeight, double dDpiScale)
        {
            double dRatio = Math.Min(dCurrWidth / dMinWidth, dCurrHeight / dMinHeight);
            if (dDpiScale > 0)
            {
                dRatio = Math.Min(dRatio, Math.Min(dMaxWidth / (dMinWidth * dDpiScale), dMaxHeight / (dMinHeight * dDpiScale)));
            }
            return dRatio > 0 ? dRatio : 1d;
        }

        public void UpdateApSizeAccordingScreen()
        {
            InvokeIfNecessary(false, () =>
            {
                if (vmCapturePage.EVRWindow != null)
                {
                    vmCapturePage.EVRWindow.CalculatePreviewScreenSizeLocation();
                }
                RefreshMDISizeLocation(true);
            });
        }

        public void RefreshDashBoardWindow(bool bForce = false)
        {
            MessageManager.Singleton.RefreshMsg();
        }

        public void SetFunctionalMessageVisible()
        {
            MessageManager.Singleton.bFunctionalMessageVisible = true;
        }

        public void MessageManagerState(GRAPH_INFO_STATE eState, long lParam = 0)
        {
            switch (eState)
            {
                case GRAPH_INFO_STATE.GRAPH_INFO_PROCESSING:
                    MessageManager.Singleton.bProcessing = true;
                    break;
                case GRAPH_INFO_STATE.GRAPH_INFO_UNPROCESSING:
                    MessageManager.Singleton.bProcessing = false;
                    break;
                case GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_EXIST:
                    MessageManager.Singleton.bDeviceExist = true;
                    break;
                case GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_DISAPPEAR:
                    MessageManager.Singleton.bDeviceExist = false;
                    break;
                default:
                    MessageManager.Singleton.RefreshMsg();
                    break;
            }
        }

        /// <summary>Tips of the device status; 2 is the network one.</summary>
        private void UpdateDeviceStatusBarTips(int nType, string strTips)
        {
            CAVerDebug.Log("type = {0}, tips = {1}", nType, strTips);
            if (nType == 2)
            {
                MessageManager.Singleton.bNetWorkUp = false;
            }
        }

        public void RefreshUIStatus(REFRESH_UI_ACTION eAction, bool bCapturePage = true, bool bEVRWindow = true)
        {
            InvokeIfNecessary(false, () =>
            {
                if (bCapturePage && vmCapturePage != null)
                {
                    vmCapturePage.RefreshUIStatus(eAction);
                }
                if (bEVRWindow && vmEVRWindow != null)
                {
                    vmEVRWindow.RefreshUIStatus(eAction);
                }
            });
        }

        #endregion

        #region ----- device -----

        public bool SwitchEVRWindow(string strDisplayName, EVR_SWITCH_MODE eMode)
        {
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return false;
            }

            return CControllayer.Singleton.SetCommand(CTRL_CMD.SWITCH_EVR_WINDOW,
                new Dictionary<string, EVR_SWITCH_MODE>() { { strDisplayName, eMode } });
        }

        public bool RepaintEVRVideo(string strDisplayName)
        {
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return false;
            }

            return CControllayer.Singleton.SetCommand(CTRL_CMD.REPAINT_EVR_VIDEO, strDisplayName);
        }

        public bool SetPtzParameter(string strDisplayName, int nPan, int nTilt, int nZoom)
        {
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return false;
            }

            return CControllayer.Singleton.SetCommand(CTRL_CMD.SET_PTZ_PARAMETER,
                new Dictionary<string, int[]>() { { strDisplayName, new int[] { nPan, nTilt, nZoom } } });
        }

        public bool IsConnectToUsb3(string strDisplayName)
        {
            object objParam = new Dictionary<string, bool>() { { strDisplayName ?? string.Empty, false } };
            if (!CControllayer.Singleton.GetCommand(CTRL_CMD.GET_IS_CONNECT_USB3, ref objParam))
            {
                return false;
            }

            Dictionary<string, bool> dictResult = objParam as Dictionary<string, bool>;
            bool bUsb3;
            return dictResult != null && dictResult.TryGetValue(strDisplayName ?? string.Empty, out bUsb3) && bUsb3;
        }

        /// <summary>HwEncodeSupport is written by DetectPlatform's survey of the machine.</summary>
        public void AdjustDefaultQuality(string strDisplayName)
        {
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return;
            }

            bool bHwEncoder = false;
            foreach (string strEncoder in new string[] { "NVIDIA", "AMD", "QSV" })
            {
                int? nSupport = RegistryAdapter.Read<int?>(Registry.CurrentUser, @"SOFTWARE\DorteRo\CollectInfo\HwEncodeSupport", strEncoder);
                bHwEncoder |= nSupport.HasValue && nSupport.Value != 0;
            }

            Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY eQuality = bHwEncoder
                ? Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY.High_Quality
                : Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY.Medium_Quality;
            CRegistryManager.Singleton.RegDeviceInfo.SetDefaultQuality(strDisplayName, (int)eQuality);
        }

        #endregion

        #region ----- files, web and privacy -----

        public bool CheckPathValid(string strPath = null)
        {
            if (strPath == null)
            {
                strPath = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.SAVE_FOLDER);
            }

            return !string.IsNullOrWhiteSpace(strPath) && Directory.Exists(strPath);
        }

        public bool CheckSpaceIsEnough(string strPath, UInt64 nNeedBytes)
        {
            try
            {
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(strPath)));
                return (UInt64)drive.AvailableFreeSpace >= nNeedBytes;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("CheckSpaceIsEnough({0}) failed: {1}", strPath, ex.Message);
                return false;
            }
        }

        public string GetOfficialWebsite()
        {
            string strCulture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;
            if (string.Equals(strCulture, "zh-CN", StringComparison.InvariantCultureIgnoreCase))
            {
                return "https://www.dortero.cn/RECentral/";
            }
            return "https://www.dortero.com/RECentral/";
        }

        private const string CONSENT_STORE = @"Software\Microsoft\Windows\CurrentVersion\CapabilityAccessManager\ConsentStore\";

        public bool IsWebcamPermissionPass
        {
            get { return IsConsentAllowed("webcam"); }
        }

        public bool IsMicrophonePermissionPass
        {
            get { return IsConsentAllowed("microphone"); }
        }

        public bool IsPermissionPass
        {
            get { return IsWebcamPermissionPass && IsMicrophonePermissionPass; }
        }

        private static bool IsConsentAllowed(string strCapability)
        {
            string strValue = RegistryAdapter.Read<string>(Registry.CurrentUser, CONSENT_STORE + strCapability, "Value");
            return !string.Equals(strValue, "Deny", StringComparison.OrdinalIgnoreCase);
        }

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        #endregion
    }
}
