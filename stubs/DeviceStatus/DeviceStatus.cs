// Stand-in for DeviceStatus, the maker's device-manager query library (not in this repository and not to be
// had). It asks Windows Management Instrumentation for the Plug and Play devices (Win32_PnPEntity) and sound
// devices (Win32_SoundDevice) whose device id holds the given vendor id, and reports each one's state as
// Device Manager shows it. WMI has no volume or mute of an audio endpoint, so AudioStatusStruct leaves them
// unset (Volume -1, unknown). Off Windows WMI is absent and a query throws, as the callers expect of a failure.
using System;
using System.Collections.Generic;
using System.Management;

namespace DeviceStatus
{
    public class DeviceStatusStruct
    {
        public string PnPID;
        public string DeviceName;
        public string ConfigManagerErrorCode;
        public string Status;
        public bool IsWorking;
    }

    public class AudioStatusStruct
    {
        public string PnPID;
        public string FriendlyName;
        public string Status;
        public string Flow;
        public bool IsMute;
        public int Volume = -1;
    }

    public static class DeviceStatusHelper
    {
        // Device Manager's error code 22: the device is disabled
        internal const uint CM_PROB_DISABLED = 22;

        public static List<DeviceStatusStruct> CheckDeviceStatus(string strVendorId)
        {
            return Query("SELECT PNPDeviceID, Name, ConfigManagerErrorCode, Status FROM Win32_PnPEntity WHERE PNPDeviceID LIKE '%" + Escape(strVendorId) + "%'");
        }

        // the cameras, imaging and media (sound, video and game controller) devices
        public static List<DeviceStatusStruct> CheckVideoAudioDeviceStatus()
        {
            return Query("SELECT PNPDeviceID, Name, ConfigManagerErrorCode, Status FROM Win32_PnPEntity WHERE PNPClass = 'Camera' OR PNPClass = 'Image' OR PNPClass = 'MEDIA'");
        }

        internal static string Escape(string strValue)
        {
            return (strValue ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private static List<DeviceStatusStruct> Query(string strQuery)
        {
            List<DeviceStatusStruct> list = new List<DeviceStatusStruct>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(strQuery))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    object oErrorCode = device["ConfigManagerErrorCode"];
                    list.Add(new DeviceStatusStruct
                    {
                        PnPID = Convert.ToString(device["PNPDeviceID"]),
                        DeviceName = Convert.ToString(device["Name"]),
                        ConfigManagerErrorCode = Convert.ToString(oErrorCode),
                        Status = Convert.ToString(device["Status"]),
                        IsWorking = oErrorCode != null && Convert.ToUInt32(oErrorCode) == 0
                    });
                }
            }
            return list;
        }
    }

    public static class AudioCheck
    {
        // bIncludeDisabled: list the disabled devices as well as the enabled ones
        public static List<AudioStatusStruct> CheckAudioDeviceStatus(string strVendorId, bool bIncludeDisabled)
        {
            List<AudioStatusStruct> list = new List<AudioStatusStruct>();
            string strQuery = "SELECT PNPDeviceID, Name, ConfigManagerErrorCode FROM Win32_SoundDevice WHERE PNPDeviceID LIKE '%" + DeviceStatusHelper.Escape(strVendorId) + "%'";
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(strQuery))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    object oErrorCode = device["ConfigManagerErrorCode"];
                    bool bDisabled = oErrorCode != null && Convert.ToUInt32(oErrorCode) == DeviceStatusHelper.CM_PROB_DISABLED;
                    if (bDisabled && !bIncludeDisabled)
                        continue;
                    list.Add(new AudioStatusStruct
                    {
                        PnPID = Convert.ToString(device["PNPDeviceID"]),
                        FriendlyName = Convert.ToString(device["Name"]),
                        Status = bDisabled ? "Disabled" : "Enabled"
                    });
                }
            }
            return list;
        }
    }
}
