// Stand-in for the parameter classes of the capture-device control layer (assembly Controllayer):
// what RECentral hands CControllayer with a command and what the layer fills in or raises.
using System;
using System.Collections.Generic;
using InfoTracker;
using Controllayer.REGISTRY.STRUCTURE;

namespace Controllayer
{
    /// <summary>A capture device the layer knows.</summary>
    public class AVER_DEVICE_INFO
    {
        public string strDisplayName = string.Empty;
        public string strDeviceName = string.Empty;
        public string strDriverName = string.Empty;
        public string strPnpID = string.Empty;
        public uint unHWInfo;
        public bool bIsAVerCapDevice;
        public bool bIsAudioCapDevice;
        public bool bIsInListWebcam;
        public bool bIsScreenCapture;
        public bool bNotSupportSingle;
    }

    /// <summary>Arguments of the events CGraphEventManager raises.</summary>
    public class CtrlArgs : EventArgs
    {
        public object CtrlCode;

        public CtrlArgs(object _objCtrlCode)
        {
            CtrlCode = _objCtrlCode;
        }
    }

    /// <summary>A device's state change (CTRL_EVENT_GRAPH_READY).</summary>
    public class STATE_PARAM
    {
        public string strDisplayName = string.Empty;
        public DeviceState ePreState;
        public DeviceState eNowState;
    }

    public class TIMESHIFT_EVENT_INFO
    {
        public string strDisplayName = string.Empty;
        public bool bIsTimeShiftMode;
        public long lDuration;
        public long lCurrentPos;
    }

    public class SBE_NOTIFY_EVENT_INFO
    {
        public string strDisplayName = string.Empty;
        public int nEvent;
        public bool bIsMP4;
    }

    /// <summary>A process whose window the screen capture takes.</summary>
    public class DTVCAP_PRCSINFO
    {
        public string strProcessName;
        public uint unProcessId;
        public uint unProcessType;
        public int nWindowHandle;
    }

    /// <summary>The windows a graph's video renderer draws into.</summary>
    public class EVR_PARAM
    {
        public string strDisplayName = string.Empty;
        public IntPtr pVideoWnd;
        public IntPtr pSrcVideoWnd;
        public bool bKeepAspectRatio;
    }

    public class PREVIEW_PARAM
    {
        public string strDisplayName = string.Empty;
        public string strPath = string.Empty;
        public CREG_USER_PROFILE objUserProfile;
        public EVR_PARAM objEvrParam = new EVR_PARAM();
        public DTVCAP_PRCSINFO objPrcInfo;
        public RECT objScreenCapRect;
        public bool bIsStreamPreviewMode;
        public bool bIsVideoOnly;
        public bool bIsScreenCapture;
        public bool bIsPIPCapture;
        public bool bIsPIPMode;
        public bool IsKeepAspectRatio;
        public bool bDesktopAudio;
        public bool bForceRebuild;
        public bool bHasScaler;
        public bool bAutoModify;
        public bool bIsHdrOn;
        public bool bIsHdrPreview;
        public bool bIsCreateInstantHighLight;
        public int nStreamProfileCount;
    }

    public class LIVE_EDIT_PARAM
    {
        public int nCommandMode;
        public long lStartTime;
        public long lStopTime;
        public List<KeyValuePair<TimeSpan, TimeSpan>> listExport = new List<KeyValuePair<TimeSpan, TimeSpan>>();
        public IntPtr pCallBackWnd;
    }

    public class RECORD_PARAM
    {
        public string strDisplayName = string.Empty;
        public string strPath = string.Empty;
        public string strFileName = string.Empty;
        public string strTagName = string.Empty;
        public string strMicName = string.Empty;
        public CREG_USER_PROFILE objUserProfile;
        public LIVE_EDIT_PARAM objLiveEditParam = new LIVE_EDIT_PARAM();
        public DTVCAP_PRCSINFO objPrcInfo;
        public RECT objScreenCapRect;
        public bool bIsScreenCapture;
        public bool bIsPIPCapture;
        public bool IsKeepAspectRatio;
        public bool bDesktopAudio;
        public bool bIsRecordMP3;
        public bool bNeedAudioResampler;
        public bool bIsHdrOn;
    }

    public class STREAM_PARAM
    {
        public string strDisplayName = string.Empty;
        public string strPath = string.Empty;
        public string strFileName = string.Empty;
        public string strTagName = string.Empty;
        public string strMicName = string.Empty;
        public string strStreamKey = string.Empty;
        public string strStreamURL = string.Empty;
        public CREG_USER_PROFILE objUserProfile;
        public CREG_USER_PROFILE objBackupProfile;
        public List<CREG_USER_PROFILE> objMultiStreamProfileList = new List<CREG_USER_PROFILE>();
        public DTVCAP_PRCSINFO objPrcInfo;
        public RECT objScreenCapRect;
        public bool bIsMultiStream;
        public bool bIsDump;
        public bool bIsTestMode;
        public bool bIsScreenCapture;
        public bool bIsPIPCapture;
        public bool IsKeepAspectRatio;
        public bool bDesktopAudio;
        public bool bIsRecordMP3;
        public bool bNeedAudioResampler;
        public bool bIsHdrOn;
    }

    /// <summary>A device's LED state (COMMAND_SET_LED_INFO): loading while the device is set up, else its normal state.</summary>
    public class LED_STATUS_PARAM
    {
        public string strDisplayName = string.Empty;
        public bool bLoading;
    }

    public class SNAPSHOT_PARAM
    {
        public string strFileName = string.Empty;
        public string strTagName = string.Empty;
    }

    /// <summary>A resolution and the frame rates a device supports at it.</summary>
    public class sResolutionFps
    {
        public string strResolution = string.Empty;
        public string strResolution_Oppsite = string.Empty;
        public uint unWidth;
        public uint unHeight;
        public uint nResolutionSize;
        public List<int> nFpsList = new List<int>();
    }

    /// <summary>What a device supports (GET_SUPPORT_PARAM and the GetXxxSupport calls).</summary>
    public class SUPPORT_PARAM
    {
        public string strDisplayName = string.Empty;
        public bool bIsFullRangeFrameRate;
        public List<sResolutionFps> ResolutionFpsSupportList = new List<sResolutionFps>();
        public List<sResolutionFps> ProfileResolutionFpsSupportList = new List<sResolutionFps>();
        public Dictionary<string, int> dicFormatSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicVideoBitRateSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioBitRateSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioChannelSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioFormatSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioInputSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicVideoInputSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicGOPSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicH264LevelSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicH264Quality = new Dictionary<string, int>();
        public Dictionary<string, int> dicNvidiaQuality = new Dictionary<string, int>();
        public Dictionary<string, int> dicCodecSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicBitDepthSupport = new Dictionary<string, int>();
        public Dictionary<string, uint> dicHwEncodeSupport = new Dictionary<string, uint>();
    }

    /// <summary>What a device supports for a streaming service.</summary>
    public class STREAM_SUPPORT_PARAM
    {
        public string strDisplayName = string.Empty;
        public STREAM_SERVICE eServiceName;
        public STREAM_QUALITY eReqLv;
        public List<sResolutionFps> ResolutionFpsSupportList = new List<sResolutionFps>();
        public Dictionary<string, int> dicVideoBitRateSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioBitRateSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioChannelSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioFormatSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicGOPSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicH264Support = new Dictionary<string, int>();
        public Dictionary<string, int> dicH264LvSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicH264Quality = new Dictionary<string, int>();
        public Dictionary<string, int> dicNvidiaQuality = new Dictionary<string, int>();
        public Dictionary<string, uint> dicHwEncodeSupport = new Dictionary<string, uint>();
        public Dictionary<string, int> dicHwEncodeCodecSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicHwEncodeBitDepthSupport = new Dictionary<string, int>();

        public STREAM_SUPPORT_PARAM ShallowCopy()
        {
            return (STREAM_SUPPORT_PARAM)MemberwiseClone();
        }
    }

    /// <summary>The recommended record profiles of a device.</summary>
    public class QUALITY_PARAM
    {
        public string strDisplayName = string.Empty;
        public bool bIsScreenCapture;
        public CREG_USER_PROFILE objHighQuality;
        public CREG_USER_PROFILE objMidQuality;
        public CREG_USER_PROFILE objLowQuality;
    }

    /// <summary>The recommended stream profile of a device for a service.</summary>
    public class STREAM_QUALITY_PARAM
    {
        public string strDisplayName = string.Empty;
        public STREAM_SERVICE eServiceName;
        public STREAM_QUALITY eReqLv;
        public bool bIsScreenCapture;
        public CREG_USER_PROFILE objRetQuality;
    }

    /// <summary>A YouTube sign-in and the broadcast, stream and video it sets up.</summary>
    public class YOUTUBE_PARAM
    {
        public string strAccessToken = string.Empty;
        public string strRefreshToken = string.Empty;
        public string strUserEmail = string.Empty;
        public string strUserCulture = string.Empty;
        public YOUTUBE_BROADCAST_INFO objBroadcastInfo = new YOUTUBE_BROADCAST_INFO();
        public YOUTUBE_STREAM_INFO objStreamInfo = new YOUTUBE_STREAM_INFO();
        public YOUTUBE_VIDEO_INFO objVideoInfo = new YOUTUBE_VIDEO_INFO();
    }

    // The broadcast, stream and video YouTube would create; without the service the layer creates none,
    // so only what is set is read back.
    public class YOUTUBE_BROADCAST_INFO
    {
        private string m_strPrivacy = string.Empty;

        public string GetBroadcastId() { return string.Empty; }
        public string GetStreamId() { return string.Empty; }
        public string GetPrivacy() { return m_strPrivacy; }
        public void SetPrivacy(string _strPrivacy) { m_strPrivacy = _strPrivacy; }
        public void SetTitle(string _strTitle) { }
        public void SetDescription(string _strDescription) { }
        public void SetEnableDvr(int? _nEnable) { }
        public void SetEnableEmbed(int? _nEnable) { }
        public void SetEnableLowLatency(int? _nEnable) { }
        public void SetRecordFromStart(int? _nEnable) { }
        public void SetUpdateTitleDes(int _nUpdate) { }
    }

    public class YOUTUBE_STREAM_INFO
    {
        public void SetType(string _strType) { }
        public void SetResolution(string _strResolution) { }
        public void SetFrameRate(string _strFrameRate) { }
        public string GetStream() { return string.Empty; }
        public string GetUrl() { return string.Empty; }
    }

    public class YOUTUBE_VIDEO_INFO
    {
        public void SetTitle(string _strTitle) { }
        public void SetCategoryId(string _strCategoryId) { }
        public void SetTag(string _strTag) { }
    }

    public class FACEBOOK_PARAM
    {
        public string strTitle = string.Empty;
        public string strDescription = string.Empty;
        public string strStreamId = string.Empty;
        public int nPrivacy;
        public int nTargetType;
        public int nLevelUp;
    }

    /// <summary>A streaming service's sign-in and the streams it offers.</summary>
    public class STREAM_OAUTH_PARAM
    {
        public STREAM_SERVICE eServiceName;
        public string strUserName = string.Empty;
        public string strUserPassword = string.Empty;
        public string strAccessToken = string.Empty;
        public string strRefreshToken = string.Empty;
        public string strTitle = string.Empty;
        public string strFilePath = string.Empty;
        public bool bIsNewVersionStream;
        public YOUTUBE_PARAM objYoutubeParam;
        public FACEBOOK_PARAM objFacebookParam;
        public List<StreamPlug.STREAM_LIB_STREAM_INFO> listUstreamInfo = new List<StreamPlug.STREAM_LIB_STREAM_INFO>();
    }

    public class VIDEO_INFO
    {
        public int lWidth;
        public int lHeight;
        public int lFrameRate;
        public int lSignalStatus;
        public bool bProgressive;
        public bool bHdr;
        public bool bVrr;
    }

    public class AUDIO_INFO
    {
        public int nChannels;
        public bool bIsDolbyAudio;
    }

    public class INPUTE_INFO
    {
        public VIDEO_INFO videoInfo;
        public AUDIO_INFO audioInfo;
    }

    public class AV_AUDIO_VOLUME_RANGE
    {
        public string strDisplayName = string.Empty;
        public int lMin;
        public int lMax;
    }

    /// <summary>Range and value of one colour control.</summary>
    public struct COLOR_CTRL
    {
        public int lMin;
        public int lMax;
        public int lDefault;
        public int lValue;
    }

    public enum VideoColorCtrl
    {
        VideoColorCtrl_Brightness,
        VideoColorCtrl_Contrast_Control,
        VideoColorCtrl_Hue,
        VideoColorCtrl_Satuation,
        VideoColorCtrl_Sharpness,
    }

    public class COLOR_CTRL_PARAM
    {
        public string strDisplayName = string.Empty;
        public VideoColorCtrl eVideoColorCtrl;
        public COLOR_CTRL objColorCtrl;
    }

    public class PIP_SLAVE_INFO : ICloneable
    {
        public string strDisplayName = string.Empty;
        public uint unStreamID;
        public RECT rcRect;
        public uint unTransparency;
        public bool bEnableMix;
        public bool bIsImage;
        public bool bEnableFaceBeauty;
        public uint unSmoothLevel;
        public uint unWhitenLevel;
        public TEXT_MARQUEE_INFO stTextMarqueeInfo;
        public VIDEO_MIRROR_STATUS stVideoMirrorStatus;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public struct TEXT_MARQUEE_INFO
    {
        public string bstrMarquee;
        public int lphFont;
        public RECT rcDisplayRect;
        public uint dwXPos;
        public uint dwYPos;
        public uint dwDirection;
        public uint dwMoveDirection;
        public uint dwHorizontalAlign;
        public uint dwVerticalAlign;
        public uint dwSpeedByPixels;
        public uint dwDuration;
        public uint dwEdgeWeight;
        public uint dwFontTransparency;
    }

    public struct VIDEO_MIRROR_STATUS
    {
        public uint unMirrorStatus;
        public int nClipLeft;
        public int nClipTop;
        public int nClipRight;
        public int nClipBottom;
    }
}

namespace Controllayer
{
    public static class StreamPlug
    {
        /// <summary>A stream (channel, URL and key) a streaming service offers.</summary>
        public class STREAM_LIB_STREAM_INFO
        {
            public string strChannelID = string.Empty;
            public string strChannelName = string.Empty;
            public string strUrl = string.Empty;
            public string strLiveUrl = string.Empty;
            public string strStreamKey = string.Empty;
        }
    }
}
