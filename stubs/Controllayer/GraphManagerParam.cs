// Stand-in for the graph-manager parameters of the capture-device control layer (assembly Controllayer):
// video formats, LED states and stream-buffer events of a capture graph, as RECentral names them.
using System.ComponentModel;

namespace Controllayer.GraphManagerParam
{
    /// <summary>Video formats a capture device can deliver (flags of its supported-format mask).</summary>
    public enum AVER_VIDEO_FORMAT : uint
    {
        [Description("NV12")] AVER_VIDEO_FORMAT_NV12 = 0x1,
        [Description("BGR8")] AVER_VIDEO_FORMAT_BGR8 = 0x2,
    }

    /// <summary>Output formats of a Dorvitec decoder (flags of its supported-format mask).</summary>
    public enum DORVITEC_VIDEO_FORMAT : uint
    {
        [Description("NV12")] DORVITEC_USE_NV12_OUTPUT = 0x1,
        [Description("G60")] DORVITEC_USE_G60_OUTPUT = 0x2,
    }

    public enum AVLED_STATUS
    {
        AVLED_IN_SWITCH,
        AVLED_PROCESSING,
        TemporaryChange,
    }

    public enum AVER_SBE_EVENT
    {
        VIDEO_DEVICE_STOP_CAPTURING,
    }

    public enum AV_AUDIO_SOURCE { LINE_IN, USB_AUDIOIN }

    public enum AVER_AUDIOMIX_EXTERNAL_SOURCE { NB, USB_AUDIOIN }
}
