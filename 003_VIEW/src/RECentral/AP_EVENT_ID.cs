namespace RECentral
{
    /// <summary>
    /// Events of the application that CEventManager registers and posts.
    /// </summary>
    public enum AP_EVENT_ID
    {
        SAMPLE,
        SIMPLY_MODE,
        REFLASH_DEVICE,
        REFLASH_PIPMODE_DEVICE,
        UI_MODE_CHANGED,
        RECORD_INFO,
        TIMESHIFT_INFO,
        INIT_TIMESHIFT_LIVEEDITING_COMPONENT,
        SNAPSHOT_FLASH,
        LIVEEDIT_EXPORT_FINISH,
        NETWORKUP,
        EVR_WINDOW_MOUSE_EVENT,
        CAPTURE_MODE_CHANGED_EVENT,
        RECORDAIR_TIMER,
        SIZELOCATIONCHANGED_EVENT,
        SHOW_UPLOAD_TASK_WINDOW
    }
}
