namespace RECentral.REGISTRY
{
    /// <summary>
    /// The settings page's values under SOFTWARE\DorteRo\RECentral 3\Setting, where the settings page writes them.
    /// </summary>
    public class CRegistrySettingPage
    {
        private const string PATH_SETTING = "\\Setting";
        private const string PATH_CULTURE = "\\Setting\\Culture";
        private const string PATH_HOTKEY = "\\Setting\\HotKey";
        private const string PATH_MIC = "\\Setting\\Mic";

        private static CRegistrySettingPage m_setting = new CRegistrySettingPage();

        public static CRegistrySettingPage Singleton
        {
            get { return m_setting; }
        }

        public CREG_USER_CULTURE GetCultureInfo()
        {
            CREG_USER_CULTURE culture = new CREG_USER_CULTURE();
            string strCulture = RegistryAdapter.Read<string>(PATH_CULTURE, "UserCulture");
            if (!string.IsNullOrEmpty(strCulture))
                culture.strCulture = strCulture;
            return culture;
        }

        public void SetCultureInfo(CREG_USER_CULTURE culture)
        {
            RegistryAdapter.Write(PATH_CULTURE, "UserCulture", culture.strCulture);
        }

        public CREG_USER_CURTAB GetCurTab()
        {
            CREG_USER_CURTAB curTab = new CREG_USER_CURTAB();
            int? nCurTab = RegistryAdapter.Read<int?>(PATH_SETTING, "UserCurtabindex");
            if (nCurTab.HasValue)
                curTab.nCurTab = nCurTab.Value;
            return curTab;
        }

        public CREG_USER_HOTKEY GetDefaultHotKeyInfo()
        {
            return new CREG_USER_HOTKEY();
        }

        public CREG_USER_HOTKEY GetHotKeyInfo()
        {
            CREG_USER_HOTKEY hotkey = new CREG_USER_HOTKEY();
            hotkey.strRecordVideoHotkey = ReadHotKey("RecordVideoHotkey", hotkey.strRecordVideoHotkey);
            hotkey.bRecordVideoHotkeyIsEnable = ReadHotKey("RecordVideoHotkeyIsEnable", hotkey.bRecordVideoHotkeyIsEnable);
            hotkey.strRecordVoiceHotkey = ReadHotKey("RecordVoiceHotkey", hotkey.strRecordVoiceHotkey);
            hotkey.bRecordVoiceHotkeyIsEnable = ReadHotKey("RecordVoiceHotkeyIsEnable", hotkey.bRecordVoiceHotkeyIsEnable);
            hotkey.strSnapshotHotkey = ReadHotKey("SnapshotHotkey", hotkey.strSnapshotHotkey);
            hotkey.bSnapshotHotkeyIsEnable = ReadHotKey("SnapshotHotkeyIsEnable", hotkey.bSnapshotHotkeyIsEnable);
            hotkey.strRealtimeEditHotkey = ReadHotKey("RealtimeEditHotkey", hotkey.strRealtimeEditHotkey);
            hotkey.bRealtimeEditHotkeyIsEnable = ReadHotKey("RealtimeEditHotkeyIsEnable", hotkey.bRealtimeEditHotkeyIsEnable);
            hotkey.strMicSpeakHotkey = ReadHotKey("MicSpeakHotkey", hotkey.strMicSpeakHotkey);
            hotkey.bMicSpeakHotkeyIsEnable = ReadHotKey("MicSpeakHotkeyIsEnable", hotkey.bMicSpeakHotkeyIsEnable);
            hotkey.strMicSpeakDeviceName = ReadHotKey("MicSpeakDisplayName", hotkey.strMicSpeakDeviceName);
            hotkey.strFullScreenHotkey = ReadHotKey("FullScreenHotkey", hotkey.strFullScreenHotkey);
            hotkey.bFullScreenHotkeyIsEnable = ReadHotKey("FullScreenHotkeyIsEnable", hotkey.bFullScreenHotkeyIsEnable);
            hotkey.strInstanHighLightHotkey = ReadHotKey("InstanHighLightHotkey", hotkey.strInstanHighLightHotkey);
            hotkey.bInstanHighLightHotkeyIsEnable = ReadHotKey("InstanHighLightHotkeyIsEnable", hotkey.bInstanHighLightHotkeyIsEnable);
            return hotkey;
        }

        public bool GetSaveMp3Info()
        {
            return RegistryAdapter.Read<bool>(PATH_MIC, "SaveasMP3");
        }

        public string GetUserNewPath()
        {
            return RegistryAdapter.Read<string>(PATH_SETTING, "NewSavePath");
        }

        public bool GetExportSingle()
        {
            return RegistryAdapter.Read<bool>(PATH_SETTING, "ExportSingle");
        }

        public void SetExportSingle(bool bEnable)
        {
            RegistryAdapter.Write(PATH_SETTING, "ExportSingle", bEnable);
        }

        public bool GetExportMulti()
        {
            return RegistryAdapter.Read<bool>(PATH_SETTING, "ExportMulti");
        }

        public void SetExportMulti(bool bEnable)
        {
            RegistryAdapter.Write(PATH_SETTING, "ExportMulti", bEnable);
        }

        private string ReadHotKey(string strKeyName, string strDefault)
        {
            string strValue = RegistryAdapter.Read<string>(PATH_HOTKEY, strKeyName);
            return strValue ?? strDefault;
        }

        private bool ReadHotKey(string strKeyName, bool bDefault)
        {
            int? nValue = RegistryAdapter.Read<int?>(PATH_HOTKEY, strKeyName);
            return nValue.HasValue ? nValue.Value != 0 : bDefault;
        }
    }
}
