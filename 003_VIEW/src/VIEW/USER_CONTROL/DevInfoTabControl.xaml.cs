/*
 * Shows and edits the settings of one capture device in a tabbed panel and keeps its view model
 * current. The constructor wraps the device info and view model, hides the HDCP UI when the driver
 * is too old, and then binds the view model. When loaded, a background thread reads the driver and
 * firmware versions, restores any stored UVC speed test result, and starts two one-second timers.
 * The timers poll the audio input and the hardware temperature; the audio timer posts an event
 * that this control also receives. Static helpers read icons, versions and web pages through the
 * feature parser and the registry, and the rest are UI event handlers.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DorteRo;
using InfoTracker;

using VIEW.WINDOW;
using VIEW.MDI;
using RECentral;
using VIEWMODELS;
using HCControlLibrary;

using VIEWMODELS.VIEWMODEL;
using Controllayer;
using Controllayer.REGISTRY;
using RECentral.REGISTRY;
using RECentral.INTERFACE;
using DorteRo.UTIL;
using System.IO;
using System.Windows.Media.Effects;
using System.Threading;
using System.Windows.Threading;
using System.Management;
using VIEWMODELS.VMPARAMETER;
using System.Runtime.Remoting.Contexts;
using AVerFileManager;
using AverSystemInformation;
using System.Drawing;
using Controllayer.USER_COLLECT_API;
using static VIEWMODELS.VIEWMODEL.DevInfoTabCtrlViewModel;
using static VIEWMODELS.VIEWMODEL.CMdiSettingDialogViewModel;
using Microsoft.Win32;
using System.Linq;
using CONSTANCES = Controllayer.REGISTRY.CONSTANCES;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// Interaction logic for DevInfoTabControl.xaml
    /// </summary>
    public partial class DevInfoTabControl : UserControl
    {
        #region Members
        /// <summary>
        /// Device record passed to the constructor; it may stay null, in which case DisplayName,
        /// PnpID and DeviceName all return empty strings.
        /// </summary>
        AVER_DEVICE_INFO m_objDevInfo = null;
        /// <summary>
        /// Lock shared by the audio-input timer callback and OnUnloaded. It lets the timer be
        /// stopped and disposed without racing a callback that is using it.
        /// </summary>
        private object m_objTimerLocker = new object();
        /// <summary>
        /// View model used as the DataContext. Almost every handler reads or writes it, and the
        /// background loader and the speed test thread set its properties from other threads.
        /// </summary>
        private DevInfoTabCtrlViewModel m_vmDevInfo = null;

        /// <summary>
        /// Both timers are created in OnLoaded and disposed in OnUnloaded. Only the audio-input
        /// timer is guarded by m_objTimerLocker.
        /// </summary>
        private System.Threading.Timer m_timerCheckAudioIn = null;
        private System.Threading.Timer m_timerCheckHwTemperature = null;

        /// <summary>
        /// Sliding window for GetSpeedTestSmoothAverage, holding the last ten throughput samples;
        /// the speed test thread replaces it with a new list each time a test starts.
        /// </summary>
        private List<double> dSpeedTestFpsList = new List<double>();
        /// <summary>
        /// Watchdog thread for the current speed test; a new test aborts it first if it is still
        /// alive.
        /// </summary>
        private Thread TestSpeedThread = null;
        #endregion

        #region Properties
        /// <summary>
        /// Device display name, used as the lookup key for the feature parser, the registry and
        /// firmware versions; empty when no device info was given.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (m_objDevInfo != null)
                {
                    return m_objDevInfo.strDisplayName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Plug and Play ID of the device, which GetDriverVer turns into a registry path; empty
        /// when no device info was given.
        /// </summary>
        public string PnpID
        {
            get
            {
                if (m_objDevInfo != null)
                {
                    return m_objDevInfo.strPnpID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Device name from the device record, sent with the analytics events; empty when no device
        /// info was given.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (m_objDevInfo != null)
                {
                    return m_objDevInfo.strDeviceName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region Constructor & Destructor Region
        /// <summary>
        /// Order matters: HDCP and PC-free adjustments are made on the view model before
        /// RefreshInfo runs and before it becomes the DataContext, so bindings see the final
        /// ControlTemplate.
        /// </summary>
        public DevInfoTabControl(AVER_DEVICE_INFO infoDev, DevInfoTabCtrlViewModel vmDevInfo)
        {
            InitializeComponent();

            if (infoDev != null)
            {
                m_objDevInfo = infoDev;
            }

            if (vmDevInfo != null)
            {
                m_vmDevInfo = vmDevInfo;
            }
            else
            {
                // With no view model supplied, one is built from the three properties, which are
                // empty strings if infoDev was also null.
                m_vmDevInfo = new DevInfoTabCtrlViewModel(this.DisplayName, this.PnpID, this.DeviceName);
            }


            #region HDCP UI by driver version
            // Any exception in this block, including a malformed version string or a feature
            // lookup failure, is swallowed, leaving the ControlTemplate and the PC-free flag as
            // they were.
            try
            {
                if (Convert.ToBoolean(m_vmDevInfo.ControlTemplate & CDeviceFeatureParser.UISetting.UIS_SEE_HDCP))
                {
                    // A non-empty feature value is a dotted minimum driver version; below it the
                    // HDCP UI is removed.
                    string strNegateUI_HDCP_UI_IfLessThan = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DisplayName, CDeviceFeatureParser.DeviceFeature.NEGATE_HDCP_UI_IF_LESS_THAN);
                    if (!string.IsNullOrEmpty(strNegateUI_HDCP_UI_IfLessThan))
                    {
                        bool bShowHDCP = true;

                        string strDriverVer = GetDriverVer(PnpID);
                        string[] splittedVer = strNegateUI_HDCP_UI_IfLessThan.Split('.');
                        string[] splittedRealVer = strDriverVer.Split('.');

                        for (int i = 0; i < 4; i++)
                        {
                            if (i != 2)
                            {
                                if (string.IsNullOrEmpty(splittedRealVer[i]) || string.IsNullOrEmpty(splittedVer[i]))
                                {
                                    break;
                                }

                                if (Convert.ToInt32(splittedRealVer[i]) > Convert.ToInt32(splittedVer[i]))
                                {
                                    break;
                                }

                                if (Convert.ToInt32(splittedRealVer[i]) < Convert.ToInt32(splittedVer[i]))
                                {
                                    bShowHDCP = false;
                                    break;
                                }
                            }
                        }

                        if (bShowHDCP == false)
                        {
                            // Subtraction removes the flag only because the bitwise test above
                            // already confirmed it is set.
                            m_vmDevInfo.ControlTemplate -= CDeviceFeatureParser.UISetting.UIS_SEE_HDCP;
                        }
                    }
                }


                m_vmDevInfo.bIsContainPcFreeFunction = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DisplayName, CDeviceFeatureParser.DeviceFeature.CONTAIN_PC_FREE_FUNCTION);
            }
            catch (System.Exception ex)
            {

            }
            #endregion

            // Fills in the LED setting text before RefreshInfo and the binding.
            InitColorSetting();

            m_vmDevInfo.RefreshInfo();
            this.DataContext = m_vmDevInfo;
        }
        #endregion

        #region PrivateMethod
        /// <summary>
        /// Asks the view model to rebuild its LED setting text; nothing happens if there is no view
        /// model. It runs at construction, when the color tab is clicked and when the LED panel
        /// loads.
        /// </summary>
        private void InitColorSetting()
        {
            if (null != m_vmDevInfo)
            {
                m_vmDevInfo.UpdateLedSettingText();
            }
        }

        /// <summary>
        /// Public entry point for other code to refresh the LED text, doing the same as
        /// InitColorSetting.
        /// </summary>
        public void UpdateLED()
        {
            if (null != m_vmDevInfo)
            {
                m_vmDevInfo.UpdateLedSettingText();
            }
        }

        /// <summary>
        /// Returns the device's DEFAULT_SETTING_TAB_INDEX feature. A negative value becomes 11, and
        /// any exception returns 3; the starting 8 is always overwritten by the lookup.
        /// </summary>
        public static int GetDefaultTabIndex(string strDisplayName)
        {
            try
            {
                int nTabIndex = 8;
                nTabIndex = CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DEFAULT_SETTING_TAB_INDEX);
                

                if (nTabIndex < 0)
                {
                    nTabIndex = 11;
                }

                return nTabIndex;
            }
            catch (System.Exception ex)
            {
                return 3;
            }
        }

        /// <summary>
        /// Returns the device's DECODER_DESC_INDEX feature value, or 3 if the lookup throws.
        /// </summary>
        public static int GetDecoderDescriptionIndex(string strDisplayName)
        {
            try
            {
                int nIndex = 0;
                nIndex = CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DECODER_DESC_INDEX);

                return nIndex;
            }
            catch (System.Exception ex)
            {
                return 3;
            }
        }

        /// <summary>
        /// Returns the device's DEV_SETTING_DDT_NEW_OPTION feature as an integer, or 0 if the
        /// lookup throws.
        /// </summary>
        public static int SupportOpenBufferSwitch(string strDisplayName)
        {
            try
            {
                int supportCMDSetting = 0;
                supportCMDSetting = CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DEV_SETTING_DDT_NEW_OPTION);
                return supportCMDSetting;
            }
            catch (System.Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// True only when the feature parser has a non-blank DEVICE_NAME for the display name and
        /// it equals _strDeviceName, ignoring case; a null _strDeviceName throws once a name is
        /// found.
        /// </summary>
        public static bool IsCurrectDevice(string strDisplayName, string _strDeviceName)
        {
            string strDeviceName = GetDeviceNameByDisplayName(strDisplayName);
            if (string.IsNullOrWhiteSpace(strDeviceName))
            {
                return false;
            }

            return _strDeviceName.Equals(strDeviceName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Reads the DEVICE_NAME feature for a display name without catching exceptions; the
        /// callers treat null or blank as unknown.
        /// </summary>
        public static string GetDeviceNameByDisplayName(string strDisplayName)
        {
            string strDevName = string.Empty;
            strDevName = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DEVICE_NAME);

            return strDevName;
        }

        /// <summary>
        /// Builds a setting-page icon URI from the lower-cased device name and loads it into
        /// imgNormal. If the URI cannot be loaded, the error is logged and imgNormal keeps its
        /// previous value.
        /// </summary>
        public static void GetDeviceIcon(string strDisplayName, ref ImageSource imgNormal)
        {
            string strNormalPath = string.Empty;
            string strDeviceName = GetDeviceNameByDisplayName(strDisplayName);
            if (string.IsNullOrWhiteSpace(strDeviceName))
            {
                // With no known device name, the icon depends only on whether the lower-cased
                // display name contains the substring "vid_07ca"; a null display name throws here.
                if (!strDisplayName.ToLower().Contains("vid_07ca"))
                {
                    strNormalPath = "pack://application:,,,/RESOURCE/IMAGE/SETTING_PAGE/gc550_device_icon.png";
                }
                else
                {
                    strNormalPath = "pack://application:,,,/RESOURCE/IMAGE/SETTING_PAGE/pw313_device_icon.png";
                }

            }
            else
            {
                strNormalPath = "pack://application:,,,/RESOURCE/IMAGE/SETTING_PAGE/" + strDeviceName.ToLower() + "_device_icon.png";
            }

            if (!string.IsNullOrEmpty(strNormalPath))
            {
                // BitmapImage is created from the pack URI; a resource that does not exist raises
                // an exception here, which is caught below.
                try
                {
                    // icon_m
                    imgNormal = new BitmapImage(new Uri(strNormalPath));
                }
                catch (System.Exception ex)
                {
                    DorviTecDebug.Log("GetDeviceIcon error : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds two capture-page icon URIs from the lower-cased device name, one with suffix
        /// "_icon_h" and one with "_icon_m". Both out values are reset to empty first, so an
        /// unknown device yields two empty strings.
        /// </summary>
        public static void GetDeviceIcon(string strDisplayName, ref string strImgNormal, ref string strImgFocused)
        {
            string strDeviceName = GetDeviceNameByDisplayName(strDisplayName);

            strImgNormal = string.Empty;
            strImgFocused = string.Empty;
            if (!string.IsNullOrWhiteSpace(strDeviceName))
            {
                strImgNormal = @"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/DEVICEICON/" + strDeviceName.ToLower() + "_icon_h.png";
                strImgFocused = @"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/DEVICEICON/" + strDeviceName.ToLower() + "_icon_m.png";
            }
        }

        /// <summary>
        /// Loads both capture-page icons only when both paths are non-empty. A load failure is
        /// logged, and any image already assigned before the failure stays set.
        /// </summary>
        public static void GetDeviceIcon(string strDisplayName, ref ImageSource imgNormal, ref ImageSource imgFocused)
        {
            string strNormalPath = string.Empty;
            string strFocusedPath = string.Empty;

            GetDeviceIcon(strDisplayName, ref strNormalPath, ref strFocusedPath);

            if (!string.IsNullOrEmpty(strNormalPath) && !string.IsNullOrEmpty(strFocusedPath))
            {
                try
                {
                    // icon_m
                    imgNormal = new BitmapImage(new Uri(strNormalPath));

                    // icon_h
                    imgFocused = new BitmapImage(new Uri(strFocusedPath));
                }
                catch (System.Exception ex)
                {
                    DorviTecDebug.Log("GetDeviceIcon error : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Pulls a Plug and Play ID out of a device path and passes it to GetDriverVer. The pattern
        /// takes three letters and a '#', then runs greedily to the last '#', so trailing parts
        /// after the final '#' are dropped. With no match, an empty ID is passed and an empty
        /// version comes back.
        /// </summary>
        public static string GetDriverVerEx(string strDisplayName)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(?<id>[A-Z|a-z]{3}#.*#)");
            System.Text.RegularExpressions.GroupCollection grps = regex.Match(strDisplayName).Groups;
            string strPnpID = string.IsNullOrEmpty(grps[0].Value) ? string.Empty : grps["id"].Value;
            return GetDriverVer(strPnpID);
        }

        /// <summary>
        /// Two registry reads under HKEY_LOCAL_MACHINE: the device's Enum key gives its "Driver"
        /// value, a path relative to the Control\Class key, and that class key holds
        /// "DriverVersion". An empty ID returns an empty string.
        /// </summary>
        public static string GetDriverVer(string strPnpID)
        {
            const string USB_RegPath = @"SYSTEM\CurrentControlSet\Enum\";
            const string Display_RegPath = @"SYSTEM\CurrentControlSet\Control\Class\";
            string strTargetRegPath = USB_RegPath;
            string strVersion = string.Empty;

            if (string.IsNullOrEmpty(strPnpID))
            {
                return strVersion;
            }

            // The ID separators become registry path separators, so "ABC#DEF#123" maps to
            // Enum\ABC\DEF\123.
            string tempStr = strPnpID.Replace("#", @"\");
            strTargetRegPath += tempStr;

            RegistryKey objRegKey = Registry.LocalMachine.OpenSubKey(strTargetRegPath);
            if (null != objRegKey)
            {
                tempStr = Convert.ToString(objRegKey.GetValue("Driver"));
            }

            // If the Enum key was missing, tempStr still holds the converted ID, so the class
            // lookup uses that path and normally finds nothing, giving an empty version.
            strTargetRegPath = Display_RegPath + tempStr;
            objRegKey = Registry.LocalMachine.OpenSubKey(strTargetRegPath);
            if (null != objRegKey)
            {
                strVersion = Convert.ToString(objRegKey.GetValue("DriverVersion"));
            }

            return strVersion;
        }

        /// <summary>
        /// Asks the control layer for the firmware version map of all devices and picks this
        /// display name's entry. Unless bGetAll is set, it returns only the text before the first
        /// ';'. Unknown devices, or a failed command, give an empty string.
        /// </summary>
        public static string GetFirmwareVer(string strDisplayName, bool bGetAll = false)
        {
            string strVersion = string.Empty;

            if (string.IsNullOrEmpty(strDisplayName))
            {
                return strVersion;
            }

            // The command fills objResult by ref; seeding it with an empty dictionary gives the
            // later cast a typed object even if the command leaves it unchanged.
            object objResult = new Dictionary<string, string>();
            bool bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.CONTROLLAYER_CMD_GET_FIRMWARE_VERSION, ref objResult);

            if (!bRet)
            {
                return strVersion;
            }

            Dictionary<string, string> firmwareVersionList = (Dictionary<string, string>)objResult;

            if (firmwareVersionList.ContainsKey(strDisplayName))
            {
                strVersion = firmwareVersionList[strDisplayName];
            }

            // 2.1-build03;2.1-build04;02
            if (!bGetAll)
            {
                // get main firmware version
                string[] strs = strVersion.Split(';');
                // Split always returns at least one element, so index 0 exists; a string with no
                // ';' is returned whole.
                return strs[0];
            }

            return strVersion;
        }

        /// <summary>
        /// Same firmware map lookup as GetFirmwareVer, but returns every ';'-separated part and
        /// skips blank ones. For example, "a;;b;" gives ["a", "b"], and an unknown device gives an
        /// empty list.
        /// </summary>
        public static List<string> GetFirmwareEachSubVer(string strDisplayName)
        {
            List<string> oRet = new List<string>();
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return oRet;
            }

            object objResult = new Dictionary<string, string>();
            bool bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.CONTROLLAYER_CMD_GET_FIRMWARE_VERSION, ref objResult);

            if (!bRet)
            {
                return oRet;
            }

            string strVersion = "";

            Dictionary<string, string> firmwareVersionList = (Dictionary<string, string>)objResult;

            if (firmwareVersionList.ContainsKey(strDisplayName))
            {
                strVersion = firmwareVersionList[strDisplayName];
            }

            // 2.1-build03;2.1-build04;02
            string[] strs = strVersion.Split(';');
            if (strs != null && strs.Length > 0)
            {
                foreach (string str in strs)
                {
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        oRet.Add(str);
                    }
                }
            }
            return oRet;
        }
        #endregion


        #region Event

        /// <summary>
        /// Checks the vendor's site for a newer driver and firmware for this device. The results go
        /// into the shared update list, and then either the update dialog or a browser opens,
        /// depending on the view model's CheckUpdate flag. Every exception is swallowed, so a
        /// failed click does nothing visible.
        /// </summary>
        private void OnFirmwareUpdateButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Analytics reporting is in its own try so that a failure there cannot stop the
                // update check.
                CControllayer.Singleton.Ga4Controller.SendGaFunction(
                    GA_FUNCTION_ACTION.GFA_SOFTWARE_INFOMATION_CLICK_FIRMWARE_UPDATE_BTN,
                    GA_FUNCTION_DETIAL.STR_FIRMWARE_UPDATE,
                    -1,
                    -1,
                    DisplayName,
                    DeviceName);
            }
            catch
            {
            }

            try
            {
                UpdateError rec = UpdateError.UpdateNeedless;
                // The shared list is cleared each click so entries from an earlier device or check
                // do not leak into this result.
                CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Clear();

                // 檢查網路連線
                if (!CRecMain.CheckInternetConnection())
                {
                    // With no connection the lookups are skipped and the list stays empty, so rec
                    // remains NetworkUnresponsive.
                    rec = UpdateError.NetworkUnresponsive;
                }
                else
                {
                    // 取得當前語言
                    string strUserCulture = "en-US";
                    // The culture saved in the settings wins; if it is missing or null, the
                    // current OS culture name is used. The culture only decides which download
                    // link is chosen below.
                    CREG_USER_CULTURE user_culture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                    if (user_culture != null && user_culture.strCulture != null)
                    {
                        strUserCulture = user_culture.strCulture;
                    }
                    else
                    {
                        strUserCulture = Convert.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }

                    // 檢查Driver(Official Website -> Driver)
                    try
                    {
                        // Each lookup has its own try, so a failed driver query does not prevent
                        // the firmware query.
                        VelvaVan.ReturnDetialInfo DriverLatestUpdate = CRecMain.Singleton.UpdateChecker2.GetNewestDriverDetail(this.DisplayName);
                        if (DriverLatestUpdate != null)
                        {
                            AVerUpdateInfoEx DriverUpdateInfo = new AVerUpdateInfoEx();
                            DriverUpdateInfo.InfoName = DriverLatestUpdate.p_model;
                            DriverUpdateInfo.ReleaseDate = DriverLatestUpdate.show_date;
                            DriverUpdateInfo.NewVersion = DriverLatestUpdate.version;
                            DriverUpdateInfo.ReleaseNote = DriverLatestUpdate.description;
                            // Only the culture "zh-cn" (any case) takes the FTP link; every other
                            // culture takes the global link.
                            DriverUpdateInfo.DownloadLink = strUserCulture.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase) ? DriverLatestUpdate.download_ftp : DriverLatestUpdate.download_global;
                            DriverUpdateInfo.IsNotify = true;
                            DriverUpdateInfo.IsBeta = false;
                            DriverUpdateInfo.InfoType = UpdateType.DR_CHECK;
                            DriverUpdateInfo.UpdateLink = "https://www.vendor.example";
                            // An entry is added only if no entry already in the list has the same
                            // name, download link and version.
                            if (!CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Exists(x => x.InfoName == DriverUpdateInfo.InfoName 
                                                                                      && x.DownloadLink == DriverUpdateInfo.DownloadLink
                                                                                      && x.NewVersion == DriverUpdateInfo.NewVersion))
                            {
                                CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Add(DriverUpdateInfo);
                            }
                        }
                    }
                    catch { }

                    // 檢查Firmware(Official Website -> Driver)
                    try
                    {
                        VelvaVan.ReturnDetialInfo FirmwareLatestUpdate = CRecMain.Singleton.UpdateChecker2.GetNewestFirmwareDetail(this.DisplayName);
                        if (FirmwareLatestUpdate != null)
                        {
                            AVerUpdateInfoEx FirmwareUpdateInfo = new AVerUpdateInfoEx();
                            FirmwareUpdateInfo.InfoName = FirmwareLatestUpdate.p_model;
                            FirmwareUpdateInfo.ReleaseDate = FirmwareLatestUpdate.show_date;
                            FirmwareUpdateInfo.NewVersion = FirmwareLatestUpdate.version;
                            FirmwareUpdateInfo.ReleaseNote = FirmwareLatestUpdate.description;
                            FirmwareUpdateInfo.DownloadLink = strUserCulture.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase) ? FirmwareLatestUpdate.download_ftp : FirmwareLatestUpdate.download_global;
                            FirmwareUpdateInfo.IsNotify = true;
                            FirmwareUpdateInfo.IsBeta = false;
                            FirmwareUpdateInfo.InfoType = UpdateType.FW_CHECK;
                            FirmwareUpdateInfo.UpdateLink = "https://www.vendor.example";
                            if (!CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Exists(x => x.InfoName == FirmwareUpdateInfo.InfoName 
                                                                                          && x.DownloadLink == FirmwareUpdateInfo.DownloadLink
                                                                                          && x.NewVersion == FirmwareUpdateInfo.NewVersion ))
                            {
                                CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Add(FirmwareUpdateInfo);
                            }
                        }
                    }
                    catch { }

                    // Finding at least one driver or firmware entry turns the result into
                    // UpdateNotification.
                    if (null != CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx &&
                        CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Count > 0)
                    {
                        rec = UpdateError.UpdateNotification;
                    }
                }

                // CheckUpdate works as a two-state toggle. When true, the click shows dialogs;
                // when false, it opens a page in the browser and sets the flag back to true.
                if (m_vmDevInfo.CheckUpdate)
                {
                    // Any result other than UpdateNeedless (no network, or updates found) goes to
                    // the generic update message.
                    if (rec != UpdateError.UpdateNeedless)
                    {
                        CRecMain.Singleton.ShowUpdateMessage(rec, UpdateMode.Normal);
                    }
                    else
                    {
                        // The dialog's answer is written back to CheckUpdate only when it returns
                        // a value and the list holds exactly one entry.
                        bool? result = CRecMain.Singleton.ShowUpdateNotificationEx(null, UpdateMode.Normal);
                        if (result.HasValue && CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Count == 1)
                        {
                            m_vmDevInfo.CheckUpdate = result.Value;
                        }
                    }
                }
                else
                {
                    try
                    {
                        string strUrl = "";
                        // A non-needless result opens the official site; otherwise the first
                        // entry's download link is used, if there is one.
                        if (rec != UpdateError.UpdateNeedless)
                        {
                            strUrl = CRecMain.Singleton.GetOfficialWebsite();
                        }
                        else
                        {
                            if (null != CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx && CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Count > 0)
                            {
                                strUrl = CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx[0].DownloadLink;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(strUrl))
                        {
                            Process.Start(new ProcessStartInfo(strUrl));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        CAVerDebug.Log(ex.Message);
                    }

                    // Resets the toggle so that the next click shows the dialogs again, then tells
                    // the main window to refresh its hot news state.
                    m_vmDevInfo.CheckUpdate = true;                    

                    // notify
                    ((CRecMainWindow)Application.Current.MainWindow).ShowHotNews(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a decoder name to the bits per pixel used in speed test math. "H.264", "Motion
        /// JPEG", "YV12" and "NV12" give 12, "RGB24", "P210" and "P010" give 24, and any other
        /// name, including null, keeps the default 12.
        /// </summary>
        public int CheckDecoderBit(string strDecoderName)
        {
            int bit = 12;

            try
            {
                switch (strDecoderName)
                {
                    case "H.264":
                    case "Motion JPEG":
                    case "YV12":
                    case "NV12":
                        bit = 12;
                        break;
                    case "RGB24":
                    case "P210":
                    case "P010":
                        bit = 24;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            return bit;
        }

        // 啟動測速
        private void StartUvcDeviceUSBSpeedTesting(object sender, RoutedEventArgs e)
        {
            // Runs a USB throughput test on UVC capture devices only. It builds a test preview
            // child, picks a format through the settings view model and computes the maximum and
            // per-frame values. It then starts the stream and a watchdog thread that ends the test
            // within 30 seconds. Any exception aborts the setup silently.
            try
            {
                CControllayer.Singleton.Ga4Controller.SendGaFunction(
                    GA_FUNCTION_ACTION.GFA_SOFTWARE_INFOMATION_CLICK_SPEED_TEST_BTN,
                    GA_FUNCTION_DETIAL.STR_DEFALUT,
                    -1,
                    -1,
                    DisplayName,
                    DeviceName
                    );
            }
            catch {}


            try
            {
                // Devices whose feature data does not mark them as UVC capture get no test at all.
                bool isUvcCapture = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.DisplayName, CDeviceFeatureParser.DeviceFeature.IS_UVC_CAPTURE_DEVICE);

                if (isUvcCapture)
                {
                    if (null == m_vmDevInfo)
                    {
                        return;
                    }

                    // A fresh preview child is created on each click and its FPS reports feed
                    // OnFPSChanged, which drives the measured value.
                    MdiChild _wndTestChild = new MdiChild(PIP_TYPE.AVER_DEVICE, m_vmDevInfo.DisplayName);
                    _wndTestChild.OnFPSChanged += OnFPSChanged;
                    _wndTestChild.InitializeForUvcTest();
                    
                    // The settings view model is reused if the loader or an earlier test made one;
                    // either way it is pointed at the new child.
                    if (null == m_vmDevInfo.SpeedTestMdiSettingVM)
                    {
                        m_vmDevInfo.SpeedTestMdiSettingVM = new CMdiSettingDialogViewModel(m_vmDevInfo.DisplayName, true);
                    }
                    m_vmDevInfo.SpeedTestMdiSettingVM.m_MdiChild = _wndTestChild;
                    m_vmDevInfo.SpeedTestMdiSettingVM.InitDevInfoViewModel(true);

                    // Stops any stream still running before UvcSpeedTestInit picks a format.
                    m_vmDevInfo.SpeedTestMdiSettingVM.StopUvcTest();

                    int minheight = CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(DisplayName, CDeviceFeatureParser.DeviceFeature.SPEED_TEST_MIN_HEIGHT);
                    string preferOrder = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DisplayName, CDeviceFeatureParser.DeviceFeature.SPEED_TEST_PREFER_ORDER);
                    UvcSpeedTestSetting testSetting;
                    // Format selection falls back in three steps: prefer-order plus minimum height
                    // when both exist, prefer-order alone, and otherwise "FirstOne".
                    if (!string.IsNullOrWhiteSpace(preferOrder) && minheight > 0)
                    {
                        testSetting = new UvcSpeedTestSetting(preferOrder, minheight);
                    }
                    else if (!string.IsNullOrWhiteSpace(preferOrder))
                    {
                        testSetting = new UvcSpeedTestSetting(preferOrder);
                    } 
                    else
                    {
                        testSetting = new UvcSpeedTestSetting("FirstOne");
                    }

                    // UvcSpeedTestInit may adjust testSetting through ref; on false nothing
                    // further happens and no test thread starts.
                    if (m_vmDevInfo.SpeedTestMdiSettingVM.UvcSpeedTestInit(ref testSetting))
                    {

                        // The bit depth comes from the chosen decoder and is written back into
                        // testSetting so that the max and base values below use it.
                        m_vmDevInfo.nDecoderBitNumber = CheckDecoderBit(testSetting.DecoderName);                        
                        testSetting.nBitSize = m_vmDevInfo.nDecoderBitNumber;

                        m_vmDevInfo.bIsFinishedSpeedTesting = false;
                        m_vmDevInfo.dTestingCurrentValue = 0;// 剛開始測試時，預設當前值為 0

                        // Max rate equals width × height × fps × bits. For example, 1920 × 1080 at
                        // 60 fps and 12 bits gives 2,073,600 × 720 = 1,492,992,000. The two
                        // products are computed as ints before the cast to double.
                        m_vmDevInfo.dTestMaxValue = (double)(testSetting.nWidth * testSetting.nHeight) * (double)(testSetting.nFps * testSetting.nBitSize); // the max speed to test

                        // Bits per frame; OnFPSChanged multiplies it by the reported fps. For
                        // example, 1920 × 1080 × 12 = 24,883,200.
                        m_vmDevInfo.dTestBaseValue = testSetting.nWidth * testSetting.nHeight * testSetting.nBitSize;

                        m_vmDevInfo.oCurrentTestResolutionFpsSupportList = m_vmDevInfo.SpeedTestMdiSettingVM.m_ResolutionFpsSupportList;

                        m_vmDevInfo.obcTestDecoder = m_vmDevInfo.SpeedTestMdiSettingVM.obcDecoder;
                        m_vmDevInfo.cbbxTestDecoder = m_vmDevInfo.SpeedTestMdiSettingVM.cbbxTestDecoder;

                        // Only one watchdog may run; a live one from an earlier test is aborted
                        // before a new one is made.
                        if (TestSpeedThread != null && TestSpeedThread.IsAlive)
                        {
                            TestSpeedThread.Abort();
                            TestSpeedThread = null;
                        }

                        // 啟動測速，開關錄影功能
                        try
                        {
                            // Passes false to SetIsSpeedTestRunning on the UI thread before the
                            // stream starts; the watchdog's finally block and the start failure
                            // path below pass true.
                            CRecMain.Singleton.InvokeIfNecessary(true, () =>
                            {
                                try
                                {
                                    CRecMain.Singleton.SetIsSpeedTestRunning(false);
                                }
                                catch
                                {
                                }
                            });
                        }
                        catch { }

                        // start speed test
                        try
                        {
                            // Once a test has been started, the first-time flag is cleared for
                            // good.
                            m_vmDevInfo.bIsFirstTimeSpeedTest = false; // 紀錄是否首次測試，用於限制一定要再做第二次測試(否則會中斷測速流程)
                            m_vmDevInfo.SpeedTestMdiSettingVM.StartUvcTest(testSetting);
                        }
                        catch
                        {
                            // If starting the stream throws, true is passed back at once. The
                            // watchdog below is still created and will stop the test itself.
                            try
                            {
                                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                {
                                    try
                                    {
                                        CRecMain.Singleton.SetIsSpeedTestRunning(true);
                                    }
                                    catch
                                    {
                                    }
                                });
                            }
                            catch { }
                        }

                        // 限制測速在30秒內完成，另外開一支 Thread 來做檢查離開
                        TestSpeedThread = new Thread((o) =>
                        {
                            try
                            {
                                // Counts seconds up to 30 and ends early after 5 consecutive
                                // checks at 100 percent or more. Any reading below 100 resets the
                                // streak. For example, readings of 100, 100, 98, 100, 100, 100,
                                // 100, 100 end after the eighth second.
                                int nTimeCount = 0;
                                int nCheckEndCount = 0;
                                // Each test starts with an empty sample window, so averages from a
                                // previous test are not carried over.
                                dSpeedTestFpsList = new List<double>();
                                while (nTimeCount < 30)
                                {
                                    if (m_vmDevInfo.dTestingPercentage >= 100)
                                    {
                                        nCheckEndCount++;

                                        //防止峰值跳動，連續5次為100%即離開
                                        if (nCheckEndCount >= 5)
                                            break;
                                    }
                                    else
                                        nCheckEndCount = 0;

                                    nTimeCount++;
                                    Thread.Sleep(1000);
                                }

                                // The result saved is the view model's nTestingCurrentValue, which
                                // OnLoaded later reads back and multiplies by 1000.
                                m_vmDevInfo.SpeedTestMdiSettingVM.StopUvcTest();

                                // stop test
                                m_vmDevInfo.bIsFinishedSpeedTesting = true;

                                // update reg
                                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(this.DisplayName, REG_DEVICEINFO_ATTRIBUTE.SPEED_TEST_RESULT, m_vmDevInfo.nTestingCurrentValue);
                            }
                            finally
                            {
                                // 測速完成，開啟錄影功能
                                try
                                {
                                    // The finally block runs even when the thread is aborted or
                                    // stopping the test throws, so true is always passed back and
                                    // the finished flag is set.
                                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                    {
                                        try
                                        {
                                            CRecMain.Singleton.SetIsSpeedTestRunning(true);
                                        }
                                        catch
                                        {
                                        }
                                    });
                                }
                                catch { }

                                m_vmDevInfo.bIsFinishedSpeedTesting = true;

                                try
                                {// 測試結束，釋放記憶體，避免產生異常狀態(ex.Android投影之類的當機情形)
                                    // A full collect, finalize and collect sequence runs after
                                    // each test, with any exception ignored.
                                    System.GC.Collect();
                                    System.GC.WaitForPendingFinalizers();
                                    System.GC.Collect();
                                }
                                catch { }
                            }
                        });
                        // A background thread does not keep the process alive if the app exits
                        // mid-test.
                        TestSpeedThread.Name = "SpeedTest";
                        TestSpeedThread.IsBackground = true;
                        TestSpeedThread.Start();
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Receives FPS reports from the test preview child. Once the test is marked finished,
        /// reports are ignored, so later zero-FPS reports cannot overwrite the result.
        /// </summary>
        public void OnFPSChanged(object sender, DoubleArgs e)
        {
            if (m_vmDevInfo.bIsFinishedSpeedTesting) // 表示測速已結束，此時會繼續進來此函式主要為了判斷FormYuvMixer fps參數為0
                return;

            string FPS = string.Format("{0:#0.00}", e.Value);

            // Measured rate equals fps × bits per frame, smoothed. For example, 59.94 × 24,883,200
            // gives 1,491,499,008 before averaging. Before any test has set the base value, it is
            // 0 and the sample is 0.
            m_vmDevInfo.dTestingCurrentValue = GetSpeedTestSmoothAverage((long)(e.Value * m_vmDevInfo.dTestBaseValue));

        }

        // 讓紀錄保持連續不會跳動不會突然0之後又變成高峰值，改為平滑平均
        private long GetSpeedTestSmoothAverage(long NewValue)
        {
            // Returns the mean of the last ten samples, including the new one. For example,
            // samples 100, 200 and 300 give 200, and the eleventh sample pushes out the oldest.
            // Any exception returns 0.
            long nValue = 0;
            try
            {
                if (dSpeedTestFpsList == null)
                {
                    dSpeedTestFpsList = new List<double>();
                }

                //驗證數量是否超過10個，超過時要節流 List<> 、list=int[10]
                if (dSpeedTestFpsList.Count >= 10)
                {
                    // Keeps the window at ten items: the oldest sample is dropped before the new
                    // one is added.
                    dSpeedTestFpsList.RemoveAt(0);
                }

                //加入最新數值
                dSpeedTestFpsList.Add(NewValue);

                //計算陣列平均值
                nValue = (long)dSpeedTestFpsList.Average();
            }
            catch (System.Exception ex)
            {
            }

            return nValue;
        }

        private void OnLedSettingChange(object sender, SelectionChangedEventArgs e)
        {
        }


        private void MSSliderBar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }


        /// <summary>
        /// Sends the LED settings to analytics when the brightness slider is released.
        /// </summary>
        private void Brightness_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // brightness
            m_vmDevInfo.sendGaLedInfo();
        }

        /// <summary>
        /// Sends the LED settings to analytics when the frequency slider is released.
        /// </summary>
        private void Frequence_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // frequency
            m_vmDevInfo.sendGaLedInfo();
        }

        /// <summary>
        /// When the user picks another test decoder, the bit depth and the list of supported
        /// resolutions and FPS are refreshed. The guards skip this until a speed test setup has
        /// filled the decoder list and selection.
        /// </summary>
        private void OnTestDecoderSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == m_vmDevInfo || null == m_vmDevInfo.cbbxTestDecoder || m_vmDevInfo.obcTestDecoder == null || m_vmDevInfo.obcTestDecoder.Count <= 0)
            {
                return;
            }

            // Only the first newly selected item is used; a deselection with no added items is
            // ignored.
            if (null == e || null == e.AddedItems || e.AddedItems.Count <= 0)
            {
                return;
            }

            VIEWMODELS.VMPARAMETER.ComboBoxItemData cbDictKey = e.AddedItems[0] as VIEWMODELS.VMPARAMETER.ComboBoxItemData;
            if (cbDictKey == null || cbDictKey.Content == null || string.IsNullOrWhiteSpace(cbDictKey.Content.ToString()))
            {
                return;
            }

            // The refresh assumes SpeedTestMdiSettingVM is set, which holds once the decoder list
            // has been copied from it during setup.
            m_vmDevInfo.nDecoderBitNumber = CheckDecoderBit(cbDictKey.Content.ToString());
            m_vmDevInfo.SpeedTestMdiSettingVM.OnDecoderChangedRefreshTestResolutionFpsSupportList(cbDictKey.Content.ToString());
            m_vmDevInfo.oCurrentTestResolutionFpsSupportList = m_vmDevInfo.SpeedTestMdiSettingVM.m_ResolutionFpsSupportList;
        }

        /// <summary>
        /// Returns the Japanese support page only for the exact culture "ja-JP" and the general
        /// contact page otherwise; a missing saved culture throws.
        /// </summary>
        public static string GetTechSupportWebsite()
        {
            // Get System culture
            string strCurCulture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;
            if (strCurCulture.Equals("ja-JP"))
            {
                // get tech support website
                return "https://jp.vendor.example/maintenance/index.html";
            }

            return "https://support.vendor.example/Support/ContactSupport.aspx";
        }

        /// <summary>
        /// Opens the support page in the default browser; a launch failure is logged.
        /// </summary>
        private void OnTechSupportButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // get tech support website
                Process.Start(new ProcessStartInfo(GetTechSupportWebsite()));
            }
            catch (System.Exception _ex)
            {
                InfoTracker.CAVerDebug.Log(_ex.Message);
            }
        }

        /// <summary>
        /// One handler serves all reset buttons; the sender decides which group goes back to its
        /// defaults. HDCP, LED and hotkey resets apply only when the matching UI flag is set in
        /// ControlTemplate.
        /// </summary>
        private void OnResetButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender.Equals(this.btnHDCPReset))
            {
                if (Convert.ToBoolean(m_vmDevInfo.ControlTemplate & CDeviceFeatureParser.UISetting.UIS_SEE_HDCP))
                {
                    m_vmDevInfo.EnableHDCP = true;
                }
            }
            else if (sender.Equals(this.btnLEDReset))
            {
                if (Convert.ToBoolean(m_vmDevInfo.ControlTemplate & CDeviceFeatureParser.UISetting.UIS_SEE_LED))
                {
                    m_vmDevInfo.LedLevel = DevInfoTabCtrlViewModel.LED_LEVEL.BRIGHT;
                }
            }
            else if (sender.Equals(this.btnHotkeyReset))
            {
                if (Convert.ToBoolean(m_vmDevInfo.ControlTemplate & CDeviceFeatureParser.UISetting.UIS_SEE_HOTKEY))
                {
                    m_vmDevInfo.IsHKOpenAPChecked = true;
                    m_vmDevInfo.IsHKCloseAPChecked = true;
                    m_vmDevInfo.IsHKActionChecked = true;
                    // The hotkey action resets to the first entry of its list, which must not be
                    // empty.
                    m_vmDevInfo.cbbxHKAction = m_vmDevInfo.obcHKAction[0];
                }
            }
            else if (sender.Equals(this.btnQualityReset) ||
                     sender.Equals(this.btnQualityReset2))
            {
                m_vmDevInfo.DevQuality = CONSTANCES.GARVIDEX_DEVICE_QUALITY.ENUM_DQ_HIGH;
            }
            else if (sender.Equals(this.btnNewLedDefault))
            {
                // The LED reset turns all lights on and selects the list item whose int Tag is
                // 2246; if none matches, the selection becomes null. The frequency is set to 6.
                m_vmDevInfo.bAx310LedAllLightOn = true;

                VIEWMODELS.VMPARAMETER.ComboBoxItemData defaultLedColor = this.m_vmDevInfo.obcAx310LedSetting.FirstOrDefault(x => x != null && x.Tag != null
                                                                            && x.Tag is int
                                                                            && (Convert.ToInt32(x.Tag) == 2246));
                this.m_vmDevInfo.cbbxAx310LedSetting = defaultLedColor;
                this.m_vmDevInfo.dAx310LedFeqSetting = 6;
            }
        }

        private void Button_Reset_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Accepts only digits, minus, backspace and left/right arrows as typed input. Setting
        /// Handled swallows every other key.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)   ||
                 (e.Key >= Key.D0      && e.Key <= Key.D9)        ||
                 (e.Key == Key.OemMinus)                          ||
                 (e.Key == Key.Subtract)                          ||
                 (e.Key == Key.Back)                              ||
                 (e.Key == Key.Left)                              ||
                 (e.Key == Key.Right)))
            {
                // Even allowed keys are swallowed when any modifier is held, so Shift+digit or
                // Ctrl+arrow is blocked.
                if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Double-clicking the text box selects all its text; the direct cast throws if the sender
        /// is not an MSTextBox.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MSTextBox pTxtTempAudioInLatency = (MSTextBox)sender;
            if (null != pTxtTempAudioInLatency)
            {
                pTxtTempAudioInLatency.SelectAll();
            }
        }

        /// <summary>
        /// Toggles the button's own context menu to the right of it, offset 2 pixels. A visible
        /// menu closes and a hidden one opens.
        /// </summary>
        private void OnQualityInfoButtonClick(object sender, RoutedEventArgs e)
        {
            HCButton btnDelete = (HCButton)sender;
            if (null != btnDelete && null != btnDelete.ContextMenu)
            {
                btnDelete.ContextMenu.PlacementTarget = btnDelete;
                btnDelete.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                btnDelete.ContextMenu.HorizontalOffset = 2;
                btnDelete.ContextMenu.IsOpen = !btnDelete.ContextMenu.IsVisible;
            }
        }

        /// <summary>
        /// Marks the right-button release as handled, so routed handlers later in the chain do not
        /// see it.
        /// </summary>
        private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        # region Load device irrelevent information(Driver, Firmware) in a thread
        /// <summary>
        /// Device data that may be slow to get is loaded on a background thread so the UI is not
        /// blocked. Work on the view model and timers runs there too; only creating the test child
        /// and its view model is sent to the UI thread.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The event is registered before the audio timer starts, so the first posted
            // audio-input event is already received here.
            System.Threading.Thread thLoadDeviceInfo = new System.Threading.Thread((o) => 
            {
                // register event
                CGraphEventManager.Singleton.RegEvent(CTRL_EVENT_ID.CONTROLLAYER_VIDEO_CONTROL_INPUT_CHANGED, OnRefreshAudioIn);

                // create timer Function
                if (null == m_timerCheckAudioIn)
                {
                    // Due time 0 fires at once. The callback then changes the timer to one-shot
                    // runs, so it works as a repeating one-second poll without overlapping runs.
                    m_timerCheckAudioIn = new System.Threading.Timer(
                        new System.Threading.TimerCallback(TimerCallback_Check_AudioIn), null, 0, 1000);
                }

                // create hw temperature timer Function
                if (null == m_timerCheckHwTemperature)
                {
                    // Fires at once and then every second with no lock or stop between runs.
                    m_timerCheckHwTemperature = new System.Threading.Timer(
                        new System.Threading.TimerCallback(TimerCallback_Check_HwTemperature), null, 0, 1000);
                }

                // Both versions are read here, off the UI thread, because they involve registry
                // and control-layer calls.
                m_vmDevInfo.DriverVersion = GetDriverVer(m_vmDevInfo.PnpID);
                m_vmDevInfo.FirmwareVersion = GetFirmwareVer(m_vmDevInfo.DisplayName, true);
                m_vmDevInfo.CheckUpdate = true;

                bool isUvcCapture = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.DisplayName, CDeviceFeatureParser.DeviceFeature.IS_UVC_CAPTURE_DEVICE);
                if (isUvcCapture)
                {
                    // A stored result means a test already ran for this device. Without one, the
                    // test state is reset to a first-run state.
                    object speedTestResult = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DisplayName, REG_DEVICEINFO_ATTRIBUTE.SPEED_TEST_RESULT);
                    if (null == speedTestResult)
                    {
                        m_vmDevInfo.dTestingCurrentValue = 0;
                        m_vmDevInfo.nTestingCurrentValue = 0;
                        m_vmDevInfo.bIsFinishedSpeedTesting = false;

                        // The percentage starts just above zero, not at zero.
                        m_vmDevInfo.dTestingPercentage = 0.000001d;

                        m_vmDevInfo.bIsFirstTimeSpeedTest = true;  // 紀錄是否首次測試，用於限制一定要再做第二次測試(否則會中斷測速流程)

                        m_vmDevInfo.dTestBaseValue = 0;
                        m_vmDevInfo.dTestMaxValue = 0;

                        m_vmDevInfo.SpeedTestMdiSettingVM = null;

                    }
                    else
                    {
                        // must be initialized on the UI thread.
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            // With a stored result, the test child and settings view model are
                            // rebuilt and a format is chosen, as in the test button handler, but
                            // no stream is started. Only the max, base and decoder lists are
                            // restored.
                            m_vmDevInfo.bIsFinishedSpeedTesting = true;
                            m_vmDevInfo.bIsFirstTimeSpeedTest = false;  // 紀錄是否首次測試，用於限制一定要再做第二次測試(否則會中斷測速流程)

                            MdiChild _wndTestChild = new MdiChild(PIP_TYPE.AVER_DEVICE, m_vmDevInfo.DisplayName);
                            _wndTestChild.OnFPSChanged += OnFPSChanged;
                            _wndTestChild.InitializeForUvcTest();

                            m_vmDevInfo.SpeedTestMdiSettingVM = new CMdiSettingDialogViewModel(m_vmDevInfo.DisplayName, true);
                            m_vmDevInfo.SpeedTestMdiSettingVM.m_MdiChild = _wndTestChild;
                            m_vmDevInfo.SpeedTestMdiSettingVM.InitDevInfoViewModel(true);
                            m_vmDevInfo.SpeedTestMdiSettingVM.StopUvcTest();

                            int minheight = CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(DisplayName, CDeviceFeatureParser.DeviceFeature.SPEED_TEST_MIN_HEIGHT);
                            string preferOrder = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DisplayName, CDeviceFeatureParser.DeviceFeature.SPEED_TEST_PREFER_ORDER);
                            UvcSpeedTestSetting testSetting;
                            if (!string.IsNullOrWhiteSpace(preferOrder) && minheight > 0)
                            {
                                testSetting = new UvcSpeedTestSetting(preferOrder, minheight);
                            }
                            else if (!string.IsNullOrWhiteSpace(preferOrder))
                            {
                                testSetting = new UvcSpeedTestSetting(preferOrder);
                            }
                            else
                            {
                                testSetting = new UvcSpeedTestSetting("FirstOne");
                            }

                            if (m_vmDevInfo.SpeedTestMdiSettingVM.UvcSpeedTestInit(ref testSetting))
                            {
                                m_vmDevInfo.nDecoderBitNumber = CheckDecoderBit(testSetting.DecoderName);
                                testSetting.nBitSize = m_vmDevInfo.nDecoderBitNumber;

                                m_vmDevInfo.dTestMaxValue = (double)(testSetting.nWidth * testSetting.nHeight) * (double)(testSetting.nFps * testSetting.nBitSize); // the max speed to test

                                m_vmDevInfo.dTestBaseValue = testSetting.nWidth * testSetting.nHeight * testSetting.nBitSize;

                                m_vmDevInfo.oCurrentTestResolutionFpsSupportList = m_vmDevInfo.SpeedTestMdiSettingVM.m_ResolutionFpsSupportList;

                                // The stored number is multiplied by 1000 to give the current test
                                // value; the save in the test thread uses nTestingCurrentValue.
                                m_vmDevInfo.dTestingCurrentValue = Convert.ToInt32(speedTestResult) * 1000d;
                                m_vmDevInfo.obcTestDecoder = m_vmDevInfo.SpeedTestMdiSettingVM.obcDecoder;
                                m_vmDevInfo.cbbxTestDecoder = m_vmDevInfo.SpeedTestMdiSettingVM.cbbxTestDecoder;
                            }
                        });
                    }
                }

                // Runs after the possible UI-thread call above, whether or not the device supports
                // UVC.
                m_vmDevInfo.UpdateUI();
            });
            // A background thread so it cannot keep the process running during shutdown.
            thLoadDeviceInfo.IsBackground = true;
            thLoadDeviceInfo.Name = "DeviceInfoLoading";
            thLoadDeviceInfo.Start();
        }
        #endregion

        /// <summary>
        /// Cleanup must undo what OnLoaded started: the test stream, the two timers and the event
        /// registration. The current tab index is then saved so that it can be restored next time.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Stops any test stream first.
            StartSpeedTestBlank();

            // stop timer Function
            try
            {
                // Taking the lock waits for an audio callback in progress to finish, so the timer
                // is not disposed during its Change calls.
                lock (m_objTimerLocker)
                {
                    if (m_timerCheckAudioIn != null)
                    {
                        // Only the audio timer is stopped with Change before Dispose; the
                        // temperature timer is just disposed.
                        m_timerCheckAudioIn.Change(-1, -1);
                        m_timerCheckAudioIn.Dispose();
                        m_timerCheckAudioIn = null;
                    }

                    if (m_timerCheckHwTemperature != null)
                    {
                        m_timerCheckHwTemperature.Dispose();
                        m_timerCheckHwTemperature = null;
                    }
                }
            }
            catch (Exception _ex)
            {
            }
            // unregister event
            CGraphEventManager.Singleton.UnRegEvent(CTRL_EVENT_ID.CONTROLLAYER_VIDEO_CONTROL_INPUT_CHANGED, OnRefreshAudioIn);
            
            // update last tab index
            RegistryAdapter.Write(m_vmDevInfo.RegCategory,
                m_vmDevInfo.RegPath, "CurTabIndex", m_vmDevInfo.CurTabIndex);
        }

        /// <summary>
        /// For UVC devices, stops the test stream through the settings view model. An exception,
        /// including one from a view model that was never created, is ignored.
        /// </summary>
        private void StartSpeedTestBlank()
        {
            bool isUvcCapture = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.DisplayName, CDeviceFeatureParser.DeviceFeature.IS_UVC_CAPTURE_DEVICE);
            if (isUvcCapture)
            {
                // 啟動測速，先關閉測速的畫面(因為會佔用UVC資源)
                try
                {
                    m_vmDevInfo.SpeedTestMdiSettingVM.StopUvcTest();
                }
                catch (Exception _ex)
                {
                }
            }
        }

        /// <summary>
        /// Handles audio-input change events, which the audio timer of this and possibly other
        /// controls posts. Each event carries a map from display name to the selected input index,
        /// and only this device's entry is applied.
        /// </summary>
        private void OnRefreshAudioIn(object sender, EventArgs e)
        {
            if (null == m_vmDevInfo)
            {
                return;
            }

            // Direct casts: an event of this ID with other argument types throws here.
            CtrlArgs args = (CtrlArgs)e;

            Dictionary<string, uint> oContent = (Dictionary<string, uint>)args.CtrlCode;
            string name = DisplayName;
            if (!string.IsNullOrEmpty(name) && oContent.ContainsKey(name))
            {
                uint nAudioInIteme = 0;
                nAudioInIteme = oContent[name];

                // Refresh to AudioIn
                m_vmDevInfo.RefreshAudioInDevice((int)nAudioInIteme);
            }
        }


        /// <summary>
        /// Finds the FAQ page by device name. It scans every registered display name for a
        /// DEVICE_NAME match, ignoring case, and uses the first match. It returns empty when
        /// nothing matches; a null name throws.
        /// </summary>
        public static string GetDevFAQWebsiteByDeviceName(string strDeviceName)
        {
            string strWebsite = string.Empty;
            // Get all registed device list
            List<string> lstAllDevList = CControllayer.Singleton.FeatureParser.GetAllDeviceList();

            foreach (string strDisplayName in lstAllDevList)
            {
                if (strDeviceName.Equals(CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DEVICE_NAME), StringComparison.InvariantCultureIgnoreCase))
                {
                    strWebsite = GetDevFAQWebsite(strDisplayName);
                    break;
                }
            }

            return strWebsite;
        }

        /// <summary>
        /// For culture "ja-JP", a fixed Japanese FAQ page is used. Otherwise the device's
        /// DEVICE_FAQ_URL feature is used, falling back to a general FAQ page when blank. A missing
        /// saved culture throws.
        /// </summary>
        public static string GetDevFAQWebsite(string strDisplayName)
        {
            string strWebsite = string.Empty;

            // Get System culture
            string strCurCulture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;

            if (strCurCulture.Equals("ja-JP"))
            {
                // print faq
                strWebsite = @"https://jp.vendor.example/faq/index.html";
            }
            else
            {
                strWebsite = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DEVICE_FAQ_URL);
                if (string.IsNullOrWhiteSpace(strWebsite))
                {
                    strWebsite = "https://www.vendor.example/gaming/support_faq";
                }
            }

            return strWebsite;
        }

        /// <summary>
        /// Opens this device's FAQ page in the default browser; a failure is logged.
        /// </summary>
        private void OnFAQButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // open faq website
                Process.Start(new ProcessStartInfo(GetDevFAQWebsite(m_vmDevInfo.DisplayName)));
            }
            catch (System.Exception _ex)
            {
                InfoTracker.CAVerDebug.Log(_ex.Message);
            }
        }

        /// <summary>
        /// Opens the feedback window as a modal dialog owned by the main window.
        /// </summary>
        private void OnSuggestionButtonClick(object sender, RoutedEventArgs e)
        {
            UserFeedbackWindow dialog = new UserFeedbackWindow();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Launches an executable found through a relative path, so it resolves against the current
        /// working directory, not the program's folder. Nothing happens if the file is not there,
        /// and launch errors are logged.
        /// </summary>
        private void OnOpenCreatorButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = @"..\Cover Creator\Cover Creator.exe";
                if (File.Exists(path))
                {
                    Process.Start(new ProcessStartInfo(@"..\Cover Creator\Cover Creator.exe")
                    {
                        WorkingDirectory = @"..\Cover Creator"
                    });
                }
            }
            catch (System.Exception _ex)
            {
                InfoTracker.CAVerDebug.Log(_ex.Message);
            }
        }

        /// <summary>
        /// Opens the audio adjustment dialog as a modal dialog. When it closes, the audio input is
        /// refreshed with -1, not a concrete index. Devices without a display name are skipped.
        /// </summary>
        private void OnAudioSettingButtonClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.DisplayName))
            {
                return;
            }

            // Show audio adjustment dialog
            AudioAdjustmentDlg_GC510 dialog = new AudioAdjustmentDlg_GC510(this.DisplayName);
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();

            // refresh to AudioIn
            m_vmDevInfo.RefreshAudioInDevice(-1);
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. It reads the device temperature and divides it
        /// by 100 using integer division, so 4567 is shown as "45". If the read fails and leaves 0,
        /// "0" is shown.
        /// </summary>
        public void TimerCallback_Check_HwTemperature(Object State)
        {
            int nHwTemperature = 0;
            CControllayer.Singleton.GetHwTemperature(DisplayName, ref nHwTemperature);

            m_vmDevInfo.HwTemperature = (nHwTemperature / 100).ToString();
        }

        /// <summary>
        /// Polls the current audio input and posts it as an event, which OnRefreshAudioIn applies.
        /// The lock matches OnUnloaded, and the timer is stopped while the control layer is
        /// queried.
        /// </summary>
        public void TimerCallback_Check_AudioIn(Object State)
        {
            if (string.IsNullOrEmpty(DisplayName))
            {
                return;
            }

            bool bLockTaken = false;
            try
            {
                // Monitor.Enter with a flag means Exit in finally runs only if the lock was really
                // taken.
                Monitor.Enter(m_objTimerLocker, ref bLockTaken);

                if (m_timerCheckAudioIn != null)
                {
                    // Stops further ticks while this run works, so slow calls cannot start a
                    // second overlapping run.
                    m_timerCheckAudioIn.Change(-1, -1);
                }

                UInt32 nAudioInCurSel = 0;
                CControllayer.Singleton.CheckAudioInDevice(DisplayName, out nAudioInCurSel);

                Dictionary<string, uint> oContent = new Dictionary<string, uint>();
                oContent.Add(DisplayName, nAudioInCurSel);
                CGraphEventManager.Singleton.PostEvent(
                    CTRL_EVENT_ID.CONTROLLAYER_VIDEO_CONTROL_INPUT_CHANGED, oContent);

                if (m_timerCheckAudioIn != null)
                {
                    // Reschedules a single run one second later (period 0). This keeps the poll
                    // going while leaving a full second between runs.
                    m_timerCheckAudioIn.Change(1000, 0);
                }
            }
            finally
            {
                if (bLockTaken)
                {
                    Monitor.Exit(m_objTimerLocker);
                }
            }
        }

        /// <summary>
        /// Passes a language change on to the view model; without one it does nothing.
        /// </summary>
        public void ChangeLanguage()
        {
            if (null == m_vmDevInfo)
            {
                return;
            }

            m_vmDevInfo.ChangeLanguage();
        }

        /// <summary>
        /// Shows hotkey help from the button's context menu. When the button has none, a menu is
        /// built here with the info style and the tooltip text from resources. Either way the menu
        /// is toggled open or closed.
        /// </summary>
        private void OnDevHotKeyInfoClick(object sender, RoutedEventArgs e)
        {
            HCButton btnDelete = (HCButton)sender;
            ContextMenu theMenu = btnDelete.ContextMenu;
            if (null == theMenu)
            {
                theMenu = new ContextMenu();
                theMenu.PlacementTarget = btnDelete;
                theMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                theMenu.VerticalOffset = 2;
                theMenu.StaysOpen = false;
                theMenu.Style = TryFindResource("InfoStyle") as Style;
                theMenu.Tag = TryFindResource("LAB_TOOLTIP_DEV_HOTKEY") as string;
            }

            theMenu.IsOpen = !theMenu.IsVisible;
        }

        /// <summary>
        /// Switches the main window to this device's color page and opens the color adjustment
        /// dialog. The dialog opens only if the main window exists and the device manager knows
        /// this device.
        /// </summary>
        private void OnColorSettingButtonClick(object sender, RoutedEventArgs e)
        {
            Window wnd = Application.Current.MainWindow;
            if (null == wnd)
            {
                return;
            }

            // The direct cast assumes the main window is a CRecMainWindow and throws otherwise.
            CRecMainWindow mainWnd = (CRecMainWindow)wnd;
            mainWnd.ForceChangePageColorSetting(this.DisplayName);


            DeviceInfoViewModel pDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(this.DisplayName);
            if (null == pDeviceInfo)
            {
                return;
            }

            ColorAdjustmentDialog pDialog = new ColorAdjustmentDialog();
            // ColorSetting is cleared first, so the check below always builds a new view model
            // from the device's current color settings.
            pDeviceInfo.ColorSetting = null;
            if (null == pDeviceInfo.ColorSetting)
            {
                pDeviceInfo.ColorSetting = new ColorAdjustmentViewModel((IColorSetting)(new CColorSetting(pDeviceInfo.DeviceDisplayName)));
            }                    

            CDeviceFeatureParser.ColorSetting colorType = (CDeviceFeatureParser.ColorSetting)CControllayer.Singleton.FeatureParser.GetDeviceInfo<uint>(
                pDeviceInfo.DeviceDisplayName, CDeviceFeatureParser.DeviceFeature.COLOR_SETTING_EXIST);

            // Only the CTRL bits of the feature value are compared. Range only enables range,
            // control only enables control and Mac editing, and both enables all three. Any other
            // value leaves the new view model's defaults.
            switch (CDeviceFeatureParser.ColorSetting.CTRL & colorType)
            {
                case CDeviceFeatureParser.ColorSetting.COLOR_RANGE:
                    {
                        pDeviceInfo.ColorSetting.bEnableColorRange = true;
                        pDeviceInfo.ColorSetting.bEnableColorCtrl = false;
                        pDeviceInfo.ColorSetting.bMacEditable = false;
                    }
                    break;
                case CDeviceFeatureParser.ColorSetting.COLOR_CTRL:
                    {
                        pDeviceInfo.ColorSetting.bEnableColorRange = false;
                        pDeviceInfo.ColorSetting.bEnableColorCtrl = true;
                        pDeviceInfo.ColorSetting.bMacEditable = true;
                    }
                    break;
                case CDeviceFeatureParser.ColorSetting.COLOR_CTRL_AND_RANGE:
                    {
                        pDeviceInfo.ColorSetting.bEnableColorRange = true;
                        pDeviceInfo.ColorSetting.bEnableColorCtrl = true;
                        pDeviceInfo.ColorSetting.bMacEditable = true;
                    }
                    break;
            }

            // Set Window Owner
            pDialog.ViewModel = pDeviceInfo.ColorSetting;
            pDialog.Owner = System.Windows.Application.Current.MainWindow;
            pDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            // Manual placement puts the dialog 10 units right of and below the main window's
            // top-left corner. It is topmost and modal.
            pDialog.Left = (System.Windows.Application.Current.MainWindow.Left + 10);
            pDialog.Top = (System.Windows.Application.Current.MainWindow.Top + 10);
            pDialog.Topmost = true;
            pDialog.Focus();
            pDialog.ShowDialog();
        }

        /// <summary>
        /// Moves to the first tab whose header contains "HDCP". Nothing changes if there is none,
        /// and every item must be an HCImageTabItem or the cast throws.
        /// </summary>
        private void OnHDCPSettingButtonClick(object sender, RoutedEventArgs e)
        {
            // find HDCP tab index
            for (int i = 0; i < this.tcDevSetting.Items.Count; i++)
            {
                if (((HCImageTabItem)this.tcDevSetting.Items[i]).HeaderString.Contains("HDCP"))
                {
                    m_vmDevInfo.CurTabIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Toggles an HDCP info menu below the button. When the button has none, one is built here
        /// from the HDCP info template resource.
        /// </summary>
        private void OnHDCPInfoClick(object sender, RoutedEventArgs e)
        {
            HCButton btnTarget = (HCButton)sender;
            ContextMenu theMenu = btnTarget.ContextMenu;
            if (null == theMenu)
            {
                theMenu = new ContextMenu();
                theMenu.PlacementTarget = btnTarget;
                theMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                theMenu.VerticalOffset = 2;
                theMenu.StaysOpen = false;
                theMenu.Template = TryFindResource("HDCPInfoContexMenuStyle") as ControlTemplate;
            }

            theMenu.IsOpen = !theMenu.IsVisible;
        }

        /// <summary>
        /// Refreshes the LED setting text when the color settings tab is clicked.
        /// </summary>
        private void OnColorSettingTabMouseDown(object sender, MouseButtonEventArgs e)
        {
            InitColorSetting();
        }


        /// <summary>
        /// Takes the LED color choice from the radio button's Tag. Only positive integers are
        /// stored, so a missing, non-numeric or zero Tag leaves the selection unchanged.
        /// </summary>
        private void OnLedColorSelectRadioButtonClick(object sender, RoutedEventArgs e)
        {
            RadioButton radioBtn = sender as RadioButton;
            int radioData = 0;
            if (radioBtn != null &&
                radioBtn.Tag != null 
                && int.TryParse(radioBtn.Tag.ToString(), out radioData))
            {
                if (radioData > 0)
                {
                    this.m_vmDevInfo.nLedColorRadioSelect = radioData;
                }
            }
        }

        /// <summary>
        /// Refreshes the LED setting text each time the LED panel loads.
        /// </summary>
        private void OnLedPanelLoaded(object sender, RoutedEventArgs e)
        {
            this.InitColorSetting();
        }

        #endregion

    }
}
