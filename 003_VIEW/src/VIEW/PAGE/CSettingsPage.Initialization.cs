/*
 * Sets up and maintains the settings page. It fills the shared view model
 * CRecMain.Singleton.vmSettingPage from the registry: the language list, save folder, hotkeys,
 * export flags and upload-service login state. It also adds one tab per qualifying capture device
 * to tcSetting. Device tabs are appended after the fixed tabs and removed only from that trailing
 * run. The view model keeps a parallel device combo list whose entries carry the device display
 * name in Tag. When the first device is added while nothing is selected, the device state check
 * and profile fill run so that the tab choice and the profile combos match that device.
 */
namespace VIEW.PAGE {
    using CefSharp;
    using HCControlLibrary;
    using InfoTracker;
    using MgrControllayer;
    using Microsoft.Win32;
    using RECentral;
    using RECentral.CONFIG.LANGUAGE;
    using RECentral.REGISTRY;
    using SETTINGPAGE.SELFDEFINE.ITEMS;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media;
    using VIEW.USER_CONTROL;
    using VIEWMODELS.VIEWMODEL;
    using VIEWMODELS.VMPARAMETER;

    public partial class CSettingsPage : Page, IComponentConnector {
        /// <summary>
        /// Enables or disables tabs and profile buttons according to the state of the device
        /// selected in cbbxDevice, then picks the visible tab starting from the tab index saved in
        /// the registry. The device view model is looked up by the combo item's Tag, and an unknown
        /// Tag returns early with nothing changed. A null cbbxDevice still restores the saved tab
        /// but disables both profile buttons.
        /// </summary>
        private void CheckDeviceState() {
            CREG_USER_CURTAB be = CRegistryManager.Singleton.RegSettingPage.GetCurTab();
            if (CRecMain.Singleton.vmSettingPage.cbbxDevice != null) {
                this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(CRecMain.Singleton.vmSettingPage.cbbxDevice.Tag.ToString());
                if (this.m_vmSelectedDeviceInfo == null) {
                    return;
                }
                // Idle, any recording state and volume check lock the microphone tab, the browse
                // button, the profile combo and both profile buttons. A saved tab index of 1 is
                // redirected to tab 0, so a saved 1 shows tab 0 while a saved 3 shows tab 3.
                if ((((this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.Idle) || (this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.AutoRec)) || ((this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.VgaRecording) || (this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.TimeShiftRecording))) || (((this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.CrashRecordRecording) || (this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.InstantReplayRecording)) || (this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.VolumeCheck))) {
                    this.itemMicAdj.IsEnabled = false;
                    CRecMain.Singleton.vmSettingPage.bbtnBrowse = false;
                    CRecMain.Singleton.vmSettingPage.bPofilecbbx = false;
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                    if (be.nCurTab == 1) {
                        this.tcSetting.SelectedIndex = 0;
                    } else {
                        this.tcSetting.SelectedIndex = be.nCurTab;
                    }
                } else if (this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.SoftwareUpdate) {
                    this.itemProfileMgt.IsEnabled = false;
                    if (be.nCurTab == this.itemProfileMgt.TabIndex) {
                        this.tcSetting.SelectedIndex = 0;
                    }
                } else if ((this.m_vmSelectedDeviceInfo.DeviceState == Controllayer.DeviceState.ScreenCapture) || this.m_vmSelectedDeviceInfo.IsScreenCapture) {
                    this.itemGen.IsEnabled = false;
                    this.itemHotKey.IsEnabled = false;
                    this.itemMicAdj.IsEnabled = false;
                    this.itemProfileMgt.IsEnabled = false;
                    this.tcSetting.SelectedIndex = this.tcSetting.Items.Count - 1;
                } else {
                    CRecMain.Singleton.vmSettingPage.bbtnBrowse = true;
                    CRecMain.Singleton.vmSettingPage.bPofilecbbx = true;
                    if (CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count != 0) {
                        CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;
                    }
                    this.tcSetting.SelectedIndex = be.nCurTab;
                }
            } else {
                this.tcSetting.SelectedIndex = be.nCurTab;
                CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
            }
        }

        /// <summary>
        /// Sets the login and logout flags for the three upload services from their
        /// UploadFileProfile registry keys. A non-null, non-empty access token shows logout, hides
        /// login and loads the stored screen name. Otherwise only login is shown, and the
        /// previously stored user name is not cleared.
        /// </summary>
        private void CheckShareWebLogin() {
            string str = RegistryAdapter.Read<string>(@"\UploadFileProfile\Facebook", "AccessToken");
            if (!string.IsNullOrEmpty(str)) {
                CRecMain.Singleton.vmSettingPage.bFBLogout = true;
                CRecMain.Singleton.vmSettingPage.bFBLogin = false;
                CRecMain.Singleton.vmSettingPage.strFBUserId = RegistryAdapter.Read<string>(@"\UploadFileProfile\Facebook", "ScreenName");
            } else {
                CRecMain.Singleton.vmSettingPage.bFBLogout = false;
                CRecMain.Singleton.vmSettingPage.bFBLogin = true;
            }
            if (!string.IsNullOrEmpty(RegistryAdapter.Read<string>(@"\UploadFileProfile\Youtube", "AccessToken"))) {
                CRecMain.Singleton.vmSettingPage.bYoutubeLogout = true;
                CRecMain.Singleton.vmSettingPage.bYoutubeLogin = false;
                CRecMain.Singleton.vmSettingPage.strYoutubeUserId = RegistryAdapter.Read<string>(@"\UploadFileProfile\Youtube", "ScreenName");
            } else {
                CRecMain.Singleton.vmSettingPage.bYoutubeLogout = false;
                CRecMain.Singleton.vmSettingPage.bYoutubeLogin = true;
            }
            if (!string.IsNullOrEmpty(RegistryAdapter.Read<string>(@"\UploadFileProfile\Twitter", "AccessToken"))) {
                CRecMain.Singleton.vmSettingPage.bTwitterLogout = true;
                CRecMain.Singleton.vmSettingPage.bTwitterLogin = false;
                CRecMain.Singleton.vmSettingPage.strTwitterUserId = RegistryAdapter.Read<string>(@"\UploadFileProfile\Twitter", "ScreenName");
            } else {
                CRecMain.Singleton.vmSettingPage.bTwitterLogout = false;
                CRecMain.Singleton.vmSettingPage.bTwitterLogin = true;
            }
        }

        /// <summary>
        /// Fills the language combo only on the first call and selects the entry whose code equals
        /// the culture saved in the registry; later calls only redo the selection. Each supported
        /// culture becomes one item labelled by its NativeName, except zh-TW and zh-CN, which get
        /// fixed labels. If no code matches, cbbxSelectedLang keeps its old value; if several
        /// match, the last one wins.
        /// </summary>
        private void InitialLanguage() {
            if (CRecMain.Singleton.vmSettingPage.obcComboBoxLang.Count == 0) {
                LanguageItem item;
                foreach (CultureInfo info in CLangRes.Signleton.SupportCultures) {
                    item = null;
                    if (string.Compare(info.Name, "zh-TW") == 0) {
                        item = new LanguageItem("中文 (繁體, 台灣)", "zh-TW");
                    } else if (string.Compare(info.Name, "zh-CN") == 0) {
                        item = new LanguageItem("中文 (简体, 中国)", "zh-CN");
                    } else {
                        item = new LanguageItem(info.NativeName, info.Name);
                    }
                    CRecMain.Singleton.vmSettingPage.obcComboBoxLang.Add(item);
                }
                CREG_USER_CULTURE culture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                foreach (LanguageItem item2 in CRecMain.Singleton.vmSettingPage.obcComboBoxLang) {
                    if (string.Compare(culture.strCulture, item2.strLangCode) == 0) {
                        CRecMain.Singleton.vmSettingPage.cbbxSelectedLang = item2;
                    }
                }
                // bApply is reset only after this first fill and selection, not when the selection
                // is merely refreshed.
                CRecMain.Singleton.vmSettingPage.bApply = false;
            } else {
                CREG_USER_CULTURE culture2 = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                foreach (LanguageItem item3 in CRecMain.Singleton.vmSettingPage.obcComboBoxLang) {
                    if (string.Compare(culture2.strCulture, item3.strLangCode) == 0) {
                        CRecMain.Singleton.vmSettingPage.cbbxSelectedLang = item3;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the save folder and writes it to SAVE_FOLDER in the registry. A user path that
        /// is set and exists is kept. An empty user path, or one that no longer exists, falls back
        /// to the default directory from the control layer. In the missing-folder case the
        /// NewSavePath value under \Setting is also written as an empty string.
        /// </summary>
        private void InitialSavePathList() {
            DirectoryInfo info;
            string strPath = CRegistryManager.Singleton.RegSettingPage.GetUserNewPath();
            if (string.IsNullOrEmpty(strPath)) {
                // m_strDefaultDir is filled by ref and then cast to string. An existing folder is
                // normalised to DirectoryInfo.FullName, and any exception in that step keeps the
                // raw string. The value is written to the registry even when the folder does not
                // exist.
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_DEFAULT_DIR, ref this.m_strDefaultDir, new object[0]);
                CRecMain.Singleton.vmSettingPage.strSavePath = (string) this.m_strDefaultDir;
                if (Directory.Exists(CRecMain.Singleton.vmSettingPage.strSavePath)) {
                    try {
                        info = new DirectoryInfo(CRecMain.Singleton.vmSettingPage.strSavePath);
                        CRecMain.Singleton.vmSettingPage.strSavePath = info.FullName;
                    } catch {
                    }
                }
                CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, CRecMain.Singleton.vmSettingPage.strSavePath, WRITE_TYPE.HKCU_CAVDS);
            } else {
                bool bPathExists = Directory.Exists(strPath);
                if (!bPathExists) {
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_DEFAULT_DIR, ref this.m_strDefaultDir, new object[0]);
                    CRecMain.Singleton.vmSettingPage.strSavePath = (string) this.m_strDefaultDir;
                    if (Directory.Exists(CRecMain.Singleton.vmSettingPage.strSavePath)) {
                        try {
                            info = new DirectoryInfo(CRecMain.Singleton.vmSettingPage.strSavePath);
                            CRecMain.Singleton.vmSettingPage.strSavePath = info.FullName;
                        } catch {
                        }
                    }
                    CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, CRecMain.Singleton.vmSettingPage.strSavePath, WRITE_TYPE.HKCU_CAVDS);
                    CRegistryManager.Singleton.RegConfig.Write(@"\Setting", "NewSavePath", "");
                } else {
                    CRecMain.Singleton.vmSettingPage.strSavePath = strPath;
                    if (Directory.Exists(CRecMain.Singleton.vmSettingPage.strSavePath)) {
                        try {
                            info = new DirectoryInfo(CRecMain.Singleton.vmSettingPage.strSavePath);
                            CRecMain.Singleton.vmSettingPage.strSavePath = info.FullName;
                        } catch {
                        }
                    }
                    CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, CRecMain.Singleton.vmSettingPage.strSavePath, WRITE_TYPE.HKCU_CAVDS);
                }
            }
        }

        private void InitialHotKey() {
            CRecMain.Singleton.vmSettingPage.InitialHotKey();
        }

        /// <summary>
        /// Turns on single and multiple export both in the registry and in the view model, whatever
        /// values were stored before.
        /// </summary>
        private void InitialExport() {
            CRegistryManager.Singleton.RegSettingPage.SetExportSingle(true);
            CRegistryManager.Singleton.RegSettingPage.SetExportMulti(true);
            CRegistryManager.Singleton.RegSettingPage.GetExportMulti();
            CRegistryManager.Singleton.RegSettingPage.GetExportSingle();
            CRecMain.Singleton.vmSettingPage.bExportSingleIsEnable = true;
            CRecMain.Singleton.vmSettingPage.bExportMultiIsEnable = true;
        }

        /// <summary>
        /// Asks the control layer for the capture list and adds a tab for each entry that has
        /// bIsAVerCapDevice set, is not a screen capture and is not named PIP_BASE_CAPTURE. The
        /// list object is passed by ref so GetCommand can fill it. A false return only logs the
        /// failure and adds nothing.
        /// </summary>
        private void GetDeviceInfo() {
            object objCaptureList = new List<Controllayer.AVER_DEVICE_INFO>();
            bool bGotList = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.CMD_GET_CAPTURE_LIST, ref objCaptureList);
            if (!bGotList) {
                CAVerDebug.Log("[SettingPage][GetCaptureList] is Fail.", new object[0]);
            } else {
                foreach (Controllayer.AVER_DEVICE_INFO info in (List<Controllayer.AVER_DEVICE_INFO>) objCaptureList) {
                    if ((!info.bIsScreenCapture && (string.Compare(info.strDeviceName, Controllayer.ControllayerConstance.PIP_BASE_CAPTURE) != 0)) && info.bIsAVerCapDevice) {
                        this.AddDeviceInfoTabItem(info);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one MSDeviceTabItem for the device to tcSetting and, if missing, a matching device
        /// combo entry. The whole body is skipped when a device tab with the same display name
        /// already exists. The duplicate check only runs for a non-empty display name, so a device
        /// without one always gets a new tab.
        /// </summary>
        private void AddDeviceInfoTabItem(Controllayer.AVER_DEVICE_INFO info) {
            CRecMain.Singleton.InvokeIfNecessary(false, delegate {
                bool bTabExists = false;
                if (!string.IsNullOrEmpty(info.strDisplayName)) {
                    for (int i = this.tcSetting.Items.Count - 1; i >= 0; i--) {
                        object objItem = this.tcSetting.Items[i];
                        // Checking the type before the cast makes non-device tabs, such as the
                        // fixed settings tabs, drop out of the match.
                        if (objItem.GetType().Equals(typeof(MSDeviceTabItem)) && (((MSDeviceTabItem) objItem).Content as DevInfoTabControl).DisplayName.Equals(info.strDisplayName)) {
                            bTabExists = true;
                            break;
                        }
                    }
                }
                if (!bTabExists) {
                    MSDeviceTabItem item = new MSDeviceTabItem {
                        Template = this.TryFindResource("SimpleDeviceTabItem") as ControlTemplate,
                        Height = 28.0,
                        Width = 270.0,
                        Margin = new Thickness(0.0, 165.0, 0.0, -195.0),
                        FontSize = 12.0,
                        Foreground = this.TryFindResource("FontNo3Color") as SolidColorBrush,
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Top,
                        Background = (SolidColorBrush) new BrushConverter().ConvertFrom("#2A2A2A")
                    };
                    // The caption falls back to the driver name when the device name is null or
                    // empty, then goes through GetProductName. When the feature parser reports
                    // DEVICE_SHOW_NAME_ONLY for the device, the raw strDeviceName replaces that
                    // caption, even if it is empty.
                    string deviceName = info.strDeviceName;
                    if (string.IsNullOrEmpty(deviceName)) {
                        deviceName = info.strDriverName;
                    }
                    item.TextDeviceName = CRecMain.Singleton.GetProductName(info.strDisplayName, deviceName);
                    bool isNameOnly = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(info.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.DEVICE_SHOW_NAME_ONLY);
                    if (isNameOnly) {
                        item.TextDeviceName = info.strDeviceName;
                    }
                    DevInfoTabControl control = new DevInfoTabControl(info, CRecMain.Singleton.DeviceManager.GetDevInfoTabCtrlViewModel(info.strDisplayName)) {
                        Margin = new Thickness(0.0, 0.0, 0.0, 0.0)
                    };
                    // GetDeviceIcon fills source by ref. When no icon comes back, the tab's image
                    // properties are left unset; otherwise the same image is used for both the
                    // normal and focused states.
                    ImageSource source = null;
                    DevInfoTabControl.GetDeviceIcon(info.strDisplayName, ref source);
                    if (source != null) {
                        item.ImageDeviceNormal = source;
                        item.ImageDeviceFocused = source;
                    }
                    item.Content = control;
                    this.tcSetting.Items.Add(item);
                    // The combo entry is keyed by display name in Tag. Checking for an existing
                    // Tag means a device whose tab was removed but whose combo entry survived is
                    // not listed twice.
                    if (!CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Any(x => info.strDisplayName.Equals(x.Tag))) {
                        CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Add(new ComboBoxItemData { Content = item.TextDeviceName, Tag = info.strDisplayName });
                    }
                    // The first device added while nothing is selected becomes the selection; for
                    // example, adding A and then B selects A. CheckDeviceState reads cbbxDevice,
                    // so it must run after this assignment, and SetProfile then fills the profile
                    // lists from the main device.
                    if (CRecMain.Singleton.vmSettingPage.cbbxDevice == null) {
                        CRecMain.Singleton.vmSettingPage.cbbxDevice = CRecMain.Singleton.vmSettingPage.obcComboboxDevice.First();
                        this.CheckDeviceState();
                        this.SetProfile();
                    }
                }
            });
        }

        /// <summary>
        /// Collects the generation the object currently belongs to, which also covers every younger
        /// generation. For example, an object in generation 1 triggers GC.Collect(1), which
        /// collects generations 0 and 1. Any exception is swallowed.
        /// </summary>
        public void GarbageCollect(object obj) {
            try {
                int generation = GC.GetGeneration(obj);
                GC.Collect(generation);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Scans tcSetting from the end and stops at the first item that is not an MSDeviceTabItem,
        /// so device tabs must sit after all fixed tabs to be found. With a display name, only the
        /// first matching tab from the end is removed. With a null or empty name, every trailing
        /// device tab is removed. Each removed tab is passed to GarbageCollect.
        /// </summary>
        private void RemoveDeviceInfoTabItem(string strDisplayName) {
            CRecMain.Singleton.InvokeIfNecessary(true, delegate {
                for (int i = this.tcSetting.Items.Count - 1; i >= 0; i--) {
                    object remain = this.tcSetting.Items[i];
                    if (!remain.GetType().Equals(typeof(MSDeviceTabItem))) {
                        break;
                    }
                    if (!string.IsNullOrEmpty(strDisplayName)) {
                        if ((((MSDeviceTabItem) remain).Content as DevInfoTabControl).DisplayName.Equals(strDisplayName)) {
                            this.tcSetting.Items.Remove(remain);
                            this.GarbageCollect(remain);
                            break;
                        }
                    } else {
                        this.tcSetting.Items.Remove(remain);
                        this.GarbageCollect(remain);
                    }
                }
            });
        }

        /// <summary>
        /// Fills the record and stream profile combos and their button flags from the main device's
        /// view model. Record profile names come from the registry list for that device's display
        /// name. m_vmSelectedDeviceInfo serves as a working reference and is set back to null at
        /// the end. With no main device, nothing changes.
        /// </summary>
        private void SetProfile() {
            this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (this.m_vmSelectedDeviceInfo != null) {
                CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Clear();
                List<string> profileNameList = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(this.m_vmSelectedDeviceInfo.DeviceDisplayName, CRegistryProfile.CATEGORY.RECORD);
                for (int i = 0; i < profileNameList.Count; i++) {
                    ComboBoxItemData item = new ComboBoxItemData();
                    try {
                        item.Content = profileNameList[i];
                        item.Tag = 3;
                    } catch (Exception exception) {
                        CAVerDebug.Log("Record Quality Set Content Failed, Exception = {0}", new object[] { exception });
                    }
                    CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Add(item);
                }
                // The last selected name is matched case-insensitively, so a stored "hd" selects
                // an item named "HD". An empty name, or one that is no longer in the list, selects
                // the first item if the list has any.
                string strLastProfileName = CRegistryManager.Singleton.RegProfileInfo.GetLastSelectedProfileName(this.m_vmSelectedDeviceInfo.DeviceDisplayName, CRegistryProfile.CATEGORY.RECORD);
                if (!string.IsNullOrEmpty(strLastProfileName)) {
                    // FindIndex runs on a copy of the list. The bounds check that follows also
                    // rejects the -1 returned when nothing matches.
                    int num2 = CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.ToList<ComboBoxItemData>().FindIndex(x => x.Content.ToString().Equals(strLastProfileName, StringComparison.InvariantCultureIgnoreCase));
                    if ((num2 >= 0) && (CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Count > num2)) {
                        CRecMain.Singleton.vmSettingPage.cbbxRecProfile = CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile[num2];
                    } else if (CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Count > 0) {
                        CRecMain.Singleton.vmSettingPage.cbbxRecProfile = CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.First<ComboBoxItemData>();
                    }
                } else if (CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Count > 0) {
                    CRecMain.Singleton.vmSettingPage.cbbxRecProfile = CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.First<ComboBoxItemData>();
                }
                CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Clear();
                foreach (ComboBoxItemData data2 in this.m_vmSelectedDeviceInfo.vmStreamProfile.obcProfile) {
                    CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Add(data2);
                }
                if (CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Count != 0) {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = true;
                } else {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                }
                // A current record profile named "Default Profile", in any letter case, disables
                // the record button regardless of the count check above. This line reads
                // cbbxProfile.Content, so the device must have a selected record profile with
                // content.
                if (string.Compare(this.m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile.Content.ToString(), "Default Profile", true) == 0) {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                }
                // The stream selection is the device view model's current profile item rather than
                // one picked from the list, and it is assigned only when the list is not empty.
                if (CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count != 0) {
                    CRecMain.Singleton.vmSettingPage.cbbxStreamProfile = this.m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile;
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;
                } else {
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                }
                this.m_vmSelectedDeviceInfo = null;
            }
        }

        /// <summary>
        /// Subscribes to or unsubscribes from the device refresh and microphone list events. The
        /// unsubscribe path builds new delegates for the same methods; as delegates, these compare
        /// equal to the ones that were registered.
        /// </summary>
        private void RegEvent(bool bReg) {
            if (bReg) {
                CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.REFLASH_DEVICE, new EventHandler(this.OnReflashDeviceList));
                CRecMain.Singleton.MgrGraphEvent.RegEvent(Controllayer.CTRL_EVENT_ID.ON_DEVICE_MIC_LIST_CHANGED, new EventHandler(this.OnReflashMicList));
            } else {
                CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.REFLASH_DEVICE, new EventHandler(this.OnReflashDeviceList));
                CRecMain.Singleton.MgrGraphEvent.UnRegEvent(Controllayer.CTRL_EVENT_ID.ON_DEVICE_MIC_LIST_CHANGED, new EventHandler(this.OnReflashMicList));
            }
        }

        /// <summary>
        /// Rescans the whole capture list with the same filter as GetDeviceInfo instead of looking
        /// up only the named device. The name only gates the scan, and a null or empty name does
        /// nothing. For devices with a display name, the duplicate checks in AddDeviceInfoTabItem
        /// stop existing devices from getting a second tab or combo entry.
        /// </summary>
        private void AddDevice(string strDevDisplayName) {
            if (!string.IsNullOrEmpty(strDevDisplayName)) {
                object objCaptureList = new List<Controllayer.AVER_DEVICE_INFO>();
                bool bGotList = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.CMD_GET_CAPTURE_LIST, ref objCaptureList);
                if (!bGotList) {
                    CAVerDebug.Log("[SettingPage][GetCaptureList] is Fail.", new object[0]);
                } else {
                    foreach (Controllayer.AVER_DEVICE_INFO info in (List<Controllayer.AVER_DEVICE_INFO>) objCaptureList) {
                        if ((!info.bIsScreenCapture && (string.Compare(info.strDeviceName, Controllayer.ControllayerConstance.PIP_BASE_CAPTURE) != 0)) && info.bIsAVerCapDevice) {
                            this.AddDeviceInfoTabItem(info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the device's combo entry by a case-insensitive Tag match and its tab by an exact
        /// display-name match. Once no devices remain, it clears both profile lists and disables
        /// both profile buttons. The loop breaks right after Remove because continuing to enumerate
        /// a changed collection throws InvalidOperationException.
        /// </summary>
        private void RemoveDevice(string strDevName) {
            CRecMain.Singleton.InvokeIfNecessary(true, delegate {
                if (!string.IsNullOrEmpty(strDevName) && (CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Count != 0)) {
                    foreach (ComboBoxItemData data in CRecMain.Singleton.vmSettingPage.obcComboboxDevice) {
                        if (string.Compare(strDevName, data.Tag.ToString(), true) == 0) {
                            CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Remove(data);
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(strDevName)) {
                    this.RemoveDeviceInfoTabItem(strDevName);
                }
                if (CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Count == 0) {
                    CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Clear();
                    CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Clear();
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                }
            });
        }

        private void ShowAPUpdateInfo(string strNewVer, string strURI) {
        }

        /// <summary>
        /// CreateSpecificCulture turns the code into a specific culture; a neutral code such as
        /// "en" becomes "en-US". The resource language is switched to that culture, and the code is
        /// reported through Ga4Controller.
        /// </summary>
        private void SetCulture(string _strCulture) {
            CultureInfo specificCulture = CultureInfo.CreateSpecificCulture(_strCulture);
            CLangRes.Signleton.ChangeCulture(specificCulture);
            Controllayer.CControllayer.Singleton.Ga4Controller.SendGaUserInfoEvent(_strCulture);
        }

        /// <summary>
        /// Returns false only for the Delete key; every other key is allowed.
        /// </summary>
        private bool KeyFilter(Key emKey) {
            bool bAllowed = true;
            if (emKey == Key.Delete) {
                bAllowed = false;
            }
            return bAllowed;
        }

        /// <summary>
        /// Returns true when strHK exactly matches, case-sensitively, any of the seven hotkeys
        /// stored in the registry or any scene template's hotkey. Scene templates are checked only
        /// when no stored hotkey matched. Any exception while reading them leaves the result false.
        /// </summary>
        private bool CheckHotKeyRepeat(string strName, string strHK) {
            bool bRepeated = false;
            CREG_USER_HOTKEY cregUserHk = CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo();
            if (((((cregUserHk.strRecordVideoHotkey == strHK) || (cregUserHk.strRecordVoiceHotkey == strHK)) || ((cregUserHk.strSnapshotHotkey == strHK) || (cregUserHk.strRealtimeEditHotkey == strHK))) || (cregUserHk.strMicSpeakHotkey == strHK)) || ((cregUserHk.strInstanHighLightHotkey == strHK) || (cregUserHk.strFullScreenHotkey == strHK))) {
                bRepeated = true;
            }
            if (!bRepeated) {
                try {
                    foreach (ScenesTemplateREC4 rec4 in CRecMain.Singleton.ManagerPIP.SceneTemplateManager.ScenesTemplateTestTask) {
                        if (rec4.m_vmSceneTemplate.Hotkey == strHK) {
                            bRepeated = true;
                            break;
                        }
                    }
                } catch (Exception) {
                }
            }
            return bRepeated;
        }

        /// <summary>
        /// Sets bHotKeyIsChanged when any hotkey differs, ignoring case, from the values in a newly
        /// constructed CREG_USER_HOTKEY rather than the registry. The optional name and value first
        /// check one edited field, identified by its text box name. The six view model hotkey
        /// strings are then compared whatever the arguments were; the full-screen hotkey is not
        /// among them. For example, a strSnapshot that differs from the constructed value only in
        /// letter case leaves the flag false.
        /// </summary>
        private void CompareDefaultHotkey(string strName = null, string strHK = null) {
            bool bChanged = false;
            CREG_USER_HOTKEY creg_user_hotkey = new CREG_USER_HOTKEY();
            if (!string.IsNullOrEmpty(strName)) {
                if (strName == "tbRecVideo") {
                    if (string.Compare(creg_user_hotkey.strRecordVideoHotkey, strHK, true) != 0) {
                        bChanged = true;
                    }
                } else if (strName == "tbRecVoice") {
                    if (string.Compare(creg_user_hotkey.strRecordVoiceHotkey, strHK, true) != 0) {
                        bChanged = true;
                    }
                } else if (strName == "tbSnap") {
                    if (string.Compare(creg_user_hotkey.strSnapshotHotkey, strHK, true) != 0) {
                        bChanged = true;
                    }
                } else if (strName == "tbEdit") {
                    if (string.Compare(creg_user_hotkey.strRealtimeEditHotkey, strHK, true) != 0) {
                        bChanged = true;
                    }
                } else if (strName == "tbMicSpeak") {
                    if (string.Compare(creg_user_hotkey.strMicSpeakHotkey, strHK, true) != 0) {
                        bChanged = true;
                    }
                } else if ((strName == "tbInstanHighLight") && (string.Compare(creg_user_hotkey.strInstanHighLightHotkey, strHK, true) != 0)) {
                    bChanged = true;
                }
            }
            if (string.Compare(CRecMain.Singleton.vmSettingPage.strRecVideo, creg_user_hotkey.strRecordVideoHotkey, true) != 0) {
                bChanged = true;
            }
            if (string.Compare(CRecMain.Singleton.vmSettingPage.strRecVoice, creg_user_hotkey.strRecordVoiceHotkey, true) != 0) {
                bChanged = true;
            }
            if (string.Compare(CRecMain.Singleton.vmSettingPage.strSnapshot, creg_user_hotkey.strSnapshotHotkey, true) != 0) {
                bChanged = true;
            }
            if (string.Compare(CRecMain.Singleton.vmSettingPage.strInstanHighLight, creg_user_hotkey.strInstanHighLightHotkey, true) != 0) {
                bChanged = true;
            }
            if (string.Compare(CRecMain.Singleton.vmSettingPage.strRealtimeEdit, creg_user_hotkey.strRealtimeEditHotkey, true) != 0) {
                bChanged = true;
            }
            if (string.Compare(CRecMain.Singleton.vmSettingPage.strMicSpeak, creg_user_hotkey.strMicSpeakHotkey, true) != 0) {
                bChanged = true;
            }
            if (bChanged) {
                CRecMain.Singleton.vmSettingPage.bHotKeyIsChanged = true;
            } else {
                CRecMain.Singleton.vmSettingPage.bHotKeyIsChanged = false;
            }
        }
    }
}
