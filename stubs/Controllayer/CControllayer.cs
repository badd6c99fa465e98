// Stand-in for the capture-device control layer (assembly Controllayer, class CControllayer) that RECentral
// drives the capture card through. The card, its drivers, the DirectShow graphs and the encoders under the
// real layer are not here: this is a device that keeps what it is told and answers from it.
// - Devices: the stand-in capture cards, which the environment setting RECENTRAL_STANDIN_CARDS names
//   ("display name|model", two at most, ';' between them; without it one card), each an AVer capture device
//   with a 1920x1080 60 fps input, the base capture a scene is merged onto ("PIP Base Capture"), and the
//   devices it is given (RefreshDeviceList, RefreshVideoDeviceList, CreateAudioDevice); each device-list
//   command lists them.
// - Graphs: preview, stream preview, record, stream, time shift and live editing move a device's state; each
//   change is raised as CTRL_EVENT_GRAPH_READY (STATE_PARAM) and its video as CTRL_EVENT_UPDATEINFO. While a
//   time-shift or live-edit buffer runs, CTRL_EVENT_TIMESHIFTINFO tells its length and the position shown each second.
// - Media: a running card makes its own plain picture (colour bars that move a pixel a frame, at a twentieth of
//   the input's size, 24-bit BGR) at the input's rate and hands each frame to PushSample; a recording (and a
//   stream's dump) writes the frames one after the other into its file (no container, no encoding); a snapshot
//   writes the frame shown as a picture of the input's size; a live-edit or flashback export writes the frames of
//   the marked parts of the buffer into one file; a cut export of a video file copies the file. Nothing is sent
//   to a streaming server.
// - Settings (video format, HDCP, volumes, mute, colour, HDR luminance, renderer mode, PTZ, LED, playback, ...) are kept per device
//   and read back. The recommended and supported qualities follow from the card's input. What only real hardware
//   or a remote service could tell (temperature, signal, supported video formats, encoders, USB port, firmware,
//   sign-in to a streaming site) is not known here: those queries answer false or leave their arguments as they were.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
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
            // playback of a video file
            public StateParam.DeviceAction ePlaybackAction = StateParam.DeviceAction.STATE_PAUSE;
            public double dPosition;
            public TimeSpan tsStart;
            public TimeSpan tsEnd;
            public bool bExportFinished;
            public double dExportEnd;
            // a stand-in card (or the base capture, which shows the first card's picture): its index, else -1
            public int nCardIndex = -1;
            public readonly System.Diagnostics.Stopwatch swGraph = new System.Diagnostics.Stopwatch();
            public long lFrames;
            // the time-shift / live-edit buffer: the frame it starts at (-1: none), and how far behind live it is shown
            public long lBufferStart = -1;
            public long lBehind;
            public uint unExportProgress;
            public bool bExportCancel;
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

        /// <summary>The environment setting that names the stand-in cards: "display name|model", ';' between two.</summary>
        public const string CARDS_SETTING = "RECENTRAL_STANDIN_CARDS";
        private const string DEFAULT_CARD = @"@device:pnp:\\?\standin#capture#1|DorteRo Capture Card";
        private const string PIP_BASE_DISPLAYNAME = @"@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";
        private const int CARD_WIDTH = 1920;
        private const int CARD_HEIGHT = 1080;
        private const int CARD_FPS = 60;
        private const int FRAME_SCALE = 20;
        // RECentral goes live by seeking a second before the whole seconds its bar shows, which may be a report late
        private const int LIVE_MARGIN_FRAMES = 3 * CARD_FPS;

        public string CurSingleDisplayName = string.Empty;
        public bool ChangeApModeIng;
        public bool bForceLiveEditRebuild;
        public bool IsDTAOpen;

        private CControllayer()
        {
            FeatureParser = new CDeviceFeatureParser(this);

            string strCards = Environment.GetEnvironmentVariable(CARDS_SETTING);
            string[] arrCards = (string.IsNullOrWhiteSpace(strCards) ? DEFAULT_CARD : strCards).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < arrCards.Length && i < 2; i++)
            {
                string[] arrCard = arrCards[i].Split('|');
                AVER_DEVICE_INFO info = new AVER_DEVICE_INFO();
                info.strDisplayName = arrCard[0].Trim();
                info.strDeviceName = arrCard.Length > 1 ? arrCard[1].Trim() : info.strDisplayName;
                info.strDriverName = info.strDeviceName;
                info.bIsAVerCapDevice = true;
                m_dicDevice[info.strDisplayName] = new CDevice { objInfo = info, nCardIndex = i };
            }
            AVER_DEVICE_INFO infoBase = new AVER_DEVICE_INFO();
            infoBase.strDisplayName = PIP_BASE_DISPLAYNAME;
            infoBase.strDeviceName = ControllayerConstance.PIP_BASE_CAPTURE;
            m_dicDevice[infoBase.strDisplayName] = new CDevice { objInfo = infoBase, nCardIndex = 0 };

            Thread thrd = new Thread(RunCards);
            thrd.IsBackground = true;
            thrd.Start();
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
                if (ePreState == DeviceState.GRAPH_IDLE_STATE)
                {
                    _device.swGraph.Restart();
                    _device.lFrames = 0;
                }
                if (!IsBuffering(_eState))
                {
                    _device.lBufferStart = -1;
                }
                else if (_device.lBufferStart < 0)
                {
                    _device.lBufferStart = _device.lFrames;
                    _device.lBehind = 0;
                }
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

        private static bool IsBuffering(DeviceState _eState)
        {
            switch (_eState)
            {
                case DeviceState.IGTV_SAVING:
                case DeviceState.IGTV_EXPORTING:
                case DeviceState.IGTV_SAVE_FINISHED:
                case DeviceState.TIMESHIFTING:
                case DeviceState.TIMESHIFT_PREVIEW:
                case DeviceState.TIMESHIFT_EXPORTING:
                    return true;
                default:
                    return false;
            }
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
                fs = CreateOutput(_strPath, _strFileName);
                if (fs == null)
                    return false;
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

        private static FileStream CreateOutput(string _strPath, string _strFileName)
        {
            // RECentral names the file without its container; the layer records MP4.
            string strFile = string.IsNullOrEmpty(_strPath) ? _strFileName : Path.Combine(_strPath, _strFileName);
            if (string.IsNullOrEmpty(Path.GetExtension(strFile)))
                strFile += ".mp4";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(strFile)));
                return new FileStream(strFile, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Makes the running cards' frames, at their input's rate, and tells the length of their buffers each second.</summary>
        private void RunCards()
        {
            while (true)
            {
                Thread.Sleep(1000 / CARD_FPS);
                List<CDevice> listRunning;
                lock (m_objLock)
                {
                    listRunning = m_dicDevice.Values.Where(x => x.nCardIndex >= 0 && x.eState != DeviceState.GRAPH_IDLE_STATE).ToList();
                }
                foreach (CDevice device in listRunning)
                {
                    while (true)
                    {
                        long lFrame;
                        TIMESHIFT_EVENT_INFO info = null;
                        lock (m_objLock)
                        {
                            if (device.eState == DeviceState.GRAPH_IDLE_STATE || device.lFrames >= (long)(device.swGraph.Elapsed.TotalSeconds * CARD_FPS))
                                break;
                            lFrame = device.lFrames - device.lBehind;
                            device.lFrames++;
                            if (device.lBufferStart >= 0 && (device.lFrames - device.lBufferStart) % CARD_FPS == 0)
                            {
                                info = new TIMESHIFT_EVENT_INFO();
                                info.strDisplayName = device.objInfo.strDisplayName;
                                info.lDuration = FramesToTicks(device.lFrames - device.lBufferStart);
                                info.lCurrentPos = FramesToTicks(device.lFrames - device.lBufferStart - device.lBehind);
                                info.bIsTimeShiftMode = device.lBehind > 0;
                            }
                        }
                        PushSample(device.objInfo.strDisplayName, MakeFrame(device.nCardIndex, lFrame));
                        if (info != null)
                            CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.CTRL_EVENT_TIMESHIFTINFO, info);
                    }
                }
            }
        }

        private static long FramesToTicks(long _lFrames)
        {
            return _lFrames * TimeSpan.TicksPerSecond / CARD_FPS;
        }

        /// <summary>
        /// A card's picture: eight colour bars (rows of 24-bit BGR pixels) that move a pixel a frame, to the right on the
        /// first card and to the left on the second.
        /// </summary>
        private static byte[] MakeFrame(int _nCardIndex, long _lFrame)
        {
            const int nWidth = CARD_WIDTH / FRAME_SCALE;
            const int nHeight = CARD_HEIGHT / FRAME_SCALE;
            byte[][] arrBars =
            {
                new byte[] { 255, 255, 255 }, new byte[] { 0, 255, 255 }, new byte[] { 255, 255, 0 }, new byte[] { 0, 255, 0 },
                new byte[] { 255, 0, 255 }, new byte[] { 0, 0, 255 }, new byte[] { 255, 0, 0 }, new byte[] { 0, 0, 0 },
            };
            long lShift = (_nCardIndex == 0 ? -_lFrame : _lFrame) % nWidth + nWidth;
            byte[] arrFrame = new byte[nWidth * nHeight * 3];
            for (int x = 0; x < nWidth; x++)
            {
                byte[] arrColor = arrBars[(int)((x + lShift) % nWidth) * arrBars.Length / nWidth];
                for (int y = 0; y < nHeight; y++)
                {
                    Array.Copy(arrColor, 0, arrFrame, (y * nWidth + x) * 3, 3);
                }
            }
            return arrFrame;
        }

        /// <summary>Hands the device a frame of its capture: it goes to its recording (or stream dump), if any.</summary>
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

        /// <summary>Writes the frame the current device (else a running one) shows as a picture of the card's input size.</summary>
        private bool Snapshot(SNAPSHOT_PARAM _param)
        {
            byte[] arrData = null;
            lock (m_objLock)
            {
                CDevice device = GetDevice(CurSingleDisplayName);
                if (device == null || device.arrLastSample == null || device.eState == DeviceState.GRAPH_IDLE_STATE)
                    device = m_dicDevice.Values.FirstOrDefault(x => x.arrLastSample != null && x.eState != DeviceState.GRAPH_IDLE_STATE);
                if (device != null)
                    arrData = device.arrLastSample;
            }
            if (arrData == null || _param == null || string.IsNullOrEmpty(_param.strFileName))
                return false;
            const int nWidth = CARD_WIDTH / FRAME_SCALE;
            const int nHeight = CARD_HEIGHT / FRAME_SCALE;
            try
            {
                using (System.Drawing.Bitmap bmpFrame = new System.Drawing.Bitmap(nWidth, nHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                using (System.Drawing.Bitmap bmpPicture = new System.Drawing.Bitmap(CARD_WIDTH, CARD_HEIGHT))
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bmpPicture))
                {
                    System.Drawing.Imaging.BitmapData data = bmpFrame.LockBits(new System.Drawing.Rectangle(0, 0, nWidth, nHeight),
                        System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    for (int y = 0; y < nHeight; y++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(arrData, y * nWidth * 3, data.Scan0 + y * data.Stride, nWidth * 3);
                    }
                    bmpFrame.UnlockBits(data);
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    graphics.DrawImage(bmpFrame, 0, 0, CARD_WIDTH, CARD_HEIGHT);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_param.strFileName)));
                    bmpPicture.Save(_param.strFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void PostVideoInfo(CDevice _device)
        {
            VIDEO_INFO videoInfo = GetSourceInfo(_device);
            if (videoInfo == null)
                return;
            INPUTE_INFO inputInfo = new INPUTE_INFO();
            inputInfo.videoInfo = videoInfo;
            inputInfo.audioInfo = new AUDIO_INFO();
            inputInfo.audioInfo.nChannels = _device.nCardIndex >= 0 ? 2 : 0;
            Dictionary<string, INPUTE_INFO> dicInfo = new Dictionary<string, INPUTE_INFO>();
            dicInfo.Add(_device.objInfo.strDisplayName, inputInfo);
            CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.CTRL_EVENT_UPDATEINFO, dicInfo);
        }

        /// <summary>What a running device's input carries: a card's 1920x1080 60 fps signal, else the video of its graph.</summary>
        private VIDEO_INFO GetSourceInfo(CDevice _device)
        {
            VIDEO_INFO info = GetVideoInfo(_device);
            if (_device.nCardIndex < 0 || _device.eState == DeviceState.GRAPH_IDLE_STATE)
                return info;
            info = info ?? new VIDEO_INFO();
            info.lWidth = CARD_WIDTH;
            info.lHeight = CARD_HEIGHT;
            info.lFrameRate = CARD_FPS;
            info.bProgressive = true;
            info.lSignalStatus = (int)REGISTRY.CONSTANCES.VG4K2_SIGNAL_STATE.SIGNAL_NORMAL;
            return info;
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
                case CTRL_CMD.CTRL_CMD_GENERATE_INSTANT_HIGHLIGHT:
                    {
                        // the time-shift (instant highlight) buffer starts with the preview
                        PREVIEW_PARAM param = _objParam as PREVIEW_PARAM;
                        if (param == null || GetDevice(param.strDisplayName) == null)
                            return false;
                        StartGraph(param.strDisplayName, param.objUserProfile, DeviceState.TIMESHIFT_PREVIEW);
                        return true;
                    }
                case CTRL_CMD.CTRL_CMD_LIVE_EDITOR:
                    return LiveEdit(_objParam as RECORD_PARAM);
                case CTRL_CMD.COMMAND_TIMESHIFT:
                case CTRL_CMD.COMMAND_LIVEEDIT:
                    {
                        // showing the buffer behind live needs a running buffer
                        CDevice device = GetDevice(_objParam as string);
                        if (device == null || !IsBuffering(device.eState))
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
                    // nothing is rendered here: a known device takes any renderer
                    return SetEach(_objParam as Dictionary<string, EVR_SWITCH_MODE>, (device, value) => { });
                case CTRL_CMD.REPAINT_EVR_VIDEO:
                    // nothing is rendered here: a known device has nothing to repaint
                    return GetDevice(_objParam as string) != null;
                case CTRL_CMD.SET_PTZ_PARAMETER:
                    // the picture is not cropped or zoomed here
                    return SetEach(_objParam as Dictionary<string, int[]>, (device, value) => { });
                case CTRL_CMD.COMMAND_SET_LED_INFO:
                    // the cards have no LED
                    return GetDevice((_objParam as LED_STATUS_PARAM)?.strDisplayName) != null;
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
                    return SetEach(_objParam as Dictionary<string, long>, Seek);
                case CTRL_CMD.VIDEO_INPUT:
                case CTRL_CMD.SET_VIDEO_INPUT_TYPE:
                case CTRL_CMD.SET_SIGNAL_SCREEN_MODE:
                case CTRL_CMD.DD_HDMI_COLOR_RANGE:
                    // a card has one input, and its picture is made here, so input, screen mode and colour range change nothing
                    return SetEach(_objParam as Dictionary<string, int>, (device, value) => { });
                case CTRL_CMD.PROCESS_LED_STATUS:
                case CTRL_CMD.SET_LED_STATUS:
                case CTRL_CMD.SET_GRAPH_STOP_AND_RUN:
                    // An LED status for the cards (the switch between single and multi-source mode shows one; RECentral
                    // runs the graphs again itself): the stand-in cards have no LED to light.
                    return _objParam is AVLED_STATUS;
                case CTRL_CMD.CAMERA_SET_CHANGE_TRIGGER_AUDIO:
                    // a camera's audio follows the default recording device: nothing is captured here
                    return GetDevice(_objParam as string) != null;
                case CTRL_CMD.UPDATE_MIC_CLIPPING_INFO:
                    // the clipping watch of a microphone is reset; the stand-in's devices carry no sound
                    return true;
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
                case CTRL_CMD.AUDIO_VOLUME:
                    return GetEach(_objParam as Dictionary<string, int>, device => device.nAudioVol);
                case CTRL_CMD.AUDIO_GET_STRENGTH:
                    // the stand-in's devices carry no sound: their level is that of silence
                    return GetEach(_objParam as Dictionary<string, int>, device => 0);
                case CTRL_CMD.CTRL_CMD_GET_AUDIO_VOLUME_RANGE:
                    {
                        // the volumes the layer keeps (CTRL_CMD_SET_AUDIO_STATE) are percentages
                        AV_AUDIO_VOLUME_RANGE param = _objParam as AV_AUDIO_VOLUME_RANGE;
                        if (param == null || GetDevice(param.strDisplayName) == null)
                            return false;
                        param.lMin = 0;
                        param.lMax = 100;
                        return true;
                    }
                case CTRL_CMD.GET_EXVOLUME_LIST:
                    return FillList(_objParam as List<string>, GetDeviceInfoList().Where(x => x.bIsAudioCapDevice).Select(x => x.strDisplayName));
                case CTRL_CMD.GET_RECORD_PROGRESS:
                    return GetEach(_objParam as Dictionary<string, uint>, device => device.unExportProgress);
                case CTRL_CMD.CMD_GET_QUALITY:
                case CTRL_CMD.GET_QUALITY_PARAM:
                case CTRL_CMD.RECORD_GET_QUALITY_PARAM:
                case CTRL_CMD.Service_GET_RECOMMAND_QUALITY:
                    return GetQuality(_objParam as QUALITY_PARAM);
                case CTRL_CMD.GET_STREAM_QUALITY:
                    return GetStreamQuality(_objParam as STREAM_QUALITY_PARAM);
                case CTRL_CMD.CMD_GET_DECODE_SUPPORT:
                case CTRL_CMD.GET_SUPPORT:
                case CTRL_CMD.GET_SUPPORTED_PARAM:
                case CTRL_CMD.GET_SUPPORT_PARAM:
                case CTRL_CMD.GET_SUPPORT_VALUES:
                case CTRL_CMD.GET_SYSTEM_SUPPORT_PARAM:
                case CTRL_CMD.SERVICE_GET_DEVICE_SUPPORT_PARAM:
                    {
                        SUPPORT_PARAM param = _objParam as SUPPORT_PARAM;
                        if (param == null || !IsCard(param.strDisplayName))
                            return false;
                        param.ResolutionFpsSupportList = GetResolutionFpsList();
                        param.ProfileResolutionFpsSupportList = GetResolutionFpsList();
                        return true;
                    }
                case CTRL_CMD.GET_STREAM_SUPPORT_PARAM:
                case CTRL_CMD.STREAM_SUPPORT_FORMAT:
                case CTRL_CMD.Service_GET_STREAM_DEVICE_SUPPORT_PARAM:
                    {
                        STREAM_SUPPORT_PARAM param = _objParam as STREAM_SUPPORT_PARAM;
                        if (param == null || !IsCard(param.strDisplayName))
                            return false;
                        param.ResolutionFpsSupportList = GetResolutionFpsList();
                        return true;
                    }
                case CTRL_CMD.GET_STREAM_OAUTH_PARAM:
                    {
                        // Only a custom RTMP server is reached without signing in to a site: its stream is the address
                        // (the account) and the key (the password) the user gave.
                        STREAM_OAUTH_PARAM param = _objParam as STREAM_OAUTH_PARAM;
                        if (param == null || param.eServiceName != STREAM_SERVICE.CUSTOM_RTMP || string.IsNullOrEmpty(param.strUserName))
                            return false;
                        StreamPlug.STREAM_LIB_STREAM_INFO info = new StreamPlug.STREAM_LIB_STREAM_INFO();
                        info.strUrl = param.strUserName;
                        info.strStreamKey = param.strUserPassword;
                        param.listUstreamInfo.Clear();
                        param.listUstreamInfo.Add(info);
                        return true;
                    }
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

        #endregion

        #region Qualities and live editing of the stand-in cards

        private bool IsCard(string _strDisplayName)
        {
            CDevice device = GetDevice(_strDisplayName);
            return device != null && device.nCardIndex >= 0;
        }

        /// <summary>A profile of the given size and rate, its bitrate in proportion to the pixels a second (12 Mbps for the card's input).</summary>
        private static CREG_USER_PROFILE MakeProfile(int _nWidth, int _nHeight, int _nFps)
        {
            CREG_USER_PROFILE profile = new CREG_USER_PROFILE(false);
            profile.strResolution = string.Format("{0}x{1}", _nWidth, _nHeight);
            profile.nFPS = _nFps;
            profile.nVideoBitrate = (int)(12000L * _nWidth * _nHeight * _nFps / ((long)CARD_WIDTH * CARD_HEIGHT * CARD_FPS));
            profile.nVideoGOP = 2 * _nFps;
            return profile;
        }

        /// <summary>The record qualities of a card: its input, the input at half its rate, and two thirds of its size at half its rate.</summary>
        private bool GetQuality(QUALITY_PARAM _param)
        {
            if (_param == null || !IsCard(_param.strDisplayName))
                return false;
            _param.objHighQuality = MakeProfile(CARD_WIDTH, CARD_HEIGHT, CARD_FPS);
            _param.objMidQuality = MakeProfile(CARD_WIDTH, CARD_HEIGHT, CARD_FPS / 2);
            _param.objLowQuality = MakeProfile(CARD_WIDTH * 2 / 3, CARD_HEIGHT * 2 / 3, CARD_FPS / 2);
            return true;
        }

        /// <summary>The stream quality of a level on a card: high is its input, normal and middle two thirds of it, low a third, those at half its rate.</summary>
        private bool GetStreamQuality(STREAM_QUALITY_PARAM _param)
        {
            if (_param == null || !IsCard(_param.strDisplayName))
                return false;
            switch (_param.eReqLv)
            {
                case STREAM_QUALITY.STREAM_QUALITY_HIGH:
                    _param.objRetQuality = MakeProfile(CARD_WIDTH, CARD_HEIGHT, CARD_FPS);
                    break;
                case STREAM_QUALITY.NORMAL:
                case STREAM_QUALITY.STREAM_QUALITY_MID:
                    _param.objRetQuality = MakeProfile(CARD_WIDTH * 2 / 3, CARD_HEIGHT * 2 / 3, CARD_FPS / 2);
                    break;
                case STREAM_QUALITY.STREAM_QUALITY_LOW:
                    _param.objRetQuality = MakeProfile(CARD_WIDTH / 3, CARD_HEIGHT / 3, CARD_FPS / 2);
                    break;
                default:
                    // a self-defined quality is the user's
                    return false;
            }
            _param.objRetQuality.eStreamService = _param.eServiceName;
            _param.objRetQuality.eStreamQuality = _param.eReqLv;
            return true;
        }

        /// <summary>What a card delivers: its input's size, two thirds and a third of it, each at its rate and half of it.</summary>
        private static List<sResolutionFps> GetResolutionFpsList()
        {
            List<sResolutionFps> list = new List<sResolutionFps>();
            for (int nThirds = 3; nThirds > 0; nThirds--)
            {
                sResolutionFps item = new sResolutionFps();
                item.unWidth = (uint)(CARD_WIDTH * nThirds / 3);
                item.unHeight = (uint)(CARD_HEIGHT * nThirds / 3);
                item.nResolutionSize = item.unWidth * item.unHeight;
                item.strResolution = string.Format("{0}x{1}", item.unWidth, item.unHeight);
                item.strResolution_Oppsite = string.Format("{0}x{1}", item.unHeight, item.unWidth);
                item.nFpsList.Add(CARD_FPS);
                item.nFpsList.Add(CARD_FPS / 2);
                list.Add(item);
            }
            return list;
        }

        /// <summary>Shows the buffer at a position (ticks from its start); near its end the device shows live.</summary>
        private static void Seek(CDevice _device, long _lTicks)
        {
            if (_device.lBufferStart < 0)
                return;
            long lBuffered = _device.lFrames - _device.lBufferStart;
            long lBehind = lBuffered - Math.Max(0, _lTicks) * CARD_FPS / TimeSpan.TicksPerSecond;
            _device.lBehind = lBehind < LIVE_MARGIN_FRAMES ? 0 : Math.Min(lBehind, lBuffered);
        }

        /// <summary>
        /// Live editing: the buffer runs (IGTV_SAVING), and an export that runs stops (a stop is asked with the mode -1). A
        /// parameter with parts to export writes the frames of those parts of the buffer into one file (IGTV_EXPORTING,
        /// then IGTV_SAVE_FINISHED and CTRL_EVENT_LIVEEDIT_EXPORT_FINISH).
        /// </summary>
        private bool LiveEdit(RECORD_PARAM _param)
        {
            CDevice device = _param == null ? null : GetDevice(_param.strDisplayName);
            if (device == null)
                return false;
            List<KeyValuePair<TimeSpan, TimeSpan>> listParts = _param.objLiveEditParam == null ? null : _param.objLiveEditParam.listExport;
            if (listParts == null || listParts.Count == 0)
            {
                lock (m_objLock)
                {
                    device.bExportCancel = true;
                    if (bForceLiveEditRebuild)
                    {
                        device.lBufferStart = -1;
                        bForceLiveEditRebuild = false;
                    }
                    if (_param.objUserProfile != null)
                        device.objProfile = _param.objUserProfile;
                }
                SetState(device, DeviceState.IGTV_SAVING);
                PostVideoInfo(device);
                return true;
            }

            long lBufferStart;
            lock (m_objLock)
            {
                lBufferStart = device.lBufferStart;
            }
            FileStream fs = lBufferStart < 0 || device.nCardIndex < 0 ? null : CreateOutput(_param.strPath, _param.strFileName);
            if (fs == null)
                return false;
            lock (m_objLock)
            {
                device.bExportCancel = false;
                device.unExportProgress = 0;
            }
            SetState(device, DeviceState.IGTV_EXPORTING);
            List<KeyValuePair<TimeSpan, TimeSpan>> listCopy = new List<KeyValuePair<TimeSpan, TimeSpan>>(listParts);
            Thread thrd = new Thread(() => Export(device, fs, lBufferStart, listCopy));
            thrd.IsBackground = true;
            thrd.Start();
            return true;
        }

        private void Export(CDevice _device, FileStream _fs, long _lBufferStart, List<KeyValuePair<TimeSpan, TimeSpan>> _listParts)
        {
            long lTotal = Math.Max(1, _listParts.Sum(x => Math.Max(0, TicksToFrames(x.Value.Ticks) - TicksToFrames(x.Key.Ticks))));
            long lDone = 0;
            using (_fs)
            {
                foreach (KeyValuePair<TimeSpan, TimeSpan> part in _listParts)
                {
                    for (long lFrame = TicksToFrames(part.Key.Ticks); lFrame < TicksToFrames(part.Value.Ticks); lFrame++)
                    {
                        byte[] arrFrame = MakeFrame(_device.nCardIndex, _lBufferStart + lFrame);
                        _fs.Write(arrFrame, 0, arrFrame.Length);
                        lock (m_objLock)
                        {
                            if (_device.bExportCancel)
                                return;
                            _device.unExportProgress = (uint)(++lDone * 100 / lTotal);
                        }
                    }
                }
            }
            lock (m_objLock)
            {
                _device.unExportProgress = 100;
            }
            SetState(_device, DeviceState.IGTV_SAVE_FINISHED);
            CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.CTRL_EVENT_LIVEEDIT_EXPORT_FINISH, _device.objInfo.strDisplayName);
        }

        private static long TicksToFrames(long _lTicks)
        {
            return _lTicks * CARD_FPS / TimeSpan.TicksPerSecond;
        }

        #endregion

        #region Helpers of the commands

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

        /// <summary>Width and height of a running device's input (GetSourceInfo).</summary>
        public bool GetVideoSourceInfo(string _strDisplayName, ref int _nWidth, ref int _nHeight)
        {
            CDevice device = GetDevice(_strDisplayName);
            VIDEO_INFO info = device == null ? null : GetSourceInfo(device);
            if (info == null)
                return false;
            _nWidth = info.lWidth;
            _nHeight = info.lHeight;
            return true;
        }

        /// <summary>A running device's input as "WIDTHxHEIGHT@FPSp".</summary>
        public bool GetVideoSourceInfo(string _strDisplayName, ref string _strVideoInfo)
        {
            CDevice device = GetDevice(_strDisplayName);
            VIDEO_INFO info = device == null ? null : GetSourceInfo(device);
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
