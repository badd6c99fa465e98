/*
 * Public window-layer types: a struct that carries a screen-capture result, and enums for capture
 * mode, update outcomes and checks, device selection and feedback category.
 */
using System.ComponentModel;

namespace VIEW.WINDOW
{
    /// <summary>
    /// As a struct, its default instance has bIsSuccess false, an empty Rect and a null
    /// CurrentScreenInfo.
    /// </summary>
    public struct ScreenCaptureSetting
    {
        public bool bIsSuccess;
        public System.Windows.Rect Rect;
        public System.Windows.Forms.Screen CurrentScreenInfo;
        public string ScreenFriendlyName;
    }

    public enum ScreenCaptureMode
    {
        /// <summary>
        /// Unknown is zero, so it is the value of any default-initialized ScreenCaptureMode.
        /// </summary>
        [Description("UnKnow")]
        Unknown = 0,

        [Description("LAB_FULLSCREEN")]
        FullScreen = 1,

        [Description("LAB_CUSTOM")]
        RegionScreen = 2,

        [Description("LAB_SELECT_WINDOW_CAPTURE")]
        FollowWindow = 3,
    }

    public enum UpdateError
    {
        UpdateNotification,
        UpdateNeedless,
        NetworkUnresponsive
    }

    public enum DevSelectionType
    {
        None,
        CapDevice,
        CapAudioDev
    }

    /// <summary>
    /// The values are powers of two, so checks combine bitwise; for example, AP_CHECK | DR_CHECK is
    /// 5. No Flags attribute is declared.
    /// </summary>
    public enum UpdateType
    {
        NONE=0,
        AP_CHECK=1,
        FW_CHECK=2,
        DR_CHECK=4
    }

    public enum UpdateMode
    {
        Normal,
        NotInstallDriver,
        FirstTimeUpdate
    }


    public enum FeedbackClass
    {
        PROBLEM_REPORT,
        NEW_FUNCTION_ADVISE,
        OTHER
    }
}
