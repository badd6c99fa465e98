/*
 * Wraps the audio inputs of one capture device, identified by its display name, for a WPF capture
 * page. The base class reads and writes per-input volumes and ranges through the control-layer
 * singleton and keeps one stored volume per device under the current user's registry hive. The
 * derived class turns a detected-input bit mask into an icon URI and a localized tooltip for each
 * of the HDMI, line-in and headset inputs. Control runs from RefreshAudioInDevice, through
 * EnumerateDeviceAudio for the mask, to three Set*State methods that read live volumes, choose an
 * AudioInState and pass it to private setters, which update the Dev* and Tip* properties. State
 * shared across calls is the AudioInDevice mask, the cached volume-range dictionary and the
 * icon-size flag fixed at construction.
 */
using System;
using System.Windows;
using InfoTracker;
using System.Threading;
using Controllayer;
using System.Collections.Generic;
using RECentral.REGISTRY;

namespace RECentral
{
    #region Parent Class -- CBaseAudioDevControl 2016/05/03
    /// <summary>
    /// Holds the device display name and the last detected input mask, and turns volume requests
    /// into control-layer calls or registry reads and writes for that device.
    /// </summary>
    public class CBaseAudioDevControl
    {
        /// <summary>
        /// Used as the device key in every control-layer call and as the registry subkey name in
        /// GetDeviceRegPath.
        /// </summary>
        public string DisplayName { get; protected set; }
        /// <summary>
        /// Bit mask of detected inputs: 1 is HDMI, 2 is line-in and 4 is headset, going by how
        /// RefreshAudioInDevice decodes it. It is set by EnumerateDeviceAudio or by
        /// RefreshAudioInDevice(uint).
        /// </summary>
        public UInt32 AudioInDevice { get; protected set; }
        /// <summary>
        /// Volume written to the registry and to the device the first time
        /// GetDeviceAudioVol(string) finds no stored value.
        /// </summary>
        protected const int nDefaultVol = 20;

        /// <summary>
        /// Cache keyed by the AVER_AUDIO_DEVICE value cast to uint, with Key as the maximum and
        /// Value as the minimum. It stays null until the first successful fetch, so a failed fetch
        /// is retried on the next call.
        /// </summary>
        protected Dictionary<uint, KeyValuePair<uint, uint>> dicVolRange = null;

        public CBaseAudioDevControl(string strDisplayName)
        {
            DisplayName = strDisplayName;
        }

        /// <summary>
        /// Builds the registry key for this device. Backslashes are stripped so that the name stays
        /// one subkey: "Cam\A" gives s_path + "\CamA". A null or empty name falls back to s_path
        /// itself.
        /// </summary>
        protected string GetDeviceRegPath()
        {
            if (string.IsNullOrEmpty(DisplayName))
            {
                return s_path;
            }

            string strDisplayName = DisplayName.Replace("\\", "");
            return $"{s_path}\\{strDisplayName}";
        }

        #region Volume [SetVolume / GetVolume]
        /// <summary>
        /// Queries the control layer for the current input mask and stores it. On failure the
        /// previous AudioInDevice is returned unchanged, so a failed query shows a stale mask
        /// rather than zero.
        /// </summary>
        public UInt32 EnumerateDeviceAudio()
        {
            UInt32 unDetected = 0;
            bool bSuccess = CControllayer.Singleton.CheckAudioInDevice(DisplayName, out unDetected);
            if (!bSuccess)
            {
                CAVerDebug.Log("GetDeviceAudio is failed.");
                return AudioInDevice;
            }

            AudioInDevice = unDetected;
            return AudioInDevice;
        }

        /// <summary>
        /// Looks up the range for one input from the cached dictionary, fetching all ranges on
        /// first use. On a failed fetch or a missing key, unMax and unMin keep whatever the caller
        /// passed in, so the caller's initial values act as defaults.
        /// </summary>
        public void GetDeviceAudioRange(AVER_AUDIO_DEVICE eAudioType, ref uint unMax, ref uint unMin)
        {
            if (dicVolRange == null)
            {
                object data = null;
                bool bSuccess = CControllayer.Singleton.GetDeviceAudioVolRange(DisplayName, 0x80000000, ref data);
                if (!bSuccess)
                {
                    CAVerDebug.Log("GetDeviceAudioRange is failed.");
                    return;
                }

                // The result is cast directly, so any other object type from the control layer
                // throws InvalidCastException here.
                dicVolRange = (Dictionary<uint, KeyValuePair<uint, uint>>)data;
            }

            if (dicVolRange != null)
            {
                if (!dicVolRange.ContainsKey((uint)eAudioType))
                {
                    CAVerDebug.Log("dicAudioRange is not contains {0}.", eAudioType.ToString());
                }
                else 
                {
                    unMax = dicVolRange[(uint)eAudioType].Key;
                    unMin = dicVolRange[(uint)eAudioType].Value;
                }
            }

        }

        /// <summary>
        /// Asks for the range with the generic get command instead of the cached dictionary. The
        /// struct is boxed, passed by ref and unboxed again, because the control layer hands back
        /// the filled object through the ref. On failure the refs are left untouched.
        /// </summary>
        public void GetDeviceAudioRange(ref uint unMax, ref uint unMin)
        {
            AV_AUDIO_VOLUME_RANGE _RangeInfo = new AV_AUDIO_VOLUME_RANGE { strDisplayName = DisplayName };
            object objRangeInfo = _RangeInfo;
            bool bSuccess = CControllayer.Singleton.GetCommand(CTRL_CMD.CTRL_CMD_GET_AUDIO_VOLUME_RANGE, ref objRangeInfo);
            if (!bSuccess)
            {
                CAVerDebug.Log("GetDeviceAudioRange is failed.");
                return;
            }

            _RangeInfo = (AV_AUDIO_VOLUME_RANGE)objRangeInfo;
            unMax = (uint)_RangeInfo.lMax;
            unMin = (uint)_RangeInfo.lMin;
        }

        /// <summary>
        /// Reads one input's live volume. A failed read logs and returns 0, which the Set*State
        /// methods of the derived class treat the same as a muted input.
        /// </summary>
        public UInt32 GetDeviceAudioVol(AVER_AUDIO_DEVICE eAudioType)
        {
            UInt32 unVol = 0;
            bool bSuccess = CControllayer.Singleton.GetDeviceAudioVol(DisplayName, (UInt32)eAudioType, out unVol);
            if (!bSuccess)
            {
                CAVerDebug.Log("GetDeviceAudioVol: {0} is failed.", eAudioType.ToString());
            }

            return unVol;
        }

        /// <summary>
        /// Sends a dictionary keyed by DisplayName with a placeholder 0 and reads the value back
        /// from the returned dictionary. It returns 0 on failure. If the returned dictionary lacks
        /// the key, the indexer throws KeyNotFoundException.
        /// </summary>
        public int GetDeviceAudioVol()
        {
            Dictionary<string, int> dicAudioVol = new Dictionary<string, int>();
            dicAudioVol.Add(DisplayName, 0);
            object objAudioVol = dicAudioVol;
            bool bSuccess = CControllayer.Singleton.GetCommand(CTRL_CMD.CTRL_CMD_GET_AUDIO_STATE, ref objAudioVol);
            if (!bSuccess)
            {
                CAVerDebug.Log("GetDeviceAudioVol is failed.");
                return 0;
            }

            dicAudioVol = (Dictionary<string, int>)objAudioVol;
            return dicAudioVol[DisplayName];
        }

        /// <summary>
        /// Registry-backed volume for a named entry under this device's key. When nothing is
        /// stored, the default of 20 is written through SetDeviceAudioVol(string, int), which also
        /// pushes 20 to the HDMI and line-in inputs, so this read can change device volume.
        /// </summary>
        public int GetDeviceAudioVol(string strAudioName)
        {
            Nullable<int> nRetVol = RegistryAdapter.Read<int?>(s_category, GetDeviceRegPath(), strAudioName);
            if (nRetVol.HasValue)
            {
                return nRetVol.Value;
            }

            //未初始化時, 初始化預設值
            SetDeviceAudioVol(strAudioName, nDefaultVol);
            return nDefaultVol;
        }

        /// <summary>
        /// Writes one input's live volume and only logs on failure, with no return value to check.
        /// </summary>
        public void SetDeviceAudioVol(AVER_AUDIO_DEVICE eAudioType, UInt32 unVol)
        {
            bool bSuccess = CControllayer.Singleton.SetDeviceAudioVol(DisplayName, (UInt32)eAudioType, unVol);
            if (!bSuccess)
            {
                CAVerDebug.Log("SetDeviceAudioVol: {0} is failed.", eAudioType.ToString());
            }
        }

        /// <summary>
        /// Mirror of GetDeviceAudioVol(): a single-entry dictionary keyed by DisplayName carries
        /// the new value to the set-state command.
        /// </summary>
        public void SetDeviceAudioVol(int nVol)
        {
            Dictionary<string, int> dicAudioVol = new Dictionary<string, int>();
            dicAudioVol.Add(DisplayName, nVol);
            bool bSuccess = CControllayer.Singleton.SetCommand(CTRL_CMD.CTRL_CMD_SET_AUDIO_STATE, dicAudioVol);
            if (!bSuccess)
            {
                CAVerDebug.Log("SetDeviceAudioVol is failed.");
            }
        }

        /// <summary>
        /// Stores the volume in the registry first, then applies the same value to the HDMI and
        /// line-in inputs. The headset's A_OUT and MIC inputs are not touched.
        /// </summary>
        public void SetDeviceAudioVol(string strAudioName, int nVol)
        {
            RegistryAdapter.Write(s_category, GetDeviceRegPath(), strAudioName, nVol);

            //For RE core audio
            SetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_HDMI, (uint)nVol);
            SetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_LINEIN, (uint)nVol);
        }

        #endregion

        #region Registry
        /// <summary>
        /// Registry root and base path are instance fields, and GetDeviceRegPath appends the device
        /// subkey to s_path.
        /// </summary>
        protected Microsoft.Win32.RegistryKey s_category = Microsoft.Win32.Registry.CurrentUser;
        protected string s_path = @"SOFTWARE\DorteRo\RECentral 3\Device";
        #endregion

    }
    #endregion

    #region Child Class -- CAudioInDeviceControl 2016/05/03
    /// <summary>
    /// Adds UI state on top of the base class: for each input it keeps an icon URI and tooltip text
    /// that RefreshAudioInDevice recomputes from the input mask and live volumes.
    /// </summary>
    public class CAudioInDeviceControl : CBaseAudioDevControl
    {
        /// <summary>
        /// STATE_MIC_MUTE and STATE_ALL_MUTE are only handled by the headset setter. The HDMI and
        /// line-in setters send every value other than ON or MUTE to their default, off, branch.
        /// </summary>
        public enum AudioInState
        {
            STATE_ON,
            STATE_MUTE,
            STATE_MIC_MUTE,
            STATE_ALL_MUTE,
            STATE_OFF
        };

        /// <summary>
        /// Chooses between the LARGE_* and normal-size icon sets in every branch of the state
        /// setters. It is fixed by the constructor.
        /// </summary>
        private bool m_bUseLargeState;

        #region Property(Image Path)
        //AudioInDevice Hardware dependency, using large icon
        public static Uri LARGE_AUDIO_HDMI_ON = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_hdmi_on_large.png");
        public static Uri LARGE_AUDIO_HDMI_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_hdmi_mute_large.png");
        public static Uri LARGE_AUDIO_HDMI_OFF = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_hdmi_d_large.png");
        /// <summary>
        /// Null until the first refresh, and set either by the HDMIState setter or directly by
        /// SetHDMIState when line-in is also present.
        /// </summary>
        public Uri DevHDMI { get; private set; }

        public static Uri LARGE_AUDIO_LR_ON = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_ctrler_on_large.png");
        public static Uri LARGE_AUDIO_LR_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_ctrler_mute_large.png");
        public static Uri LARGE_AUDIO_LR_OFF = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_ctrler_d_large.png");
        public  Uri DevLineIn { get; private set; }

        public static Uri LARGE_AUDIO_HEADSET_ON = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_on_large.png");
        public static Uri LARGE_AUDIO_HEADSET_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_mute_large.png");
        public static Uri LARGE_AUDIO_HEADSET_MIC_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_micmute_large.png");
        public static Uri LARGE_AUDIO_HEADSET_ALL_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_allmute_large.png");
        public static Uri LARGE_AUDIO_HEADSET_WARN = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_war_large.png");
        public static Uri LARGE_AUDIO_HEADSET_OFF = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_d_large.png");
        public Uri DevHeadset { get; private set; }

        /// <summary>
        /// The normal-size icon set repeats the large set one for one and is used when
        /// m_bUseLargeState is false.
        /// </summary>
        public static Uri AUDIO_HDMI_ON = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_hdmi_on.png");
        public static Uri AUDIO_HDMI_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_hdmi_mute.png");
        public static Uri AUDIO_HDMI_OFF = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_hdmi_d.png");

        public static Uri AUDIO_LR_ON = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_ctrler_on.png");
        public static Uri AUDIO_LR_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_ctrler_mute.png");
        public static Uri AUDIO_LR_OFF = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_ctrler_d.png");

        public static Uri AUDIO_HEADSET_ON = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_on.png");
        public static Uri AUDIO_HEADSET_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_mute.png");
        public static Uri AUDIO_HEADSET_MIC_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_micmute.png");
        public static Uri AUDIO_HEADSET_ALL_MUTE = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_allmute.png");
        public static Uri AUDIO_HEADSET_WARN = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_war.png");
        public static Uri AUDIO_HEADSET_OFF = new Uri(@"pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/GC510_AUDIO/port_mic_d.png");

        #endregion
        #region Property(Tooltip String)
        /// <summary>
        /// Localized text from CRecMain resources, null until the first refresh.
        /// </summary>
        public string TipHDMI { get; private set; }
        public string TipLineIn { get; private set; }
        public string TipHeadset { get; private set; }
        #endregion

        #region Interface
        /// <summary>
        /// No device query happens here, so the Dev* and Tip* properties stay null until a
        /// RefreshAudioInDevice overload is called.
        /// </summary>
        public CAudioInDeviceControl(string strDisplayName, bool bUseLargeState = false)
            : base(strDisplayName)
        {
            m_bUseLargeState = bUseLargeState;
        }

        /// <summary>
        /// Gets the mask from the control layer; if that query fails, the last known mask is
        /// re-applied.
        /// </summary>
        public void RefreshAudioInDevice()
        {
            uint unDetected = EnumerateDeviceAudio();
            RefreshAudioInDevice(unDetected);
        }

        /// <summary>
        /// Lets a caller that already holds a mask skip the query. It overwrites AudioInDevice and
        /// recomputes all three inputs, and any exception is logged rather than thrown.
        /// </summary>
        public void RefreshAudioInDevice(uint unDetected)
        {
            try
            {
                AudioInDevice = unDetected;
                try
                {
                    Thread t = Thread.CurrentThread;
                    Thread t2 = System.Windows.Application.Current.Dispatcher.Thread;  //這個判斷無效果，因為兩個號碼都是一樣的
                    // Each input is decoded from its own bit, and bit 2 also goes to HDMI. For a
                    // mask of 3, HDMI shows the mute icon with the line-in tip, line-in is judged
                    // by its volume and the headset is off. For 5, HDMI and the headset are judged
                    // by volume and line-in is off.
                    SetHDMIState(Convert.ToBoolean(unDetected & 1), Convert.ToBoolean(unDetected & 2));
                    SetLineInState(Convert.ToBoolean(unDetected & 2));
                    SetHeadsetState(Convert.ToBoolean(unDetected & 4));
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log(ex.Message);
                }
            }
            catch (Exception ex2)
            {
                CAVerDebug.Log(ex2.Message);
            }

        }
        #endregion
        #region Implementation
        /// <summary>
        /// When line-in is also present, this sets the HDMI mute icon and line-in tooltip directly,
        /// bypassing HDMIState and any volume read, and returns.
        /// </summary>
        private void SetHDMIState(bool bIsPlugged, bool bHasLineIn)
        {
            if (bIsPlugged)
            {
                if (bHasLineIn)
                {
                    DevHDMI = m_bUseLargeState ? LARGE_AUDIO_HDMI_MUTE : AUDIO_HDMI_MUTE;
                    TipHDMI = CRecMain.Singleton.GetResource("LAB_LR_MAJOR");
                    return;
                }

                uint unVol = GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_HDMI);   //3.4.2.0
                // Any nonzero volume counts as on. Zero, including the 0 returned by a failed
                // read, counts as muted.
                if (unVol != 0)
                {
                    this.HDMIState = AudioInState.STATE_ON;
                }
                else
                {
                    this.HDMIState = AudioInState.STATE_MUTE;
                }
            }
            else
            {
                this.HDMIState = AudioInState.STATE_OFF;
            }
        }
        /// <summary>
        /// Same rule as HDMI, without the shared-input case: when plugged, a nonzero line-in volume
        /// is on and zero is muted.
        /// </summary>
        private void SetLineInState(bool bIsPlugged)
        {
            if (bIsPlugged)
            {
                UInt32 unVol = GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_LINEIN);   //3.4.2.0
                if (unVol != 0)
                {
                    this.LineInState = AudioInState.STATE_ON;
                }
                else
                {
                    this.LineInState = AudioInState.STATE_MUTE;
                }
            }
            else
            {
                this.LineInState = AudioInState.STATE_OFF;
            }

        }

        /// <summary>
        /// Headset volumes are read only when plugged. The checks run in order: both zero gives
        /// ALL_MUTE, mic zero gives MIC_MUTE, and main zero gives MUTE. For example, main 0 and mic
        /// 5 gives STATE_MUTE, while main 5 and mic 0 gives STATE_MIC_MUTE.
        /// </summary>
        private void SetHeadsetState(bool bIsPlugged)
        {
            UInt32 unMainVol = 0;
            UInt32 unMicVol = 0;
            if (bIsPlugged)
            {
                unMainVol = GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_A_OUT);   //3.4.2.0
                unMicVol = GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_MIC);
            }

            if (!bIsPlugged)
            {
                this.HeadsetState = AudioInState.STATE_OFF;
            }
            else if (unMainVol == 0 && unMicVol == 0)
            {
                this.HeadsetState = AudioInState.STATE_ALL_MUTE;
            }
            else if (unMicVol == 0)
            {
                this.HeadsetState = AudioInState.STATE_MIC_MUTE;
            }
            else if (unMainVol == 0)
            {
                this.HeadsetState = AudioInState.STATE_MUTE;
            }
            else
            {
                this.HeadsetState = AudioInState.STATE_ON;
            }
        }

        /// <summary>
        /// Write-only property that maps a state to the icon and tooltip pair. Each branch compares
        /// before assigning, so unchanged values are not reassigned, though the resource string is
        /// still looked up on every set.
        /// </summary>
        private AudioInState HDMIState
        {
            set
            {
                string strOut = "";
                switch (value)
                {
                    case AudioInState.STATE_ON:         if (DevHDMI != (m_bUseLargeState ? LARGE_AUDIO_HDMI_ON : AUDIO_HDMI_ON))     { DevHDMI = m_bUseLargeState ? LARGE_AUDIO_HDMI_ON : AUDIO_HDMI_ON;    }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_HDMI_EXIST");
                                                        if (TipHDMI != strOut)                  { TipHDMI = strOut;                 }
                                                        break;
                    case AudioInState.STATE_MUTE:       if (DevHDMI != (m_bUseLargeState ? LARGE_AUDIO_HDMI_MUTE : AUDIO_HDMI_MUTE))   { DevHDMI = m_bUseLargeState ? LARGE_AUDIO_HDMI_MUTE : AUDIO_HDMI_MUTE; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_HDMI_MUTE");
                                                        if (TipHDMI != strOut)                  { TipHDMI = strOut;                 }
                                                        break;
                    default:                            if (DevHDMI != (m_bUseLargeState ? LARGE_AUDIO_HDMI_OFF : AUDIO_HDMI_OFF))    { DevHDMI = m_bUseLargeState ? LARGE_AUDIO_HDMI_OFF : AUDIO_HDMI_OFF;   }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_HDMI_NOT_EXIST");
                                                        if (TipHDMI != strOut)                  { TipHDMI = strOut;                 }
                                                        break;
                }               
                               
            }
        }
        /// <summary>
        /// Same pattern as HDMIState, using the LR icons and LAB_LR_* resource keys.
        /// </summary>
        private AudioInState LineInState
        {
            set
            {
                string strOut = "";
                switch (value)
                {
                    case AudioInState.STATE_ON:         if (DevLineIn != (m_bUseLargeState ? LARGE_AUDIO_LR_ON : AUDIO_LR_ON))       { DevLineIn = m_bUseLargeState ? LARGE_AUDIO_LR_ON : AUDIO_LR_ON; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_LR_EXIST");
                                                        if (TipLineIn != strOut)            { TipLineIn = strOut;                 }
                                                        break;
                    case AudioInState.STATE_MUTE:       if (DevLineIn != (m_bUseLargeState ? LARGE_AUDIO_LR_MUTE : AUDIO_LR_MUTE))     { DevLineIn = m_bUseLargeState ? LARGE_AUDIO_LR_MUTE : AUDIO_LR_MUTE; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_LR_MUTE");
                                                        if (TipLineIn != strOut)            { TipLineIn = strOut;                 }
                                                        break;
                    default:                            if (DevLineIn != (m_bUseLargeState ? LARGE_AUDIO_LR_OFF : AUDIO_LR_OFF))      { DevLineIn = m_bUseLargeState ? LARGE_AUDIO_LR_OFF : AUDIO_LR_OFF; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_LR_NOT_EXIST");
                                                        if (TipLineIn != strOut)            { TipLineIn = strOut;                 }
                                                        break;
                }                
            }
        }
        /// <summary>
        /// Five-way version of the setter pattern. STATE_MUTE uses the LAB_HEADPHONE_MUTE text
        /// while STATE_ALL_MUTE uses LAB_HEADSET_MUTE, matching the main-only and both-zero cases
        /// in SetHeadsetState.
        /// </summary>
        private AudioInState HeadsetState
        {
            set
            {
                string strOut = "";
                switch (value)
                {
                    case AudioInState.STATE_ON:         if (DevHeadset != (m_bUseLargeState ? LARGE_AUDIO_HEADSET_ON : AUDIO_HEADSET_ON))             { DevHeadset = m_bUseLargeState ? LARGE_AUDIO_HEADSET_ON : AUDIO_HEADSET_ON; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_HEADSET_EXIST");
                                                        if (TipHeadset != strOut)                       { TipHeadset = strOut;                 }
                                                        break;
                    case AudioInState.STATE_MUTE:       if (DevHeadset != (m_bUseLargeState ? LARGE_AUDIO_HEADSET_MUTE : AUDIO_HEADSET_MUTE))           { DevHeadset = m_bUseLargeState ? LARGE_AUDIO_HEADSET_MUTE : AUDIO_HEADSET_MUTE; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_HEADPHONE_MUTE");
                                                        if (TipHeadset != strOut)                       { TipHeadset = strOut;                 }
                                                        break;
                    case AudioInState.STATE_MIC_MUTE:   if (DevHeadset != (m_bUseLargeState ? LARGE_AUDIO_HEADSET_MIC_MUTE : AUDIO_HEADSET_MIC_MUTE))       { DevHeadset = m_bUseLargeState ? LARGE_AUDIO_HEADSET_MIC_MUTE : AUDIO_HEADSET_MIC_MUTE; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_MICROPHONE_MUTE");
                                                        if (TipHeadset != strOut)                       { TipHeadset = strOut;                 }
                                                        break;
                    case AudioInState.STATE_ALL_MUTE:   if (DevHeadset != (m_bUseLargeState ? LARGE_AUDIO_HEADSET_ALL_MUTE : AUDIO_HEADSET_ALL_MUTE))       { DevHeadset = m_bUseLargeState ? LARGE_AUDIO_HEADSET_ALL_MUTE : AUDIO_HEADSET_ALL_MUTE; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_HEADSET_MUTE");
                                                        if (TipHeadset != strOut)                       { TipHeadset = strOut;                 }
                                                        break;
                    default:                            if (DevHeadset != (m_bUseLargeState ? LARGE_AUDIO_HEADSET_OFF : AUDIO_HEADSET_OFF))            { DevHeadset = m_bUseLargeState ? LARGE_AUDIO_HEADSET_OFF : AUDIO_HEADSET_OFF; }
                                                        strOut = CRecMain.Singleton.GetResource("LAB_HEADSET_NOT_EXIST");
                                                        if (TipHeadset != strOut)                       { TipHeadset = strOut;                 }
                                                        break;
                }
                
            }
        }
        #endregion

    }
    #endregion
}
