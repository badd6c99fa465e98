using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using Controllayer;
using InfoTracker;
using MODEL;
using RECentral;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The data of DeviceInfoViewModel that its other pieces read and write: what the device model holds (Model),
    /// the backing fields of their properties, and the flags and settings the program sets on a device.
    /// </summary>
    public partial class DeviceInfoViewModel
    {
        /// <summary>
        /// the page of a device: record, stream (air) or multi-stream (nRecAirMultiAir)
        /// </summary>
        public enum RECORD_AIR
        {
            RECORD = 0,
            AIR = 1,
            MULTI_AIR = 2,
        }

        public enum RecAirMultiAirMode
        {
            RECMODE = 0,
        }

        private bool m_bFlashBackRecord;
        private bool m_bInstanthightLightRecording;
        private bool m_bIsShowHdrWaringImg;
        private bool m_bIsShowRecordProfileWaringIcon;
        private bool m_bIsShowStreamProfileWaringIcon;
        private bool m_bIsShowWaringIcon;
        private bool m_bIsBackupQualityEnableToDelete;
        private bool m_bIsBackupQualitySelf;
        private bool m_bIsRecQualityEnableToDelete;
        private bool m_bIsRecQualitySelf;
        private bool m_bIsStreamQualityEnableToDelete;
        private bool m_bIsStreamQualitySelf;
        private bool m_bRecTabItem;
        private bool m_bAirTabItem;
        private bool m_bMultiAirTabItem;
        private bool m_bIsHdrCheck;
        private bool m_bIsPIPGraph;
        private bool m_bInitCompleted;
        private bool m_bDisposed;
        private int m_nLastSettingFps;
        private MultiStreamShowInfo m_oMultiStreamItemSelected;
        private StreamProfileViewModel m_vmStreamProfile;
        private ProfileInfoViewModel m_vmRecordProfile;
        private ComboBoxItemData m_cbbxLiveEditingTime;
        private CAudioInDeviceControl m_ctrlAudioIn;
        private System.Threading.Timer m_TimerMicValue;
        private string m_strExportPath;

        /// <summary>
        /// kbps per pixel of the auto bitrate limit: 60 Mbps for 1920x1080 at 60 fps
        /// </summary>
        private static readonly double dBaseVideoBitrateValue = 60.0 * 1000 / (1920 * 1080);

        public Thread TabTh;

        public CDeviceInfoModel Model
        {
            get { return m_Model; }
        }

        public string DeviceDisplayName
        {
            get { return Model.DeviceDisplayName; }
            set { Model.DeviceDisplayName = value; OnPropertyChanged("DeviceDisplayName"); }
        }

        public string DeviceName
        {
            get { return Model.DeviceName; }
            set { Model.DeviceName = value; OnPropertyChanged("DeviceName"); }
        }

        public bool IsAVerDevice
        {
            get { return Model.IsAVerDevice; }
            set { Model.IsAVerDevice = value; OnPropertyChanged("IsAVerDevice"); }
        }

        public bool IsInListWebcam
        {
            get { return Model.IsInListWebcam; }
            set { Model.IsInListWebcam = value; OnPropertyChanged("IsInListWebcam"); }
        }

        public bool IsNotSupportSingle
        {
            get { return Model.IsNotSupportSingle; }
            set { Model.IsNotSupportSingle = value; OnPropertyChanged("IsNotSupportSingle"); }
        }

        public bool IsUVCDevice
        {
            get { return Model.IsUVCDevice; }
            set { Model.IsUVCDevice = value; OnPropertyChanged("IsUVCDevice"); }
        }

        public bool HasUACDevice
        {
            get { return Model.HasUACDevice; }
            set { Model.HasUACDevice = value; OnPropertyChanged("HasUACDevice"); }
        }

        public bool IsScreenCapture
        {
            get { return Model.IsScreenCapture; }
            set { Model.IsScreenCapture = value; OnPropertyChanged("IsScreenCapture"); }
        }

        public DeviceState DeviceState
        {
            get { return Model.eDeviceState; }
            set { Model.eDeviceState = value; OnPropertyChanged("DeviceState"); }
        }

        public string SourceVideoInfo
        {
            get { return Model.SourceVideoInfo; }
            set { Model.SourceVideoInfo = value; OnPropertyChanged("SourceVideoInfo"); }
        }

        public uint nColorDepth
        {
            get { return Model.nColorDepth; }
            set { Model.nColorDepth = value; OnPropertyChanged("nColorDepth"); }
        }

        public bool bIsHdr
        {
            get { return Model.bIsHdr; }
            set { Model.bIsHdr = value; OnPropertyChanged("bIsHdr"); }
        }

        public bool bIsVrr
        {
            get { return Model.bIsVrr; }
            set { Model.bIsVrr = value; OnPropertyChanged("bIsVrr"); }
        }

        public bool bIsDolby
        {
            get { return Model.bIsDolby; }
            set { Model.bIsDolby = value; OnPropertyChanged("bIsDolby"); }
        }

        public int nAudioChannel
        {
            get { return Model.nAudioChannel; }
            set { Model.nAudioChannel = value; OnPropertyChanged("nAudioChannel"); }
        }

        public string DefaultVideoTagName
        {
            get { return Model.DefaultVideoTagName; }
            set { Model.DefaultVideoTagName = value; OnPropertyChanged("DefaultVideoTagName"); }
        }

        public uint VideoFormat
        {
            get { return Model.VideoFormat; }
            set { Model.VideoFormat = value; OnPropertyChanged("VideoFormat"); }
        }

        public string VideoResolution
        {
            get { return Model.VideoResolution; }
            set { Model.VideoResolution = value; OnPropertyChanged("VideoResolution"); }
        }

        public int VideoFPS
        {
            get { return Model.VideoFPS; }
            set { Model.VideoFPS = value; OnPropertyChanged("VideoFPS"); }
        }

        public int nMicVolumeValue
        {
            get { return Model.nMicVolumeValue; }
            set { Model.nMicVolumeValue = value; OnPropertyChanged("nMicVolumeValue"); }
        }

        /// <summary>
        /// live editing on or off (the page's switch, the device's button, the remote control): kept for the device and
        /// its graph run again, the live-editing graph while live editing or flashback is on, else the preview
        /// </summary>
        public bool EnableLiveEditing
        {
            get { return Model.EnableLiveEditing; }
            set
            {
                Model.EnableLiveEditing = value;
                SaveRegValue(RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE, value);
                OnPropertyChanged("EnableLiveEditing");
                PictureBackAction(EnableLiveEditing || EnableInstantHightlight, true);
            }
        }

        /// <summary>
        /// flashback (instant highlight) on or off, as EnableLiveEditing
        /// </summary>
        public bool EnableInstantHightlight
        {
            get { return Model.EnableInstantHightlight; }
            set
            {
                Model.EnableInstantHightlight = value;
                SaveRegValue(RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.INSTANTHIGHTLIGHT_ENABLE, value);
                OnPropertyChanged("EnableInstantHightlight");
                PictureBackAction(EnableLiveEditing || EnableInstantHightlight, true);
            }
        }

        public bool bIsKeepAspectRatio
        {
            get { return Model.bIsKeepAspectRatio; }
            set { Model.bIsKeepAspectRatio = value; OnPropertyChanged("bIsKeepAspectRatio"); }
        }

        public bool StreamDump
        {
            get { return Model.bStreamDump; }
            set { Model.bStreamDump = value; OnPropertyChanged("StreamDump"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxVideoInput
        {
            get { return Model.obcComboBoxVideoInput; }
            set { Model.obcComboBoxVideoInput = value; OnPropertyChanged("obcComboBoxVideoInput"); }
        }

        public ComboBoxItemData cbbxVideoInput
        {
            get { return Model.cbbxVideoInput; }
            set { Model.cbbxVideoInput = value; OnPropertyChanged("cbbxVideoInput"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxAudioInput
        {
            get { return Model.obcComboBoxAudioInput; }
            set { Model.obcComboBoxAudioInput = value; OnPropertyChanged("obcComboBoxAudioInput"); }
        }

        public ComboBoxItemData cbbxAudioInput
        {
            get { return Model.cbbxAudioInput; }
            set { Model.cbbxAudioInput = value; OnPropertyChanged("cbbxAudioInput"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxQuality
        {
            get { return Model.obcComboBoxQuality; }
            set { Model.obcComboBoxQuality = value; OnPropertyChanged("obcComboBoxQuality"); }
        }

        public ComboBoxItemData cbbxQuality
        {
            get { return Model.cbbxQuality; }
            set { Model.cbbxQuality = value; OnPropertyChanged("cbbxQuality"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxExternalVol
        {
            get { return Model.obcComboBoxExternalVol; }
            set { Model.obcComboBoxExternalVol = value; OnPropertyChanged("obcComboBoxExternalVol"); }
        }

        public ComboBoxItemData cbbxExternalVol
        {
            get { return Model.cbbxExternalVol; }
            set { Model.cbbxExternalVol = value; OnPropertyChanged("cbbxExternalVol"); }
        }

        public Point AirResolution
        {
            get { return m_ptAirResolution; }
            set { m_ptAirResolution = value; OnPropertyChanged("AirResolution"); }
        }

        public Point RecResolution
        {
            get { return m_ptRecResolution; }
            set { m_ptRecResolution = value; OnPropertyChanged("RecResolution"); }
        }

        public string DeviceHostPath
        {
            get { return m_strDeviceHostPath; }
            set { m_strDeviceHostPath = value; OnPropertyChanged("DeviceHostPath"); }
        }

        public bool bForceSourceManual
        {
            get { return m_bForceSourceManual; }
            set { m_bForceSourceManual = value; OnPropertyChanged("bForceSourceManual"); }
        }

        public bool bSupportAuto
        {
            get { return m_bSupportAuto; }
            set { m_bSupportAuto = value; OnPropertyChanged("bSupportAuto"); }
        }

        public bool bIsAutoModify
        {
            get { return m_bIsAutoModify; }
            set { m_bIsAutoModify = value; OnPropertyChanged("bIsAutoModify"); }
        }

        public bool bIsImportInitCompleted
        {
            get { return m_bIsImportInitCompleted; }
            set { m_bIsImportInitCompleted = value; OnPropertyChanged("bIsImportInitCompleted"); }
        }

        public bool bNetWorkUp
        {
            get { return m_bNetWorkUp; }
            set { m_bNetWorkUp = value; OnPropertyChanged("bNetWorkUp"); }
        }

        public ComboBoxItemData cbbxStreamBackupProfile
        {
            get { return m_cbbxStreamBackupProfile; }
            set { m_cbbxStreamBackupProfile = value; OnPropertyChanged("cbbxStreamBackupProfile"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxLiveEditingTime
        {
            get { return m_obcComboBoxLiveEditingTime; }
            set { m_obcComboBoxLiveEditingTime = value; OnPropertyChanged("obcComboBoxLiveEditingTime"); }
        }

        public bool bIsPIPGraph
        {
            get { return m_bIsPIPGraph; }
            set { m_bIsPIPGraph = value; OnPropertyChanged("bIsPIPGraph"); }
        }

        public ProfileInfoViewModel vmRecordProfile
        {
            get { return m_vmRecordProfile; }
            set { m_vmRecordProfile = value; OnPropertyChanged("vmRecordProfile"); }
        }

        private bool m_bHasScaler;
        public bool bHasScaler
        {
            get { return m_bHasScaler; }
            set { m_bHasScaler = value; OnPropertyChanged("bHasScaler"); }
        }

        private bool m_bNotSupportUpScaler;
        public bool bNotSupportUpScaler
        {
            get { return m_bNotSupportUpScaler; }
            set { m_bNotSupportUpScaler = value; OnPropertyChanged("bNotSupportUpScaler"); }
        }

        private bool m_bForceRefreshEventHandler;
        public bool bForceRefreshEventHandler
        {
            get { return m_bForceRefreshEventHandler; }
            set { m_bForceRefreshEventHandler = value; OnPropertyChanged("bForceRefreshEventHandler"); }
        }

        private bool m_bIsCurrentHdrPreview;
        public bool bIsCurrentHdrPreview
        {
            get { return m_bIsCurrentHdrPreview; }
            set { m_bIsCurrentHdrPreview = value; OnPropertyChanged("bIsCurrentHdrPreview"); }
        }

        private bool m_bIsDecoderIsHdrDecoder;
        public bool bIsDecoderIsHdrDecoder
        {
            get { return m_bIsDecoderIsHdrDecoder; }
            set { m_bIsDecoderIsHdrDecoder = value; OnPropertyChanged("bIsDecoderIsHdrDecoder"); }
        }

        private bool m_bIsProfileSupportHdrRecord;
        public bool bIsProfileSupportHdrRecord
        {
            get { return m_bIsProfileSupportHdrRecord; }
            set { m_bIsProfileSupportHdrRecord = value; OnPropertyChanged("bIsProfileSupportHdrRecord"); }
        }

        private bool m_bIsLiveEditingSwitch;
        public bool bIsLiveEditingSwitch
        {
            get { return m_bIsLiveEditingSwitch; }
            set { m_bIsLiveEditingSwitch = value; OnPropertyChanged("bIsLiveEditingSwitch"); }
        }

        private bool m_bIsNeedRefreshMdiInfo;
        public bool bIsNeedRefreshMdiInfo
        {
            get { return m_bIsNeedRefreshMdiInfo; }
            set { m_bIsNeedRefreshMdiInfo = value; OnPropertyChanged("bIsNeedRefreshMdiInfo"); }
        }

        private bool m_bIsNeedRestartPreview;
        public bool bIsNeedRestartPreview
        {
            get { return m_bIsNeedRestartPreview; }
            set { m_bIsNeedRestartPreview = value; OnPropertyChanged("bIsNeedRestartPreview"); }
        }

        private bool m_bIsNeedUpdateOnce;
        public bool bIsNeedUpdateOnce
        {
            get { return m_bIsNeedUpdateOnce; }
            set { m_bIsNeedUpdateOnce = value; OnPropertyChanged("bIsNeedUpdateOnce"); }
        }

        private bool m_bIsNeedUpdateVrrDecoder;
        public bool bIsNeedUpdateVrrDecoder
        {
            get { return m_bIsNeedUpdateVrrDecoder; }
            set { m_bIsNeedUpdateVrrDecoder = value; OnPropertyChanged("bIsNeedUpdateVrrDecoder"); }
        }

        private bool m_bIsOutOfRange;
        public bool bIsOutOfRange
        {
            get { return m_bIsOutOfRange; }
            set { m_bIsOutOfRange = value; OnPropertyChanged("bIsOutOfRange"); }
        }

        private bool m_bMute;
        public bool bMute
        {
            get { return m_bMute; }
            set { m_bMute = value; OnPropertyChanged("bMute"); }
        }

        private bool m_bShowChannel;
        public bool bShowChannel
        {
            get { return m_bShowChannel; }
            set { m_bShowChannel = value; OnPropertyChanged("bShowChannel"); }
        }

        private TimeSpan m_tsTimeShiftBuffer;
        public TimeSpan tsTimeShiftBuffer
        {
            get { return m_tsTimeShiftBuffer; }
            set { m_tsTimeShiftBuffer = value; OnPropertyChanged("tsTimeShiftBuffer"); }
        }

        private AudioAdjustmentViewModel m_vmAudioAdjustment;
        public AudioAdjustmentViewModel vmAudioAdjustment
        {
            get { return m_vmAudioAdjustment; }
            set { m_vmAudioAdjustment = value; OnPropertyChanged("vmAudioAdjustment"); }
        }

        private ColorAdjustmentViewModel m_ColorSetting;
        public ColorAdjustmentViewModel ColorSetting
        {
            get { return m_ColorSetting; }
            set { m_ColorSetting = value; OnPropertyChanged("ColorSetting"); }
        }

        private DTVCAP_PRCSINFO m_DtCapProcInfo;
        public DTVCAP_PRCSINFO DtCapProcInfo
        {
            get { return m_DtCapProcInfo; }
            set { m_DtCapProcInfo = value; OnPropertyChanged("DtCapProcInfo"); }
        }

        private InfoTracker.RECT m_ScreenCapRect;
        public InfoTracker.RECT ScreenCapRect
        {
            get { return m_ScreenCapRect; }
            set { m_ScreenCapRect = value; OnPropertyChanged("ScreenCapRect"); }
        }

        private Controllayer.QUALITY_PARAM m_PipParm;
        public Controllayer.QUALITY_PARAM PipParm
        {
            get { return m_PipParm; }
            set { m_PipParm = value; OnPropertyChanged("PipParm"); }
        }

        private uint m_DefaultVideoFormat;
        public uint DefaultVideoFormat
        {
            get { return m_DefaultVideoFormat; }
            set { m_DefaultVideoFormat = value; OnPropertyChanged("DefaultVideoFormat"); }
        }

        /// <summary>
        /// the maker's own devices: the name some callers use for IsAVerDevice
        /// </summary>
        public bool IsDorviTecDevice
        {
            get { return IsAVerDevice; }
        }

        public bool bIsDisplayCardSupportHdr
        {
            get { return HdrController.ExistSupportHdrDisplay(); }
        }

        /// <summary>
        /// where exports of this device go: the save folder unless another folder has been picked for it
        /// </summary>
        public string ExportPath
        {
            get { return string.IsNullOrEmpty(m_strExportPath) ? GetSavedPath() : m_strExportPath; }
            set { m_strExportPath = value; OnPropertyChanged("ExportPath"); }
        }
    }
}
