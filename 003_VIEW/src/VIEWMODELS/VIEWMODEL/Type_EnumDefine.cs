/*
 * View-model enums for color-range choices and H264 profile item kinds, the latter explicitly
 * numbered.
 */
namespace VIEWMODELS.VIEWMODEL
{
    public enum EnumColorRange
    {
        Standard,
        Full,
        Auto,
        AP_Auto
    }

    enum H264_PROFILE_ITEM : int
    {
        Other = 0,
        Resolution = 1,
        Level = 2,
        FrameRate = 3,
        Encoder = 4
    }

}
