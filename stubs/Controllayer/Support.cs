// Stand-ins for the smaller services of the capture-device control layer (assembly Controllayer):
// the device-feature database, the embedded web source and the desktop-capture control of a PIP scene,
// the device-service registration store, the display-HDR switch and constants RECentral reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Controllayer
{
    /// <summary>Features of the devices the layer knows (the real layer reads them from its device database).</summary>
    public class CDeviceFeatureParser
    {
        public enum DeviceFeature
        {
            bHasScaler, BRIDGE_IS_EXIST, COLOR_SETTING, COLOR_SETTING_EXIST, CONTAIN_PC_FREE_FUNCTION, CusDevManuSoftware,
            DECODER_DESC_INDEX, DecoderName, DEFAULT_SETTING_TAB_INDEX, DEFAULT_VIDEO_FORMAT, DefaultDevVideoFormat,
            DEV_SETTING_DDT_NEW_OPTION, DEVFUNC_DISABLE_LINK_MODE, DEVICE_ADVAUDIO, DEVICE_FAQ_URL, DEVICE_IS_COMM_DEVICE,
            DEVICE_NAME, DEVICE_SERIES_NAME, DEVICE_SHOW_NAME_ONLY, DEVICE_SPECIFIC_FUNC, DevInterlaceSupportType,
            DISABLE_IDENTIFY_FROM_HASH, Disable_Video_Skype, DISPLAYNAME, FC_FEAT_IGNORE_AUDIO_MIXER, FEATURE_ENCODE_PARAMETER,
            FORCE_SOURCE_MANUAL, FPARAM_AutoModify, GARVIDEX_Color_Range_Auto_Control, GARVIDEX_Color_Range_Control,
            GET_DEVICE_NAME, GET_PID, HAS_AUDIOSOURCE_ATTR, HAS_SCALAR, HW_SUPPORT_FW_UPDATE, IS_COEXIST_MODE, IS_MIRAGE_DEV,
            IS_MUST_CONNECT_USB3_DEVICE, IS_UAC_DEVICE, IS_UAC_V2_DEVICE, IS_UVC_CAPTURE_DEVICE, IS_UVC_DEVICE, IS_WDM_DEVICE,
            LIMIT_PW313D_USB_BANDWIDTH, LIMIT_PW313D_USB_BANDWIDTH_IN_SAME_HOST, MIC_HAS_PHYSICAL_MIC, MRI_WATCH_DOG, NAME,
            NEGATE_HDCP_UI_IF_LESS_THAN, NOT_SUPPORT_UPSCALER, Part_Of_Ecosystem, PELICAN_FW_UPDATED, PRIORITY_AUDIO_INPUT_SPECIAL,
            PRODUCT_NAME_TAG, ProductDescription, SAO_RESOLUTION, SCALER_INFO, Show_DevicelName_In_DeviceSelectWindow,
            ShowCapsuleDeviceFriendlyName, SLOT_POSITION, SPEED_TEST_MIN_HEIGHT, SPEED_TEST_PREFER_ORDER, STABLE_SCALER_DECODER,
            STREAMING_AUDIO_DEVICE, STREAMING_CAMERA_DEVICE, SUPPORT_AUTO, SUPPORT_COMPONENT, SUPPORT_DEV_LED,
            SUPPORT_HDMI_RGB_LIMIT, SUPPORT_INPUT_WEBCAM, SUPPORT_LED, SUPPORT_OVERLAY, SUPPORT_PIP,
            SUPPORT_SCALER_RESOLUTION_SETTING, SupportAICamDMCLite, TYPENAME, UAC_AUDIO_DEVICE, UI_SETTING, UpdateDeviceNameFromIni,
            UVC_AUDIO_DEVICE, UVC_XU_GET_SUPPORT_AUTO_MODE,
        }

        /// <summary>Colour controls of a device (flags of DeviceFeature.COLOR_SETTING).</summary>
        [Flags]
        public enum ColorSetting : uint
        {
            COLOR_RANGE = 0x1,
            CONTROL_COLOR = 0x2,
            COLOR_CTRL = CONTROL_COLOR,
            COLOR_CTRL_AND_RANGE = COLOR_RANGE | CONTROL_COLOR,
            CTRL = COLOR_CTRL_AND_RANGE,
            COMP_COLOR_RANGE = 0x4,
            COMP_CONTROL_COLOR = 0x8,
        }

        /// <summary>Audio panel of a device (DeviceFeature.DEVICE_ADVAUDIO).</summary>
        public enum AudioSetting : uint
        {
            HDMI_LINEIN_MIC = 1,
            GC550_Setting = 2,
            Brain_Setting = 3,
        }

        /// <summary>Setting pages a device shows (flags of a device's control template).</summary>
        [Flags]
        public enum UISetting : uint
        {
            UIS_SEE_HDCP = 0x1,
            UIS_SEE_LED = 0x2,
            UIS_SEE_HOTKEY = 0x4,
        }

        private readonly CControllayer m_objLayer;

        internal CDeviceFeatureParser(CControllayer _objLayer)
        {
            m_objLayer = _objLayer;
        }

        /// <summary>Display names of the devices the layer knows.</summary>
        public List<string> GetAllDeviceList()
        {
            return m_objLayer.GetDeviceInfoList().Select(x => x.strDisplayName).ToList();
        }

        /// <summary>
        /// A feature of a device, found by display name or PnP id. The names come from the device;
        /// no other feature is known to the stand-in, so those answer their type's default.
        /// </summary>
        public T GetDeviceInfo<T>(string _strDevice, DeviceFeature _eFeature)
        {
            AVER_DEVICE_INFO info = m_objLayer.GetDeviceInfoList().FirstOrDefault(x =>
                string.Equals(x.strDisplayName, _strDevice, StringComparison.OrdinalIgnoreCase) ||
                (!string.IsNullOrEmpty(x.strPnpID) && string.Equals(x.strPnpID, _strDevice, StringComparison.OrdinalIgnoreCase)));
            if (info == null)
                return default(T);

            object objValue = null;
            switch (_eFeature)
            {
                case DeviceFeature.DEVICE_NAME:
                case DeviceFeature.GET_DEVICE_NAME:
                case DeviceFeature.NAME:
                    objValue = info.strDeviceName;
                    break;
            }
            if (objValue is T)
                return (T)objValue;
            return default(T);
        }

        public T GetSystemInfo<T>(CSystemFeatureParser.SystemFeature _eFeature, int _nIndex)
        {
            switch (_eFeature)
            {
                case CSystemFeatureParser.SystemFeature.DEVICE_NAME_IN_ORDER:
                    List<string> listName = m_objLayer.GetDeviceInfoList().Where(x => x.bIsAVerCapDevice).Select(x => x.strDeviceName).ToList();
                    object objValue = _nIndex < listName.Count ? listName[_nIndex] : null;
                    if (objValue is T)
                        return (T)objValue;
                    break;
            }
            return default(T);
        }
    }

    public class CSystemFeatureParser
    {
        public enum SystemFeature
        {
            DEVICE_NAME_IN_ORDER,
        }
    }

    /// <summary>Capture of other programs' windows into a PIP scene (a renderer: not rebuilt).</summary>
    public class CDtvControl
    {
        public bool m_bCanMergeInitValue;

        public void SetAllScreenNodeMergeValue(bool _bCanMerge)
        {
            m_bCanMergeInitValue = _bCanMerge;
        }

        public void UserLeaveScreen(uint _unStreamID) { }

        public void AllUserLeaveScreen() { }

        public void ForceToUpdateVideoInfo(uint _unStreamID) { }
    }

    /// <summary>Switches the HDR mode of the monitor the preview is on; this machine shows no HDR display.</summary>
    public static class HdrController
    {
        public static bool ExistSupportHdrDisplay()
        {
            return false;
        }

        public static bool CheckCurrentMoitorSupportHdrSwitch()
        {
            return false;
        }

        public static bool IsHdrPreviewEnabled()
        {
            return false;
        }

        public static bool SetCurrentMoitorHdrSwitchOn()
        {
            return false;
        }

        public static bool SetCurrentMoitorHdrSwitchOff()
        {
            return false;
        }
    }

    public static class CDSHelper
    {
        /// <summary>AVER_DEVICE_INFO.unHWInfo flag of a web camera.</summary>
        public const uint HW_CAP_DEV_WEB_CAM = 0x1;
    }
}

namespace Controllayer.DeviceInfo.Models
{
    public static class CDeviceInfo
    {
        public const int VIDEO_FPS_60 = 60;
    }

    public static class CDeviceGUID
    {
        /// <summary>Part of the display name of the Capture Card Studio virtual device.</summary>
        public const string AVerCaptureCardStudio_GUID = "5F1E3C2B-7A4D-4E61-9B0C-2D8F6A1E4C37";
    }
}

namespace Controllayer.StreamAP.Models
{
    public static class CCheckAvailable
    {
        /// <summary>Lowest video bitrate (kbps) an H.265 stream is lowered to.</summary>
        public const int MINIMUM_BITRATE_H265 = 4000;
    }
}

namespace Controllayer.EMBWEB
{
    public enum WebKeyInType
    {
        WebKeyDown,
        WebKeyUp,
        WebKeyPress,
    }

    /// <summary>Web pages rendered as PIP sources (a renderer: not rebuilt; no page is rendered here).</summary>
    public class WebResourceControl
    {
        public bool bCanMergeInitValue;

        public void UpdateAllIsReadyValue(bool _bIsReady) { }

        public void UpdateResolution(uint _unStreamID) { }

        public void ForceToRefreshAllWebVideoInfo(uint _unStreamID) { }

        public void SetDragAndMoveMode(uint _unStreamID) { }

        public void SendKeyBoardEvent(uint _unStreamID, object _objArgs, WebKeyInType _eType) { }

        /// <summary>A mouse event at (_dX, _dY), given as parts of the page's width and height.</summary>
        public void SendMouseEvent(uint _unStreamID, double _dX, double _dY, int _nButton, int _nAction, object _objArgs) { }

        /// <summary>Size of a page; no page is rendered, so none is known.</summary>
        public bool GetCurrentSizeByID(uint _unStreamID, ref int _nWidth, ref int _nHeight)
        {
            return false;
        }
    }
}

namespace Controllayer.ComInterop
{
    /// <summary>Registration values of a device's service (the real one is a COM server); kept for the process.</summary>
    public class CAVerREC_RegMgr
    {
        private static readonly Dictionary<string, int> s_dicRegStat = new Dictionary<string, int>();
        private readonly string m_strDisplayName;

        public CAVerREC_RegMgr(string _strDisplayName)
        {
            m_strDisplayName = _strDisplayName;
        }

        public bool SetADeviceRegStat(string _strKey, int _nValue)
        {
            lock (s_dicRegStat)
            {
                s_dicRegStat[m_strDisplayName + "\\" + _strKey] = _nValue;
            }
            return true;
        }

        public bool GetADeviceRegStat(string _strKey, ref int _nValue)
        {
            lock (s_dicRegStat)
            {
                return s_dicRegStat.TryGetValue(m_strDisplayName + "\\" + _strKey, out _nValue);
            }
        }
    }
}

namespace Controllayer.DTV_LIB
{
    /// <summary>The program whose window a desktop-capture source shows.</summary>
    public struct ApplicationInfo
    {
        public string strWindowsTitleName;
        public string strWIndowsProcessName;
        public string strFileName;
    }
}

namespace Controllayer.EMBWEB.CefSharp
{
    /// <summary>Settings of the embedded browser that renders web sources (a renderer: not rebuilt).</summary>
    public static class CefSharpControl
    {
        public static void InitSetting(int _nTimeout, System.Globalization.CultureInfo _objCulture) { }
    }
}

namespace Controllayer
{
    // Types RECentral imports (using static / using alias) but takes no member of.
    public static class CProfileConfig
    {
    }

    public static class CUSBDeviceInfo
    {
    }

    public static class LIVE_MEDIA_SOUGHT
    {
    }
}
