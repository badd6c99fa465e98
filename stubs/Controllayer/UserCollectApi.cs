// Stand-in for the user-data collection of the capture-device control layer (assembly Controllayer):
// the usage-analytics sender (Google Analytics 4) and the user-feedback report sender. Both report to
// the maker's servers, which can't be had here: the sender is not in use (Ga4Sender.bIsAccesstoUse is
// false) and sends nothing, and a feedback report is refused (SendInBackground answers false).
using System;
using AverSystemInformation;

namespace Controllayer.USER_COLLECT_API
{
    public enum GA_FUNCTION_ACTION
    {
        GA_FUNCTION_ACTION_FUNCTION,
        GA_FUNCTION_ACTION_SET,
        GA_FUNCTION_ACTION_UI_SCENE_hotkey_enable,
        GA_FUNCTION_ACTION_UTILIZATION,
        GA_ACTION_USR_LIB,
        GA_CATEGORY_SOUND,
        GA_CATEGORY_WORK,
        GA_LEARNING,
        GA_USER_SUGGESTION,
        GFA_SOFTWARE_INFOMATION_CLICK_FIRMWARE_UPDATE_BTN,
        GFA_SOFTWARE_INFOMATION_CLICK_SPEED_TEST_BTN,
        FULLSCREEN_ON,
        MULTI_STREAM,
        RECORD,
        SETTING,
        STORAGE,
    }

    public enum GA_FUNCTION_DETIAL
    {
        GA_FUNCTION_DETIAL_NULL,
        GA_FUNCTION_DETIAL_SETTING_ON,
        GA_FUNCTIONOP_SCENE_AWAY,
        GA_FUNCTIONOP_SCENE_BASIC,
        GA_FUNCTIONOP_SCENE_BASIC_AUTO,
        GA_FUNCTIONOP_SCENE_CHAT,
        GA_FUNCTIONOP_SCENE_PIP,
        GA_FUNCTIONOP_SCENE_RECORD,
        GA_FUNCTIONOP_SCENE_STREAM,
        GA_FUNCTIONOP_SCENE_STREAM_AUTO,
        GA_FUNCTIONOP_SCENE_STREAM_WORD,
        GA_FUNC_HIDE_PIP,
        GA_FUNC_OPEN_SOUND_MIXER,
        GA_FUNC_SHOW_PIP,
        GA_USR_LIB_DELETE_FILE,
        GA_USR_LIB_EDIT_GAME,
        GA_USR_LIB_SHARE_OPTIONC,
        ADD_VIDEO_PRESETS,
        DEL_VIDEO_PRESETS,
        EDIT_VIDEO_PRESETS,
        EXPORT_PROFILE,
        IMPORT_PROFILE,
        FULLSCREEN_ON,
        RECORD_BACKUP_VIDEO_DELETE,
        RECORD_BACKUP_VIDEO_EDIT,
        RECORD_BACKUP_VIDEO_SETTING,
        STORAGE_TAG_EDIT,
        STR_DEFALUT,
        STR_FIRMWARE_UPDATE,
    }

    /// <summary>Quality reported with a record; RECentral casts its quality index (0..2) to it.</summary>
    public enum GA_GARVIDEX_DEVICE_QUALITY
    {
        NONE = -1,
        SELFADD = 3,
    }

    /// <summary>Sender of usage analytics.</summary>
    public class Ga4Sender
    {
        /// <summary>Whether analytics may be sent; there is no analytics service here.</summary>
        public static bool bIsAccesstoUse = false;

        public DeviceState eDeviceState;

        // Setting up and sending report to the analytics service; with no service they do nothing.
        public void GoogleAnalyzeHeaderInit(string _strClientID, string _strAppVersion, string _strCulture, string _strCountry, bool _bAgree) { }

        /// <summary>The running Windows: its major and minor version joined (6.1 -> 61, 10.0 -> 100).</summary>
        public WindowsVersion GetWindowsVersion()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return WindowsVersion.ERROR;
            Version osVersion = Environment.OSVersion.Version;
            int nVersion = osVersion.Major * 10 + osVersion.Minor;
            return Enum.IsDefined(typeof(WindowsVersion), nVersion) ? (WindowsVersion)nVersion : WindowsVersion.ERROR;
        }

        public void SendGaUserInfoEvent(string _strCulture) { }

        public void SendGaFunction(GA_FUNCTION_ACTION _eAction, GA_FUNCTION_DETIAL _eDetail, int _nValue1 = -1, int _nValue2 = -1,
            string _strValue1 = "", string _strValue2 = "", int _nMode = -1, bool _bForce = false) { }

        public void SendRecordInfo(int _nMode, bool _bIsPIP, ref RECORD_PARAM _param) { }

        public void SendRecordProfileQuality(int _nMode, bool _bIsPIP, GA_GARVIDEX_DEVICE_QUALITY _eQuality, ref RECORD_PARAM _param) { }

        public void SendStreamPlatformInfo(int _nMode, bool _bIsPIP, bool _bEndingTail, ref STREAM_PARAM _param) { }

        public void SendLiveEditInfo(int _nMode, ref PREVIEW_PARAM _param) { }

        public void SendLiveEditProfileQuality(int _nMode, GA_GARVIDEX_DEVICE_QUALITY _eQuality, ref PREVIEW_PARAM _param) { }

        public void SendTimeLength(int _nMode, bool _bIsPIP, TimeSpan _tsLength) { }
    }

    /// <summary>Sender of the user's feedback reports.</summary>
    public class AVerUserApi
    {
        public enum ReportType
        {
            TYPE_REPORT,
            TYPE_SUGGEST,
        }

        public class UserInfo
        {
            public ReportType eType;
            public string strDescription = string.Empty;
            public string strProductName = string.Empty;
            public string strDeviceName = string.Empty;
            public string strEmail = string.Empty;
            public string strReporter = string.Empty;
            public bool bCanSendSystemInfo;
        }

        public void Init() { }

        public void SetUserInfo(UserInfo _userInfo, string _strPcieInfo, string _strUsbInfo) { }

        /// <summary>Sends the report; the report server can't be had here, so it is refused.</summary>
        public bool SendInBackground()
        {
            return false;
        }
    }
}

namespace Controllayer.USER_COLLECT_API.GALibrary
{
    /// <summary>Header fields of the analytics hits (none is sent here).</summary>
    public static class GAHeader
    {
        public static void SetcDocumentPath(string _strPath) { }

        public static void SetcScreenName(string _strName) { }

        public static void SetResolution(string _strResolution) { }

        public static void SetCustomDimensions(string[] _arrDimensions) { }
    }
}
