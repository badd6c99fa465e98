using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// What a device's view model does for the pages and managers: the graph a device runs (blank, time shift,
    /// live editing, snapshot), the record/stream clock, the microphone and audio-in timers, the network
    /// interruption countdown, and the small helpers its other pieces call.
    /// </summary>
    public partial class DeviceInfoViewModel
    {
        /// <summary>raised when the device's source (resolution/frame rate) changes, or a piece asks the
        /// setting dialogs to read it again (SendUpdateEvent with bForce)</summary>
        public event EventHandler OnSourceChanged;

        private System.Threading.Timer m_TimerAudioIn;
        private System.Threading.Timer m_TimerNetInterrupt;
        private bool m_bRecStreamTimerStart;
        private CMdiSettingDialogViewModel m_MdiViewModel;
        private bool m_bForceRebuild;
        private bool m_bIsChangeDeviceSettingAccordingSource;

        #region properties

        /// <summary>the window a screen capture device captures, picked on the capture page</summary>
        public IntPtr ScCapSelWindow
        {
            get { return m_ipScCapSelWnd; }
            set { m_ipScCapSelWnd = value; OnPropertyChanged("ScCapSelWindow"); }
        }

        /// <summary>the setting dialog's view model of this device, when one is open on it</summary>
        public CMdiSettingDialogViewModel MdiViewModel
        {
            get { return m_MdiViewModel; }
            set { m_MdiViewModel = value; OnPropertyChanged("MdiViewModel"); }
        }

        /// <summary>the next preview is rebuilt even when its settings have not changed</summary>
        public bool bForceRebuild
        {
            get { return m_bForceRebuild; }
            set { m_bForceRebuild = value; OnPropertyChanged("bForceRebuild"); }
        }

        /// <summary>set while the setting dialog changes the device's settings to follow its source</summary>
        public bool bIsChangeDeviceSettingAccordingSource
        {
            get { return m_bIsChangeDeviceSettingAccordingSource; }
            set { m_bIsChangeDeviceSettingAccordingSource = value; OnPropertyChanged("bIsChangeDeviceSettingAccordingSource"); }
        }

        /// <summary>the setting dialog offers "auto" resolution: the device has a scaler and reports it supports auto</summary>
        public bool bShowAutoResolution
        {
            get { return bHasScaler && bSupportAuto; }
        }

        /// <summary>the device buffers its video (saved per device)</summary>
        public bool EnableBuffer
        {
            get { return Model.EnableBuffer; }
            set
            {
                if (Model.EnableBuffer == value)
                {
                    return;
                }
                Model.EnableBuffer = value;
                SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.ENABLE_BUFFER, value);
                OnPropertyChanged("EnableBuffer");
            }
        }

        /// <summary>the setting dialog shows the device's hardware (DXVA) decoding switch: a capture device (not a screen
        /// capture) while hardware decoding is allowed in the program's settings (on when never set)</summary>
        public Visibility SupportDxvaSwitch
        {
            get
            {
                if (IsScreenCapture)
                {
                    return Visibility.Collapsed;
                }
                try
                {
                    int? nDxva = CRegistryConfig.Singleton.Read<int?>(REG_CONFIG.ENABLE_DXVA, 3);
                    return (nDxva == null || nDxva.Value != 0) ? Visibility.Visible : Visibility.Collapsed;
                }
                catch (Exception)
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>hardware (DXVA) decoding is on (saved per device); changing it rebuilds the preview</summary>
        public bool EnableDxva
        {
            get { return IsDxvaSwitchEnabled; }
            set
            {
                if (IsDxvaSwitchEnabled == value)
                {
                    return;
                }
                SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.ENABLE_DXVA, value);
                bForceRebuild = true;
                OnPropertyChanged("EnableDxva");
                OnPropertyChanged("IsDxvaSwitchEnabled");
            }
        }

        /// <summary>hardware (DXVA) decoding is on: the saved choice, on when never saved</summary>
        public bool IsDxvaSwitchEnabled
        {
            get
            {
                try
                {
                    object objValue = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.ENABLE_DXVA);
                    return objValue == null || Convert.ToBoolean(objValue);
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        /// <summary>the length kept for live editing / flashback</summary>
        public ComboBoxItemData cbbxLiveEditingTime
        {
            get { return m_cbbxLiveEditingTime; }
            set { SetLiveEditingTime(value); }
        }

        #endregion

        #region registry and messages

        /// <summary>saves one of the device's settings under its display name</summary>
        public void SaveRegValue(REG_DEVICEINFO_ATTRIBUTE eAttribute, object objValue, string strStreamProfileName = "")
        {
            try
            {
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, eAttribute, objValue, strStreamProfileName);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("SaveRegValue({0}) failed: {1}", eAttribute, ex.Message);
            }
        }

        /// <summary>asks the user to confirm a change that stops live editing / time shifting;
        /// bClose is set when the user cancels (the change is not made)</summary>
        public void ShowWarnMessage(string strTitleKey, string strContentKey, string strOkKey, string strCancelKey, ref bool bClose)
        {
            bool bCancel = false;
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                MessageWindow oMessage = new MessageWindow(MessageWindow.MessageType.WARNING);
                oMessage.SetTitle(Application.Current.TryFindResource(strTitleKey) as string);
                oMessage.SetMessageContent(Application.Current.TryFindResource(strContentKey) as string, "");
                oMessage.SetBtn(MessageWindow.ButtonNum.TWO,
                    Application.Current.TryFindResource(strCancelKey) as string,
                    Application.Current.TryFindResource(strOkKey) as string);
                oMessage.Owner = Application.Current.MainWindow;
                bCancel = oMessage.ShowDialogEx() != MessageWindow.Button.CENTER;
            });
            bClose = bCancel;
        }

        /// <summary>tells whoever follows the source (the setting dialogs) that it changed, or to read it again (bForce)</summary>
        public void SendUpdateEvent(string strOldSourceInfo, string strNewSourceInfo, bool bForce)
        {
            if (!bForce && string.Equals(strOldSourceInfo, strNewSourceInfo, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            try
            {
                OnSourceChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("SendUpdateEvent failed: {0}", ex.Message);
            }
        }

        /// <summary>sends the device's source (resolution, frame rate, HDR) to the usage statistics</summary>
        public void SendSourceInfoToGa(int nMode)
        {
            try
            {
                int nCurMode = nMode >= 0 ? nMode : nRecAirMultiAir;
                CAVerDebug.Log("SendSourceInfoToGa mode = {0} source = {1} hdr = {2}", nCurMode, SourceVideoInfo, bIsHdr);
                nLastGaMode = nCurMode;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>reads the texts the device shows again after the user picks another language</summary>
        public void ChangeLanguage()
        {
            strOutOfRangeResolution = (Application.Current.TryFindResource("LAB_IN_OUT_RANGE") as string);
            m_strScalingUpperLimitation = (Application.Current.TryFindResource("STR_SETTING_OFF_UPPERROW") as string);
            m_strDecoder2HdrName = (Application.Current.TryFindResource("LAB_HDR_SWITCH_HINT_3") as string);
            m_strDecoder2SdrName = (Application.Current.TryFindResource("LAB_HDR_SWITCH_HINT_2") as string);
            m_strHdrWaringTooltip = (Application.Current.TryFindResource("LAB_HDR_WARNING_TOOLTIP") as string);
            UpdateStreamQualityLanguage();
            RefreshRecordProfile(obcComboBoxQuality == null ? -1 : obcComboBoxQuality.IndexOf(cbbxQuality), false);
            OnPropertyChanged(null);
        }

        #endregion

        #region page and animation

        /// <summary>the capture page's big button follows the page (record/stream) and the capture mode</summary>
        public void ChangeAnimationButton()
        {
            AnimationButton eButton = AnimationButton.PREVIEW;
            if (nRecAirMultiAir == (int)RECORD_AIR.AIR || nRecAirMultiAir == (int)RECORD_AIR.MULTI_AIR)
            {
                eButton = AnimationButton.STREAM;
            }
            else
            {
                switch (MessageManager.Singleton.enumCaptureMode)
                {
                    case GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_TIMESHIFT:
                        eButton = AnimationButton.TIMESHIFT;
                        break;
                    case GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_LIVE_EDITING:
                        eButton = AnimationButton.LIVEEDIT;
                        break;
                    default:
                        eButton = AnimationButton.PREVIEW;
                        break;
                }
            }
            eBtnAnimation = eButton;
        }

        /// <summary>runs the graph of the page the user switched to: the record page's preview (or live editing), a stream preview</summary>
        public void SwitchRecAirStatus(int nRecAir)
        {
            if (!m_bInitCompleted || !bIsImportInitCompleted)
            {
                return;
            }
            if (nRecAir == (int)RECORD_AIR.RECORD)
            {
                PictureBackAction(EnableLiveEditing || EnableInstantHightlight);
            }
            else
            {
                StartStreamPreview(false);
            }
        }

        /// <summary>back on the capture page with live editing / flashback on: the page and button follow it</summary>
        public void SwitchPageForLiveEditing()
        {
            if (nRecAirMultiAir != (int)RECORD_AIR.RECORD)
            {
                nRecAirMultiAir = (int)RECORD_AIR.RECORD;
            }
            ChangeAnimationButton();
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);
        }

        /// <summary>turns live editing and flashback off (their graph cannot go on) and goes back to the preview</summary>
        public void ForceToDisableLiveEditing()
        {
            if (!EnableLiveEditing && !EnableInstantHightlight)
            {
                return;
            }
            m_Model.EnableLiveEditing = false;
            m_Model.EnableInstantHightlight = false;
            SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE, false);
            SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.INSTANTHIGHTLIGHT_ENABLE, false);
            PictureBackAction(false, true);
            OnPropertyChanged("EnableLiveEditing");
            OnPropertyChanged("EnableInstantHightlight");
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);
        }

        /// <summary>picks the length kept for live editing / flashback; false when it is the same or none</summary>
        public bool SetLiveEditingTime(ComboBoxItemData value)
        {
            if (value == null || m_cbbxLiveEditingTime == value)
            {
                return false;
            }
            m_cbbxLiveEditingTime = value;
            SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.FLASH_BACK_TIME_RANGE, value.Tag);
            if (EnableLiveEditing || EnableInstantHightlight)
            {
                PictureBackAction(true, true);
            }
            OnPropertyChanged("cbbxLiveEditingTime");
            return true;
        }

        #endregion

        #region record / stream clock

        /// <summary>starts (bFired) or stops the clock of the recording or stream; while it runs, the page and the video
        /// window are told its time each second (RECORDAIR_TIMER), and once more when it stops</summary>
        public void StartRecStreamTimer(bool bFired)
        {
            if (bFired)
            {
                m_dtStartRecStream = DateTime.Now;
                m_dtCurRecStream = m_dtStartRecStream;
                m_bRecStreamTimerStart = true;
                if (m_TimerRecStream == null)
                {
                    m_TimerRecStream = new System.Threading.Timer(TimerCallback_RecStream, null, 0, 1000);
                }
            }
            else
            {
                m_dtStartRecStream = new DateTime();
                m_dtCurRecStream = new DateTime();
                m_bRecStreamTimerStart = false;
                if (m_TimerRecStream != null)
                {
                    m_TimerRecStream.Dispose();
                    m_TimerRecStream = null;
                    TimerCallback_RecStream(null);
                }
            }
        }

        private System.Threading.Timer m_TimerRecStream;

        private void TimerCallback_RecStream(object state)
        {
            TimeSpan ts = TimeSpan.Zero;
            bool bShow = GetCurRecStreamTime(ref ts);
            CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.RECORDAIR_TIMER, new CRecAirArgs() { Show = bShow, TS = ts });
        }

        /// <summary>the clock of the recording or stream runs</summary>
        public bool IsRecStreamTimerStart()
        {
            return m_bRecStreamTimerStart;
        }

        /// <summary>how long the recording or stream has run; false (and zero) when it does not run</summary>
        public bool GetCurRecStreamTime(ref TimeSpan ts)
        {
            if (!m_bRecStreamTimerStart)
            {
                ts = TimeSpan.Zero;
                return false;
            }
            m_dtCurRecStream = DateTime.Now;
            ts = m_dtCurRecStream - m_dtStartRecStream;
            return true;
        }

        #endregion

        #region network interruption

        /// <summary>the network went down while streaming (bInterrupt): wait m_unCountDown seconds for it to come back and
        /// start the stream again, else go back to the stream preview; bStopNow gives up at once. Not interrupted: stop waiting.</summary>
        public void HandleNetInterrupt(bool bInterrupt, bool bStopNow)
        {
            lock (m_lockNetTimer)
            {
                if (m_TimerNetInterrupt != null)
                {
                    m_TimerNetInterrupt.Dispose();
                    m_TimerNetInterrupt = null;
                }

                if (!bInterrupt)
                {
                    return;
                }

                if (bStopNow)
                {
                    StartStreamPreview(false);
                    return;
                }

                uint unLeft = m_unCountDown;
                m_TimerNetInterrupt = new System.Threading.Timer(o =>
                {
                    lock (m_lockNetTimer)
                    {
                        if (m_TimerNetInterrupt == null)
                        {
                            return;
                        }
                        if (bNetWorkUp)
                        {
                            m_TimerNetInterrupt.Dispose();
                            m_TimerNetInterrupt = null;
                            CRecMain.Singleton.InvokeIfNecessary(false, () => StartStream());
                            return;
                        }
                        if (unLeft == 0)
                        {
                            m_TimerNetInterrupt.Dispose();
                            m_TimerNetInterrupt = null;
                            CRecMain.Singleton.InvokeIfNecessary(false, () => StartStreamPreview(false));
                            return;
                        }
                        unLeft--;
                    }
                }, null, 1000, 1000);
            }
        }

        #endregion

        #region microphone and audio-in

        /// <summary>reads the microphone's level (while the microphone is on) five times a second</summary>
        public void SetMicTimer(bool bFired)
        {
            lock (m_lockMicTimer)
            {
                if (bFired && bEnableMic)
                {
                    if (m_TimerMicValue == null)
                    {
                        m_TimerMicValue = new System.Threading.Timer(new TimerCallback(TimerCallback_Check_MicValue), null, 0, 200);
                    }
                    else
                    {
                        m_TimerMicValue.Change(0, 200);
                    }
                }
                else if (m_TimerMicValue != null)
                {
                    m_TimerMicValue.Dispose();
                    m_TimerMicValue = null;
                }
            }
        }

        private void TimerCallback_Check_MicValue(object state)
        {
            try
            {
                if (!bEnableMic || cbbxExternalVol == null || cbbxExternalVol.Content == null)
                {
                    return;
                }
                string strMic = cbbxExternalVol.Content.ToString();
                object objStrength = new Dictionary<string, int>() { { strMic, 0 } };
                if (CControllayer.Singleton.GetCommand(CTRL_CMD.AUDIO_GET_STRENGTH, ref objStrength) && objStrength is Dictionary<string, int> dicStrength && dicStrength.ContainsKey(strMic))
                {
                    Model.nMicViewValue = dicStrength[strMic];
                    OnPropertyChanged("nMicViewValue");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>reads which of the device's audio inputs are plugged in, once a second</summary>
        public void SetAudioInTimer(bool bFired)
        {
            lock (m_lockAudioInTimer)
            {
                if (bFired)
                {
                    if (m_TimerAudioIn == null)
                    {
                        m_TimerAudioIn = new System.Threading.Timer(o => RefreshAudioInDevice(-1), null, 0, 1000);
                    }
                }
                else if (m_TimerAudioIn != null)
                {
                    m_TimerAudioIn.Dispose();
                    m_TimerAudioIn = null;
                }
            }
        }

        /// <summary>reads the device's audio inputs again (nDetected below zero) or takes the plugged bits the device reported</summary>
        public void RefreshAudioInDevice(int nDetected = -1)
        {
            if (m_ctrlAudioIn == null)
            {
                return;
            }
            try
            {
                if (nDetected < 0)
                {
                    m_ctrlAudioIn.RefreshAudioInDevice();
                }
                else
                {
                    m_ctrlAudioIn.RefreshAudioInDevice((uint)nDetected);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("RefreshAudioInDevice failed: {0}", ex.Message);
            }
        }

        /// <summary>the device's audio is the desktop's (a screen capture recording what the PC plays)</summary>
        public bool IsDesktopAudioUsed()
        {
            return IsDesktopAudioItem();
        }

        /// <summary>the device's audio item in the audio mixer comes (bAdd) or goes with the device</summary>
        public void SetAudioItemControl(bool bAdd)
        {
            try
            {
                if (CRecMain.Singleton.vmAudioMixer == null)
                {
                    return;
                }
                if (bAdd)
                {
                    CRecMain.Singleton.vmAudioMixer.AddItemControl(DeviceDisplayName, DeviceName, false);
                }
                else
                {
                    CRecMain.Singleton.vmAudioMixer.DeleteItemControl(DeviceDisplayName);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("SetAudioItemControl failed: {0}", ex.Message);
            }
        }

        #endregion
    }
}
