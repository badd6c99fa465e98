/*
 * Shared enums for pages, installer state and product version, plus a struct for base-board text
 * fields. RECentralState.None is -1, so Install, Update and UnInstall are 0, 1 and 2.
 * RECentralVersion starts at 2, so RECentral4 is 4.
 */
namespace RECentral4_Installer.TOOL
{
    public struct BaseBoardInfo
    {
        public string strException;
        public string strId;
        public string strProductName;
        public string strVersion;
        public string strManufacturer;
    }

    public enum PageName
    {
        Install_HomePage = 0,
        Install_LicencePage,
        Install_PathSetting,
        Install_CustomPage,
        InstallPage,
        Install_Complete,
        Uninstall_HomePage,
        UninstallPage,
        Uninstall_Custom,
        Uninstall_Complete
    }

    public enum RECentralState { None = -1, Install, Update, UnInstall }

    public enum RECentralVersion { RECentral2 = 2, RECentral3, RECentral4 }
}
