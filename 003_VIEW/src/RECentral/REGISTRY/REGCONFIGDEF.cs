namespace RECentral.REGISTRY
{
    /// <summary>
    /// Values CRegistryConfig keeps under SOFTWARE\DorteRo\RECentral 3 (the value name is the member's name).
    /// </summary>
    public enum REG_CONFIG
    {
        SAVE_FOLDER,
        DATABASE,
        DIRECTORY,
        TIME_GUILD,
        MUTE,
        FULL_SCREEN_MODE,
        CURRENT_DEVICE,
        CLIENTID,
        ENABLE_DXVA,
        LIVE_EDITING_LIMIT_TIME,
        FINAL_LIVE_EDITING_LIMIT_TIME,
        WND_LEFT,
        WND_TOP,
        WND_WIDTH,
        WND_HEIGHT,
        IS_GA_TEST,
        IS_DTA_ON,
        DTA_VOLUME,
        IS_PIN_TOP,
        GROUP_TYPE,
        VIEW_TYPE,
        SCCAP_MODE,
        SCCAP_SELECTION,
        SCCAP_ASPECT_RATIO
    }

    /// <summary>
    /// Values CRegistryAudioDevice keeps per audio device and for the audio mixer groups.
    /// </summary>
    public enum REG_AUDIO_DEVICEINFO
    {
        DISPLAYNAME,
        DEVICENAME,
        AUDIO_INPUT,
        IS_EXTERNAL,
        IS_INDIVIDUAL,
        IS_DEFAULT_MICROPHONE,
        ENABLE_PREVIEW,
        ENABLE_RECORD,
        AUDIO_MUTE,
        AUDIO_VOLUME,
        AUDIO_LATENCY,
        SAVE_MP3,
        IS_GROUP_PREVIEW_OFF,
        IS_CAPGROUP_RECORD_OFF,
        IS_EXTGROUP_RECORD_OFF,
        IS_DTA_RECORD,
        CAPGROUP_VOLUME,
        EXTGROUP_VOLUME
    }

    /*
     * The node argument of CRegistryConfig.Read/Write (RecVersion): 4 selects RECentral 4, any other
     * value RECentral 3. The callers name it in these ways; every REG_CONFIG value lives under RECentral 3
     * (SAVE_FOLDER, DIRECTORY and TIME_GUILD are read under one name and written under another), so each is 3.
     */
    public static class REG_ROOT
    {
        public const int USER = 3;
    }

    public static class REG_TYPE
    {
        public const int MACHINE = 3;
        public const int DATABASE = 3;
    }

    public static class REG_ACCESS_RIGHT
    {
        public const int INDEPENDENT = 3;
    }

    public static class REGKEY_PATH_TYPE
    {
        public const int RECENTRAL_NODE = 3;
    }

    public static class WRITE_TYPE
    {
        public const int HKCU_CAVDS = 3;
    }

    public static class RegLocation
    {
        public const int INDIVIDUAL = 3;
    }

    public static class EM_REG_TYPE
    {
        public const int PATH = 3;
    }
}
