/*
 * Exposes the main capture device's recording, streaming, exporting and live-editing state to WPF
 * bindings for the preview window, along with its control-bar layout values, two digit-by-digit
 * timers, flashback settings and a network-quality indicator. Most properties hold no state of
 * their own and read through to the CRecMain singleton, its DeviceManager or other view models on
 * every get. Several of their setters ignore the assigned value and only raise a change
 * notification, so assigning them acts as a refresh trigger. RefreshUIStatus is the central
 * fan-out: callers name what changed, and it raises notifications for every property that depends
 * on it, unless the public bIsAllowUpdateUi gate is false. The DeviceState getter caches the state
 * it reads into m_DeviceState, and ControlBarMinHeight computes its result from that cached copy.
 */
using DorteRo;
using Controllayer;
using RECentral;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    public class CEVRWindowViewModel : ViewModel
    {
        #region Definition
        /// <summary>
        /// Control-bar height that ControlBarMinHeight returns when the device is idle, or when it
        /// is active with instant highlight enabled.
        /// </summary>
        const int ControlBarWFHHeight = 65;
        /// <summary>
        /// Taller control-bar height that ControlBarMinHeight returns only when the cached state is
        /// Exporting, Record or InstantHighlightRecord and instant highlight is disabled or the
        /// device view model is null.
        /// </summary>
        const int ControlBarWFHLiveeditingHeight = 106;
        /// <summary>
        /// Backing object for the RecAirTime* properties; each of those properties reads or writes
        /// one digit field on it.
        /// </summary>
        private CUITime m_RecAirTime = new CUITime();
        /// <summary>
        /// Backing object for the RemainTime* properties, used in the same per-digit way as
        /// m_RecAirTime.
        /// </summary>
        private CUITime m_RemainTime = new CUITime();
        /// <summary>
        /// Cached copy of the main device state, written only by the DeviceState getter and read by
        /// ControlBarMinHeight. It starts as Free, so ControlBarMinHeight returns the shorter
        /// height until DeviceState has been read at least once while the device is active.
        /// </summary>
        private DeviceState m_DeviceState = DeviceState.Free;
        private RECentral.UI_MODE m_eUiMode;
        private bool m_bIsDoModal = false;
        /// <summary>
        /// NaN marks "not set yet". Because NaN never equals itself, assigning NaN through the
        /// setter always passes its equality check and raises a notification.
        /// </summary>
        private double m_nPrevWinWidth = double.NaN;
        private double m_nPrevWinHeight = double.NaN;
        private bool m_bIsMuteEnable = true;
        /// <summary>
        /// Gate checked first in RefreshUIStatus; while it is false, that method raises nothing.
        /// Direct property setters are not affected by it.
        /// </summary>
        public bool bIsAllowUpdateUi = true;
        private string m_strStreamService = string.Empty;
        private bool m_bHttpLink = true;
        private bool m_bEnableFuncButtons = true;
        public Size sizeContainer = default(Size);
        private SolidColorBrush m_PreviewScreenBG = Brushes.Black;
        /// <summary>
        /// Starts as NaN until a caller assigns a measured height through nControlBarHeight.
        /// </summary>
        private double m_nControlBarHeight = double.NaN;
        /// <summary>
        /// Native window handles, stored and returned as given; the code here never dereferences
        /// them.
        /// </summary>
        private IntPtr m_ipHandle = IntPtr.Zero;	
        private IntPtr m_ipSrcHandle = IntPtr.Zero;	
        private ComboBoxItemData m_cbbxLiveEditingTime;

        private int nSecForFlashBack_Max = 3600;
        private int nSecForFlashBack_Min = 30;
        private int m_nSecForFlashBack = 30;
        #endregion
        #region Property
        /// <summary>
        /// Setting the mode also notifies bIsNeedShowAutoScaleBtn and RootBackground, the two
        /// properties computed from it, so bound UI re-evaluates them.
        /// </summary>
        public RECentral.UI_MODE eUiMode
        {
            get
            {
                return m_eUiMode;
            }
            set
            {
                m_eUiMode = value;
                OnPropertyChanged("bIsNeedShowAutoScaleBtn");
                OnPropertyChanged("RootBackground");
            }
        }
        /// <summary>
        /// Read live from the device manager on every get. The setter discards the value and only
        /// raises the notification, so any assignment forces bindings to re-read the state.
        /// </summary>
        public GRAPH_INFO_STATE GraphInfoState
        {
            get
            {
                return RECentral.CRecMain.Singleton.DeviceManager.GetMainGraphInfoState();
            }

            set
            {
                OnPropertyChanged("GraphInfoState");
            }
        }

        /// <summary>
        /// Ready only when the last live-editing mark lies more than 1000 ms into the timeline.
        /// With the last mark at 1.5 s, 1500 &gt; 1000 gives true. A mark at exactly 1 s gives
        /// false, and an empty mark list gives false.
        /// </summary>
        public bool IsLiveEditFlashBackReady
        {
            get
            {
                bool bIsReady = false;

                DorteRo.SliderValue sv = RECentral.CRecMain.Singleton.vmLiveEditing.Marks.LastOrDefault();
                if (sv == null)
                    return bIsReady;

                double dbullbar = sv.Time.TotalMilliseconds;

                if (dbullbar > 1000)
                {
                    bIsReady = true;                    
                }

                return bIsReady;
            }
        }

        //FlashBack
        public bool bIsEnoughtSpaceForInstantHighLightFlashBack
        {
            // True only when the main device view model exists, has instant highlight enabled, and
            // its space check returns a value above zero. Any exception thrown on the way is
            // swallowed, and the property then reports false.
            get
            {                
                bool bStatus = false;
                try
                {
                    DeviceInfoViewModel theDevInfoVM = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();

                    if (theDevInfoVM != null && theDevInfoVM.EnableInstantHightlight)
                    {
                        bStatus = theDevInfoVM.bIsEnoughtSpaceForInstantHighLightFlashBack() > 0;           
                        
                    }

                }
                catch
                {
                }
                

                return bStatus;
            }
        }

        /// <summary>
        /// Lets code outside RefreshUIStatus make bound controls re-evaluate bIsSnapshotAllowClick
        /// after the PIP or live-editing state changes.
        /// </summary>
        public void UpdateSnapshotAllowState()
        {
            OnPropertyChanged("bIsSnapshotAllowClick");
        }

        /// <summary>
        /// Snapshots are restricted only when PIP is supported and the PIP device is exporting,
        /// recording or recording an instant highlight. In that case &amp;&amp; binds tighter than
        /// ||, so the result is (live editing exists and auto-scrolls) or (its current position
        /// equals its duration). In every other case the result is true.
        /// </summary>
        public bool bIsSnapshotAllowClick
        {
            get
            {
                DeviceInfoViewModel vmPip= RECentral.CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();

                if (RECentral.CRecMain.Singleton.SupportPIP && vmPip != null)
                {
                    if ((vmPip.DeviceState == DeviceState.Exporting) || (vmPip.DeviceState == DeviceState.Record)
                        || (vmPip.DeviceState == DeviceState.InstantHighlightRecord))
                    {   
                        return (RECentral.CRecMain.Singleton.vmLiveEditing != null && RECentral.CRecMain.Singleton.vmLiveEditing.bAutoScroll ||
                        RECentral.CRecMain.Singleton.vmLiveEditing.CurrentTimePosition == RECentral.CRecMain.Singleton.vmLiveEditing.Duration);
                    }
                }
                
                return true;

            }
        }


        /// <summary>
        /// Both properties are computed on each read, so raising the notifications is all that is
        /// needed to refresh them.
        /// </summary>
        public void UpdateLiveEditFlashBackReadyState()
        {
            OnPropertyChanged("IsLiveEditFlashBackReady");
            OnPropertyChanged("bIsEnoughtSpaceForInstantHighLightFlashBack");
        }

        /// <summary>
        /// This getter has a side effect. When the live state differs from the cache, it updates
        /// m_DeviceState and notifies ControlBarMinHeight, so the control-bar height refreshes only
        /// after something reads DeviceState, for example a binding reacting to RefreshUIStatus.
        /// </summary>
        public DeviceState DeviceState
        {
            get
            {
                DeviceState eDeviceState = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                if (eDeviceState != m_DeviceState)
                {
                    m_DeviceState = eDeviceState;
                    OnPropertyChanged("ControlBarMinHeight");
                }
                return eDeviceState;
            }
        }

        /// <summary>
        /// Computed from the cached state, not the live one. For example, cached Record with
        /// instant highlight enabled returns 65. Cached Record with instant highlight off returns
        /// 106. Cached Free returns 65.
        /// </summary>
        public double ControlBarMinHeight
        {
            get
            {
                if ((m_DeviceState == DeviceState.Exporting) || (m_DeviceState == DeviceState.Record) || (m_DeviceState == DeviceState.InstantHighlightRecord))
                {
                    DeviceInfoViewModel theDevInfoVM = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (theDevInfoVM != null && theDevInfoVM.EnableInstantHightlight)
                        return ControlBarWFHHeight;
                    else
                        return ControlBarWFHLiveeditingHeight;
                }
                return ControlBarWFHHeight;
            }
        }

        /// <summary>
        /// Hidden in Free and Uninit. In Stream or StreamPreview it shows only when stream dump is
        /// on and multi-stream is off. Every other state shows it. For example, Stream with dump on
        /// and a single stream gives true, while Stream with dump off gives false.
        /// </summary>
        public bool ShowTimeonStream
        {
            get
            {
                bool bStatus = true;
                DeviceState eDeviceState = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                bool bIsStreamDump = RECentral.CRecMain.Singleton.DeviceManager.GetStreamDump();
                bool bIsMultiStream = RECentral.CRecMain.Singleton.DeviceManager.IsMultiStream();

                switch (eDeviceState)
                {
                    case DeviceState.Free:
                    case DeviceState.Uninit:
                        bStatus = false;
                        break;
                    case DeviceState.Stream:
                    case DeviceState.StreamPreview:
                        if (!bIsStreamDump || bIsMultiStream)
                        {
                            bStatus = false;
                        }
                        break;
                    default:
                        break;
                }

                return bStatus;
            }
        }

        /// <summary>
        /// Lets external code refresh the background after PIP support changes, since
        /// RootBackground depends on it as well as on eUiMode.
        /// </summary>
        public void UpdateEvrRootBackground()
        {
            OnPropertyChanged("RootBackground");
        }

        /// <summary>
        /// Builds a new brush on every read. The result is transparent only in full-screen mode
        /// with PIP supported; otherwise it is black.
        /// </summary>
        public SolidColorBrush RootBackground
        {
            get
            {
                if (eUiMode != UI_MODE.FULLSCREEN || !RECentral.CRecMain.Singleton.SupportPIP)
                    return new SolidColorBrush(Colors.Black);
                else
                    return new SolidColorBrush(Colors.Transparent);
            }
        }

        /// <summary>
        /// Plain stored flag that raises a notification on every set, even when the value is
        /// unchanged.
        /// </summary>
        public bool bIsMuteEnable
        {
            get
            {
                return m_bIsMuteEnable;
            }

            set
            {
                m_bIsMuteEnable = value;

                OnPropertyChanged("bIsMuteEnable");
            }
        }

        /// <summary>
        /// Only bIsUnMute is refreshed here, because that property holds no local state and must be
        /// re-read from the audio mixer after outside changes.
        /// </summary>
        public void UpdateUi()
        {
            OnPropertyChanged("bIsUnMute");
        }

        /// <summary>
        /// Inverse of the audio mixer's capture-group record-off flag. Setting true writes false to
        /// the mixer, and setting false writes true.
        /// </summary>
        public bool bIsUnMute
        {
            get
            {
                return !RECentral.CRecMain.Singleton.vmAudioMixer.bIsCapGroupRecordOff;
            }
            set
            {
                RECentral.CRecMain.Singleton.vmAudioMixer.bIsCapGroupRecordOff = !value;             

                OnPropertyChanged("bIsUnMute");
            }
        }

        /// <summary>
        /// Forwards to the singleton's extended full-screen flag; this view model keeps no copy of
        /// it.
        /// </summary>
        public bool bIsExtendMode
        {
            get
            {
                return RECentral.CRecMain.Singleton.bIsExtendFullScreen;
            }
            set
            {
                RECentral.CRecMain.Singleton.bIsExtendFullScreen = value;

                OnPropertyChanged("bIsExtendMode");
            }
        }

        /// <summary>
        /// Recomputed on read; the eUiMode setter raises its notification.
        /// </summary>
        public bool bIsNeedShowAutoScaleBtn
        {
            get { return eUiMode == UI_MODE.FULLSCREEN; }
        }

        /// <summary>
        /// Each of these state properties asks the device manager for the main device view model on
        /// every read. Each reports false when that view model is null.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                bool isRecording = false;
                DeviceInfoViewModel thisvmDevice = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (thisvmDevice != null)
                {
                    isRecording = thisvmDevice.IsRecording;
                }

                return isRecording;
            }
        }

        /// <summary>
        /// Same pattern as IsRecording, reading the streaming flag.
        /// </summary>
        public bool IsStreaming
        {
            get
            {
                bool isStreaming = false;
                DeviceInfoViewModel thisvmDevice = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (thisvmDevice != null)
                {
                    isStreaming = thisvmDevice.IsStreaming;
                }

                return isStreaming;
            }
        }

        /// <summary>
        /// Same pattern, reading the instant-highlight recording flag.
        /// </summary>
        public bool IsInstanthightLightRecording
        {
            get
            {
                bool IsInstanthightLightRecording = false;
                DeviceInfoViewModel thisvmDevice = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (thisvmDevice != null)
                {
                    IsInstanthightLightRecording = thisvmDevice.IsInstanthightLightRecording;
                }

                return IsInstanthightLightRecording;
            }
        }

        /// <summary>
        /// Same pattern, reading the exporting flag.
        /// </summary>
        public bool IsExporting
        {
            get
            {
                bool isExporting = false;
                DeviceInfoViewModel thisvmDevice = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (thisvmDevice != null)
                {
                    isExporting = thisvmDevice.IsExporting;
                }

                return isExporting;
            }
        }

        /// <summary>
        /// Stored text with a notification on every set.
        /// </summary>
        public string strStreamService
        {
            get { return m_strStreamService; }
            set
            {
                m_strStreamService = value;
                OnPropertyChanged("strStreamService");
            }
        }

        public bool bHttpLink
        {
            // Stored flag with a notification on every set.
            get { return m_bHttpLink; }
            set
            {
                m_bHttpLink = value;
                OnPropertyChanged("bHttpLink");
            }
        }

        /// <summary>
        /// 更新狀態顯示
        /// </summary>
        public void RefreshUIStatus(REFRESH_UI_ACTION _refreshUI = REFRESH_UI_ACTION.UNKNOWN)
        {
            // When updates are suppressed, no notification of any kind is raised.
            if (!bIsAllowUpdateUi)
                return;

            // The switch has no case for the default UNKNOWN action, so calling without an
            // argument raises nothing.
            switch (_refreshUI)
            {
                // A stream change also refreshes the HDR-related property names, the same set that
                // REFRESH_HDR_INFO raises.
                case REFRESH_UI_ACTION.REFRESH_STREAM:
                    OnPropertyChanged("IsStreaming");
                    OnPropertyChanged("ShowTimeonStream");
                    //HDR
                    OnPropertyChanged("bIsShowHdrCheckBox");
                    OnPropertyChanged("bIsShowHdrWaringImg");
                    OnPropertyChanged("strHdrWaringTooltip");
                    OnPropertyChanged("bIsHdrRecordEnable");
                    OnPropertyChanged("strHDRButtonUnchecked");
                    OnPropertyChanged("bIsHdrCheck");
                    break;
                case REFRESH_UI_ACTION.REFRESH_RECORD:
                    OnPropertyChanged("IsRecording");
                    break;
                // Finishing or starting an export changes which features and snapshot actions are
                // available, so their computed properties are re-read along with IsExporting.
                case REFRESH_UI_ACTION.REFRESH_EXPORT:
                    {
                        OnPropertyChanged("IsExporting");
                        OnPropertyChanged("EnableLiveEditing");
                        OnPropertyChanged("EnableInstantHightlight");
                        OnPropertyChanged("bFlashBackRecord");
                        OnPropertyChanged("bIsSnapshotAllowClick");
                    }
                    break;
                case REFRESH_UI_ACTION.REFRESH_GRAPH_INFO:
                    OnPropertyChanged("GraphInfoState");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    break;
                // The live-editing time list and its selection are notified before DeviceState.
                // Re-reading DeviceState updates the cached state that ControlBarMinHeight depends
                // on.
                case REFRESH_UI_ACTION.REFRESH_DEVICE_STATE:
                    OnPropertyChanged("obcComboBoxLiveEditingTime");
                    OnPropertyChanged("cbbxLiveEditingTime");
                    OnPropertyChanged("DeviceState");
                    OnPropertyChanged("EnableLiveEditing");
                    OnPropertyChanged("EnableInstantHightlight");
                    OnPropertyChanged("bFlashBackRecord");
                    OnPropertyChanged("IsInstanthightLightRecording");
                    OnPropertyChanged("ShowTimeonStream");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    break;
                case REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON:
                    OnPropertyChanged("eBtnAnimation");
                    break;
                case REFRESH_UI_ACTION.REFRESH_HDR_INFO:
                    OnPropertyChanged("bIsShowHdrCheckBox");
                    OnPropertyChanged("bIsShowHdrWaringImg");
                    OnPropertyChanged("strHdrWaringTooltip");
                    OnPropertyChanged("bIsHdrRecordEnable");
                    OnPropertyChanged("strHDRButtonUnchecked");
                    OnPropertyChanged("bIsHdrCheck");
                    break;
                // Union of the other cases, raising every name they raise, used when the whole
                // window must be resynchronised.
                case REFRESH_UI_ACTION.REFRESH_ALL:
                    OnPropertyChanged("obcComboBoxLiveEditingTime");
                    OnPropertyChanged("cbbxLiveEditingTime");
                    OnPropertyChanged("DeviceState");
                    OnPropertyChanged("EnableLiveEditing");
                    OnPropertyChanged("EnableInstantHightlight");
                    OnPropertyChanged("bFlashBackRecord");
                    OnPropertyChanged("IsInstanthightLightRecording");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    OnPropertyChanged("GraphInfoState");
                    OnPropertyChanged("eBtnAnimation");

                    //HDR
                    OnPropertyChanged("bIsHdrCheck");
                    OnPropertyChanged("bIsHdrRecordEnable");
                    OnPropertyChanged("strHDRButtonUnchecked");
                    OnPropertyChanged("bIsShowHdrCheckBox");
                    OnPropertyChanged("bIsShowHdrWaringImg");
                    OnPropertyChanged("strHdrWaringTooltip");
                    OnPropertyChanged("ShowTimeonStream");

                    OnPropertyChanged("IsExporting");
                    OnPropertyChanged("IsRecording");
                    break;
            }
        }

        /// <summary>
        /// Read from the export progress bar view model. The setter ignores its value and only
        /// raises the notification.
        /// </summary>
        public bool bIsShowExportProgressBar
        {
            get
            {
                return RECentral.CRecMain.Singleton.vmLiveEditExportProgressBar.bIsShowExportProgressBar;
            }
            set
            {
                OnPropertyChanged("bIsShowExportProgressBar");
            }
        }

        /// <summary>
        /// Stored flag with a notification on every set.
        /// </summary>
        public bool bIsDoModal
        {
            get
            {
                return m_bIsDoModal;
            }
            set
            {
                m_bIsDoModal = value;
                OnPropertyChanged("bIsDoModal");
            }
        }

        /// <summary>
        /// Falls back to PREVIEW when there is no main device view model.
        /// </summary>
        public RECentral.AnimationButton eBtnAnimation
        {
            get
            {
                RECentral.AnimationButton eBtnAnimation = RECentral.AnimationButton.PREVIEW;
                DeviceInfoViewModel thisvmDevice = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (thisvmDevice != null)
                {
                    eBtnAnimation = thisvmDevice.eBtnAnimation;
                }

                return eBtnAnimation;
            }
        }

        /// <summary>
        /// 功能鍵啟動狀態
        /// <para>錄影：開啟 </para>
        /// <para>串流：關閉 </para>
        /// </summary>
        public bool EnableFuncButtons
        {
            get
            {
                return m_bEnableFuncButtons;
            }

            // An unchanged value returns early, so bindings are not notified redundantly.
            set
            {
                if (value == m_bEnableFuncButtons)
                    return;

                m_bEnableFuncButtons = value;

                OnPropertyChanged("EnableFuncButtons");
            }
        }

        /// <summary>
        /// 上一個視窗寬度
        /// </summary>
        public double nPrevWinWidth
        {
            get
            {
                if (!double.IsNaN(m_nPrevWinWidth))
                    return m_nPrevWinWidth;
                else
                    return m_nPrevWinWidth;
            }
            // The equality check skips unchanged sizes, but as noted on the field, NaN never
            // matches and is always stored and notified.
            set
            {
                if (value == m_nPrevWinWidth)
                    return;

                m_nPrevWinWidth = value;

                OnPropertyChanged("nPrevWinWidth");
            }
        }

        /// <summary>
        /// 上一個視窗高度
        /// </summary>
        public double nPrevWinHeight
        {
            get
            {
                if (!double.IsNaN(m_nPrevWinHeight))
                    return m_nPrevWinHeight;
                else
                    return m_nPrevWinHeight;
            }
            set
            {
                if (value == m_nPrevWinHeight)
                    return;

                m_nPrevWinHeight = value;

                OnPropertyChanged("nPrevWinHeight");
            }
        }

        public System.Windows.Media.SolidColorBrush PreviewScreenBG
        {
            get
            {
                return m_PreviewScreenBG;
            }
            // For brushes, == compares object references, so a different brush instance with the
            // same colour still counts as a change.
            set
            {
                if (value == m_PreviewScreenBG)
                    return;

                m_PreviewScreenBG = value;

                OnPropertyChanged("PreviewScreenBG");
            }
        }

        /// <summary>
        /// 操作列高度
        /// </summary>
        public double nControlBarHeight
        {
            get
            {
                return m_nControlBarHeight;
            }
            // An unchanged value returns early. A NaN value always passes the check, for the same
            // reason as the window size setters.
            set
            {
                if (value == m_nControlBarHeight)
                    return;

                m_nControlBarHeight = value;

                OnPropertyChanged("nControlBarHeight");
            }
        }

        public IntPtr ipHandle
        {
            get
            {
                return m_ipHandle;
            }            
            // Stored without a change notification, so bindings do not see updates to the handle.
            set
            {
                m_ipHandle = value;                 
            }
        }

        public IntPtr ipSrcHandle
        {
            get
            {
                return m_ipSrcHandle;
            }
            // Also stored without a notification.
            set
            {
                m_ipSrcHandle = value;
            }
        }

        /// <summary>
        /// 實際錄影時間小時百位數
        /// </summary>
        public int RecAirTimeHourHundreds
        {
            get { return m_RecAirTime.HourHundreds; }
            // Each RecAirTime setter returns early when its digit is unchanged, so only digits
            // that actually change raise notifications. A tick from 00:00:09 to 00:00:10 raises
            // two: SecondTens and SecondUnits.
            set
            {
                if (m_RecAirTime.HourHundreds == value)
                    return;
                m_RecAirTime.HourHundreds = value;
                OnPropertyChanged("RecAirTimeHourHundreds");
            }
        }

        /// <summary>
        /// 實際錄影時間小時十位數
        /// </summary>
        public int RecAirTimeHourTens
        {
            get { return m_RecAirTime.HourTens; }
            set
            {
                if (m_RecAirTime.HourTens == value)
                    return;
                m_RecAirTime.HourTens = value;
                OnPropertyChanged("RecAirTimeHourTens");
            }
        }

        /// <summary>
        /// 實際錄影時間小時個位數
        /// </summary>
        public int RecAirTimeHourUnits
        {
            get { return m_RecAirTime.HourUnits; }
            set
            {
                if (m_RecAirTime.HourUnits == value)
                    return;
                m_RecAirTime.HourUnits = value;
                OnPropertyChanged("RecAirTimeHourUnits");
            }
        }
        
        /// <summary>
        /// 實際錄影時間分鐘十位數
        /// </summary>
        public int RecAirTimeMinuteTens
        {
            get { return m_RecAirTime.MinuteTens; }
            set
            {
                if (m_RecAirTime.MinuteTens == value)
                    return;
                m_RecAirTime.MinuteTens = value;
                OnPropertyChanged("RecAirTimeMinuteTens");
            }
        }
        
        /// <summary>
        /// 實際錄影時間分鐘個位數
        /// </summary>
        public int RecAirTimeMinuteUnits
        {
            get { return m_RecAirTime.MinuteUnits; }
            set
            {
                if (m_RecAirTime.MinuteUnits == value)
                    return;
                m_RecAirTime.MinuteUnits = value;
                OnPropertyChanged("RecAirTimeMinuteUnits");
            }
        }

        /// <summary>
        /// 實際錄影時間秒十位數
        /// </summary>
        public int RecAirTimeSecondTens
        {
            get { return m_RecAirTime.SecondTens; }
            set
            {
                if (m_RecAirTime.SecondTens == value)
                    return;
                m_RecAirTime.SecondTens = value;
                OnPropertyChanged("RecAirTimeSecondTens");
            }
        }
        
        /// <summary>
        /// 實際錄影時間秒個位數
        /// </summary>        
        public int RecAirTimeSecondUnits
        {
            get { return m_RecAirTime.SecondUnits; }
            set
            {
                if (m_RecAirTime.SecondUnits == value)
                    return;
                m_RecAirTime.SecondUnits = value;
                OnPropertyChanged("RecAirTimeSecondUnits");
            }
        }

        /// <summary>
        /// 剩餘時間小時百位數
        /// </summary>
        public int RemainTimeHourHundreds
        {
            get { return m_RemainTime.HourHundreds; }
            // The RemainTime setters follow the same per-digit change check as the RecAirTime
            // ones.
            set
            {
                if (m_RemainTime.HourHundreds == value)
                    return;
                m_RemainTime.HourHundreds = value;
                OnPropertyChanged("RemainTimeHourHundreds");
            }
        }

        /// <summary>
        /// 剩餘時間小時十位數
        /// </summary>
        public int RemainTimeHourTens
        {
            get { return m_RemainTime.HourTens; }
            set
            {
                m_RemainTime.HourTens = value;
                OnPropertyChanged("RemainTimeHourTens");
            }
        }

        /// <summary>
        /// 剩餘時間小時個位數
        /// </summary>
        public int RemainTimeHourUnits
        {
            get { return m_RemainTime.HourUnits; }
            set
            {
                if (m_RemainTime.HourUnits == value)
                    return;
                m_RemainTime.HourUnits = value;
                OnPropertyChanged("RemainTimeHourUnits");
            }
        }

        /// <summary>
        /// 剩餘時間分鐘十位數
        /// </summary>
        public int RemainTimeMinuteTens
        {
            get { return m_RemainTime.MinuteTens; }
            set
            {
                if (m_RemainTime.MinuteTens == value)
                    return;
                m_RemainTime.MinuteTens = value;
                OnPropertyChanged("RemainTimeMinuteTens");
            }
        }

        /// <summary>
        /// 剩餘時間分鐘個位數
        /// </summary>
        public int RemainTimeMinuteUnits
        {
            get { return m_RemainTime.MinuteUnits; }
            set
            {
                if (m_RemainTime.MinuteUnits == value)
                    return;
                m_RemainTime.MinuteUnits = value;
                OnPropertyChanged("RemainTimeMinuteUnits");
            }
        }

        /// <summary>
        /// 剩餘時間秒十位數
        /// </summary>
        public int RemainTimeSecondTens
        {
            get { return m_RemainTime.SecondTens; }
            set
            {
                if (m_RemainTime.SecondTens == value)
                    return;
                m_RemainTime.SecondTens = value;
                OnPropertyChanged("RemainTimeSecondTens");
            }
        }

        /// <summary>
        /// 剩餘時間秒個位數		
        /// </summary>		
        public int RemainTimeSecondUnits
        {
            get { return m_RemainTime.SecondUnits; }
            set
            {
                if (m_RemainTime.SecondUnits == value)
                    return;
                m_RemainTime.SecondUnits = value;
                OnPropertyChanged("RemainTimeSecondUnits");
            }
        }

        /// <summary>
        /// Refreshes both flashback values after the capture page view model changes them outside
        /// this class.
        /// </summary>
        public void updateLiveEditFlashBackSetting()
        {
            OnPropertyChanged("nSecForFlashBack");   
            OnPropertyChanged("strSecForFlashBack");            
        }

        public bool EnableLiveEditing
        {
            get
            {
                // A null main device view model throws inside the try block. That exception is
                // caught, and the property reports false.
                try
                {
                    return RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableLiveEditing;
                }
                catch
                {
                }
                return false;
            }

            set
            {
                OnPropertyChanged("EnableLiveEditing");
            }
        }

        public bool EnableInstantHightlight
        {
            // Same fallback as EnableLiveEditing: any exception, including a null view model,
            // yields false.
            get
            {
                try
                {
                    return RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableInstantHightlight;
                }
                catch
                {
                }
                return false;
            }

            set
            {
                OnPropertyChanged("EnableInstantHightlight");
            }
        }

        /// <summary>
        /// Same null and exception handling as the other feature flags. The setter only re-raises
        /// the notification.
        /// </summary>
        public bool bFlashBackRecord
        {
            get
            {
                try
                {
                    DeviceInfoViewModel thisvmDevice = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (thisvmDevice != null)
                    {
                        return thisvmDevice.bFlashBackRecord;
                    }
                }
                catch
                {
                }

                return false;
            }
            set
            {
                OnPropertyChanged("bFlashBackRecord");
            }
        }
        
        #endregion

        public ObservableCollection<ComboBoxItemData> obcComboBoxLiveEditingTime
        {
            // Returns the collection owned by the main device view model, or null when there is
            // none; bound combo boxes then show no items.
            get
            {
                if (RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
                    return RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().obcComboBoxLiveEditingTime;

                return null;
            }
        }

        public ComboBoxItemData cbbxLiveEditingTime
        {
            get
            {
                if (RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
                    return RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().cbbxLiveEditingTime;

                return null;
            }

            set
            {
                // Selecting the item that is already current does nothing.
                if (RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().cbbxLiveEditingTime == value)
                    return;

                // The notification is raised only when the device view model accepts the new time;
                // a rejected value raises none.
                if (RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().SetLiveEditingTime(value) == true)
                    OnPropertyChanged("cbbxLiveEditingTime");
            }
        }
        /// <summary>
        /// Forwards to the capture page view model. The setter also notifies the text form, which
        /// is read from the same view model.
        /// </summary>
        public int nSecForFlashBack
        {
            get {
                return RECentral.CRecMain.Singleton.vmCapturePage.nSecForFlashBack;
            }   
            set
            {
                RECentral.CRecMain.Singleton.vmCapturePage.nSecForFlashBack = value;   

                OnPropertyChanged("nSecForFlashBack");            
                OnPropertyChanged("strSecForFlashBack");            
            }
        }
        /// <summary>
        /// Changing the unit flag affects only the displayed text, so only strSecForFlashBack is
        /// notified.
        /// </summary>
        public bool bIsNeedUnitForFlashBack
        {
            get
            {
                return RECentral.CRecMain.Singleton.vmCapturePage.bIsNeedUnitForFlashBack;
            }
            set
            {
                RECentral.CRecMain.Singleton.vmCapturePage.bIsNeedUnitForFlashBack = value;

                OnPropertyChanged("strSecForFlashBack");
            }
        }

        /// <summary>
        /// The setter writes through to the capture page view model without raising a notification.
        /// </summary>
        public string strSecForFlashBack
        {
            get
            {
                return RECentral.CRecMain.Singleton.vmCapturePage.strSecForFlashBack;
            }
            set
            {
                RECentral.CRecMain.Singleton.vmCapturePage.strSecForFlashBack = value;
            }
        }

        public ActionCommand cmdSecForFlashBackUp
        {
            // Forwards the capture page's increase command; the setter ignores its value.
            get
            {
                return RECentral.CRecMain.Singleton.vmCapturePage.cmdSecForFlashBackUp;
            }
            set
            {
                OnPropertyChanged("cmdVideoBitrateUp");
            }
        }

        public ActionCommand cmdSecForFlashBackDown
        {
            // Forwards the capture page's decrease command; the setter ignores its value.
            get           
            {
                return RECentral.CRecMain.Singleton.vmCapturePage.cmdSecForFlashBackDown;
            }
            set
            {
                OnPropertyChanged("cmdVideoBitrateDown");
            }
        }

        #region HDR
        /// <summary>
        /// Network-indicator state starts at NONE, with the good-status icon shown and the warning
        /// icon hidden.
        /// </summary>
        NET_STATE m_eNetState = NET_STATE.NONE;
        string m_strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_good.png";
        Visibility m_vWarningIcon = Visibility.Collapsed;
        string m_strCurrentBitRate = "0 kb";
        bool m_bIsNeedShow = true;
        public NET_STATE eNetState
        {
            get
            {
                return m_eNetState;
            }
            // Maps the state to an icon and a warning visibility. BAD and NORMAL show the warning,
            // and GOOD hides it. NONE and any other value only hide the warning and keep the
            // previous image path. All three bindings are notified afterwards.
            set
            {
                m_eNetState = value;
                switch (eNetState)
                {
                    case NET_STATE.BAD:
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_danger.png";
                        vWarningIcon = Visibility.Visible;
                        break;
                    case NET_STATE.NORMAL:
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_unstable.png";
                        vWarningIcon = Visibility.Visible;
                        break;
                    case NET_STATE.GOOD:
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_good.png";
                        vWarningIcon = Visibility.Collapsed;
                        break;
                    default:
                        vWarningIcon = Visibility.Collapsed;
                        break;
                }
                OnPropertyChanged("vWarningIcon");
                OnPropertyChanged("eNetState");
                OnPropertyChanged("strImageResource");
            }
        }

        public string strImageResource
        {
            get { return m_strImageResource; }
            set
            {
                m_strImageResource = value;
                OnPropertyChanged("strImageResource");
            }
        }

        public Visibility vWarningIcon
        {
            get { return m_vWarningIcon; }
            set
            {
                m_vWarningIcon = value;
                OnPropertyChanged("vWarningIcon");
            }
        } 
        /// <summary>
        /// Text form of the last measured bit rate, set by SetNetQuality.
        /// </summary>
        public string strCurrentBitRate
        {
            get { return m_strCurrentBitRate; }
            set
            {
                m_strCurrentBitRate = value;
                OnPropertyChanged("strCurrentBitRate");
            }
        }

        /// <summary>
        /// The indicator is rated by the ratio of measured to expected rate: below 0.5 is BAD, from
        /// 0.5 up to 0.8 is NORMAL, and 0.8 or more is GOOD. For example, 3000 against 5000 gives
        /// 0.6, which is NORMAL. A non-positive VideoRate hides the indicator and sets NONE. A NaN
        /// ratio matches no branch and leaves the state unchanged.
        /// </summary>
        public void SetNetQuality(double dBitRate,double VideoRate)
        {
            // Truncates toward zero at one decimal place. For example, 1234.56 becomes 12345.6,
            // then 12345 after the cast, then 1234.5, giving "1234.5 kb".
            strCurrentBitRate = ((int)(dBitRate * 10) / 10.0).ToString() + " kb";
            if (VideoRate > 0)
            {
                double percent = dBitRate / VideoRate;
                if (percent < 0.5)
                {
                    eNetState = NET_STATE.BAD;
                }
                else if (percent < 0.8)
                {
                    eNetState = NET_STATE.NORMAL;
                }
                else if ( percent >= 0.8)
                {
                    eNetState = NET_STATE.GOOD;
                }
            }
            else
            {
                // Only this branch writes bIsNeedShow; the rated branches leave it as it was.
                bIsNeedShow = false;
                eNetState = NET_STATE.NONE;
            }
            OnPropertyChanged("eNetState");
        }

        public bool bIsNeedShow
        {
            get { return m_bIsNeedShow; }
            // Notifies only when the value actually changes.
            set
            {
                if (m_bIsNeedShow != value)
                {
                    m_bIsNeedShow = value;
                    OnPropertyChanged("bIsNeedShow");
                }
            }
        }
        #endregion


    }
}
