/*
 * Looks up the model name of the monitor behind a WinForms Screen through the Win32 display
 * configuration functions in user32.dll. DeviceFriendlyName is the only public entry point. It
 * finds the screen's position in Screen.AllScreens and takes the name at that same position from
 * the sequence built by GetAllMonitorsFriendlyNames. That sequence gets buffer sizes from
 * GetDisplayConfigBufferSizes and fills the buffers with QueryDisplayConfig. For each target-type
 * mode entry it then asks DisplayConfigGetDeviceInfo for the name through MonitorFriendlyName. The
 * nested enums and structs mirror the native records these calls read and write, so their field
 * order and sizes decide how the marshaller lays them out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using InfoTracker;

namespace VIEW.WINDOW
{
    public static class ScreenInterrogatory2
    {
        #region Constants

        /// <summary>
        /// Win32 success code. Each native call's int result is compared with it, and any other
        /// value is turned into a Win32Exception carrying that code.
        /// </summary>
        public const int ERROR_SUCCESS = 0;

        #endregion

        #region DllImport

        /// <summary>
        /// The GetDisplayConfigBufferSizes function retrieves the size of the buffers that are required to call the QueryDisplayConfig function.
        /// </summary>
        /// <param name="flags">QDC_ALL_PATHS Populate the buffers with data for all possible paths.</param>
        /// <param name="numPathArrayElements">[out] The value of type UINT32 that specifies the number of elements in the (DISPLAYCONFIG_PATH_INFO structure) array that the caller should allocate to pass to the pathArray parameter of the QueryDisplayConfig function.</param>
        /// <param name="numModeInfoArrayElements">[out] The value of type UINT32 that specifies the number of elements in the (DISPLAYCONFIG_MODE_INFO structure) array that the caller should allocate to pass to the modeInfoArray parameter of the QueryDisplayConfig function.</param>
        /// <returns>
        /// Type: LONG (signed 32 - bit value)
        /// If the function succeeds, the return value is ERROR_SUCCESS. If the function does not succeed, the return value is an error value such as ERROR_INVALID_PARAMETER.
        /// </returns>
        [DllImport("user32.dll")]
        public static extern int GetDisplayConfigBufferSizes(QUERY_DEVICE_CONFIG_FLAGS flags, out uint numPathArrayElements, out uint numModeInfoArrayElements);

        /// <summary>
        /// The QueryDisplayConfig function retrieves information about all possible display paths for all display devices, or views, in the current setting.
        /// </summary>
        /// <param name="flags">QDC_ALL_PATHS Populate the buffers with data for all possible paths.</param>
        /// <param name="numPathArrayElements">The value set by GetDisplayConfigBufferSizes is the maximum number of elements that pathArray can contain.</param>
        /// <param name="PathInfoArray">An array of DISPLAYCONFIG_PATH_INFO structures that receives the path information.</param>
        /// <param name="numModeInfoArrayElements">The value set by GetDisplayConfigBufferSizes is the maximum number of elements that modeInfoArray can contain.</param>
        /// <param name="ModeInfoArray">An array of DISPLAYCONFIG_MODE_INFO structures that receives the mode information.</param>
        [DllImport("user32.dll")]
        public static extern int QueryDisplayConfig(QUERY_DEVICE_CONFIG_FLAGS flags, ref uint numPathArrayElements, [Out] DISPLAYCONFIG_PATH_INFO[] PathInfoArray, ref uint numModeInfoArrayElements, [Out] DISPLAYCONFIG_MODE_INFO[] ModeInfoArray, IntPtr currentTopologyId);

        /// <summary>
        /// The DisplayConfigGetDeviceInfo function obtains information about a path's source or target.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int DisplayConfigGetDeviceInfo(ref DISPLAYCONFIG_TARGET_DEVICE_NAME deviceName);

        #endregion

        #region Method

        private static string MonitorFriendlyName(LUID adapterId, UInt32 targetId)
        {
            // Builds the request record in place. The header names the adapter and the target and
            // asks for a target name, and the call fills the rest of the same struct, which is
            // passed by ref.
            var deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME();
            // The header carries the byte size of the whole marshaled struct, including both
            // inline Unicode name buffers, so the native side knows how much it may write.
            deviceName.header.size = (uint)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME));
            deviceName.header.adapterId = adapterId;
            deviceName.header.id = targetId;
            deviceName.header.type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME;
            int ret = DisplayConfigGetDeviceInfo(ref deviceName);
            
            // Any non-zero code becomes a Win32Exception. In DeviceFriendlyName that exception is
            // caught and turns into a null result.
            if (ret != ERROR_SUCCESS)
            {
                throw new Win32Exception(ret);
            }

            // The marshaller reads the name from the inline 64-character buffer and stops at its
            // first null character.
            return deviceName.monitorFriendlyDeviceName;
        }

        /// <summary>
        /// Iterator method: none of the native calls below run until the caller starts enumerating,
        /// so errors thrown here surface at that point, not when the method is called.
        /// </summary>
        private static IEnumerable<string> GetAllMonitorsFriendlyNames()
        {
            UInt32 pathCount;
            UInt32 modeCount;

            // Both calls use the active-paths flag, so the sizes and the query describe the same
            // set. This first call only reports how many path and mode entries to allocate.
            var result = GetDisplayConfigBufferSizes(QUERY_DEVICE_CONFIG_FLAGS.QDC_ONLY_ACTIVE_PATHS, out pathCount,
                out modeCount);

            if (result != ERROR_SUCCESS)
                throw new Win32Exception(result);

            // Arrays are sized from the counts just returned. With zero active paths they are
            // empty and nothing is yielded.
            var paths = new DISPLAYCONFIG_PATH_INFO[pathCount];
            var modes = new DISPLAYCONFIG_MODE_INFO[modeCount];

            // The counts are passed by ref and come back as the number of entries actually
            // written, which is why the loop below is bounded by modeCount rather than by the
            // array length. IntPtr.Zero passes no topology pointer.
            result = QueryDisplayConfig(QUERY_DEVICE_CONFIG_FLAGS.QDC_ONLY_ACTIVE_PATHS, ref pathCount,
                paths, ref modeCount, modes, IntPtr.Zero);

            if (result != ERROR_SUCCESS)
                throw new Win32Exception(result);

            // Mode entries mix source and target records, and only target records carry the
            // adapter and target id that a name lookup needs. Example: modes of source, target,
            // source, target yield two names, in that order.
            for (int i = 0; i < modeCount; i++)
            {
                if (modes[i].infoType != DISPLAYCONFIG_MODE_INFO_TYPE.DISPLAYCONFIG_MODE_INFO_TYPE_TARGET)
                    continue;

                // One native lookup per target entry, made lazily as each name is pulled.
                yield return MonitorFriendlyName(modes[i].adapterId, modes[i].id);
            }
        }

        /// <summary>
        /// 화면에 따른 모델명 획득 
        /// </summary>
        public static string DeviceFriendlyName(this Screen screen)
        {
            try
            {
                // Only an iterator is created here. The display queries run at ToArray below,
                // inside the try.
                var monitorsFriendlyDeviceNames = GetAllMonitorsFriendlyNames();

                // The position of the matching screen is used as the index into the name list.
                // Example: with three screens where the given one is second, i is 1 and the second
                // target name is returned.
                for (var i = 0; i < Screen.AllScreens.Length; i++)
                {
                    if (!Equals(screen, Screen.AllScreens[i]))
                        continue;

                    // If the name list has fewer than i + 1 entries, the indexing throws and the
                    // catch turns that into null.
                    return monitorsFriendlyDeviceNames.ToArray()[i];
                }
            }
            catch (Exception ex)
            {
                // Any failure, native or indexing, is logged with its message only, and the method
                // falls through to null.
                CAVerDebug.Log("error message : " + ex.Message);
            }

            // Also reached when the screen equals none of the entries in Screen.AllScreens. In
            // that case no display query runs at all.
            return null;
        }

        #endregion

        #region Enum

        /// <summary>
        /// Flag values passed to GetDisplayConfigBufferSizes and QueryDisplayConfig. Only
        /// QDC_ONLY_ACTIVE_PATHS is used here.
        /// </summary>
        public enum QUERY_DEVICE_CONFIG_FLAGS : uint
        {
            QDC_ALL_PATHS = 0x00000001,
            QDC_ONLY_ACTIVE_PATHS = 0x00000002,
            QDC_DATABASE_CURRENT = 0x00000004
        }

        /// <summary>
        /// Held in the request header's type field to say what DisplayConfigGetDeviceInfo should
        /// return. The import accepts only a target-name struct, so GET_TARGET_NAME is the value
        /// that matches the buffer passed.
        /// </summary>
        public enum DISPLAYCONFIG_DEVICE_INFO_TYPE : uint
        {
            DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME = 1,
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME = 2,
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE = 3,
            DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME = 4,
            DISPLAYCONFIG_DEVICE_INFO_SET_TARGET_PERSISTENCE = 5,
            DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_BASE_TYPE = 6,
            /// <summary>
            /// The FORCE_UINT32 members, here and in the other enums, use all 32 bits, matching the
            /// uint base type.
            /// </summary>
            DISPLAYCONFIG_DEVICE_INFO_FORCE_UINT32 = 0xFFFFFFFF
        }

        public enum DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY : uint
        {
            /// <summary>
            /// OTHER and FORCE_UINT32 share the value 0xFFFFFFFF, so converting that value back to
            /// a name can give either member.
            /// </summary>
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_OTHER = 0xffffffff,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_HD15 = 0,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_SVIDEO = 1,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_COMPOSITE_VIDEO = 2,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_COMPONENT_VIDEO = 3,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_DVI = 4,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_HDMI = 5,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_LVDS = 6,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_D_JPN = 8,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_SDI = 9,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_DISPLAYPORT_EXTERNAL = 10,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_DISPLAYPORT_EMBEDDED = 11,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_UDI_EXTERNAL = 12,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_UDI_EMBEDDED = 13,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_SDTVDONGLE = 14,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_MIRACAST = 15,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_INTERNAL = 0x80000000,
            DISPLAYCONFIG_OUTPUT_TECHNOLOGY_FORCE_UINT32 = 0xFFFFFFFF
        }

        public enum DISPLAYCONFIG_ROTATION : uint
        {
            DISPLAYCONFIG_ROTATION_IDENTITY = 1,
            DISPLAYCONFIG_ROTATION_ROTATE90 = 2,
            DISPLAYCONFIG_ROTATION_ROTATE180 = 3,
            DISPLAYCONFIG_ROTATION_ROTATE270 = 4,
            DISPLAYCONFIG_ROTATION_FORCE_UINT32 = 0xFFFFFFFF
        }

        public enum DISPLAYCONFIG_SCALING : uint
        {
            DISPLAYCONFIG_SCALING_IDENTITY = 1,
            DISPLAYCONFIG_SCALING_CENTERED = 2,
            DISPLAYCONFIG_SCALING_STRETCHED = 3,
            DISPLAYCONFIG_SCALING_ASPECTRATIOCENTEREDMAX = 4,
            DISPLAYCONFIG_SCALING_CUSTOM = 5,
            DISPLAYCONFIG_SCALING_PREFERRED = 128,
            DISPLAYCONFIG_SCALING_FORCE_UINT32 = 0xFFFFFFFF
        }

        public enum DISPLAYCONFIG_SCANLINE_ORDERING : uint
        {
            DISPLAYCONFIG_SCANLINE_ORDERING_UNSPECIFIED = 0,
            DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE = 1,
            DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED = 2,
            /// <summary>
            /// Alias of INTERLACED: both are 2.
            /// </summary>
            DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_UPPERFIELDFIRST = DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED,
            DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_LOWERFIELDFIRST = 3,
            DISPLAYCONFIG_SCANLINE_ORDERING_FORCE_UINT32 = 0xFFFFFFFF
        }

        public enum DISPLAYCONFIG_PIXELFORMAT : uint
        {
            DISPLAYCONFIG_PIXELFORMAT_8BPP = 1,
            DISPLAYCONFIG_PIXELFORMAT_16BPP = 2,
            DISPLAYCONFIG_PIXELFORMAT_24BPP = 3,
            DISPLAYCONFIG_PIXELFORMAT_32BPP = 4,
            DISPLAYCONFIG_PIXELFORMAT_NONGDI = 5,
            DISPLAYCONFIG_PIXELFORMAT_FORCE_UINT32 = 0xffffffff
        }

        /// <summary>
        /// Read from each mode entry's infoType to tell which member of the union holds meaning and
        /// to pick out target entries.
        /// </summary>
        public enum DISPLAYCONFIG_MODE_INFO_TYPE : uint
        {
            DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE = 1,
            DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = 2,
            DISPLAYCONFIG_MODE_INFO_TYPE_FORCE_UINT32 = 0xFFFFFFFF
        }

        #endregion

        #region Struct

        /// <summary>
        /// Element type of the path buffer. Its size sets the stride of each array element the
        /// native call writes.
        /// </summary>
        public struct DISPLAYCONFIG_PATH_INFO
        {
            public DISPLAYCONFIG_PATH_SOURCE_INFO sourceInfo;
            public DISPLAYCONFIG_PATH_TARGET_INFO targetInfo;
            public UInt32 flags;
        }

        public struct DISPLAYCONFIG_PATH_SOURCE_INFO
        {
            public LUID adapterId;
            public UInt32 id;
            public UInt32 modeInfoIdx;
            public UInt32 statusFlags;
        }

        public struct DISPLAYCONFIG_PATH_TARGET_INFO
        {
            public LUID adapterId;
            public UInt32 id;
            public UInt32 modeInfoIdx;
            /// <summary>
            /// These fields have no access modifier and so are private, but they still occupy their
            /// slots in the marshaled layout. Removing them would change the struct's size and
            /// shift targetAvailable and statusFlags.
            /// </summary>
            DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY outputTechnology;
            DISPLAYCONFIG_ROTATION rotation;
            DISPLAYCONFIG_SCALING scaling;
            DISPLAYCONFIG_RATIONAL refreshRate;
            DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
            /// <summary>
            /// Boolean marshals by default as a 4-byte Win32 BOOL, which keeps statusFlags at its
            /// offset.
            /// </summary>
            public Boolean targetAvailable;
            public UInt32 statusFlags;
        }

        /// <summary>
        /// Source member of the mode union: desktop size in pixels, pixel format and position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_SOURCE_MODE
        {
            public uint width;
            public uint height;
            public DISPLAYCONFIG_PIXELFORMAT pixelFormat;
            public POINTL position;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAYCONFIG_TARGET_MODE
        {
            public DISPLAYCONFIG_VIDEO_SIGNAL_INFO targetVideoSignalInfo;
        }

        public struct DISPLAYCONFIG_VIDEO_SIGNAL_INFO
        {
            public UInt64 pixelRate;
            public DISPLAYCONFIG_RATIONAL hSyncFreq;
            public DISPLAYCONFIG_RATIONAL vSyncFreq;
            public DISPLAYCONFIG_2DREGION activeSize;
            public DISPLAYCONFIG_2DREGION totalSize;
            public UInt32 videoStandard;
            public DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
        }

        /// <summary>
        /// Element type of the mode buffer. For target entries, infoType is checked and id and
        /// adapterId are handed to MonitorFriendlyName.
        /// </summary>
        public struct DISPLAYCONFIG_MODE_INFO
        {
            public DISPLAYCONFIG_MODE_INFO_TYPE infoType;
            public UInt32 id;
            public LUID adapterId;
            public DISPLAYCONFIG_MODE_INFO_UNION modeInfo;
        }

        /// <summary>
        /// Both members start at offset 0, so they overlap and the struct is as large as the bigger
        /// one. Which member holds meaning depends on the enclosing infoType.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DISPLAYCONFIG_MODE_INFO_UNION
        {
            [FieldOffset(0)]
            public DISPLAYCONFIG_TARGET_MODE targetMode;
            [FieldOffset(0)]
            public DISPLAYCONFIG_SOURCE_MODE sourceMode;
        }

        public struct DISPLAYCONFIG_RATIONAL
        {
            public UInt32 Numerator;
            public UInt32 Denominator;
        }

        /// <summary>
        /// The Unicode char set makes each ByValTStr buffer hold UTF-16 characters inline: 64 for
        /// the friendly name and 128 for the device path, both counted in Marshal.SizeOf.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DISPLAYCONFIG_TARGET_DEVICE_NAME
        {
            public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
            public DISPLAYCONFIG_TARGET_DEVICE_NAME_FLAGS flags;
            public DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY outputTechnology;
            public UInt16 edidManufactureId;
            public UInt16 edidProductCodeId;
            public UInt32 connectorInstance;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string monitorFriendlyDeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string monitorDevicePath;
        }

        /// <summary>
        /// Wraps a single 32-bit flags value so it marshals as one uint.
        /// </summary>
        public struct DISPLAYCONFIG_TARGET_DEVICE_NAME_FLAGS
        {
            public UInt32 value;
        }

        /// <summary>
        /// Common header for DisplayConfigGetDeviceInfo requests. MonitorFriendlyName fills all
        /// four fields before the call.
        /// </summary>
        public struct DISPLAYCONFIG_DEVICE_INFO_HEADER
        {
            public DISPLAYCONFIG_DEVICE_INFO_TYPE type;
            public UInt32 size;
            public LUID adapterId;
            public UInt32 id;
        }

        /// <summary>
        /// 64-bit adapter identifier split into low and high halves. It is copied unchanged from a
        /// mode entry into the request header.
        /// </summary>
        public struct LUID
        {
            public uint LowPart;
            public Int32 HighPart;
        }

        public struct DISPLAYCONFIG_2DREGION
        {
            public uint cx;
            public uint cy;
        }

        /// <summary>
        /// The private fields still count toward the layout: two 32-bit ints that form the position
        /// inside the source mode.
        /// </summary>
        public struct POINTL
        {
            int x;
            int y;
        }

        #endregion
    }
}
