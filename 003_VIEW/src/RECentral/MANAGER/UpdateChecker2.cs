/*
 * Decides whether newer application, driver or firmware packages exist by querying a product web
 * API and comparing the results with locally installed versions. Each GetNewest...Detail method
 * turns the user's culture into a country code and builds a search filter. For devices, it first
 * extracts a PnP-style ID from the display name and resolves it through GetName to a model name
 * and numeric product id. It posts the filter, keeps only entries at the highest version whose OS
 * list CheckOsSupport accepts, and returns null when the local version is already that high or
 * anything throws. CheckDeviceNotInstalledDriver uses the driver lookup to collect entries for
 * supported devices that report a specific configuration error. The lazily created product
 * controller is shared by every lookup and supplies the product, country and OS lists they filter.
 */
using AverSystemInformation;
using VelvaVan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using RECentral.REGISTRY;
using RECentral.MANAGER;
using System.Reflection;
using VIEW.WINDOW;
using VIEW.USER_CONTROL;
using DeviceStatus;
using InfoTracker;
using Controllayer;


namespace RECentral.MANAGER
{
    public class UpdateChecker2
    {
        /// <summary>
        /// Matches a "vid_XXXX&amp;pid_YYYY" fragment anywhere in a string, case-insensitively;
        /// only the whole match Value is used by the lookups, not the capture groups.
        /// </summary>
        public static Regex rxVidPid =
        new Regex(@"vid_([0-9a-f]+)&pid_([0-9a-f]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Same shape as rxVidPid but for "ven_...&amp;dev_..." fragments.
        /// </summary>
        public static Regex rxVenDev =
        new Regex(@"ven_([0-9a-f]+)&dev_([0-9a-f]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Longer form of rxVenDev that also requires a "&amp;subsys_..." part; it is tested before
        /// rxVenDev so the fuller ID wins when present.
        /// </summary>
        public static Regex rxVenDevSubsys =
        new Regex(@"ven_([0-9a-f]+)&dev_([0-9a-f]+)&subsys_([0-9a-f]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Longer form of rxVidPid with a "&amp;subsys_..." part, tested before rxVidPid for the
        /// same reason.
        /// </summary>
        public static Regex rxVidPidSubsys =
        new Regex(@"vid_([0-9a-f]+)&pid_([0-9a-f]+)&subsys_([0-9a-f]+)", RegexOptions.IgnoreCase);

        private List<AVerUpdateInfoEx> m_listUpdateInfoEx = new List<AVerUpdateInfoEx>();
        public List<AVerUpdateInfoEx> listUpdateInfoEx { get { return m_listUpdateInfoEx; } }

        /// <summary>
        /// Receives one entry per device found by CheckDeviceNotInstalledDriver that has a newer
        /// driver; nothing here clears it, so entries from earlier calls stay and count toward
        /// later results.
        /// </summary>
        private List<AVerUpdateInfoEx> m_listUpdateInfoDriverNotInstall = new List<AVerUpdateInfoEx>();
        public List<AVerUpdateInfoEx> listUpdateInfoDriver { get { return m_listUpdateInfoDriverNotInstall; } }

        public API_POST oAPI_POST = new API_POST();
        public API_GET oAPI_GET = new API_GET();

        /// <summary>
        /// Backing field for oProductApiController; stays null until the property is first read.
        /// </summary>
        private VelvaVan.Controller m_oProductApiController;


        public VelvaVan.Controller oProductApiController
        {
            // Creates the controller on first access and then reuses it, so strSupportProductList,
            // strCountryList and strOsList always come from the same instance.
            get
            {
                if (m_oProductApiController == null)
                    m_oProductApiController = new VelvaVan.Controller();
                return
                    m_oProductApiController;
            }
        }

        /// <summary>
        /// Resolves a PnP ID fragment to product name, model name and numeric id from the
        /// controller's supported-product list; the outputs are reset to "", "" and -1 first, so a
        /// null controller, blank ID or no match leaves those defaults.
        /// </summary>
        public void GetName(string strPnpid, VelvaVan.Controller _controller, ref string _strDeviceName, ref string _strProductName, ref int _nId)
        {
            _strDeviceName = "";
            _strProductName = "";
            _nId = -1;
            if (_controller == null)
                return;
            if (!string.IsNullOrWhiteSpace(strPnpid))
            {
                // Substring match, case-insensitive: an input of "vid_abcd&pid_1234" matches any
                // entry whose d_pnpid contains it, and the first such entry in list order is used
                // for all three outputs.
                var strFileterePnpid = from x in _controller.strSupportProductList
                                       where (x != null &&
                                            x.d_pnpid != null &&
                                            x.d_pnpid.ToLower().Contains(strPnpid.ToLower()))
                                       select x;
                if (strFileterePnpid != null && strFileterePnpid.Count() > 0)
                {
                    _strProductName = strFileterePnpid.FirstOrDefault().p_name;
                    _strDeviceName = strFileterePnpid.FirstOrDefault().p_model;


                    // The API id is text; if it does not parse as an int, _nId stays -1 even
                    // though the names were filled.
                    int nId = -1;
                    if (int.TryParse(strFileterePnpid.FirstOrDefault().id, out nId))
                        _nId = nId;
                }
            }
        }

        /// <summary>
        /// Looks up a numeric product id by exact model name, ignoring case; -1 means no
        /// controller, a blank name, no match or a non-numeric id.
        /// </summary>
        public void GetId(string strDeviceName, VelvaVan.Controller _controller, ref int _nId)
        {
            _nId = -1;
            if (_controller == null)
                return;
            if (!string.IsNullOrWhiteSpace(strDeviceName))
            {
                var strFileterePnpid = from x in _controller.strSupportProductList
                                       where (x != null &&
                                            x.p_model != null &&
                                            x.p_model.Equals(strDeviceName, StringComparison.InvariantCultureIgnoreCase))
                                       select x;
                if (strFileterePnpid != null && strFileterePnpid.Count() > 0)
                {
                    int nId = -1;
                    if (int.TryParse(strFileterePnpid.FirstOrDefault().id, out nId))
                        _nId = nId;
                }
            }
        }

        /// <summary>
        /// Returns the newest application package entry if it is newer than the running assembly,
        /// otherwise null; any failure also yields null.
        /// </summary>
        public VelvaVan.ReturnDetialInfo GetNewestApDetail()
        {
            VelvaVan.ReturnDetialInfo oRetError = null;
            try
            {
                // The culture from the registry settings page takes priority; if it is absent, the
                // thread's current culture name is used, so the "en-US" initial value is always
                // overwritten.
                string strLanguage = "en-US";
                var oUserCulture = RECentral.REGISTRY.CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                if (oUserCulture != null && oUserCulture.strCulture != null)
                    strLanguage = oUserCulture.strCulture;
                else
                    strLanguage = Convert.ToString(System.Globalization.CultureInfo.CurrentCulture);

                List<VelvaVan.ReturnDetialInfo> oRetList = new List<VelvaVan.ReturnDetialInfo>();
                VelvaVan.PostSearchFilter oFilter = new VelvaVan.PostSearchFilter();
                oFilter.type_os = "1";
                oFilter.show_beta = "2";
                oFilter.p_category_s = "30";

                // Picks the first country whose abbreviation occurs inside the lowercased culture
                // name, e.g. "ja-jp" matches an entry "jp"; the result depends on list order, and
                // "us" is used when nothing matches.
                var strFilteredCountryAbb = (from x in oProductApiController.strCountryList
                                             where strLanguage.ToLower().Contains(x.country_abb.ToLower())
                                             select x).FirstOrDefault();
                if (strFilteredCountryAbb != null)
                    oFilter.country = strFilteredCountryAbb.country_abb;
                else
                    oFilter.country = "us";


                string strRetMsg = "";
                // The returned list is used without a null or empty check; Max then throws on an
                // empty or null list, and the catch turns that into a null result.
                oAPI_POST.GetReturnDetialInfo(oFilter, out oRetList, out strRetMsg);
                // Each version string is parsed with System.Version, so one malformed string
                // throws and makes the whole method return null.
                Version oNewestVersion = oRetList.Max(x => new Version(x.version));
                if (oNewestVersion != null)
                {
                    AverSystemInformation.OsInfo oOsInfo = GetOsInfo_CorrectVersion();
                    // Only entries at exactly the highest version are considered, compared as text
                    // against Version.ToString(); if none of those supports this OS, the result is
                    // null even when an older entry would.
                    oRetError = (from x in oRetList
                                 where (x != null &&
                                    CheckOsSupport(oOsInfo.eTag, x.os) == true &&
                                    x.version == oNewestVersion.ToString())
                                 select x).FirstOrDefault();

                    // The running assembly's version is the installed application version; an
                    // equal or higher value means there is nothing to offer.
                    string strCurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    Version oCurrentVersion = new Version(strCurrentVersion);
                    if (oCurrentVersion >= oNewestVersion)
                        oRetError = null;

                }

            }
            catch (Exception)
            {
                oRetError = null;
            }
            return oRetError;
        }


        /// <summary>
        /// Same flow as GetNewestApDetail but for drivers of one device, identified by a PnP-style
        /// fragment inside strDeviceDisplayName, and compared against the installed driver version.
        /// </summary>
        public VelvaVan.ReturnDetialInfo GetNewestDriverDetail(string strDeviceDisplayName)
        {
            VelvaVan.ReturnDetialInfo oRetError = null;

            try
            {
                string strLanguage = "en-US";
                var oUserCulture = RECentral.REGISTRY.CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                if (oUserCulture != null && oUserCulture.strCulture != null)
                    strLanguage = oUserCulture.strCulture;
                else
                    strLanguage = Convert.ToString(System.Globalization.CultureInfo.CurrentCulture);

                List<VelvaVan.ReturnDetialInfo> oRetList = new List<VelvaVan.ReturnDetialInfo>();

                // All four patterns are run, but the if-chain below prefers ven/dev with subsys,
                // then ven/dev, then vid/pid with subsys, then vid/pid; if none matches, strPnpId
                // stays "" and GetName leaves the model empty and the id at -1.
                Match rxVenDevSubsysResult = rxVenDevSubsys.Match(strDeviceDisplayName);
                Match rxVenDevResult = rxVenDev.Match(strDeviceDisplayName);

                Match rxVidPidSubsysResult = rxVidPidSubsys.Match(strDeviceDisplayName);
                Match rxVidPidResult = rxVidPid.Match(strDeviceDisplayName);

                string strPnpId = "";
                if (rxVenDevSubsysResult.Success)
                    strPnpId = rxVenDevSubsysResult.Value;
                else if (rxVenDevResult.Success)
                    strPnpId = rxVenDevResult.Value;
                else if (rxVidPidSubsysResult.Success)
                    strPnpId = rxVidPidSubsysResult.Value;
                else if (rxVidPidResult.Success)
                    strPnpId = rxVidPidResult.Value;

                string strDeviceName = "";
                string strProductName = "";
                int nId = -1;
                GetName(strPnpId, oProductApiController, ref strDeviceName, ref strProductName, ref nId);

                VelvaVan.PostSearchFilter oFilter = new VelvaVan.PostSearchFilter();
                oFilter.p_model = strDeviceName;
                // A device that could not be resolved is sent with p_id "-1" and an empty p_model.
                oFilter.p_id = nId + "";
                oFilter.show_beta = "2";
                oFilter.p_category_s = "10";

                var strFilteredCountryAbb = (from x in oProductApiController.strCountryList
                                             where strLanguage.ToLower().Contains(x.country_abb.ToLower())
                                             select x).FirstOrDefault();
                if (strFilteredCountryAbb != null)
                    oFilter.country = strFilteredCountryAbb.country_abb;
                else
                    oFilter.country = "us";


                string strRetMsg = "";
                oAPI_POST.GetReturnDetialInfo(oFilter, out oRetList, out strRetMsg);

                // Unlike the application check, an empty or null response is handled here and
                // simply leaves the result null.
                if (oRetList != null && oRetList.Count > 0)
                {
                    Version oNewestVersion = oRetList.Max(x => new Version(x.version));
                    if (oNewestVersion != null)
                    {
                        AverSystemInformation.OsInfo oOsInfo = GetOsInfo_CorrectVersion();

                        oRetError = (from x in oRetList
                                     where (x != null &&
                                        CheckOsSupport(oOsInfo.eTag, x.os) == true &&
                                        x.version == oNewestVersion.ToString())
                                     select x).FirstOrDefault();

                        // A blank installed version, e.g. when the device or its driver info
                        // cannot be found, skips the comparison, so the newest compatible entry is
                        // returned as an available update.
                        var strCurVersion = GetDriverVersion(strDeviceDisplayName);
                        if (!string.IsNullOrWhiteSpace(strCurVersion))
                        {
                            // Throws if the installed version is not in Version format; the empty
                            // catch then returns null, discarding any entry already found.
                            Version oCurVersion = new Version(strCurVersion);
                            if (oCurVersion >= oNewestVersion)
                                oRetError = null;//no newest version
                        }
                    }
                }
            }
            catch
            { }
            return oRetError;
        }
        /// <summary>
        /// Builds an OsInfo from the Windows NT CurrentVersion registry key; eTag starts as
        /// OS_ERROR and is only assigned in the fallback block at the end, which sets it from
        /// GetWindowsVersion and the 64-bit flag.
        /// </summary>
        private AverSystemInformation.OsInfo GetOsInfo_CorrectVersion()
        {
            AverSystemInformation.OsInfo oOsInfo = new AverSystemInformation.OsInfo();

            oOsInfo.eTag = OS_ENUM.OS_ERROR;
            try
            {
                // A missing key makes reg null, and the first GetValue throws; the catch records
                // the message in strException, and the fallback below still sets eTag.
                var reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                var productName = reg.GetValue("ProductName") as string;
                var build = reg.GetValue("CurrentBuild") as string;
                var version = reg.GetValue("CurrentVersion") as string;
                var releaseId = reg.GetValue("ReleaseId") as string;
                var csdVersion = reg.GetValue("CSDVersion") as string;
                var majorVersion = reg.GetValue("CurrentMajorVersionNumber");
                var minorVersion = reg.GetValue("CurrentMinorVersionNumber");
                var versionMajorString = majorVersion != null ? majorVersion.ToString() : string.Empty;
                if (minorVersion != null)
                {
                    minorVersion.ToString();
                }

                oOsInfo.strOsFormatName = productName;
                oOsInfo.strOsProductName = productName;
                Environment.OSVersion.ToString();
                oOsInfo.bIsX64 = System.Environment.Is64BitOperatingSystem;
                if (!string.IsNullOrEmpty(releaseId))
                    oOsInfo.strReleaseId = releaseId;

                if (!string.IsNullOrEmpty(build))
                    oOsInfo.strBuild = build;

                if (!string.IsNullOrEmpty(csdVersion))
                    oOsInfo.strCsdVersion = csdVersion;

                // Without the CurrentVersion value, the method returns here with eTag still
                // OS_ERROR, skipping the fallback mapping that normally fixes it.
                if (string.IsNullOrEmpty(version))
                    return oOsInfo;

                double version_tag = 0;
                // CurrentVersion is text such as "6.1"; it is parsed with the invariant culture so
                // the decimal point is read the same on every locale, giving 61000 after scaling.
                if (Double.TryParse(version, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out version_tag))
                {
                    version_tag *= 10000;

                    if (version_tag < 60000)
                    {
                        if (!string.IsNullOrEmpty(productName))
                        {
                            if (productName.Contains("Home"))
                                version_tag += 10;
                            else if (productName.Contains("Professional"))
                                version_tag += 20;
                            else if (productName.Contains("Enterprise"))
                                version_tag += 30;
                        }

                        if (!string.IsNullOrEmpty(csdVersion))
                        {
                            string digitString = System.Text.RegularExpressions.Regex.Match(csdVersion, @"\d+").Value;
                            int digitValue = 0;
                            if (Int32.TryParse(digitString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out digitValue))
                                version_tag += digitValue;
                        }

                        if (!string.IsNullOrEmpty(csdVersion))
                        {
                            string digitString = System.Text.RegularExpressions.Regex.Match(csdVersion, @"\d+").Value;
                            int digitValue = 0;
                            if (Int32.TryParse(digitString, out digitValue))
                                version_tag += digitValue;
                        }

                        if (oOsInfo.bIsX64)
                            version_tag += 100;
                    }
                    else
                    {
                        if (version_tag >= 63000)
                        {
                            if (!string.IsNullOrEmpty(productName) && productName.Contains("10"))
                            {
                                version_tag = (double)OS_ENUM.OS_WIN10;
                            }
                            else if (majorVersion != null && versionMajorString.Equals("10"))
                            {
                                version_tag = (double)OS_ENUM.OS_WIN10;
                            }
                            else if (majorVersion != null && versionMajorString.Equals("10"))
                            {
                                version_tag = (double)OS_ENUM.OS_WIN10;
                            }
                        }

                        if (oOsInfo.bIsX64)
                            version_tag += 100;
                    }
                }
            }
            catch (Exception ex)
            {
                oOsInfo.strException = ex.Message;
            }

            // Reached on every normal path where the registry read completed; the OS family comes
            // from GetWindowsVersion, and any family other than Vista, 7 or 8 is treated as
            // Windows 10.
            if (oOsInfo.eTag == OS_ENUM.OS_ERROR || string.IsNullOrWhiteSpace(oOsInfo.strOsFormatName))
            {
                oOsInfo.eTag = OS_ENUM.OS_NA;
                // On an exception before the names were set, strOsProductName is also null, so
                // strOsFormatName stays null.
                oOsInfo.strOsFormatName = oOsInfo.strOsProductName;

                switch (GetWindowsVersion())
                {
                    case WindowsVersion.Windows7:
                        if (Environment.Is64BitOperatingSystem)
                            oOsInfo.eTag = OS_ENUM.OS_WIN7_X64;
                        else
                            oOsInfo.eTag = OS_ENUM.OS_WIN7;
                        break;
                    case WindowsVersion.Windows8:
                        if (Environment.Is64BitOperatingSystem)
                            oOsInfo.eTag = OS_ENUM.OS_WIN8_X64;
                        else
                            oOsInfo.eTag = OS_ENUM.OS_WIN8;
                        break;
                    case WindowsVersion.WindowsVista:
                        if (Environment.Is64BitOperatingSystem)
                            oOsInfo.eTag = OS_ENUM.OS_VISTA_X64;
                        else
                            oOsInfo.eTag = OS_ENUM.OS_VISTA;
                        break;
                    default:
                        if (Environment.Is64BitOperatingSystem)
                            oOsInfo.eTag = OS_ENUM.OS_WIN10_X64;
                        else
                            oOsInfo.eTag = OS_ENUM.OS_WIN10;
                        break;
                }
            }
            return oOsInfo;
        }
        /// <summary>
        /// Builds an integer by concatenating the major and minor version digits, e.g. 6.1 gives
        /// "61" and 10.0 gives "100", and compares it with the integer values of WindowsVersion
        /// members.
        /// </summary>
        public WindowsVersion GetWindowsVersion()
        {
            WindowsVersion eOsType = WindowsVersion.ERROR;
            string tmpOverWin8_1 = System.Environment.OSVersion.Version.Major.ToString() + System.Environment.OSVersion.Version.Minor.ToString();
            int tmpOverWin8AsInt = 0;
            if (!Int32.TryParse(tmpOverWin8_1, out tmpOverWin8AsInt))
            {
                return eOsType;
            }

            int nOsPlatform = tmpOverWin8AsInt;

            switch (nOsPlatform)
            {
                case (int)WindowsVersion.WindowsVista:
                    eOsType = WindowsVersion.WindowsVista;
                    break;
                case (int)WindowsVersion.Windows7:
                    eOsType = WindowsVersion.Windows7;
                    break;
                case (int)WindowsVersion.Windows8:
                case (int)WindowsVersion.Windows81: //can't tell exactly is Win10, using regedit to check
                    try
                    {
                        Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                        string strProductName = (string)rk.GetValue("ProductName");

                        // Throws if ProductName is missing, since strProductName is then null; the
                        // catch reports Windows8 regardless of which of the two cases matched.
                        if (strProductName.StartsWith("Windows 10"))
                            eOsType = WindowsVersion.Windows10;
                        else
                            eOsType = (WindowsVersion)nOsPlatform;
                    }
                    catch
                    {
                        eOsType = WindowsVersion.Windows8;
                    }
                    break;
                case (int)WindowsVersion.Windows10:
                    eOsType = WindowsVersion.Windows10;
                    break;
                // Any combination not matching a listed member, such as an unexpected minor
                // version, gives ERROR, which GetOsInfo_CorrectVersion maps to Windows 10.
                default:
                    eOsType = WindowsVersion.ERROR;
                    break;
            }
            return eOsType;
        }

        /// <summary>
        /// Same flow as GetNewestDriverDetail, but with the firmware search category and the
        /// device's current firmware version as the baseline.
        /// </summary>
        public VelvaVan.ReturnDetialInfo GetNewestFirmwareDetail(string strDeviceDisplayName)
        {
            VelvaVan.ReturnDetialInfo oRetError = null;

            try
            {
                string strLanguage = "en-US";
                var oUserCulture = RECentral.REGISTRY.CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                if (oUserCulture != null && oUserCulture.strCulture != null)
                    strLanguage = oUserCulture.strCulture;
                else
                    strLanguage = Convert.ToString(System.Globalization.CultureInfo.CurrentCulture);

                List<VelvaVan.ReturnDetialInfo> oRetList = new List<VelvaVan.ReturnDetialInfo>();

                Match rxVenDevSubsysResult = rxVenDevSubsys.Match(strDeviceDisplayName);
                Match rxVenDevResult = rxVenDev.Match(strDeviceDisplayName);

                Match rxVidPidSubsysResult = rxVidPidSubsys.Match(strDeviceDisplayName);
                Match rxVidPidResult = rxVidPid.Match(strDeviceDisplayName);

                string strPnpId = "";
                if (rxVenDevSubsysResult.Success)
                    strPnpId = rxVenDevSubsysResult.Value;
                else if (rxVenDevResult.Success)
                    strPnpId = rxVenDevResult.Value;
                else if (rxVidPidSubsysResult.Success)
                    strPnpId = rxVidPidSubsysResult.Value;
                else if (rxVidPidResult.Success)
                    strPnpId = rxVidPidResult.Value;

                string strDeviceName = "";
                string strProductName = "";
                int nId = -1;
                GetName(strPnpId, oProductApiController, ref strDeviceName, ref strProductName, ref nId);

                VelvaVan.PostSearchFilter oFilter = new VelvaVan.PostSearchFilter();
                oFilter.p_model = strDeviceName;
                oFilter.p_id = nId + "";
                oFilter.show_beta = "2";
                oFilter.p_category_s = "20";

                var strFilteredCountryAbb = (from x in oProductApiController.strCountryList
                                             where strLanguage.ToLower().Contains(x.country_abb.ToLower())
                                             select x).FirstOrDefault();
                if (strFilteredCountryAbb != null)
                    oFilter.country = strFilteredCountryAbb.country_abb;
                else
                    oFilter.country = "us";


                string strRetMsg = "";
                oAPI_POST.GetReturnDetialInfo(oFilter, out oRetList, out strRetMsg);

                if (oRetList != null && oRetList.Count > 0)
                {
                    Version oNewestVersion = oRetList.Max(x => new Version(x.version));
                    if (oNewestVersion != null)
                    {
                        AverSystemInformation.OsInfo oOsInfo = GetOsInfo_CorrectVersion();
                        oRetError = (from x in oRetList
                                     where (x != null &&
                                        CheckOsSupport(oOsInfo.eTag, x.os) == true &&
                                        x.version == oNewestVersion.ToString())
                                     select x).FirstOrDefault();

                        // An empty firmware version skips the comparison, so the newest compatible
                        // firmware entry is returned.
                        var strCurVersion = GetFirmwareVersion(strDeviceDisplayName);
                        if (!string.IsNullOrWhiteSpace(strCurVersion))
                        {
                            Version oCurVersion = new Version(strCurVersion);
                            if (oCurVersion >= oNewestVersion)
                                oRetError = null;//no newest version
                        }
                    }
                }
            }
            catch
            { }
            return oRetError;
        }

        /// <summary>
        /// Looks up the active device by display name and reads the driver version for its PnP ID;
        /// any exception, including a missing device, yields "".
        /// </summary>
        public string GetDriverVersion(string strDisplayName)
        {
            string strVer = "";
            try
            {
                AVER_DEVICE_INFO dinfo = CControllayer.Singleton.GetActiveDeviceInfo(strDisplayName);
                strVer = VIEW.USER_CONTROL.DevInfoTabControl.GetDriverVer(dinfo.strPnpID);
            }
            catch
            { }
            return strVer;
        }

        /// <summary>
        /// Passes the display name directly with false as the second argument; any exception yields
        /// "".
        /// </summary>
        public string GetFirmwareVersion(string strDisplayName)
        {
            string strVer = "";
            try { strVer = VIEW.USER_CONTROL.DevInfoTabControl.GetFirmwareVer(strDisplayName, false); }
            catch
            { }
            return strVer;
        }

        /// <summary>
        /// Two phases: first collect PnP IDs of supported devices that are not working and report
        /// configuration error code "28", then look up a newer driver for each and add it to
        /// listUpdateInfoDriver.
        /// </summary>
        public UpdateError CheckDeviceNotInstalledDriver()
        {
            UpdateError eRetError = UpdateError.UpdateNeedless;
            List<string> listDevNotInstall = new List<string>();
            try
            {
                // Devices are gathered for two fixed ID prefixes and checked together; a failure
                // here is logged, and the second phase runs with whatever IDs were collected.
                var DevicesVenStatus = DeviceStatusHelper.CheckDeviceStatus("vid_07ca");
                DevicesVenStatus.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1461"));

                for (int i = 0; i < DevicesVenStatus.Count; i++)
                {
                    // A device qualifies by its PnP ID or, failing that, by its name.
                    if (DeviceStatusChecker.IsRECentral4SupportDevice(DevicesVenStatus[i].PnPID) ||
                        DeviceStatusChecker.IsRECentral4SupportDeivceByName(DevicesVenStatus[i].DeviceName))
                    {
                        if (DevicesVenStatus[i].IsWorking == false)
                        {
                            if (DevicesVenStatus[i].ConfigManagerErrorCode == "28")
                            {
                                listDevNotInstall.Add(DevicesVenStatus[i].PnPID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }

            try
            {
                string strLanguage = "en-US";
                var oUserCulture = RECentral.REGISTRY.CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                if (oUserCulture != null && oUserCulture.strCulture != null)
                    strLanguage = oUserCulture.strCulture;
                else
                    strLanguage = Convert.ToString(System.Globalization.CultureInfo.CurrentCulture);

                foreach (var strPnpid in listDevNotInstall)
                {
                    // The raw PnP ID is passed as the display name; GetNewestDriverDetail extracts
                    // the ven/dev or vid/pid fragment from it with the same regexes.
                    VelvaVan.ReturnDetialInfo oDrvRet = GetNewestDriverDetail(strPnpid);
                    if (null != oDrvRet)
                    {
                        AVerUpdateInfoEx InfoEx = new AVerUpdateInfoEx();
                        InfoEx.InfoName = oDrvRet.p_model;
                        InfoEx.ReleaseDate = oDrvRet.show_date;
                        InfoEx.NewVersion = oDrvRet.version;
                        InfoEx.ReleaseNote = oDrvRet.description;
                        // Only a culture of exactly "zh-cn" (any case) gets the ftp link; every
                        // other culture, including other Chinese variants, gets the global link.
                        InfoEx.DownloadLink = strLanguage.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase) ?
                            oDrvRet.download_ftp : oDrvRet.download_global;
                        InfoEx.IsNotify = true;
                        InfoEx.IsBeta = false;
                        InfoEx.InfoType = UpdateType.DR_CHECK;
                        InfoEx.UpdateLink = "https://www.vendor.example";
                        m_listUpdateInfoDriverNotInstall.Add(InfoEx);
                    }
                }
                // Reads the shared list rather than counting this call's additions, so entries
                // left from an earlier call also produce UpdateNotification.
                if (listUpdateInfoDriver.Count > 0)
                    eRetError = UpdateError.UpdateNotification;
                else
                    eRetError = UpdateError.UpdateNeedless;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }

            return eRetError;
        }

        /// <summary>
        /// True only when the OS reported by the Ga4 controller is neither Windows10 nor
        /// WindowsInsider and the thread culture name contains "ja-JP"; the registry culture
        /// setting is not consulted.
        /// </summary>
        public bool IsWindowsNot10AndOSisJP()
        {
            var eOs = CControllayer.Singleton.Ga4Controller.GetWindowsVersion();
            switch (eOs)
            {
                case WindowsVersion.Windows10:
                case WindowsVersion.WindowsInsider:
                    break;

                default:
                    {
                        string strLanguage = Convert.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        if (!string.IsNullOrEmpty(strLanguage) && strLanguage.Contains("ja-JP"))
                            return true;
                    }
                    break;
            }
            return false;
        }
        /// <summary>
        /// Decides whether an API entry's comma-separated OS id list covers the current OS: the ids
        /// are looked up in the controller's OS list, and any resulting OS name must contain both
        /// the Windows version text and the bitness text.
        /// </summary>
        public bool CheckOsSupport(OS_ENUM eCurrentOs, string strSupportId)
        {
            bool bIsSupport = false;

            try
            {
                System.Collections.Generic.List<string> tmp_SupportList_Id = strSupportId.Split(',').ToList();
                string strCurrentWindowsVersion = "";
                string strCurrentBits = "x64";
                // Only the three Windows 10, 8 and 7 pairs map to a version text; any other tag,
                // such as Vista or OS_NA, leaves it empty and the method returns false.
                switch (eCurrentOs)
                {
                    case OS_ENUM.OS_WIN7: { strCurrentWindowsVersion = "Win7"; if (eCurrentOs == OS_ENUM.OS_WIN7) strCurrentBits = "x86"; break; }
                    case OS_ENUM.OS_WIN7_X64: { strCurrentWindowsVersion = "Win7"; break; }
                    case OS_ENUM.OS_WIN8: { strCurrentWindowsVersion = "Win8.1"; if (eCurrentOs == OS_ENUM.OS_WIN8) strCurrentBits = "x86"; break; }
                    case OS_ENUM.OS_WIN8_X64: { strCurrentWindowsVersion = "Win8.1"; break; }
                    case OS_ENUM.OS_WIN10: { strCurrentWindowsVersion = "Win10"; if (eCurrentOs == OS_ENUM.OS_WIN10) strCurrentBits = "x86";  break; }
                    case OS_ENUM.OS_WIN10_X64: {  strCurrentWindowsVersion = "Win10"; break; }
                }
                // Keeps OS list entries whose id exactly equals one of the split tokens; tokens
                // are not trimmed, so "3, 5" yields " 5", which matches no id.
                var strSupportTypeFilter =
                  from x in oProductApiController.strOsList
                  join y in tmp_SupportList_Id on x.id equals y
                  select new
                  {
                      id = x.id,
                      os = x.os
                  };

                var listFilter = strSupportTypeFilter.ToList();

                // Example: for OS_WIN10_X64 and an entry whose OS name is "Win10 x64", both
                // "win10" and "x64" occur, so it is supported; "Win10 x86" is not.
                bIsSupport =
                    (
                    !string.IsNullOrWhiteSpace(strCurrentWindowsVersion) &&
                    listFilter != null && listFilter.Count > 0 &&
                       listFilter.Exists(x => x.os.ToLower().Contains(strCurrentWindowsVersion.ToLower()) && x.os.ToLower().Contains(strCurrentBits.ToLower()))
                    );
            }
            catch (Exception ex)
            {
                var strMsg = ex.Message;
            }

            return bIsSupport;
        }
    }
}
