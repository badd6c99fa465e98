/*
 * Holds the per-device state that the view layer reads and writes for one capture source. It
 * covers detected signal details (colour depth, HDR, VRR, Dolby, audio channels), the current
 * video parameters, and the option lists and chosen items behind the input, quality, volume,
 * picture and multi-stream selectors. It also keeps volume and microphone levels and the
 * record/air mode flags. Nothing here validates or links these values: every member is a plain
 * field or pass-through property, so callers must keep related values consistent. Dispose exists
 * for the standard pattern but releases nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using VIEWMODELS;
using VIEWMODELS.VMPARAMETER;
using RECentral;

using Controllayer;
using HCControlLibrary;


namespace MODEL
{
    /// <summary>
    /// A mutable bag of values with no change notification, so bindings only see updates that the
    /// caller pushes through some other path.
    /// </summary>
    public class CDeviceInfoModel : IDisposable
    {
        // --------------------------------------------------------------------
        #region Attributes
        #endregion
        private string m_strSourceVideoInfo = string.Empty;
        /// <summary>
        /// The signal defaults (8-bit colour, no HDR/VRR/Dolby, two audio channels) stand until a
        /// caller writes the detected values through the matching properties.
        /// </summary>
        private uint m_nColorDepth = 8;
        private bool m_bIsHdr = false;
        private bool m_bIsVrr = false;
        private bool m_bIsDolby = false;
        private int m_nAudioChannel = 2;

        public string DeviceDisplayName { get; set; }
        public string DeviceName { get; set; }
        public bool IsAVerDevice { get; set; }
        public bool IsInListWebcam { get; set; }
        public bool IsNotSupportSingle { get; set; }
        public bool IsUVCDevice { get; set; }
        public bool HasUACDevice { get; set; }
        public bool IsScreenCapture { get; set; }
        /// <summary>
        /// Fully qualified so that it resolves to the Controllayer DeviceState even though several
        /// namespaces are imported.
        /// </summary>
        public Controllayer.DeviceState eDeviceState { get; set; }
        // --------------------------------------------------------------------

        #region Properities
        // Drive Info
        public string SourceVideoInfo
        {
            get { return m_strSourceVideoInfo; }
            set { m_strSourceVideoInfo = value; }
        }
        public uint nColorDepth
        {
            get { return m_nColorDepth; }
            set { m_nColorDepth = value; }
        }
        public bool bIsHdr
        {
            get { return m_bIsHdr; }
            set { m_bIsHdr = value; }
        }
        public bool bIsVrr
        {
            get { return m_bIsVrr; }
            set { m_bIsVrr = value; }
        }
        public bool bIsDolby
        {
            get { return m_bIsDolby; }
            set { m_bIsDolby = value; }
        }
        public int nAudioChannel
        {
            get { return m_nAudioChannel; }
            set { m_nAudioChannel = value; }
        }

        // Parameters ViewModel
        public string DefaultVideoTagName { get; set; }
        public uint VideoFormat { get; set; }
        public string VideoResolution { get; set; }
        public int VideoFPS { get; set; }
        public float RealTimeFPS { get; set; }
        public bool EnableBuffer { get; set; }
        

        /// <summary>
        /// Each option list is a public field created once with the object, and its selected item
        /// is a separate property; nothing here checks that the selection is a member of its list,
        /// and replacing the field would detach any existing binding to the old collection.
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcComboBoxVideoInput = new ObservableCollection<ComboBoxItemData>();
        public ComboBoxItemData cbbxVideoInput { get; set; }

        public ObservableCollection<ComboBoxItemData> obcComboBoxAudioInput = new ObservableCollection<ComboBoxItemData>();
        public ComboBoxItemData cbbxAudioInput { get; set; }
        public bool ShowAdjustAudioBtn { get; set; } = false;

        //RecQuality Combobox
        public ObservableCollection<ComboBoxItemData> obcComboBoxQuality = new ObservableCollection<ComboBoxItemData>();
        public ComboBoxItemData cbbxQuality { get; set; }
        public ObservableCollection<ComboBoxItemData> obcComboBoxExternalVol = new ObservableCollection<ComboBoxItemData>();
        public ComboBoxItemData cbbxExternalVol { get; set; }
        public ObservableCollection<ComboBoxItemData> obcComboBoxPicBack = new ObservableCollection<ComboBoxItemData>();
        public ComboBoxItemData cbbxPicBack { get; set; }
        public ObservableCollection<ComboBoxItemData> obcComboBoxPicTime = new ObservableCollection<ComboBoxItemData>();
        public ComboBoxItemData cbbxPicTime { get; set; }
        public ObservableCollection<ComboBoxItemData> obcMultiStreamProfile = new ObservableCollection<ComboBoxItemData>();
        public ComboBoxItemData cbbxMultiStreamProfile { get; set; }
        // MultiAir AllData
        public ComboBoxItemData RecQualityResolution { get; set; }
        public ComboBoxItemData RecQualityFrameRate { get; set; }
        public ComboBoxItemData RecQualityVideoBitRate { get; set; }
        public ComboBoxItemData RecQualityAudioBitRate { get; set; }
        public ComboBoxItemData RecQualityAudioChannel { get; set; }
        public ComboBoxItemData RecQualityFormat { get; set; }
        public ComboBoxItemData RecQualityCodec { get; set; }
        /// <summary>
        /// Unlike its neighbours this holds a plain int rather than a ComboBoxItemData, so it
        /// carries no display text.
        /// </summary>
        public int RecQualityBitDepth { get; set; }
        public ComboBoxItemData RecCodecFormatInfo { get; set; }
        public ComboBoxItemData RecProfileForamtInfo { get; set; }
        //
        public ComboBoxItemData AirQualityResolution { get; set; }
        public ComboBoxItemData AirQualityFrameRate { get; set; }
        public ComboBoxItemData AirQualityVideoBitRate { get; set; }
        public ComboBoxItemData AirQualityAudioBitRate { get; set; }
        public ComboBoxItemData AirQualityAudioChannel { get; set; }
        /// <summary>
        /// Both device values start at -1, while the microphone values start at 0; no range check
        /// is applied against nDevVolMax or nMicVolMax when they are written.
        /// </summary>
        public int nDevViewValue = -1;
        public int nDevVolumeValue = -1;
        /// <summary>
        /// The two maxima differ widely (15 for the device, 65535 for the microphone), so any
        /// scaling between view and stored volume must use the maximum that matches the source.
        /// </summary>
        public int nDevVolMax = 15;
        public int nMicViewValue = 0;
        public int nMicVolumeValue = 0;
        public bool bEnableMic = false;
        public int nMicVolMax = 65535;
        public int nRecAirMultiAir = -1;
        /// <summary>
        /// Starts at UNKNOWN until a caller assigns a state.
        /// </summary>
        public GRAPH_INFO_STATE GraphInfoState = GRAPH_INFO_STATE.UNKNOWN;

        // wakeup screencapture mouse status
        public bool EnableLiveEditing { get; set; } = false;
        public bool EnableInstantHightlight { get; set; } = false;

        public bool bIsKeepAspectRatio = true;

        // TAB Item references
        public HCImageTabItem TabItemRecAir { get; set; }

        public bool bStreamDump { get; set; } = false;

        /// <summary>
        /// The animation selection starts at PREVIEW.
        /// </summary>
        public AnimationButton eBtnAnimation = AnimationButton.PREVIEW;
        
        #endregion


        #region IDisposable

        // Destructor
        ~CDeviceInfoModel()
        {
            // The finalizer passes false, and Dispose(bool) currently does nothing for either
            // flag.
            Dispose(false);
        }

        /// <summary>
        /// 反分配資源.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit Dispose means the finalizer above never
            // runs for that instance.
            GC.SuppressFinalize(obj: this);
        }

        /// <summary>
        /// 反分配資源.
        /// </summary>
        /// <param name="disposing">是否正在反分配資源.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
