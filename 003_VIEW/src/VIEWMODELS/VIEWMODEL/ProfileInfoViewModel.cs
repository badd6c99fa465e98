/*
 * Holds the editable settings of one capture device's quality profile, including video bitrate,
 * resolution mode and size, and encoder quality, and exposes them to WPF bindings through
 * OnPropertyChanged. Setters clamp incoming values into fixed ranges and then raise notifications
 * for every derived property that reads them, so one bitrate or resolution change also refreshes
 * display text, suggestion flags and grid positions. The suggestion and stream-mode getters look
 * up the profile in CRegistryManager by DeviceDisplayName and StreamProfileName on every read, so
 * they reflect whichever profile those two name at that moment. Window titles and labels are
 * looked up in application resources, chosen by Category and eProfileAction.
 */
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// ?摰?擃蝎曄?VM
    /// </summary>
    public partial class ProfileInfoViewModel : ViewModel
    {
        #region private member
        /// <summary>
        /// Key passed to the CRegistryManager and CControllayer lookups; it is set only by the
        /// constructor and exposed read-only through DeviceDisplayName.
        /// </summary>
        string m_strDeviceDisplayName = string.Empty;
        string m_StreamProfileName = string.Empty;
        /// <summary>
        /// Defaults to RECORD, so until Category is assigned, streamMode reads false and
        /// bSupportVrr asks the control layer as it would for a record profile.
        /// </summary>
        RECentral.REGISTRY.CRegistryProfile.CATEGORY m_category = RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD;
        /// <summary>
        /// Starts as None, for which strTitle yields an empty string and DeleteButtonVisibility
        /// yields Hidden.
        /// </summary>
        VIEW.WINDOW.VideoSettingWindow.ProfileAction m_eProfileAction = VIEW.WINDOW.VideoSettingWindow.ProfileAction.None;

        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxProfile = null;

        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxResolution;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxAudioChannel;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxAudioFormat;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxAudioBitRate;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxFormat;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxFramRate;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxH264;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxCodec;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxGOP;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxLevel;
        VIEWMODELS.VMPARAMETER.ComboBoxItemData m_cbbxEncoder;

        /// <summary>
        /// Width threshold for bResolutionSuggestion on a STREAM_YOUTUBEVOD profile; for example,
        /// the 1920 in "1920x1080" exceeds 1280 and turns the flag on.
        /// </summary>
        private int m_nResolutionLimitWidth = 1280; //YoutubeĪ?靘??閫??蛹??撅??畾?VMParameter雿輻?
        /// <summary>
        /// Frame-rate threshold for bFramerateSuggestion: a Tag of 30 keeps the flag off, while 60
        /// turns it on.
        /// </summary>
        private int m_nFramerateSuggestion = 30; //YoutubeĪ?靘??閫???撅??畾?VMParameter雿輻?
        /// <summary>
        /// Backing value of nVideoBitrateSuggestion. With the default bitrate of 30000, which is
        /// above 5000, bVideoBitrateSuggestion is already true for a STREAM_YOUTUBEVOD profile.
        /// </summary>
        private int m_nVideoBitrateSuggestion = 5000; //YoutubeĪ?靘??閫?箇? ?嗅?湔菜??雿輻??蛹??撅??畾?VMParameter雿輻?
        /// <summary>
        /// Starts at the same 240000 ceiling that the nVideoBitrateLimitation setter enforces, and
        /// it caps nVideoBitrate until the limitation is changed.
        /// </summary>
        private int m_nVideoBitrateLimitation = 240000;
        public ProfileInfoViewModel(string _strDeviceDisplayName)
        {
            // Only the device name is taken here; every other field keeps its initializer until
            // bindings or the caller assign it.
            m_strDeviceDisplayName = _strDeviceDisplayName;
        }

        #region ??靘?敺恥蛹???撠憿?

        private ObservableCollection<VIEWMODELS.VMPARAMETER.ComboBoxItemData> m_obcComboBoxProfile = new ObservableCollection<ComboBoxItemData>();
        private int m_nAudioFormatGridIndex = 5;

        #region 閮餃神
        /// <summary>
        /// ?閮憿???
        /// </summary>
        public string DeviceDisplayName
        {
            get { return m_strDeviceDisplayName; }
        }
        public string StreamProfileName
        {
            get { return m_StreamProfileName; }
            set
            {
                m_StreamProfileName = value;
            }
        }
        /// <summary>
        /// ?-?摨伺??靘??
        /// </summary>
        public RECentral.REGISTRY.CRegistryProfile.CATEGORY Category
        {
            get
            {
                return m_category;
            }
            set
            {
                m_category = value;
                // streamMode reads Category, so its binding is told to re-evaluate whenever the
                // category changes.
                this.OnPropertyChanged("streamMode");
            }
        }
        #endregion
        #region ?詨???
        /// <summary>
        /// ?脯?X
        /// </summary>
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxNvidiaQuality = new ObservableCollection<ComboBoxItemData>();

        /// <summary>
        /// ?脯?X
        /// </summary>
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxH264Quality = new ObservableCollection<ComboBoxItemData>();

        /// <summary>
        /// 頩誨?小?頛詨??
        /// </summary>
        int nMinResolutionSize = 180;
        /// <summary>
        /// ?芣?撌湔?閬??閰銝?
        /// </summary>
        public ComboBoxItemData cbbxPreResolution = new ComboBoxItemData();
        #endregion
        #region ??
        /// <summary>
        /// 箇?憿脰?靘
        /// </summary>
        public List<sResolutionFps> m_ResolutionFpsSupportList = new List<sResolutionFps>();

        #endregion

        #region 銝餅靘?敺恥

        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxAudioChannel = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxAudioFormat = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxAudioBitRate = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxFormat = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();



        #endregion

        #region 閬??

        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxFramRate = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();


        #endregion

        #region 蝎曄?ncode 靘?敺恥

        /// <summary>
        /// Encode憿譍Ⅳ憭輻??
        /// </summary>
        string m_strEncodeConfigDescription = Application.Current.TryFindResource("LAB_H264_CONFIG") as string;
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxH264 = new ObservableCollection<ComboBoxItemData>();
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxCodec = new ObservableCollection<ComboBoxItemData>();
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxBitDepth = new ObservableCollection<ComboBoxItemData>();
        /// <summary>
        /// Bit depth starts at DEPTH8.
        /// </summary>
        Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH m_eBitDepth = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH.DEPTH8;

        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxGOP = new ObservableCollection<ComboBoxItemData>();
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxLevel = new ObservableCollection<ComboBoxItemData>();
        /// <summary>
        /// The encoder type starts at NVENC. The "AMD" and "QSV" bitrate caps in
        /// nVideoBitrateLimitation read the selected encoder combo item in m_cbbxEncoder, not this
        /// field.
        /// </summary>
        Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE m_eEncoder = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.NVENC;
        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxEncoder = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region 隞亙??
        /// <summary>
        /// 撘閮?
        /// </summary>
        string strOldProfileName = "";
        string m_strProfileName = "";
        public bool bIsEditMode;
        public bool bIsSettingPage;
        #endregion


        #endregion

        #region ?軋?嚗?撌交??-敶?¤?撠業閮			


        /// <summary>
        /// ?诨摰?笆?瑕漲
        /// </summary>
        public VIEW.WINDOW.VideoSettingWindow.ProfileAction eProfileAction
        {
            get { return m_eProfileAction; }
            set
            {
                m_eProfileAction = value;



                // The action drives strTitle and DeleteButtonVisibility, so their bindings are
                // refreshed together with the action itself.
                this.OnPropertyChanged("eProfileAction");

                this.OnPropertyChanged("strTitle");

                this.OnPropertyChanged("DeleteButtonVisibility");
                this.OnPropertyChanged("strQualityTitle");
            }
        }

        public System.Windows.Visibility DeleteButtonVisibility
        {
            get
            {

                // Only Edit shows the delete button. Create and None give Hidden, which in WPF
                // keeps the button's layout space instead of collapsing it.
                if (eProfileAction == VIEW.WINDOW.VideoSettingWindow.ProfileAction.Edit)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// ?閮訾?
        /// </summary>
        public string strTitle
        {
            get
            {
                // Stays empty when the action is None, or when the category is not RECORD,
                // STREAMQUALITY or BACKUP (STREAM, for example). TryFindResource returns null for
                // a missing key, and the as-cast keeps that null.
                string strTitle = "";

                switch (this.Category)
                {
                    case RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD:

                        if (this.eProfileAction == VIEW.WINDOW.VideoSettingWindow.ProfileAction.Create)
                        {
                            strTitle = Application.Current.TryFindResource("LAB_ADD_RECORD_QUALITY") as string;
                        }
                        else if (this.eProfileAction == VIEW.WINDOW.VideoSettingWindow.ProfileAction.Edit)
                        {
                            strTitle = Application.Current.TryFindResource("LAB_EDIT_RECORD_QUALITY") as string;
                        }
                        break;

                    case RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAMQUALITY:

                        if (this.eProfileAction == VIEW.WINDOW.VideoSettingWindow.ProfileAction.Create)
                        {
                            strTitle = Application.Current.TryFindResource("LAB_ADD_STREAM_QUALITY") as string;
                        }
                        else if (this.eProfileAction == VIEW.WINDOW.VideoSettingWindow.ProfileAction.Edit)
                        {

                            strTitle = Application.Current.TryFindResource("LAB_EDIT_STREAM_QUALITY") as string;
                        }
                        break;
                    case RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP:
                        if (this.eProfileAction == VIEW.WINDOW.VideoSettingWindow.ProfileAction.Create)
                        {
                            strTitle = Application.Current.TryFindResource("LAB_ADD_STREAM_BACKUP_QUALITY") as string;
                        }
                        else if (this.eProfileAction == VIEW.WINDOW.VideoSettingWindow.ProfileAction.Edit)
                        {
                            strTitle = Application.Current.TryFindResource("LAB_EDIT_STREAM_BACKUP_QUALITY") as string;
                        }
                        break;
                }
                return strTitle;
            }
        }
        public string strQualityTitle
        {
            get
            {
                // Chosen by Category alone. Categories outside the three cases, such as STREAM,
                // return an empty string.
                string strTitle = "";

                switch (this.Category)
                {
                    case RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD:
                        strTitle = Application.Current.TryFindResource("LAB_SOURCE_QUALITY") as string;
                        break;
                    case RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAMQUALITY:
                        strTitle = Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_STREAM") as string;
                        break;
                    case RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP:
                        strTitle = Application.Current.TryFindResource("LAB_STREAM_BACKUP_QUALITY") as string;
                        break;
                }
                return strTitle;
            }
        }

        public int VideoBitrateComboWidth
        {
            get
            {
                // The three width getters narrow their combo box only when the matching suggestion
                // flag is on and Category is STREAM; here the width drops from 150 to 130.
                if (this.bVideoBitrateSuggestion && this.Category == RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM)
                {
                    return 130;
                }
                else
                {
                    return 150;
                }
            }
        }
        public int FramerateComboWidth
        {
            get
            {
                // Narrows the frame-rate combo from 176 to 144 under the same two conditions.
                if (this.bFramerateSuggestion && this.Category == RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM)
                {
                    return 144;
                }
                else
                {
                    return 176;
                }
            }
        }
        public int ResolutionComboWidth
        {
            get
            {
                // Narrows the resolution combo from 176 to 144 under the same two conditions.
                if (this.bResolutionSuggestion && this.Category == RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM)
                {
                    return 144;
                }
                else
                {
                    return 176;
                }
            }
        }
        public bool isPipMode
        {
            get
            {
                // Read from the CRecMain singleton on every access, without caching.
                return CRecMain.Singleton.SupportPIP;
            }
        }

        public bool streamMode
        {
            get
            {
                // The registry lookup runs before the category test, so it is made even when the
                // category alone already decides the result.
                var profile = CRegistryManager.Singleton.RegProfileInfo.GetQualityType(DeviceDisplayName, StreamProfileName);
                if (this.Category == CRegistryProfile.CATEGORY.STREAMQUALITY)
                {
                    // True only for a STREAMQUALITY profile whose service is none of these three.
                    // For example, STREAM_RTMP gives false, and any non-STREAMQUALITY category
                    // gives false whatever the service.
                    if (profile.eStreamService == STREAM_SERVICE.STREAM_TWITTER||
                        profile.eStreamService == STREAM_SERVICE.STREAM_RTMP||
                        profile.eStreamService == STREAM_SERVICE.STREAM_VIMEO)
                    {
                        return false;

                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        public bool bResolutionSuggestion
        {
            get
            {
                // The three suggestion flags share this pattern: every service other than
                // STREAM_YOUTUBEVOD returns false before any value is inspected.
                var profile = CRegistryManager.Singleton.RegProfileInfo.GetQualityType(DeviceDisplayName, StreamProfileName);
                if (profile.eStreamService != STREAM_SERVICE.STREAM_YOUTUBEVOD)
                {
                    return false;
                }
                // The selected resolution text is expected as "WxH", and the part before the first
                // 'x' is parsed as the width. "2560x1440" gives 2560 > 1280, so true; a width that
                // fails to parse stays 0 and gives false.
                string[] strWHArray = this.m_cbbxResolution.Content.ToString().Split('x');
                int currentWidth = 0;
                Int32.TryParse(strWHArray[0], out currentWidth);
                if (currentWidth > this.m_nResolutionLimitWidth)
                    return true;
                else
                    return false;
            }
        }

        public bool bFramerateSuggestion
        {
            get
            {
                var profile = CRegistryManager.Singleton.RegProfileInfo.GetQualityType(DeviceDisplayName, StreamProfileName);
                if (profile.eStreamService != STREAM_SERVICE.STREAM_YOUTUBEVOD)
                {
                    return false;
                }
                // Convert.ToInt32 turns a null Tag into 0, which gives false; a Tag of 60 exceeds
                // 30 and gives true.
                if (Convert.ToInt32(this.cbbxFramRate.Tag) <= this.m_nFramerateSuggestion)
                    return false;
                else
                    return true;
            }
        }

        public bool bSupportVrr
        {
            get
            {

                // Categories other than RECORD report no VRR support without asking the control
                // layer.
                if (this.Category != RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD)
                    return false;
                bool bSupportVRR = false;
                // The result comes back through the ref argument; the false initializer stays if
                // the call leaves it untouched.
                CControllayer.Singleton.GetIsDeviceSupportVRR(DeviceDisplayName, ref bSupportVRR);
                return bSupportVRR;
            }
        }

        public bool bIsVrrSource
        {
            get
            {
                // The control layer is queried on every read, so the value follows the current
                // source.
                return CControllayer.Singleton.GetIsVrrSource(DeviceDisplayName);
            }
        }

        public bool bIsFacebookWarning
        {
            get
            {
                // True when any of the three suggestion flags is on. Because each of them returns
                // false for services other than STREAM_YOUTUBEVOD, this flag is false for those
                // services too.
                if (this.bResolutionSuggestion || this.bFramerateSuggestion || this.bVideoBitrateSuggestion)
                    return true;
                else
                    return false;
            }
        }

        public bool bVideoBitrateSuggestion 
        {
            get
            {
                var profile = CRegistryManager.Singleton.RegProfileInfo.GetQualityType(DeviceDisplayName, StreamProfileName);
                if (profile.eStreamService != STREAM_SERVICE.STREAM_YOUTUBEVOD)
                {
                    return false;
                }
                // Compares the double bitrate with the integer threshold. With the defaults, 30000
                // > 5000 gives true.
                if (this.nVideoBitrate > nVideoBitrateSuggestion)
                    return true;
                else
                    return false;
            }
        }

        public int nVideoBitrateSuggestion
        {
            get { return m_nVideoBitrateSuggestion; }
            set
            {
                m_nVideoBitrateSuggestion = value;
            }
        }
        public int nVideoBitrateLimitation
        {
            get { return m_nVideoBitrateLimitation; }
            set
            {
                if (m_nVideoBitrateLimitation == value)
                {
                    return;
                }
                // Clamps the value to [300, 240000] first, then applies the selected encoder's
                // cap: "AMD" limits it to 100000, "QSV" to 30000, and any other encoder name keeps
                // the clamped value. For example, 150000 with "QSV" becomes 30000.
                if (value > 240000)
                    value = 240000;
                if (value < 300)
                    value = 300;
                if (this.m_cbbxEncoder != null && this.m_cbbxEncoder.Content.ToString().Equals("AMD"))
                    value = Math.Min(value, 100000);
                else if (this.m_cbbxEncoder != null && this.m_cbbxEncoder.Content.ToString().Equals("QSV"))
                    value = Math.Min(value, 30000);
                m_nVideoBitrateLimitation = value;
                // Lowering the limit pulls the current bitrate down through the nVideoBitrate
                // setter, which raises its own notifications; for example, a bitrate of 50000
                // drops to 30000 under a new limit of 30000. Raising the limit never raises the
                // bitrate.
                if (nVideoBitrate > nVideoBitrateLimitation)
                    nVideoBitrate = nVideoBitrateLimitation;

                this.OnPropertyChanged("nVideoBitrateLimitation");
            }
        }
        /// <summary>
        /// Starts at 30000, inside both the [300, 240000] range and the default limitation.
        /// </summary>
        private double m_nVideoBitrate = 30000;
        public double nVideoBitrate
        {
            get { return m_nVideoBitrate; }
            set
            {
                // The unchanged-value test compares the raw incoming value before clamping. So at
                // 300, assigning 0 is not an early return: the value clamps back to 300 and
                // notifications still fire.
                if (m_nVideoBitrate == value)
                {
                    return;
                }
                // The lower bound is the constant 300, and the upper bound is whatever
                // nVideoBitrateLimitation currently holds.
                if (value < 300)
                    value = 300;
                else if (value > nVideoBitrateLimitation)
                    value = nVideoBitrateLimitation;
                m_nVideoBitrate = value;
                // Every getter listed here reads nVideoBitrate, directly or through
                // bIsFacebookWarning, so each one is re-queried after a bitrate change.
                this.OnPropertyChanged("nVideoBitrate");
                this.OnPropertyChanged("strVideoBitrate");
                this.OnPropertyChanged("bVideoBitrateSuggestion");
                this.OnPropertyChanged("bIsFacebookWarning");
                this.OnPropertyChanged("nAudioFormatGridIndex");
                this.OnPropertyChanged("IsAudioFormatVisiable");
                this.OnPropertyChanged("IsAudioFormatWarningVisiable");
            }
        }

        public string strVideoBitrate
        {
            get
            {
                try
                {

                    // Shows the bitrate divided by 1000: 30000 shows as "30" and 2500 as "2.5".
                    // Formatting of the double follows the current culture.
                    return "" + (nVideoBitrate / 1000.0);
                }
                catch (Exception ex)
                {

                }
                return Convert.ToString(nVideoBitrate);
            }
            set
            {
                try
                {
                    double iVideoBitrate = ((int)(Convert.ToDouble(value) * 1000.0));


                    this.nVideoBitrate = iVideoBitrate;
                }
                catch (Exception ex)
                {

                }
            }
        }

        public ActionCommand cmdVideoBitrateUp
        {
            get
            {
                // A new command object is built on every read. The setter ignores its value and
                // only raises a notification, which makes bindings fetch a fresh instance.
                var tempAction = new ActionCommand();
                tempAction.CanExecuteFunc = (obj) =>
                {
                    return true;
                };
                tempAction.ExecuteFunc = (o) =>
                {

                    // Steps up to the next multiple of 500: 2750 becomes 3000, and 3000 becomes
                    // 3500. The nVideoBitrate setter then caps the result at the current
                    // limitation.
                    if ((nVideoBitrate % 500) == 0)
                    {
                        nVideoBitrate += 500;
                    }
                    else
                    {
                        nVideoBitrate += (500 - (nVideoBitrate % 500));
                    }

                };


                return tempAction;
            }
            set
            {
                this.OnPropertyChanged("cmdVideoBitrateUp");
            }
        }
        public ActionCommand cmdVideoBitrateDown
        {
            get
            {
                var tempAction = new ActionCommand();
                tempAction.CanExecuteFunc = (obj) =>
                {
                    return true;
                };
                tempAction.ExecuteFunc = (o) =>
                {
                    // Steps down to the previous multiple of 500: 2750 becomes 2500, and 3000
                    // becomes 2500. From 500 the result is 0, which the setter clamps to 300. At
                    // 300, 300 % 500 is 300, giving 0 again, so the bitrate stays at 300.
                    if ((nVideoBitrate % 500) == 0)
                    {
                        nVideoBitrate -= 500;
                    }
                    else
                    {
                        nVideoBitrate -= (nVideoBitrate % 500);
                    }
                };

                return tempAction;
            }
            set
            {
                this.OnPropertyChanged("cmdVideoBitrateDown");
            }
        }
        #endregion

        ~ProfileInfoViewModel()
        {
        }

        public System.Windows.Input.RoutedCommand ComboBoxSelectionChangedCommand { get; set; }

        public System.Windows.Input.RoutedCommand ButtonClickCommand { get; set; }

        public System.Windows.Input.RoutedCommand TextBoxTextChangedCommand { get; set; }

        /// <summary>
        /// ?乓??伐?憿
        /// </summary>
        public ObservableCollection<VMPARAMETER.ComboBoxItemData> obcComboBoxProfile
        {
            get { return m_obcComboBoxProfile; }
            set
            {
                m_obcComboBoxProfile = value;
                this.OnPropertyChanged("obcComboBoxProfile");
            }
        }

        /// <summary>
        /// combox?犖
        /// </summary>
        public VMPARAMETER.ComboBoxItemData cbbxProfile
        {
            get { return m_cbbxProfile; }
            set
            {
                // Assigning the same item again returns early and raises no notification.
                if (m_cbbxProfile == value)
                {
                    return;
                }
                m_cbbxProfile = value;



                this.OnPropertyChanged("cbbxProfile");
            }
        }

        public int nAudioFormatGridIndex
        {
            get
            {
                // Returns the grid row for the audio-format block, which shifts with the rows
                // shown above it. With both the Nvidia quality row and the warning shown it is 5;
                // with only the Nvidia row, 4; with the warning only or neither, 3.
                if (IsNvidiaQualityVisiable == true && bIsFacebookWarning == true)
                    return 5;
                else if (IsNvidiaQualityVisiable == false && bIsFacebookWarning == true)
                    return 3;
                else if (IsNvidiaQualityVisiable == true && bIsFacebookWarning == false)
                    return 4;
                else
                    return 3;
            }

        }

        public bool IsAudioFormatVisiable
        {
            get
            {
                return false;
            }
        }

        public bool IsAudioFormatWarningVisiable
        {
            get
            {
                // The checks run in order: visibility first, then the null guard before Tag is
                // read. Only a Tag that converts to 0 makes the warning visible.
                if (IsAudioFormatVisiable == false) return false;
                if (cbbxAudioFormat == null) return false;
                if (Convert.ToInt32(cbbxAudioFormat.Tag) != 0) return false;
                return true;
            }
        }


        bool m_bIsNvidiaQualityVisiable;
        public bool IsNvidiaQualityVisiable
        {
            get { return m_bIsNvidiaQualityVisiable; }
            set
            {
                // There is no unchanged-value test, so every assignment notifies. The audio-format
                // grid row and visibility bindings are refreshed because nAudioFormatGridIndex
                // reads this flag.
                m_bIsNvidiaQualityVisiable = value;
                this.OnPropertyChanged("IsNvidiaQualityVisiable");
                this.OnPropertyChanged("nAudioFormatGridIndex");
                this.OnPropertyChanged("IsAudioFormatVisiable");
                this.OnPropertyChanged("IsAudioFormatWarningVisiable");
            }
        }

        /// <summary>
        /// ?脯??犖 obcComboBoxNvidiaQuality?犖
        /// </summary>
        public ObservableCollection<VMPARAMETER.ComboBoxItemData> obcComboBoxNvidiaQuality
        {
            get { return m_obcComboBoxNvidiaQuality; }
            set
            {
                m_obcComboBoxNvidiaQuality = value;
                this.OnPropertyChanged("obcComboBoxNvidiaQuality");
            }
        }

        VMPARAMETER.ComboBoxItemData m_cbbxNvidiaQuality;
        /// <summary>
        /// ?犖?脯?X
        /// </summary>
        public VMPARAMETER.ComboBoxItemData cbbxNvidiaQuality
        {
            get { return m_cbbxNvidiaQuality; }
            set
            {
                if (m_cbbxNvidiaQuality == value)
                {
                    return;
                }
                m_cbbxNvidiaQuality = value;



                this.OnPropertyChanged("cbbxNvidiaQuality");
            }
        }

        bool m_bIsH264QualityVisiable;
        public bool IsH264QualityVisiable
        {
            get { return m_bIsH264QualityVisiable; }
            set
            {
                m_bIsH264QualityVisiable = value;
                this.OnPropertyChanged("IsH264QualityVisiable");
            }
        }

        /// <summary>
        /// ?脯?X obcComboBoxH264Quality?犖
        /// </summary>
        public ObservableCollection<VMPARAMETER.ComboBoxItemData> obcComboBoxH264Quality
        {
            get { return m_obcComboBoxH264Quality; }
            set
            {
                m_obcComboBoxH264Quality = value;
                this.OnPropertyChanged("obcComboBoxH264Quality");
            }
        }

        VMPARAMETER.ComboBoxItemData m_cbbxH264Quality;
        /// <summary>
        /// ?犖?脯?X
        /// </summary>
        public VMPARAMETER.ComboBoxItemData cbbxH264Quality
        {
            get { return m_cbbxH264Quality; }
            set
            {
                if (m_cbbxH264Quality == value)
                {
                    return;
                }
                m_cbbxH264Quality = value;



                this.OnPropertyChanged("cbbxH264Quality");
                // bIsH264QualityVeryHight is computed from this selection, so its binding is
                // refreshed here as well.
                this.OnPropertyChanged("bIsH264QualityVeryHight");
            }
        }

        /// <summary>
        /// 0=靘?蝡?  1=銝餅  2=?芣?
        /// </summary>
        private int m_nResolutionMode = 0;
        bool bIsFirstSet;
        /// <summary>
        /// 0=靘?蝡?  1=銝餅  2=?芣?
        /// </summary>
        public int nResolutionMode
        {
            get
            {
                // Without PIP support the mode always reads as 0 (horizontal) and the setter
                // ignores changes, so the vertical and custom modes are reachable only on
                // PIP-capable setups.
                if (!CRecMain.Singleton.SupportPIP)
                {
                    return 0;
                }
                return m_nResolutionMode;
            }
            set
            {
                if (m_nResolutionMode == value)
                {
                    return;
                }
                if (!CRecMain.Singleton.SupportPIP)
                {
                    return;
                }
                // The mode is stored before UpdateResolutionAndFpsSetting runs, and the
                // notifications follow the update. This way, when the obcComboBoxResolution
                // binding re-reads, the list already matches the new mode.
                m_nResolutionMode = value;


                //鞈?頧銝餅璉壯?寥?閬?頧萎??詨鞈?嚗?憏蝹憿臬?甇文頩??targetmode.nResolutionMode=2
                UpdateResolutionAndFpsSetting();

                //閮剖????
                this.OnPropertyChanged("nResolutionMode");
                // These three flags are derived from nResolutionMode, so each is re-queried after
                // a mode change.
                this.OnPropertyChanged("bIsHorizontalResolution");
                this.OnPropertyChanged("bIsVerticalResolution");
                this.OnPropertyChanged("bIsCustomResolution");

                this.OnPropertyChanged("obcComboBoxResolution");

            }
        }
        public bool bIsHorizontalResolution
        {
            get
            {
                if (!CRecMain.Singleton.SupportPIP)
                {
                    return true;
                }
                return nResolutionMode == 0;
            }
            set
            {
                // Works like a radio button: only true selects a mode, and false is ignored
                // because choosing another option sets that option's own flag to true.
                if (value)
                {
                    nResolutionMode = 0;
                }
            }
        }
        public bool bIsVerticalResolution
        {
            get
            {
                if (!CRecMain.Singleton.SupportPIP)
                {
                    return false;
                }
                return nResolutionMode == 1;
            }
            set
            {
                if (value)
                {
                    nResolutionMode = 1;
                }
            }
        }
        public bool bIsCustomResolution
        {
            get
            {
                if (!CRecMain.Singleton.SupportPIP)
                {
                    return false;
                }
                return nResolutionMode == 2;
            }
            set
            {
                if (value)
                {
                    nResolutionMode = 2;
                }
            }
        }

        private int m_nResolutionW = 1920;
        public int nResolutionW
        {
            get
            {
                return m_nResolutionW;
            }
            set
            {
                // The 180 minimum is applied before the unchanged-value test, while the 3840
                // maximum is applied after assignment. So an input of 5000 is stored as 3840.
                if (value < nMinResolutionSize)
                    value = nMinResolutionSize;
                if (m_nResolutionW == value)
                {
                    return;
                }
                m_nResolutionW = value;

                if (m_nResolutionW > 3840)
                    m_nResolutionW = 3840;

                // In custom mode (2), a fresh combo item replaces the resolution selection.
                // Content keeps the W×H order, and Tag puts the larger side first: W=1080, H=1920
                // gives Content "1080x1920" and Tag "1920x1080".
                if (nResolutionMode == 2)
                {
                    ComboBoxItemData newCbbx = new ComboBoxItemData();


                    newCbbx.Content = "" + nResolutionW + "x" + nResolutionH;

                    newCbbx.Tag = ((nResolutionW >= nResolutionH) ? nResolutionW : nResolutionH) + "x" + ((nResolutionW <= nResolutionH) ? nResolutionW : nResolutionH);
                    cbbxResolution = newCbbx;

                }


                this.OnPropertyChanged("nResolutionW");
                this.OnPropertyChanged("strResolutionW");
            }
        }

        public string strResolutionW
        {
            get
            {
                try
                {

                    return "" + (nResolutionW);
                }
                catch (Exception ex)
                {

                }
                return Convert.ToString(nResolutionW);
            }
            set
            {
                try
                {
                    // Convert.ToInt32 throws on text such as "" or "12.5"; the exception is caught
                    // and the width is left unchanged. The 180..3840 clamp repeats the range that
                    // the nResolutionW setter enforces.
                    int iResolutionW = Convert.ToInt32(value);
                    if (iResolutionW < nMinResolutionSize)
                        iResolutionW = nMinResolutionSize;
                    if (iResolutionW > 3840)
                        iResolutionW = 3840;
                    this.nResolutionW = iResolutionW;
                }
                catch (Exception ex)
                {

                }
            }
        }
        private int m_nResolutionH = 1080;
        public int nResolutionH
        {
            get
            {
                return m_nResolutionH;
            }
            set
            {
                // The 180 minimum is applied before the unchanged-value test; the 2160 maximum is
                // applied after assignment, so 3000 is stored as 2160.
                if (value < nMinResolutionSize)
                    value = nMinResolutionSize;
                if (m_nResolutionH == value)
                {
                    return;
                }
                m_nResolutionH = value;
                if (nResolutionH > 2160)
                    m_nResolutionH = 2160;
                // Builds the custom resolution item the same way as the width setter, so either
                // edit keeps Tag ordered as larger-side x smaller-side.
                if (nResolutionMode == 2)
                {
                    ComboBoxItemData newCbbx = new ComboBoxItemData();


                    newCbbx.Content = "" + nResolutionW + "x" + nResolutionH;

                    newCbbx.Tag = ((nResolutionW >= nResolutionH) ? nResolutionW : nResolutionH) + "x" + ((nResolutionW <= nResolutionH) ? nResolutionW : nResolutionH);
                    cbbxResolution = newCbbx;

                }


                this.OnPropertyChanged("nResolutionH");
                this.OnPropertyChanged("strResolutionH");
            }
        }

        public string strResolutionH
        {
            get
            {
                try
                {

                    return "" + (nResolutionH);
                }
                catch (Exception ex)
                {

                }
                return Convert.ToString(nResolutionH);
            }
            set
            {
                try
                {
                    // Non-integer text is caught and leaves the height unchanged. The 180..2160
                    // clamp repeats the range that the nResolutionH setter enforces.
                    int iResolutionH = Convert.ToInt32(value);
                    if (iResolutionH < nMinResolutionSize)
                        iResolutionH = nMinResolutionSize;
                    if (iResolutionH > 2160)
                        iResolutionH = 2160;
                    this.nResolutionH = iResolutionH;
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// ?臬?繞??
        /// </summary>
        public bool bIsH264QualityVeryHight
        {
            get
            {
                try
                {

                    // True when the selected text equals either of the two localized quality
                    // labels, ignoring case. A null selection, null content or blank content gives
                    // false, and any exception also yields false.
                    if (cbbxH264Quality != null && cbbxH264Quality.Content != null && !string.IsNullOrWhiteSpace(cbbxH264Quality.Content.ToString())
                        && (cbbxH264Quality.Content.ToString().Equals(Application.Current.TryFindResource("LAB_ENCODER_OPTIMAL_QUALITY") as string, StringComparison.InvariantCultureIgnoreCase)
                        || cbbxH264Quality.Content.ToString().Equals(Application.Current.TryFindResource("LAB_ENCODER_GOOD_QUALITY") as string, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 閮勗?憿餅璅?
        /// </summary>
        public List<sResolutionFps> m_ProfileResolutionFpsSupportList = new List<sResolutionFps>();

        ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcComboBoxResolution = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        /// <summary>
        /// 閮勗?憿餅璅?
        /// </summary>
        public ObservableCollection<VMPARAMETER.ComboBoxItemData> obcComboBoxResolution
        {
            get { return m_obcComboBoxResolution; }
            set
            {
                m_obcComboBoxResolution = value;
                this.OnPropertyChanged("obcComboBoxResolution");
            }
        }

        #endregion
    }
}
