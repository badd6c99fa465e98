using System.Linq;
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
            regConfig.Write(REG_CONFIG.SAVE_FOLDER, @"D:\Recordings", (int)WRITE_TYPE.HKCU_CAVDS);
            Assert.Equal(@"D:\Recordings", regConfig.Read<string>(REG_CONFIG.SAVE_FOLDER, (int)REG_ACCESS_RIGHT.INDEPENDENT));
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
    }
}
