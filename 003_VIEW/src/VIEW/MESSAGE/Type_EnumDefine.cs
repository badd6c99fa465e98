/*
 * Two internal enums name warning kinds, one for functional warnings and one for preview warnings.
 */
namespace VIEW.MESSAGE
{
    enum EnumFunctionalWarningMessage
    {
        HDCP,
        DiskFull,
        DiskNotFound,
        Net
    }

    enum EnumPreviewWarningMessage
    {
        NoDevice,
        DeviceIsOccupied,
        NoSignal,
        SignalErrorWhileRecording,
        OutOfRange,
        Copp,
        /// <summary>
        /// DiskNotFound here is a different value from the functional enum's member of the same
        /// name.
        /// </summary>
        DiskNotFound,
        CaptureNoSignal,
        CaptureError
    }
}
