using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Controllayer;
using RECentral;
using RECentral.REGISTRY;
using SETTINGPAGE.SELFDEFINE.ITEMS;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The settings page (CRecMain.vmSettingPage): device and profiles, save path and library folders, language,
    /// export options, the hotkeys (each with its enable switch and the value to undo to), the microphone of the
    /// push-to-talk hotkey, the sharing accounts, the version and update check.
    /// </summary>
    public class SettingPageViewModel : ViewModel
    {
        private RoutedCommand m_ClickCommand;
        public RoutedCommand ClickCommand
        {
            get { return m_ClickCommand; }
            set { m_ClickCommand = value; OnPropertyChanged("ClickCommand"); }
        }
        // device and profiles

        private ObservableCollection<ComboBoxItemData> m_obcComboboxDevice = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboboxDevice
        {
            get { return m_obcComboboxDevice; }
            set { m_obcComboboxDevice = value; OnPropertyChanged("obcComboboxDevice"); }
        }

        private ComboBoxItemData m_cbbxDevice;
        public ComboBoxItemData cbbxDevice
        {
            get { return m_cbbxDevice; }
            set { m_cbbxDevice = value; OnPropertyChanged("cbbxDevice"); }
        }

        private ObservableCollection<ComboBoxItemData> m_obcComboboxRecProfile = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboboxRecProfile
        {
            get { return m_obcComboboxRecProfile; }
            set { m_obcComboboxRecProfile = value; OnPropertyChanged("obcComboboxRecProfile"); }
        }

        private ComboBoxItemData m_cbbxRecProfile;
        public ComboBoxItemData cbbxRecProfile
        {
            get { return m_cbbxRecProfile; }
            set { m_cbbxRecProfile = value; OnPropertyChanged("cbbxRecProfile"); }
        }

        private ObservableCollection<ComboBoxItemData> m_obcComboboxStreamProfile = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboboxStreamProfile
        {
            get { return m_obcComboboxStreamProfile; }
            set { m_obcComboboxStreamProfile = value; OnPropertyChanged("obcComboboxStreamProfile"); }
        }

        private ComboBoxItemData m_cbbxStreamProfile;
        public ComboBoxItemData cbbxStreamProfile
        {
            get { return m_cbbxStreamProfile; }
            set { m_cbbxStreamProfile = value; OnPropertyChanged("cbbxStreamProfile"); }
        }

        private bool m_bPofilecbbx = true;
        public bool bPofilecbbx
        {
            get { return m_bPofilecbbx; }
            set { m_bPofilecbbx = value; OnPropertyChanged("bPofilecbbx"); }
        }

        private bool m_bRecProfileBtnIsEnable = true;
        public bool bRecProfileBtnIsEnable
        {
            get { return m_bRecProfileBtnIsEnable; }
            set { m_bRecProfileBtnIsEnable = value; OnPropertyChanged("bRecProfileBtnIsEnable"); }
        }

        private bool m_bStreamProfileBtnIsEnable = true;
        public bool bStreamProfileBtnIsEnable
        {
            get { return m_bStreamProfileBtnIsEnable; }
            set { m_bStreamProfileBtnIsEnable = value; OnPropertyChanged("bStreamProfileBtnIsEnable"); }
        }
        // paths and library

        private string m_strSavePath;
        public string strSavePath
        {
            get { return m_strSavePath; }
            set { m_strSavePath = value; OnPropertyChanged("strSavePath"); }
        }

        private bool m_bbtnBrowse = true;
        public bool bbtnBrowse
        {
            get { return m_bbtnBrowse; }
            set { m_bbtnBrowse = value; OnPropertyChanged("bbtnBrowse"); }
        }

        private ObservableCollection<DataBaseItem> m_obcDatabase = new ObservableCollection<DataBaseItem>();
        public ObservableCollection<DataBaseItem> obcDatabase
        {
            get { return m_obcDatabase; }
            set { m_obcDatabase = value; OnPropertyChanged("obcDatabase"); }
        }

        private DataBaseItem m_lbSelectedDatabase;
        public DataBaseItem lbSelectedDatabase
        {
            get { return m_lbSelectedDatabase; }
            set { m_lbSelectedDatabase = value; OnPropertyChanged("lbSelectedDatabase"); }
        }

        private DataBaseItem m_cbbxSelectedDatabase;
        public DataBaseItem cbbxSelectedDatabase
        {
            get { return m_cbbxSelectedDatabase; }
            set { m_cbbxSelectedDatabase = value; OnPropertyChanged("cbbxSelectedDatabase"); }
        }
        // language, export, general

        private ObservableCollection<ComboBoxItemData> m_obcComboBoxLang = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxLang
        {
            get { return m_obcComboBoxLang; }
            set { m_obcComboBoxLang = value; OnPropertyChanged("obcComboBoxLang"); }
        }

        private ComboBoxItemData m_cbbxSelectedLang;
        public ComboBoxItemData cbbxSelectedLang
        {
            get { return m_cbbxSelectedLang; }
            set { m_cbbxSelectedLang = value; OnPropertyChanged("cbbxSelectedLang"); }
        }

        private bool m_bApply;
        public bool bApply
        {
            get { return m_bApply; }
            set { m_bApply = value; OnPropertyChanged("bApply"); }
        }

        private bool m_bExportSingleIsEnable;
        public bool bExportSingleIsEnable
        {
            get { return m_bExportSingleIsEnable; }
            set { m_bExportSingleIsEnable = value; OnPropertyChanged("bExportSingleIsEnable"); }
        }

        private bool m_bExportMultiIsEnable;
        public bool bExportMultiIsEnable
        {
            get { return m_bExportMultiIsEnable; }
            set { m_bExportMultiIsEnable = value; OnPropertyChanged("bExportMultiIsEnable"); }
        }

        private bool m_bSaveAsMP3;
        public bool bSaveAsMP3
        {
            get { return m_bSaveAsMP3; }
            set { m_bSaveAsMP3 = value; OnPropertyChanged("bSaveAsMP3"); }
        }

        private bool m_bEnableEVR = true;
        public bool bEnableEVR
        {
            get { return m_bEnableEVR; }
            set { m_bEnableEVR = value; OnPropertyChanged("bEnableEVR"); }
        }

        private bool m_bAgreeImprovement;
        public bool bAgreeImprovement
        {
            get { return m_bAgreeImprovement; }
            set { m_bAgreeImprovement = value; OnPropertyChanged("bAgreeImprovement"); }
        }

        private string m_strVersionInfo;
        public string strVersionInfo
        {
            get { return m_strVersionInfo; }
            set { m_strVersionInfo = value; OnPropertyChanged("strVersionInfo"); }
        }

        private bool m_bIsBetaVersion;
        public bool bIsBetaVersion
        {
            get { return m_bIsBetaVersion; }
            set { m_bIsBetaVersion = value; OnPropertyChanged("bIsBetaVersion"); }
        }

        private bool m_bCheckUpdate = true;
        public bool bCheckUpdate
        {
            get { return m_bCheckUpdate; }
            set { m_bCheckUpdate = value; OnPropertyChanged("bCheckUpdate"); }
        }
        // hotkeys

        private bool m_bHotKeyIsChanged;
        public bool bHotKeyIsChanged
        {
            get { return m_bHotKeyIsChanged; }
            set { m_bHotKeyIsChanged = value; OnPropertyChanged("bHotKeyIsChanged"); }
        }

        private string m_strRecVideo;
        public string strRecVideo
        {
            get { return m_strRecVideo; }
            set { m_strRecVideo = value; OnPropertyChanged("strRecVideo"); }
        }

        private bool m_bRecVideoIsEnable;
        public bool bRecVideoIsEnable
        {
            get { return m_bRecVideoIsEnable; }
            set { m_bRecVideoIsEnable = value; OnPropertyChanged("bRecVideoIsEnable"); }
        }

        private string m_strUndoRecordVideoHotkey;
        public string strUndoRecordVideoHotkey
        {
            get { return m_strUndoRecordVideoHotkey; }
            set { m_strUndoRecordVideoHotkey = value; OnPropertyChanged("strUndoRecordVideoHotkey"); }
        }

        private string m_strRecVoice;
        public string strRecVoice
        {
            get { return m_strRecVoice; }
            set { m_strRecVoice = value; OnPropertyChanged("strRecVoice"); }
        }

        private bool m_bRecVoiceIsEnable;
        public bool bRecVoiceIsEnable
        {
            get { return m_bRecVoiceIsEnable; }
            set { m_bRecVoiceIsEnable = value; OnPropertyChanged("bRecVoiceIsEnable"); }
        }

        private string m_strUndoRecordVoiceHotkey;
        public string strUndoRecordVoiceHotkey
        {
            get { return m_strUndoRecordVoiceHotkey; }
            set { m_strUndoRecordVoiceHotkey = value; OnPropertyChanged("strUndoRecordVoiceHotkey"); }
        }

        private string m_strSnapshot;
        public string strSnapshot
        {
            get { return m_strSnapshot; }
            set { m_strSnapshot = value; OnPropertyChanged("strSnapshot"); }
        }

        private bool m_bSnapshotIsEnable;
        public bool bSnapshotIsEnable
        {
            get { return m_bSnapshotIsEnable; }
            set { m_bSnapshotIsEnable = value; OnPropertyChanged("bSnapshotIsEnable"); }
        }

        private string m_strUndoSnapshotHotkey;
        public string strUndoSnapshotHotkey
        {
            get { return m_strUndoSnapshotHotkey; }
            set { m_strUndoSnapshotHotkey = value; OnPropertyChanged("strUndoSnapshotHotkey"); }
        }

        private string m_strRealtimeEdit;
        public string strRealtimeEdit
        {
            get { return m_strRealtimeEdit; }
            set { m_strRealtimeEdit = value; OnPropertyChanged("strRealtimeEdit"); }
        }

        private bool m_bRealtimeEditIsEnable;
        public bool bRealtimeEditIsEnable
        {
            get { return m_bRealtimeEditIsEnable; }
            set { m_bRealtimeEditIsEnable = value; OnPropertyChanged("bRealtimeEditIsEnable"); }
        }

        private string m_strUndoRealtimeEditHotkey;
        public string strUndoRealtimeEditHotkey
        {
            get { return m_strUndoRealtimeEditHotkey; }
            set { m_strUndoRealtimeEditHotkey = value; OnPropertyChanged("strUndoRealtimeEditHotkey"); }
        }

        private string m_strMicSpeak;
        public string strMicSpeak
        {
            get { return m_strMicSpeak; }
            set { m_strMicSpeak = value; OnPropertyChanged("strMicSpeak"); }
        }

        private bool m_bMicSpeakIsEnable;
        public bool bMicSpeakIsEnable
        {
            get { return m_bMicSpeakIsEnable; }
            set { m_bMicSpeakIsEnable = value; OnPropertyChanged("bMicSpeakIsEnable"); }
        }

        private string m_strUndoMicSpeakHotkey;
        public string strUndoMicSpeakHotkey
        {
            get { return m_strUndoMicSpeakHotkey; }
            set { m_strUndoMicSpeakHotkey = value; OnPropertyChanged("strUndoMicSpeakHotkey"); }
        }

        private string m_strInstanHighLight;
        public string strInstanHighLight
        {
            get { return m_strInstanHighLight; }
            set { m_strInstanHighLight = value; OnPropertyChanged("strInstanHighLight"); }
        }

        private bool m_bInstanHighLightIsEnable;
        public bool bInstanHighLightIsEnable
        {
            get { return m_bInstanHighLightIsEnable; }
            set { m_bInstanHighLightIsEnable = value; OnPropertyChanged("bInstanHighLightIsEnable"); }
        }

        private string m_strUndoInstanHighLightHotkey;
        public string strUndoInstanHighLightHotkey
        {
            get { return m_strUndoInstanHighLightHotkey; }
            set { m_strUndoInstanHighLightHotkey = value; OnPropertyChanged("strUndoInstanHighLightHotkey"); }
        }
        // push-to-talk microphone

        private string m_strMicSpeakDeviceName;
        public string strMicSpeakDeviceName
        {
            get { return m_strMicSpeakDeviceName; }
            set { m_strMicSpeakDeviceName = value; OnPropertyChanged("strMicSpeakDeviceName"); }
        }

        private ObservableCollection<ComboBoxItemData> m_obcComboBoxMicDevice = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxMicDevice
        {
            get { return m_obcComboBoxMicDevice; }
            set { m_obcComboBoxMicDevice = value; OnPropertyChanged("obcComboBoxMicDevice"); }
        }

        private bool m_bStartTestMic;
        public bool bStartTestMic
        {
            get { return m_bStartTestMic; }
            set { m_bStartTestMic = value; OnPropertyChanged("bStartTestMic"); }
        }
        // sharing accounts

        private bool m_bYoutubeLogin;
        public bool bYoutubeLogin
        {
            get { return m_bYoutubeLogin; }
            set { m_bYoutubeLogin = value; OnPropertyChanged("bYoutubeLogin"); }
        }

        private bool m_bYoutubeLogout;
        public bool bYoutubeLogout
        {
            get { return m_bYoutubeLogout; }
            set { m_bYoutubeLogout = value; OnPropertyChanged("bYoutubeLogout"); }
        }

        private string m_strYoutubeUserId;
        public string strYoutubeUserId
        {
            get { return m_strYoutubeUserId; }
            set { m_strYoutubeUserId = value; OnPropertyChanged("strYoutubeUserId"); }
        }

        private bool m_bFBLogin;
        public bool bFBLogin
        {
            get { return m_bFBLogin; }
            set { m_bFBLogin = value; OnPropertyChanged("bFBLogin"); }
        }

        private bool m_bFBLogout;
        public bool bFBLogout
        {
            get { return m_bFBLogout; }
            set { m_bFBLogout = value; OnPropertyChanged("bFBLogout"); }
        }

        private string m_strFBUserId;
        public string strFBUserId
        {
            get { return m_strFBUserId; }
            set { m_strFBUserId = value; OnPropertyChanged("strFBUserId"); }
        }

        private bool m_bTwitterLogin;
        public bool bTwitterLogin
        {
            get { return m_bTwitterLogin; }
            set { m_bTwitterLogin = value; OnPropertyChanged("bTwitterLogin"); }
        }

        private bool m_bTwitterLogout;
        public bool bTwitterLogout
        {
            get { return m_bTwitterLogout; }
            set { m_bTwitterLogout = value; OnPropertyChanged("bTwitterLogout"); }
        }

        private string m_strTwitterUserId;
        public string strTwitterUserId
        {
            get { return m_strTwitterUserId; }
            set { m_strTwitterUserId = value; OnPropertyChanged("strTwitterUserId"); }
        }

        /// <summary>
        /// the update check at start is off: a new version only shows as news
        /// </summary>
        public bool bIsUpdateDontRemind
        {
            get { return !bCheckUpdate; }
        }

        /// <summary>
        /// the push-to-talk microphone; choosing one keeps its name with the hotkeys
        /// </summary>
        private ComboBoxItemData m_cbbxMicDevice;
        public ComboBoxItemData cbbxMicDevice
        {
            get { return m_cbbxMicDevice; }
            set
            {
                m_cbbxMicDevice = value;
                OnPropertyChanged("cbbxMicDevice");
                if (value != null && value.Tag != null && value.Tag.ToString() != strMicSpeakDeviceName)
                {
                    strMicSpeakDeviceName = value.Tag.ToString();
                    RegistryAdapter.Write("\\Setting\\HotKey", "MicSpeakDisplayName", strMicSpeakDeviceName);
                }
            }
        }

        /// <summary>
        /// the audio devices seen by the last check (null: check again)
        /// </summary>
        public List<string> m_listExternalAudio;

        public Timer m_TimerCheckMicPlug;

        /// <summary>
        /// the hotkeys as the registry keeps them
        /// </summary>
        public void InitialHotKey()
        {
            CREG_USER_HOTKEY hotkey = CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo();
            strRecVideo = hotkey.strRecordVideoHotkey;
            bRecVideoIsEnable = hotkey.bRecordVideoHotkeyIsEnable;
            strRecVoice = hotkey.strRecordVoiceHotkey;
            bRecVoiceIsEnable = hotkey.bRecordVoiceHotkeyIsEnable;
            strSnapshot = hotkey.strSnapshotHotkey;
            bSnapshotIsEnable = hotkey.bSnapshotHotkeyIsEnable;
            strRealtimeEdit = hotkey.strRealtimeEditHotkey;
            bRealtimeEditIsEnable = hotkey.bRealtimeEditHotkeyIsEnable;
            strMicSpeak = hotkey.strMicSpeakHotkey;
            bMicSpeakIsEnable = hotkey.bMicSpeakHotkeyIsEnable;
            strMicSpeakDeviceName = hotkey.strMicSpeakDeviceName;
            strInstanHighLight = hotkey.strInstanHighLightHotkey;
            bInstanHighLightIsEnable = hotkey.bInstanHighLightHotkeyIsEnable;
            bHotKeyIsChanged = false;
        }

        /// <summary>
        /// the audio devices that can be the push-to-talk microphone, with the chosen one selected
        /// </summary>
        public void InitMicSelectList()
        {
            List<string> listDevice = CControllayer.Singleton.GetAudioDevice() ?? new List<string>();
            obcComboBoxMicDevice.Clear();
            ComboBoxItemData selected = null;
            foreach (string strDeviceName in listDevice)
            {
                string strDisplayName = AudioMixerWindow.GetAudioDisplayName(strDeviceName);
                ComboBoxItemData item = new ComboBoxItemData() { Content = strDeviceName, Tag = strDisplayName };
                obcComboBoxMicDevice.Add(item);
                if (!string.IsNullOrEmpty(strMicSpeakDeviceName) && strDisplayName == strMicSpeakDeviceName)
                {
                    selected = item;
                }
            }
            m_cbbxMicDevice = selected;
            OnPropertyChanged("cbbxMicDevice");
        }

        /// <summary>
        /// every second while the page shows: the microphone list follows the devices plugged in and out
        /// </summary>
        public void Timer_Check_MicPlug(object state)
        {
            List<string> listDevice = CControllayer.Singleton.GetAudioDevice() ?? new List<string>();
            if (m_listExternalAudio != null && m_listExternalAudio.SequenceEqual(listDevice))
            {
                return;
            }
            m_listExternalAudio = listDevice;
            CRecMain.Singleton.InvokeIfNecessary(true, () => InitMicSelectList());
        }
    }
}
