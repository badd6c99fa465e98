// Stand-in for the definitions of the capture-device control layer (assembly Controllayer):
// the commands, event ids, device states and constants that RECentral exchanges with it.
// Only the names RECentral uses; the names that different parts of RECentral give to one
// state, service or event stand as aliases of one value.
using System;
using System.ComponentModel;

namespace Controllayer
{
    /// <summary>Commands of CControllayer.GetCommand / SetCommand.</summary>
    public enum CTRL_CMD
    {
        // graph actions
        CTRL_CMD_START_PREVIEW,
        CTRL_CMD_RECORD,
        CTRL_CMD_STREAM,
        CTRL_CMD_CAPTURE_IMAGE,
        CTRL_CMD_LIVE_EDITOR,
        CTRL_CMD_GENERATE_INSTANT_HIGHLIGHT,
        CTRL_CMD_SET_ASSIST_DEVICES,
        CTRL_CMD_SET_MUTE,
        CTRL_CMD_TEMP_SETMUTE_AVER_UVC_DEVICE,
        CTRL_CMD_TANSWER_AUD_AND_VID,
        CMD_START_STREAM_PREVIEW,
        VIDEO_AUDIO_PREVIEW,
        PREVIEW_ONSET,
        SETEVRWINDOW,
        UPDATE_VIDEO_SIZE,
        SET_GRAPH_STOP_AND_RUN,
        START_PIP_WITHOUT_BASIC,
        END_PIP_WITHOUT_BASIC,
        START_UVC_TEST_PREVIEW,
        PIP_PLAY,
        PIP_PLAY_BLANK,
        PIP_PAUSE,
        // renderer window of a device: Dictionary<display name, EVR_SWITCH_MODE>; a repaint names the device
        SWITCH_EVR_WINDOW,
        REPAINT_EVR_VIDEO,
        // pan, tilt and zoom of a camera: Dictionary<display name, int[] { pan, tilt, zoom }>
        SET_PTZ_PARAMETER,
        // device lists and device information
        CAPTURE_LIST,
        CMD_GET_ALL_DEVICES,
        CMD_GET_CAPTURE_LIST,
        CMD_GET_DEVICE_INFO,
        GET_ALL_CARD,
        GET_AUDIO_DEVICE_LIST,
        GET_DEVICE_INFO,
        GET_DEVICE_LIST,
        GET_DEVICES_INFO,
        GET_REC_DEVICELIST,
        QUERY_GARVIDEX_DEVICE_LIST,
        GET_SYSTEM_MEM_DEV_LIST,
        PIP_IS_AVER_DEVICE,
        CMD_GET_CAP_APP_INFO,
        COMMAND_GET_DEVICE_STATE,
        CONTROLLAYER_CMD_GET_FIRMWARE_VERSION,
        CTRL_CMD_GET_VIDEO_INFO,
        VIDEO_INFO,
        // Dictionary<display name, bool>: whether the device is on a USB 3 port
        GET_IS_CONNECT_USB3,
        // supported values
        CMD_GET_DECODE_SUPPORT,
        CMD_GET_QUALITY,
        GET_QUALITY_PARAM,
        RECORD_GET_QUALITY_PARAM,
        Service_GET_RECOMMAND_QUALITY,
        GET_STREAM_QUALITY,
        GET_SUPPORT,
        GET_SUPPORT_PARAM,
        GET_SUPPORT_VALUES,
        GET_SUPPORTED_PARAM,
        GET_SYSTEM_SUPPORT_PARAM,
        SERVICE_GET_DEVICE_SUPPORT_PARAM,
        Service_GET_STREAM_DEVICE_SUPPORT_PARAM,
        GET_STREAM_SUPPORT_PARAM,
        STREAM_SUPPORT_FORMAT,
        GET_STREAM_OAUTH_PARAM,
        // audio
        AUDIO_GET_CAPTURE_MIXER,
        AUDIO_GET_STRENGTH,
        AUDIO_SET_INPUT,
        AUDIO_VOLUME,
        CAMERA_SET_CHANGE_TRIGGER_AUDIO,
        CTRL_CMD_GET_AUDIO_STATE,
        CTRL_CMD_SET_AUDIO_STATE,
        CTRL_CMD_GET_AUDIO_VOLUME_RANGE,
        GET_EXVOLUME_LIST,
        IS_USED_DESKTOP_AUDIO,
        STREAMING_IS_MUTE,
        COMMAND_MUTE,
        UPDATE_MIC_CLIPPING_INFO,
        // time-shift, live edit, playback
        COMMAND_TIMESHIFT,
        COMMAND_LIVEEDIT,
        COMMAND_SET_CURPOS,
        CUREENT_POSITION,
        COMMAND_GET_EXPORT_COMPLETE,
        COMMAND_GET_RESET_BUFFER_EVENT,
        COMMAND_SET_CANCEL_COMPLETE,
        COMMAND_SET_CANCEL_DISPLAY_CHANGE,
        SET_LIVEEDIT_PARAM,
        GET_RECORD_PROGRESS,
        // video input, colour, LED
        VIDEO_INPUT,
        SET_VIDEO_INPUT_TYPE,
        SET_SIGNAL_SCREEN_MODE,
        DD_HDMI_COLOR_RANGE,
        GET_COLOR_SETTING,
        SET_COLOR_SETTING,
        COMMAND_SET_LED_INFO,
        PROCESS_LED_STATUS,
        SET_LED_STATUS,
        // RECentral sends these for CTRL_CMD_STREAM and CTRL_CMD_RECORD and keys the step after them to those
        CMD_START_STREAM = CTRL_CMD_STREAM,
        START_RECORD = CTRL_CMD_RECORD,
    }

    /// <summary>Events that CGraphEventManager raises; one event stands under each of its names.</summary>
    public enum CTRL_EVENT_ID
    {
        CTRL_EVENT_GRAPH_READY,
        CTRL_EVENT_GRAPHINFO,
        SLAVE_INFO_UPDATE,
        CTRL_EVENT_TIMESHIFTINFO,
        CTRL_EVENT_HOTFUCTION,
        CTRL_EVENT_UPDATEINFO,
        CTRL_EVENT_SCREENCAPTUREINFO,
        CTRL_EVENT_LIVEEDIT_EXPORT_FINISH,
        EVENT_LIVEEDITPROGRESS_OK,
        CTRL_EVENT_INSTANTHIGHLIGHT_EXPORT_FINISH,
        CTRL_EVENT_ID_INSTANT_HIGHLIGHT_PRESS,
        CTRL_EVENT_NO_ENOUGH_SPACE,
        VIDEO_DEV_STOP_CAPTURE,
        CTRL_EVENT_GETTING_SENDERINFO,
        CTRL_EVENT_GETTING_SENDERINFOMULTSTREAM,
        ON_DEVICE_MIC_LIST_CHANGED,
        // Dictionary<display name, audio-in selection>
        CTRL_EVENT_REFRESH_EVENT,
        REFRESH_AUDIO_DEVICE = CTRL_EVENT_REFRESH_EVENT,
        CONTROLLAYER_VIDEO_CONTROL_INPUT_CHANGED = CTRL_EVENT_REFRESH_EVENT,
        // Dictionary<display name, frames per second>
        CTRL_EVENT_REFRESH_FPS,
        SIGNAL_FPS = CTRL_EVENT_REFRESH_FPS,
        GEID_FPS_NTFY_1 = CTRL_EVENT_REFRESH_FPS,
        // Dictionary<display name, temperature>
        TEMPERATURE,
        GEID_TEMPERATURE_NTFY_1 = TEMPERATURE,
    }

    /// <summary>What CTRL_EVENT_GRAPHINFO reports of a device's graph: bits of the uint given for its display name.</summary>
    [Flags]
    public enum VideoMode : uint
    {
        /// <summary>the device is taken by another program</summary>
        ERROR_NOT_AUTH = 0x01,
        WARNING_RESOLUTION_CHANGED = 0x02,
        WARNING_CLIENT_LOST_CONNECTION = 0x04,
        ERROR_PATH = 0x08,
        ERROR_DISK_FULL = 0x10,
        ERROR_CAPTURE_RECORD = 0x20,
    }

    /// <summary>State of a device's graph.</summary>
    public enum DeviceState
    {
        GRAPH_IDLE_STATE = 0,
        Idle = GRAPH_IDLE_STATE,
        None = GRAPH_IDLE_STATE,
        NONE = GRAPH_IDLE_STATE,
        DEVICE_STATE_NONE = GRAPH_IDLE_STATE,
        Free = GRAPH_IDLE_STATE,
        DISPLAY_NONE = GRAPH_IDLE_STATE,

        PREVIEW_STATE = 1,
        PREVIEW = PREVIEW_STATE,
        PREVIEWING = PREVIEW_STATE,
        DEVICE_STATE_PREVIEW = PREVIEW_STATE,
        DISPLAYING_PREVIEW = PREVIEW_STATE,
        REC_DEVICE_READY = PREVIEW_STATE,

        RECORD_GRAPH_BUILD = 2,
        RECORDING = RECORD_GRAPH_BUILD,
        Recording = RECORD_GRAPH_BUILD,
        RECORD = RECORD_GRAPH_BUILD,
        Record = RECORD_GRAPH_BUILD,
        DEVICE_STATE_RECORD = RECORD_GRAPH_BUILD,
        REC_RECORD_START = RECORD_GRAPH_BUILD,
        DISPLAYING_PREVIEW_RECORD = RECORD_GRAPH_BUILD,

        STREMER_GRAPH_BUILD = 3,
        STREAMING = STREMER_GRAPH_BUILD,
        Stream = STREMER_GRAPH_BUILD,
        STREAM_START = STREMER_GRAPH_BUILD,
        DEVICE_STATE_STREAM = STREMER_GRAPH_BUILD,
        REC_STREAMING = STREMER_GRAPH_BUILD,
        DeviceStateStreaming = STREMER_GRAPH_BUILD,
        REC_BROADCAST_START = STREMER_GRAPH_BUILD,
        DISPLAYING_PREVIEW_STREAM = STREMER_GRAPH_BUILD,
        // the stream button stops a stream that runs in these (the capture page's and the video window's names)
        IDLE_STATE = STREMER_GRAPH_BUILD,
        LIVE = STREMER_GRAPH_BUILD,

        // preview of the streaming graph
        IGTV_STREAMMING = 4,
        STREAM_PREVIEWING = IGTV_STREAMMING,
        StreamPreview = IGTV_STREAMMING,
        DEVICE_STATE_STREAM_PREVIEW = IGTV_STREAMMING,
        // the capture page's stream button starts the stream from here
        REC_GENERAL = IGTV_STREAMMING,

        // recording and streaming at once
        DEVICE_STATE_STREAM_RECORD = 5,
        RECORDING_STREAMING = DEVICE_STATE_STREAM_RECORD,

        // live edit / instant highlight
        IGTV_SAVING = 6,
        LIVE_EDITING = IGTV_SAVING,
        IGTV_EXPORTING = 7,
        EXPORTING = IGTV_EXPORTING,
        Exporting = IGTV_EXPORTING,
        LIVEEDIT_EXPORTING = IGTV_EXPORTING,
        IGTV_SAVE_FINISHED = 8,
        IGTV_CAPTURING = 9,

        // time-shift
        TIMESHIFTING = 10,
        TIMESHIFT_PREVIEW = 11,
        TIMESHIFT_NOSIGNAL = 12,
        TIMESHIFT_EXPORTING = 13,

        NOSIGNAL = 14,
        DISPLAY_NO_SIGNAL = NOSIGNAL,
        STATE_NA = 15,

        // states no part of the stand-in enters; RECentral only compares against them
        AapiSetDeviceState = 100,
        AIRMODE_RECORDED,
        AIRMODE_RECORDING,
        AutoRec,
        BLD,
        CrashRecordRecording,
        DEVICE_STATE_PIP_RECORD,
        DEVICE_STATE_PIP_STREAM,
        DEVICE_STATE_PIP_STREAM_RECORD,
        DEVICE_STATE_PREVIEW_BROADCAST,
        DEVICE_STATE_PREVIEW_BROADCASTING,
        DEVICE_STATE_RECORDING_PREVIEWING,
        DEVICE_STATE_STREAM_BACKUP_RECORD,
        DISPLAY_STOP,
        DISPLAYING_POSTVIEW,
        DISPLAYING_POSTVIEW_LIVEEDIT,
        DISPLAYING_POSTVIEW_STREAM,
        DISPLAYING_PREVIEW_RECORD_LIVEEDIT,
        DontCare,
        ES2Erasing,
        ES2Flashing,
        ExportFailed,
        FullSizeMode_Recording,
        GO,
        IMPORTING,
        INIT,
        InstantHighlightRecord,
        InstantReplayRecording,
        LOCAL_PLAY,
        MediaListRefreshing,
        MediaListWarning,
        NOT_INSTANTIATED,
        OntimerRecording,
        OntimerTakePic,
        PIPMode_Recording,
        PLAY,
        REC_GENERAL_EX,
        REC_STREAMING_EX1,
        RECORDING_PAUSED,
        SCHEDRecording,
        ScreenCapture,
        ShortcutRecording,
        SoftwareUpdate,
        TimeShiftRecording,
        Uninit,
        VgaRecording,
        VIEW,
        VolumeCheck,
        WAIT_LIVEEDIT_EXPORTING,
        WAIT_STOP,
        WAITING_START_HIGHLIGHT,
        WAITING_START_RECORD,
        WAITING_START_RECORD_AGAIN,
    }

    /// <summary>Streaming services; the value is what the registry stores.</summary>
    public enum STREAM_SERVICE
    {
        [Description("Unknown")] UNKNOWN = 0,
        [Description("Unknown")] STREAM_SERVICE_NONE = UNKNOWN,
        [Description("Unknown")] STREAM_SERVICE_INVALID = UNKNOWN,

        [Description("YouTube")] YOUTUBE = 1,
        [Description("YouTube")] Youtube = YOUTUBE,
        [Description("YouTube")] YouTube = YOUTUBE,
        [Description("YouTube")] STREAM_SERVICE_YOUTUBE = YOUTUBE,
        [Description("YouTube")] PLATFORM_ENUM_YOUTUBE = YOUTUBE,

        [Description("Twitch")] TWITCH = 2,
        [Description("Twitch")] Twitch = TWITCH,
        [Description("Twitch")] STREAM_SERVICE_TWITCH = TWITCH,
        [Description("Twitch")] PLATFORM_ENUM_TWITCH = TWITCH,

        [Description("Facebook")] FACEBOOK = 3,
        [Description("Facebook")] FB = FACEBOOK,
        [Description("Facebook")] STREAM_SERVICE_FACEBOOK = FACEBOOK,
        [Description("Facebook")] STREAM_FACKBOOK = FACEBOOK,

        [Description("Ustream")] USTREAM = 4,

        [Description("Mixer")] MIXER = 5,
        [Description("Mixer")] Beam = MIXER,
        [Description("Mixer")] STREAM_SERVICE_MIXER = MIXER,
        [Description("Mixer")] FLASH_MIXER = MIXER,

        [Description("Smashcast")] SMASHCAST = 6,
        [Description("Smashcast")] Smashcast = SMASHCAST,
        [Description("Smashcast")] STREAM_SERVICE_SMASHCAST = SMASHCAST,
        [Description("Smashcast")] PLATFORM_ENUM_SMASHCAST = SMASHCAST,
        [Description("Smashcast")] RTMP_SMASHCAST = SMASHCAST,

        [Description("Niconico")] NICONICO = 7,
        [Description("Niconico")] NICO = NICONICO,
        [Description("Niconico")] Nicolive = NICONICO,
        [Description("Niconico")] STREAM_SERVICE_NICONICO = NICONICO,
        [Description("Niconico")] PLATFORM_ENUM_NICONICO = NICONICO,

        [Description("AfreecaTV")] AfreecaTV = 8,
        [Description("AfreecaTV")] STREAM_AFREECATV = AfreecaTV,

        [Description("SOOP")] SOOP = 9,
        [Description("SOOP")] STREAM_SERVICE_SOOP = SOOP,
        [Description("SOOP")] STREAM_SERVICE_SOOPLIVE = SOOP,

        [Description("Kuaishou")] KUAISHOU = 10,
        [Description("Kuaishou")] Kuaishou = KUAISHOU,
        [Description("Kuaishou")] KUAI_SHOU = KUAISHOU,
        [Description("Kuaishou")] KUAISHOU2 = KUAISHOU,
        [Description("Kuaishou")] STREAM_SERVICE_KUAISHOU = KUAISHOU,
        [Description("Kuaishou")] STREAM_SERVICE_KAK = KUAISHOU,
        [Description("Kuaishou")] RTMP_KUAISHOU = KUAISHOU,

        [Description("Bilibili")] BILIBILI = 11,
        [Description("Bilibili")] STREAM_SERVICE_BILIBILI = BILIBILI,

        [Description("Kakao")] KAKAO = 12,

        [Description("Custom RTMP")] CUSTOM_RTMP = 13,
        [Description("Custom RTMP")] CUSTOM = CUSTOM_RTMP,
        [Description("Custom RTMP")] CUSTOMER = CUSTOM_RTMP,
        [Description("Custom RTMP")] STREAM_SERVICE_CUSTOMER = CUSTOM_RTMP,
        [Description("Custom RTMP")] RTMP_CUSTOM = CUSTOM_RTMP,
        [Description("Custom RTMP")] STREAM_RTMP = CUSTOM_RTMP,
        [Description("Custom RTMP")] CUSTOM_SERVICE_DEFINE = CUSTOM_RTMP,

        [Description("Other RTMP")] OTHER_RTMP = 14,

        [Description("Twitter")] TWITTER = 15,
        [Description("Twitter")] STREAM_TWITTER = TWITTER,
        [Description("Twitter")] STREAM_SERVICE_TWITTER = TWITTER,

        [Description("Vimeo")] VIMEO = 16,
        [Description("Vimeo")] STREAM_VIMEO = VIMEO,

        [Description("Periscope")] PERISCOPE = 17,
        [Description("LinkedIn")] LINKEDIN = 18,
        [Description("IVS")] IVS = 19,
        [Description("SRT")] SRT = 20,
        [Description("SRT Pull")] SRTPULL = 21,
        [Description("Instagram")] STREAM_SERVICE_INSTAGRAM = 22,
        [Description("DorteRo Cloud")] DorteRoCloud = 23,
        [Description("YouTube")] YOUTUBE2 = 24,
        [Description("YouTube VOD")] STREAM_YOUTUBEVOD = 25,
        [Description("Nexus")] NEXUS = 26,
        [Description("Nimo TV")] RTMP_NIMODO = 27,
        [Description("Channel")] STREAM_CHANNEL = 28,
        [Description("Bilibili CDN")] CDN_BILIBILI_FILE = 29,
        [Description("LiveOnline CDN")] CDN_LIVEONLINE_FILE = 30,
        [Description("Custom Stream 1")] CUSTOM_STREAM1 = 31,
        [Description("Custom Stream 2")] CUSTOM_STREAM2 = 32,
        [Description("MP4 File")] MP4_FILE_Wav_E = 33,
        [Description("SS Adapter")] STREAM_SERVICE_SS_ADAPTER = 34,
        [Description("UTwitch")] STREAM_SERVICE_UTWITCH = 35,
        [Description("UVerifier")] STREAM_SERVICE_UVERIFIER = 36,
        [Description("WTop")] STREAM_SERVICE_WTOP = 37,
        [Description("HighPeak")] PLATFORM_ENUM_HIGHPEAKSUPPORT = 38,
    }

    /// <summary>Quality levels of a stream profile; the value is what the registry stores.</summary>
    public enum STREAM_QUALITY
    {
        [Description("Normal")] NORMAL = 0,
        [Description("Live Stream")] LIVE_STREAM = NORMAL,
        [Description("High")] STREAM_QUALITY_HIGH = 1,
        [Description("Middle")] STREAM_QUALITY_MID = 2,
        [Description("Low")] STREAM_QUALITY_LOW = 3,
        [Description("Self-defined")] STREAM_QUALITY_SELF = 4,
        STREAM_QUALITY_COUNT = 5,
    }

    /// <summary>Signal state of a video input.</summary>
    public enum SIGNAL_STATE
    {
        SIGNALSTATE_NORMAL,
        SIGNALSTATE_NOSIGNAL,
        SIGNALSTATE_OUTOFRANGE,
    }

    public static class StateParam
    {
        /// <summary>Playback action of a media source.</summary>
        public enum DeviceAction
        {
            STATE_PAUSE = 0,
            STATE_PLAY = 1,
            STATE_SEEK_COMPLETED = 2,
        }
    }

    public static class ControllayerConstance
    {
        /// <summary>Separates a video file's path from the unique part of its display name.</summary>
        public const string VIDEO_FILE_SPLIT = "|VIDEO_FILE|";
        /// <summary>Device name of the base capture that a PIP scene is merged onto.</summary>
        public const string PIP_BASE_CAPTURE = "PIP Base Capture";
        /// <summary>Display name of the desktop-audio source.</summary>
        public const string DTA_DISPLAYNAME = "Desktop Audio";
        public const string DEFAULT_MICROPHONE_DISPLAYNAME = "Default Microphone";

        // Sign-in pages of the streaming services: the stand-in has no client of its own there,
        // so the pages point at this machine.
        public const string TWITCH_API_GET_TOKEN_URL = "http://127.0.0.1/twitch/authorize?client_id={0}";
        public const string TWITCH_CLIENT_ID = "";
        public const string YOUTUBE_API_GET_TOKEN_URL = "http://127.0.0.1/youtube/authorize?client_id={0}";
        public const string YOUTUBE_CLIENT_ID = "";
        public const string SOOP_API_GET_CODE_URL = "http://127.0.0.1/soop/authorize?client_id={0}";
        public const string SOOP_CLIENT_ID = "";
        public const string SMASHCAST_API_GET_TOKEN_URL = "http://127.0.0.1/smashcast/authorize?client_id={0}";
        public const string SMASHCAST_CLIENT_ID = "";
        public const string KUAI_SHOU_API_GET_CODE_URL = "http://127.0.0.1/kuaishou/authorize?app_id={0}&secret={1}";
        public const string KUAI_SHOU_API_GET_CODE_URL_CN = "http://127.0.0.1/kuaishou/cn/authorize?app_id={0}&secret={1}";
        public const string KUAI_SHOU_CLIENT_ID = "";
        public const string KUAI_SHOU_CLIENT_SECRET = "";
        public const string MIXER_OAUTH_URL = "http://127.0.0.1/mixer/authorize?client_id={0}&client_secret={1}";
        public const string MIXER_CLIENT_ID = "";
        public const string MIXER_SECRET = "";
    }

    /// <summary>Limits of the PIP text marquee.</summary>
    public static class PIP_DEFINE
    {
        public const int MARQUEE_SCROLLING_OFFSET_X = 2;
        public const int MARQUEE_SCROLLING_OFFSET_Y = 2;
        public const int MAX_MARQUEE_COUNT = 10;
        public const int MODIFY_SCROLLING_SPEED = 10;
        public const int SYSTEM_MIN_FRAME_RATE = 30;
        public const int TEXT_MAX_HEIGHT = 200;
        public const int TEXT_STEP = 2;
        public const int TIME_PER_SECOND = 1000;
    }

    /// <summary>Flags of the PIP merge calls.</summary>
    public static class COMMON_DEFINE
    {
        public const bool DEC_ALL_STREAM_PRIORITY = true;
        public const bool SAVE_GLOBAL_DATA = true;
        public const bool NOT_SAVE_GLOBAL_DATA = false;
        public const uint UPDATE_UG_INFO = 0;
        public const uint UPDATE_FULLSCREEN_INFO = 1;
    }

    public enum TEXTMARQUEE_ANIMATIONTYPE { SCROLLING, FLASH }
    public enum TEXTMARQUEE_SCROLLING_DIRECTION { RIGHT_TO_LEFT, LEFT_TO_RIGHT, DOWN_TO_UP, UP_TO_DOWN }
    public enum TEXTMARQUEE_HORIZONTAL_ALIGNTYPE { LEFT, RIGHT }
    public enum TEXTMARQUEE_VERTICAL_ALIGNTYPE { TOP, DOWN }

    // LOGFONT fields of the marquee font
    public enum FONT_CHARSET : byte { DEFAULT = 1 }
    public enum FONT_OUTPRECISION : byte { DEFAULT = 0 }
    public enum FONT_CLIPPRECISION : byte { DEFAULT = 0 }
    public enum FONT_QUALITY_PRECISION : byte { DEFAULT = 0 }
    public enum FONT_FAMILY_PITCH : byte { DEFAULT = 0 }

    public enum EVR_SWITCH_MODE
    {
        EVR_MODE_STOP,
        EVR_MODE_RUN,
        DISPLAY,
        EPLAY,
        FILE,
        FILE_TO_MAIN,
        EVR_SWITCH_HIDE_VIDEO,
        EVR_SWITCH_SHOW_VIDEO,
    }

    /// <summary>Plug state of a device; RECentral reads PLUG_IN as true.</summary>
    public enum PLUG_STATE
    {
        PLUG_OUT = 0,
        OUT = PLUG_OUT,
        PLUG_IN = 1,
        IN = PLUG_IN,
        UNTEST = 2,
    }

    public enum MIXEROUTPUTTYPE { preview, record }

    public enum REC_AIR_MULTIAIR { VIDEO_DIRECTOR_MODE = 0, INSTANT_HIGHLIGHT_MODE = 1 }

    /// <summary>
    /// A side (or corner) of a PIP source's clip. The four sides index the [mirror status, side] tables of
    /// RECentral's MdiChild in the order top (the base), bottom, left, right.
    /// </summary>
    public enum AVER_CLIP_DIRECTION
    {
        CLIP_DIRECTION_BASE = 0,
        CLIP_TOP = CLIP_DIRECTION_BASE,
        CLIP_BOTTOM = 1,
        CLIP_LEFT = 2,
        CLIP_RIGHT = 3,
        CLIP_LEFTTOP,
        CLIP_TOPRIGHT,
        CLIP_BOTTOMRIGHT,
        CLIP_LEFTBOTTOM,
    }

}
