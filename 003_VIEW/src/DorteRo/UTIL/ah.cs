using System.ComponentModel;
using DorteRo.UTIL;
using MediaInfoLib;
using RECentral;
using System.Windows;

namespace DorteRo.UTIL
{
	public delegate void NotifyRegChangeFunction();
	internal enum WINDOWS_VERSION
	{
		UNKNOWN,
		WINDOWS_7,
		WINDOWS_8,
		WINDOWS_8_1
	}
}
namespace MediaInfoLib
{
	public enum InfoFileOptions
	{
		FileOption_Nothing,
		FileOption_NoRecursive,
		FileOption_CloseAll,
		FileOption_Max = 4
	}
	public enum InfoOptions
	{
		ShowInInform,
		Support,
		ShowInSupported,
		TypeOfValue
	}
	public enum StreamKind
	{
		General,
		Video,
		Audio,
		Text,
		Chapters,
		Image
	}
}
namespace QuickZip.Windows.Controls
{
	public enum eSelectType
	{
		Null,
		FrontSelect,
		BackgroundSelect,
		UpdateSelection
	}
}

namespace RECentral
{
	public enum AP_CMD
	{
		NONE,
		INITIALIZE,
		BROACAST_UI_MODE_CHANGED,
		START_PREVIEW,
		START_RECORD,
		START_SNAPSHOT,
		FULL_SCREEN_MODE,
		STANDARD_MODE,
		SIMPLY_MODE,
		VOLUME_MUTE = 9,
		VOLUME_UNMUTE = 16,
		CHANGE_EVR_WINDOWSZIE,
		CREATE_EVR_WINDOW,
		DESTORY_EVR_WINDOW,
		GRAPH_INFO_ERRORMSG,
		GET_TOPLAYER_WINDOW = 34,
		SET_HIDEFUNCTIONALMESSAGE = 36,
		START_TIMESHIFT,
		GET_TIMESHIFT_MXAIMUM_TIME = 40,
		START_LIVE_EDITING,
		BACK_TIME = 48,
		GO_LIVE,
		EXPORT_MP4_COMPLETE,
		LIVEEDIT_EXPORTING,
		REFLESH_THUMBNAIL_WINDOW,
		LIVE_EDIT_THUMB_CUT,
		LIVE_EDIT_CURRENT_CUT,
		START_STREAM_PREVIEW,
		START_STREAM,
		LIVE_EDIT_CLEAR_MARKS = 64,
		CLOSE_AP,
		FIRE_DEVICE_ACTIVE,
		GO_SUSPEND,
		GO_STANDBY,
		UPDATE_STREAM_PLATFORM,
		MINIMIZE_WINODW,
		RESTORE_WINODW,
		LIVEEDIT_EXPORT_FILE,
		DEVICE_MUTE,
		RE_SET_CURRENT_POS = 80,
		EVR_WINDOW_OPERATION,
		ENUMERATOR_DEVICES,
		MAINWND_DOMODAL,
		GET_ISUSED_DESKTOP_AUDIO,
		SET_DEVICE_LED_STATUS,
		SOURCE_INFO_CHANGE,
		LOCK_REC_BTN,
		REPLAYREC_FLASHBACK,
		INSTANT_HIGH_LIGHT_RECORD
	}
	public enum AVER_AUDIO_DEVICE : uint
	{
		AUDIO_NONE,
		AUDIO_HDMI = 1u,
		AUDIO_LINEIN = 2u,
		AUDIO_MIC = 4u,
		AUDIO_D_OUT = 8u,
		AUDIO_A_OUT = 0x10u,
		AUDIO_ALL = 0x80000000u
	}
	public enum AVER_MIRROR_COMMAND
	{
		COMMAND_NONE,
		COMMAND_RIGHT_90,
		COMMAND_LEFT_90,
		COMMAND_VERTICAL,
		COMMAND_HORIZONTAL,
		COMMAND_MAX
	}
	public enum AVER_TUNE_DIRECTION
	{
		TUNE_HEIGHT,
		TUNE_WIDTH
	}
	public enum AVER_VIDEO_MIRROR_STATUS
	{
		MIRROR_STATUS_NONE,
		MIRROR_STATUS_RIGHT_90,
		MIRROR_STATUS_LEFT_90,
		MIRROR_STATUS_VERTICAL,
		MIRROR_STATUS_HORIZONTAL,
		MIRROR_STATUS_VER_HOR,
		MIRROR_STATUS_R90_VER,
		MIRROR_STATUS_R90_HRI,
		MIRROR_STATUS_MAX
	}
	public enum GARVIDEX_TIME_STYLE
	{
		GARVIDEX_TIME_STYLE_BIGHM,
		GARVIDEX_TIME_STYLE_SMALLHM,
		GARVIDEX_TIME_STYLE_BIGHMS,
		GARVIDEX_TIME_STYLE_SMALLHMS,
		GARVIDEX_TIME_STYLE_BIGHM_RED,
		GARVIDEX_TIME_STYLE_SMALLHM_RED
	}
	public enum AnimationButton
	{
		PREVIEW = 1,
		TIMESHIFT,
		LIVEEDIT,
		STREAM
	}
	public enum DEVMGR_GRAPH_ACTION
	{
		START_BLANK,
		START_PREVIEW,
		START_RECORD,
		START_TIMESHIFT,
		START_TIMESHIFTRECORD,
		START_LIVEEDITING,
		START_LIVEEDITINGEXPORT,
		START_STREAMPREVIEW,
		START_STREAM,
		START_SNAPSHOT
	}
	public enum EVR_WINDOW_OPERATION
	{
		OP_UNKNOW = 0,
		OP_DESTORY = 1,
		OP_CREATE = 2,
		OP_REFRESH = 4,
		OP_ALL = 0xF
	}
	public enum FUNC_PANEL_MODE
	{
		NONE = -1,
		DASHBOARD,
		SCENE,
		MUTE,
		MUTEPIP,
		MUTEDSound
	}
	public enum GRAPH_INFO_STATE
	{
		[Description("Success")]
		GRAPH_INFO_SUCCESS,
		[Description("Device Occupy")]
		GRAPH_INFO_DEVICE_OCCUPY,
		[Description("No Signal")]
		GRAPH_INFO_NO_SIGNAL,
		[Description("HDCP")]
		GRAPH_INFO_HDCP,
		[Description("Path Error")]
		GRAPH_INFO_PATH_ERROR,
		[Description("Path Full")]
		GRAPH_INFO_PATH_FULL,
		[Description("Device Exist")]
		GRAPH_INFO_DEVICE_EXIST,
		[Description("Device Disappear")]
		GRAPH_INFO_DEVICE_DISAPPEAR,
		[Description("No Net")]
		GRAPH_INFO_NO_NET,
		[Description("Capture Nosignal")]
		GRAPH_INFO_CAPTURE_NOSIGNAL,
		[Description("Capture Error")]
		GRAPH_INFO_CAPTURE_ERROR = 16,
		[Description("COPP")]
		GRAPH_INFO_COPP,
		[Description("Processing")]
		GRAPH_INFO_PROCESSING,
		[Description("UnProcessing")]
		GRAPH_INFO_UNPROCESSING,
		[Description("Resolution Changing")]
		GRAPH_INFO_RESOLUTION_CHANGING,
		[Description("Unknown")]
		UNKNOWN = 4095
	}
	public enum KEYING_ERROR_CODE
	{
		COMPLETE_NO_ERROR,
		INVALID_DIGITAL_SIGNATURE,
		INVALID_TOKEN,
		TOKEN_EXPIRED,
		INVALID_USERID,
		SMARTCAM_NOT_INSTALLED,
		TRIAL_NOT_STARTED,
		TRIAL_LICENSE_EXPIRED,
		LICENSE_INVALID,
		CREATE_FILTER_FAILED,
		CHROMA_KEY_SUCCEEDED,
		CHROMA_KEY_FAILED,
		UNKNOWN_FAILED = 99
	}
	public enum LIVE_EDDITING_COMMAND
	{
		ALL = -1,
		NORMAL_EXPORT,
		FLASH_BACK_EXPORT,
		START_INSTANT_HIGH_LIGHT_RECORD,
		STOP_INSTANT_HIGH_LIGHT_RECORD
	}
	public enum NET_STATE
	{
		NONE = -1,
		BAD,
		NORMAL,
		GOOD
	}
	public enum PIP_TYPE
	{
		[Description("UnKnown")]
		UNKNOWN,
		[Description("AVerDevice")]
		AVER_DEVICE,
		[Description("AVerPC")]
		AVER_PC,
		[Description("OtherDevice")]
		OTHER_DEVICE,
		[Description("MediaPhoto")]
		MEDIA_PHOTO,
		[Description("MediaVideo")]
		MEDIA_VIDEO,
		[Description("WebCam")]
		WEBCAM,
		[Description("TextMarquee")]
		TEXT_MARQUEE,
		[Description("WebBroswer")]
		WEB_BROSWER,
		[Description("DesktopCapture")]
		DTV_CAPTURE
	}
	public struct ResizeArgs
	{
		public string Direction;
		public double HorizontalChange;
		public double VerticalChange;
		public Rect WindowRect;
	}
	public enum SCREEN_CAPTURE_MODE
	{
		SELECTION,
		APPLICATION
	}
	public enum SCREEN_CAPTURE_SELECTION
	{
		MONITOR,
		CONTROL,
		REGION
	}
	internal enum SERVICE_STATUS
	{
		SERVICE_STATUS_NOT_EXIST,
		SERVICE_STATUS_STOP,
		SERVICE_STATUS_STARTING,
		SERVICE_STATUS_RUNNING
	}
}
