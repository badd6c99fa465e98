/*
 * Part of the view model for one capture device: it exposes the settings and state flags a page
 * binds to, and keeps them in step with the shared Model, the registry and the UI refresh calls of
 * CRecMain.Singleton. Microphone enabling, the record/stream/multi-stream page choice, the stream
 * button images and the HDR checkbox and warning logic are all derived from Model values, the
 * current DeviceState and device features read from CControllayer.Singleton.FeatureParser. The
 * page index setter and the three tab flag setters call each other. That loop ends because a tab
 * setter switches modes instead of assigning the index again once the index already matches. The
 * constructor fills defaults, copies the device identity into Model, calls Initialize, and only
 * then reads the feature flags keyed by the display name.
 */
using CefSharp;
using Controllayer;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.USER_COLLECT_API.GALibrary;
using HCControlLibrary;
using InfoTracker;
using MediaInfoLib;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RECentral;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Interop;
using VIEWMODELS.VMPARAMETER;
using WindowsHook;
using static Controllayer.CDeviceFeatureParser;
using static RECentral.CRecMain;
using DeviceInfoModel = MODEL.CDeviceInfoModel;
using LiveMediaSought = Controllayer.LIVE_MEDIA_SOUGHT;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        #region FUNCTION

        #region PROPERTIES

        /// <summary>
        /// Setting a new value may ask the user to confirm, rebuild the preview graph, start or
        /// stop the mic level timer and persist the choice. Assigning the value already held does
        /// nothing at all.
        /// </summary>
        public bool bEnableMic
        {
            get { return Model.bEnableMic; }
            set
            {
                if (Model.bEnableMic == value)
                    return;
                // Kept so the toggle can be rolled back if the confirmation dialog reports
                // bCloseParameter as true.
                var oldSelectedItem = Model.bEnableMic;
                Model.bEnableMic = value;

                // The main device's display name keys the MIC_NAME registry entry written below
                // when the mic is enabled.
                string strDeviceDisplayName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();

                // Everything up to the final registry save runs only when an external volume list
                // exists with at least one entry. With a null or empty list the flag is just saved
                // and announced, and no timer is started.
                if (Model.obcComboBoxExternalVol is not null && Model.obcComboBoxExternalVol.Count > 0)
                {
                    if (EnableLiveEditing || EnableInstantHightlight)
                    {
                        // The confirmation applies only on the record page (index 0). On the
                        // stream pages the toggle goes straight to the timer handling.
                        if (nRecAirMultiAir == 0)
                        {
                            bool bCloseParameter = false;

                            if (EnableLiveEditing)
                            {
                                // Live editing takes precedence: when both live editing and
                                // instant highlight are on, only the live editing message is
                                // shown.
                                ShowWarnMessage("LAB_CONFIRM_CHANGE", "LAB_CLEAR_ALL_CLIPS", "LAB_OK", "LAB_CANCEL", ref bCloseParameter);
                            }
                            else
                            {
                                if (EnableInstantHightlight)
                                {
                                    ShowWarnMessage("LAB_CONFIRM_CHANGE_MODE_TITLE", "LAB_MESSAGE_TIMESHIFTING_STOP_CONTENT", "LAB_OK", "LAB_CANCEL", ref bCloseParameter);
                                }
                            }

                            // A true bCloseParameter restores the old value and raises the
                            // notification again. It then leaves before the graph is touched or
                            // anything is saved, so the registry keeps the previous MIC_ENABLE.
                            if (bCloseParameter)
                            {
                                if (EnableLiveEditing || EnableInstantHightlight)
                                {
                                    CRecMain.Singleton.InvokeIfNecessary(false, () =>
                                    {
                                        Model.bEnableMic = oldSelectedItem;
                                        OnPropertyChanged(nameof(bEnableMic));
                                    });
                                }
                                return;
                            }

                            // Once the dialog lets the change through, an active screen capture
                            // (any state other than NONE or IMPORTING) has its graph reset. Any
                            // other source goes through PictureBackAction with the current live
                            // editing or instant highlight flag.
                            if (IsScreenCapture && DeviceState != DeviceState.NONE && DeviceState.IMPORTING != DeviceState)
                            {
                                ResetScreenCaptureGraph(true);
                            }
                            else
                            {
                                PictureBackAction(m_Model.EnableLiveEditing || m_Model.EnableInstantHightlight, false);
                            }
                        }
                    }
                    if (Model.bEnableMic)
                    {
                        // The timer fires TimerCallback_Check_MicValue at once and then every 200
                        // ms. The null check keeps repeated enables from starting a second timer.
                        if (m_TimerMicValue is null)
                        {
                            m_TimerMicValue = new System.Threading.Timer(new TimerCallback(TimerCallback_Check_MicValue), null, 0, 200);
                        }

                        if (cbbxExternalVol is not null)
                        {
                            // Stores the selected input's text as MIC_NAME. Nothing is stored when
                            // no combo item is selected.
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strDeviceDisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, cbbxExternalVol.Content.ToString(), "");
                        }
                    }
                    else if (!Model.bEnableMic)
                    {
                        // Disabling stops the polling timer, sends UPDATE_MIC_CLIPPING_INFO with
                        // no payload and clears the stored mic name.
                        if (m_TimerMicValue is not null)
                        {
                            m_TimerMicValue.Dispose();
                            m_TimerMicValue = null;
                        }

                        CControllayer.Singleton.SetCommand(CTRL_CMD.UPDATE_MIC_CLIPPING_INFO, null);
                        SaveRegValue(RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, "");
                    }
                }

                // MIC_ENABLE is saved on every accepted change, even when the external volume list
                // was empty.
                SaveRegValue(RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE, Model.bEnableMic);
                OnPropertyChanged(nameof(bEnableMic));
            }
        }

        #endregion PROPERTIES

        #region PROPERTIES

        public HCImageTabItem DeviceTabItem { get; set; }

        /// <summary>
        /// Recording, recording while streaming and paused recording all count as recording. Every
        /// other state, including EXPORTING, does not.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                var state = DeviceState;
                switch (state)
                {
                    case DeviceState.RECORDING:
                    case DeviceState.RECORDING_STREAMING:
                    case DeviceState.RECORDING_PAUSED:
                        return true;
                }
                return false;
            }
        }

        public bool IsExporting
        {
            get
            {
                var state = DeviceState;
                if (state == DeviceState.EXPORTING) return true;
                return false;
            }
        }

        /// <summary>
        /// Unlike most setters here there is no equality check, so every assignment refreshes the
        /// device state UI.
        /// </summary>
        public bool bInstanthightLightRecording
        {
            get { return m_bInstanthightLightRecording; }
            set
            {
                m_bInstanthightLightRecording = value;
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);
                OnPropertyChanged(nameof(bInstanthightLightRecording));
            }
        }

        /// <summary>
        /// An instant highlight recording appears as the EXPORTING state with this flag set. The
        /// flag alone, in any other state, yields false.
        /// </summary>
        public bool IsInstanthightLightRecording
        {
            get
            {
                var state = DeviceState;
                return DeviceState.EXPORTING == state && bInstanthightLightRecording;
            }
        }
        /// <summary>
        /// Raises its own change notification before the device state refresh, the reverse order of
        /// bInstanthightLightRecording.
        /// </summary>
        public bool bFlashBackRecord
        {
            get { return m_bFlashBackRecord; }
            set
            {
                m_bFlashBackRecord = value;
                OnPropertyChanged(nameof(bFlashBackRecord));
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);

            }
        }

        /// <summary>
        /// Same pattern as IsInstanthightLightRecording: true only while EXPORTING with
        /// bFlashBackRecord set.
        /// </summary>
        public bool IsFlashBackRecord
        {
            get
            {
                var state = DeviceState;
                return DeviceState.EXPORTING == state && bFlashBackRecord;
            }
        }

        /// <summary>
        /// Only STREAMING counts here. RECORDING_STREAMING is reported through IsRecording instead.
        /// </summary>
        public bool IsStreaming
        {
            get
            {
                var state = DeviceState;
                if (state == DeviceState.STREAMING) return true;
                return false;
            }
        }

        /// <summary>
        /// Assignments equal to the current value are ignored, so no change notification is raised
        /// for them.
        /// </summary>
        public GRAPH_INFO_STATE GraphInfoState
        {
            get { return Model.GraphInfoState; }
            set
            {
                if (Model.GraphInfoState == value)
                    return;
                Model.GraphInfoState = value;
                OnPropertyChanged(nameof(GraphInfoState));
            }
        }

        /// <summary>
        /// Reads true whenever PIP is unsupported and bIsAutoModify is false, whatever m_bTabEnable
        /// holds. Setting false only disables tabs for a limited time.
        /// </summary>
        public bool bTabEnable
        {
            get
            {
                return (CRecMain.Singleton.SupportPIP == false && bIsAutoModify == false) || m_bTabEnable;
            }
            set
            {
                ParameterizedThreadStart Find_Thread = null;
                if (m_bTabEnable == value)
                    return;
                m_bTabEnable = value;
                try
                {
                    // Setting false starts a background countdown of nCount steps of 300 ms, 10
                    // steps or about 3 seconds. The thread then sets the field back to true
                    // directly and raises the notification without going through this setter.
                    if (m_bTabEnable == false)
                    {
                        // If a countdown is still running, only nCount is reset to 10, so repeated
                        // disables extend the wait. A second call 1.5 s in re-enables tabs about 3
                        // s after that call instead of starting another thread.
                        if (TabTh != null && TabTh.IsAlive && nCount > 0)
                        {
                            nCount = 10;
                        }
                        else
                        {
                            nCount = 10;
                            TabTh = new Thread(Find_Thread ??= new ParameterizedThreadStart((o) =>
                            {
                                while (nCount-- > 0)
                                {
                                    System.Threading.Thread.Sleep(300);
                                }
                                m_bTabEnable = true;
                                OnPropertyChanged(nameof(bTabEnable));
                            }));
                            // As a background thread it does not keep the process alive if the app
                            // exits during the countdown.
                            TabTh.IsBackground = true;
                            TabTh.Start();
                        }
                    }
                } catch { }

                // Any exception while starting the countdown is swallowed, and this notification
                // still fires.
                OnPropertyChanged(nameof(bTabEnable));
            }
        }

        /// <summary>
        /// The index selects the page: 0 record, 1 stream, 2 multi-stream, matching
        /// RECORD_AIR.RECORD, AIR and MULTI_AIR as used by the tab setters. There is no equality
        /// check, so assigning the current index replays the page switch and the registry save.
        /// </summary>
        public int nRecAirMultiAir
        {
            get { return Model.nRecAirMultiAir; }
            set
            {
                Model.nRecAirMultiAir = value;

                // Each case sets exactly one tab flag true. Because the index already holds the
                // new value, that tab setter takes its else branch and runs ChangeAnimationButton
                // and SwitchRecAirStatus rather than assigning the index again. Any other index
                // skips all tab changes but still runs the code after the switch.
                switch (Model.nRecAirMultiAir)
                {
                    case 0:
                        {
                            GAHeader.SetcDocumentPath("/CapturePage/RecordPage");
                            RecTabItem = true;
                            AirTabItem = false;
                            MultiAirTabItem = false;
                            CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
                            break;
                        }
                    case 1:
                        {
                            // The profile list is reloaded for this device, and the service type
                            // is updated from the selected profile, before AirTabItem is set true.
                            // That setter in turn calls UpdateStreamProfile(false).
                            if (vmStreamProfile is not null)
                            {
                                vmStreamProfile.UpdateStreamProfileList(DeviceDisplayName);
                                vmStreamProfile.UpdateStreamProfile();
                                if (vmStreamProfile is not null && vmStreamProfile.cbbxProfile is not null && vmStreamProfile.cbbxProfile.Content is not null)
                                {
                                    vmStreamProfile.UpdateServiceType(vmStreamProfile.cbbxProfile.Content.ToString());
                                }
                                OnPropertyChanged(nameof(cbbxStreamProfile));
                            }
                            GAHeader.SetcDocumentPath("/CapturePage/StreamPage");
                            AirTabItem = true;
                            RecTabItem = false;
                            MultiAirTabItem = false;
                            CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_STREAM, true, true);
                            break;
                        }
                    case 2:
                        {
                            GAHeader.SetcDocumentPath("/CapturePage/MultiStreamPage");
                            MultiAirTabItem = true;
                            RecTabItem = false;
                            AirTabItem = false;
                            RefreshMultiStreamProfile("");
                            CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_STREAM, true, true);
                            break;
                        }
                }

                try
                {
                    // For devices with a scaler, the current source video info is resent on every
                    // page change and remembered as strPreSourceVideoInfo. Failures here are
                    // ignored so the page switch still completes.
                    if (bHasScaler && Model != null && !string.IsNullOrWhiteSpace(Model.SourceVideoInfo))
                    {
                        SendUpdateEvent(Model.SourceVideoInfo, Model.SourceVideoInfo, true);
                        strPreSourceVideoInfo = Model.SourceVideoInfo;
                    }
                }
                catch (Exception) { }

                GAHeader.SetcScreenName("CapturePage");
                CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true, true);

                // The page index is persisted last, after all tab and UI refreshes.
                SaveRegValue(RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.REC_AIR_MULTI_AIR_PAGE, Model.nRecAirMultiAir);
            }
        }

        /// <summary>
        /// Setting true while another page is shown delegates to nRecAirMultiAir, which sets this
        /// flag again. Setting true on the record page itself switches the mode directly. Setting
        /// false only stores and notifies.
        /// </summary>
        public bool RecTabItem
        {
            get { return m_bRecTabItem; }
            set
            {
                m_bRecTabItem = value;
                if (value)
                {
                    if (nRecAirMultiAir != (int)DeviceInfoViewModel.RECORD_AIR.RECORD)
                        nRecAirMultiAir = (int)DeviceInfoViewModel.RECORD_AIR.RECORD;
                    else
                    {
                        ChangeAnimationButton();
                        SwitchRecAirStatus((int)DeviceInfoViewModel.RECORD_AIR.RECORD);
                    }
                }

                OnPropertyChanged(nameof(RecTabItem));
            }
        }

        public bool AirTabItem
        {
            get { return m_bAirTabItem; }
            set
            {
                m_bAirTabItem = value;
                if (value)
                {
                    // Uses the literal 1 for the stream page, the same value as RECORD_AIR.AIR
                    // used in the else branch.
                    if (nRecAirMultiAir != 1)
                        nRecAirMultiAir = 1;

                    else
                    {
                        ChangeAnimationButton();
                        SwitchRecAirStatus((int)RECORD_AIR.AIR);
                        // Runs only when already on the stream page. A page change reaches this
                        // branch through the re-entrant call from nRecAirMultiAir.
                        UpdateStreamProfile(false);
                    }
                }

                OnPropertyChanged(nameof(AirTabItem));
            }
        }

        /// <summary>
        /// Same delegation as RecTabItem, for the multi-stream page.
        /// </summary>
        public bool MultiAirTabItem
        {
            get { return m_bMultiAirTabItem; }
            set
            {
                m_bMultiAirTabItem = value;
                if (value)
                {
                    if (nRecAirMultiAir != (int)RECORD_AIR.MULTI_AIR)
                        nRecAirMultiAir = (int)RECORD_AIR.MULTI_AIR;
                    // MULTI_AIR -> MULTI_AIR
                    else
                    {
                        ChangeAnimationButton();
                        SwitchRecAirStatus((int)RECORD_AIR.MULTI_AIR);
                    }

                }

                OnPropertyChanged(nameof(MultiAirTabItem));
            }
        }

        /// <summary>
        /// The eight string properties fill the {0} slot of their template with "multi" on the
        /// multi-stream page and with an empty string elsewhere. For example,
        /// stream_btn_{0}fuction_stop_d.png becomes stream_btn_multifuction_stop_d.png or
        /// stream_btn_fuction_stop_d.png. They raise no notifications of their own.
        /// </summary>
        public string strStreamImageCheckDisabled
        {
            get
            {
                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageCheckDisabled, "multi") : string.Format(m_strStreamImageCheckDisabled, "");
            }
        }

        public string strStreamImageCheckFocused
        {
            get
            {

                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageCheckFocused, "multi") : string.Format(m_strStreamImageCheckFocused, "");
            }
        }

        public string strStreamImageCheckNormal
        {
            get
            {

                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageCheckNormal, "multi") : string.Format(m_strStreamImageCheckNormal, "");
            }
        }

        public string strStreamImageCheckPressed
        {
            get
            {

                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageCheckPressed, "multi") : string.Format(m_strStreamImageCheckPressed, "");
            }
        }

        public string strStreamImageUnCheckDisabled
        {
            get
            {

                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageUnCheckDisabled, "multi") : string.Format(m_strStreamImageUnCheckDisabled, "");
            }
        }

        public string strStreamImageUnCheckFocused
        {
            get
            {

                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageUnCheckFocused, "multi") : string.Format(m_strStreamImageUnCheckFocused, "");
            }
        }

        public string strStreamImageUnCheckNormal
        {
            get
            {

                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageUnCheckNormal, "multi") : string.Format(m_strStreamImageUnCheckNormal, "");
            }
        }

        public string strStreamImageUnCheckPressed
        {
            get
            {
                return nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR ? string.Format(m_strStreamImageUnCheckPressed, "multi") : string.Format(m_strStreamImageUnCheckPressed, "");
            }
        }

        /// <summary>
        /// Each Uri property builds a pack URI from its matching string. If formatting or parsing
        /// throws, it falls back to the fixed single-stream image, so a binding still gets an
        /// image. The suffixes _d, _m, _n and _c go with Disabled, Focused, Normal and Pressed.
        /// </summary>
        public Uri StreamImageCheckDisabled
        {
            get
            {

                try
                {
                    var str = strStreamImageCheckDisabled;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stop_d.png");
                }
            }
        }

        public Uri StreamImageCheckFocused
        {
            get
            {
                try
                {
                    var str = strStreamImageCheckFocused;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stop_m.png");
                }
            }
        }

        public Uri StreamImageCheckNormal
        {
            get
            {
                try
                {
                    var str = strStreamImageCheckNormal;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stop_n.png");
                }
            }
        }

        public Uri StreamImageCheckPressed
        {
            get
            {
                try
                {
                    var str = strStreamImageCheckPressed;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stop_c.png");
                }
            }
        }

        /// <summary>
        /// The UnCheck templates put the {0} slot before "stream" instead of before "fuction",
        /// giving stream_btn_fuction_multistream_d.png on the multi-stream page.
        /// </summary>
        public Uri StreamImageUnCheckDisabled
        {
            get
            {
                try
                {
                    var str = strStreamImageUnCheckDisabled;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stream_d.png");
                }
            }
        }

        public Uri StreamImageUnCheckFocused
        {
            get
            {
                try
                {
                    var str = strStreamImageUnCheckFocused;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stream_m.png");
                }
            }
        }

        public Uri StreamImageUnCheckNormal
        {
            get
            {
                try
                {
                    var str = strStreamImageUnCheckNormal;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stream_n.png");
                }
            }
        }

        public Uri StreamImageUnCheckPressed
        {
            get
            {
                try
                {
                    var str = strStreamImageUnCheckPressed;

                    return new Uri(str);
                }
                catch (Exception ex)
                {
                    return new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_stream_c.png");
                }
            }
        }

        #endregion PROPERTIES

        #region HDR

        /// <summary>
        /// True by default from the constructor. bIsHdrRecordEnable requires it.
        /// </summary>
        public bool bContainHdrDecoder
        {
            get { return m_bContainHdrDecoder; }
            set
            { m_bContainHdrDecoder = value; }
        }

        /// <summary>
        /// Defaults to 8 in the constructor, and only this class can change it.
        /// </summary>
        public int nStableScalerDecoder
        {
            get { return m_nStableScalerDecoder; }
            private set
            { m_nStableScalerDecoder = value; }
        }

        public string strScalingUpperLimitation
        {
            get { return m_strScalingUpperLimitation; }
            private set
            { m_strScalingUpperLimitation = value; }
        }

        /// <summary>
        /// Read-only names set once in the constructor: P010 for HDR and NV12 for SDR.
        /// </summary>
        public string strDecoder2HdrName
        {
            get { return m_strDecoder2HdrName; }
        }

        public string strDecoder2SdrName
        {
            get { return m_strDecoder2SdrName; }
        }

        /// <summary>
        /// Decides whether the HDR checkbox is visible from device features, the current page, the
        /// stream service and the encoder type. It is recomputed on each read.
        /// </summary>
        public bool bIsShowHdrCheckBox
        {
            get
            {
                bool bIsDevice = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DeviceDisplayName, DeviceFeature.IS_MIRAGE_DEV);
                bool bIsMirage = false;
                bool bIsCoexistMode = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DeviceDisplayName, DeviceFeature.IS_COEXIST_MODE);
                // In coexist mode, bIsMirage is set when DeviceName split on '-' has at least two
                // parts, the first contains the series name and the last contains "2". With series
                // "ABC", "ABC-2" gives true and "ABC-1" false. Outside coexist mode it stays
                // false.
                if (bIsCoexistMode)
                {
                    var Arr = DeviceName.Split('-');
                    string strDevice = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DeviceDisplayName, DeviceFeature.DEVICE_SERIES_NAME);
                    if (Arr != null && Arr.Count() >= 2 && !string.IsNullOrEmpty(strDevice) && Arr[0].ToString().Contains(strDevice) && Arr[Arr.Count() - 1].ToString().Contains("2"))
                    {
                        bIsMirage = true;
                    }
                    else
                    {
                        bIsMirage = false;
                    }
                }

                // Eligible pages are the record page, or the stream page only when the selected
                // service is SRT. The multi-stream page is never eligible.
                bool bIsSingle = (nRecAirMultiAir == (int)RECORD_AIR.RECORD) ? true : false;
                bool bIsStreaming = (nRecAirMultiAir == (int)RECORD_AIR.AIR && vmStreamProfile != null && vmStreamProfile.eStreamService == STREAM_SERVICE.SRT) ? true : false;
                // PIP here means either global PIP support or a display name containing this fixed
                // identifier.
                bool bIsPIP = (CRecMain.Singleton.SupportPIP || DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A")) ? true : false;
                bool bIsStreamInput = eEncoder == Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.STREAM_IN ? true : false;
                // With stream input, PIP no longer hides the checkbox. It is visible when the
                // device feature or PIP holds, the mirage case does not, and the page is eligible.
                if (bIsStreamInput)
                {
                    return (bIsDevice || bIsPIP) && !bIsMirage && (bIsSingle || bIsStreaming);
                }
                else if (!bIsDevice || bIsPIP || bIsMirage || (!bIsSingle && !bIsStreaming))
                {
                    // For any other encoder, any one of a missing device feature, PIP, the mirage
                    // case or an ineligible page hides the checkbox.
                    return false;
                }
                else if (bIsDevice && !bIsPIP && !bIsMirage)
                {
                    // Reached only with the device feature set, no PIP and no mirage case, so the
                    // record page or an SRT stream page shows the checkbox.
                    if (bIsSingle)
                    {
                        return true;
                    }
                    else if (bIsStreaming)
                    {
                        return true;
                    }
                    return false;
                }

                return false;
            }
        }

        public string strHdrWaringTooltip
        {
            get { return m_strHdrWaringTooltip; }
            set
            {
                m_strHdrWaringTooltip = value;
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
            }
        }

        /// <summary>
        /// The warning image is suppressed unless the HDR checkbox is on, PIP is unsupported and
        /// the record page (index 0) is shown. Only then does the stored value apply.
        /// </summary>
        public bool bIsShowHdrWaringImg
        {
            get
            {
                if (bIsAutoRecordHdrCheck == false || CRecMain.Singleton.SupportPIP || nRecAirMultiAir != 0)
                {
                    return false;
                }
                return m_bIsShowHdrWaringImg;
            }
            set
            {
                m_bIsShowHdrWaringImg = value;
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
            }
        }

        /// <summary>
        /// Clears the HDR choice through the field, skipping the bIsAutoRecordHdrCheck setter. No
        /// source update is sent, no preview is restarted, and the tooltip and warning image keep
        /// their values; only the HDR UI is refreshed.
        /// </summary>
        public void SetHdrOff()
        {
            m_bIsHdrCheck = false;
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
        }

        /// <summary>
        /// No equality check: every assignment logs and may resend source info, recompute the
        /// warning and restart the preview.
        /// </summary>
        public bool bIsAutoRecordHdrCheck
        {
            get { return m_bIsHdrCheck; }
            set
            {
                m_bIsHdrCheck = value;
                CAVerDebug.Log("[TestDecoder] bIsAutoRecordHdrCheck value = {0}", value);

                // Turning HDR on without PIP support flags bIsNeedUpdateOnce. Turning it off
                // leaves that flag as it was.
                if (value && CRecMain.Singleton.SupportPIP == false) { bIsNeedUpdateOnce = true; }

                // The source video info is resent as both old and new value for every device
                // except display names with the fixed identifier. Those may instead get the
                // preview restart below.
                if (DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") == false)
                    SendUpdateEvent(Model.SourceVideoInfo, Model.SourceVideoInfo, true);


                if (value)
                {
                    bool bCheck = false;
                    string strOutOfRangeResolutionData = "";
                    int nFpsData = 0;
                    // The check runs only when turning HDR on. Turning it off leaves the tooltip
                    // and warning image untouched.
                    bool bValue = CheckProfileCanExchang2HdrProfileWithoutChangingResolutionFps(out bCheck, out strOutOfRangeResolutionData, out nFpsData);
                    CAVerDebug.Log("[TestDecoder] bIsAutoRecordHdrCheck bCheck = {0}", bValue);

                    if (bIsShowHdrCheckBox && bIsAutoRecordHdrCheck)
                    {

                        if (bValue)
                        {
                            // The leading {0} is always empty, so the tooltip is the resolution
                            // followed by fps in brackets: "3840x2160" and 60 give
                            // "3840x2160(60)". Both values change only when the check returns true
                            // and the checkbox is visible.
                            strHdrWaringTooltip = string.Format("{0}{1}({2})", "", strOutOfRangeResolutionData, nFpsData);
                            bIsShowHdrWaringImg = bCheck;
                        }
                    }
                }

                // For the fixed-identifier display name under PIP, an active preview or stream
                // preview is restarted only when the monitor can switch HDR and its HDR preview
                // state differs from the new value. Repeating the same value therefore restarts
                // nothing.
                if (DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") && CRecMain.Singleton.SupportPIP)
                {
                    if (DeviceState.PREVIEWING == DeviceState || DeviceState.STREAM_PREVIEWING == DeviceState)
                    {
                        if (HdrController.CheckCurrentMoitorSupportHdrSwitch() &&
                            HdrController.IsHdrPreviewEnabled() != value)
                        {
                            if (DeviceState.PREVIEWING == DeviceState)
                            {
                                StartPreview(false, true);
                            }
                            else if (DeviceState.STREAM_PREVIEWING == DeviceState)
                            {
                                StartStreamPreview(true);
                            }
                        }
                    }
                }
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
            }
        }

        /// <summary>
        /// Computed on each read. Any exception, for example from char.IsDigit on a null or empty
        /// SourceVideoInfo, makes it false.
        /// </summary>
        public bool bIsHdrRecordEnable
        {
            get
            {
                try
                {
                    // Besides PIP support, a SourceVideoInfo starting with a digit satisfies this
                    // condition.
                    bool isReleaseVersion = CRecMain.Singleton.SupportPIP || char.IsDigit(SourceVideoInfo, 0);
                    bool bIsStreamInput = eEncoder == Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.STREAM_IN ? true : false;
                    // Requires a display card with HDR support and the HDR decoder. It also needs
                    // either a stream input encoder or an HDR source.
                    if (bIsDisplayCardSupportHdr && (bIsStreamInput || (!bIsStreamInput && bIsHdr)) && (isReleaseVersion) && (bContainHdrDecoder))
                    {
                        // On the record page, a last record fps of 0 disables it. The
                        // constructor's -1 default counts as enabled.
                        if (nRecAirMultiAir == (int)RECORD_AIR.RECORD)
                            return (0 != nLastRecordFps);
                        return true;
                    }
                    return false;
                }
                catch (Exception e)
                {
                }

                return false;
            }
        }

        /// <summary>
        /// The setter refreshes the animation button UI but raises no property change itself.
        /// </summary>
        public AnimationButton eBtnAnimation
        {
            get { return Model.eBtnAnimation; }
            set
            {
                Model.eBtnAnimation = value;
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON, true, true);
            }
        }

        #endregion HDR

        #endregion FUNCTION

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_strDeviceDisplayName"></param>
        /// <param name="_strDeviceName"></param>
        /// <param name="_bIsAVerDev"></param>
        /// <param name="_bIsScreenCapture"></param>
        /// <param name="_bIsPIPGraph"></param>
        public DeviceInfoViewModel(string _strDeviceDisplayName, string _strDeviceName, bool _bIsAVerDev, bool _bIsScreenCapture, bool _bIsPIPGraph, bool _bIsInListWebcam, bool _bNotSupportSingle)
        {
            m_bInitVideoAudio = true;
            m_bIsImportInitCompleted = true;
            m_ptRecResolution = new System.Windows.Point(0, 0);
            m_ptAirResolution = new System.Windows.Point(0, 0);

            m_Model = new DeviceInfoModel();
            m_strDeviceHostPath = string.Empty;

            m_bForceSourceManual = true;
            m_bSupportAuto = true;

            // To normal device, enable auto modification of params.
            m_bIsAutoModify = true;
            m_strHdrRecordImagePath = "";
            strOutOfRangeResolution = "";
            m_obcComboBoxLiveEditingTime = new ObservableCollection<ComboBoxItemData>();
            m_bInitExternalVolCompleted = true;

            m_objlockGraph = new object();

            nCount = 10;
            m_bTabEnable = true;

            // These templates are completed by the strStreamImage properties, which insert "multi"
            // into the {0} slot on the multi-stream page.
            m_strStreamImageCheckDisabled = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_d.png";
            m_strStreamImageCheckFocused = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_m.png";
            m_strStreamImageCheckNormal = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_n.png";
            m_strStreamImageCheckPressed = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_c.png";
            
            m_strStreamImageUnCheckDisabled = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_d.png";
            m_strStreamImageUnCheckFocused = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_m.png";
            m_strStreamImageUnCheckNormal = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_n.png";
            m_strStreamImageUnCheckPressed = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_c.png";

            m_bContainHdrDecoder = true;
            m_nStableScalerDecoder = 8;
            m_strScalingUpperLimitation = "";
            m_strDecoder2HdrName = "P010";
            m_strDecoder2SdrName = "NV12";
            m_strHdrWaringTooltip = "";
            m_bIsHdrRecordEnable = true;
            DecoderInfoList = new List<DecoderInfo>();
            strLastResolution = "";
            // -1 marks that no record fps is known yet. bIsHdrRecordEnable treats it as non-zero
            // and so as enabled.
            nLastRecordFps = -1;
            strLastAirResolution = "";
            nLastAirRecordFps = -1;
            oLastProfile = new CREG_USER_PROFILE(false);
            m_strDesktopAudio = "";
            bLockStreamPreivewAllowDelete = new object();
            strPreSourceVideoInfo = "";
            previewLock = new object();
            nLastGaMode = -1;
            bFirstTimePlugInWithNoRegInfo = true;

            m_dtStartRecStream = new DateTime();
            m_dtCurRecStream = new DateTime();

            m_lockNetTimer = new object();
            m_unCountDown = 30;

            m_lockMicTimer = new object();

            // Preview and stream preview each get their own CustomDispatcher with separate
            // settings. oCustomDispatcher below keeps the defaults.
            oCustomDispatcher_Preview = new CustomDispatcher()
            {
                nLessNumber = 1,
                nSleepTime = 200,
                strUserName = "oCustomDispatcher_Preview",
            };

            oCustomDispatcher_StreamPreview = new CustomDispatcher()
            {
                nLessNumber = 2,
                nSleepTime = 200,
                strUserName = "oCustomDispatcher_StreamPreview",
            };

            oCustomDispatcher = new CustomDispatcher();

            m_lockAudioInTimer = new object();

            eEncoder = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.DEFAULT;
            eBitDepth = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_8;
            eProfile = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_PROFILE.AUTO;
            eH264Quality = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_QUALITY.PSE_Level2;
            WebcamInList_strResolution = "";
            WebcamInList_nFps = -1;

            ListMultiStreamVideoBitRate = new List<double>();
            strCurrentStreamUrl = "";
            m_oMultiStreamItemList = new ObservableCollection<MultiStreamShowInfo>();
            m_obcStreamQualityProfile = new ObservableCollection<ComboBoxItemData>();
            m_cbbxStreamQualityProfile = new ComboBoxItemData();
            m_obcStreamBackupProfile = new ObservableCollection<ComboBoxItemData>();
            m_cbbxStreamBackupProfile = new ComboBoxItemData();

            m_bNetWorkUp = true;
            m_ipScCapSelWnd = IntPtr.Zero;

            CAVerDebug.Log("_strDeviceDisplayName = " + _strDeviceDisplayName);
            CAVerDebug.Log("[TestIni] _strDeviceName = " + _strDeviceName);

            // The identity arguments are copied into Model before Initialize runs. bIsPIPGraph is
            // set on the view model itself rather than on Model.
            Model.DeviceDisplayName = _strDeviceDisplayName;
            Model.DeviceName = _strDeviceName;
            Model.IsAVerDevice = _bIsAVerDev;
            Model.IsScreenCapture = _bIsScreenCapture;
            bIsPIPGraph = _bIsPIPGraph;
            Model.IsInListWebcam = _bIsInListWebcam;
            Model.IsNotSupportSingle = _bNotSupportSingle;

            Initialize(_strDeviceDisplayName);

            CAVerDebug.Log("[TestIni][AddDeviceInfoViewModel] strDeviceName = {0}", _strDeviceName);

            // Link mode defaults to true and keeps that value unless GetDeviceLinkMode changes it
            // through the ref argument.
            bool bIsLinkMode = true;

            CControllayer.Singleton.GetDeviceLinkMode(DeviceDisplayName, ref bIsLinkMode);

            // Feature flags are read by display name after Initialize has run.
            bHasScaler = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DeviceDisplayName, DeviceFeature.HAS_SCALAR);

            bNotSupportUpScaler = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DeviceDisplayName, DeviceFeature.NOT_SUPPORT_UPSCALER);
            bSupportAuto = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DeviceDisplayName, DeviceFeature.SUPPORT_AUTO);
            bForceSourceManual = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DeviceDisplayName, DeviceFeature.FORCE_SOURCE_MANUAL);

            // FORCE_SOURCE_MANUAL holds only in link mode: feature true with link mode false gives
            // false.
            if (bForceSourceManual)
            {
                bForceSourceManual = bIsLinkMode;
            }
            // SUPPORT_AUTO is granted to any device outside link mode: feature false with link
            // mode false gives true. In link mode the feature value stands.
            if (!bSupportAuto)
            {
                bSupportAuto = !bIsLinkMode;
            }
        }
        #endregion Constructor
    }
}
