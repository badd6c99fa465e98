// Stand-in for the registry constants of the capture-device control layer (assembly Controllayer):
// the enumerations that RECentral stores in a device's or profile's registry values (as their numbers).
// Names that different parts of RECentral give to one value stand as aliases of it.
using System.ComponentModel;

namespace Controllayer.REGISTRY.CONSTANCES
{
    /// <summary>Record qualities; RECentral takes 0 as the layer's high quality profile, 1 medium, 2 low, more self-defined.</summary>
    public enum GARVIDEX_DEVICE_QUALITY
    {
        High_Quality = 0,
        ENUM_DQ_HIGH = High_Quality,
        Medium_Quality = 1,
        Low_Quality = 2,
    }

    public enum GARVIDEX_DEVICE_BACKUP_QUALITY
    {
    }

    public enum GARVIDEX_DEVICE_PICTURE_BACK
    {
        NONE = 0,
        PICTURE_BACK_CLOSE = NONE,
        PICTURE_BACK_TIMESHIFT = 1,
        BACK_LIVE1 = PICTURE_BACK_TIMESHIFT,
        PICTURE_BACK_LIVE_EDITING = 2,
        BACK_LIVE2 = PICTURE_BACK_LIVE_EDITING,
    }

    public enum GARVIDEX_ENCODE_TYPE : uint
    {
        [Description("Default")] DEFAULT = 0,
        [Description("Software")] GARVIDEX_ENCODE_H264 = 1,
        [Description("Software H.265")] GARVIDEX_ENCODE_H265 = 2,
        [Description("NVIDIA NVENC")] NVENC = 3,
        [Description("NVIDIA NVENC")] GARVIDEX_ENCODE_TYPE_NVENC = NVENC,
        [Description("AMD")] AMD = 4,
        [Description("AMD")] GARVIDEX_ENCODE_AMD = AMD,
        [Description("AMD")] GARVIDEX_ENCODE_VCE = AMD,
        [Description("AMD APP")] AMDAPP = 5,
        [Description("AVer AV1")] GARVIDEX_ENCODE_AV1_AVER = 6,
        [Description("Stream In")] STREAM_IN = 7,
        [Description("Intel QSV")] QSV = 8,
    }

    public enum GARVIDEX_ENCODE_CODEC_TYPE
    {
        [Description("H.264")] GARVIDEX_ENCODE_CODEC_TYPE_AVC = 0,
        [Description("H.264")] GARVIDEX_VIDEO_CODEC_H264 = GARVIDEX_ENCODE_CODEC_TYPE_AVC,
        [Description("H.265")] GARVIDEX_ENCODE_CODEC_TYPE_HEVC = 1,
        [Description("H.265")] GARVIDEX_VIDEO_CODEC_H265 = GARVIDEX_ENCODE_CODEC_TYPE_HEVC,
        [Description("H.265")] GARVIDEX_ENCODE_CODEC_DISPLAY_H265 = GARVIDEX_ENCODE_CODEC_TYPE_HEVC,
        [Description("H.265")] HEVC = GARVIDEX_ENCODE_CODEC_TYPE_HEVC,
    }

    public enum GARVIDEX_ENCODE_BIT_DEPTH
    {
        [Description("8-bit")] DEPTH_8 = 8,
        [Description("8-bit")] DEPTH8 = DEPTH_8,
        [Description("8-bit")] GARVIDEX_ENCODE_BIT_DEPTH_8 = DEPTH_8,
        [Description("8-bit")] GARVIDEX_ENCODEBITDEPTH_8 = DEPTH_8,
        [Description("10-bit")] DEPTH_10 = 10,
        [Description("10-bit")] GARVIDEX_ENCODE_BIT_DEPTH_10 = DEPTH_10,
        [Description("10-bit")] GARVIDEX_ENCODEBITDEPTH_10 = DEPTH_10,
        [Description("12-bit")] DEPTH_12 = 12,
        [Description("16-bit")] DEPTH_16 = 16,
    }

    public enum GARVIDEX_ENCODE_AUDIO_CODEC
    {
        GARVIDEX_AUDIO_CODEC_AAC = 0,
        GARVIDEX_AUDIO_CODEC_PCM = 1,
    }

    public enum GARVIDEX_PROFILE_H264_PROFILE : ulong
    {
        [Description("Auto")] AUTO = 0,
        [Description("Baseline")] GARVIDEX_PROFILE_BP = 1,
        [Description("Baseline")] GARVIDEX_PROFILE_H264_BASE = GARVIDEX_PROFILE_BP,
        [Description("Main")] GARVIDEX_PROFILE_MAIN = 2,
        [Description("Main")] GARVIDEX_PROFILE_H264_MAIN = GARVIDEX_PROFILE_MAIN,
        [Description("Main")] REG_PROF646_MAIN_PROFILE = GARVIDEX_PROFILE_MAIN,
        [Description("High")] GARVIDEX_PROFILE_HIGH = 3,
        [Description("High")] GARVIDEX_PROFILE_H264_HIGH = GARVIDEX_PROFILE_HIGH,
        [Description("High")] REG_PROF646_HIGH_PROFILE = GARVIDEX_PROFILE_HIGH,
        [Description("High 10")] GARVIDEX_PROFILE_H264_HIGH10 = 4,
        [Description("Main 10")] GARVIDEX_PROFILE_MAIN10 = 5,
        [Description("Main 10")] REG_PROF646_MAIN_10_PROFILE = GARVIDEX_PROFILE_MAIN10,
    }

    /// <summary>H.264 levels; the value is the level times ten.</summary>
    public enum GARVIDEX_PROFILE_H264_LEVEL : ulong
    {
        [Description("1.0")] GARVIDEX_PROFILE_LEVEL_1_0 = 10,
        [Description("1.1")] GARVIDEX_PROFILE_LEVEL_1_1 = 11,
        [Description("1.2")] GARVIDEX_PROFILE_LEVEL_1_2 = 12,
        [Description("1.3")] GARVIDEX_PROFILE_LEVEL_1_3 = 13,
        [Description("2.0")] GARVIDEX_PROFILE_LEVEL_2_0 = 20,
        [Description("2.1")] GARVIDEX_PROFILE_LEVEL_2_1 = 21,
        [Description("2.2")] GARVIDEX_PROFILE_LEVEL_2_2 = 22,
        [Description("3.0")] GARVIDEX_PROFILE_LEVEL_3_0 = 30,
        [Description("3.1")] GARVIDEX_PROFILE_LEVEL_3_1 = 31,
        [Description("3.2")] GARVIDEX_PROFILE_LEVEL_3_2 = 32,
        [Description("4.0")] GARVIDEX_PROFILE_LEVEL_4_0 = 40,
        [Description("4.1")] GARVIDEX_PROFILE_LEVEL_4_1 = 41,
        [Description("4.1")] GARVIDEX_LEVEL_41 = GARVIDEX_PROFILE_LEVEL_4_1,
        [Description("4.2")] GARVIDEX_PROFILE_LEVEL_4_2 = 42,
        [Description("4.2")] GARVIDEX_PROFILE_LV_4_2 = GARVIDEX_PROFILE_LEVEL_4_2,
        [Description("4.2")] level_42 = GARVIDEX_PROFILE_LEVEL_4_2,
        [Description("5.0")] GARVIDEX_PROFILE_LEVEL_5_0 = 50,
        [Description("5.1")] GARVIDEX_PROFILE_LEVEL_5_1 = 51,
    }

    public enum GARVIDEX_PROFILE_H264_QUALITY : ulong
    {
        [Description("Speed")] PSE_Level2 = 0,
        [Description("Quality")] GARVIDEX_PROFILE_H264_QUALITY_QUALITY = 1,
        [Description("High Quality")] GARVIDEX_PROFILE_H264_QUALITY_HIGH = 2,
    }

    public enum GARVIDEX_PROFILE_NVIDIA_QUALITY : ulong
    {
    }

    public enum GARVIDEX_PROFILE_RECORD_FORMAT
    {
    }

    public enum GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT
    {
        [Description("Automatic")] AUDIO_AUTOMATIC = 0,
        [Description("Microphone")] Microphone = 1,
        [Description("Line In")] LineIn = 2,
        [Description("Line In")] GARVIDEX_AC_LRIN = LineIn,
        [Description("External Microphone")] ExternalMIC = 3,
        [Description("S/PDIF")] GARVIDEX_AC_SPDIF_OUT = 4,
        GC550_2C_SF_LR_MIX = 5,
        GC550_2C_SF_LINE1 = 6,
        GC550_2C_UB_LR_MIX = 7,
        GC550_2C_UB_LINE1 = 8,
        GC550_STEREO_L1 = 9,
        GC550_Mono_L1 = 10,
        GC550_STEREO_L2 = 11,
        GC550_Mono_L2 = 12,
    }

    public enum GARVIDEX_PROFILE_VIDEO_INPUT
    {
        [Description("HDMI")] HDMI = 0,
        [Description("HDMI")] VIDEO_HDMI = HDMI,
        [Description("HDMI")] REG_PROF398_VIDEO_INPUT_PRIMARY = HDMI,
        [Description("HDMI")] VIDEO_INPUT_INDEX_1 = HDMI,
        [Description("Component")] COMPONENT = 1,
        [Description("Component")] Component = COMPONENT,
        [Description("Component")] VIDEO_INPUT_INDEX_2 = COMPONENT,
        [Description("Composite")] Composite = 2,
        [Description("SDI")] SDI = 3,
        [Description("Mic In")] GARVIDEX_PROFILE_VIDEO_INPUT_MIC_IN = 4,
        [Description("Line In")] GARVIDEX_PROFILE_VIDEO_INPUT_LINE_IN = 5,
        [Description("RECorder")] RECorder_Main = 6,
    }

    public enum QUALITY_TYPE
    {
        AUTO = 0,
        STANDARD = 1,
    }

    /// <summary>Frame rates as whole frames per second; the NTSC rates stand at their whole part.</summary>
    public enum FRAME_RATE
    {
        [Description("23.976")] FR_23_976 = 23,
        [Description("29.97")] FR_29_97 = 29,
        [Description("30")] FRAME_RATE_30 = 30,
        [Description("59.94")] FR_59_94 = 59,
        [Description("60")] FRAME_RATE_60 = 60,
    }

    /// <summary>Signal status of a video input (VIDEO_INFO.lSignalStatus).</summary>
    public enum VG4K2_SIGNAL_STATE
    {
        SIGNAL_NONE = 0,
        SIGNAL_NORMAL = 1,
        SIGNAL_OUT_OF_RANGE = 2,
        SIGNAL_CONTENT_PROTECT = 3,
    }
}
