using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using MODEL.MDI;
using RECentral;
using RECentral.REGISTRY;
using VIEW.MDI;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One PIP source over the preview (an MdiChild): the window over the MDI container (Win*), its source
    /// (device, video file, photo, text, web page, desktop capture), what is mixed into the output, the clip
    /// and mirror of the source, the PTZ and crop areas. StartPreview/StartBlank hand the source to the
    /// capture layer as a PIP slave (GetMdiChildInfo): its rectangle there is the window's rectangle scaled from
    /// the MDI container to the main device's output resolution.
    /// The clip of a mirrored or rotated source is kept as the video processor sees it; MdiChild's
    /// g_ClipDirectionChnagedMap gives, for each mirror status, which processor side each side on screen is.
    /// </summary>
    public class CPIPOverlayViewModel : ViewModel, IDisposable
    {
        private CPIPOverlayModel m_Model;

        public event EventHandler RecoverClipEventHandler;

        public CPIPOverlayViewModel(PIP_TYPE _eType, string _str)
        {
            m_Model = new CPIPOverlayModel(_eType, _str);
        }

        public CPIPOverlayModel Model
        {
            get { return m_Model; }
        }

        public PIP_TYPE PIPType
        {
            get { return m_Model.PIPType; }
        }

        public string DeviceName
        {
            get { return m_Model.DeviceName; }
        }

        public string DeviceDisplayName
        {
            get { return m_Model.DeviceDisplayName; }
        }

        /// <summary>
        /// the sources whose clip can be set: the capture devices
        /// </summary>
        public bool bIsEnableClip
        {
            get { return PIPType == PIP_TYPE.AVER_DEVICE || PIPType == PIP_TYPE.OTHER_DEVICE; }
        }

        public int OrderIdx
        {
            get { return m_Model.OrderIdx; }
            set { m_Model.OrderIdx = value; OnPropertyChanged("OrderIdx"); }
        }

        public string ImgPath
        {
            get { return m_Model.ImgPath; }
            set { m_Model.ImgPath = value; OnPropertyChanged("ImgPath"); }
        }

        public uint StreamID
        {
            get { return m_Model.StreamID; }
            set { m_Model.StreamID = value; OnPropertyChanged("StreamID"); }
        }

        public bool MergeVideo
        {
            get { return m_Model.MergeVideo; }
            set { m_Model.MergeVideo = value; OnPropertyChanged("MergeVideo"); }
        }

        public bool ImgEnableMix
        {
            get { return m_Model.ImgEnableMix; }
            set { m_Model.ImgEnableMix = value; OnPropertyChanged("ImgEnableMix"); }
        }

        public bool WebEnableMix
        {
            get { return m_Model.bWebEnableMix; }
            set { m_Model.bWebEnableMix = value; OnPropertyChanged("WebEnableMix"); }
        }

        public bool DtvEnableMix
        {
            get { return m_Model.bDtvEnableMix; }
            set { m_Model.bDtvEnableMix = value; OnPropertyChanged("DtvEnableMix"); }
        }

        public bool TextEnableMix
        {
            get { return m_Model.TextEnableMix; }
            set { m_Model.TextEnableMix = value; OnPropertyChanged("TextEnableMix"); }
        }

        public double WinLeft
        {
            get { return m_Model.WinLeft; }
            set { m_Model.WinLeft = value; OnPropertyChanged("WinLeft"); }
        }

        public double WinTop
        {
            get { return m_Model.WinTop; }
            set { m_Model.WinTop = value; OnPropertyChanged("WinTop"); }
        }

        public double WinWidth
        {
            get { return m_Model.WinWidth; }
            set { m_Model.WinWidth = value; OnPropertyChanged("WinWidth"); }
        }

        public double WinHeight
        {
            get { return m_Model.WinHeight; }
            set { m_Model.WinHeight = value; OnPropertyChanged("WinHeight"); }
        }

        public bool KeepPosition
        {
            get { return m_Model.KeepPosition; }
            set { m_Model.KeepPosition = value; OnPropertyChanged("KeepPosition"); }
        }

        public bool KeepRatio
        {
            get { return m_Model.KeepRatio; }
            set { m_Model.KeepRatio = value; OnPropertyChanged("KeepRatio"); }
        }

        public bool IsSetClip
        {
            get { return m_Model.IsSetClip; }
            set { m_Model.IsSetClip = value; OnPropertyChanged("IsSetClip"); }
        }

        public int WinOpacity
        {
            get { return m_Model.WinOpacity; }
            set { m_Model.WinOpacity = value; OnPropertyChanged("WinOpacity"); }
        }

        public bool IsNoSource
        {
            get { return m_Model.IsNoSource; }
            set { m_Model.IsNoSource = value; OnPropertyChanged("IsNoSource"); }
        }

        public bool IsDeviceOccupy
        {
            get { return m_Model.IsDeviceOccupy; }
            set { m_Model.IsDeviceOccupy = value; OnPropertyChanged("IsDeviceOccupy"); }
        }

        /// <summary>
        /// the source has an item in the audio mixer (its volume control shows with it)
        /// </summary>
        private bool m_bIsSupportVolume = false;
        public bool IsSupportVolume
        {
            get { return m_bIsSupportVolume; }
            set { m_bIsSupportVolume = value; OnPropertyChanged("IsSupportVolume"); }
        }

        public bool IsDeviceNotExist
        {
            get { return m_Model.IsDeviceNotExist; }
            set { m_Model.IsDeviceNotExist = value; OnPropertyChanged("IsDeviceNotExist"); }
        }

        public bool IsWebResolutionAuto
        {
            get { return m_Model.IsWebResolutionAuto; }
            set { m_Model.IsWebResolutionAuto = value; OnPropertyChanged("IsWebResolutionAuto"); }
        }

        public double dCurrentZoomLevel
        {
            get { return m_Model.dCurrentZoomLevel; }
            set { m_Model.dCurrentZoomLevel = value; OnPropertyChanged("dCurrentZoomLevel"); }
        }

        public bool Refresh
        {
            get { return m_Model.Refresh; }
            set { m_Model.Refresh = value; OnPropertyChanged("Refresh"); }
        }

        public bool IsSupportPtz
        {
            get { return m_Model.IsSupportPtz; }
            set { m_Model.IsSupportPtz = value; OnPropertyChanged("IsSupportPtz"); }
        }

        public bool IsSupportPtzLaunch
        {
            get { return m_Model.IsSupportPtzLaunch; }
            set { m_Model.IsSupportPtzLaunch = value; OnPropertyChanged("IsSupportPtzLaunch"); }
        }

        public double nPtzLeft
        {
            get { return m_Model.dPtzLeft; }
            set { m_Model.dPtzLeft = value; OnPropertyChanged("nPtzLeft"); }
        }

        public double nPtzTop
        {
            get { return m_Model.dPtzTop; }
            set { m_Model.dPtzTop = value; OnPropertyChanged("nPtzTop"); }
        }

        public double nPtzWidth
        {
            get { return m_Model.dPtzWidth; }
            set { m_Model.dPtzWidth = value; OnPropertyChanged("nPtzWidth"); }
        }

        public double nPtzHeight
        {
            get { return m_Model.dPtzHeight; }
            set { m_Model.dPtzHeight = value; OnPropertyChanged("nPtzHeight"); }
        }

        public double nCropLeft
        {
            get { return m_Model.dCropLeft; }
            set { m_Model.dCropLeft = value; OnPropertyChanged("nCropLeft"); }
        }

        public double nCropTop
        {
            get { return m_Model.dCropTop; }
            set { m_Model.dCropTop = value; OnPropertyChanged("nCropTop"); }
        }

        public double nCropWidth
        {
            get { return m_Model.dCropWidth; }
            set { m_Model.dCropWidth = value; OnPropertyChanged("nCropWidth"); }
        }

        public double nCropHeight
        {
            get { return m_Model.dCropHeight; }
            set { m_Model.dCropHeight = value; OnPropertyChanged("nCropHeight"); }
        }

        private Visibility m_BorderVisibility = Visibility.Collapsed;
        public Visibility BorderVisibility
        {
            get { return m_BorderVisibility; }
            set { m_BorderVisibility = value; OnPropertyChanged("BorderVisibility"); }
        }

        private Cursor m_CursorN = Cursors.SizeNS;
        public Cursor CursorN
        {
            get { return m_CursorN; }
            set { m_CursorN = value; OnPropertyChanged("CursorN"); }
        }

        private Cursor m_CursorS = Cursors.SizeNS;
        public Cursor CursorS
        {
            get { return m_CursorS; }
            set { m_CursorS = value; OnPropertyChanged("CursorS"); }
        }

        private Cursor m_CursorW = Cursors.SizeWE;
        public Cursor CursorW
        {
            get { return m_CursorW; }
            set { m_CursorW = value; OnPropertyChanged("CursorW"); }
        }

        private Cursor m_CursorE = Cursors.SizeWE;
        public Cursor CursorE
        {
            get { return m_CursorE; }
            set { m_CursorE = value; OnPropertyChanged("CursorE"); }
        }

        private Cursor m_CursorWN = Cursors.SizeNWSE;
        public Cursor CursorWN
        {
            get { return m_CursorWN; }
            set { m_CursorWN = value; OnPropertyChanged("CursorWN"); }
        }

        private Cursor m_CursorSE = Cursors.SizeNWSE;
        public Cursor CursorSE
        {
            get { return m_CursorSE; }
            set { m_CursorSE = value; OnPropertyChanged("CursorSE"); }
        }

        private Cursor m_CursorNE = Cursors.SizeNESW;
        public Cursor CursorNE
        {
            get { return m_CursorNE; }
            set { m_CursorNE = value; OnPropertyChanged("CursorNE"); }
        }

        private Cursor m_CursorWS = Cursors.SizeNESW;
        public Cursor CursorWS
        {
            get { return m_CursorWS; }
            set { m_CursorWS = value; OnPropertyChanged("CursorWS"); }
        }

        private int m_InputSrcWidth;
        public int InputSrcWidth
        {
            get { return m_InputSrcWidth; }
            set { m_InputSrcWidth = value; OnPropertyChanged("InputSrcWidth"); }
        }

        private int m_InputSrcHeight;
        public int InputSrcHeight
        {
            get { return m_InputSrcHeight; }
            set { m_InputSrcHeight = value; OnPropertyChanged("InputSrcHeight"); }
        }

        private bool m_IsCropEnter;
        public bool IsCropEnter
        {
            get { return m_IsCropEnter; }
            set { m_IsCropEnter = value; OnPropertyChanged("IsCropEnter"); }
        }

        private bool m_IsEnableCrop;
        public bool IsEnableCrop
        {
            get { return m_IsEnableCrop; }
            set { m_IsEnableCrop = value; OnPropertyChanged("IsEnableCrop"); }
        }

        private bool m_IsPtzStart;
        public bool IsPtzStart
        {
            get { return m_IsPtzStart; }
            set { m_IsPtzStart = value; OnPropertyChanged("IsPtzStart"); }
        }

        private bool m_IsPhotoFitSize;
        public bool IsPhotoFitSize
        {
            get { return m_IsPhotoFitSize; }
            set { m_IsPhotoFitSize = value; OnPropertyChanged("IsPhotoFitSize"); }
        }

        private bool m_IsUpdateSlaveInfo;
        public bool IsUpdateSlaveInfo
        {
            get { return m_IsUpdateSlaveInfo; }
            set { m_IsUpdateSlaveInfo = value; OnPropertyChanged("IsUpdateSlaveInfo"); }
        }

        private bool m_UsingSetClipHotkey;
        public bool UsingSetClipHotkey
        {
            get { return m_UsingSetClipHotkey; }
            set { m_UsingSetClipHotkey = value; OnPropertyChanged("UsingSetClipHotkey"); }
        }

        private string m_strWarningMessage;
        public string strWarningMessage
        {
            get { return m_strWarningMessage; }
            set { m_strWarningMessage = value; OnPropertyChanged("strWarningMessage"); }
        }

        private string m_LastPlaybackTime = "00:00:00";
        public string LastPlaybackTime
        {
            get { return m_LastPlaybackTime; }
            set { m_LastPlaybackTime = value; OnPropertyChanged("LastPlaybackTime"); }
        }

        private CPIPPlaybackSetting m_PlaybackSetting = new CPIPPlaybackSetting();
        public CPIPPlaybackSetting PlaybackSetting
        {
            get { return m_PlaybackSetting; }
            set { m_PlaybackSetting = value; OnPropertyChanged("PlaybackSetting"); }
        }

        private CPIPTextMarqueeInfo m_TextMarqueeInfo;
        public CPIPTextMarqueeInfo TextMarqueeInfo
        {
            get { return m_TextMarqueeInfo; }
            set { m_TextMarqueeInfo = value; OnPropertyChanged("TextMarqueeInfo"); }
        }

        private CPIPWebInfo m_WebInfo;
        public CPIPWebInfo WebInfo
        {
            get { return m_WebInfo; }
            set { m_WebInfo = value; OnPropertyChanged("WebInfo"); }
        }

        private CPIPDtvInfo m_DtvInfo;
        public CPIPDtvInfo DtvInfo
        {
            get { return m_DtvInfo; }
            set { m_DtvInfo = value; OnPropertyChanged("DtvInfo"); }
        }

        private CPIPMirrorClipInfo m_MirrorClipInfo = new CPIPMirrorClipInfo();
        public CPIPMirrorClipInfo MirrorClipInfo
        {
            get { return m_MirrorClipInfo; }
            set { m_MirrorClipInfo = value; OnPropertyChanged("MirrorClipInfo"); }
        }

        #region Source

        public string GetMdiChildName()
        {
            switch (PIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    return ImgPath;
                default:
                    return DeviceDisplayName;
            }
        }

        /// <summary>
        /// the slave the capture layer mixes into the output for this source
        /// </summary>
        public PIP_SLAVE_INFO GetMdiChildInfo()
        {
            PIP_SLAVE_INFO info = new PIP_SLAVE_INFO();
            info.strDisplayName = GetMdiChildName();
            info.unStreamID = StreamID;
            info.bIsImage = PIPType == PIP_TYPE.MEDIA_PHOTO;
            info.bEnableMix = IsMixEnabled();
            info.unTransparency = (uint)Math.Max(0, 100 - WinOpacity);
            info.rcRect = GetVideoRect();
            info.stVideoMirrorStatus.unMirrorStatus = (uint)MirrorClipInfo.eStatus;
            info.stVideoMirrorStatus.nClipTop = MirrorClipInfo.nClipTop;
            info.stVideoMirrorStatus.nClipBottom = MirrorClipInfo.nClipBottom;
            info.stVideoMirrorStatus.nClipLeft = MirrorClipInfo.nClipLeft;
            info.stVideoMirrorStatus.nClipRight = MirrorClipInfo.nClipRight;
            return info;
        }

        private bool IsMixEnabled()
        {
            if (IsNoSource || IsDeviceNotExist || IsDeviceOccupy || m_bHidden)
            {
                return false;
            }
            switch (PIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    return ImgEnableMix;
                case PIP_TYPE.TEXT_MARQUEE:
                    return TextEnableMix;
                case PIP_TYPE.WEB_BROSWER:
                    return WebEnableMix;
                case PIP_TYPE.DTV_CAPTURE:
                    return DtvEnableMix;
                default:
                    return MergeVideo;
            }
        }

        /// <summary>
        /// the window's rectangle over the MDI container, in pixels of the main device's output
        /// </summary>
        private InfoTracker.RECT GetVideoRect()
        {
            Point ptRatio = new Point(1, 1);
            DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            Size szContainer = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
            if (vmDev != null && szContainer.Width > 0 && szContainer.Height > 0)
            {
                Point ptRes = vmDev.DeviceState == DeviceState.DEVICE_STATE_RECORDING_PREVIEWING ? vmDev.AirResolution : vmDev.RecResolution;
                if (ptRes.X > 0 && ptRes.Y > 0)
                {
                    ptRatio = new Point(ptRes.X / szContainer.Width, ptRes.Y / szContainer.Height);
                }
            }

            InfoTracker.RECT rect = new InfoTracker.RECT();
            rect.Left = (int)(WinLeft * ptRatio.X);
            rect.Top = (int)(WinTop * ptRatio.Y);
            rect.Right = (int)((WinLeft + WinWidth) * ptRatio.X);
            rect.Bottom = (int)((WinTop + WinHeight) * ptRatio.Y);
            return rect;
        }

        private bool IsCaptureDevice
        {
            get { return PIPType == PIP_TYPE.AVER_DEVICE || PIPType == PIP_TYPE.OTHER_DEVICE || PIPType == PIP_TYPE.WEBCAM; }
        }

        /// <summary>
        /// a capture device's graph runs as a PIP slave (CRecMain.SetPIPGraphAction PIP_PLAY), then the source is mixed
        /// </summary>
        public void StartPreview()
        {
            if (PIPType == PIP_TYPE.MEDIA_PHOTO && IsPhotoFitSize && File.Exists(ImgPath))
            {
                try
                {
                    BitmapFrame frame = BitmapDecoder.Create(new Uri(ImgPath), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None).Frames[0];
                    FitForSourceSize(frame.PixelWidth, frame.PixelHeight);
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("[PIP] photo size: {0}", ex.Message);
                }
            }
            if (IsCaptureDevice && !IsDeviceNotExist && !IsDeviceOccupy)
            {
                CRecMain.Singleton.SetPIPGraphAction(CTRL_CMD.PIP_PLAY, DeviceDisplayName, GetPreviewParam(null));
            }
            MergeToPip(GetMdiChildInfo(), false);
        }

        /// <summary>
        /// a capture device's graph shows blank (PIP_PLAY_BLANK) and the source is out of the output
        /// </summary>
        public void StartBlank()
        {
            if (IsCaptureDevice)
            {
                CRecMain.Singleton.SetPIPGraphAction(CTRL_CMD.PIP_PLAY_BLANK, DeviceDisplayName, DeviceDisplayName);
            }
            PIP_SLAVE_INFO info = GetMdiChildInfo();
            info.bEnableMix = false;
            MergeToPip(info, true);
        }

        private PREVIEW_PARAM GetPreviewParam(CREG_USER_PROFILE oProfile)
        {
            PREVIEW_PARAM param = new PREVIEW_PARAM();
            param.strDisplayName = DeviceDisplayName;
            param.objUserProfile = oProfile;
            param.bIsPIPCapture = true;
            param.bIsPIPMode = CRecMain.Singleton.SupportPIP;
            param.IsKeepAspectRatio = KeepRatio;
            return param;
        }

        private void MergeToPip(PIP_SLAVE_INFO info, bool bUpdate)
        {
            switch (PIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    CRecMain.Singleton.MergePIPImage(info, bUpdate);
                    break;
                case PIP_TYPE.TEXT_MARQUEE:
                    CRecMain.Singleton.MergePIPTextMarquee(info, bUpdate);
                    break;
                case PIP_TYPE.MEDIA_VIDEO:
                    if (bUpdate)
                    {
                        CRecMain.Singleton.MergePIPDevice(info);
                    }
                    else
                    {
                        CRecMain.Singleton.PreparePIPVideo(DeviceDisplayName, info, PlaybackSetting, LastPlaybackTime);
                    }
                    break;
                default:
                    CRecMain.Singleton.MergePIPDevice(info);
                    break;
            }
        }

        /// <summary>
        /// sends the current window, mix and clip of the source to the capture layer
        /// </summary>
        public void SetDeviceMdichildInfo(bool bUpdate)
        {
            MergeToPip(GetMdiChildInfo(), bUpdate);
        }

        /// <summary>
        /// the MdiChild of this source goes away while the source stays known (ExistOverlayComponents)
        /// </summary>
        public void RemovePreviewFromPip()
        {
            StartBlank();
        }

        /// <summary>
        /// a new MdiChild takes this source again
        /// </summary>
        public void RecoverPreviewFromPip()
        {
            MergeVideo = true;
            SetDeviceMdichildInfo(true);
        }

        /// <summary>
        /// another device for this source: its clip goes back to the default (RecoverClipEventHandler) and it is previewed
        /// </summary>
        public void ResetPIPDevice(string _strDisplayName, bool bRefresh, bool bIsOccupied)
        {
            bool bOtherDevice = _strDisplayName != DeviceDisplayName;
            m_Model.ResetPIPDevice(_strDisplayName, bRefresh);
            IsDeviceOccupy = bIsOccupied;
            OnPropertyChanged("DeviceDisplayName");
            OnPropertyChanged("DeviceName");
            RefreshDeviceParameters();
            if (bOtherDevice && RecoverClipEventHandler != null)
            {
                RecoverClipEventHandler(this, EventArgs.Empty);
            }
            StartPreview();
        }

        public void ResetPIPImage(string _strImagePath)
        {
            m_Model.ResetPIPImage(_strImagePath);
            IsNoSource = !File.Exists(_strImagePath);
            OnPropertyChanged("ImgPath");
            StartPreview();
        }

        /// <summary>
        /// the size of the source's video as the device gives it
        /// </summary>
        public void RefreshDeviceParameters()
        {
            if (PIPType != PIP_TYPE.AVER_DEVICE && PIPType != PIP_TYPE.OTHER_DEVICE && PIPType != PIP_TYPE.WEBCAM)
            {
                return;
            }
            int nWidth = 0;
            int nHeight = 0;
            if (!GetScalerVideoResoltuion(DeviceDisplayName, ref nWidth, ref nHeight))
            {
                CControllayer.Singleton.GetVideoSourceInfo(DeviceDisplayName, ref nWidth, ref nHeight);
            }
            InputSrcWidth = nWidth;
            InputSrcHeight = nHeight;
        }

        /// <summary>
        /// the resolution the device's scaler outputs (its video resolution setting)
        /// </summary>
        public bool GetScalerVideoResoltuion(string strDisplayName, ref int nWidth, ref int nHeight)
        {
            DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDisplayName);
            if (vmDev == null || string.IsNullOrEmpty(vmDev.VideoResolution))
            {
                return false;
            }
            string[] arrRes = vmDev.VideoResolution.Split('x');
            int nW, nH;
            if (arrRes.Length != 2 || !int.TryParse(arrRes[0], out nW) || !int.TryParse(arrRes[1], out nH))
            {
                return false;
            }
            nWidth = nW;
            nHeight = nH;
            return true;
        }

        public void RefreshPtz()
        {
            IsSupportPtz = m_Model.IsEnablePtz && (PIPType == PIP_TYPE.AVER_DEVICE || PIPType == PIP_TYPE.OTHER_DEVICE || PIPType == PIP_TYPE.WEBCAM);
            OnPropertyChanged("nPtzLeft");
            OnPropertyChanged("nPtzTop");
            OnPropertyChanged("nPtzWidth");
            OnPropertyChanged("nPtzHeight");
        }

        public void SetAudioItemControl(bool _bAdd)
        {
            if (PIPType != PIP_TYPE.AVER_DEVICE && PIPType != PIP_TYPE.OTHER_DEVICE && PIPType != PIP_TYPE.WEBCAM && PIPType != PIP_TYPE.MEDIA_VIDEO)
            {
                return;
            }
            if (_bAdd)
            {
                CRecMain.Singleton.vmAudioMixer.AddItemControl(DeviceDisplayName, DeviceName, false, true);
            }
            else
            {
                CRecMain.Singleton.vmAudioMixer.DeleteItemControl(DeviceDisplayName);
            }
        }

        private bool m_bHidden;

        public void UpdateVisibility(PIP_TYPE PipType, bool bIsHidden)
        {
            m_bHidden = bIsHidden;
            SetDeviceMdichildInfo(true);
        }

        public void updateWarningMessage()
        {
            string strKey = null;
            if (IsDeviceNotExist)
            {
                strKey = "LAB_MESSAGE_DEVICE_NOT_EXIST_CONTENT";
            }
            else if (IsDeviceOccupy)
            {
                strKey = "LAB_MESSAGE_DEVICE_OCCUPIED_CONTENT";
            }
            else if (IsNoSource && PIPType == PIP_TYPE.MEDIA_PHOTO)
            {
                strKey = "LAB_FILE_NOT_EXIST";
            }
            else if (IsNoSource)
            {
                strKey = "LAB_MESSAGE_CAPTURE_NO_SIGNAL_CONTENT";
            }
            strWarningMessage = strKey == null ? string.Empty : Application.Current.TryFindResource(strKey) as string;
        }

        /// <summary>
        /// the speed test of a UVC capture device: its graph runs at the test's size and frame rate (START_UVC_TEST_PREVIEW)
        /// </summary>
        public void StartUvcTest(UvcSpeedTestSetting setting)
        {
            InputSrcWidth = setting.nWidth;
            InputSrcHeight = setting.nHeight;
            CREG_USER_PROFILE oProfile = new CREG_USER_PROFILE(false);
            oProfile.strResolution = string.Format("{0}x{1}", setting.nWidth, setting.nHeight);
            oProfile.nFPS = setting.nFps;
            oProfile.nBitDepth = setting.nBitSize;
            CRecMain.Singleton.SetPIPGraphAction(CTRL_CMD.START_UVC_TEST_PREVIEW, DeviceDisplayName, GetPreviewParam(oProfile));
        }

        public void StartSpeedTestBlank()
        {
            StartBlank();
        }

        #endregion

        #region Size

        /// <summary>
        /// keeps the window's width and gives it the source's shape
        /// </summary>
        public void FitForSourceSize(long lWidth, long lHeight)
        {
            if (lWidth > 0 && lHeight > 0 && WinWidth > 0)
            {
                WinHeight = WinWidth * lHeight / lWidth;
            }
            Refresh = false;
        }

        /// <summary>
        /// a text marquee runs over the whole width of the container
        /// </summary>
        public void FitTextMarqueeWidth()
        {
            Size szContainer = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
            if (szContainer.Width > 0)
            {
                WinLeft = 0;
                WinWidth = szContainer.Width;
            }
        }

        /// <summary>
        /// the window's size as parts of the container (what a scene template keeps)
        /// </summary>
        public Point GetWidthHeightRatio()
        {
            Size szContainer = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
            if (szContainer.Width <= 0 || szContainer.Height <= 0)
            {
                return new Point(0, 0);
            }
            return new Point(WinWidth / szContainer.Width, WinHeight / szContainer.Height);
        }

        #endregion

        #region Clip and mirror

        /// <summary>
        /// the mirror statuses that keep the picture upright or upside down (not turned by 90 degrees)
        /// </summary>
        public bool IsHorizontalDirection(AVER_VIDEO_MIRROR_STATUS eStatus)
        {
            return MdiChild.g_ClipTuneDirectionMap[(int)eStatus, 0] == AVER_TUNE_DIRECTION.TUNE_HEIGHT;
        }

        private static int GetSide(InfoTracker.RECT rect, int nSide)
        {
            switch (nSide)
            {
                case (int)AVER_CLIP_DIRECTION.CLIP_TOP: return rect.Top;
                case (int)AVER_CLIP_DIRECTION.CLIP_BOTTOM: return rect.Bottom;
                case (int)AVER_CLIP_DIRECTION.CLIP_LEFT: return rect.Left;
                default: return rect.Right;
            }
        }

        private static void SetSide(ref InfoTracker.RECT rect, int nSide, int nValue)
        {
            switch (nSide)
            {
                case (int)AVER_CLIP_DIRECTION.CLIP_TOP: rect.Top = nValue; break;
                case (int)AVER_CLIP_DIRECTION.CLIP_BOTTOM: rect.Bottom = nValue; break;
                case (int)AVER_CLIP_DIRECTION.CLIP_LEFT: rect.Left = nValue; break;
                default: rect.Right = nValue; break;
            }
        }

        /// <summary>
        /// the clip of the video processor as it shows on screen for this mirror status
        /// </summary>
        public InfoTracker.RECT ChangeClipDirectionForUI(AVER_VIDEO_MIRROR_STATUS eStatus, InfoTracker.RECT rectProcessor)
        {
            InfoTracker.RECT rectUI = new InfoTracker.RECT();
            for (int nSide = 0; nSide < 4; nSide++)
            {
                SetSide(ref rectUI, nSide, GetSide(rectProcessor, (int)MdiChild.g_ClipDirectionChnagedMap[(int)eStatus, nSide]));
            }
            return rectUI;
        }

        /// <summary>
        /// the clip on screen as the video processor takes it for this mirror status
        /// </summary>
        public InfoTracker.RECT ChangClipDirectionForVideoProcessor(AVER_VIDEO_MIRROR_STATUS eStatus, InfoTracker.RECT rectUI)
        {
            InfoTracker.RECT rectProcessor = new InfoTracker.RECT();
            for (int nSide = 0; nSide < 4; nSide++)
            {
                SetSide(ref rectProcessor, (int)MdiChild.g_ClipDirectionChnagedMap[(int)eStatus, nSide], GetSide(rectUI, nSide));
            }
            return rectProcessor;
        }

        /// <summary>
        /// keeps at least the smallest size of the source between the top and bottom clips, taking it from eDirection
        /// </summary>
        public void TuneClipForHeight(int nHeight, AVER_CLIP_DIRECTION eDirection, ref InfoTracker.RECT rect)
        {
            int nOver = rect.Top + rect.Bottom + CRecMain.Singleton.nLimitSize - nHeight;
            if (nHeight > 0 && nOver > 0)
            {
                if (eDirection == AVER_CLIP_DIRECTION.CLIP_BOTTOM)
                {
                    rect.Bottom = Math.Max(0, rect.Bottom - nOver);
                }
                else
                {
                    rect.Top = Math.Max(0, rect.Top - nOver);
                }
            }
        }

        /// <summary>
        /// keeps at least the smallest size of the source between the left and right clips, taking it from eDirection
        /// </summary>
        public void TuneClipForWidth(int nWidth, AVER_CLIP_DIRECTION eDirection, ref InfoTracker.RECT rect)
        {
            int nOver = rect.Left + rect.Right + CRecMain.Singleton.nLimitSize - nWidth;
            if (nWidth > 0 && nOver > 0)
            {
                if (eDirection == AVER_CLIP_DIRECTION.CLIP_RIGHT)
                {
                    rect.Right = Math.Max(0, rect.Right - nOver);
                }
                else
                {
                    rect.Left = Math.Max(0, rect.Left - nOver);
                }
            }
        }

        /// <summary>
        /// the clip for the video processor: kept for the caller and sent with the slave
        /// </summary>
        public void SetVideoClipRect(InfoTracker.RECT rectClip, AVER_VIDEO_MIRROR_STATUS eStatus, ref InfoTracker.RECT rectClipForProcessor)
        {
            rectClipForProcessor = rectClip;
            MirrorClipInfo.eStatus = eStatus;
            MirrorClipInfo.nClipTop = rectClip.Top;
            MirrorClipInfo.nClipBottom = rectClip.Bottom;
            MirrorClipInfo.nClipLeft = rectClip.Left;
            MirrorClipInfo.nClipRight = rectClip.Right;
            IsSetClip = rectClip.Top != 0 || rectClip.Bottom != 0 || rectClip.Left != 0 || rectClip.Right != 0;
            SetDeviceMdichildInfo(true);
        }

        /// <summary>
        /// the source's size on screen for this mirror status (turned by 90 degrees: width and height change places)
        /// </summary>
        private void GetUISourceSize(AVER_VIDEO_MIRROR_STATUS eStatus, out int nUIWidth, out int nUIHeight)
        {
            bool bHorizontal = IsHorizontalDirection(eStatus);
            nUIWidth = bHorizontal ? InputSrcWidth : InputSrcHeight;
            nUIHeight = bHorizontal ? InputSrcHeight : InputSrcWidth;
        }

        /// <summary>
        /// the window's height (eDirection top) or width (else) once the clip on screen changes, at the same scale
        /// </summary>
        public int ChangeUIWindowSizeForClip(AVER_VIDEO_MIRROR_STATUS eStatus, AVER_CLIP_DIRECTION eDirection, double dWinWidth, double dWinHeight, InfoTracker.RECT rectOldUIClip, InfoTracker.RECT rectNewUIClip)
        {
            int nUIWidth, nUIHeight;
            GetUISourceSize(eStatus, out nUIWidth, out nUIHeight);
            if (eDirection == AVER_CLIP_DIRECTION.CLIP_TOP || eDirection == AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE || eDirection == AVER_CLIP_DIRECTION.CLIP_BOTTOM)
            {
                int nOld = nUIHeight - rectOldUIClip.Top - rectOldUIClip.Bottom;
                int nNew = nUIHeight - rectNewUIClip.Top - rectNewUIClip.Bottom;
                return nOld <= 0 ? (int)dWinHeight : (int)(dWinHeight * nNew / nOld);
            }
            else
            {
                int nOld = nUIWidth - rectOldUIClip.Left - rectOldUIClip.Right;
                int nNew = nUIWidth - rectNewUIClip.Left - rectNewUIClip.Right;
                return nOld <= 0 ? (int)dWinWidth : (int)(dWinWidth * nNew / nOld);
            }
        }

        /// <summary>
        /// the window's top once the top clip on screen changes, at the same scale
        /// </summary>
        public int ChangeUIWindowTopForClip(AVER_VIDEO_MIRROR_STATUS eStatus, int nWinTop, double dWinWidth, double dWinHeight, InfoTracker.RECT rectOldUIClip, InfoTracker.RECT rectNewUIClip)
        {
            int nUIWidth, nUIHeight;
            GetUISourceSize(eStatus, out nUIWidth, out nUIHeight);
            int nOld = nUIHeight - rectOldUIClip.Top - rectOldUIClip.Bottom;
            if (nOld <= 0)
            {
                return nWinTop;
            }
            return nWinTop + (int)(dWinHeight * (rectNewUIClip.Top - rectOldUIClip.Top) / nOld);
        }

        /// <summary>
        /// the window's left once the left clip on screen changes, at the same scale
        /// </summary>
        public int ChangeUIWindowLeftForClip(AVER_VIDEO_MIRROR_STATUS eStatus, int nWinLeft, double dWinWidth, double dWinHeight, InfoTracker.RECT rectOldUIClip, InfoTracker.RECT rectNewUIClip)
        {
            int nUIWidth, nUIHeight;
            GetUISourceSize(eStatus, out nUIWidth, out nUIHeight);
            int nOld = nUIWidth - rectOldUIClip.Left - rectOldUIClip.Right;
            if (nOld <= 0)
            {
                return nWinLeft;
            }
            return nWinLeft + (int)(dWinWidth * (rectNewUIClip.Left - rectOldUIClip.Left) / nOld);
        }

        #endregion

        public void Dispose()
        {
            StartBlank();
            m_Model.Dispose();
        }
    }
}
