// Stand-in for SystemSoundDevice, a library of the system's sound devices (not in this repository and not
// served). RECentral asks it which playback and recording devices Windows takes by default (their endpoint ids
// and names), how many wave-in devices there are, and which default microphone is not an AVer device. It hands
// on to NAudio: the Windows Core Audio endpoints (NAudio.Wasapi) and the winmm wave-in count (NAudio.WinMM).
// Where Windows has no default device of a kind, the id and name are empty (GetDefaultSpeaker answers false).
// Off Windows Core Audio and winmm are absent and a query throws.
using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace SystemSoundDevice
{
    public static class AudioUtilities
    {
        // USB vendor id of AVer's devices, in the path of the device under an endpoint
        private const string AVER_VENDOR_ID = "VID_07CA";

        // endpoint property: the path of the device under the endpoint ("{1}.USB\VID_07CA&PID_...")
        private static readonly PropertyKey PKEY_ENDPOINT_DEVICE_PATH = new PropertyKey(new Guid("b3f8fa53-0004-438e-9003-51a46e139bfc"), 2);

        public static string GetDefaultSpeakerId()
        {
            return GetDefault(DataFlow.Render, device => device.ID);
        }

        public static string GetDefaultMicrophoneId()
        {
            return GetDefault(DataFlow.Capture, device => device.ID);
        }

        public static int GetWaveInDeviceCount()
        {
            return WaveInEvent.DeviceCount;
        }

        /// <summary>The default microphone, or, where that is an AVer device, the first other active one.</summary>
        public static string GetNonAverDefaultMicrophoneId()
        {
            using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
            {
                List<MMDevice> listDevice = enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).ToList();
                try
                {
                    string strDefaultId = GetDefault(DataFlow.Capture, device => device.ID);
                    MMDevice objDefault = listDevice.FirstOrDefault(x => x.ID == strDefaultId);
                    if (objDefault != null && !IsAverDevice(objDefault))
                        return objDefault.ID;
                    MMDevice objOther = listDevice.FirstOrDefault(x => !IsAverDevice(x));
                    return objOther == null ? string.Empty : objOther.ID;
                }
                finally
                {
                    listDevice.ForEach(x => x.Dispose());
                }
            }
        }

        internal static string GetDefault(DataFlow _eFlow, Func<MMDevice, string> _funcValue)
        {
            using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
            {
                if (!enumerator.HasDefaultAudioEndpoint(_eFlow, Role.Console))
                    return string.Empty;
                using (MMDevice device = enumerator.GetDefaultAudioEndpoint(_eFlow, Role.Console))
                {
                    return _funcValue(device) ?? string.Empty;
                }
            }
        }

        private static bool IsAverDevice(MMDevice _device)
        {
            PropertyStore properties = _device.Properties;
            if (!properties.Contains(PKEY_ENDPOINT_DEVICE_PATH))
                return false;
            string strPath = Convert.ToString(properties[PKEY_ENDPOINT_DEVICE_PATH].Value) ?? string.Empty;
            return strPath.IndexOf(AVER_VENDOR_ID, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    public static class SystemAudioSpeakerInfo
    {
        public static string GetDefaultDeviceId()
        {
            return AudioUtilities.GetDefaultSpeakerId();
        }

        public static string GetDefaultMicroDeviceId()
        {
            return AudioUtilities.GetDefaultMicrophoneId();
        }

        public static bool GetDefaultSpeaker(out string strName)
        {
            strName = AudioUtilities.GetDefault(DataFlow.Render, device => device.FriendlyName);
            return !string.IsNullOrEmpty(strName);
        }

        public static string GetDefaultMicroFrindlyName()
        {
            return AudioUtilities.GetDefault(DataFlow.Capture, device => device.FriendlyName);
        }
    }
}
