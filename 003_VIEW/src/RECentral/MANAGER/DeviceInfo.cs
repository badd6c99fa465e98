/*
 * Reads a device's driver version and driver provider name from the Windows registry by PnP
 * instance ID, and leaves the firmware-version lookup to subclasses. Both registry lookups take
 * the same two steps: the device's key under Enum gives a "Driver" value, which names a subkey
 * under Control\Class, and the wanted value is read from that subkey. One subclass returns fixed
 * text for firmware. The UVC subclass creates a native control instance and searches its device
 * list for a display name containing the instance part of the PnP ID. It then reads that device's
 * firmware through the native library.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text;

namespace RECentral.MANAGER
{
	/// <summary>
	/// Subclasses supply only the firmware lookup; the driver-version and provider-name lookups are
	/// shared static helpers.
	/// </summary>
	public abstract class DeviceInfo
	{
		public abstract string GetFirmwareVersion(string PnPID);

		public string GetDeviceDR(string PnPID)
		{
			return GetDriverVerEx(PnPID);
		}

		private static string GetDriverVerEx(string strDisplayName)
		{
			/* ******90xManager Function******
		* strDisplayname: pnpids like "USB\\VID_16C0&PID_2789&MI_00\\7&108955&002C001300&0000"
		* Return DriverVersion [string]
		*/
			return GetDriverVer(strDisplayName);
		}

		/// <summary>
		/// Returns "" when the ID is null or empty, when a key or value is missing, or when any
		/// exception is thrown, so callers cannot tell a missing driver from a failed read.
		/// </summary>
		private static string GetDriverVer(string strPnpID)
		{
			String strDriverVer = "";
			try
			{
				if (string.IsNullOrEmpty(strPnpID))
				{
					return strDriverVer;
				}

				String strConnPath = @"SYSTEM\CurrentControlSet\Enum\";
				String strDriverPath = @"SYSTEM\CurrentControlSet\Control\Class\";

				// Each '#' is turned into a backslash so that a '#'-separated ID maps onto the
				// same Enum key path as a backslash-separated one.
				String strPnpIDFilter = strPnpID.Replace("#", @"\");
				strConnPath = strConnPath + strPnpIDFilter;

				RegistryKey reg = Registry.LocalMachine.OpenSubKey(strConnPath);
				if (reg != null)
				{
					// The Driver value is a path relative to Control\Class, where the driver's
					// details for this device are stored.
					Object objDriverPath = reg.GetValue("Driver");
					if (objDriverPath != null)
					{
						strPnpIDFilter = objDriverPath.ToString();
						strDriverPath = strDriverPath + strPnpIDFilter;

						reg = Registry.LocalMachine.OpenSubKey(strDriverPath);
						if (reg != null)
						{
							Object objDriverVer = reg.GetValue("DriverVersion");
							if (objDriverVer != null)
							{
								strDriverVer = objDriverVer.ToString();
							}
						}
					}
				}
			}
			catch
			{
			}

			return strDriverVer;
		}

		public string GetDeviceProviderName(string PnPID)
		{
			return GetDriverProviderNameEx(PnPID);
		}

		private static string GetDriverProviderNameEx(string strDisplayName)
		{
			/* ******90xManager Function******
		* strDisplayname: pnpids like "USB\\VID_16C0&PID_2789&MI_00\\7&108955&002C001300&0000"
		* Return ProviderName [string]
		*/
			return GetDriverProviderName(strDisplayName);
		}

		/// <summary>
		/// Follows the same two registry steps as GetDriverVer but reads ProviderName, again
		/// returning "" on any miss or exception.
		/// </summary>
		private static string GetDriverProviderName(string strPnpID)
		{
			String strDriverProviderName = "";
			try
			{
				if (string.IsNullOrEmpty(strPnpID))
				{
					return strDriverProviderName;
				}

				String strConnPath = @"SYSTEM\CurrentControlSet\Enum\";
				String strDriverPath = @"SYSTEM\CurrentControlSet\Control\Class\";

				String strPnpIDFilter = strPnpID.Replace("#", @"\");
				strConnPath = strConnPath + strPnpIDFilter;

				RegistryKey reg = Registry.LocalMachine.OpenSubKey(strConnPath);
				if (reg != null)
				{
					Object objDriverPath = reg.GetValue("Driver");
					if (objDriverPath != null)
					{
						strPnpIDFilter = objDriverPath.ToString();
						strDriverPath = strDriverPath + strPnpIDFilter;

						reg = Registry.LocalMachine.OpenSubKey(strDriverPath);
						if (reg != null)
						{
							Object objDriverProviderName = reg.GetValue("ProviderName");
							if (objDriverProviderName != null)
							{
								strDriverProviderName = objDriverProviderName.ToString();
							}
						}
					}
				}
			}
			catch
			{
			}

			return strDriverProviderName;
		}


	}



    
    public class GC573DeviceInfocs : DeviceInfo
    {
        public override string GetFirmwareVersion(string PnPID)
        {
            // Fixed text; no device or registry query is made.
            return "not implement";
        }
    }

    public class UVCDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Native instance created at the start of each GetFirmwareVersion call and passed to every
        /// native call in it.
        /// </summary>
        private IntPtr m_pUVCDeviceControl;
        [DllImport("UVCDeviceControl.dll", EntryPoint = "CreateInstance", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CreateInstance();

        [DllImport("UVCDeviceControl.dll", EntryPoint = "DisposeInstance", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DisposeInstance(IntPtr pInstance);

        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetDeviceCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean GetDeviceCount(IntPtr pInstance, ref int nCount);

        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetDeviceDisplayName", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean GetDeviceDisplayName(IntPtr pInstance, int nIndex, StringBuilder strDisplayname);

        [DllImport("UVCDeviceControl.dll", EntryPoint = "SetExtensionUnit", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean SetExtensionUnit(IntPtr pInstance, StringBuilder strDisplayname, int nID, byte[] ArrayContent, int nSize);

        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetExtensionUnit", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean GetExtensionUnit(IntPtr pInstance, StringBuilder strDisplayname, int nID, byte[] ArrayContent, ref int nSize);

        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetUVCFWVersion", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetUVCFWVersion(IntPtr pInstance, StringBuilder strDisplayname);

        public override string GetFirmwareVersion(string PnPID)
        {
            try
            {
                m_pUVCDeviceControl = CreateInstance();

                int nCount = 0;
                // The boolean result is not checked; if nCount stays 0 the loop is skipped and the
                // method returns "error".
                GetDeviceCount(m_pUVCDeviceControl, ref nCount);

                StringBuilder strDisplayname = new StringBuilder(1024);
                for (int nIndex = 0; nIndex < nCount; nIndex++)
                {
                    strDisplayname = new StringBuilder(1024);
                    GetDeviceDisplayName(m_pUVCDeviceControl, nIndex, strDisplayname);

                    string _PnPID = PnPID;
                    // USB\VID_07CA&PID_2002&MI_02\7&37C1C5CB&0&0001
                    int nLastSlash = _PnPID.LastIndexOf(@"\");
                    _PnPID = _PnPID.Substring(nLastSlash + 1);
                    if (!strDisplayname.ToString().ToLower().Contains(_PnPID.ToLower()))
                        continue;

                    // A copy of the matched display name is passed, and the returned pointer is
                    // read as a null-terminated ANSI string.
                    IntPtr pFwVersion = GetUVCFWVersion(m_pUVCDeviceControl, new StringBuilder(strDisplayname.ToString()));
                    string strFwVersion = Marshal.PtrToStringAnsi(pFwVersion);
                    Console.WriteLine(strFwVersion);
                    // The instance is released before returning, so only the first matching device
                    // is queried.
                    DisposeInstance(m_pUVCDeviceControl);
                    return strFwVersion;
                }

                DisposeInstance(m_pUVCDeviceControl);
            }
            catch (Exception)
            {
            }

            // Reached when no display name matches or when an exception is thrown, including on a
            // null PnPID.
            return "error";
        }
    }
}
