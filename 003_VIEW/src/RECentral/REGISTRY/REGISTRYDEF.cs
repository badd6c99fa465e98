/*
 * Declares the key enumerations for webcam, device, hotkey, media profile, scene template, and
 * YouTube and Facebook stream settings, along with privacy, category and upload-target choices and
 * one struct that gathers a stream profile's fields. Every enum member except SaveRegDeviceInfo
 * carries a System.ComponentModel.Description string, read back by reflection on the enum field,
 * which holds text separate from the member name. Most enums number their members implicitly, so
 * inserting a member shifts the value of every later one. Some enums start at 1 or jump to fixed
 * values to open separate numeric ranges.
 */
using Controllayer;
using System;
using System.Collections.Concurrent;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Webcam keys are numbered from 1, so CK_TRANSPARENCY is 2 and CK_SPILL is 15. The value 0,
    /// which is the default for an unset field of this type, has no member.
    /// </summary>
    public enum REG_WEBCAMINFO_ATTRIBUTE
    {
        /// <summary>
        /// The Description text uses mixed case ("KeyingType") while the member uses upper snake
        /// case, so code that matches on the text and code that matches on the member name see
        /// different strings.
        /// </summary>
        [System.ComponentModel.Description("KeyingType")]
        KEYING_TYPE = 1,

        [System.ComponentModel.Description("CK_Transparency")]
        CK_TRANSPARENCY,

        [System.ComponentModel.Description("CK_YUV")]
        CK_YUV,

        [System.ComponentModel.Description("CK_Offset")]
        CK_OFFSET,

        [System.ComponentModel.Description("CK_Tolerance")]
        CK_TOLERANCE,

        [System.ComponentModel.Description("SC_Mode")]
        SC_MODE,

        [System.ComponentModel.Description("SC_Quality")]
        SC_QUALITY,

        [System.ComponentModel.Description("SC_SmoothLevel")]
        SC_SMOOTHLEVEL,

        [System.ComponentModel.Description("FilterSmoothLevel")]
        FILTER_SMOOTH_LEVEL,

        [System.ComponentModel.Description("FilterWhitenLevel")]
        FILTER_WHITEN_LEVEL,

        [System.ComponentModel.Description("FilterEnable")]
        FILTER_ENABLE,

        /// <summary>
        /// CK_RGB, CK_RGBOFFSET, CK_SMOOTH and CK_SPILL come after the filter members and take 12
        /// to 15. Adding a member above them renumbers all four.
        /// </summary>
        [System.ComponentModel.Description("CK_RGB")]
        CK_RGB,

        [System.ComponentModel.Description("CK_RGBOffset")]
        CK_RGBOFFSET,

        [System.ComponentModel.Description("CK_Smooth")]
        CK_SMOOTH,

        [System.ComponentModel.Description("CK_SPILL")]
        CK_SPILL,
    }

    /// <summary>
    /// Device keys are numbered from 1. Values run 1 to 6, skip 7, then continue from
    /// STREAM_QUALITY = 8 up to SaveRegDeviceInfo at 46.
    /// </summary>
    public enum REG_DEVICEINFO_ATTRIBUTE
    {
        [System.ComponentModel.Description("RecProfile")]
        RECORD_PROFILE = 1,

        [System.ComponentModel.Description("RecDefVideoName")]
        RECORD_DEF_VIDEO_NAME,

        [System.ComponentModel.Description("RecQuality")]
        RECORD_QUALITY,

        [System.ComponentModel.Description("RecPicTime")]
        RECORD_PICTIME,

        [System.ComponentModel.Description("RecPicBack")]
        RECORD_PICBACK,

        /// <summary>
        /// STREAM_PROFILE is 6 and the next member is pinned to 8, so no member has 7. One member
        /// inserted here would take 7, and a second would duplicate STREAM_QUALITY's 8, which C#
        /// accepts without error.
        /// </summary>
        [System.ComponentModel.Description("StreamProfile")]
        STREAM_PROFILE,

        /// <summary>
        /// The explicit 8 restarts implicit numbering: MIC_NAME becomes 9, MIC_ENABLE 10, and so
        /// on. Members after this point therefore keep their values when members above it change.
        /// </summary>
        [System.ComponentModel.Description("StreamQuality")]
        STREAM_QUALITY = 8,

        [System.ComponentModel.Description("MicName")]
        MIC_NAME,

        [System.ComponentModel.Description("MicEnable")]
        MIC_ENABLE,

        [System.ComponentModel.Description("RecAir")]
        REC_AIR_PAGE,

        [System.ComponentModel.Description("StreamDump")]
        STREAM_DUMP,

        [System.ComponentModel.Description("VideoInput")]
        RECORD_VIDEO_INPUT,

        [System.ComponentModel.Description("AudioInput")]
        RECORD_AUDIO_INPUT,

        [System.ComponentModel.Description("AudioInputName")]
        RECORD_AUDIO_INPUT_NAME,

        [System.ComponentModel.Description("LiveEditingEnable")]
        LIVEEDITING_ENABLE,

        [System.ComponentModel.Description("MixerMicVolume")]
        MIXER_MIC_VOLUME,

        [System.ComponentModel.Description("MixerAuxVolume")]
        MIXER_AUX_VOLUME,

        [System.ComponentModel.Description("MacColorEnable")]
        MAC_COLOR_ENABLE,

        /* StreamProfileInfo */
        [System.ComponentModel.Description("VideoFormat")]
        VIDEO_FORMAT,

        [System.ComponentModel.Description("VideoResolution")]
        VIDEO_RESOLUTION,

        [System.ComponentModel.Description("VideoFPS")]
        VIDEO_FPS,

        /// <summary>
        /// RECORD_QUALITY_INDEX (23) is a separate member from RECORD_QUALITY (3), each with its
        /// own Description. The BACKUP_ and STREAM_ quality and quality-index members form similar
        /// pairs.
        /// </summary>
        [System.ComponentModel.Description("RecQualityIndex")]
        RECORD_QUALITY_INDEX,

        [System.ComponentModel.Description("BackupProfile")]
        BACKUP_PROFILE,

        [System.ComponentModel.Description("BackupQuality")]
        BACKUP_QUALITY,

        [System.ComponentModel.Description("BackupQualityIndex")]
        BACKUP_QUALITY_INDEX,

        [System.ComponentModel.Description("StreamQualityIndex")]
        STREAM_QUALITY_INDEX,

        [System.ComponentModel.Description("StreamQualityProfile")]
        STREAM_QUALITY_PROFILE,

        [System.ComponentModel.Description("EnableBuffer")]
        ENABLE_BUFFER,

        [System.ComponentModel.Description("EnableDxva")]
        ENABLE_DXVA,

        [System.ComponentModel.Description("RecAirMultiAir")]
        REC_AIR_MULTI_AIR_PAGE,

        [System.ComponentModel.Description("MultiStreamProfileName")]
        MULTI_STREAM_PROFILE_NAME,

        [System.ComponentModel.Description("IsAutoModify")]
        IS_AUTO_MODIFY,

        [System.ComponentModel.Description("VideoFormatForPIP")]
        VIDEO_FORMAT_FOR_PIP,

        [System.ComponentModel.Description("IsFullScreenHideRecentral")]
        IS_FULL_SCREEN_HIDE_RECENTRAL,

        [System.ComponentModel.Description("SpeedTestResult")]
        SPEED_TEST_RESULT,

        /// <summary>
        /// LED_SETTING_VALUE sits at 37 and the other LED members at 40 to 43, with
        /// HDMI_COLOR_RANGE (38) and HDR_MAX_LIGHT (39) between them.
        /// </summary>
        [System.ComponentModel.Description("LedSettingValue")]
        LED_SETTING_VALUE,

        [System.ComponentModel.Description("HdmiColorRange")]
        HDMI_COLOR_RANGE,

        [System.ComponentModel.Description("HdrMaxLight")]
        HDR_MAX_LIGHT,

        [System.ComponentModel.Description("LedColorSpeedSetting")]
        LED_COLOR_SPEED_SETTING,

        [System.ComponentModel.Description("LedLightSetting")]
        LED_LIGHT_SETTING,

        [System.ComponentModel.Description("LedColorSelectSetting")]
        LED_COLOR_SELECT_SETTING,

        [System.ComponentModel.Description("LedCustomColorSetting")]
        LED_CUSTOM_COLOR_SETTING,

        [System.ComponentModel.Description("InstantHightlight")]
        INSTANTHIGHTLIGHT_ENABLE,

        /// <summary>
        /// FLASH_BACK_TIME_RANGE (45) is the last member with a Description. SaveRegDeviceInfo
        /// after it takes 46 and has none, so reading its Description attribute finds nothing.
        /// </summary>
        [System.ComponentModel.Description("FlashBackTimeRange")]
        FLASH_BACK_TIME_RANGE,        

        // following variable add for condition, do not put into setDeviceInfo
        SaveRegDeviceInfo
    }

    /// <summary>
    /// Hotkey behaviour keys are numbered 1 to 4, PRESS_OPEN through PRESS_HOLD, and no member is
    /// 0.
    /// </summary>
    public enum REG_DEVICEINFO_HOTKEY
    {
        [System.ComponentModel.Description("PressOpen")]
        PRESS_OPEN = 1,

        [System.ComponentModel.Description("CheckAction")]
        CHECK_ACTION,

        [System.ComponentModel.Description("PressAction")]
        PRESS_ACTION,

        [System.ComponentModel.Description("PressHold")]
        PRESS_HOLD
    }

    /// <summary>
    /// Keys come in pairs starting at 0. Each even value is an IsEnable flag (0, 2, 4, 6) and the
    /// odd value after it is the matching key (1, 3, 5, 7), so the record-video pair is 0 and 1 and
    /// the snapshot pair is 4 and 5.
    /// </summary>
    public enum REG_HOTKEY
    {
        [System.ComponentModel.Description("RecordVideoHotkeyIsEnable")]
        HOTKEY_REC_VIDEO_ISENABLE,

        [System.ComponentModel.Description("RecordVideoHotkey")]
        HOTKEY_REC_VIDEO,

        [System.ComponentModel.Description("RecordVoiceHotkeyIsEnable")]
        HOTKEY_REC_VOICE_ISENABLE,

        [System.ComponentModel.Description("RecordVoiceHotkey")]
        HOTKEY_REC_VOICE,

        [System.ComponentModel.Description("SnapshotHotkeyIsEnable")]
        HOTKEY_SNAPSHOT_ISENABLE,

        [System.ComponentModel.Description("SnapshotHotkey")]
        HOTKEY_SNAPSHOT,

        [System.ComponentModel.Description("RealtimeEditHotkeyIsEnable")]
        HOTKEY_REALTIME_EDIT_ISENABLE,

        [System.ComponentModel.Description("RealtimeEditHotkey")]
        HOTKEY_REALTIME_EDIT
    }

    /// <summary>
    /// Media profile keys run 0 to 4, and each Description repeats its member name exactly, so for
    /// this enum the name and the text coincide.
    /// </summary>
    public enum REG_MEDIA_PROFILE
    {
        [System.ComponentModel.Description("NAME")]
        NAME,

        [System.ComponentModel.Description("TITLE")]
        TITLE,

        [System.ComponentModel.Description("DESCRIPTION")]
        DESCRIPTION,

        [System.ComponentModel.Description("TAG")]
        TAG,

        [System.ComponentModel.Description("CATEGORY")]
        CATEGORY
    }

    /// <summary>
    /// Keys fall into three explicit ranges: WIDTH = 0 up to REAL_DEV_NAME at 71, ACTIVEWEBCAM =
    /// 101 to 106, and SCENETEMPLATEINDEX = 1001 to 1004. The range a value falls in tells which
    /// group it belongs to.
    /// </summary>
    public enum SCENETEMPLATEATTRIBUTE
    {
        [System.ComponentModel.Description("Width")]
        WIDTH = 0,

        [System.ComponentModel.Description("Height")]
        HEIGHT, 

        [System.ComponentModel.Description("Top")]
        TOP, 

        [System.ComponentModel.Description("Left")]
        LEFT,

        [System.ComponentModel.Description("Index")]
        INDEX,

        [System.ComponentModel.Description("DisplayName")]
        DISPLAYNAME,

        /// <summary>
        /// PIPTYPE (6) carries the Description "Type", not text built from its name. Other members
        /// whose text differs from their name include PLAYBACK_CURRENT_TIME ("CurrentPlaybackTime")
        /// and TEXT_SPEED ("TextMarqueeSpeed").
        /// </summary>
        [System.ComponentModel.Description("Type")]
        PIPTYPE,

        [System.ComponentModel.Description("KeepPosition")]
        KEEPPOSITION,

        [System.ComponentModel.Description("KeepRatio")]
        KEEPRATIO,

        [System.ComponentModel.Description("Opacity")]
        OPACITY,

        [System.ComponentModel.Description("PlaybackStartTime")]
        PLAYBACK_STARTTIME,

        [System.ComponentModel.Description("PlaybackEndTime")]
        PLAYBACK_ENDTIME,

        [System.ComponentModel.Description("PlaybackModeEndStream")]
        PLAYBACK_MODE_ENDSTREAM,

        [System.ComponentModel.Description("PlaybackModeAuto")]
        PLAYBACK_MODE_AUTO,

        [System.ComponentModel.Description("PlaybackFromStartPoint")]
        PLAYBACK_FROM_START_POINT,

        [System.ComponentModel.Description("PlaybackStreaming")]
        PLAYBACK_STREAMING,

        [System.ComponentModel.Description("PlaybackVol")]
        PLAYBACK_VOL,

        [System.ComponentModel.Description("CurrentPlaybackTime")]
        PLAYBACK_CURRENT_TIME,

        [System.ComponentModel.Description("PlaybackMute")]
        PLAYBACK_MUTE,

        [System.ComponentModel.Description("TextFontItalic")]
        TEXT_FONT_ITALIC,

        [System.ComponentModel.Description("TextFontStrikeout")]
        TEXT_FONT_STRIKEOUT,

        [System.ComponentModel.Description("TextUnderline")]
        TEXT_UNDERLINE,

        [System.ComponentModel.Description("TextContent")]
        TEXT_CONTENT,

        [System.ComponentModel.Description("TextAppearTime")]
        TEXT_APPEARTIME,

        [System.ComponentModel.Description("TextIntervalTime")]
        TEXT_INTERVALTIME,

        [System.ComponentModel.Description("TextAnimationType")]
        TEXT_ANIMATION_TYPE,

        [System.ComponentModel.Description("TextBKColor")]
        TEXT_BKCOLOR,

        [System.ComponentModel.Description("TextDirection")]
        TEXT_DIRECTION,

        [System.ComponentModel.Description("TextEdgeColor")]
        TEXT_EDGECOLOR,

        [System.ComponentModel.Description("TextEdgeWeight")]
        TEXT_EDGE_WEIGHT,

        [System.ComponentModel.Description("TextFontColor")]
        TEXT_FONTCOLOR,

        [System.ComponentModel.Description("TextFontTransparency")]
        TEXT_FONT_TRANSPARENCY,

        [System.ComponentModel.Description("TextFontWeight")]
        TEXT_FONT_WEIGHT,

        [System.ComponentModel.Description("TextHorizontalAlign")]
        TEXT_HORIZONTAL_ALIGN,

        [System.ComponentModel.Description("TextMarqueeLineCount")]
        TEXT_MARQUEE_LINE,

        [System.ComponentModel.Description("TextMarqueeSpeed")]
        TEXT_SPEED,

        [System.ComponentModel.Description("TextMarqueeStartTime")]
        TEXT_STARTTIME,

        [System.ComponentModel.Description("TextBKTransparency")]
        TEXT_BK_TRANSPARENCY,

        [System.ComponentModel.Description("TextVerticalAlign")]
        TEXT_VERTICAL_ALIGN,

        [System.ComponentModel.Description("TextIntervalSymbol")]
        TEXT_INTERVAL_SYMBOL,

        [System.ComponentModel.Description("TextFontType")]
        TEXT_FONTTYPE,

        [System.ComponentModel.Description("WebUrl")]
        WEB_WEBURL,

        [System.ComponentModel.Description("CSS")]
        WEB_CSS,

        [System.ComponentModel.Description("WebCustom")]
        WEB_WEBCUSTOM,

        [System.ComponentModel.Description("WebAutoResize")]
        WEB_AUTORESIZE,

        [System.ComponentModel.Description("WebResizeLevel")]
        WEB_RESIZELEVEL,

        /// <summary>
        /// WEB_INNERWIDTH, WEB_INNERHEIGHT and DTAONOFF (46 to 48) still hold their places.
        /// Removing them would lower every later value in this range, for example REAL_DEV_NAME
        /// from 71 to 68.
        /// </summary>
        [System.ComponentModel.Description("WEB_INNERWIDTH")]// Deprecated
        WEB_INNERWIDTH, 

        [System.ComponentModel.Description("WEB_INNERHEIGHT")]// Deprecated
        WEB_INNERHEIGHT,

        [System.ComponentModel.Description("IsDTAOpen")]// Deprecated
        DTAONOFF,

        [System.ComponentModel.Description("TextExistTime")]
        TEXT_EXISTTIME,

        [System.ComponentModel.Description("MirrorStatus")]
        VIDEO_MIRROR_STATUS,

        [System.ComponentModel.Description("ClipTop")] 
        CLIP_TOP,

        [System.ComponentModel.Description("ClipLeft")]
        CLIP_LEFT,

        [System.ComponentModel.Description("ClipBottom")]
        CLIP_BOTTOM,

        [System.ComponentModel.Description("ClipRight")]
        CLIP_RIGHT,

        [System.ComponentModel.Description("WEB_APResolutionWidth")]
        WEB_APResolutionWidth,

        [System.ComponentModel.Description("WEB_APResolutionHeight")]
        WEB_APResolutionHeight,

        /// <summary>
        /// The DTV_ keys appear in two runs, 57 to 60 and 63 to 70, with IS_SOURCE_HIDDEN (61) and
        /// CUSTOMNAME (62) between them.
        /// </summary>
        [System.ComponentModel.Description("DTV_FPS")]
        DTV_FPS,

        [System.ComponentModel.Description("DTV_MonitorName")]
        DTV_MonitorName,

        [System.ComponentModel.Description("DTV_PixelFormat")]
        DTV_PixelFormat,

        [System.ComponentModel.Description("DTV_FriendlyName")]
        DTV_FriendlyName,

        [System.ComponentModel.Description("IsHidden")]
        IS_SOURCE_HIDDEN,

        [System.ComponentModel.Description("CustomName")]
        CUSTOMNAME,

        [System.ComponentModel.Description("DTV_StartPoint_X_Ratio")]
        DTV_STARTPOINT_X_RATIO,

        [System.ComponentModel.Description("DTV_StartPoint_Y_Ratio")]
        DTV_STARTPOINT_Y_RATIO,

        [System.ComponentModel.Description("DTV_Height_Ratio")]
        DTV_HEIGHT_RATIO,

        [System.ComponentModel.Description("DTV_Width_Ratio")]
        DTV_WIDTH_RATIO,

        [System.ComponentModel.Description("DTV_Mode")]
        DTV_MODE,

        [System.ComponentModel.Description("DTV_Application_Name")]
        DTV_APPLICATION_NAME,

        [System.ComponentModel.Description("DTV_Application_Path")]
        DTV_APPLICATION_PATH,

        [System.ComponentModel.Description("DTV_Process_Name")]
        DTV_PROCESS_NAME,

        /// <summary>
        /// REAL_DEV_NAME at 71 is the last implicit value before the jump. Up to 29 more members
        /// could follow (72 to 100) before the next would take 101 and duplicate ACTIVEWEBCAM.
        /// </summary>
        [System.ComponentModel.Description("RealDeviceName")]
        REAL_DEV_NAME,

        // scene template type
        [System.ComponentModel.Description("ActiveWebCam")]
        ACTIVEWEBCAM = 101,

        [System.ComponentModel.Description("ActiveSceneTemplate")]
        ACTIVESCENETEMPLATE,

        [System.ComponentModel.Description("EnableSceneTemplate")]
        ENABLESCENETEMPLATE,

        /// <summary>
        /// SCENETEMPLETEHOTKEY, SCENETEMPLETEHOTKEYVALUE and SCENETEMPLETEHOTKEYMODIFIER take 104,
        /// 105 and 106, in that order.
        /// </summary>
        [System.ComponentModel.Description("SceneTemplateHotkey")]
        SCENETEMPLETEHOTKEY,

        [System.ComponentModel.Description("SceneTemplateHotkeyValue")]
        SCENETEMPLETEHOTKEYVALUE,

        [System.ComponentModel.Description("SceneTemplateHotkeyModifier")]
        SCENETEMPLETEHOTKEYMODIFIER,

        /// <summary>
        /// Pinning this group to 1001 keeps it clear of the 101 block, through
        /// SCENETEMPLASTRESOLUTION at 1004. That block can grow by up to 894 members (107 to 1000)
        /// before the values collide.
        /// </summary>
        [System.ComponentModel.Description("STIndex")]
        SCENETEMPLATEINDEX = 1001,

        [System.ComponentModel.Description("STName")]
        SCENETEMPLATENAME,

        [System.ComponentModel.Description("STActiveChild")]
        SCENETEMPLATEACTIVECHILD,

        [System.ComponentModel.Description("STLastResolution")]
        SCENETEMPLASTRESOLUTION
    }

    /// <summary>
    /// YouTube stream keys run 0 to 9. TAG (2) carries the plural text "Tags", unlike
    /// REG_MEDIA_PROFILE.TAG, whose text is "TAG".
    /// </summary>
    public enum STREAMYOUTUBEATTRIBUTE
    {
        [System.ComponentModel.Description("Title")]
        TITLE,

        [System.ComponentModel.Description("Description")]
        DESCRIPTION,

        [System.ComponentModel.Description("Tags")]
        TAG,

        [System.ComponentModel.Description("Category")]
        CATEGORY,

        [System.ComponentModel.Description("Privacy")]
        PRIVACY,

        /* only use in CRegStreamYoutubeInfo and CStreamYoutubeInfo now*/
        [System.ComponentModel.Description("IsEnableLowLatency")]
        ENABLE_LOW_LATENCY,

        /// <summary>
        /// ENABLE_EMBED, ENABLE_DVR and RECORD_FROM_START take 6, 7 and 8. Their Descriptions begin
        /// with "Is" while the member names do not.
        /// </summary>
        [System.ComponentModel.Description("IsEnableEmbed")]
        ENABLE_EMBED,

        [System.ComponentModel.Description("IsEnableDvr")]
        ENABLE_DVR,

        [System.ComponentModel.Description("IsRecordFromStart")]
        RECORD_FROM_START,

        /*LAB_YOUTUBE_2_UPDATE_TITLE_DESCRIPTION*/
        //extension function
        [System.ComponentModel.Description("EnableYoutube2UpdateTitleDescription")]
        ENABLE_U2B_2_UPDATE_TITLE_DESCRIPTION,
    }

    /// <summary>
    /// Facebook stream keys run 0 to 6. TITLE, DESCRIPTION and PRIVACY share names and texts with
    /// the YouTube enum but not all numbers: PRIVACY is 2 here and 4 there, so converting one enum
    /// to the other by number does not match members by name.
    /// </summary>
    public enum STREAM_FACEBOOK_ATTRIBUTE
    {
        [System.ComponentModel.Description("Title")]
        TITLE,

        [System.ComponentModel.Description("Description")]
        DESCRIPTION,

        [System.ComponentModel.Description("Privacy")]
        PRIVACY,

        [System.ComponentModel.Description("StreamID")]
        STREAMID,

        [System.ComponentModel.Description("StreamName")]
        STREAMNAME,

        [System.ComponentModel.Description("TargetType")]
        TARGETTYPE,

        [System.ComponentModel.Description("UserSelfCheckedLevelUp")]
        USERSELFCHECKEDLEVELUP,
    }

    /// <summary>
    /// Facebook privacy choices run 0 to 3, and member names and texts differ: UNLISTED carries
    /// "LAB_FRIENDS_OF_FRIENDS" and PRIVATE carries "LAB_ONLY_ME".
    /// </summary>
    public enum FACEBOOK_PRIVACY_TYPE
    {
        [System.ComponentModel.Description("LAB_ONLY_ME")]
        PRIVATE,

        [System.ComponentModel.Description("LAB_FRIENDS")]
        FRIENDS,

        [System.ComponentModel.Description("LAB_FRIENDS_OF_FRIENDS")]
        UNLISTED,

        [System.ComponentModel.Description("LAB_PUBLIC")]
        PUBLIC
    }

    /// <summary>
    /// Groups one stream profile's settings in a value type. In a default instance every string
    /// field is null rather than empty, bIsFtl is false and eStreamService holds 0.
    /// </summary>
    public struct StreamProfileInfo
    {
        public string strProfileName;
        public string strChannelName;
        public string strChannelId;

        public string strID;
        public string strPW;

        /// <summary>
        /// This plain struct has public fields and no methods, so nothing here keeps eStreamService
        /// consistent with which field group below is filled in.
        /// </summary>
        public STREAM_SERVICE eStreamService;

        /// <summary>
        /// The YouTube and Facebook settings sit side by side, and both fields exist in every
        /// profile regardless of eStreamService.
        /// </summary>
        public CRegStreamYoutubeInfo oYouTubeSetting;
        public CRegStreamFacebookLiveInfo oFacebookSetting;

        /* ftl */
        public bool bIsFtl;
        /// <summary>
        /// strTargetUrl, strAccestoken and strRefreshToken sit in the ftl group with bIsFtl, but no
        /// code in the struct ties them to that flag.
        /// </summary>
        public string strTargetUrl;
        public string strAccestoken;
        public string strRefreshToken;

        /* other service */
        public string strStreamKey;
        public string strStreamUrl;
    }

    /// <summary>
    /// YouTube privacy choices run 0 to 2. The same names have other numbers in
    /// FACEBOOK_PRIVACY_TYPE: UNLISTED is 1 here and 2 there, and PUBLIC is 2 here and 3 there.
    /// </summary>
    public enum YOUTUBE_PRIVACY_TYPE
    {
        [System.ComponentModel.Description("LAB_PRIVATE")]
        PRIVATE,

        [System.ComponentModel.Description("LAB_UNLISTED")]
        UNLISTED,

        [System.ComponentModel.Description("LAB_PUBLIC")]
        PUBLIC
    }

    /// <summary>
    /// Every member has an explicit value, so reordering members keeps their numbers. The values
    /// are not contiguous, so an int such as 3 or 21 cast to this type names no member.
    /// </summary>
    public enum YOUTUBE_CATEGORY_ID
    {
        [System.ComponentModel.Description("LAB_FILM_ANIMATION")]
        FILM_ANIMATION = 1,

        [System.ComponentModel.Description("LAB_AUTO_VEHICLES")]
        AUTO_VEHICLES = 2,

        [System.ComponentModel.Description("LAB_MUSIC")]
        MUSIC = 10,

        [System.ComponentModel.Description("LAB_PETS_ANIMALS")]
        PETS_ANIMALS = 15,

        [System.ComponentModel.Description("LAB_SPORTS")]
        SPORTS = 17,

        [System.ComponentModel.Description("LAB_TRAVEL_EVENTS")]
        TRAVEL_EVENTS = 19,

        [System.ComponentModel.Description("LAB_GAMING")]
        GAMING = 20,

        [System.ComponentModel.Description("LAB_PEOPLE_BLOGS")]
        PEOPLE_BLOGS = 22,

        [System.ComponentModel.Description("LAB_COMEDY")]
        COMEDY = 23,

        [System.ComponentModel.Description("LAB_ENTERTAINMENT")]
        ENTERTAINMENT = 24,

        [System.ComponentModel.Description("LAB_NEWS")]
        NEWS = 25,

        [System.ComponentModel.Description("LAB_DIY_HOWTO")]
        DIY_HOWTO = 26,

        [System.ComponentModel.Description("LAB_EDUCATION")]
        EDUCATION = 27,

        [System.ComponentModel.Description("LAB_SCIENCE_TECH")]
        SCIENCE_TECH = 28,

        [System.ComponentModel.Description("LAB_NONPROFITS_ACTIVISM")]
        NONPROFITS_ACTIVISM = 29
    }

    /// <summary>
    /// Upload targets are numbered 0 to 2 in declaration order, and each Description holds a
    /// capitalised site name.
    /// </summary>
    public enum UPLOADWEB
    {
        [System.ComponentModel.Description("Facebook")]
        FACEBOOK,
        [System.ComponentModel.Description("YouTube")]
        YOUTUBE,
        [System.ComponentModel.Description("Twitter")]
        TWITTER
    }
}
