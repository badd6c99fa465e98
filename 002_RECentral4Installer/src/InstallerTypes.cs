/*
 * Result enums for check, get and set operations, plus two structs holding the same five
 * install-entry strings. Each enum has FAIL = 0, so an uninitialized or default value reads as
 * FAIL.
 */
namespace RECentral4_Installer
{
    public enum CheckAndCreate { FAIL = 0, CHECK_SUCCESS, CREATE_SUCCESS }

    public enum GetValueStatus { FAIL = 0, SUCCESS }

    public enum SetValueStatus { FAIL = 0, SUCCESS }

    public struct DriverInfo
    {
        public string DisplayName;
        public string DisplayVersion;
        public string InstallLocation;
        public string InstallSource;
        public string UninstallString;
    }

    public struct InstallInfo
    {
        public string DisplayName;
        public string DisplayVersion;
        public string InstallLocation;
        public string InstallSource;
        public string UninstallString;
    }
}
