// Stand-in for AverSystemInformation, the maker's system-information library (not in this repository and not to
// be had). 003's update checker fills an OsInfo itself from the registry and tags it with an OS_ENUM, and names
// the running Windows with a WindowsVersion; this holds those three types only. The OS_ENUM values follow the
// scheme the checker computes: Windows version x 10000 (6.0 Vista, 6.1 7, 6.3 8.1, 10.0), +100 on 64-bit; the
// WindowsVersion values are the major and minor version digits that the checker joins (6.1 -> 61, 10.0 -> 100).
namespace AverSystemInformation
{
    public enum OS_ENUM
    {
        OS_ERROR = -1,
        OS_NA = 0,
        OS_VISTA = 60000,
        OS_VISTA_X64 = 60100,
        OS_WIN7 = 61000,
        OS_WIN7_X64 = 61100,
        OS_WIN8 = 63000,
        OS_WIN8_X64 = 63100,
        OS_WIN10 = 100000,
        OS_WIN10_X64 = 100100
    }

    public enum WindowsVersion
    {
        ERROR = 0,
        WindowsVista = 60,
        Windows7 = 61,
        Windows8 = 62,
        Windows81 = 63,
        Windows10 = 100,
        WindowsInsider = 101
    }

    public class OsInfo
    {
        public OS_ENUM eTag;
        public string strOsFormatName;
        public string strOsProductName;
        public bool bIsX64;
        public string strReleaseId;
        public string strBuild;
        public string strCsdVersion;
        public string strException;
    }
}
