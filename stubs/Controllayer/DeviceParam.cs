// Stand-in for the device parameters of the capture-device control layer (assembly Controllayer).
namespace Controllayer
{
    public static class DeviceParam
    {
        /// <summary>Kind of an AVer device.</summary>
        public enum AVDeviceType
        {
        }
    }
}
