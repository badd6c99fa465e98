namespace RECentral.REGISTRY
{
    /*
     * Structures the registry classes fill from and save to the registry.
     * A new instance holds the defaults that are written when a value is missing.
     */
    public class CREG_YOUTUBE_PROFILE
    {
        public string strTitle = "";
        public string strDescription = "";
        public string strTags = "";
        public int nCategory = 0;
        public int nPrivacy = 0;
        public string strAccessToken = "";
        public string strRefreshToken = "";
        public string strScreenName = "";
    }

    public class CREG_FACEBOOK_PROFILE
    {
        public string strDescription = "";
        public int nPrivacy = 0;
        public string strAccessToken = "";
        public string strScreenName = "";
    }

    public class CREG_TWITTER_PROFILE
    {
        public string strDescription = "";
        public string strAccessToken = "";
        public string strAccessTokenSecret = "";
        public string strOauthToken = "";
        public string strOauthVerifier = "";
        public string strUserId = "";
        public string strScreenName = "";
    }

    public class CREG_USER_CULTURE
    {
        public string strCulture = "en-US";
    }

    public class CREG_USER_CURTAB
    {
        public int nCurTab = 0;
    }

    /// <summary>
    /// Hot keys of the settings page; a new instance holds the defaults (none set).
    /// </summary>
    public class CREG_USER_HOTKEY
    {
        public string strRecordVideoHotkey = "";
        public bool bRecordVideoHotkeyIsEnable = false;
        public string strRecordVoiceHotkey = "";
        public bool bRecordVoiceHotkeyIsEnable = false;
        public string strSnapshotHotkey = "";
        public bool bSnapshotHotkeyIsEnable = false;
        public string strRealtimeEditHotkey = "";
        public bool bRealtimeEditHotkeyIsEnable = false;
        public string strMicSpeakHotkey = "";
        public bool bMicSpeakHotkeyIsEnable = false;
        public string strMicSpeakDeviceName = "";
        public string strFullScreenHotkey = "";
        public bool bFullScreenHotkeyIsEnable = false;
        public string strInstanHighLightHotkey = "";
        public bool bInstanHighLightHotkeyIsEnable = false;
    }

    /// <summary>
    /// A media (upload) profile: its name is its registry key under MediaProfile.
    /// </summary>
    public class CMediaProfile
    {
        public CMediaProfile(string strName, string strTitle, string strDescription, string strTag, string strCategory)
        {
            Name = strName;
            Title = strTitle;
            Description = strDescription;
            Tag = strTag;
            Category = strCategory;
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }
        public string Category { get; set; }
    }
}
