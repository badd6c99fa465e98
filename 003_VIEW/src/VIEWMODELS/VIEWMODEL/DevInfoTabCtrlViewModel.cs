using System;
using InfoTracker;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using Controllayer;
using Controllayer.REGISTRY;
using CONSTANCES = Controllayer.REGISTRY.CONSTANCES;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VMPARAMETER;
using VIEW.USER_CONTROL;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The device tab of the settings page (DevInfoTabControl) for one capture card: its versions and temperature,
    /// HDCP detection, the hardware button (hotkey) settings, the LED settings, the default quality and the UVC speed test.
    /// Settings are the device's registry values (CRegistryDevice); HDCP detection is the device's own (CControllayer).
    /// </summary>
    public class DevInfoTabCtrlViewModel : ViewModel
    {
        private int m_CurTabIndex;
        public int CurTabIndex
        {
            get { return m_CurTabIndex; }
            set { m_CurTabIndex = value; OnPropertyChanged("CurTabIndex"); }
        }

        private string m_DriverVersion;
        public string DriverVersion
        {
            get { return m_DriverVersion; }
            set { m_DriverVersion = value; OnPropertyChanged("DriverVersion"); }
        }

        private string m_FirmwareVersion;
        public string FirmwareVersion
        {
            get { return m_FirmwareVersion; }
            set { m_FirmwareVersion = value; OnPropertyChanged("FirmwareVersion"); }
        }

        private string m_HwTemperature;
        public string HwTemperature
        {
            get { return m_HwTemperature; }
            set { m_HwTemperature = value; OnPropertyChanged("HwTemperature"); }
        }

        private bool m_CheckUpdate;
        public bool CheckUpdate
        {
            get { return m_CheckUpdate; }
            set { m_CheckUpdate = value; OnPropertyChanged("CheckUpdate"); }
        }

        private bool m_bIsContainPcFreeFunction;
        public bool bIsContainPcFreeFunction
        {
            get { return m_bIsContainPcFreeFunction; }
            set { m_bIsContainPcFreeFunction = value; OnPropertyChanged("bIsContainPcFreeFunction"); }
        }

        private CDeviceFeatureParser.UISetting m_ControlTemplate;
        public CDeviceFeatureParser.UISetting ControlTemplate
        {
            get { return m_ControlTemplate; }
            set { m_ControlTemplate = value; OnPropertyChanged("ControlTemplate"); }
        }
        // speed test of UVC capture devices

        private CMdiSettingDialogViewModel m_SpeedTestMdiSettingVM;
        public CMdiSettingDialogViewModel SpeedTestMdiSettingVM
        {
            get { return m_SpeedTestMdiSettingVM; }
            set { m_SpeedTestMdiSettingVM = value; OnPropertyChanged("SpeedTestMdiSettingVM"); }
        }

        private bool m_bIsFinishedSpeedTesting;
        public bool bIsFinishedSpeedTesting
        {
            get { return m_bIsFinishedSpeedTesting; }
            set { m_bIsFinishedSpeedTesting = value; OnPropertyChanged("bIsFinishedSpeedTesting"); }
        }

        private bool m_bIsFirstTimeSpeedTest;
        public bool bIsFirstTimeSpeedTest
        {
            get { return m_bIsFirstTimeSpeedTest; }
            set { m_bIsFirstTimeSpeedTest = value; OnPropertyChanged("bIsFirstTimeSpeedTest"); }
        }

        private int m_nDecoderBitNumber;
        public int nDecoderBitNumber
        {
            get { return m_nDecoderBitNumber; }
            set { m_nDecoderBitNumber = value; OnPropertyChanged("nDecoderBitNumber"); }
        }

        private double m_dTestBaseValue;
        public double dTestBaseValue
        {
            get { return m_dTestBaseValue; }
            set { m_dTestBaseValue = value; OnPropertyChanged("dTestBaseValue"); }
        }

        private double m_dTestMaxValue;
        public double dTestMaxValue
        {
            get { return m_dTestMaxValue; }
            set { m_dTestMaxValue = value; OnPropertyChanged("dTestMaxValue"); }
        }

        private int m_nTestingCurrentValue;
        public int nTestingCurrentValue
        {
            get { return m_nTestingCurrentValue; }
            set { m_nTestingCurrentValue = value; OnPropertyChanged("nTestingCurrentValue"); }
        }

        private double m_dTestingPercentage;
        public double dTestingPercentage
        {
            get { return m_dTestingPercentage; }
            set { m_dTestingPercentage = value; OnPropertyChanged("dTestingPercentage"); }
        }

        private ObservableCollection<ComboBoxItemData> m_obcTestDecoder;
        public ObservableCollection<ComboBoxItemData> obcTestDecoder
        {
            get { return m_obcTestDecoder; }
            set { m_obcTestDecoder = value; OnPropertyChanged("obcTestDecoder"); }
        }

        private ComboBoxItemData m_cbbxTestDecoder;
        public ComboBoxItemData cbbxTestDecoder
        {
            get { return m_cbbxTestDecoder; }
            set { m_cbbxTestDecoder = value; OnPropertyChanged("cbbxTestDecoder"); }
        }

        private List<sResolutionFps> m_oCurrentTestResolutionFpsSupportList;
        public List<sResolutionFps> oCurrentTestResolutionFpsSupportList
        {
            get { return m_oCurrentTestResolutionFpsSupportList; }
            set { m_oCurrentTestResolutionFpsSupportList = value; OnPropertyChanged("oCurrentTestResolutionFpsSupportList"); }
        }
        // LED

        private bool m_bAx310LedAllLightOn = true;
        public bool bAx310LedAllLightOn
        {
            get { return m_bAx310LedAllLightOn; }
            set { m_bAx310LedAllLightOn = value; OnPropertyChanged("bAx310LedAllLightOn"); }
        }

        private ObservableCollection<ComboBoxItemData> m_obcAx310LedSetting = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcAx310LedSetting
        {
            get { return m_obcAx310LedSetting; }
            set { m_obcAx310LedSetting = value; OnPropertyChanged("obcAx310LedSetting"); }
        }

        private ObservableCollection<ComboBoxItemData> m_obcHKAction = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcHKAction
        {
            get { return m_obcHKAction; }
            set { m_obcHKAction = value; OnPropertyChanged("obcHKAction"); }
        }

        public enum HOTKEY_ACTION
        {
            RECORD = 0,
            STREAM,
            SNAPSHOT,
        }

        public enum LED_LEVEL
        {
            BRIGHT = 0,
        }

        public string DisplayName { get; private set; }
        public string PnpID { get; private set; }

        /// <summary>
        /// where the tab keeps its last page (CurTabIndex): the device's registry key
        /// </summary>
        public RegistryKey RegCategory
        {
            get { return Registry.CurrentUser; }
        }

        public string RegPath
        {
            get { return CRegistryManager.Singleton.RegDeviceInfo.GetRegDevicePath(DisplayName); }
        }

        public CAudioInDeviceControl ctrlAudioIn { get; private set; }

        public DevInfoTabCtrlViewModel(string strDisplayName, string strPnpID, string strDeviceName)
        {
            DisplayName = strDisplayName;
            PnpID = strPnpID ?? string.Empty;
            ctrlAudioIn = new CAudioInDeviceControl(strDisplayName, false);
            ControlTemplate = CControllayer.Singleton.FeatureParser.GetDeviceInfo<CDeviceFeatureParser.UISetting>(strDisplayName, CDeviceFeatureParser.DeviceFeature.UI_SETTING);
            RefreshInfo();
        }

        /// <summary>
        /// the speed measured so far (bits per second); the percentage of the speed to reach follows it
        /// </summary>
        private double m_dTestingCurrentValue;
        public double dTestingCurrentValue
        {
            get { return m_dTestingCurrentValue; }
            set
            {
                m_dTestingCurrentValue = value;
                nTestingCurrentValue = (int)(value / 1000);
                if (dTestMaxValue > 0)
                {
                    dTestingPercentage = Math.Min(100, value * 100 / dTestMaxValue);
                }
                OnPropertyChanged("dTestingCurrentValue");
            }
        }

        public bool EnableHDCP
        {
            get
            {
                bool bEnable = false;
                CControllayer.Singleton.GetHDCP(DisplayName, ref bEnable);
                return bEnable;
            }
            set
            {
                CControllayer.Singleton.SetHDCP(DisplayName, value);
                OnPropertyChanged("EnableHDCP");
            }
        }

        public bool IsHKOpenAPChecked
        {
            get { return GetHotkey(REG_DEVICEINFO_HOTKEY.PRESS_OPEN, 1) != 0; }
            set { SetHotkey(REG_DEVICEINFO_HOTKEY.PRESS_OPEN, value ? 1 : 0, "IsHKOpenAPChecked"); }
        }

        public bool IsHKCloseAPChecked
        {
            get { return GetHotkey(REG_DEVICEINFO_HOTKEY.PRESS_HOLD, 1) != 0; }
            set { SetHotkey(REG_DEVICEINFO_HOTKEY.PRESS_HOLD, value ? 1 : 0, "IsHKCloseAPChecked"); }
        }

        public bool IsHKActionChecked
        {
            get { return GetHotkey(REG_DEVICEINFO_HOTKEY.CHECK_ACTION, 1) != 0; }
            set { SetHotkey(REG_DEVICEINFO_HOTKEY.CHECK_ACTION, value ? 1 : 0, "IsHKActionChecked"); }
        }

        /// <summary>
        /// what a short press of the device's button does (HOTKEY_ACTION in Tag)
        /// </summary>
        public ComboBoxItemData cbbxHKAction
        {
            get
            {
                int nAction = GetHotkey(REG_DEVICEINFO_HOTKEY.PRESS_ACTION, (int)HOTKEY_ACTION.RECORD);
                foreach (ComboBoxItemData item in obcHKAction)
                {
                    if (Convert.ToInt32(item.Tag) == nAction)
                    {
                        return item;
                    }
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    SetHotkey(REG_DEVICEINFO_HOTKEY.PRESS_ACTION, Convert.ToInt32(value.Tag), "cbbxHKAction");
                }
            }
        }

        private int GetHotkey(REG_DEVICEINFO_HOTKEY eKey, int nDefault)
        {
            int nValue = 0;
            return CRegistryManager.Singleton.RegDeviceInfo.GetDeviceServiceRegStatus(DisplayName, EnumHelper.GetDescription(eKey), ref nValue) ? nValue : nDefault;
        }

        private void SetHotkey(REG_DEVICEINFO_HOTKEY eKey, int nValue, string strProperty)
        {
            CRegistryManager.Singleton.RegDeviceInfo.SetDeviceServiceRegStatus(DisplayName, EnumHelper.GetDescription(eKey), nValue);
            OnPropertyChanged(strProperty);
        }

        /// <summary>
        /// the quality a recording of this device starts with
        /// </summary>
        public CONSTANCES.GARVIDEX_DEVICE_QUALITY DevQuality
        {
            get { return CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName).eQuality; }
            set
            {
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, (int)value);
                OnPropertyChanged("DevQuality");
            }
        }

        public LED_LEVEL LedLevel
        {
            get { return (LED_LEVEL)Convert.ToInt32(CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_SETTING_VALUE) ?? 0); }
            set
            {
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_SETTING_VALUE, (int)value);
                OnPropertyChanged("LedLevel");
            }
        }

        public ComboBoxItemData cbbxAx310LedSetting
        {
            get
            {
                object objColor = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SELECT_SETTING);
                foreach (ComboBoxItemData item in obcAx310LedSetting)
                {
                    if (objColor != null && item.Tag != null && Convert.ToInt32(item.Tag) == Convert.ToInt32(objColor))
                    {
                        return item;
                    }
                }
                return null;
            }
            set
            {
                if (value != null && value.Tag != null)
                {
                    CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SELECT_SETTING, value.Tag);
                }
                OnPropertyChanged("cbbxAx310LedSetting");
            }
        }

        public double dAx310LedFeqSetting
        {
            get
            {
                double dValue;
                object objSpeed = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SPEED_SETTING);
                return objSpeed != null && double.TryParse(objSpeed.ToString(), out dValue) ? dValue : 6;
            }
            set
            {
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SPEED_SETTING, value);
                OnPropertyChanged("dAx310LedFeqSetting");
            }
        }

        public int nLedColorRadioSelect
        {
            get
            {
                int nValue;
                object objColor = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_CUSTOM_COLOR_SETTING);
                return objColor != null && int.TryParse(objColor.ToString(), out nValue) ? nValue : 0;
            }
            set
            {
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REG_DEVICEINFO_ATTRIBUTE.LED_CUSTOM_COLOR_SETTING, value);
                OnPropertyChanged("nLedColorRadioSelect");
            }
        }

        /// <summary>
        /// a PCI Express card (its plug-and-play id starts with PCI); otherwise a USB device
        /// </summary>
        public bool bShowPcieInfo
        {
            get { return PnpID.StartsWith("PCI", StringComparison.InvariantCultureIgnoreCase); }
        }

        public string PCIEInfoToString()
        {
            return string.Format("PCIe device: {0}, PnP ID: {1}", DisplayName, PnpID);
        }

        public string USBInfoToString()
        {
            return string.Format("USB device: {0}, PnP ID: {1}", DisplayName, PnpID);
        }

        /// <summary>
        /// reads the tab's values again: the page it was left on and the button actions in this language
        /// </summary>
        public void RefreshInfo()
        {
            object objTab = RegistryAdapter.Read<object>(RegCategory, RegPath, "CurTabIndex");
            CurTabIndex = objTab != null ? Convert.ToInt32(objTab) : DevInfoTabControl.GetDefaultTabIndex(DisplayName);
            ChangeLanguage();
        }

        public void ChangeLanguage()
        {
            obcHKAction.Clear();
            obcHKAction.Add(new ComboBoxItemData() { Content = CRecMain.Singleton.GetResource("LAB_RECORD"), Tag = (int)HOTKEY_ACTION.RECORD });
            obcHKAction.Add(new ComboBoxItemData() { Content = CRecMain.Singleton.GetResource("LAB_STREAM"), Tag = (int)HOTKEY_ACTION.STREAM });
            obcHKAction.Add(new ComboBoxItemData() { Content = CRecMain.Singleton.GetResource("LAB_SNAPSHOT"), Tag = (int)HOTKEY_ACTION.SNAPSHOT });
            OnPropertyChanged("cbbxHKAction");
        }

        /// <summary>
        /// the views read every value again (after the device's values are loaded on another thread)
        /// </summary>
        public void UpdateUI()
        {
            OnPropertyChanged(null);
        }

        /// <summary>
        /// the LED values shown again from the device's registry values
        /// </summary>
        public void UpdateLedSettingText()
        {
            OnPropertyChanged("LedLevel");
            OnPropertyChanged("cbbxAx310LedSetting");
            OnPropertyChanged("dAx310LedFeqSetting");
            OnPropertyChanged("nLedColorRadioSelect");
        }

        /// <summary>
        /// reports the LED settings the user chose (to the program's log: the usage-statistics service is not part of the program)
        /// </summary>
        public void sendGaLedInfo()
        {
            CAVerDebug.Log("[LED] {0}: level {1}, color {2}, frequency {3}", DisplayName, LedLevel,
                cbbxAx310LedSetting != null ? cbbxAx310LedSetting.Tag : null, dAx310LedFeqSetting);
        }

        /// <summary>
        /// nAudioIn: the device's audio-in bits, or below 0 to read them from the device
        /// </summary>
        public void RefreshAudioInDevice(int nAudioIn)
        {
            if (nAudioIn < 0)
            {
                ctrlAudioIn.RefreshAudioInDevice();
            }
            else
            {
                ctrlAudioIn.RefreshAudioInDevice((uint)nAudioIn);
            }
        }
    }
}
