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
        public event EventHandler OnSourceChanged;

        private System.Threading.Timer m_TimerAudioIn;
        private System.Threading.Timer m_TimerNetInterrupt;
        private bool m_bRecStreamTimerStart;
        private CMdiSettingDialogViewModel m_MdiViewModel;
        private bool m_bForceRebuild;
        private bool m_bIsChangeDeviceSettingAccordingSource;

        #region properties

        public IntPtr ScCapSelWindow
        {
            get { return m_ipScCapSelWnd; }
            set { m_ipScCapSelWnd = value; OnPropertyChanged("ScCapSelWindow"); }
        }

        public CMdiSettingDialogViewModel MdiViewModel
        {
            get { return m_MdiViewModel; }
            set { m_MdiViewModel = value; OnPropertyChanged("MdiViewModel"); }
        }

        public bool bForceRebuild
        {
            get { return m_bForceRebuild; }
            set { m_bForceRebuild = value; OnPropertyChanged("bForceRebuild"); }
        }

        public bool bIsChangeDeviceSettingAccordingSource
        {
            get { return m_bIsChangeDeviceSettingAccordingSource; }
            set { m_bIsChangeDeviceSettingAccordingSource = value; OnPropertyChanged("bIsChangeDeviceSettingAccordingSource"); }
        }

        public bool bShowAutoResolution
        {
            get { return bHasScaler && bSupportAuto; }
        }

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
                    int? nDxva = CRegistryConfig.Singleton.Read<int?>(REG_CONFIG.ENABLE_DXVA, REG_ACCESS_RIGHT.INDEPENDENT);
                    return (nDxva == null || nDxva.Value != 0) ? Visibility.Visible : Visibility.Collapsed;
                }
                catch (Exception)
                {
                    return Visibility.Visible;
                }
            }
        }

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

        public ComboBoxItemData cbbxLiveEditingTime
        {
            get { return m_cbbxLiveEditingTime; }
            set { SetLiveEditingTime(value); }
        }

        #endregion

        #region registry and messages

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

        public void SwitchPageForLiveEditing()
        {
            if (nRecAirMultiAir != (int)RECORD_AIR.RECORD)
            {
                nRecAirMultiAir = (int)RECORD_AIR.RECORD;
            }
            ChangeAnimationButton();
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);
        }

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

        public bool IsRecStreamTimerStart()
        {
            return m_bRecStreamTimerStart;
        }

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

        /// <summary>nDetected: the bits of the audio inputs the device reports plugged in; below zero, they are read again</summary>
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

        public bool IsDesktopAudioUsed()
        {
            return IsDesktopAudioItem();
        }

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
