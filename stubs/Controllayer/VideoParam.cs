// Stand-in for the video-file parameters of the capture-device control layer (assembly Controllayer):
// what RECentral's video editor hands it to preview and export a recorded file.
using Controllayer.REGISTRY.CONSTANCES;

namespace Controllayer.VideoParam
{
    public class VideoParameter
    {
        public string strFileName = string.Empty;
        public int nWidth;
        public int nHeight;
        public int nFps;
        public int nCodec;
        public int nVideoBitrate;
        public GARVIDEX_ENCODE_TYPE eEncoder;
        public GARVIDEX_PROFILE_H264_PROFILE eProfile;
        public GARVIDEX_PROFILE_H264_LEVEL eLevel;
        public GARVIDEX_ENCODE_BIT_DEPTH eBitdepth;
        public int nAudioBitrate;
        public int nAudioChannel;
        public int nAudioSamplerate;

        public void SetValue(VideoParameter _param)
        {
            strFileName = _param.strFileName;
            nWidth = _param.nWidth;
            nHeight = _param.nHeight;
            nFps = _param.nFps;
            nCodec = _param.nCodec;
            nVideoBitrate = _param.nVideoBitrate;
            eEncoder = _param.eEncoder;
            eProfile = _param.eProfile;
            eLevel = _param.eLevel;
            eBitdepth = _param.eBitdepth;
            nAudioBitrate = _param.nAudioBitrate;
            nAudioChannel = _param.nAudioChannel;
            nAudioSamplerate = _param.nAudioSamplerate;
        }
    }

    public enum VIDEO_INFO_CODEC { CODEC_AVC = 0, CODEC_HEVC = 1 }

    public enum VIDEO_INFO_BIT_DEPTH { BIT_DEPTH_10 = 10 }

    [System.Flags]
    public enum GARVIDEX_TRANSCODE_MODE
    {
        ERRC_TRANSORIGINAL = 0x1,
        ERRC_TRANS_SRC = 0x2,
        ERRC_TRANS_SDR = 0x4,
        ERRC_TRANS_HDR = 0x8,
    }

    public enum GARVIDEX_RC_MODE { ERCM_CBR, ERCM_VBR }

    /// <summary>Playback modes as RECentral's editor reads them (the int of StateParam.DeviceAction).</summary>
    public static class PLAY_MODE
    {
        public const int PLAY_MODE_PAUSE = (int)StateParam.DeviceAction.STATE_PAUSE;
    }
}
