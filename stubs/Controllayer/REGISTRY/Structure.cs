// Stand-in for the registry structures of the capture-device control layer (assembly Controllayer):
// the profile and device records that RECentral's registry classes read, store and hand to the layer.
using System;
using System.Collections.Generic;
using Controllayer.REGISTRY.CONSTANCES;

namespace Controllayer.REGISTRY.STRUCTURE
{
    /// <summary>A record or stream profile.</summary>
    public class CREG_USER_PROFILE : ICloneable
    {
        public string strProfileName = string.Empty;
        public string strResolution = "1920x1080";
        public int nResolutionMode;
        public int nFPS = 30;
        public int nVideoBitrate = 8000;
        public int nVideoGOP = 60;
        public int nAudioBitrate = 192;
        public int nAudioChannel = 2;
        public int nAudioFormat;
        public int nCodecType;
        public int nBitDepth = 8;
        public GARVIDEX_ENCODE_TYPE eEncoder;
        public GARVIDEX_PROFILE_RECORD_FORMAT eFormat;
        public GARVIDEX_PROFILE_H264_PROFILE eH264Profile = GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_HIGH;
        public GARVIDEX_PROFILE_H264_LEVEL eH264Level = GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_4_2;
        public GARVIDEX_PROFILE_H264_QUALITY eH264Quality;
        public GARVIDEX_PROFILE_NVIDIA_QUALITY eNvidiaQuality;
        public GARVIDEX_PROFILE_VIDEO_INPUT eVideoInput;
        public string strAudioCapInput = string.Empty;
        public bool bOptimalProfile;
        public bool bIsExportProfile;
        public bool bIsSameWithStreamProfile;
        // stream profile
        public STREAM_SERVICE eStreamService;
        public STREAM_QUALITY eStreamQuality;
        public int nStreamQualityIndex;
        public string strStreamQualityProfile = string.Empty;
        public string strStreamType = string.Empty;
        public string strTargetUrl = string.Empty;
        public string strUserID = string.Empty;
        public string strUserPW = string.Empty;
        public string strUserAccountCode = string.Empty;
        public string strUserTargetCode = string.Empty;
        public string strUserBrocastID = string.Empty;
        public string strAccessToken = string.Empty;
        public string strRefreshToken = string.Empty;
        public string strChannelId = string.Empty;
        public string strChannelName = string.Empty;
        public string strTitle = string.Empty;
        public string strImageFilePath = string.Empty;
        public bool bFtlMode;
        public List<string> MultiStreamIDList = new List<string>();
        public CSTREAM_STREAM_INFO AllStreamKeyUrlInfo;

        public CREG_USER_PROFILE(bool _bIsExportProfile)
        {
            bIsExportProfile = _bIsExportProfile;
        }

        public object Clone()
        {
            CREG_USER_PROFILE objClone = (CREG_USER_PROFILE)MemberwiseClone();
            objClone.MultiStreamIDList = new List<string>(MultiStreamIDList);
            return objClone;
        }
    }

    /// <summary>The stream keys and URLs a multi-stream profile was given, one per stream.</summary>
    public class CSTREAM_STREAM_INFO
    {
        public List<string> StreamKeyList = new List<string>();
        public List<string> StreamUrlList = new List<string>();
    }

    /// <summary>A capture device's settings.</summary>
    public class CREG_DEVICE_INFO
    {
        public GARVIDEX_DEVICE_QUALITY eQuality;
        public int nQualityIndex;
        public GARVIDEX_DEVICE_BACKUP_QUALITY eQualityBackup;
        public int nQualityBackupIndex;
        public string strBackupProfile = string.Empty;
        public string strDefaultVideoName = string.Empty;
        public bool bMicEnable;
        public string strMicName = string.Empty;
        public GARVIDEX_DEVICE_PICTURE_BACK ePictureBack;
        public int nPicTime;
        public string strRecordProfile = string.Empty;
        public string strStreamProfile = string.Empty;
        public string strMultiStreamProfile = string.Empty;
        public bool bRecAir;
        public int nRecAirMultiAir;
        public bool bStreamDump;
        public GARVIDEX_PROFILE_VIDEO_INPUT eVideoInput;
        public GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput;
        public string strAudioInput = string.Empty;
        public bool EnableLiveEditing;
        public bool EnableInstantHightLight;
        public int nFlashBackTimeRange;
    }

    /// <summary>A multi-stream profile: its encoders and the streams each feeds.</summary>
    public class CREG_MULTI_STREAM_INFO
    {
        public string strMultiStreamProfileName = string.Empty;
        public int nNetLimitation;
        public List<EncoderInfo> oEncoderList = new List<EncoderInfo>();
    }

    public class EncoderInfo
    {
        public string strResolution = string.Empty;
        public int nFPS;
        public int nVideoBitrate;
        public int nAudioBitrate;
        public int nAudioChannel;
        public int nGop;
        public GARVIDEX_ENCODE_TYPE eEncodeType;
        public GARVIDEX_PROFILE_H264_PROFILE eH264Type;
        public GARVIDEX_PROFILE_H264_QUALITY eH264Quality;
        public GARVIDEX_PROFILE_NVIDIA_QUALITY eNvidiaQuality;
        public GARVIDEX_PROFILE_H264_LEVEL eLevel;
        public List<RegStreamInfo> StreamProfileInfoList = new List<RegStreamInfo>();
    }

    public class RegStreamInfo
    {
        public string StreamAccountID = string.Empty;
        public int nState;
    }
}

namespace Controllayer.REGISTRY
{
    /// <summary>Game-catcher screen-capture settings (RECentral imports its members statically).</summary>
    public static class REG_GAMECATCHERSCREENCAPTURE
    {
    }
}
