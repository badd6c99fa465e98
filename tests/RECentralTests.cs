using System;
using System.Collections.Generic;
using System.Linq;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using RECentral;
using RECentral.REGISTRY;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 003's settings kept in the registry, through the registry classes the pages use.
    /// </summary>
    public class RECentralTests
    {
        [Fact]
        public void SettingsPageValuesAreReadBackFromWhereThePageWritesThem()
        {
            TestRegistry.Fresh();
            CRegistrySettingPage page = CRegistrySettingPage.Singleton;
            Assert.Equal("en-US", page.GetCultureInfo().strCulture);

            // as CSettingsPage writes them
            CRegistryConfig regConfig = CRegistryConfig.Singleton;
            regConfig.Write("\\Setting\\HotKey", "RecordVideoHotkey", "Ctrl + R");
            regConfig.Write("\\Setting\\HotKey", "RecordVideoHotkeyIsEnable", true);
            regConfig.Write("\\Setting\\Culture", "UserCulture", "ja-JP");
            regConfig.Write("\\Setting\\Mic", "SaveasMP3", true);

            CREG_USER_HOTKEY hotkey = page.GetHotKeyInfo();
            Assert.Equal("Ctrl + R", hotkey.strRecordVideoHotkey);
            Assert.True(hotkey.bRecordVideoHotkeyIsEnable);
            Assert.False(hotkey.bSnapshotHotkeyIsEnable);
            Assert.Equal("", hotkey.strSnapshotHotkey);
            Assert.Equal("ja-JP", page.GetCultureInfo().strCulture);
            Assert.True(page.GetSaveMp3Info());
        }

        [Fact]
        public void ConfigValueWrittenUnderOneNodeNameIsReadUnderTheOthers()
        {
            TestRegistry.Fresh();
            CRegistryConfig regConfig = CRegistryConfig.Singleton;

            // MessageManager writes the save folder, CRecMain reads it under other names
            regConfig.Write(REG_CONFIG.SAVE_FOLDER, @"D:\Recordings", WRITE_TYPE.HKCU_CAVDS);
            Assert.Equal(@"D:\Recordings", regConfig.Read<string>(REG_CONFIG.SAVE_FOLDER, REG_ACCESS_RIGHT.INDEPENDENT));
            Assert.Equal(@"D:\Recordings", regConfig.Read<string>(REG_CONFIG.SAVE_FOLDER));

            regConfig.Write(REG_CONFIG.TIME_GUILD, 1, REGKEY_PATH_TYPE.RECENTRAL_NODE);
            Assert.Equal(1, regConfig.Read<int?>(REG_CONFIG.TIME_GUILD));
            Assert.Null(regConfig.Read<int?>(REG_CONFIG.TIME_GUILD, 4));
        }

        [Fact]
        public void SavedMediaProfileIsListedWithItsFields()
        {
            TestRegistry.Fresh();
            CRegistryMediaProfile.Singleton.SaveProfile(new CMediaProfile("trip", "Day one", "Mountains", "hike", "19"));

            CMediaProfile profile = CRegistryMediaProfile.Singleton.GetMediaProfileList().Single();
            Assert.Equal("trip", profile.Name); // Mono keeps registry key names in lower case
            Assert.Equal("Day one", profile.Title);
            Assert.Equal("Mountains", profile.Description);
            Assert.Equal("hike", profile.Tag);
            Assert.Equal("19", profile.Category);
            Assert.True(CRegistryMediaProfile.Singleton.IsProfileExist("trip"));
        }

        // a capture card as DirectShow names it; its registry key drops the backslashes
        private const string Card = @"@device:pnp:\\?\usb#vid_07ca&pid_0553#5&1b2c";
        private const string OtherCard = @"@device:pnp:\\?\pci#ven_1af2&dev_a001#4&9";

        [Fact]
        public void RecordProfilesOfACardAreMadeSavedChosenAndRemoved()
        {
            TestRegistry.Fresh();
            CRegistryProfile reg = CRegistryManager.Singleton.RegProfileInfo;

            // a card seen for the first time gets a default profile, with the default settings
            string strDefault = Assert.Single(reg.GetProfileNameList(Card, CRegistryProfile.CATEGORY.RECORD));
            Assert.Equal("default profile", strDefault.ToLowerInvariant());
            CREG_USER_PROFILE def = reg.GetProfileInfo(Card, strDefault);
            Assert.Equal(8000, def.nVideoBitrate);
            Assert.Equal("1920x1080", def.strResolution);

            // as the profile window saves a new one
            CREG_USER_PROFILE game = new CREG_USER_PROFILE(false)
            {
                strProfileName = "game", strResolution = "1280x720", nFPS = 60, nVideoBitrate = 12000, nVideoGOP = 120,
                nAudioBitrate = 320, nAudioChannel = 1, nBitDepth = 10,
            };
            reg.SaveProfileInfo(Card, game, CRegistryProfile.CATEGORY.RECORD);
            Assert.Contains("game", reg.GetProfileNameList(Card, CRegistryProfile.CATEGORY.RECORD));
            Assert.Empty(reg.GetProfileNameList(OtherCard, CRegistryProfile.CATEGORY.BACKUP));

            CREG_USER_PROFILE back = reg.GetProfileInfo(Card, "game");
            Assert.Equal("1280x720", back.strResolution);
            Assert.Equal(60, back.nFPS);
            Assert.Equal(12000, back.nVideoBitrate);
            Assert.Equal(120, back.nVideoGOP);
            Assert.Equal(320, back.nAudioBitrate);
            Assert.Equal(1, back.nAudioChannel);
            Assert.Equal(10, back.nBitDepth);

            // the card's last choice, as the capture page keeps it: a profile only with the user's own quality (3 and up)
            CRegistryDevice regDevice = CRegistryManager.Singleton.RegDeviceInfo;
            regDevice.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, "game");
            regDevice.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, 3);
            Assert.Equal("game", reg.GetLastSelectedProfileName(Card));
            regDevice.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, 2);
            Assert.Equal("", reg.GetLastSelectedProfileName(Card));
            Assert.Equal("", reg.GetLastSelectedProfileName(OtherCard, CRegistryProfile.CATEGORY.BACKUP));

            Assert.True(reg.RemoveProfileInfo(Card, "game"));
            Assert.DoesNotContain("game", reg.GetProfileNameList(Card, CRegistryProfile.CATEGORY.RECORD));
        }

        [Fact]
        public void StreamProfilesAreSharedByAllCardsWithTheirQualityAndAccountToken()
        {
            TestRegistry.Fresh();
            CRegistryProfile reg = CRegistryManager.Singleton.RegProfileInfo;

            // as the stream login window saves a Facebook profile and the quality dialog its own quality
            reg.SaveProfileInfo(Card, new CREG_USER_PROFILE(false)
            {
                strProfileName = "fb", eStreamService = STREAM_SERVICE.FACEBOOK, strUserID = "u1", strAccessToken = "tok1", strTitle = "Tonight",
            }, CRegistryProfile.CATEGORY.STREAM);
            reg.SaveQualityProfileInfo(Card, "fb", new CREG_USER_PROFILE(false) { strProfileName = "720p60", strResolution = "1280x720", nFPS = 60, nVideoBitrate = 4500 });
            CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE, "720p60", "fb");
            reg.SaveProfileInfo(Card, new CREG_USER_PROFILE(false) { strProfileName = "rtmp", eStreamService = STREAM_SERVICE.CUSTOM_RTMP, strUserPW = "key9" },
                CRegistryProfile.CATEGORY.STREAM);

            // another card finds them, the Facebook one with its token and the encoding of its quality
            Assert.Equal(new[] { "fb", "rtmp" }, reg.GetProfileNameList(OtherCard, CRegistryProfile.CATEGORY.STREAM).OrderBy(x => x));
            Assert.Equal(new[] { "720p60" }, reg.GetStreamQualityProfileNameList(OtherCard, "fb"));
            CREG_USER_PROFILE fb = reg.GetProfileInfo(OtherCard, "fb", CRegistryProfile.CATEGORY.STREAM);
            Assert.Equal(STREAM_SERVICE.FACEBOOK, fb.eStreamService);
            Assert.Equal("u1", fb.strUserID);
            Assert.Equal("tok1", fb.strAccessToken);
            Assert.Equal("Tonight", fb.strTitle);
            Assert.Equal("fb", fb.strProfileName);
            Assert.Equal("720p60", fb.strStreamQualityProfile);
            Assert.Equal("1280x720", fb.strResolution);
            Assert.Equal(60, fb.nFPS);
            Assert.Equal(4500, fb.nVideoBitrate);
            Assert.Equal("key9", reg.GetProfileInfo(OtherCard, "rtmp", CRegistryProfile.CATEGORY.STREAM).strUserPW);

            // signing out drops the account's token and keeps the profile
            Assert.True(reg.RemoveRegOauthKey(Card, fb, CRegistryProfile.CATEGORY.STREAM));
            Assert.False(reg.RemoveRegOauthKey(Card, fb, CRegistryProfile.CATEGORY.STREAM));
            CREG_USER_PROFILE signedOut = reg.GetProfileInfo(Card, "fb", CRegistryProfile.CATEGORY.STREAM);
            Assert.Equal("", signedOut.strAccessToken);
            Assert.Equal("u1", signedOut.strUserID);

            Assert.True(reg.RemoveProfileInfo(Card, "fb", CRegistryProfile.CATEGORY.STREAMQUALITY, "720p60"));
            Assert.Empty(reg.GetStreamQualityProfileNameList(Card, "fb"));
            Assert.True(reg.RemoveProfileInfo(Card, "fb", CRegistryProfile.CATEGORY.STREAM));
            Assert.Equal(new[] { "rtmp" }, reg.GetProfileNameList(Card, CRegistryProfile.CATEGORY.STREAM));
        }

        [Fact]
        public void MultiStreamProfileKeepsItsEncodersAndLosesADeletedAccount()
        {
            TestRegistry.Fresh();
            CRegistryProfile reg = CRegistryManager.Singleton.RegProfileInfo;
            CREG_MULTI_STREAM_INFO multi = new CREG_MULTI_STREAM_INFO { strMultiStreamProfileName = "both", nNetLimitation = 20000 };
            multi.oEncoderList.Add(new EncoderInfo { strResolution = "1920x1080", nFPS = 60, nVideoBitrate = 6000, nGop = 120 });
            multi.oEncoderList[0].StreamProfileInfoList.Add(new RegStreamInfo { StreamAccountID = "fb", nState = 1 });
            multi.oEncoderList[0].StreamProfileInfoList.Add(new RegStreamInfo { StreamAccountID = "yt", nState = 0 });
            multi.oEncoderList.Add(new EncoderInfo { strResolution = "1280x720", nFPS = 30, nVideoBitrate = 3000 });
            multi.oEncoderList[1].StreamProfileInfoList.Add(new RegStreamInfo { StreamAccountID = "tw", nState = 1 });
            reg.SaveMultiStreamProfileInfo(Card, multi);

            Assert.Equal(new[] { "both" }, reg.GetProfileNameList(OtherCard, CRegistryProfile.CATEGORY.MULTI_STREAM));
            CREG_MULTI_STREAM_INFO back = reg.GetMultiStreamProfileInfo(OtherCard, "both");
            Assert.Equal(20000, back.nNetLimitation);
            Assert.Equal(new[] { "1920x1080", "1280x720" }, back.oEncoderList.Select(x => x.strResolution));
            Assert.Equal(new[] { 60, 30 }, back.oEncoderList.Select(x => x.nFPS));
            Assert.Equal(new[] { 6000, 3000 }, back.oEncoderList.Select(x => x.nVideoBitrate));
            Assert.Equal(120, back.oEncoderList[0].nGop);
            Assert.Equal(new[] { "fb:1", "yt:0" }, back.oEncoderList[0].StreamProfileInfoList.Select(x => x.StreamAccountID + ":" + x.nState));

            // deleting the stream account "tw" takes it out, and its encoder, which streams nothing else
            Assert.True(reg.IsExistCurDelStreamProfile("tw"));
            reg.DeleteCurStreamProfileInMultiProfile("tw");
            Assert.False(reg.IsExistCurDelStreamProfile("tw"));
            Assert.True(reg.IsExistCurDelStreamProfile("yt"));
            Assert.Equal("1920x1080", Assert.Single(reg.GetMultiStreamProfileInfo(Card, "both").oEncoderList).strResolution);

            // a profile never saved has no encoders
            Assert.Empty(reg.GetMultiStreamProfileInfo(Card, "none").oEncoderList);
        }

        [Fact]
        public void CardSettingsAreReadBackAndHaveTheirDefaultsWhenAbsent()
        {
            TestRegistry.Fresh();
            CRegistryDevice reg = CRegistryManager.Singleton.RegDeviceInfo;

            // a new card: its quality from DefaultQuality, the rest the defaults
            reg.SetDefaultQuality(Card, 2);
            CREG_DEVICE_INFO info = reg.GetRegDeviceInfo(Card);
            Assert.Equal(GARVIDEX_DEVICE_QUALITY.Low_Quality, info.eQuality);
            Assert.Equal(0, info.nQualityIndex);
            Assert.False(info.bMicEnable);
            Assert.Equal("", info.strRecordProfile);
            Assert.Equal(0, info.nFlashBackTimeRange);
            Assert.Equal(2, reg.GetDefaultQuality(Card));
            Assert.Equal(0, reg.GetDefaultQuality(OtherCard));

            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, 0);
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE, true);
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, "Headset");
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE, true);
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.FLASH_BACK_TIME_RANGE, 30);
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE, true);
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE, "fb");
            reg.SetDefaultRecordQuality(Card, 4);
            info = reg.GetRegDeviceInfo(Card);
            Assert.Equal(GARVIDEX_DEVICE_QUALITY.High_Quality, info.eQuality);
            Assert.Equal(4, info.nQualityIndex);
            Assert.True(info.bMicEnable);
            Assert.Equal("Headset", info.strMicName);
            Assert.True(info.bRecAir);
            Assert.Equal(30, info.nFlashBackTimeRange);
            Assert.True(info.EnableLiveEditing);
            // the stream profile is the stream encoder's, for every card
            Assert.Equal("fb", info.strStreamProfile);
            Assert.Equal("fb", reg.GetRegDeviceInfo(OtherCard).strStreamProfile);
            Assert.False(reg.GetRegDeviceInfo(OtherCard).bMicEnable);

            // single values: sample buffer on unless switched off, the others nothing until set
            Assert.Equal(true, reg.GetRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.ENABLE_BUFFER));
            Assert.Null(reg.GetRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION));
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION, "3840x2160");
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS, 60);
            reg.SaveRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE, 1);
            Assert.Equal("3840x2160", reg.GetRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION));
            Assert.Equal(60, reg.GetRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS));
            Assert.Equal(1, reg.GetRegDeviceInfo(Card, REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE));
        }

        // an audio source of a scene as the mixer names it (a DirectShow moniker)
        private const string Mic = @"@device:cm:{33D9A762-90C8-11D0-BD43-00A0C911CE86}\wave:{5A1B}";

        [Fact]
        public void SceneAudioSourcesAreSavedListedAndReadBackAsTheMixerReloadsThem()
        {
            TestRegistry.Fresh();
            CRegistryAudioDevice reg = CRegistryManager.Singleton.RegAudioDevInfo;
            CRegAudioDeviceInfo info = new CRegAudioDeviceInfo
            {
                strDisplayName = Mic, strDeviceName = "USB Microphone", strAudioInput = "Line In", bPreview = false, bMute = true,
                nVolume = 70, nLatency = 40, bSaveMp3 = true, bIsIndividual = true,
            };
            reg.SaveRegAudioDeviceInfo("scene 1", Mic, info);
            // a change of one value, as the mixer item saves it
            reg.SaveRegAudioDeviceInfo("scene 1", Mic, REG_AUDIO_DEVICEINFO.AUDIO_VOLUME, 55);

            string strKey = Assert.Single(reg.GetAudioDeviceInfoList("scene 1"));
            CRegAudioDeviceInfo back = reg.GetRegAudioDeviceInfo("scene 1", strKey);
            Assert.Equal(Mic, back.strDisplayName);
            Assert.Equal("USB Microphone", back.strDeviceName);
            Assert.Equal("Line In", back.strAudioInput);
            Assert.False(back.bPreview);
            Assert.True(back.bRecord);
            Assert.True(back.bMute);
            Assert.Equal(55, back.nVolume);
            Assert.Equal(40, back.nLatency);
            Assert.True(back.bSaveMp3);
            Assert.True(back.bIsIndividual);
            Assert.Equal(55, reg.GetRegAudioDeviceInfo<int>("scene 1", Mic, REG_AUDIO_DEVICEINFO.AUDIO_VOLUME));
            Assert.Empty(reg.GetAudioDeviceInfoList("scene 2"));
        }

        [Fact]
        public void AudioMixerRules_DefaultsExternalSourcesGroupsAndScenesRenamedOrDeleted()
        {
            TestRegistry.Fresh();
            CRegistryAudioDevice reg = CRegistryManager.Singleton.RegAudioDevInfo;

            // nothing saved: shown, recorded, full volume; a preview value only once saved
            CRegAudioDeviceInfo none = reg.GetRegAudioDeviceInfo("scene 1", Mic);
            Assert.True(none.bPreview);
            Assert.True(none.bRecord);
            Assert.Equal(100, none.nVolume);
            bool bPreview = true;
            Assert.False(reg.GetRegAudioEnablePreviewValue("scene 1", Mic, ref bPreview));
            reg.SaveRegAudioDeviceInfo("scene 1", Mic, REG_AUDIO_DEVICEINFO.ENABLE_PREVIEW, false);
            Assert.True(reg.GetRegAudioEnablePreviewValue("scene 1", Mic, ref bPreview));
            Assert.False(bPreview);

            // an external source is kept for all scenes, not previewed until set
            reg.SaveRegAudioDeviceInfo("scene 1", "Lapel", REG_AUDIO_DEVICEINFO.IS_EXTERNAL, true, true);
            Assert.Equal("lapel", Assert.Single(reg.GetAudioExternalDeviceInfoList()).ToLowerInvariant());
            CRegAudioDeviceInfo lapel = reg.GetRegAudioDeviceInfo("scene 2", "Lapel", true);
            Assert.True(lapel.bIsExternal);
            Assert.False(lapel.bPreview);

            // the groups: record switches per scene, volumes for all scenes
            reg.SaveRegAudioMixerInfo("scene 1", new CRegAudioMixerInfo { bIsCapGroupRecordOff = true, nCapGroupVolume = 80, bIsExtGroupRecordOff = false, nExtGroupVolume = 60 });
            CRegAudioMixerInfo mixer = reg.GetRegAudioMixerInfo("scene 1");
            Assert.True(mixer.bIsCapGroupRecordOff);
            Assert.False(mixer.bIsExtGroupRecordOff);
            CRegAudioMixerInfo other = reg.GetRegAudioMixerInfo("scene 2");
            Assert.False(other.bIsCapGroupRecordOff);
            Assert.True(other.bIsExtGroupRecordOff);
            Assert.Equal(80, other.nCapGroupVolume);
            Assert.Equal(60, reg.GetRegAudioMixerInfo<int>("scene 2", REG_AUDIO_DEVICEINFO.EXTGROUP_VOLUME));
            reg.SetRegAudioMixerInfo("scene 2", REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF, true);
            bool bOff = false;
            Assert.True(reg.GetRegAudioMixerInfo("scene 2", REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF, ref bOff));
            Assert.True(bOff);

            // a renamed scene keeps its sources, a deleted one loses them
            reg.RenameRegKeyName("scene 1", "talk");
            Assert.Empty(reg.GetAudioDeviceInfoList("scene 1"));
            Assert.False(reg.GetRegAudioDeviceInfo("talk", Mic).bPreview);
            Assert.True(reg.GetRegAudioMixerInfo("talk").bIsCapGroupRecordOff);
            reg.DeleteAudioMixerInfo("talk");
            Assert.Empty(reg.GetAudioDeviceInfoList("talk"));
            reg.DeleteAudioDeviceInfo("scene 1", "Lapel", true);
            Assert.Empty(reg.GetAudioExternalDeviceInfoList());
        }

        [Fact]
        public void SceneTemplatesAreListedInIndexOrderWithTheActiveOne()
        {
            TestRegistry.Fresh();
            CRegistrySceneTempate reg = CRegistryManager.Singleton.RegSceneTemplate;
            Assert.False(reg.CheckSceneTemplateRootIsExist());
            Assert.True(reg.GetSceneTemplateRootInfo().EnableSceneTemplate);

            // as the scene list makes its first scene and the user adds more
            reg.SaveSceneTemplateRootInfo(new CRegSceneTemplateRootInfo { ActiveSceneTemplate = "Basic Scene", EnableSceneTemplate = false });
            for (int i = 0; i < 11; i++)
            {
                reg.SaveSceneTemplateInfo(i, new CRegSceneTemplateInfo { STIndex = i, STName = i == 0 ? "Basic Scene" : "Scene " + i, STActiveChild = i % 3, STLastResolution = "1920x1080" });
            }
            reg.SaveSceneTemplateInfo(-1, new CRegSceneTemplateInfo { STName = "none" });
            reg.SaveSceneTemplateRootInfo(SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE, "Scene 10");

            Assert.True(reg.CheckSceneTemplateRootIsExist());
            Assert.Equal(11, reg.GetSceneTemplateListCount());
            Assert.Equal(Enumerable.Range(0, 11).Select(i => i.ToString()), reg.GetSceneTemplateList());
            CRegSceneTemplateRootInfo root = reg.GetSceneTemplateRootInfo();
            Assert.Equal("Scene 10", root.ActiveSceneTemplate);
            Assert.False(root.EnableSceneTemplate);
            CRegSceneTemplateInfo ten = reg.GetSceneTemplateInfo(10);
            Assert.Equal("Scene 10", ten.STName);
            Assert.Equal(10, ten.STIndex);
            Assert.Equal(1, ten.STActiveChild);
            Assert.Equal("1920x1080", ten.STLastResolution);

            // renamed, as CRecMain does; a hot key, as the scene's model keeps it
            reg.SaveSceneTemplateInfo(2, SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME, "Talk");
            reg.SaveSceneTemplateInfo(2, SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEY, "Ctrl + 2");
            Assert.Equal("Talk", reg.GetSceneTemplateInfo(2).STName);
            Assert.Equal("Ctrl + 2", reg.GetSceneTemplateInfo(2, SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEY));

            reg.DeleteSceneTemplateInfo(5);
            reg.RemoveSceneTemplate("6");
            Assert.Equal(9, reg.GetSceneTemplateListCount());
        }

        [Fact]
        public void SceneSourceSettingsAreSavedAndReadBack()
        {
            TestRegistry.Fresh();
            CRegistrySceneTempate reg = CRegistryManager.Singleton.RegSceneTemplate;
            CRegSceneTemplateChildInfo child = new CRegSceneTemplateChildInfo
            {
                RatioWidth = 0.5, RatioHeight = 0.25, Top = 0.1, Left = 0.75, Index = 1, PIPType = PIP_TYPE.WEBCAM, DisplayName = "Cam 1",
                KeepRatio = true, KeepPosition = false, Opacity = 30, bIsSourceHidden = true, CustomName = "Face", RealDeviceName = "HD Webcam",
            };
            child.MirrorClipInfo.eStatus = AVER_VIDEO_MIRROR_STATUS.MIRROR_STATUS_VERTICAL;
            child.MirrorClipInfo.nClipTop = 10;
            child.MirrorClipInfo.nClipRight = 20;
            reg.SaveSceneTemplateChildInfo(3, 1, child);
            reg.SaveSceneTemplateChildInfo(3, 0, new CRegSceneTemplateChildInfo { RatioWidth = 1, RatioHeight = 1, PIPType = PIP_TYPE.AVER_DEVICE, CustomName = "Device" });

            Assert.Equal(new[] { "0", "1" }, reg.GetSceneTemplateChildList("3"));
            CRegSceneTemplateChildInfo back = reg.GetSceneTemplateChildInfo("3", "1");
            Assert.Equal(0.5, back.RatioWidth);
            Assert.Equal(0.25, back.RatioHeight);
            Assert.Equal(0.1, back.Top);
            Assert.Equal(0.75, back.Left);
            Assert.Equal(1, back.Index);
            Assert.Equal(PIP_TYPE.WEBCAM, back.PIPType);
            Assert.Equal("Cam 1", back.DisplayName);
            Assert.True(back.KeepRatio);
            Assert.False(back.KeepPosition);
            Assert.Equal(30, back.Opacity);
            Assert.True(back.bIsSourceHidden);
            Assert.Equal("Face", back.CustomName);
            Assert.Equal("HD Webcam", back.RealDeviceName);
            Assert.Equal(AVER_VIDEO_MIRROR_STATUS.MIRROR_STATUS_VERTICAL, back.MirrorClipInfo.eStatus);
            Assert.Equal(10, back.MirrorClipInfo.nClipTop);
            Assert.Equal(20, back.MirrorClipInfo.nClipRight);

            // one value at a time, as the source's model saves a move or a fade
            reg.SaveSceneTemplateChildInfo(3, 1, SCENETEMPLATEATTRIBUTE.LEFT, 0.125);
            reg.SaveSceneTemplateChildInfo(3, 1, SCENETEMPLATEATTRIBUTE.OPACITY, 80);
            reg.SaveSceneTemplateChildInfo(3, 1, SCENETEMPLATEATTRIBUTE.KEEPPOSITION, true);
            back = reg.GetSceneTemplateChildInfo("3", "1");
            Assert.Equal(0.125, back.Left);
            Assert.Equal(80, back.Opacity);
            Assert.True(back.KeepPosition);

            // a video's playback, a text's font, a web page's address
            reg.SaveSceneTemplateChildPlaybackSetting(3, 1, new CPIPPlaybackSetting { tsStartTime = TimeSpan.FromSeconds(5), tsEndTime = TimeSpan.FromMinutes(2), bAutoPlay = false, bPlayWhenStreaming = true, nPlaybackVol = 40, bIsMute = true });
            CPIPPlaybackSetting play = reg.GetSceneTemplateChildPlaybackSetting("3", "1");
            Assert.Equal(TimeSpan.FromSeconds(5), play.tsStartTime);
            Assert.Equal(TimeSpan.FromMinutes(2), play.tsEndTime);
            Assert.False(play.bAutoPlay);
            Assert.True(play.bPlayWhenStreaming);
            Assert.Equal(40, play.nPlaybackVol);
            Assert.True(play.bIsMute);
            reg.SaveSceneTemplateChildTextMarqueeInfo(3, 1, new CPIPTextMarqueeInfo { bstrMarquee = "Hello", strFontType = "Arial", bFontItalic = true });
            CPIPTextMarqueeInfo text = reg.GetSceneTemplateChildTextMarqueeInfo("3", "1");
            Assert.Equal("Hello", text.bstrMarquee);
            Assert.Equal("Arial", text.strFontType);
            Assert.True(text.bFontItalic);
            Assert.False(text.bFontUnderline);
            Assert.Equal(640, reg.GetSceneTemplateChildWebInfo("3", "0").dWebInnerWidth);
            Assert.Equal(60, reg.GetSceneTemplateChildDtvInfo("3", "0").nFPS);
            reg.SaveSceneTemplateChildWebInfo(3, 1, new CPIPWebInfo { WebUrl = "http://127.0.0.1/overlay", CSS = "body{}", bIsCustomCSS = true, dWebInnerWidth = 800, dWebInnerHeight = 600, dAPResolutionWidth = 1280, dAPResolutionHeight = 720 });
            CPIPWebInfo web = reg.GetSceneTemplateChildWebInfo("3", "1");
            Assert.Equal("http://127.0.0.1/overlay", web.WebUrl);
            Assert.True(web.bIsCustomCSS);
            Assert.Equal(800, web.dWebInnerWidth);
            Assert.Equal(720, web.dAPResolutionHeight);

            reg.DeleteSceneTemplateChildInfo(3, 1);
            Assert.Equal(new[] { "0" }, reg.GetSceneTemplateChildList("3"));
        }

        [Fact]
        public void UploadAccountsAndDetailsAreKeptPerSiteUntilSignOut()
        {
            TestRegistry.Fresh();
            CRegistryUploadFileProfile reg = CRegistryManager.Singleton.RegUploadFileProfileInfo;

            // nothing saved: empty details, no user
            CREG_YOUTUBE_PROFILE yt = reg.GetYoutubeProfile();
            Assert.Equal("", yt.strTitle);
            Assert.Equal(0, yt.nPrivacy);
            Assert.Equal("", reg.GetUploadProfileUserID(UPLOADWEB.YOUTUBE));

            // as the YouTube window saves the sign-in and the upload details
            reg.SaveOauthInfo(new CREG_YOUTUBE_PROFILE { strAccessToken = "ya29", strRefreshToken = "r1", strScreenName = "Rec Channel" });
            reg.SaveUploadProfile(new CREG_YOUTUBE_PROFILE { strTitle = "Run", strDescription = "Any%", strTags = "speedrun", nCategory = 20, nPrivacy = 2 });
            reg.SaveOauthInfo(new CREG_TWITTER_PROFILE { strAccessToken = "t1", strAccessTokenSecret = "s1", strUserId = "42", strScreenName = "rec" });
            reg.SaveUploadProfile(new CREG_FACEBOOK_PROFILE { strDescription = "Clip", nPrivacy = 1 });

            yt = reg.GetYoutubeProfile();
            Assert.Equal("Run", yt.strTitle);
            Assert.Equal("Any%", yt.strDescription);
            Assert.Equal("speedrun", yt.strTags);
            Assert.Equal(20, yt.nCategory);
            Assert.Equal(2, yt.nPrivacy);
            Assert.Equal("ya29", yt.strAccessToken);
            Assert.Equal("r1", yt.strRefreshToken);
            Assert.Equal("Rec Channel", reg.GetUploadProfileUserID(UPLOADWEB.YOUTUBE));
            CREG_TWITTER_PROFILE tw = reg.GetTwitterProfile();
            Assert.Equal("s1", tw.strAccessTokenSecret);
            Assert.Equal("42", tw.strUserId);
            Assert.Equal("rec", reg.GetUploadProfileUserID(UPLOADWEB.TWITTER));
            CREG_FACEBOOK_PROFILE fb = reg.GetFacebookProfile();
            Assert.Equal("Clip", fb.strDescription);
            Assert.Equal(1, fb.nPrivacy);
            Assert.Equal("", reg.GetUploadProfileUserID(UPLOADWEB.FACEBOOK));

            // signing out drops the token and the name, the details stay
            Assert.True(reg.RemoveRegUploadOauth(UPLOADWEB.YOUTUBE));
            Assert.Equal("", reg.GetUploadProfileUserID(UPLOADWEB.YOUTUBE));
            Assert.Equal("", reg.GetYoutubeProfile().strAccessToken);
            Assert.Equal("", reg.GetYoutubeProfile().strRefreshToken);
            Assert.Equal("Run", reg.GetYoutubeProfile().strTitle);
            Assert.True(reg.RemoveRegUploadOauth(UPLOADWEB.TWITTER));
            Assert.Equal("", reg.GetTwitterProfile().strUserId);
        }

        [Fact]
        public void CustomDispatcherRunsTheNextActionAfterOneThatThrows()
        {
            CustomDispatcher dispatcher = new CustomDispatcher { nSleepTime = 0 };
            dispatcher.Start();
            var done = new System.Threading.ManualResetEventSlim();
            dispatcher.PostTask(() => { throw new InvalidOperationException(); });
            dispatcher.PostTask(() => done.Set());
            Assert.True(done.Wait(5000));
            dispatcher.Shutdown();
        }

        [Fact]
        public void WebcamFaceFilterIsReadPerWebcamWithItsDefaults()
        {
            TestRegistry.Fresh();
            CRegistryWebcam reg = CRegistryManager.Singleton.RegWebcamInfo;
            const string cam = @"@device:pnp:\\?\usb#vid_046d&pid_0825#6&2";
            Assert.Equal(0u, reg.GetRegDeviceInfo<uint>(cam, REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE));
            Assert.Equal(4u, reg.GetRegDeviceInfo<uint>(cam, REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL));
            Assert.Equal(0u, reg.GetRegDeviceInfo<uint>(cam, REG_WEBCAMINFO_ATTRIBUTE.FILTER_WHITEN_LEVEL));
            Assert.Equal(45376u, reg.GetRegDeviceInfo<uint>(cam, REG_WEBCAMINFO_ATTRIBUTE.CK_RGB));
            Assert.Equal(30, reg.GetRegDeviceInfo<int>(cam, REG_WEBCAMINFO_ATTRIBUTE.CK_TOLERANCE));

            // SaveRegDeviceInfo writes the numbers as strings (REG_SZ), which Windows stores by their ToString()
            // and Mono's registry refuses: they are put there as Windows keeps them
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\RECentral 3\Device\@device:pnp:?usb#vid_046d&pid_0825#6&2\Webcam"))
            {
                key.SetValue("FilterEnable", "1");
                key.SetValue("FilterSmoothLevel", "7");
            }
            Assert.Equal(1u, reg.GetRegDeviceInfo<uint>(cam, REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE));
            Assert.Equal(7u, reg.GetRegDeviceInfo<uint>(cam, REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL));
            Assert.Equal(4u, reg.GetRegDeviceInfo<uint>("another cam", REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL));
        }
    }
}
