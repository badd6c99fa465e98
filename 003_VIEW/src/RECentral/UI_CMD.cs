namespace RECentral
{
    /// <summary>
    /// Commands of the video window's buttons; the command parameter carries the number (1 to 19).
    /// </summary>
    public enum UI_CMD
    {
        RECORD = 1,
        SNAPSHOT = 2,
        STANDARD_MODE = 3,
        FULLSCREEN_MODE = 4,
        LIVE_PSP = 5,
        BACKTIME_PSP = 6,
        LIVE_EDIT_CUT = 7,
        LIVE_EDIT_EXPORT = 8,
        LIVE_EDIT_EXPORT_STOP = 9,
        WEB_LINK = 10,
        STREAM_ON_OFF = 11,
        SHOW_FULLVERSION = 12
    }
}
