namespace RECentral
{
    /// <summary>
    /// What part of the capture UI RefreshUIStatus brings up to date.
    /// </summary>
    public enum REFRESH_UI_ACTION
    {
        UNKNOWN,
        REFRESH_ALL,
        REFRESH_RECORD,
        REFRESH_STREAM,
        REFRESH_EXPORT,
        REFRESH_GRAPH_INFO,
        REFRESH_DEVICE_STATE,
        REFRESH_ANIMATION_BUTTON,
        REFRESH_HDR_INFO,
        REFRESH_SOURCE_VIDEO_INFO,
        REFRESH_REC_PROFILE_INFO,
        REFRESH_BACKUP_PROFILE_INFO,
        REFRESH_AIR_PROFILE_INFO,
        REFRESH_STREAM_PROFILE
    }
}
