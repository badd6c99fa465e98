/*
 * Plain data holder with six settable properties and no logic; no value is checked, defaulted or
 * kept consistent with another.
 */
using Controllayer;
namespace VIEW.WINDOW
{
    public class AVerUpdateInfo
    {
        public UpdateType InfoType { get; set; }
        public DeviceParam.AVDeviceType DeviceType { get; set; }
        public string NewVersion { get; set; }
        public string ReleaseNote { get; set; }
        public string UpdateLink { get; set; }
        public string DisplayName { get; set; }
    }
}
