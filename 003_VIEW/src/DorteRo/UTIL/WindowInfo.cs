using System;

namespace DorteRo.UTIL
{
    /// <summary>
    /// The Windows version this runs on, as a WINDOWS_VERSION value.
    /// </summary>
    public static class WindowInfo
    {
        public static int WindowVersion
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                if (os.Platform != PlatformID.Win32NT || os.Version.Major != 6)
                    return (int)WINDOWS_VERSION.UNKNOWN;

                switch (os.Version.Minor)
                {
                    case 1:
                        return (int)WINDOWS_VERSION.WINDOWS_7;
                    case 2:
                        return (int)WINDOWS_VERSION.WINDOWS_8;
                    case 3:
                        return (int)WINDOWS_VERSION.WINDOWS_8_1;
                    default:
                        return (int)WINDOWS_VERSION.UNKNOWN;
                }
            }
        }
    }
}
