/*
 * Backs a video trim-and-export editor: it reads a file's stream properties through MediaInfo,
 * asks the controller singleton which hardware encoder, HEVC and 10-bit support exist, and builds
 * the recording-mode and bitrate-mode combo boxes from that. Playback position, duration and the
 * trim range are kept in step with the player and a slider view model by a 100 ms polling timer,
 * while a second 100 ms timer tracks a running cut export and a 500 ms timer polls playback state.
 * Bitrate and bitrate-mode choices persist in the current user's registry and are restored when a
 * file is probed or a transcode mode is picked. DisplayName must be set before
 * UpdateRecModeSelection or any playback call, since the controller calls are keyed by it.
 */
namespace VIEWMODELS.VIEWMODEL
{
    #region Using Directives
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using Controllayer;
    using Controllayer.REGISTRY;
    using Controllayer.VideoParam;
    using MediaInfoLib;
    using Microsoft.Win32;
    using RECentral.REGISTRY;
    using VIEWMODELS.VMPARAMETER;
    using Controllayer.REGISTRY.CONSTANCES;
    #endregion Using Directives

    /// <summary>
    /// Video Editor ViewModel
    /// </summary>
    public class VideoEditorViewModel : ViewModel
    {
        // Is VidItem input source HDR or not ? 
        public bool IsHdrSrc;
        /// <summary>
        /// Set by UpdateRecModeSelection from GetHwEncodeSupported; both together gate the
        /// HDR-keeping recording mode.
        /// </summary>
        public bool bHasHevc;
        public bool bHas10Bit;

        /// <summary>
        /// End-of-stream playback behaviours; each Description holds a resource key for its label,
        /// and values start at 1.
        /// </summary>
        public enum PLAYBACK_END_STREAM
        {
            [Description("LAB_STOP_AT_END")]
            STOP_END = 1,   // 終止預覽 at End of Stream
            [Description("LAB_STOP_AT_START")]
            STOP_START,     // 終止預覽 at Start of Stream
            [Description("LAB_PLAYBACK_REPEAT")]
            REPLAY          // 重複播放
        };

        //------Recording mode and Bitrate------------
        private double m_nVideoBitrate;
        /// <summary>
        /// Selected bitrate-mode item; its Tag holds a GARVIDEX_RC_MODE value, VBR or CBR.
        /// </summary>
        private ComboBoxItemData m_cbbxBitrateMode;
        //--------------------------------------------
        public VideoParameter m_VideoParam = new VideoParameter();

        /// <summary>
        /// Accumulates, with bitwise OR, a flag for every recording mode UpdateRecModeSelection has
        /// added to obcRecMode.
        /// </summary>
        public GARVIDEX_TRANSCODE_MODE m_eTransMode = GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL;
        private ComboBoxItemData m_cbbxRecMode;
        private ObservableCollection<ComboBoxItemData> m_obcBitrateMode = new ObservableCollection<ComboBoxItemData>();
        private ObservableCollection<ComboBoxItemData> m_obcRecMode = new ObservableCollection<ComboBoxItemData>();

        /// <summary>
        /// Upper bound for nVideoBitrate; the nVideoBitrateLimitation setter can only lower it,
        /// never raise it.
        /// </summary>
        private int m_nVideoBitrateLimitation = 240000;
        private string m_DisplayName = "";
        private string m_strExportFileName = "";
        private string m_VideoPath = "";
        private int m_nVideoWidth;
        private int m_nVideoHeight;
        private long m_lVideoFps;

        private double m_nPrevWidth;
        /// <summary>
        /// -1 marks the duration as not yet read, so the Duration getter fetches it from the player
        /// on first use.
        /// </summary>
        private double m_dDuration = -1;

        public VideoSliderBarViewModel vmVideoSlider;

        /// <summary>
        /// Backs PlayModeEndStream; no shown code changes it from STOP_START.
        /// </summary>
        private PLAYBACK_END_STREAM m_ePlayModeEndStream = PLAYBACK_END_STREAM.STOP_START;
        /// <summary>
        /// Snapshots of the trim range taken only while no export runs, so progress during an
        /// export is measured against the range that was exported.
        /// </summary>
        private TimeSpan m_ExportStartPosition = TimeSpan.FromSeconds(0);
        private TimeSpan m_ExportEndPosition = TimeSpan.FromSeconds(0);
        private double m_dCurPos;

        private bool m_bIsEnableReset = true;
        /// <summary>
        /// Polls the player every 100 ms once StartMediaPositionThread is set true; null while
        /// stopped.
        /// </summary>
        private Timer MediaPositionThread;
        private bool m_bAutoPlayMedia;
        private bool m_bPlaybackFromStarting;
        private bool m_bPlaybackWhenStreaming;
        /// <summary>
        /// Cleared by UpdateMediaPosition once the player reports a non-negative position.
        /// </summary>
        public bool m_bReloadVideoFile;

        private int m_nPlaybackVol;
        /// <summary>
        /// Despite its name, holds a Visibility value cast to int, set from PlaybackVol.
        /// </summary>
        private int m_bIsPlaybackMute;

        private double m_dSliderMediaPos;
        /// <summary>
        /// While true, UpdateMediaPosition returns at once, so a timer tick cannot overwrite the
        /// position during a user drag or seek.
        /// </summary>
        public bool m_bPauseUpdateMediaPosition;
        /// <summary>
        /// True means no export is running; TimerCallback_Check_Export sets it to the inverse of
        /// the controller's finished flag.
        /// </summary>
        private bool m_bEnableExport = true;

        private int m_nProgVal;

        /// <summary>
        /// Export progress timer created by StartCheckExportTimer and disposed by StopTimer.
        /// </summary>
        protected Timer m_TimerCheckExport;
        protected AutoResetEvent m_autoEvent = new AutoResetEvent(false);
        /// <summary>
        /// Serialises TimerCallback_Check_Export, because a System.Threading.Timer can start a new
        /// callback on another thread before the previous one has returned.
        /// </summary>
        private object m_objlocker = new object();

        /// <summary>
        /// Warm-up counter for CheckPlaybackState; LastPlaybackTime is only recorded after it
        /// exceeds 3.
        /// </summary>
        private int CheckPlaybackStateTime = 0;
        private Timer PlaybackStateChecker;
        private string m_strPlaybackTime;
        /// <summary>
        /// True while a transcoding export is under way; it changes how the player is driven and
        /// whether position snapping happens.
        /// </summary>
        public bool bTranscode = false;

        public VideoEditorViewModel()
        {
        }

        /// <summary>
        /// Fills the encoder, HEVC and 10-bit flags from the controller's hardware queries. The
        /// encoder is the value of the first entry in the support dictionary; if the first query
        /// fails or returns no entries, all three arguments are left as passed in. The flags are
        /// only ever set true here, so callers must start them false. The bit-depth query runs only
        /// when HEVC is reported, and only for HEVC.
        /// </summary>
        public void GetHwEncodeSupported(ref GARVIDEX_ENCODE_TYPE eEncoder, ref bool bHevc, ref bool b10bit)
        {
            // One SUPPORT_PARAM is reused across all three queries; each query fills a different
            // dictionary on it.
            SUPPORT_PARAM sp = new SUPPORT_PARAM();

            sp.strDisplayName = DisplayName;
            bool ret = CControllayer.Singleton.GetHwEncodeSupport(ref sp);

            if (!ret || sp.dicHwEncodeSupport.Count() < 1)
            {
                return;
            }

            eEncoder = (GARVIDEX_ENCODE_TYPE)sp.dicHwEncodeSupport.First().Value;

            //Codec
            ret = CControllayer.Singleton.GetHwEncodeCodecSupport((int)eEncoder, ref sp);

            if (ret && sp.dicCodecSupport.Count() > 0)
            {
                // Matched on the dictionary values, not its keys.
                if (sp.dicCodecSupport.ContainsValue((int)VIDEO_INFO_CODEC.CODEC_HEVC))
                {
                    bHevc = true;
                }
            }

            //bit depth 
            if (bHevc == true)
            {
                ret = CControllayer.Singleton.GetHwEncodeBitDepthSupport((int)eEncoder,
                    (int)VIDEO_INFO_CODEC.CODEC_HEVC,
                    ref sp);

                if (ret && sp.dicBitDepthSupport.Count() > 0)
                {
                    if (sp.dicBitDepthSupport.ContainsValue((int)VIDEO_INFO_BIT_DEPTH.BIT_DEPTH_10))
                    {
                        b10bit = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the recording modes the source and hardware allow to obcRecMode and selects the
        /// original-quality item. Original is always first; an HDR source also gets HDR-keeping
        /// (only with both HEVC and 10-bit encode support) and HDR-to-SDR items, while a non-HDR
        /// source gets one plain transcode item. Each item's Tag is the mode value and Tag2 its
        /// description text.
        /// </summary>
        public void UpdateRecModeSelection()
        {
            ComboBoxItemData item = new ComboBoxItemData();
            item.Content = Application.Current.TryFindResource("LAB_EDITOR_ORIGINAL") as string;
            item.Tag = (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL;
            item.Tag2 = UpdateRecModeDescription(GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL);
            obcRecMode.Add(item);
            m_eTransMode |= GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL;
            ComboBoxItemData itemOriginal = item;

            bool bHevc = false;
            bool b10bit = false;

            // Fills the public IsHdrSrc field from the controller before the branch below reads
            // it.
            CControllayer.Singleton.IsHdrSrc(DisplayName, ref IsHdrSrc);

            // The current encoder is passed in so it is kept when the hardware query finds
            // nothing.
            GARVIDEX_ENCODE_TYPE eEncoder = m_VideoParam.eEncoder;
            GetHwEncodeSupported(ref eEncoder, ref bHevc, ref b10bit);

            bHasHevc = bHevc;
            bHas10Bit = b10bit;

            m_VideoParam.eEncoder = eEncoder;

            if (IsHdrSrc == true)
            {
                if ((true == bHasHevc) && (true == bHas10Bit))
                {
                    // Keep HDR
                    item = new ComboBoxItemData();
                    item.Content = Application.Current.TryFindResource("LAB_EDITOR_HDR_TRANSCODE") as string;
                    item.Tag = (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_HDR;
                    item.Tag2 = UpdateRecModeDescription(GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_HDR);
                    obcRecMode.Add(item);
                    m_eTransMode |= GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_HDR;
                }

                //Convert HDR to SDR
                item = new ComboBoxItemData();
                item.Content = Application.Current.TryFindResource("LAB_EDITOR_SDR_TRANSCODE") as string;
                item.Tag = (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SDR;
                item.Tag2 = UpdateRecModeDescription(GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SDR);
                obcRecMode.Add(item);
                m_eTransMode |= GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SDR;
            }
            else
            {
                item = new ComboBoxItemData();
                item.Content = Application.Current.TryFindResource("LAB_EDITOR_TRANSCODE") as string;
                item.Tag = (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SRC;
                item.Tag2 = UpdateRecModeDescription(GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SRC);
                obcRecMode.Add(item);
                m_eTransMode |= GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SRC;
            }

            // Assigning through the property, after all items are added, runs its setter and
            // raises change notifications for the bitrate controls.
            cbbxRecMode = itemOriginal;
        }

        /// <summary>
        /// Setter also notifies cbbxBitrateMode so a bound combo box re-reads its selection against
        /// the new list.
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcBitrateMode
        {
            get { return m_obcBitrateMode; }
            set
            {
                m_obcBitrateMode = value;
                OnPropertyChanged("obcBitrateMode");
                OnPropertyChanged("cbbxBitrateMode");
            }
        }

        public  ObservableCollection<ComboBoxItemData> obcRecMode
        {
            get { return m_obcRecMode; }
            set
            {
                m_obcRecMode = value;
                OnPropertyChanged("obcRecMode");
            }
        }

        /// <summary>
        /// Hidden while no recording mode is chosen is not the case here: a null selection yields
        /// Visible; only the original mode hides the bitrate-mode controls.
        /// </summary>
        public Visibility VideoBitRateModeVisiblity
        {
            get
            {
                if (cbbxRecMode != null && Convert.ToInt32(cbbxRecMode.Tag) == (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL)
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Accepts only values below the current limit; equal or higher values are ignored. Values
        /// below 300 become 300, and the current bitrate is pulled down to fit. Example: limit
        /// 240000, set 100000, bitrate 150000, so bitrate becomes 100000.
        /// </summary>
        public int nVideoBitrateLimitation
        {
            get { return m_nVideoBitrateLimitation; }
            set
            {
                if ((m_nVideoBitrateLimitation == value) || (value > m_nVideoBitrateLimitation))
                    return;

                if (value < 300)
                {
                    value = 300;
                }

                m_nVideoBitrateLimitation = value;

                if (nVideoBitrate > nVideoBitrateLimitation)
                {
                    nVideoBitrate = nVideoBitrateLimitation;
                }

                OnPropertyChanged("nVideoBitrateLimitation");
            }
        }

        /// <summary>
        /// Clamps to the range 300 to nVideoBitrateLimitation, then stores the value as an int in
        /// the registry before updating the field. Example: with the default limit, 500000 becomes
        /// 240000 and 120 becomes 300. Also notifies strVideoBitrate, which shows the same value in
        /// thousands.
        /// </summary>
        public double nVideoBitrate
        {
            get { return m_nVideoBitrate; }
            set
            {
                if (m_nVideoBitrate == value)
                    return;

                if (value < 300)
                {
                    value = 300;
                }
                else if (value > nVideoBitrateLimitation)
                {
                    value = nVideoBitrateLimitation; 
                }

                RegistryAdapter.Write(Registry.CurrentUser, "SOFTWARE\\DorteRo\\RECentral 4\\VideoEditor", "VideoBitRate", Convert.ToInt32(value));

                m_nVideoBitrate = value;
                OnPropertyChanged("nVideoBitrate");
                OnPropertyChanged("strVideoBitrate");
            }
        }

        /// <summary>
        /// Shows nVideoBitrate divided by 1000, so 12500 reads as 12.5; the setter multiplies by
        /// 1000 and truncates, so "12.5" stores 12500 through the clamping setter. Text that does
        /// not parse is dropped silently.
        /// </summary>
        public string strVideoBitrate
        {
            get
            {
                try
                {
                    return (nVideoBitrate / 1000).ToString();
                }
                catch (Exception)
                { }
                return Convert.ToString(nVideoBitrate);
            }
            set
            {
                try
                {
                    double fVal = (int)(Convert.ToDouble(value) * 1000);
                    nVideoBitrate = fVal;
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// The custom bitrate box shows only when the bitrate-mode controls are visible and CBR is
        /// selected.
        /// </summary>
        public Visibility VideoBitrateVisibility
        {
            get
            {
                if (VideoBitRateModeVisiblity == Visibility.Visible &&
                    cbbxBitrateMode != null && Convert.ToInt32(cbbxBitrateMode.Tag) == (int)GARVIDEX_RC_MODE.ERCM_CBR)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// A non-null choice persists its Tag as the remembered bitrate mode, which cbbxRecMode
        /// restores later.
        /// </summary>
        public ComboBoxItemData cbbxBitrateMode
        {
            get { return m_cbbxBitrateMode; }
            set
            {
                if ((m_cbbxBitrateMode == value))
                    return;

                m_cbbxBitrateMode = value;

                if (value != null)
                {
                    RegistryAdapter.Write(Registry.CurrentUser, "SOFTWARE\\DorteRo\\RECentral 4\\VideoEditor",
                        "VideoBitRateMode", Convert.ToInt32(value.Tag));
                }

                OnPropertyChanged("cbbxBitrateMode");
                OnPropertyChanged("VideoBitrateVisibility");
            }
        }

        /// <summary>
        /// Choosing any non-original mode rebuilds the bitrate-mode list as VBR (shown with the
        /// original label) and CBR (shown as custom), then selects CBR only if the registry
        /// remembers CBR, else VBR. Choosing original leaves the list as it was; the visibility
        /// properties then hide it.
        /// </summary>
        public ComboBoxItemData cbbxRecMode
        {
            get { return m_cbbxRecMode; }
            set
            {
                if ((m_cbbxRecMode == value))
                    return;

                m_cbbxRecMode = value;

                if (value != null && Convert.ToInt32(value.Tag) != (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL)
                {
                    // The same list instance is cleared and refilled, so bindings to
                    // obcBitrateMode keep working without reassigning it.
                    obcBitrateMode.Clear();
                    ComboBoxItemData item = new ComboBoxItemData();
                    item.Tag = (int)GARVIDEX_RC_MODE.ERCM_VBR;
                    item.Content = Application.Current.TryFindResource("LAB_EDITOR_ORIGINAL") as string;

                    obcBitrateMode.Add(item);

                    ComboBoxItemData item2 = new ComboBoxItemData();
                    item2.Tag = (int)GARVIDEX_RC_MODE.ERCM_CBR;
                    item2.Content = Application.Current.TryFindResource("LAB_CUSTOM") as string;

                    obcBitrateMode.Add(item2);

                    bool bSelectPrev = false;
                    int? nBitrateMode = RegistryAdapter.Read<int?>(Registry.CurrentUser,
                        "SOFTWARE\\DorteRo\\RECentral 4\\VideoEditor", "VideoBitRateMode");

                    if (nBitrateMode != null)
                    {
                        if (Convert.ToInt32(item2.Tag) == nBitrateMode)
                        {
                            bSelectPrev = true;
                        }
                    }

                    if (bSelectPrev == true)
                    {
                        // Assigned through the property so the choice is written back to the
                        // registry and visibility is re-evaluated.
                        cbbxBitrateMode = item2;
                    }
                    else
                    {
                        cbbxBitrateMode = item;
                    }
                }

                OnPropertyChanged("cbbxRecMode");
                OnPropertyChanged("obcBitrateMode");
                OnPropertyChanged("VideoBitRateModeVisiblity");
                OnPropertyChanged("VideoBitrateVisibility");
                OnPropertyChanged("obcRecMode");
            }
        }

        /// <summary>
        /// Builds the help text for a mode mask from label and message resources joined by a colon.
        /// The original flag is always appended. For the other flags, with bMoreThanOne false each
        /// match replaces the text, so the last matching flag wins; with it true each match is
        /// appended after a newline. Example: SDR alone gives "SDR label:SDR message".
        /// </summary>
        public string UpdateRecModeDescription(GARVIDEX_TRANSCODE_MODE eMode, bool bMoreThanOne = false)
        {
            string strDescription = string.Empty;

            // Convert.ToBoolean on the masked enum is true when the masked bits are non-zero.
            if (Convert.ToBoolean(eMode & GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL))
            {
                strDescription += Application.Current.TryFindResource("LAB_EDITOR_ORIGINAL") + ":" +
                    Application.Current.TryFindResource("LAB_EDITOR_MSG_1");
            }

            if (Convert.ToBoolean(eMode & GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_HDR))
            {
                if (bMoreThanOne == false)
                {
                    strDescription = Application.Current.TryFindResource("LAB_EDITOR_HDR_TRANSCODE") as string +
                    ":" + Application.Current.TryFindResource("LAB_EDITOR_MSG_2");
                }
                else
                {
                    strDescription += "\n" + Application.Current.TryFindResource("LAB_EDITOR_HDR_TRANSCODE") +
                        ":" + Application.Current.TryFindResource("LAB_EDITOR_MSG_2");
                }
            }

            if (Convert.ToBoolean(eMode & GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SDR))
            {
                if (bMoreThanOne == false)
                {
                    strDescription = Application.Current.TryFindResource("LAB_EDITOR_SDR_TRANSCODE") as string +
                ":" + Application.Current.TryFindResource("LAB_EDITOR_MSG_3");
                }
                else
                {
                    strDescription += "\n" + Application.Current.TryFindResource("LAB_EDITOR_SDR_TRANSCODE")
                        + ":" + Application.Current.TryFindResource("LAB_EDITOR_MSG_3");
                }
            }

            if (Convert.ToBoolean(eMode & GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SRC))
            {
                if (bMoreThanOne == false)
                { 
                    strDescription = Application.Current.TryFindResource("LAB_EDITOR_TRANSCODE") as string + ":" +
                        Application.Current.TryFindResource("LAB_EDITOR_MSG_4");
                }
                else
                {
                    strDescription += "\n" + Application.Current.TryFindResource("LAB_EDITOR_TRANSCODE") +
                        ":" + Application.Current.TryFindResource("LAB_EDITOR_MSG_4");
                }
            }

            return strDescription;
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
            set
            {
                m_DisplayName = value;
            }
        }

        public string strExportFileName
        {
            get { return m_strExportFileName; }
            set { m_strExportFileName = value; }
        }

        public int nVideoWidth
        {
            get { return m_nVideoWidth; }
            set
            {
                m_nVideoWidth = value;
            }
        }

        public int nVideoHeight
        {
            get { return m_nVideoHeight; }
            set
            {
                m_nVideoHeight = value;
            }
        }

        public long lVideoFps
        {
            get { return m_lVideoFps; }
            set
            {
                m_lVideoFps = value;
            }
        }

        /// <summary>
        /// Notifies bindings, unlike the width, height and fps properties around it.
        /// </summary>
        public double nPrevWidth
        {
            get { return m_nPrevWidth; }
            set
            {
                m_nPrevWidth = value;
                OnPropertyChanged("nPrevWidth");
            }
        }

        /// <summary>
        /// Returns the file name only if VideoPath points to an existing file; an empty or invalid
        /// path, or a missing file, gives an empty string.
        /// </summary>
        public string VideoFileName
        {
            get
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(VideoPath);

                    if (fileInfo != null && fileInfo.Exists == true)
                    {
                        return fileInfo.Name;
                    }
                }
                catch (Exception)
                { }
                return "";
            }
        }

        /// <summary>
        /// Also notifies TitleString, which is derived from the file name.
        /// </summary>
        public string VideoPath
        {
            get { return m_VideoPath; }
            set
            {
                m_VideoPath = value;
                OnPropertyChanged("VideoPath");
                OnPropertyChanged("TitleString");
            }
        }

        /// <summary>
        /// Prefixes the file name with a fixed caption; with no existing file only the caption
        /// remains.
        /// </summary>
        public string TitleString
        {
            get
            {
                try
                {
                    return "影像編輯 - " + VideoFileName;
                }
                catch (Exception)
                { }
                return VideoFileName;
            }
        }

        /// <summary>
        /// Setting this seeks the player immediately; the getter returns the last value set here,
        /// not the player's live position.
        /// </summary>
        public double CurPos
        {
            get { return m_dCurPos; }
            set
            {
                m_dCurPos = value;
                CControllayer.Singleton.SetMediaPosition(DisplayName, m_dCurPos);
            }
        }

        /// <summary>
        /// Getter reads the duration from the player once, while the cached value is still
        /// negative; afterwards the cache is used until UpdateMediaPosition or a caller sets it.
        /// The setter passes whole seconds to the slider.
        /// </summary>
        public double Duration
        {
            get
            {
                if (m_dDuration < 0)
                {
                    // Read duration from the player.
                    double dParam1 = -1;
                    double dParam2 = -1;
                    CControllayer.Singleton.GetMediaPosition(DisplayName, ref dParam1, ref dParam2, true);

                    m_dDuration = dParam2;
                }
                return m_dDuration;
            }
            set
            {
                m_dDuration = value;

                if (vmVideoSlider != null) vmVideoSlider.Duration = TimeSpan.FromSeconds((int)m_dDuration);

                OnPropertyChanged("MediaPosition");
            }
        }

        /// <summary>
        /// Truncates both values to whole seconds; 65.7 and 600.2 show as "00:01:05 / 00:10:00".
        /// </summary>
        public string MediaPosition
        {
            get
            {
                return string.Format("{0} / {1}", TimeSpan.FromSeconds((int)SliderMediaPos), TimeSpan.FromSeconds((int)Duration));
            }
        }

        /// <summary>
        /// Starts a 100 ms thread-pool timer running UpdateMediaPosition, or disposes it on false;
        /// repeated true or false settings are no-ops.
        /// </summary>
        public bool StartMediaPositionThread
        {
            set
            {
                var bStartTimer = value;

                if (bStartTimer == true)
                {
                    if (MediaPositionThread == null)
                    {
                        MediaPositionThread = new Timer(UpdateMediaPosition, null, 0, 100);
                    }
                }
                else
                {
                    if (MediaPositionThread != null)
                    {
                        MediaPositionThread.Dispose();
                        MediaPositionThread = null;
                    }
                }
            }
        }

        public bool AutoPlayMedia
        {
            get { return m_bAutoPlayMedia; }
            set
            {
                m_bAutoPlayMedia = value;
                OnPropertyChanged("AutoPlayMedia");
            }
        }


        public bool PlaybackFromStarting
        {
            get { return m_bPlaybackFromStarting; }
            set
            {
                m_bPlaybackFromStarting = value;
                OnPropertyChanged("PlaybackFromStarting");
            }
        }

        public bool PlaybackWhenStreaming
        {
            get { return m_bPlaybackWhenStreaming; }
            set
            {
                m_bPlaybackWhenStreaming = value;
                OnPropertyChanged("PlaybackWhenStreaming");
            }
        }

        /// <summary>
        /// The getter asks the controller for the current action; the setter always starts
        /// playback.
        /// </summary>
        public int PlaybackMode
        {
            get
            {
                return Convert.ToInt32(CControllayer.Singleton.GetPlaybackAction(DisplayName));
            }
            set
            {
                CControllayer.Singleton.SetMediaPlaybackAction(DisplayName, true, false, bTranscode);
                OnPropertyChanged("PlaybackMode");
            }
        }

        /// <summary>
        /// Write-only trigger: any assignment stops playback and refreshes PlaybackMode.
        /// </summary>
        public bool SetPlaybackStop
        {
            set
            {
                CControllayer.Singleton.SetMediaPlaybackAction(DisplayName, false, false, bTranscode);
                OnPropertyChanged("PlaybackMode");
            }
        }

        public int PlayModeEndStream
        {
            get { return (int)m_ePlayModeEndStream; }
        }

        /// <summary>
        /// Volume 0 sets IsPlaybackMute to Hidden, any other volume to Visible, so a mute indicator
        /// can bind to it.
        /// </summary>
        public int PlaybackVol
        {
            get { return m_nPlaybackVol; }
            set
            {
                m_nPlaybackVol = value;
                OnPropertyChanged("PlaybackVol");

                if (m_nPlaybackVol == 0)
                {
                    IsPlaybackMute = (int)Visibility.Hidden;
                }
                else
                {
                    IsPlaybackMute = (int)Visibility.Visible;
                }
            }
        }

        public int IsPlaybackMute
        {
            get { return m_bIsPlaybackMute; }
            set
            {
                m_bIsPlaybackMute = value;
                OnPropertyChanged("IsPlaybackMute");
            }
        }

        /// <summary>
        /// The getter takes the slider's start in whole seconds, or zero without a slider. The
        /// setter moves the slider start, enables Reset unless the range covers the whole clip (0
        /// to Duration), sends the new range to the player, and records the export start only while
        /// no export runs.
        /// </summary>
        public TimeSpan MediaStartPosition
        {
            get
            {
                if (vmVideoSlider != null)
                    return TimeSpan.FromSeconds((int)vmVideoSlider.dStartPosition);
                return new TimeSpan();
            }
            set
            {
                if (vmVideoSlider != null)
                {
                    // An assignment equal to the slider's current end position is ignored.
                    if (value.TotalSeconds == vmVideoSlider.dEndPosition)
                        return;

                    vmVideoSlider.dStartPosition = value.TotalSeconds;
                }

                if (MediaStartPosition == TimeSpan.FromSeconds(0) && MediaEndPosition == TimeSpan.FromSeconds((int)Duration))
                {
                    IsEnableReset = false;
                }
                else
                {
                    IsEnableReset = true;
                }
                CControllayer.Singleton.SetPlaybackParam(DisplayName, TimeSpan.FromSeconds(value.TotalSeconds), MediaEndPosition, 2, true, true, true, 50);
                if (EnableExport == true)
                {
                    m_ExportStartPosition = value;
                }

                OnPropertyChanged("MediaStartPosition");
            }
        }

        /// <summary>
        /// Mirrors MediaStartPosition for the range end: it returns early when unchanged, updates
        /// Reset, passes the range to the player and records the export end only while no export
        /// runs.
        /// </summary>
        public TimeSpan MediaEndPosition
        {
            get
            {
                if (vmVideoSlider != null)
                    return TimeSpan.FromSeconds((int)vmVideoSlider.dEndPosition);
                return new TimeSpan();
            }
            set
            {
                if (vmVideoSlider != null)
                {
                    if (value.TotalSeconds == vmVideoSlider.dEndPosition)
                        return;
                    vmVideoSlider.dEndPosition = value.TotalSeconds;
                }
                if (MediaStartPosition == TimeSpan.FromSeconds(0) && MediaEndPosition == TimeSpan.FromSeconds((int)Duration))
                {
                    IsEnableReset = false;
                }
                else
                {
                    IsEnableReset = true;
                }
                CControllayer.Singleton.SetPlaybackParam(DisplayName, MediaStartPosition, TimeSpan.FromSeconds(value.TotalSeconds), 2, true, true, true, 50);
                if (EnableExport == true)
                {
                    m_ExportEndPosition = value;
                }
                OnPropertyChanged("MediaEndPosition");
            }
        }

        public bool IsEnableReset
        {
            get { return m_bIsEnableReset; }
            set
            {
                m_bIsEnableReset = value;
                OnPropertyChanged("IsEnableReset");
            }
        }

        /// <summary>
        /// Moves the slider's current-time marker in whole seconds and refreshes the MediaPosition
        /// text.
        /// </summary>
        public double SliderMediaPos
        {
            get { return m_dSliderMediaPos; }
            set
            {
               
                m_dSliderMediaPos = value;

                if (vmVideoSlider != null)
                {
                    ((DorviTecScrollableSliderBarViewModel)vmVideoSlider).CurrentTimePosition = TimeSpan.FromSeconds((int)m_dSliderMediaPos);
                }

                OnPropertyChanged("MediaPosition");
            }
        }

        /// <summary>
        /// Timer callback that reads position and duration from the player. Duration is updated
        /// only when it differs by more than one second, and the slider position only when it
        /// jumped by more than half a second, which avoids churn every tick. When not transcoding
        /// and the position falls before the trim start, the player is sought to one second past
        /// the start and the position is read again. Change notifications are raised on every tick.
        /// </summary>
        public void UpdateMediaPosition(object o = null)
        {
            if (m_bPauseUpdateMediaPosition == true)
                return;

            double dParam1 = -1;
            double dParam2 = -1;
            // Read current position and duration.
            CControllayer.Singleton.GetMediaPosition(DisplayName, ref dParam1, ref dParam2, true);

            if (Math.Abs(dParam2 - Duration) > 1)
            {
                Duration = dParam2;
            }
            
            if (Math.Abs(dParam1 - SliderMediaPos) > 0.5)
            {
                SliderMediaPos = dParam1;
                if (!bTranscode)
                {
                    if (MediaStartPosition.TotalSeconds > SliderMediaPos)
                    {
                        CurPos = MediaStartPosition.TotalSeconds + 1;
                    }
                    // Re-entered directly so the snapped position is read back in the same tick.
                    UpdateMediaPosition(null);
                }
            }

            if (m_bReloadVideoFile == true && dParam1 >= 0)
            {
                m_bReloadVideoFile = false;

            }

            OnPropertyChanged("PlaybackMode");
            OnPropertyChanged("MediaStartPosition");
            OnPropertyChanged("MediaEndPosition");
        }

        /// <summary>
        /// The slider is disabled only while a transcode is running and an export is in progress.
        /// </summary>
        public bool EnableSliderbar
        {
            get { return (!bTranscode || m_bEnableExport); }
        }

        /// <summary>
        /// Setting true, meaning the export ended, clears bTranscode and stops the export timer.
        /// Also notifies the progress bar visibility and slider enablement that depend on it.
        /// </summary>
        public bool EnableExport
        {
            get { return m_bEnableExport; }
            set
            {
                if (m_bEnableExport == value)
                {
                    return;
                }

                m_bEnableExport = value;

                // Event enable export
                if (m_bEnableExport == true)
                {
                    bTranscode = false;
                    StopTimer();
                }

                OnPropertyChanged("EnableExport");
                OnPropertyChanged("ProgVisibiltiy");
                OnPropertyChanged("EnableSliderbar");
            }
        }

        public int ProgVal
        {
            get { return m_nProgVal; }
            set
            {
                m_nProgVal = value;
                OnPropertyChanged("ProgVal");
            }
        }

        /// <summary>
        /// Getter has a side effect: when no export is running it resets ProgVal to 0 before
        /// collapsing the bar.
        /// </summary>
        public Visibility ProgVisibiltiy
        {
            get
            {
                if (EnableExport == true)
                {
                    ProgVal = 0;
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Safe to call when the timer is already null; it is called from the export callback
        /// itself via EnableExport.
        /// </summary>
        public void StopTimer()
        {
            if (m_TimerCheckExport != null)
            {
                m_TimerCheckExport.Dispose();
                m_TimerCheckExport = null;
            }
        }

        /// <summary>
        /// Creates the 100 ms export-progress timer once; later calls while it exists do nothing.
        /// </summary>
        public void StartCheckExportTimer()
        {
            if (m_TimerCheckExport == null)
            {
                m_TimerCheckExport = new Timer(TimerCallback_Check_Export, m_autoEvent, 0, 100);
            }
        }

        /// <summary>
        /// Polls the controller for cut-export status and turns the current time into a percentage
        /// of the recorded export range. Example: range 10 s to 70 s and current time 40 s gives
        /// (40 - 10) / 60 = 0.5, so ProgVal 50. A zero or negative range leaves ProgVal unchanged.
        /// When the controller reports finished, EnableExport turns true, which stops this timer.
        /// Any exception is swallowed.
        /// </summary>
        public void TimerCallback_Check_Export(object State)
        {
            bool bfinished;
            double dCurTime;
            bool bGetPost;

            lock (m_objlocker)
            {
                try
                {
                    bfinished = false;
                    dCurTime = 0;

                    bGetPost = CControllayer.Singleton.GetCutVideoExportStatus(DisplayName, ref bfinished, ref dCurTime);

                    double sT, eT, rangeT;
                    sT = m_ExportStartPosition.TotalSeconds;
                    eT = m_ExportEndPosition.TotalSeconds;

                    rangeT = eT - sT;
                    if (rangeT > 0)
                    {
                        double dPos = (dCurTime - sT) / rangeT;
                        ProgVal = Convert.ToInt32(dPos * 100);
                    }

                    EnableExport = !bfinished;
                }
                catch (Exception)
                { }
            }
        }
        /// <summary>
        /// Starts a 500 ms timer running CheckPlaybackState, or disposes it on false; repeated
        /// settings are no-ops.
        /// </summary>
        public bool StartPlaybackStateChecker
        {
            set
            {
                var bEnable = value;

                if (bEnable == true)
                {
                    if (PlaybackStateChecker == null)
                    {
                        PlaybackStateChecker = new Timer(CheckPlaybackState, null, 0, 500);
                    }
                }
                else
                {
                    if (PlaybackStateChecker != null)
                    {
                        PlaybackStateChecker.Dispose();
                        PlaybackStateChecker = null;
                    }
                }
            }
        }

        /// <summary>
        /// No change notification is raised; readers must poll it.
        /// </summary>
        public string LastPlaybackTime
        {
            get { return m_strPlaybackTime; }
            set
            {
                m_strPlaybackTime = value;
            }
        }
        /// <summary>
        /// The first four ticks only count up; from the fifth tick, about two seconds after start,
        /// each tick stores the player position in whole seconds as LastPlaybackTime. Every tick,
        /// including warm-up ticks, forwards a playback-state check to the controller.
        /// </summary>
        private void CheckPlaybackState(object o)
        {
            if (CheckPlaybackStateTime > 3)
            {
                double dParam1 = 0;
                double dParam2 = 0;
                bool bret = CControllayer.Singleton.GetMediaPosition(DisplayName, ref dParam1, ref dParam2, true);

                if (bret == true)
                {
                    LastPlaybackTime = TimeSpan.FromSeconds((int)dParam1).ToString();
                }
            }
            else
                CheckPlaybackStateTime++;

            CControllayer.Singleton.CheckPlaybackState(DisplayName, false, bTranscode);
        }

        /// <summary>
        /// Probes a file with MediaInfo and fills rVideoParam from the text report. Returns false
        /// if the library version string lacks " v0.7.70", the file cannot be opened, the Video
        /// option query returns nothing, or the report is empty; otherwise true. It also sets this
        /// view model's nVideoBitrate from the registry, or from the probed or estimated bitrate
        /// when nothing is stored.
        /// </summary>
        public bool GetFileInfomationByMediaInfo(string strFile, ref VideoParameter rVideoParam)
        {
            bool bRet = false;

            bool bResWid = false;
            bool bResHgt = false;

            string strTemp = "";

            MediaInfoLib.MediaInfo mediaInfo = new MediaInfoLib.MediaInfo();
            strTemp = mediaInfo.Option("Info_Version", "0.7.0.0;MediaInfoDLL_Example_CS;0.7.0.0");

            if (!strTemp.Contains(" v0.7.70"))
            {
                return false;
            }

            if (mediaInfo.Open(strFile) == 0)
            {
                return false;
            }

            string strVedio = mediaInfo.Option("Video");
            if (string.IsNullOrEmpty(strVedio))
            {
                mediaInfo.Close();

                return false;
            }

            strTemp = mediaInfo.Inform();
            mediaInfo.Close();

            if (string.IsNullOrEmpty(strTemp))
            {
                return false;
            }

            // The report is scanned line by line; section header lines "Video" and "Audio" switch
            // which stream the following key lines belong to, so the same key, such as Bit rate,
            // fills different fields per section.
            string[] strAry = strTemp.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            bool bIsVideo = false;
            bool bIsAudio = false;
            for (int i = 0; i < strAry.Count(); i++)
            {
                if (strAry[i] == "Video")
                {
                    bIsVideo = true;
                    bIsAudio = false;
                }
                else if (strAry[i] == "Audio")
                {
                    bIsAudio = true;
                    bIsVideo = false;
                }
                else if ((bIsVideo) && (strAry[i].Contains("Format profile")))
                {
                    string[] data = strAry[i].Split(new string[] { ":", "@" }, StringSplitOptions.RemoveEmptyEntries);
                    if (data.Count() >= 3)
                    {
                        rVideoParam.eProfile = TransformProfileParam(data[1]);
                        rVideoParam.eLevel = TransformLevelParam(data[2]);
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Format ")))
                {
                    string[] data = strAry[i].Split(new string[] { " :" }, StringSplitOptions.RemoveEmptyEntries);
                    if (data.Count() >= 2)
                    {
                        if (data[1].Contains("AVC"))
                        {
                            rVideoParam.nCodec = (int)VIDEO_INFO_CODEC.CODEC_AVC;
                        }
                        else if (data[1].Contains("HEVC"))
                        {
                            rVideoParam.nCodec = (int)VIDEO_INFO_CODEC.CODEC_HEVC;
                        }
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Bit rate")) && (!strAry[i].Contains("mode")))
                {
                    double dBit = ParsingDoubleValue(strAry[i], 4, 2);
                    if (dBit != 0)
                    {
                        rVideoParam.nVideoBitrate = Convert.ToInt32(dBit + 10);
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Original width")))
                {
                    bResWid = true;

                    int nWidth = ParsingIntValue(strAry[i], 4, 2);
                    if (nWidth != 0)
                    {
                        rVideoParam.nWidth = nWidth;
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Width")) && (!bResWid))
                {
                    int nWidth = ParsingIntValue(strAry[i], 3, 1);
                    if (nWidth != 0)
                    {
                        rVideoParam.nWidth = nWidth;
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Original height")))
                {
                    bResHgt = true;

                    int nHeight = ParsingIntValue(strAry[i], 4, 2);
                    if (nHeight != 0)
                    {
                        rVideoParam.nHeight = nHeight;
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Height")) && (!bResHgt))
                {
                    int nHeight = ParsingIntValue(strAry[i], 3, 1);
                    if (nHeight != 0)
                    {
                        rVideoParam.nHeight = nHeight;
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Frame rate")) && (!strAry[i].Contains("mode")))
                {
                    double dFps = ParsingDoubleValue(strAry[i], 4, 2);
                    if (dFps != 0)
                    {
                        rVideoParam.nFps = (int)dFps;
                    }
                }
                else if ((bIsVideo) && (strAry[i].Contains("Bit depth")))
                {
                    int nDepth = ParsingIntValue(strAry[i], 4, 2);
                    if (nDepth != 0)
                    {
                        rVideoParam.eBitdepth = TransformBitParam(nDepth);
                    }
                }
                else if ((bIsAudio) && (strAry[i].Contains("Bit rate")) && (!strAry[i].Contains("mode")))
                {
                    int nBit = ParsingIntValue(strAry[i], 4, 2);
                    if (nBit != 0)
                    {
                        rVideoParam.nAudioBitrate = nBit;
                    }
                }
                else if ((bIsAudio) && (strAry[i].Contains("Channel(s)")))
                {
                    int nCh = ParsingIntValue(strAry[i], 3, 1);
                    if (nCh != 0)
                    {
                        rVideoParam.nAudioChannel = nCh;
                    }
                }
                else if ((bIsAudio) && (strAry[i].Contains("Sampling rate")))
                {
                    double dSampleRate = ParsingDoubleValue(strAry[i], 4, 2);
                    if (dSampleRate != 0)
                    {
                        rVideoParam.nAudioSamplerate = Convert.ToInt32(dSampleRate * 1000);
                    }
                }
            }

            bRet = true;

            // With no bitrate in the report, it is estimated as 5000 per 172800 pixels. Example:
            // 1920x1080 gives 60000; at 120 fps the factor is (2 - 1) / 3 + 1, truncated to 133
            // percent, giving 79800. The result is capped at 150000.
            if (bRet && rVideoParam.nVideoBitrate == 0)
            {
                //Estimate default bitrate from the resolution
                double ConstantDefautlBitrate = (double)5000 / 172800;
                double dBitrate = ConstantDefautlBitrate * rVideoParam.nWidth * rVideoParam.nHeight;

                if (rVideoParam.nFps > 60)
                {
                    //if fps  > 60 , add  Bitrate by percentage.
                    dBitrate = dBitrate * (int)(100 * (((double)rVideoParam.nFps / 60 - 1) / 3 + 1)) / 100;
                }

                if (dBitrate > 150000)
                {
                    dBitrate = 150000;
                }

                rVideoParam.nVideoBitrate = (int)dBitrate;
            }

            // A stored registry bitrate takes priority over the file's own value; either goes
            // through the nVideoBitrate setter, which clamps it and writes it back.
            var bitrate = RegistryAdapter.Read<int?>(Registry.CurrentUser, 
                "SOFTWARE\\DorteRo\\RECentral 4\\VideoEditor", "VideoBitRate");

            if (bitrate != null)
            {
                nVideoBitrate = (double)bitrate;
            }
            else
            {
                nVideoBitrate = rVideoParam.nVideoBitrate;
            }

            return bRet;
        }

        /// <summary>
        /// Unrecognised depths fall back to 8-bit.
        /// </summary>
        public GARVIDEX_ENCODE_BIT_DEPTH TransformBitParam(int nVal)
        {
            switch (nVal)
            {
                case 8:
                    return GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_8;
                case 10:
                    return GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_10;
                case 12:
                    return GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_12;
                case 16:
                    return GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_16;
                default:
                    return GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_8;
            }
        }

        /// <summary>
        /// Case-insensitive; "MAIN 10" is tested before "MAIN" so it is not taken as plain Main.
        /// Anything unrecognised maps to High.
        /// </summary>
        public GARVIDEX_PROFILE_H264_PROFILE TransformProfileParam(string strProfile)
        {
            string strNew = strProfile.ToUpper();

            if (strNew.Contains("MAIN 10"))
            {
                return GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_MAIN10;
            }
            else if (strNew.Contains("HIGH"))
            {
                return GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_HIGH;
            }
            else if (strNew.Contains("MAIN"))
            {
                return GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_MAIN;
            }
            else if (strNew.Contains("BASELINE"))
            {
                return GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_BP;
            }

            return GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_HIGH;
        }

        /// <summary>
        /// Matches by substring in the listed order, so "L4.1" maps to 4.1. A level with no decimal
        /// part, such as "L4", matches nothing and falls back to 5.1.
        /// </summary>
        public GARVIDEX_PROFILE_H264_LEVEL TransformLevelParam(string strLevel)
        {
            if (strLevel.Contains("5.1"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_5_1;
            }
            else if (strLevel.Contains("5.0"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_5_0;
            }
            else if (strLevel.Contains("4.2"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_4_2;
            }
            else if (strLevel.Contains("4.1"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_4_1;
            }
            else if (strLevel.Contains("4.0"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_4_0;
            }
            else if (strLevel.Contains("1.0"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_1_0;
            }
            else if (strLevel.Contains("1.1"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_1_1;
            }
            else if (strLevel.Contains("1.2"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_1_2;
            }
            else if (strLevel.Contains("1.3"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_1_3;
            }
            else if (strLevel.Contains("2.0"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_2_0;
            }
            else if (strLevel.Contains("2.1"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_2_1;
            }
            else if (strLevel.Contains("2.2"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_2_2;
            }
            else if (strLevel.Contains("3.0"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_3_0;
            }
            else if (strLevel.Contains("3.1"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_3_1;
            }
            else if (strLevel.Contains("3.2"))
            {
                return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_3_2;
            }

            return GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LEVEL_5_1;
        }

        /// <summary>
        /// Splits on colons and spaces, then joins the tokens from nStartIdx up to the
        /// second-to-last in groups of thousands; the last token is the unit. Returns 0 when there
        /// are fewer than MinCount tokens. Example: "Bit rate : 5 000 kbps" gives Bit, rate, 5,
        /// 000, kbps; with start 2 the result is 5000. A "Mbps" line is multiplied by 1000.
        /// </summary>
        public int ParsingIntValue(string strContent, int MinCount, int nStartIdx)
        {
            int iVal = 0;
            string[] data = strContent.Split(new string[] { ":", " " }, StringSplitOptions.RemoveEmptyEntries);
            int nCount = data.Count();

            if (nCount >= MinCount)
            {
                for (int i = nStartIdx; i <= nCount - 2; i++)
                {
                    // Each earlier token is shifted by 1000 because the report groups thousands
                    // with spaces; a non-numeric token here throws.
                    iVal = (iVal * 1000) + Convert.ToInt32(data[i]);
                }

                if (strContent.Contains("Mbps"))
                {
                    // Mbps to kbps
                    iVal = iVal * 1000;
                }

            }

            return iVal;
        }

        /// <summary>
        /// Same token walk as ParsingIntValue but with doubles, so decimals survive. Example: "Bit
        /// rate : 12.5 Mbps" gives 12.5, then 12500 after the Mbps conversion; "Frame rate : 29.970
        /// FPS" gives 29.97.
        /// </summary>
        public double ParsingDoubleValue(string strContent, int MinCount, int nStartIdx)
        {
            double iVal = 0;
            string[] data = strContent.Split(new string[] { ":", " " }, StringSplitOptions.RemoveEmptyEntries);
            int nCount = data.Count();

            if (nCount >= MinCount)
            {
                for (int i = nStartIdx; i <= nCount - 2; i++)
                {
                    iVal = (iVal * 1000) + Convert.ToDouble(data[i]);
                }

                if (strContent.Contains("Mbps"))
                {
                    // Mbps to kbps
                    iVal = iVal * 1000;
                }

            }

            return iVal;
        }
    }
}
