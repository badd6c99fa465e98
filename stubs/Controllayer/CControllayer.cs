// Stand-in for the capture-device control layer (assembly Controllayer, class CControllayer) that RECentral
// drives the capture card through. The card, its drivers, the DirectShow graphs and the encoders under the
// real layer are not here: this is a device that keeps what it is told and answers from it.
// - Devices: the layer knows the devices it is given (RefreshDeviceList, RefreshVideoDeviceList,
//   CreateAudioDevice) and lists them to every device-list command.
// - Graphs: preview, stream preview, record, stream and time-shift move a device's state; each change is
//   raised as CTRL_EVENT_GRAPH_READY (STATE_PARAM) and its video as CTRL_EVENT_UPDATEINFO.
// - Media: a recording (and a stream's dump) writes a file with the bytes the device is handed
//   (PushSample); a snapshot writes the last bytes handed; a cut export copies the source file.
// - Settings (video format, HDCP, volumes, mute, colour, HDR luminance, renderer mode, PTZ, LED, playback, ...) are kept per device
//   and read back. What only the hardware could tell (temperature, signal, supported formats, encoders, USB port)
//   is not known here: those queries answer false or leave their arguments as they were.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Controllayer.ComInterop;
using Controllayer.GraphManagerParam;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.USER_COLLECT_API;
using Controllayer.VideoParam;

namespace Controllayer
{
    public sealed class CControllayer
    {
        /// <summary>The state the layer keeps for one device.</summary>
        private class CDevice
        {
            public AVER_DEVICE_INFO objInfo;
            public DeviceState eState = DeviceState.GRAPH_IDLE_STATE;
            public CREG_USER_PROFILE objProfile;
            public FileStream fsOutput;
            public byte[] arrLastSample;
            public bool bMute;
            public bool bDesktopAudio;
            public int nAudioVol;
            public uint unAudioIn;
            public readonly Dictionary<uint, uint> dicAudioVol = new Dictionary<uint, uint>();
            public readonly Dictionary<VideoColorCtrl, COLOR_CTRL> dicColor = new Dictionary<VideoColorCtrl, COLOR_CTRL>();
            public uint? unVideoFormat;
            public bool? bHDCP;
            public bool? bEnable4kp144;
            public uint? unHdrMaxLuminance;
            public uint? unDeviceHdrMaxLuminance;
            public EVR_SWITCH_MODE eEvrMode;
            public int[] arrPtz;
            public bool bLedLoading;
            // playback of a video file
            public StateParam.DeviceAction ePlaybackAction = StateParam.DeviceAction.STATE_PAUSE;
            public double dPosition;
            public TimeSpan tsStart;
            public TimeSpan tsEnd;
            public bool bExportFinished;
            public double dExportEnd;
        }

        /// <summary>The streaming-service account server the layer signs in through (none is reachable here).</summary>
        public class CStreamManager
        {
            public string NexusApiUrl = "http://127.0.0.1/";
            public string NexusClientId = string.Empty;
        }

        private static volatile CControllayer m_objInstance = null;
        private static object m_objInstanceLock = new object();

        private readonly Dictionary<string, CDevice> m_dicDevice = new Dictionary<string, CDevice>();
        private readonly object m_objLock = new object();
        private readonly Dictionary<uint, uint> m_dicStreamPriority = new Dictionary<uint, uint>();

        public CDeviceFeatureParser FeatureParser;
        public Ga4Sender Ga4Controller = new Ga4Sender();
        public AVerUserApi oUserReportApi = new AVerUserApi();
        public CDtvControl DtvControll = new CDtvControl();
        public CStreamManager StreamManager = new CStreamManager();

        public string CurSingleDisplayName = string.Empty;
        public bool ChangeApModeIng;
        public bool bForceLiveEditRebuild;
        public bool IsDTAOpen;

        private CControllayer()
        {
            FeatureParser = new CDeviceFeatureParser(this);
        }

        public static CControllayer Singleton
        {
            get
            {
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {
                            m_objInstance = new CControllayer();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        #region Devices

        internal List<AVER_DEVICE_INFO> GetDeviceInfoList()
        {
            lock (m_objLock)
            {
                return m_dicDevice.Values.Select(x => x.objInfo).ToList();
            }
        }

        private CDevice GetDevice(string _strDisplayName)
        {
            CDevice device = null;
            if (_strDisplayName != null)
            {
                lock (m_objLock)
                {
                    m_dicDevice.TryGetValue(_strDisplayName, out device);
                }
            }
            return device;
        }

        /// <summary>Adds (plugs in) or removes (unplugs) a device.</summary>
        public bool RefreshDeviceList(AVER_DEVICE_INFO _info, bool _bAdd)
        {
            if (_info == null || string.IsNullOrEmpty(_info.strDisplayName))
                return false;

            CDevice removed = null;
            lock (m_objLock)
            {
                if (_bAdd)
                {
                    CDevice device;
                    if (!m_dicDevice.TryGetValue(_info.strDisplayName, out device))
                    {
                        m_dicDevice[_info.strDisplayName] = new CDevice { objInfo = _info };
                    }
                    else
                    {
                        device.objInfo = _info;
                    }
                }
                else if (m_dicDevice.TryGetValue(_info.strDisplayName, out removed))
                {
                    m_dicDevice.Remove(_info.strDisplayName);
                }
            }
            if (removed != null)
            {
                SetState(removed, DeviceState.GRAPH_IDLE_STATE);
            }
            if (_info.bIsAudioCapDevice)
            {
                List<string> listMic = GetDeviceInfoList().Where(x => x.bIsAudioCapDevice).Select(x => x.strDeviceName).ToList();
                CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.ON_DEVICE_MIC_LIST_CHANGED, listMic);
            }
            return true;
        }

        /// <summary>Adds or removes a video-file source (display name: path + VIDEO_FILE_SPLIT + id).</summary>
        public bool RefreshVideoDeviceList(string _strDisplayName, bool _bAdd)
        {
            AVER_DEVICE_INFO info = new AVER_DEVICE_INFO();
            info.strDisplayName = _strDisplayName;
            info.strDeviceName = GetVideoFilePath(_strDisplayName);
            return RefreshDeviceList(info, _bAdd);
        }

        public bool CreateAudioDevice(string _strDisplayName, string _strDeviceName)
        {
            AVER_DEVICE_INFO info = new AVER_DEVICE_INFO();
            info.strDisplayName = _strDisplayName;
            info.strDeviceName = _strDeviceName;
            info.bIsAudioCapDevice = true;
            return RefreshDeviceList(info, true);
        }

        public AVER_DEVICE_INFO GetActiveDeviceInfo(string _strDisplayName)
        {
            CDevice device = GetDevice(_strDisplayName);
            return device == null ? null : device.objInfo;
        }

        /// <summary>Device names of the audio devices.</summary>
        public List<string> GetAudioDevice()
        {
            return GetDeviceInfoList().Where(x => x.bIsAudioCapDevice).Select(x => x.strDeviceName).ToList();
        }

        /// <summary>Whether an audio device (by device name) is one the audio mixer may take.</summary>
        public bool IsListInAudioMixer(string _strDeviceName)
        {
            return GetDeviceInfoList().Any(x => x.bIsAudioCapDevice && x.strDeviceName == _strDeviceName);
        }

        public string GetAudioDisplayName(string _strDeviceName)
        {
            AVER_DEVICE_INFO info = GetDeviceInfoList().FirstOrDefault(x => x.bIsAudioCapDevice && x.strDeviceName == _strDeviceName);
            return info == null ? string.Empty : info.strDisplayName;
        }

        /// <summary>The devices the layer knows are the devices it was given; there is nothing else to sync.</summary>
        public void AutoSyncAverDevices()
        {
        }

        private static string GetVideoFilePath(string _strDisplayName)
        {
            int nIndex = _strDisplayName == null ? -1 : _strDisplayName.IndexOf(ControllayerConstance.VIDEO_FILE_SPLIT, StringComparison.Ordinal);
            return nIndex < 0 ? string.Empty : _strDisplayName.Substring(0, nIndex);
        }

        #endregion

        #region Graphs

        private void SetState(CDevice _device, DeviceState _eState)
        {
            DeviceState ePreState;
            lock (m_objLock)
            {
                ePreState = _device.eState;
                _device.eState = _eState;
                if (_eState != DeviceState.RECORD_GRAPH_BUILD && _eState != DeviceState.STREMER_GRAPH_BUILD
                    && _eState != DeviceState.DEVICE_STATE_STREAM_RECORD && _device.fsOutput != null)
                {
                    _device.fsOutput.Dispose();
                    _device.fsOutput = null;
                }
            }
            if (ePreState == _eState)
                return;

            STATE_PARAM param = new STATE_PARAM();
            param.strDisplayName = _device.objInfo.strDisplayName;
            param.ePreState = ePreState;
            param.eNowState = _eState;
            CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.CTRL_EVENT_GRAPH_READY, param);
        }

        private void StartGraph(string _strDisplayName, CREG_USER_PROFILE _objProfile, DeviceState _eState)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return;
            if (_objProfile != null)
            {
                lock (m_objLock)
                {
                    device.objProfile = _objProfile;
                }
            }
            SetState(device, _eState);
            PostVideoInfo(device);
        }

        private bool StartOutput(string _strDisplayName, CREG_USER_PROFILE _objProfile, string _strPath, string _strFileName, DeviceState _eState)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return false;
            FileStream fs = null;
            if (!string.IsNullOrEmpty(_strFileName))
            {
                // RECentral names the file without its container; the layer records MP4.
                string strFile = string.IsNullOrEmpty(_strPath) ? _strFileName : Path.Combine(_strPath, _strFileName);
                if (string.IsNullOrEmpty(Path.GetExtension(strFile)))
                    strFile += ".mp4";
                try
                {
                    string strDir = Path.GetDirectoryName(Path.GetFullPath(strFile));
                    Directory.CreateDirectory(strDir);
                    fs = new FileStream(strFile, FileMode.Create, FileAccess.Write, FileShare.Read);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            lock (m_objLock)
            {
                if (device.fsOutput != null)
                    device.fsOutput.Dispose();
                device.fsOutput = fs;
                if (_objProfile != null)
                    device.objProfile = _objProfile;
            }
            SetState(device, _eState);
            PostVideoInfo(device);
            return true;
        }

        /// <summary>Hands the device bytes of its capture: they go to its recording (or stream dump), if any.</summary>
        public bool PushSample(string _strDisplayName, byte[] _arrData)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null || _arrData == null)
                return false;
            lock (m_objLock)
            {
                device.arrLastSample = _arrData;
                if (device.fsOutput == null)
                    return false;
                device.fsOutput.Write(_arrData, 0, _arrData.Length);
                device.fsOutput.Flush();
            }
            return true;
        }

        private bool Snapshot(SNAPSHOT_PARAM _param)
        {
            byte[] arrData = null;
            lock (m_objLock)
            {
                CDevice device = m_dicDevice.Values.FirstOrDefault(x => x.arrLastSample != null && x.eState != DeviceState.GRAPH_IDLE_STATE);
                if (device != null)
                    arrData = device.arrLastSample;
            }
            if (arrData == null || _param == null || string.IsNullOrEmpty(_param.strFileName))
                return false;
            try
            {
                File.WriteAllBytes(_param.strFileName, arrData);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void PostVideoInfo(CDevice _device)
        {
            VIDEO_INFO videoInfo = GetVideoInfo(_device);
            if (videoInfo == null)
                return;
            INPUTE_INFO inputInfo = new INPUTE_INFO();
            inputInfo.videoInfo = videoInfo;
            inputInfo.audioInfo = new AUDIO_INFO();
            Dictionary<string, INPUTE_INFO> dicInfo = new Dictionary<string, INPUTE_INFO>();
            dicInfo.Add(_device.objInfo.strDisplayName, inputInfo);
            CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.CTRL_EVENT_UPDATEINFO, dicInfo);
        }

        /// <summary>The video a running graph delivers: the resolution and rate of its profile.</summary>
        private VIDEO_INFO GetVideoInfo(CDevice _device)
        {
            CREG_USER_PROFILE profile;
            lock (m_objLock)
            {
                if (_device.eState == DeviceState.GRAPH_IDLE_STATE)
                    return null;
                profile = _device.objProfile;
            }
            int nWidth, nHeight;
            if (profile == null || !ParseResolution(profile.strResolution, out nWidth, out nHeight))
                return null;
            VIDEO_INFO info = new VIDEO_INFO();
            info.lWidth = nWidth;
            info.lHeight = nHeight;
            info.lFrameRate = profile.nFPS;
            info.bProgressive = true;
            info.lSignalStatus = (int)REGISTRY.CONSTANCES.VG4K2_SIGNAL_STATE.SIGNAL_NORMAL;
            return info;
        }

        private static bool ParseResolution(string _strResolution, out int _nWidth, out int _nHeight)
        {
            _nWidth = _nHeight = 0;
            string[] parts = (_strResolution ?? string.Empty).Split('x', 'X');
            return parts.Length == 2 && int.TryParse(parts[0], out _nWidth) && int.TryParse(parts[1], out _nHeight);
        }

        public bool StartPIPPreview(PREVIEW_PARAM _param)
        {
            if (_param == null)
                return false;
            StartGraph(_param.strDisplayName, _param.objUserProfile, DeviceState.PREVIEW_STATE);
            return GetDevice(_param.strDisplayName) != null;
        }

        public bool StartUvcTestPreview(PREVIEW_PARAM _param)
        {
            return StartPIPPreview(_param);
        }

        /// <summary>Starts a device's graph without a picture (a blank PIP source).</summary>
        public bool StartPIPBlank(string _strDisplayName)
        {
            StartGraph(_strDisplayName, null, DeviceState.PREVIEW_STATE);
            return GetDevice(_strDisplayName) != null;
        }

        public bool RunSlaveGraph(string _strDisplayName)
        {
            return StartPIPBlank(_strDisplayName);
        }

        public bool PauseSlaveGraph(string _strDisplayName)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return false;
            SetState(device, DeviceState.GRAPH_IDLE_STATE);
            return true;
        }

        public bool StopSlaveGraph(string _strDisplayName)
        {
            return PauseSlaveGraph(_strDisplayName);
        }

        public bool ReRunSubAudioPreviewGraph(string _strDisplayName)
        {
            return StartPIPBlank(_strDisplayName);
        }

        public bool ChangeAudioCaptureGraphAudioDevice(string _strDisplayName, string _strAudioDisplayName)
        {
            return GetDevice(_strDisplayName) != null && GetDevice(_strAudioDisplayName) != null;
        }

        #endregion

        #region Commands

        public bool SetCommand(CTRL_CMD _eCmd, object _objParam)
        {
            switch (_eCmd)
            {
                case CTRL_CMD.CTRL_CMD_START_PREVIEW:
                case CTRL_CMD.PREVIEW_ONSET:
                case CTRL_CMD.VIDEO_AUDIO_PREVIEW:
                case CTRL_CMD.UPDATE_VIDEO_SIZE:
                    {
                        PREVIEW_PARAM param = _objParam as PREVIEW_PARAM;
                        if (param == null || GetDevice(param.strDisplayName) == null)
                            return false;
                        StartGraph(param.strDisplayName, param.objUserProfile,
                            param.bIsStreamPreviewMode ? DeviceState.IGTV_STREAMMING : DeviceState.PREVIEW_STATE);
                        return true;
                    }
                case CTRL_CMD.CMD_START_STREAM_PREVIEW:
                    {
                        PREVIEW_PARAM param = _objParam as PREVIEW_PARAM;
                        if (param == null || GetDevice(param.strDisplayName) == null)
                            return false;
                        StartGraph(param.strDisplayName, param.objUserProfile, DeviceState.IGTV_STREAMMING);
                        return true;
                    }
                case CTRL_CMD.CTRL_CMD_RECORD:
                case CTRL_CMD.START_RECORD:
                    {
                        RECORD_PARAM param = _objParam as RECORD_PARAM;
                        if (param == null)
                            return false;
                        CDevice device = GetDevice(param.strDisplayName);
                        if (device != null)
                        {
                            lock (m_objLock)
                            {
                                device.bDesktopAudio = param.bDesktopAudio;
                            }
                        }
                        return StartOutput(param.strDisplayName, param.objUserProfile, param.strPath, param.strFileName, DeviceState.RECORD_GRAPH_BUILD);
                    }
                case CTRL_CMD.CTRL_CMD_STREAM:
                case CTRL_CMD.CMD_START_STREAM:
                    {
                        STREAM_PARAM param = _objParam as STREAM_PARAM;
                        if (param == null)
                            return false;
                        CDevice device = GetDevice(param.strDisplayName);
                        if (device != null)
                        {
                            lock (m_objLock)
                            {
                                device.bDesktopAudio = param.bDesktopAudio;
                            }
                        }
                        // No streaming server is reachable: the stream only reaches its dump file, if one is asked for.
                        return StartOutput(param.strDisplayName, param.objUserProfile, param.strPath,
                            param.bIsDump ? param.strFileName : null, DeviceState.STREMER_GRAPH_BUILD);
                    }
                case CTRL_CMD.SET_LIVEEDIT_PARAM:
                    {
                        RECORD_PARAM param = _objParam as RECORD_PARAM;
                        if (param == null || GetDevice(param.strDisplayName) == null)
                            return false;
                        StartGraph(param.strDisplayName, param.objUserProfile, DeviceState.IGTV_SAVING);
                        return true;
                    }
                case CTRL_CMD.COMMAND_TIMESHIFT:
                case CTRL_CMD.COMMAND_LIVEEDIT:
                    {
                        CDevice device = GetDevice(_objParam as string);
                        if (device == null)
                            return false;
                        SetState(device, _eCmd == CTRL_CMD.COMMAND_TIMESHIFT ? DeviceState.TIMESHIFTING : DeviceState.LIVE_EDITING);
                        return true;
                    }
                case CTRL_CMD.SETEVRWINDOW:
                case CTRL_CMD.CTRL_CMD_TANSWER_AUD_AND_VID:
                    {
                        // The renderer window and the audio/video hand-over of a graph: nothing is rendered here.
                        PREVIEW_PARAM param = _objParam as PREVIEW_PARAM;
                        return param != null && GetDevice(param.strDisplayName) != null;
                    }
                case CTRL_CMD.SWITCH_EVR_WINDOW:
                    return SetEach(_objParam as Dictionary<string, EVR_SWITCH_MODE>, (device, value) => device.eEvrMode = value);
                case CTRL_CMD.REPAINT_EVR_VIDEO:
                    // nothing is rendered here: a known device has nothing to repaint
                    return GetDevice(_objParam as string) != null;
                case CTRL_CMD.SET_PTZ_PARAMETER:
                    return SetEach(_objParam as Dictionary<string, int[]>, (device, value) => device.arrPtz = value);
                case CTRL_CMD.COMMAND_SET_LED_INFO:
                    {
                        LED_STATUS_PARAM param = _objParam as LED_STATUS_PARAM;
                        return SetSetting(param?.strDisplayName, device => device.bLedLoading = param.bLoading);
                    }
                case CTRL_CMD.CTRL_CMD_CAPTURE_IMAGE:
                    return Snapshot(_objParam as SNAPSHOT_PARAM);
                case CTRL_CMD.COMMAND_MUTE:
                case CTRL_CMD.CTRL_CMD_TEMP_SETMUTE_AVER_UVC_DEVICE:
                    return SetEach(_objParam as Dictionary<string, bool>, (device, value) => device.bMute = value);
                case CTRL_CMD.CTRL_CMD_SET_AUDIO_STATE:
                    return SetEach(_objParam as Dictionary<string, int>, (device, value) => device.nAudioVol = value);
                case CTRL_CMD.AUDIO_SET_INPUT:
                    return SetEach(_objParam as Dictionary<string, int>, (device, value) => device.unAudioIn = (uint)value);
                case CTRL_CMD.SET_COLOR_SETTING:
                    {
                        COLOR_CTRL_PARAM param = _objParam as COLOR_CTRL_PARAM;
                        return SetSetting(param?.strDisplayName, device =>
                        {
                            COLOR_CTRL ctrl;
                            device.dicColor.TryGetValue(param.eVideoColorCtrl, out ctrl);
                            ctrl.lValue = param.objColorCtrl.lValue;
                            device.dicColor[param.eVideoColorCtrl] = ctrl;
                        });
                    }
                case CTRL_CMD.COMMAND_SET_CURPOS:
                case CTRL_CMD.CUREENT_POSITION:
                case CTRL_CMD.COMMAND_SET_CANCEL_COMPLETE:
                case CTRL_CMD.COMMAND_SET_CANCEL_DISPLAY_CHANGE:
                case CTRL_CMD.COMMAND_GET_RESET_BUFFER_EVENT:
                    return true;
                default:
                    return false;
            }
        }

        public bool GetCommand(CTRL_CMD _eCmd, ref object _objParam)
        {
            switch (_eCmd)
            {
                case CTRL_CMD.CAPTURE_LIST:
                case CTRL_CMD.CMD_GET_ALL_DEVICES:
                case CTRL_CMD.CMD_GET_CAPTURE_LIST:
                case CTRL_CMD.CMD_GET_DEVICE_INFO:
                case CTRL_CMD.GET_ALL_CARD:
                case CTRL_CMD.GET_DEVICE_INFO:
                case CTRL_CMD.GET_DEVICE_LIST:
                case CTRL_CMD.GET_DEVICES_INFO:
                case CTRL_CMD.GET_REC_DEVICELIST:
                case CTRL_CMD.QUERY_GARVIDEX_DEVICE_LIST:
                    return FillList(_objParam as List<AVER_DEVICE_INFO>, GetDeviceInfoList().Where(x => !x.bIsAudioCapDevice));
                case CTRL_CMD.GET_AUDIO_DEVICE_LIST:
                    return FillList(_objParam as List<AVER_DEVICE_INFO>, GetDeviceInfoList().Where(x => x.bIsAudioCapDevice));
                case CTRL_CMD.GET_SYSTEM_MEM_DEV_LIST:
                    return FillList(_objParam as List<string>, GetDeviceInfoList().Select(x => x.strDisplayName));
                case CTRL_CMD.CMD_GET_CAP_APP_INFO:
                    return FillList(_objParam as List<DTVCAP_PRCSINFO>, GetWindowProcesses());
                case CTRL_CMD.COMMAND_GET_DEVICE_STATE:
                    return GetEach(_objParam as Dictionary<string, int>, device => (int)device.eState);
                case CTRL_CMD.STREAMING_IS_MUTE:
                case CTRL_CMD.PIP_IS_AVER_DEVICE:
                    return GetEach(_objParam as Dictionary<string, bool>, device => device.bMute);
                case CTRL_CMD.CTRL_CMD_GET_AUDIO_STATE:
                    return GetEach(_objParam as Dictionary<string, int>, device => device.nAudioVol);
                case CTRL_CMD.IS_USED_DESKTOP_AUDIO:
                    lock (m_objLock)
                    {
                        _objParam = m_dicDevice.Values.Any(x => x.bDesktopAudio && x.eState != DeviceState.GRAPH_IDLE_STATE);
                    }
                    return true;
                case CTRL_CMD.VIDEO_INFO:
                case CTRL_CMD.CTRL_CMD_GET_VIDEO_INFO:
                    {
                        Dictionary<string, VIDEO_INFO> dicInfo = _objParam as Dictionary<string, VIDEO_INFO>;
                        if (dicInfo == null)
                            return false;
                        bool bFound = false;
                        foreach (string strName in dicInfo.Keys.ToList())
                        {
                            CDevice device = GetDevice(strName);
                            VIDEO_INFO info = device == null ? null : GetVideoInfo(device);
                            if (info != null)
                            {
                                dicInfo[strName] = info;
                                bFound = true;
                            }
                        }
                        return bFound;
                    }
                case CTRL_CMD.GET_COLOR_SETTING:
                    {
                        COLOR_CTRL_PARAM param = _objParam as COLOR_CTRL_PARAM;
                        CDevice device = param == null ? null : GetDevice(param.strDisplayName);
                        if (device == null)
                            return false;
                        lock (m_objLock)
                        {
                            return device.dicColor.TryGetValue(param.eVideoColorCtrl, out param.objColorCtrl);
                        }
                    }
                case CTRL_CMD.GET_IS_CONNECT_USB3:
                    // the port a device is plugged into is known only to the hardware
                    return false;
                case CTRL_CMD.COMMAND_GET_EXPORT_COMPLETE:
                    {
                        // The stand-in's stream buffers raise no events: none is pending.
                        SBE_NOTIFY_EVENT_INFO info = _objParam as SBE_NOTIFY_EVENT_INFO;
                        if (info == null)
                            return false;
                        info.nEvent = 0;
                        return true;
                    }
                default:
                    return false;
            }
        }

        private static bool FillList<T>(List<T> _list, IEnumerable<T> _items)
        {
            if (_list == null)
                return false;
            _list.Clear();
            _list.AddRange(_items);
            return true;
        }

        private bool SetEach<T>(Dictionary<string, T> _dicParam, Action<CDevice, T> _actSet)
        {
            if (_dicParam == null)
                return false;
            bool bFound = false;
            foreach (KeyValuePair<string, T> kv in _dicParam)
            {
                CDevice device = GetDevice(kv.Key);
                if (device == null)
                    continue;
                lock (m_objLock)
                {
                    _actSet(device, kv.Value);
                }
                bFound = true;
            }
            return bFound;
        }

        private bool GetEach<T>(Dictionary<string, T> _dicParam, Func<CDevice, T> _funcGet)
        {
            if (_dicParam == null)
                return false;
            bool bFound = false;
            foreach (string strName in _dicParam.Keys.ToList())
            {
                CDevice device = GetDevice(strName);
                if (device == null)
                    continue;
                lock (m_objLock)
                {
                    _dicParam[strName] = _funcGet(device);
                }
                bFound = true;
            }
            return bFound;
        }

        /// <summary>Programs with a main window, whose window a screen capture may take.</summary>
        private static IEnumerable<DTVCAP_PRCSINFO> GetWindowProcesses()
        {
            List<DTVCAP_PRCSINFO> list = new List<DTVCAP_PRCSINFO>();
            foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
            {
                try
                {
                    if (process.MainWindowHandle == IntPtr.Zero)
                        continue;
                    DTVCAP_PRCSINFO info = new DTVCAP_PRCSINFO();
                    info.strProcessName = process.ProcessName;
                    info.unProcessId = (uint)process.Id;
                    info.nWindowHandle = process.MainWindowHandle.ToInt32();
                    list.Add(info);
                }
                catch (Exception)
                {
                }
            }
            return list;
        }

        #endregion

        #region Device settings

        // a setting the device was given: false for an unknown device or a setting never given
        private bool GetSetting<T>(string _strDisplayName, Func<CDevice, T?> _getter, ref T _value) where T : struct
        {
            CDevice device = GetDevice(_strDisplayName);
            T? value = device == null ? null : _getter(device);
            if (!value.HasValue)
                return false;
            _value = value.Value;
            return true;
        }

        private bool SetSetting(string _strDisplayName, Action<CDevice> _setter)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return false;
            lock (m_objLock)
            {
                _setter(device);
            }
            return true;
        }

        public bool GetVideoFormat(string _strDisplayName, ref uint _unFormat)
        {
            return GetSetting(_strDisplayName, d => d.unVideoFormat, ref _unFormat);
        }

        public bool SetVideoFormat(string _strDisplayName, uint _unFormat, bool _bIsPIP)
        {
            return SetSetting(_strDisplayName, d => d.unVideoFormat = _unFormat);
        }

        public bool Is10bitVideoFormat(AVER_VIDEO_FORMAT _eFormat)
        {
            // NV12 and BGR8 carry 8 bits a component.
            return false;
        }

        public bool GetHDCP(string _strDisplayName, ref bool _bEnable)
        {
            return GetSetting(_strDisplayName, d => d.bHDCP, ref _bEnable);
        }

        public bool SetHDCP(string _strDisplayName, bool _bEnable)
        {
            return SetSetting(_strDisplayName, d => d.bHDCP = _bEnable);
        }

        public bool GetEnable4kp144(string _strDisplayName, ref bool _bEnable)
        {
            return GetSetting(_strDisplayName, d => d.bEnable4kp144, ref _bEnable);
        }

        public bool SetEnable4kp144(string _strDisplayName, bool _bEnable)
        {
            return SetSetting(_strDisplayName, d => d.bEnable4kp144 = _bEnable);
        }

        public bool GetHdrToSdrMaxLuminance(string _strDisplayName, ref uint _unLuminance)
        {
            return GetSetting(_strDisplayName, d => d.unHdrMaxLuminance, ref _unLuminance);
        }

        public bool SetHdrToSdrMaxLuminance(string _strDisplayName, uint _unLuminance)
        {
            return SetSetting(_strDisplayName, d => d.unHdrMaxLuminance = _unLuminance);
        }

        public bool GetDeviceHdrToSdrMaxLuminance(string _strDisplayName, ref uint _unLuminance)
        {
            return GetSetting(_strDisplayName, d => d.unDeviceHdrMaxLuminance, ref _unLuminance);
        }

        public bool SetDeviceHdrToSdrMaxLuminance(string _strDisplayName, uint _unLuminance)
        {
            return SetSetting(_strDisplayName, d => d.unDeviceHdrMaxLuminance = _unLuminance);
        }

        /// <summary>Width, height and rate of a device's running graph.</summary>
        public bool GetVideoSourceInfo(string _strDisplayName, ref int _nWidth, ref int _nHeight)
        {
            CDevice device = GetDevice(_strDisplayName);
            VIDEO_INFO info = device == null ? null : GetVideoInfo(device);
            if (info == null)
                return false;
            _nWidth = info.lWidth;
            _nHeight = info.lHeight;
            return true;
        }

        /// <summary>The running graph's video as "WIDTHxHEIGHT@FPSp".</summary>
        public bool GetVideoSourceInfo(string _strDisplayName, ref string _strVideoInfo)
        {
            CDevice device = GetDevice(_strDisplayName);
            VIDEO_INFO info = device == null ? null : GetVideoInfo(device);
            if (info == null)
                return false;
            _strVideoInfo = string.Format("{0}x{1}@{2}p", info.lWidth, info.lHeight, info.lFrameRate);
            return true;
        }

        public bool GetDeviceGraphParamer(string _strDisplayName, ref uint _unWidth, ref uint _unHeight, ref uint _unFps)
        {
            CDevice device = GetDevice(_strDisplayName);
            VIDEO_INFO info = device == null ? null : GetVideoInfo(device);
            if (info == null)
                return false;
            _unWidth = (uint)info.lWidth;
            _unHeight = (uint)info.lHeight;
            _unFps = (uint)info.lFrameRate;
            return true;
        }

        public bool CheckAudioInDevice(string _strDisplayName, out uint _unAudioIn)
        {
            CDevice device = GetDevice(_strDisplayName);
            _unAudioIn = device == null ? 0 : device.unAudioIn;
            return device != null;
        }

        public bool GetDeviceAudioVol(string _strDisplayName, uint _unAudioType, out uint _unVol)
        {
            _unVol = 0;
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return false;
            lock (m_objLock)
            {
                return device.dicAudioVol.TryGetValue(_unAudioType, out _unVol);
            }
        }

        public bool SetDeviceAudioVol(string _strDisplayName, uint _unAudioType, uint _unVol)
        {
            return SetSetting(_strDisplayName, device => device.dicAudioVol[_unAudioType] = _unVol);
        }

        #endregion

        #region Audio settings

        // The audio graph's settings: accepted for a device the layer knows.
        public bool SetAudioCallbackVol(string _strDisplayName, int _nVolume) { return GetDevice(_strDisplayName) != null; }

        public bool SetAudioDelayTime(string _strDisplayName, uint _unDelay) { return GetDevice(_strDisplayName) != null; }

        public bool SetAudioPlaybackVolume(string _strDisplayName, int _nVolume) { return GetDevice(_strDisplayName) != null; }

        public bool SetAudioSaveMp3(string _strDisplayName, bool _bSaveMp3) { return GetDevice(_strDisplayName) != null; }

        public bool SetWaveEffectMute(string _strDisplayName, bool _bMute) { return GetDevice(_strDisplayName) != null; }

        public bool SetWaveEffectVolume(string _strDisplayName, int _nVolume) { return GetDevice(_strDisplayName) != null; }

        public bool EnableOutputToMixer(string _strDisplayName, MIXEROUTPUTTYPE _eType, bool _bEnable) { return GetDevice(_strDisplayName) != null; }

        public bool EnableFaceBeautyFilter(string _strDisplayName, bool _bEnable, int _nFilter, uint _unLevel) { return GetDevice(_strDisplayName) != null; }

        public void SetPIPAudioCallback(bool _bEnable) { }

        public bool EnableUvcPooling(bool _bEnable) { return true; }

        public bool SetMediaLastSavingTime(string _strDisplayName, TimeSpan _tsTime) { return GetDevice(_strDisplayName) != null; }

        #endregion

        #region What only the hardware, its driver or a remote service could tell

        // The stand-in has no card, driver, encoder or streaming service behind it: these answer false
        // and leave their arguments as they were.
        public bool GetDeviceLinkMode(string _strDisplayName, ref bool _bLinkMode) { return false; }

        public bool GetSupportVideoFormat(string _strDisplayName, ref uint _unFormats) { return false; }

        public bool GetVideoInputSupport(ref SUPPORT_PARAM _param) { return false; }

        public bool GetAudioInputSupport(ref SUPPORT_PARAM _param, bool _bHasUVCAudio) { return false; }

        public bool GetHwEncodeSupport(ref SUPPORT_PARAM _param) { return false; }

        public bool GetHwEncodeCodecSupport(int _nEncoder, ref SUPPORT_PARAM _param) { return false; }

        public bool GetHwEncodeBitDepthSupport(int _nEncoder, int _nCodec, ref SUPPORT_PARAM _param) { return false; }

        public bool GetHwEncodeSupportMaxResolution(string _strDisplayName, int _nEncoder, int _nCodec, ref int _nWidth, ref int _nHeight) { return false; }

        public bool GetStreamHwEncodeCodecSupport(int _nEncoder, STREAM_SERVICE _eService, ref STREAM_SUPPORT_PARAM _param) { return false; }

        public bool GetStreamHwEncodeBitDepthSupport(int _nEncoder, int _nCodec, STREAM_SERVICE _eService, ref STREAM_SUPPORT_PARAM _param) { return false; }

        public bool GetDeviceAudioVolRange(string _strDisplayName, uint _unAudioType, ref object _objRange) { return false; }

        public bool GetColorDepth(string _strDisplayName, ref uint _unColorDepth) { return false; }

        public bool GetHwTemperature(string _strDisplayName, ref int _nTemperature) { return false; }

        public bool GetMacroVisionLevel(string _strDisplayName, ref uint _unLevel) { return false; }

        public bool GetIsDeviceSupportVRR(string _strDisplayName, ref bool _bSupport) { return false; }

        public bool GetIsVrrSource(string _strDisplayName) { return false; }

        public bool IsHdrSrc(string _strDisplayName, ref bool _bIsHdr) { return false; }

        public bool GetIsDolbyAudioSource(string _strDisplayName) { return false; }

        public bool GetIfHasAc3Decode(string _strDisplayName) { return false; }

        public bool HasIndividualAudio(string _strDisplayName) { return false; }

        public bool CheckIfNeedAudioResampler(string _strDisplayName) { return false; }

        public bool IsDiskBufferFullWhenRecording(string _strDisplayName, ref bool _bIsFull) { return false; }

        public bool GetErrorAudioDevice(bool _bSupportPIP, string _strDisplayName, ref string _strErrorDevice, ref bool _bExternal) { return false; }

        public bool GetOccupiedErrorCode(string _strDisplayName, ref long _lErrorCode) { return false; }

        public bool GetOccupiedProcessName(string _strDisplayName, ref CAVerREC_DeviceService.OCCUPIED_STATE _eState, ref string _strProcessName) { return false; }

        public string GetWebcamHostPath(string _strDisplayName) { return string.Empty; }

        public bool GetPipAudioMixrInstance(ref IntPtr _pMixer) { return false; }

        public bool UpdatePipAudioMixrInstance(IntPtr _pMixer) { return false; }

        public bool ChangeYoutubeState(string _strToken, string _strBroadcastID, string _strStreamID, DeviceState _eState) { return false; }

        /// <summary>Size of a marquee text in the given GDI font.</summary>
        public bool GetTextFontSize(int _hFont, string _strText, ref uint _unWidth, ref uint _unHeight)
        {
            try
            {
                using (System.Drawing.Font font = System.Drawing.Font.FromHfont(new IntPtr(_hFont)))
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    System.Drawing.SizeF size = graphics.MeasureString(_strText ?? string.Empty, font);
                    _unWidth = (uint)Math.Ceiling(size.Width);
                    _unHeight = (uint)Math.Ceiling(size.Height);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Playback of video files

        public bool SetPlaybackParam(string _strDisplayName, TimeSpan _tsStart, TimeSpan _tsEnd, int _nEndOption,
            bool _bAutoPlay, bool _bPlayFromStart, bool _bPlayWhenStreaming, int _nVolume)
        {
            return SetSetting(_strDisplayName, device =>
            {
                device.tsStart = _tsStart;
                device.tsEnd = _tsEnd;
                device.nAudioVol = _nVolume;
                if (_bPlayFromStart)
                    device.dPosition = _tsStart.TotalSeconds;
                if (_bAutoPlay)
                    device.ePlaybackAction = StateParam.DeviceAction.STATE_PLAY;
            });
        }

        public bool SetMediaPosition(string _strDisplayName, double _dPosition)
        {
            return SetSetting(_strDisplayName, device =>
            {
                device.dPosition = _dPosition;
                device.ePlaybackAction = StateParam.DeviceAction.STATE_SEEK_COMPLETED;
            });
        }

        public bool GetMediaPosition(string _strDisplayName, ref double _dPosition, ref double _dDuration, bool _bInSeconds = false)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return false;
            lock (m_objLock)
            {
                _dPosition = device.dPosition;
                _dDuration = device.tsEnd.TotalSeconds;
            }
            return true;
        }

        public bool SetMediaPlaybackAction(string _strDisplayName, bool _bPlay, bool _bAutoPlay = false, bool _bTranscode = false, bool bPlayDuringSubstituting = false)
        {
            return SetSetting(_strDisplayName, device => device.ePlaybackAction = _bPlay ? StateParam.DeviceAction.STATE_PLAY : StateParam.DeviceAction.STATE_PAUSE);
        }

        public StateParam.DeviceAction GetPlaybackAction(string _strDisplayName)
        {
            CDevice device = GetDevice(_strDisplayName);
            return device == null ? StateParam.DeviceAction.STATE_PAUSE : device.ePlaybackAction;
        }

        public void ResetPlaybackAction(string _strDisplayName)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return;
            lock (m_objLock)
            {
                device.ePlaybackAction = StateParam.DeviceAction.STATE_PAUSE;
                device.dPosition = device.tsStart.TotalSeconds;
            }
        }

        public bool CheckPlaybackState(string _strDisplayName, bool _bIsPlay, bool _bTranscode)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return false;
            return (device.ePlaybackAction == StateParam.DeviceAction.STATE_PLAY) == _bIsPlay;
        }

        public bool StartFilePreview(string _strDisplayName, VideoParameter _param, EVR_PARAM _evrParam)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null || _param == null)
                return false;
            CREG_USER_PROFILE profile = new CREG_USER_PROFILE(false);
            profile.strResolution = string.Format("{0}x{1}", _param.nWidth, _param.nHeight);
            profile.nFPS = _param.nFps;
            StartGraph(_strDisplayName, profile, DeviceState.PREVIEW_STATE);
            return true;
        }

        /// <summary>Exports a video file; the stand-in has no demuxer, so the export is a copy of the whole file.</summary>
        public bool StartCutVideoExport(string _strDisplayName, VideoParameter _param, double _dStart, double _dEnd, bool _bTranscode)
        {
            CDevice device = GetDevice(_strDisplayName);
            string strSource = GetVideoFilePath(_strDisplayName);
            if (device == null || _param == null || string.IsNullOrEmpty(_param.strFileName) || !File.Exists(strSource))
                return false;
            try
            {
                File.Copy(strSource, _param.strFileName, true);
            }
            catch (Exception)
            {
                return false;
            }
            lock (m_objLock)
            {
                device.bExportFinished = true;
                device.dExportEnd = _dEnd;
            }
            return true;
        }

        public bool GetCutVideoExportStatus(string _strDisplayName, ref bool _bFinished, ref double _dCurTime)
        {
            CDevice device = GetDevice(_strDisplayName);
            if (device == null)
                return false;
            _bFinished = device.bExportFinished;
            _dCurTime = device.dExportEnd;
            return true;
        }

        public bool StopCutVideoExport(string _strDisplayName)
        {
            return GetDevice(_strDisplayName) != null;
        }

        #endregion

        #region PIP

        // The PIP scene is composed by the layer's renderer, which is not here: the merge calls are accepted.
        public bool SetPIPMergeList(List<PIP_SLAVE_INFO> _listPIPInfo, bool _bClear = false) { return true; }

        public bool UpdatePIPMergeList(List<PIP_SLAVE_INFO> _listPIPInfo) { return true; }

        public bool MergePIPDevice(PIP_SLAVE_INFO _info, bool _bUpdate = false) { return _info != null; }

        public bool MergePIPImage(PIP_SLAVE_INFO _info, bool _bUpdate) { return _info != null; }

        public bool MergePIPTextMarquee(PIP_SLAVE_INFO _info, bool _bUpdate, bool _bSaveGlobalData, uint _unUpdateType = COMMON_DEFINE.UPDATE_UG_INFO) { return _info != null; }

        public bool UpdatePIPOrderList() { return true; }

        public bool GetVideoStreamPriority(uint _unStreamID, ref uint _unPriority)
        {
            lock (m_objLock)
            {
                return m_dicStreamPriority.TryGetValue(_unStreamID, out _unPriority);
            }
        }

        public bool SetVideoStreamPriority(uint _unStreamID, uint _unPriority, bool _bSaveGlobalData)
        {
            lock (m_objLock)
            {
                m_dicStreamPriority[_unStreamID] = _unPriority;
            }
            return true;
        }

        #endregion
    }
}

namespace Controllayer.ComInterop
{
    public class CAVerREC_DeviceService
    {
        public enum OCCUPIED_STATE
        {
            Undefined,
            Occupied_by_User_Software,
        }
    }
}
