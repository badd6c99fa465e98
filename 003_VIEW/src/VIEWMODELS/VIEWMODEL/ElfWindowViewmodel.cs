/*
 * Drives a setup wizard that walks the user through either a recording or a streaming setup:
 * picking capture devices, then a recommended or custom resolution, frame rate and codec, and
 * finally showing a summary profile. The page flags are kept mutually exclusive by their setters.
 * Several setters cascade: choosing a codec rebuilds the resolution list, choosing a resolution
 * rebuilds the frame-rate list, and choosing the first stream device rebuilds the second-device
 * list. Device and capability data come from the control layer singleton, the device manager and
 * the registry. The summary properties read OptimalProfile, which only UpdateStreamSettingInfo or
 * UpdateRecordSettingInfo replace.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using InfoTracker;
using Microsoft.Win32;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// All selection state lives in this one instance and is shared by the record and stream paths.
    /// The Update methods take no parameters and instead read whatever cbbxAVerDevice,
    /// cbbxResolution and the optimal values currently hold.
    /// </summary>
    public class ElfWindowViewmodel : ViewModel
    {
        /// <summary>
        /// Starts on the recording path. This flag picks which frame-rate builder runs when a
        /// resolution is selected, and which device name UpdateFpsCombobox and
        /// UpdateRecordFpsCombobox query.
        /// </summary>
        private bool m_bIsRecordCheck = true;

        private bool m_bIsEndButtonEnable = true;

        /// <summary>
        /// Starts unchecked, so at first only the record option gets the highlighted border brush.
        /// </summary>
        private bool m_bIsStreamCheck = false;

        /// <summary>
        /// Scene-mode flags. Setting one to true stores its number (1, 2 or 3) in the ratio
        /// selection but does not clear the other two, so more than one can be true at once.
        /// bIsStreamThirdPageNextEnable then tests mode 01 first, then 02, then 03.
        /// </summary>
        private bool m_bIsStreamSenceMode01Check = false;
        private bool m_bIsStreamSenceMode02Check = false;
        private bool m_bIsStreamSenceMode03Check = false;
        /// <summary>
        /// Defaults to 1, matching scene mode 01, even though no mode flag starts checked.
        /// </summary>
        private int m_nStreamRatioSelection = 1;

        /// <summary>
        /// Both this and the image flag start true. The third-page check tests the second-device
        /// branch first, so while both are true the image path is never required.
        /// </summary>
        private bool m_bIsStreamSecondDeviceCheck = true;

        private bool m_bIsStreamImageCheck = true;


        /// <summary>
        /// The two Optimal flags decide whether the summary builders take the recommended
        /// resolution and fps or the current combo box selections. The Custom flags are only stored
        /// and announced here, and setting one kind does not clear the other.
        /// </summary>
        private bool m_bIsRecordSettingOptimal = true;
        private bool m_bIsRecordingSettingCustom = false;
        private bool m_bIsStreamSettingOptimal = true;

        private bool m_bIsStreamingSettingCustom = false;

        /// <summary>
        /// Page visibility flags. Only the first page starts visible, and the setters below keep at
        /// most one of them true.
        /// </summary>
        private bool m_bShowFirstSelectPageSetting = true;
        private bool m_bShowRecordPageSetting = false;
        private bool m_bShowStreamPageSetting = false;
        private bool m_bShowRecordResultPageSetting = false;
        private bool m_bShowStreamResultPageSetting = false;

        /// <summary>
        /// Shown only on the last tab of either path, as set by the two tab-index setters.
        /// </summary>
        private bool m_bIsCompleteBtnShow = false;

        /// <summary>
        /// Opaque near-black border used for an unchecked option; both border-brush getters hand
        /// out this same instance.
        /// </summary>
        private SolidColorBrush m_bIsDisableBorderBrush = new SolidColorBrush(new Color()
        {
            A = 255,
            R = 32,
            G = 32,
            B = 32
        });

        /// <summary>
        /// Opaque orange border used for the checked option.
        /// </summary>
        private SolidColorBrush m_bIsEnableBorderBrush = new SolidColorBrush(new Color()
        {
            A = 255,
            R = 255,
            G = 160,
            B = 0
        });


        /// <summary>
        /// Recording profile filled from the control layer's high-quality recommendation in
        /// UpdateRecordSelectionCombobox, which then adjusts it for encoder and scaler limits.
        /// UpdateRecordSettingInfo later starts from it to build the summary.
        /// </summary>
        public Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE OptimalRecordProfile = new Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE(false);


        /// <summary>
        /// Stream service choices. Each item's Tag must convert to an int that is a STREAM_SERVICE
        /// value, because the selection setter casts it.
        /// </summary>
        ObservableCollection<ComboBoxItemData> m_obcStreamService = new ObservableCollection<ComboBoxItemData>();


        ComboBoxItemData m_cbbxStreamService = null;


        /// <summary>
        /// Resolution choices. Both record and stream items use a "WxH" string as Content and Tag,
        /// and the frame-rate builders match that Content against the supported list.
        /// </summary>
        ObservableCollection<ComboBoxItemData> m_obcResolution = new ObservableCollection<ComboBoxItemData>();

        ComboBoxItemData m_cbbxResolution = null;

        //回傳錄影或串流建議解析度
        public string strOptimalResolution = "1280x720";

        //回傳錄影或串流建議fps
        public int nOptimalFps = 30;

        /// <summary>
        /// Frame-rate choices. Content is the FRAME_RATE description text and Tag is the integer
        /// rate, which the fallback selection and the summary builders read back with a cast or
        /// Convert.ToInt32.
        /// </summary>
        ObservableCollection<ComboBoxItemData> m_obcFps = new ObservableCollection<ComboBoxItemData>();

        ComboBoxItemData m_cbbxFps = null;

        /// <summary>
        /// Codec choices. Tag holds the integer codec value from the support dictionary, and the
        /// item with Tag 0 is preferred whenever the list is rebuilt.
        /// </summary>
        ObservableCollection<ComboBoxItemData> m_obcCodec = new ObservableCollection<ComboBoxItemData>();

        ComboBoxItemData m_cbbxCodec = null;


        public bool bIsRecordCheck
        {
            get
            {
                return m_bIsRecordCheck;
            }
            set
            {
                m_bIsRecordCheck = value;
                OnPropertyChanged("bIsRecordCheck");
                // The border brush is computed from this flag with no field of its own. It has to
                // be re-announced here, or the border would keep its old color.
                OnPropertyChanged("bIsRecordCheckBorderBrush");
            }
        }

        public bool bIsEndButtonEnable
        {
            get
            {
                return m_bIsEndButtonEnable;
            }
            set
            {
                m_bIsEndButtonEnable = value;
                OnPropertyChanged("bIsEndButtonEnable");
            }
        }


        public bool bIsStreamCheck
        {
            get
            {
                return m_bIsStreamCheck;
            }
            set
            {
                m_bIsStreamCheck = value;
                OnPropertyChanged("bIsStreamCheck");
                OnPropertyChanged("bIsStreamCheckBorderBrush");
            }
        }

        /// <summary>
        /// Computed with no backing field. Each scene-mode setter announces it, so any new code
        /// that changes a mode flag must go through the properties.
        /// </summary>
        public bool bShowStreamModeDetialSelection
        {
            get
            {
                return (bIsStreamSenceMode01Check || bIsStreamSenceMode02Check || bIsStreamSenceMode03Check);
            }
        }
        public bool bIsStreamSenceMode01Check
        {
            get
            {
                return m_bIsStreamSenceMode01Check;
            }
            set
            {
                m_bIsStreamSenceMode01Check = value;

                // Only turning the mode on moves the ratio; turning it off leaves the last value.
                // For example, mode 02 switched on and then off keeps the ratio at 2.
                if (value)
                {
                    nStreamRatioSelection = 1;
                }

                OnPropertyChanged("bIsStreamSenceMode01Check");
                // Which mode is on changes which device and image checks the third-page Next
                // button needs.
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
                OnPropertyChanged("bShowStreamModeDetialSelection");
            }
        }

        public bool bIsStreamSenceMode02Check
        {
            get
            {
                return m_bIsStreamSenceMode02Check;
            }
            set
            {
                m_bIsStreamSenceMode02Check = value;

                if (value)
                {
                    nStreamRatioSelection = 2;
                }

                OnPropertyChanged("bIsStreamSenceMode02Check");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
                OnPropertyChanged("bShowStreamModeDetialSelection");
            }
        }

        public bool bIsStreamSenceMode03Check
        {
            get
            {
                return m_bIsStreamSenceMode03Check;
            }
            set
            {
                m_bIsStreamSenceMode03Check = value;

                if (value)
                {
                    nStreamRatioSelection = 3;
                }

                OnPropertyChanged("bIsStreamSenceMode03Check");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
                OnPropertyChanged("bShowStreamModeDetialSelection");
            }
        }

        /// <summary>
        /// Plain store with no range check; the mode setters only ever write 1, 2 or 3.
        /// </summary>
        public int nStreamRatioSelection
        {
            get
            {
                return m_nStreamRatioSelection;
            }
            set
            {
                m_nStreamRatioSelection = value;

                OnPropertyChanged("nStreamRatioSelection");
            }
        }

        public bool bIsStreamSecondDeviceCheck
        {
            get
            {
                return m_bIsStreamSecondDeviceCheck;
            }
            set
            {
                m_bIsStreamSecondDeviceCheck = value;
                // Toggling the second device changes whether the third page needs a second device
                // selection.
                OnPropertyChanged("bIsStreamSecondDeviceCheck");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }

        public bool bIsStreamImageCheck
        {
            get
            {
                return m_bIsStreamImageCheck;
            }
            set
            {
                m_bIsStreamImageCheck = value;
                // Only matters when the second-device flag is off, given the order of the checks
                // in bIsStreamThirdPageNextEnable.
                OnPropertyChanged("bIsStreamImageCheck");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }

        public bool bIsRecordSettingOptimal
        {
            get
            {
                return m_bIsRecordSettingOptimal;
            }
            // Setting this does not clear bIsRecordingSettingCustom; UpdateRecordSettingInfo reads
            // only this flag.
            set
            {
                m_bIsRecordSettingOptimal = value;
                OnPropertyChanged("bIsRecordSettingOptimal");
            }
        }

        public bool bIsRecordingSettingCustom
        {
            get
            {
                return m_bIsRecordingSettingCustom;
            }
            set
            {
                m_bIsRecordingSettingCustom = value;
                OnPropertyChanged("bIsRecordingSettingCustom");
            }
        }


        public bool bIsStreamSettingOptimal
        {
            get
            {
                return m_bIsStreamSettingOptimal;
            }
            // UpdateStreamSettingInfo reads only this flag to choose between the optimal values
            // and the combo selections.
            set
            {
                m_bIsStreamSettingOptimal = value;
                OnPropertyChanged("bIsStreamSettingOptimal");
            }
        }

        public bool bIsStreamingSettingCustom
        {
            get
            {
                return m_bIsStreamingSettingCustom;
            }
            set
            {
                m_bIsStreamingSettingCustom = value;
                OnPropertyChanged("bIsStreamingSettingCustom");
            }
        }

        public bool bShowFirstSelectPageSetting
        {
            get
            {
                return m_bShowFirstSelectPageSetting;
            }
            set
            {
                m_bShowFirstSelectPageSetting = value;
                // Showing a page hides the other four through their setters. Those calls pass
                // false, which skips this block, so the cascade ends after one level. Setting a
                // flag to false hides nothing else, so all pages end up hidden if a page flag is
                // cleared before the next one is set.
                if (value)
                {
                    bShowRecordPageSetting = false;
                    bShowStreamPageSetting = false;
                    bShowRecordResultPageSetting = false;
                    bShowStreamResultPageSetting = false;
                }

                OnPropertyChanged("bShowFirstSelectPageSetting");
            }
        }

        public bool bShowRecordPageSetting
        {
            get
            {
                return m_bShowRecordPageSetting;
            }
            set
            {
                // Same exclusion rule as the first page: true clears the other four, and false
                // touches nothing else.
                m_bShowRecordPageSetting = value;
                if (value)
                {
                    bShowFirstSelectPageSetting = false;
                    bShowStreamPageSetting = false;
                    bShowRecordResultPageSetting = false;
                    bShowStreamResultPageSetting = false;
                }

                OnPropertyChanged("bShowRecordPageSetting");
            }
        }

        public bool bShowStreamPageSetting
        {
            get
            {
                return m_bShowStreamPageSetting;
            }
            set
            {
                m_bShowStreamPageSetting = value;
                if (value)
                {
                    bShowRecordPageSetting = false;
                    bShowFirstSelectPageSetting = false;
                    bShowRecordResultPageSetting = false;
                    bShowStreamResultPageSetting = false;
                }

                OnPropertyChanged("bShowStreamPageSetting");
            }
        }

        public bool bShowRecordResultPageSetting
        {
            get
            {
                return this.m_bShowRecordResultPageSetting;
            }
            set
            {
                // The result pages also gate the strOptimalRecommand notification in the Update
                // methods. The recommendation text therefore only refreshes while the matching
                // result page is visible.
                m_bShowRecordResultPageSetting = value;
                if (value)
                {
                    bShowRecordPageSetting = false;
                    bShowFirstSelectPageSetting = false;
                    bShowStreamPageSetting = false;
                    bShowStreamResultPageSetting = false;
                }
                OnPropertyChanged("bShowRecordResultPageSetting");
            }
        }

        public bool bShowStreamResultPageSetting
        {
            get
            {
                return this.m_bShowStreamResultPageSetting;
            }
            set
            {
                // The stream result page gates the same notification in
                // UpdateStreamSelectionCombobox and UpdateFpsCombobox.
                m_bShowStreamResultPageSetting = value;
                if (value)
                {
                    bShowRecordPageSetting = false;
                    bShowFirstSelectPageSetting = false;
                    bShowStreamPageSetting = false;
                    bShowRecordResultPageSetting = false;
                }
                OnPropertyChanged("bShowStreamResultPageSetting");
            }
        }

        /// <summary>
        /// Read-only and derived; it changes only when bIsStreamCheck's setter announces it.
        /// </summary>
        public SolidColorBrush bIsStreamCheckBorderBrush
        {
            get
            {
                return (bIsStreamCheck) ? m_bIsEnableBorderBrush : m_bIsDisableBorderBrush;
            }
        }

        public SolidColorBrush bIsRecordCheckBorderBrush
        {
            get
            {
                return (bIsRecordCheck) ? m_bIsEnableBorderBrush : m_bIsDisableBorderBrush;
            }
        }

        public string RecordTag01
        {
            get
            {
                try
                {
                    // TryFindResource gives null for a missing key, and concatenating null yields
                    // just "1.  ". The catch fallback only covers an exception raised during the
                    // lookup itself.
                    return "1.  " + (App.Current).TryFindResource("LAB_CAPTURE_DEVICE_SELECTION");
                }
                catch (Exception)
                {

                }

                return "1. ";
            }
        }

        public string RecordTag02
        {
            get
            {
                try
                {
                    return "2.  " + (App.Current).TryFindResource("LAB_TIP_RECORD_SETTING");
                }
                catch (Exception)
                {

                }

                return "2. ";
            }
        }


        public string StreamTag01
        {
            get
            {
                try
                {
                    // Fixed text rather than a resource lookup like the numbered record tags, so
                    // it stays the same whatever resource dictionary is loaded.
                    return "1.  設定串流平台";
                }
                catch (Exception)
                {

                }

                return "1. ";
            }
        }

        public string StreamTag02
        {
            get
            {
                try
                {
                    return "2.  " + (App.Current).TryFindResource("LAB_TIP_STREAM_SETTING");
                }
                catch (Exception)
                {

                }

                return "2. ";
            }
        }

        public string StreamTag03
        {
            get
            {
                try
                {
                    // Also fixed text, not a resource lookup.
                    return "3.  場景配置";
                }
                catch (Exception)
                {

                }

                return "3. ";
            }
        }

        public bool bStreamSelectNextAllowToClick
        {
            get
            {
                // Only YOUTUBE gates Next on credentials: both account and password must hold
                // non-whitespace text. Any other service returns true at once, so FACEBOOK with
                // empty fields is allowed, while YOUTUBE with an account but a blank password is
                // not. The eService, strAccount and strPassword setters announce this property.
                return (eService != Controllayer.STREAM_SERVICE.YOUTUBE || (eService == Controllayer.STREAM_SERVICE.YOUTUBE && !string.IsNullOrWhiteSpace(strPassword) && !string.IsNullOrWhiteSpace(strAccount)));
            }
        }

        public bool bIsCompleteBtnShow
        {
            get
            {
                return this.m_bIsCompleteBtnShow;
            }
            set
            {
                this.m_bIsCompleteBtnShow = value;
                OnPropertyChanged("bIsCompleteBtnShow");
            }
        }

        public bool bIsRecordFirstPageNextEnable
        {
            get
            {
                // Both the capture device and the audio device must be selected, each with
                // non-null Content. The cbbxAVerDevice and cbbxAudioDevice setters announce this
                // value.
                return cbbxAudioDevice != null && cbbxAVerDevice != null && cbbxAVerDevice.Content != null && cbbxAudioDevice.Content != null;
            }
        }

        public bool bIsStreamThirdPageNextEnable
        {
            get
            {
                // The device checks apply only on tab index 2; on any other tab Next is always
                // enabled.
                if (SelStreamTabIndexInit != 2)
                {
                    return true;
                }

                bool bIsValidDevice = (cbbxDevice != null && cbbxDevice.Content != null);

                bool bIsValidSecondDevice = (cbbxSecondDevice != null && cbbxSecondDevice.Content != null);

                bool bIsValidImage = (!string.IsNullOrEmpty(strImageFilePath));

                bool bIsValidAudio = (cbbxAudioDevice != null && cbbxAudioDevice.Content != null);

                // Audio is required in every mode, and mode 01 also needs the main device. Modes
                // 02 and 03 share one rule: with the second-device flag on they need a second
                // device; otherwise, with the image flag on, a non-empty image path; otherwise
                // only the main device. With no mode checked the result is false.
                bool bCanSubmitNext = false;

                if (bIsStreamSenceMode01Check)
                {

                    bCanSubmitNext = (bIsValidDevice == false) ? false : bIsValidAudio;
                }
                else if (bIsStreamSenceMode02Check)
                {
                    if (bIsStreamSecondDeviceCheck)
                    {
                        bCanSubmitNext = (bIsValidDevice == false || bIsValidSecondDevice == false) ? false : bIsValidAudio;
                    }
                    else if (bIsStreamImageCheck)
                    {
                        // Example: mode 02, second-device off, image on, with main device and
                        // audio chosen but strImageFilePath empty, gives false.
                        bCanSubmitNext = (bIsValidDevice == false || bIsValidImage == false) ? false : bIsValidAudio;
                    }
                    else
                    {
                        bCanSubmitNext = (bIsValidDevice == false) ? false : bIsValidAudio;
                    }
                }
                else if (bIsStreamSenceMode03Check)
                {
                    if (bIsStreamSecondDeviceCheck)
                    {
                        bCanSubmitNext = (bIsValidDevice == false || bIsValidSecondDevice == false) ? false : bIsValidAudio;
                    }
                    else if (bIsStreamImageCheck)
                    {
                        bCanSubmitNext = (bIsValidDevice == false || bIsValidImage == false) ? false : bIsValidAudio;
                    }
                    else
                    {
                        bCanSubmitNext = (bIsValidDevice == false) ? false : bIsValidAudio;
                    }

                }
                else
                {
                    bCanSubmitNext = false;
                }

                return bCanSubmitNext;
            }
        }

        /// <summary>
        /// ：！：根據Scaler條件
        /// ：如果目前Resolution是3840x2160，而Scaler只有1920x1080：resolution只能選1920x1080，fps只能30/29.97/25
        /// ：如果目前Resolution是3840x2160，而Scaler支持3840x2160&1920x1080：則只能選3840x2160的Resolution，且fps只能30/29.97/25
        /// ：如果目前Resolution不是3840x2160，且Scaler也支持該Resolution：則只能顯示該Resolution，fps只能顯示該resolution所支持的fps
        /// ：如果目前Resolution不是3840x2160，但Scaler不支持該Resolution：清空該resolution
        /// </summary>
        /// <param name="result"></param>
        /// <param name="strCurrentResolution">For 如果以上條件都沒有達到，直接選最大resolution</param>
        /// <returns></returns>
        private void UpdateResolutionAccordingScalerLimitation(ref List<Controllayer.sResolutionFps> result, string strCurrentResolution = "")
        {
            try
            {
                // Needs a selected capture device whose Tag holds the display name. If it is
                // missing, the exception is swallowed and result is left as it was.
                string strDeviceDisplayName = this.cbbxAVerDevice.Tag.ToString();

                string strScaler = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strDeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SCALER_INFO);

                // Without scaler info or a list there is nothing to limit, so the caller's list is
                // used unchanged.
                if (string.IsNullOrWhiteSpace(strScaler) || result == null)
                {
                    return;
                }

                // Only the "gc553" scaler value, compared in lower case, filters the list; any
                // other scaler value leaves it untouched.
                switch (strScaler.ToLower())
                {
                    case "gc553":
                        //May.2020 for 5Pro
                        //Scaler只能支持1080p@30
                        List<Controllayer.sResolutionFps> helpResult = new List<Controllayer.sResolutionFps>();
                        // Only the part before '@' is compared. For a current value of
                        // "3840x2160@30p", the 1920x1080 entry is added first, and the 3840x2160
                        // entry itself is also added below with all its rates.
                        if (strCurrentResolution.Split('@')[0].Equals("3840x2160"))
                        {
                            int nFirstPos4 = result.FindIndex(x => x != null && x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase));
                            if (nFirstPos4 >= 0)
                            {
                                helpResult.Add(result[nFirstPos4]);
                            }
                        }
                        // This match is case-sensitive, unlike the 1920x1080 lookup above. An
                        // empty or unmatched current resolution finds nothing here, so unless it
                        // is 3840x2160 the list ends up empty.
                        int nFirstPos5 = result.FindIndex(x => x != null && x.strResolution.Equals(strCurrentResolution.Split('@')[0]));
                        if (nFirstPos5 >= 0)
                        {
                            if (result[nFirstPos5] != null && !result[nFirstPos5].strResolution.Equals("3840x2160", StringComparison.InvariantCultureIgnoreCase) && !result[nFirstPos5].strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase) && strCurrentResolution.Contains("@"))
                            {
                                string strFps = strCurrentResolution.Split('@')[1].Replace("p", "").Replace("i", "").Replace(" ", "");

                                int nCurrentFPS = Convert.ToInt32(strFps.Split('.')[0]);

                                result[nFirstPos5].nFpsList.RemoveAll(x => x != nCurrentFPS);
                            }
                            // An entry whose rate list is null or ends up empty is left out, for
                            // example when the current rate is not one the entry supports.
                            if (result[nFirstPos5].nFpsList != null && result[nFirstPos5].nFpsList.Count > 0)
                            {
                                helpResult.Add(result[nFirstPos5]);
                            }
                        }
                        // The filtered list replaces the caller's list through the ref parameter.
                        // In the "gc553" case it holds at most two entries.
                        result = helpResult;
                        break;
                    default:

                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        public void UpdateRecordSelectionCombobox()
        {
            try
            {

                // A missing selection throws here; the catch swallows it and the finally block
                // still runs.
                string strDisplayName = this.cbbxAVerDevice.Tag.ToString();
                Controllayer.QUALITY_PARAM param = new Controllayer.QUALITY_PARAM();
                {
                    param.strDisplayName = strDisplayName;
                    param.bIsScreenCapture = false;
                }

                object objParam = param;
                // The control layer writes its answer back into the same ref object, so the result
                // is read from objParam, not from the local param.
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.Service_GET_RECOMMAND_QUALITY, ref objParam);


                param = objParam as Controllayer.QUALITY_PARAM;


                // The high-quality recommendation becomes the working record profile, which the
                // rest of this method adjusts.
                this.OptimalRecordProfile = param.objHighQuality;

                //for amd
                DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDisplayName);


                // When the device manager does not know the selected device, the PIP device's info
                // is used instead for the encoder and limit checks.
                if (devInfo == null || string.IsNullOrWhiteSpace(devInfo.DeviceDisplayName))
                {
                    devInfo = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                }

                Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE eEncoderType = this.OptimalRecordProfile.eEncoder;

                // CheckAvailableEncoder may replace the encoder through the ref argument. The
                // result is written back so every later query uses that encoder.
                devInfo.CheckAvailableEncoder(ref eEncoderType);

                this.OptimalRecordProfile.eEncoder = eEncoderType;


                // Seeds the recommended values from the profile before the codec list is built.
                // This has to happen first, because selecting a codec below immediately rebuilds
                // the resolution and frame-rate lists from these values.
                this.strOptimalResolution = this.OptimalRecordProfile.strResolution;
                this.nOptimalFps = this.OptimalRecordProfile.nFPS;


                Controllayer.SUPPORT_PARAM sParam = new Controllayer.SUPPORT_PARAM();
                sParam.strDisplayName = strDisplayName;
                // Full-range frame rates are requested for this support query, as in
                // UpdateRecordResolutionCombobox.
                sParam.bIsFullRangeFrameRate = true;

                object objSParam = sParam;
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.SERVICE_GET_DEVICE_SUPPORT_PARAM, ref objSParam);

                sParam = objSParam as Controllayer.SUPPORT_PARAM;

                bool bIsMpeg2Supported = false;

                this.obcCodec.Clear();

                // The encoder value, possibly replaced above, selects which codec support is
                // reported into sParam.dicCodecSupport.
                int nEncoder = Convert.ToInt32(OptimalRecordProfile.eEncoder);

                //for amd
                Controllayer.CControllayer.Singleton.GetHwEncodeCodecSupport(nEncoder, ref sParam);

                foreach (KeyValuePair<string, int> keyValue in sParam.dicCodecSupport)
                {
                    ComboBoxItemData cbitemCodec = new ComboBoxItemData();

                    cbitemCodec.Content = keyValue.Key;

                    cbitemCodec.Tag = keyValue.Value;

                    this.obcCodec.Add(cbitemCodec);


                    // Assigning cbbxCodec inside the loop fires its setter at once. That runs
                    // UpdateRecordResolutionCombobox and, through cbbxResolution,
                    // UpdateRecordFpsCombobox, which may rewrite nOptimalFps before the scaler
                    // step below runs.
                    if (keyValue.Value == 0)
                    {
                        this.cbbxCodec = cbitemCodec;
                        bIsMpeg2Supported = true;
                    }
                }

                // With no codec of value 0, the first reported codec is chosen. If none were
                // reported, cbbxCodec becomes null, the Tag read below throws, and the rest of the
                // method is skipped.
                if (bIsMpeg2Supported == false)
                {
                    this.cbbxCodec = this.obcCodec.FirstOrDefault();
                }


                int nCodec = Convert.ToInt32(this.cbbxCodec.Tag);

                int unWidth = 0;
                int unHeight = 0;

                // Asks the hardware encoder for its largest size with this encoder and codec. If
                // the call leaves unWidth and unHeight at 0, the size check below rejects every
                // stored resolution.
                Controllayer.CControllayer.Singleton.GetHwEncodeSupportMaxResolution(strDisplayName, (int)eEncoderType, nCodec, ref unWidth, ref unHeight);


                DeviceInfoViewModel devInfoVM = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDisplayName);

                // Only devices with a scaler take their stored registry resolution and frame rate
                // and get the encoder-specific limits; for other devices the recommendation stays
                // as set above. Unlike devInfo, this lookup has no PIP fallback.
                if (devInfoVM.bHasScaler)
                {
                    object storageDeviceFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);

                    object objDevInfoResolution = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);

                    if (storageDeviceFPS != null && objDevInfoResolution != null)
                    {
                        strOptimalResolution = objDevInfoResolution.ToString();

                        string[] arrResoRet = strOptimalResolution.Split('x');
                        int nWidth = 0;
                        int nHeight = 0;

                        // The stored resolution must have the form "WxH"; any other shape leaves
                        // both sizes at 0 and fails the check below.
                        if (arrResoRet.Count() == 2)
                        {
                            nWidth = Convert.ToInt32(arrResoRet[0]);
                            nHeight = Convert.ToInt32(arrResoRet[1]);
                        }

                        // The stored rate and a custom bitrate are taken only when the stored size
                        // is non-zero and fits the encoder maximum. For example, 1920x1080 against
                        // a 3840x2160 maximum passes, but 3840x2160 against a 1920x1080 maximum
                        // does not. A custom bitrate of 0 or less keeps the recommended bitrate.
                        if (nWidth <= unWidth && nHeight <= unHeight && nWidth != 0 && nHeight != 0)
                        {
                            this.nOptimalFps = Convert.ToInt32(storageDeviceFPS);
                            int nCustomizeBitrate = devInfoVM.GetCustomVideoBitrate(this.strOptimalResolution, this.nOptimalFps);
                            if (nCustomizeBitrate > 0)
                            {
                                this.OptimalRecordProfile.nVideoBitrate = nCustomizeBitrate;
                            }
                        }
                    }

                    // For GARVIDEX_ENCODE_AMD, LimitForAmd may change resolution and rate
                    // together; for H264 only the rate is checked against the profile's bit depth.
                    // Both work on the fields through ref.
                    if (eEncoderType == Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_AMD)
                    {
                        devInfo.LimitForAmd(ref this.strOptimalResolution, ref this.nOptimalFps);
                    }
                    else if (eEncoderType == Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_H264)
                    {
                        devInfo.CheckAcceptableFps(eEncoderType, (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH)this.OptimalRecordProfile.nBitDepth, this.strOptimalResolution, ref this.nOptimalFps);
                    }

                    // Writes the final values back so the profile and the recommended values
                    // agree.
                    this.OptimalRecordProfile.strResolution = strOptimalResolution;
                    this.OptimalRecordProfile.nFPS = nOptimalFps;
                }

            }
            catch (Exception)
            {

            }
            finally
            {
                // The recommendation text is re-announced only while the record result page is
                // shown.
                if (bShowRecordResultPageSetting)
                {
                    OnPropertyChanged("strOptimalRecommand");
                }
            }
        }

        public void UpdateRecordResolutionCombobox()
        {
            try
            {
                // Called from the cbbxCodec setter, so it needs both a selected capture device and
                // a selected codec. If either is missing, the method throws before the list is
                // cleared and the catch swallows it.
                string strDisplayName = this.cbbxAVerDevice.Tag.ToString();

                int nCodec = Convert.ToInt32(this.cbbxCodec.Tag);

                Controllayer.SUPPORT_PARAM sParam = new Controllayer.SUPPORT_PARAM();
                sParam.strDisplayName = strDisplayName;
                sParam.bIsFullRangeFrameRate = true;

                object objSParam = sParam;
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.SERVICE_GET_DEVICE_SUPPORT_PARAM, ref objSParam);

                sParam = objSParam as Controllayer.SUPPORT_PARAM;

                //選完hevc會有大於支援的解析度
                int unWidth = 0;
                int unHeight = 0;
                int nEncoder = Convert.ToInt32(OptimalRecordProfile.eEncoder);

                // A failed query or a zero size means the loop below applies no size limit.
                bool ret = Controllayer.CControllayer.Singleton.GetHwEncodeSupportMaxResolution(strDisplayName, nEncoder, nCodec, ref unWidth, ref unHeight);


                bool bIsCheckedHighestResolution = false;

                this.obcResolution.Clear();


                List<Controllayer.sResolutionFps> sResFps = sParam.ProfileResolutionFpsSupportList;

                // The scaler rule can replace sResFps with a shorter list built around the
                // profile's current resolution. For example, when that resolution is 3840x2160,
                // only the 1920x1080 and 3840x2160 entries remain.
                this.UpdateResolutionAccordingScalerLimitation(ref sResFps, this.OptimalRecordProfile.strResolution);

             
                foreach (Controllayer.sResolutionFps Fps in sResFps)
                {
                    // Keeps an entry when no usable maximum is known or when both dimensions fit
                    // it. With a 1920x1080 maximum, 1280x720 stays and 2560x1440 is dropped.
                    if (!ret || unHeight == 0 || unWidth == 0 || (ret && Fps.unWidth <= unWidth && Fps.unHeight <= unHeight))
                    {
                        ComboBoxItemData cbxItem = new ComboBoxItemData();

                        cbxItem.Content = Fps.unWidth + "x" + Fps.unHeight;

                        cbxItem.Tag = Fps.unWidth + "x" + Fps.unHeight;

                        this.obcResolution.Add(cbxItem);

                        // 1920x1080 is preferred whatever strOptimalResolution says, and selecting
                        // it inside the loop rebuilds the frame-rate list right away.
                        if (cbxItem.Content.ToString().Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase))
                        {
                            this.cbbxResolution = cbxItem;
                            bIsCheckedHighestResolution = true;
                        }
                    }
                }

                // Without a 1920x1080 entry the last listed size is chosen, so [1280x720,
                // 2560x1440] selects 2560x1440. An empty list sets the selection to null, and the
                // frame-rate list is not rebuilt.
                if (bIsCheckedHighestResolution == false)
                {
                    this.cbbxResolution = obcResolution.FirstOrDefault(x => x != null && x.Content != null && !string.IsNullOrWhiteSpace(x.Content.ToString()) && x.Content.ToString().Equals("1920x1080"));

                    if (cbbxResolution == null)
                    {
                        this.cbbxResolution = obcResolution.LastOrDefault();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public void UpdateStreamSelectionCombobox()
        {
            try
            {
                // Streaming always queries the PIP device rather than the selected capture device.
                string strDisplayName = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel().DeviceDisplayName;



                Controllayer.STREAM_SUPPORT_PARAM sParam = new Controllayer.STREAM_SUPPORT_PARAM();
                sParam.strDisplayName = strDisplayName;
                sParam.eServiceName = this.eService;
                sParam.eReqLv = Controllayer.STREAM_QUALITY.NORMAL;

                object objSParam = sParam;
                // First query: the resolutions and rates the device supports for the current
                // service at NORMAL quality.
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.Service_GET_STREAM_DEVICE_SUPPORT_PARAM, ref objSParam);

                Controllayer.STREAM_QUALITY_PARAM qlParam = new Controllayer.STREAM_QUALITY_PARAM();
                qlParam.strDisplayName = strDisplayName;
                qlParam.eReqLv = Controllayer.STREAM_QUALITY.NORMAL;
                qlParam.eServiceName = this.eService;
                qlParam.bIsScreenCapture = false;

                objSParam = qlParam;
                // Second query: the recommended quality for the same service, whose objRetQuality
                // supplies the optimal resolution and rate.
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.Service_GET_RECOMMAND_QUALITY, ref objSParam);

                Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE RetProfile = qlParam.objRetQuality;
                {
                    strOptimalResolution = RetProfile.strResolution;
                    nOptimalFps = RetProfile.nFPS;
                }

                bool bIsCheckedHighestResolution = false;

                this.obcResolution.Clear();
                // The selection is cleared so that a failure below leaves no selection rather than
                // an item from the old list. Assigning null does not rebuild the frame rates.
                this.cbbxResolution = null;

                foreach (Controllayer.sResolutionFps Fps in sParam.ResolutionFpsSupportList)
                {

                    ComboBoxItemData cbxItem = new ComboBoxItemData();

                    cbxItem.Content = Fps.strResolution;

                    cbxItem.Tag = Fps.strResolution;

                    this.obcResolution.Add(cbxItem);

                    // The recommended resolution is matched case-insensitively. Selecting it
                    // immediately runs the frame-rate builder chosen by bIsRecordCheck.
                    if (Fps.strResolution.Equals(this.strOptimalResolution, StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.cbbxResolution = cbxItem;
                        bIsCheckedHighestResolution = true;
                    }
                }

                // If the recommendation is not listed, the first supported resolution is used
                // instead.
                if (bIsCheckedHighestResolution == false && obcResolution.Count > 0)
                {
                    this.cbbxResolution = obcResolution.First();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (bShowStreamResultPageSetting)
                {
                    OnPropertyChanged("strOptimalRecommand");
                }
            }
        }

        public void UpdateFpsCombobox()
        {
            try
            {
                // The record path uses the selected capture device and the stream path the PIP
                // device; UpdateRecordFpsCombobox follows the same rule.
                string strDisplayName = "";
                if (bIsRecordCheck)
                {
                    strDisplayName = this.cbbxAVerDevice.Tag.ToString();
                }
                else
                {
                    strDisplayName = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel().DeviceDisplayName;
                }

                //可支援的fps
                Controllayer.STREAM_SUPPORT_PARAM sParam = new Controllayer.STREAM_SUPPORT_PARAM();
                sParam.strDisplayName = strDisplayName;
                sParam.eServiceName = this.eService;
                sParam.eReqLv = Controllayer.STREAM_QUALITY.NORMAL;


                object objSParam = sParam;
                // Unlike UpdateRecordFpsCombobox, this reads the stream support list for the
                // current service.
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.Service_GET_STREAM_DEVICE_SUPPORT_PARAM, ref objSParam);
                List<Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE> GARVIDEXEncodeTypeList = new List<Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE>();

                foreach (KeyValuePair<string, uint> dicHwEncode in sParam.dicHwEncodeSupport)
                {
                    // Each hardware encoder value is cast to the encoder enum so that the AMD
                    // entry can be recognised.
                    GARVIDEXEncodeTypeList.Add((Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE)Convert.ToInt32(dicHwEncode.Value));
                }

                // True only with exactly two encoders, one of them GARVIDEX_ENCODE_AMD. Together
                // with a resolution of 8M pixels or more, it removes rates above 30 below.
                bool isTwoEncoder = GARVIDEXEncodeTypeList.Count() == 2
                    && GARVIDEXEncodeTypeList.Contains(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_AMD);

                bool isGreaterOrEqual8M = false;
                if (cbbxResolution != null && cbbxResolution.Content != null && cbbxResolution.Content.ToString() is string)
                {
                    var sArrResolution = cbbxResolution.Content.ToString().Split('x');

                    if (sArrResolution != null && sArrResolution.Count() >= 2)
                    {
                        try
                        {
                            int nWidth = int.Parse(sArrResolution[0]);
                            int nHeight = int.Parse(sArrResolution[1]);

                            // Compares width times height against 8294400: 3840x2160 gives exactly
                            // 8294400 and counts, while 2560x1440 gives 3686400 and does not. A
                            // Content that fails to parse leaves the flag false.
                            isGreaterOrEqual8M = (nWidth * nHeight >= 8294400);
                        }
                        catch (Exception) { }
                    }
                }

                bool bIsCheckedHighestFps = false;

                this.obcFps.Clear();
                // Cleared first, so a resolution with no listed rates ends with no items and no
                // selection.
                this.cbbxFps = null;

                List<Controllayer.sResolutionFps> sResFps = sParam.ResolutionFpsSupportList;
                int nBiggestFPsInCurrentResolution = 0;
                if (this.cbbxResolution != null)
                {
                    // The selected resolution's Content is matched case-insensitively against the
                    // supported list; without a match the list stays empty.
                    if (sResFps.Exists(x => x.strResolution.Equals(this.cbbxResolution.Content.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Controllayer.sResolutionFps Fps = sResFps.Find(x => x.strResolution.Equals(this.cbbxResolution.Content.ToString(), StringComparison.InvariantCultureIgnoreCase));

                        if (Fps != null)
                        {
                            List<int> fpsList = Fps.nFpsList;

                            foreach (int nFps in fpsList)
                            {
                                try
                                {
                                    ComboBoxItemData cbxItem = new ComboBoxItemData();
                                    cbxItem.Content = EnumHelper.GetDescription((Controllayer.REGISTRY.CONSTANCES.FRAME_RATE)nFps);
                                    cbxItem.Tag = nFps;

                                    // Rates above 30 are skipped only when both conditions hold,
                                    // for example 60 at 3840x2160 with two encoders including AMD.
                                    // Rates of 30 and below are always kept.
                                    if (nFps > 30)
                                    {
                                        if (isTwoEncoder)
                                        {
                                            if (isGreaterOrEqual8M)
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                    // Tracks the highest rate actually listed, which becomes the
                                    // fallback selection below.
                                    if (nBiggestFPsInCurrentResolution < nFps)
                                    {
                                        nBiggestFPsInCurrentResolution = nFps;
                                    }
                                    this.obcFps.Add(cbxItem);

                                    // A listed rate equal to a positive nOptimalFps is selected; a
                                    // later equal rate would replace it.
                                    if (nFps == nOptimalFps && nOptimalFps > 0)
                                    {
                                        this.cbbxFps = cbxItem;
                                        bIsCheckedHighestFps = true;
                                    }

                                }
                                catch (Exception e)
                                {
                                    // A failure on one rate is logged, only that rate is dropped,
                                    // and the loop continues.
                                    CAVerDebug.Log(e.Message);
                                }
                            }
                           
                        }
                    }
                }

                // Without a match, the highest listed rate is selected and also becomes
                // nOptimalFps. Example: rates 30 and 60, 3840x2160 with two encoders, nOptimalFps
                // 60: 60 is skipped, 30 is selected, and nOptimalFps becomes 30. With no listed
                // rates, the selection is null and nOptimalFps is 0.
                if (bIsCheckedHighestFps == false)
                {
                    this.cbbxFps = obcFps.LastOrDefault(x => nBiggestFPsInCurrentResolution == (int)(x.Tag));
                    this.nOptimalFps = nBiggestFPsInCurrentResolution;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Rebuilding may change nOptimalFps, so the recommendation text is re-announced
                // while the stream result page is visible.
                if (bShowStreamResultPageSetting)
                {
                    OnPropertyChanged("strOptimalRecommand");
                }
            }
        }

        /// <summary>
        /// Record-path twin of UpdateFpsCombobox. It queries the device support parameters instead
        /// of the stream ones and does not itself re-announce strOptimalRecommand.
        /// </summary>
        public void UpdateRecordFpsCombobox()
        {
            try
            {
                string strDisplayName = "";
                if (bIsRecordCheck)
                {
                    strDisplayName = this.cbbxAVerDevice.Tag.ToString();
                }
                else
                {
                    strDisplayName = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel().DeviceDisplayName;
                }

                Controllayer.SUPPORT_PARAM sParam = new Controllayer.SUPPORT_PARAM();
                sParam.strDisplayName = strDisplayName;

                object objSParam = sParam;
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.SERVICE_GET_DEVICE_SUPPORT_PARAM, ref objSParam);

                // The answer is read back from the ref object. If it is of another type, sParam
                // becomes null and the first member access ends the method in the catch.
                sParam = objSParam as Controllayer.SUPPORT_PARAM;


                List<Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE> GARVIDEXEncodeTypeList = new List<Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE>();

                foreach (KeyValuePair<string, uint> dicHwEncode in sParam.dicHwEncodeSupport)
                {
                    GARVIDEXEncodeTypeList.Add((Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE)Convert.ToInt32(dicHwEncode.Value));
                }

                bool isTwoEncoder = GARVIDEXEncodeTypeList.Count() == 2
                    && GARVIDEXEncodeTypeList.Contains(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_AMD);

                bool isGreaterOrEqual8M = false;
                if (cbbxResolution != null && cbbxResolution.Content != null && cbbxResolution.Content.ToString() is string)
                {
                    var sArrResolution = cbbxResolution.Content.ToString().Split('x');

                    if (sArrResolution != null && sArrResolution.Count() >= 2)
                    {
                        try
                        {
                            int nWidth = int.Parse(sArrResolution[0]);
                            int nHeight = int.Parse(sArrResolution[1]);

                            isGreaterOrEqual8M = (nWidth * nHeight >= 8294400);
                        }
                        catch (Exception) { }
                    }
                }

                bool bIsCheckedHighestFps = false;

                this.obcFps.Clear();
                this.cbbxFps = null;


                // Profile-specific rates are preferred; when that list is null or empty, the
                // general support list is used.
                List<Controllayer.sResolutionFps> sResFps = sParam.ProfileResolutionFpsSupportList;
                if (sResFps == null || sResFps.Count <= 0)
                {
                    sResFps = sParam.ResolutionFpsSupportList;
                }

                int nBiggestFPsInCurrentResolution = 0;

                // Unlike UpdateFpsCombobox, a null support list or null rate list is checked
                // before matching.
                if (sResFps != null && cbbxResolution != null
                    && sResFps.Exists(x => x.strResolution.Equals(this.cbbxResolution.Content.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    Controllayer.sResolutionFps Fps = sResFps.Find(x => x.strResolution.Equals(this.cbbxResolution.Content.ToString(), StringComparison.InvariantCultureIgnoreCase));

                    if (Fps != null)
                    {
                        List<int> fpsList = Fps.nFpsList;

                        if (fpsList != null && fpsList.Count > 0)
                        {
                            foreach (int nFps in fpsList)
                            {
                                try
                                {
                                    ComboBoxItemData cbxItem = new ComboBoxItemData();
                                    cbxItem.Content = EnumHelper.GetDescription((Controllayer.REGISTRY.CONSTANCES.FRAME_RATE)nFps);
                                    cbxItem.Tag = nFps;

                                    // Same rule as the stream builder: rates above 30 are dropped
                                    // only for a resolution of 8M pixels or more with exactly two
                                    // encoders including AMD.
                                    if (nFps > 30)
                                    {
                                        if (isTwoEncoder)
                                        {
                                            if (isGreaterOrEqual8M)
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                    if (nBiggestFPsInCurrentResolution < nFps)
                                    {
                                        nBiggestFPsInCurrentResolution = nFps;
                                    }
                                    this.obcFps.Add(cbxItem);

                                    if (nFps == nOptimalFps && nOptimalFps > 0)
                                    {
                                        this.cbbxFps = cbxItem;
                                        bIsCheckedHighestFps = true;
                                    }

                                }
                                catch (Exception e)
                                {
                                    CAVerDebug.Log(e.Message);
                                }
                            }
                        }
                    }
                }


                // Same fallback: the highest listed rate is selected and written to nOptimalFps,
                // or null and 0 when nothing was listed.
                if (bIsCheckedHighestFps == false)
                {
                    this.cbbxFps = obcFps.LastOrDefault(x => nBiggestFPsInCurrentResolution == (int)(x.Tag));
                    this.nOptimalFps = nBiggestFPsInCurrentResolution;
                }
            }
            catch (Exception)
            {

            }
        }

        public ObservableCollection<ComboBoxItemData> obcStreamService
        {
            get
            {
                return this.m_obcStreamService;
            }
            set
            {
                this.m_obcStreamService = value;
                OnPropertyChanged("obcStreamService");
            }
        }
        public ComboBoxItemData cbbxStreamService
        {
            get
            {
                return this.m_cbbxStreamService;
            }
            set
            {
                // Assigning the held item again returns early, so eService is not re-derived.
                if (m_cbbxStreamService == value)
                {
                    return;
                }
                this.m_cbbxStreamService = value;
                // Expects a non-null item whose Tag converts to an int STREAM_SERVICE value; the
                // Tag is read right after the field is stored.
                this.eService = (Controllayer.STREAM_SERVICE)Convert.ToInt32(this.m_cbbxStreamService.Tag);
                OnPropertyChanged("cbbxStreamService");
                OnPropertyChanged("iconStreamService");
            }
        }


        public ObservableCollection<ComboBoxItemData> obcResolution
        {
            get
            {
                return this.m_obcResolution;
            }
            set
            {
                this.m_obcResolution = value;
                OnPropertyChanged("obcResolution");
            }
        }
        public ComboBoxItemData cbbxResolution
        {
            get
            {
                return this.m_cbbxResolution;
            }
            set
            {
                // Same-item assignments return early, so re-selecting the current resolution does
                // not rebuild the frame rates.
                if (m_cbbxResolution == value)
                {
                    return;
                }
                this.m_cbbxResolution = value;
                OnPropertyChanged("cbbxResolution");
                // A null selection skips the rebuild and leaves the previous frame-rate items in
                // place; otherwise the builder is chosen by bIsRecordCheck.
                if (this.m_cbbxResolution != null)
                {
                    if (this.bIsRecordCheck)
                    {
                        this.UpdateRecordFpsCombobox();
                    }
                    else
                    {
                        this.UpdateFpsCombobox();
                    }
                }
            }
        }

        public string strOptimalRecommand
        {
            get
            {
                // Example: "1280x720" and 30 give "( 1280x720, 30FPS )".
                return ("( " + strOptimalResolution + ", " + nOptimalFps + "FPS )");
            }
        }

        public ObservableCollection<ComboBoxItemData> obcFps
        {
            get
            {
                return this.m_obcFps;
            }
            set
            {
                this.m_obcFps = value;
                OnPropertyChanged("obcFps");
            }
        }
        public ComboBoxItemData cbbxFps
        {
            get
            {
                return this.m_cbbxFps;
            }
            set
            {
                // Same-item guard as the other selections; picking a rate triggers nothing else.
                if (m_cbbxFps == value)
                {
                    return;
                }
                this.m_cbbxFps = value;
                OnPropertyChanged("cbbxFps");
            }
        }

        public ObservableCollection<ComboBoxItemData> obcCodec
        {
            get
            {
                return this.m_obcCodec;
            }
            set
            {
                this.m_obcCodec = value;
                OnPropertyChanged("obcCodec");
            }
        }
        public ComboBoxItemData cbbxCodec
        {
            get
            {
                return this.m_cbbxCodec;
            }
            set
            {
                if (m_cbbxCodec == value)
                {
                    return;
                }
                this.m_cbbxCodec = value;
                // The resolution list is rebuilt before the codec change is announced. By the time
                // the change is announced, the resolution and frame-rate lists already match the
                // new codec.
                if (this.m_cbbxCodec != null)
                {
                    this.UpdateRecordResolutionCombobox();
                }
                OnPropertyChanged("cbbxCodec");
            }
        }

        /// <summary>
        /// Defaults to FACEBOOK, so the stream Next button starts enabled without credentials.
        /// </summary>
        Controllayer.STREAM_SERVICE m_eService = Controllayer.STREAM_SERVICE.FACEBOOK;


        public Controllayer.STREAM_SERVICE eService
        {
            get
            {
                return this.m_eService;
            }
            set
            {
                // No same-value guard; each assignment re-announces the Next-button rule.
                this.m_eService = value;
                OnPropertyChanged("eService");
                OnPropertyChanged("bStreamSelectNextAllowToClick");
            }
        }



        public string strProfileName { get; set; }
        public string strProfileQualityName { get; set; }


        string m_Account = "";

        /// <summary>
        /// 實際的Stream Account
        /// </summary>
        public string strAccount
        {
            get
            {
                return this.m_Account;
            }
            set
            {
                this.m_Account = value;
                OnPropertyChanged("strAccount");
                OnPropertyChanged("bStreamSelectNextAllowToClick");
            }
        }


        private string m_strPassword = "";

        public string strPassword
        {
            get { return m_strPassword; }
            set
            {
                m_strPassword = value;
                OnPropertyChanged("strPassword");
                OnPropertyChanged("bStreamSelectNextAllowToClick");
            }
        }


        int m_SelStreamTabIndexInit = 0;

        public int SelStreamTabIndexInit
        {
            get
            {
                return this.m_SelStreamTabIndexInit;
            }
            set
            {
                this.m_SelStreamTabIndexInit = value;


                // Tab 2 is the only stream tab that shows the complete button. The third-page Next
                // rule is re-announced because it checks devices only on that tab.
                if (this.m_SelStreamTabIndexInit == 2)
                {
                    bIsCompleteBtnShow = true;
                }
                else
                {
                    bIsCompleteBtnShow = false;
                }
                OnPropertyChanged("SelStreamTabIndexInit");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }

        int m_SelRecordTabIndexInit = 0;

        public int SelRecordTabIndexInit
        {
            get
            {
                return this.m_SelRecordTabIndexInit;
            }
            set
            {
                this.m_SelRecordTabIndexInit = value;

                // Tab 1 is the record tab that shows the complete button. Both tab setters write
                // the same flag, so whichever was set last decides the button.
                if (this.m_SelRecordTabIndexInit == 1)
                {
                    bIsCompleteBtnShow = true;
                }
                else
                {
                    bIsCompleteBtnShow = false;
                }

                OnPropertyChanged("SelRecordTabIndexInit");
            }
        }


        /// <summary>
        /// Rewritten by RefreshInputType on every capture-device assignment.
        /// </summary>
        public bool bHasComponent = false;

        /// <summary>
        /// m_bHasStremingKit and m_bHasAVerDevice are only ever set to true, during
        /// InitStreamDeviceList. They therefore carry over to later scans and steer
        /// InitStreamSecondDeviceList's default choice.
        /// </summary>
        public bool m_bHasStremingKit = false;

        public bool m_bAVerWebcam = false;

        public bool m_bHasAVerDevice = false;

        /// <summary>
        /// Webcam name recorded from the streaming kit; InitStreamSecondDeviceList picks the second
        /// device whose display name contains it.
        /// </summary>
        public string m_strStreamingWebcam = "";

        public string m_strStreamingMic = "";

        public void InitRecordDeviceList()
        {
            try
            {
                // The current selection is remembered by display name so it can be re-selected
                // from the rebuilt list.
                string strCurrentDevice = "";
                if (this.cbbxAVerDevice != null && this.cbbxAVerDevice.Tag != null && !string.IsNullOrWhiteSpace(this.cbbxAVerDevice.Tag.ToString()))
                {
                    strCurrentDevice = this.cbbxAVerDevice.Tag.ToString();
                }

                // Clearing the list does not clear cbbxAVerDevice. If the remembered device is
                // gone, the old item stays selected.
                this.obcAVerDevice.Clear();

                bool bResult = false;
                object objDeviceList = new List<Controllayer.AVER_DEVICE_INFO>();
                bResult = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.QUERY_GARVIDEX_DEVICE_LIST, ref objDeviceList);

                if (bResult)
                {
                    foreach (Controllayer.AVER_DEVICE_INFO strItem in (objDeviceList as List<Controllayer.AVER_DEVICE_INFO>))
                    {
                        // Skips the PIP base capture entry, audio capture devices, entries with
                        // bIsAVerCapDevice false, and entries whose display name contains
                        // VIDEO_FILE_SPLIT.
                        if (Controllayer.ControllayerConstance.PIP_BASE_CAPTURE == strItem.strDeviceName)
                        {
                            continue;
                        }

                        if (strItem.bIsAudioCapDevice)
                        {
                            continue;
                        }

                        if (strItem.bIsAVerCapDevice == false)
                        {
                            continue;
                        }

                        if (strItem.strDisplayName.Contains(Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT))
                        {
                            continue;
                        }

                        ComboBoxItemData cbItem = new ComboBoxItemData();
                        // When HW_SUPPORT_FW_UPDATE is false the label comes from GetProductName;
                        // otherwise the raw device name is shown. The Tag always carries the
                        // display name that later lookups use.
                        bool bIsSameVendor = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.HW_SUPPORT_FW_UPDATE);

                        if (!bIsSameVendor)
                        {
                            cbItem.Content = CRecMain.Singleton.GetProductName(strItem.strDisplayName, strItem.strDeviceName);
                        }
                        else
                        {
                            cbItem.Content = strItem.strDeviceName;
                        }

                        cbItem.Tag = strItem.strDisplayName;
                        cbItem.Tag2 = strItem.bIsInListWebcam;

                        this.obcAVerDevice.Add(cbItem);

                        if (!string.IsNullOrWhiteSpace(strCurrentDevice) && strItem.strDisplayName.Equals(strCurrentDevice))
                        {
                            // Re-selecting goes through the setter, which reruns RefreshInputType
                            // and announces the Next-button rules.
                            this.cbbxAVerDevice = cbItem;
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        ObservableCollection<ComboBoxItemData> m_obcAVerDevice = new ObservableCollection<ComboBoxItemData>();

        public ObservableCollection<ComboBoxItemData> obcAVerDevice
        {
            get
            {
                return this.m_obcAVerDevice;
            }
            set
            {
                this.m_obcAVerDevice = value;
                OnPropertyChanged("obcAVerDevice");
            }
        }

        ComboBoxItemData m_cbbxAVerDevice = new ComboBoxItemData();
        public ComboBoxItemData cbbxAVerDevice
        {
            get
            {
                return this.m_cbbxAVerDevice;
            }
            set
            {
                this.m_cbbxAVerDevice = value;

                // No same-item guard: every assignment rebuilds the input-type choices before the
                // change is announced.
                this.RefreshInputType();

                OnPropertyChanged("cbbxAVerDevice");
                this.OnPropertyChanged("bIsRecordFirstPageNextEnable");
                this.OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }

        private void RefreshInputType()
        {
            try
            {
                // Reads SUPPORT_COMPONENT for the selected device. A missing selection or Tag
                // throws, and the catch resets to no component inputs.
                this.bHasComponent = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.cbbxAVerDevice.Tag.ToString(), Controllayer.CDeviceFeatureParser.DeviceFeature.SUPPORT_COMPONENT);


                if ( this.m_cbbxAVerDevice != null && this.bHasComponent)
                {
                    // A component-capable device gets exactly two inputs, VIDEO_INPUT_INDEX_1 and
                    // VIDEO_INPUT_INDEX_2. Each is labelled by the resource whose key is the enum
                    // description and tagged with the enum's int, and the first is selected.
                    ComboBoxItemData cbinfo1 = new ComboBoxItemData()
                    {
                        Content = (App.Current.TryFindResource(EnumHelper.GetDescription(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.VIDEO_INPUT_INDEX_1))),
                        Tag = (int)Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.VIDEO_INPUT_INDEX_1

                    };

                    ComboBoxItemData cbinfo2 = new ComboBoxItemData()
                    {
                        Content = (App.Current.TryFindResource(EnumHelper.GetDescription(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.VIDEO_INPUT_INDEX_2))),
                        Tag = (int)Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.VIDEO_INPUT_INDEX_2
                    };

                    this.obcAVerInputDeviceType.Clear();
                    this.obcAVerInputDeviceType.Add(cbinfo1);
                    this.obcAVerInputDeviceType.Add(cbinfo2);

                    this.cbbxAVerInputDeviceType = this.obcAVerInputDeviceType.FirstOrDefault();
                }
                else
                {
                    // Without component support the selection is nulled and the list emptied.
                    this.cbbxAVerInputDeviceType = null;
                    if (this.obcAVerInputDeviceType != null)
                    {
                        this.obcAVerInputDeviceType.Clear();
                    }
                }
            }
            catch (Exception)
            {
                this.bHasComponent = false;
                this.cbbxAVerInputDeviceType = null;

                if (this.obcAVerInputDeviceType != null)
                {

                    this.obcAVerInputDeviceType.Clear();
                }
            }
            finally
            {
                // The list property is announced in every case, including after a failure.
                this.OnPropertyChanged("obcAVerInputDeviceType");
            }

        }

        ObservableCollection<ComboBoxItemData> m_obcAVerInputDeviceType = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcAVerInputDeviceType
        {
            get
            {
                return this.m_obcAVerInputDeviceType;
            }
            set
            {
                this.m_obcAVerInputDeviceType = value;
                OnPropertyChanged("obcAVerInputDeviceType");
            }
        }

        ComboBoxItemData m_cbbxAVerInputDeviceType = new ComboBoxItemData();
        public ComboBoxItemData cbbxAVerInputDeviceType
        {
            get
            {
                return this.m_cbbxAVerInputDeviceType;
            }
            set
            {
                this.m_cbbxAVerInputDeviceType = value;
                OnPropertyChanged("cbbxAVerInputDeviceType");
            }
        }

        ObservableCollection<ComboBoxItemData> m_obcDevice = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcDevice
        {
            get
            {
                return this.m_obcDevice;
            }
            set
            {
                this.m_obcDevice = value;
                OnPropertyChanged("obcDevice");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }

        ComboBoxItemData m_cbbxDevice = new ComboBoxItemData();
        public ComboBoxItemData cbbxDevice
        {
            get
            {
                return this.m_cbbxDevice;
            }
            set
            {
                this.m_cbbxDevice = value;
                // Every first-device change rebuilds the second-device list, so the second list
                // leaves out the device chosen here.
                this.InitStreamSecondDeviceList();
                OnPropertyChanged("cbbxDevice");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }

        ObservableCollection<ComboBoxItemData> m_obcSecondDevice = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcSecondDevice
        {
            get
            {
                return this.m_obcSecondDevice;
            }
            set
            {
                this.m_obcSecondDevice = value;
                OnPropertyChanged("obcSecondDevice");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }


        ComboBoxItemData m_cbbxSecondDevice = new ComboBoxItemData();
        public ComboBoxItemData cbbxSecondDevice
        {
            get
            {
                return this.m_cbbxSecondDevice;
            }
            set
            {
                this.m_cbbxSecondDevice = value;
                OnPropertyChanged("cbbxSecondDevice");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }

        ObservableCollection<ComboBoxItemData> m_obcAudioDevice = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcAudioDevice
        {
            get
            {
                return this.m_obcAudioDevice;
            }
            set
            {
                this.m_obcAudioDevice = value;
                OnPropertyChanged("obcAudioDevice");
            }
        }

        ComboBoxItemData m_cbbxAudioDevice = new ComboBoxItemData();
        public ComboBoxItemData cbbxAudioDevice
        {
            get
            {
                return this.m_cbbxAudioDevice;
            }
            set
            {
                this.m_cbbxAudioDevice = value;
                // The audio selection feeds both page Next rules, so both are re-announced.
                OnPropertyChanged("cbbxAudioDevice");
                OnPropertyChanged("bIsRecordFirstPageNextEnable");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }

        }



        string m_strImageFilePath = "";
        public string strImageFilePath
        {
            get
            {
                return this.m_strImageFilePath;
            }
            set
            {
                // The image path only matters in scene modes 02 and 03 with the second-device
                // option off.
                this.m_strImageFilePath = value;
                OnPropertyChanged("strImageFilePath");
                OnPropertyChanged("bIsStreamThirdPageNextEnable");
            }
        }


        string m_strInputText = "";

        public string strInputText
        {
            get
            {
                return this.m_strInputText;
            }
            set
            {
                this.m_strInputText = value;
                OnPropertyChanged("strInputText");
                OnPropertyChanged("bShowText");
            }

        }
        public bool bShowText
        {
            get
            {
                // True while strInputText is null or empty; the text setter announces it.
                return string.IsNullOrEmpty(this.strInputText);
            }
        }

        /// <summary>
        /// Source of every strInfo summary property; only UpdateStreamSettingInfo and
        /// UpdateRecordSettingInfo replace it.
        /// </summary>
        public Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE OptimalProfile = new Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE(false);



        public void UpdateStreamSettingInfo()
        {

            try
            {
                // Stream summaries are built from the PIP device's NORMAL-quality profile for the
                // current service.
                DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();

                Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE RetProfile = devInfo.GetQualityProfile(this.eService, Controllayer.STREAM_QUALITY.NORMAL);

                RetProfile.strProfileName = "New Stream Profile";

                RetProfile.eStreamService = this.eService;

                string str_resolution = "1280x720";

                int n_fps = 30;

                try
                {
                    // With the optimal option the recommended values are used; otherwise the
                    // current selections are. A missing selection or a non-numeric fps Tag throws
                    // and falls back to 1280x720 at 30.
                    if (bIsStreamSettingOptimal)
                    {
                        str_resolution = this.strOptimalResolution;
                        n_fps = this.nOptimalFps;
                    }
                    else
                    {
                        str_resolution = cbbxResolution.Content.ToString();
                        n_fps = Convert.ToInt32(cbbxFps.Tag);
                    }
                }
                catch (Exception)
                {
                    str_resolution = "1280x720";
                    n_fps = 30;
                }

                RetProfile.strResolution = str_resolution;
                RetProfile.nFPS = n_fps;

                Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE eEncoderType = RetProfile.eEncoder;

                // The encoder may be replaced by CheckAvailableEncoder through ref before the
                // profile is published.
                devInfo.CheckAvailableEncoder(ref eEncoderType);

                RetProfile.eEncoder = eEncoderType;

                OptimalProfile = RetProfile;
            }
            catch (Exception)
            {

            }

            // These notifications run even when building failed, in which case the summary shows
            // whatever OptimalProfile held before.
            OnPropertyChanged("strInfoResolution");
            OnPropertyChanged("strInfoFps");
            OnPropertyChanged("strInfoViseoBitrate");
            OnPropertyChanged("strInfoPlatform");
            OnPropertyChanged("strInfoEncoder");
            OnPropertyChanged("strInfoFormat");

        }

        public void UpdateRecordSettingInfo()
        {

            try
            {
                // Starts from OptimalRecordProfile, so UpdateRecordSelectionCombobox must have run
                // for the selected device first. The current eService is stamped on it as well.
                Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE RetProfile = OptimalRecordProfile;


                RetProfile.strProfileName = "New Record Profile";

                RetProfile.eStreamService = this.eService;

                string str_resolution = "1280x720";

                int n_fps = 30;

                try
                {
                    // Same choice between optimal values and current selections, with the same
                    // 1280x720 at 30 fallback as the stream summary, driven by
                    // bIsRecordSettingOptimal.
                    if (bIsRecordSettingOptimal)
                    {
                        str_resolution = this.strOptimalResolution;
                        n_fps = this.nOptimalFps;
                    }
                    else
                    {
                        str_resolution = cbbxResolution.Content.ToString();
                        n_fps = Convert.ToInt32(cbbxFps.Tag);
                    }
                }
                catch (Exception)
                {
                    str_resolution = "1280x720";
                    n_fps = 30;
                }

                RetProfile.strResolution = str_resolution;
                RetProfile.nFPS = n_fps;

                try
                {
                    var devInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(this.cbbxAVerDevice.Tag.ToString());

                    if (devInfo != null)
                    {
                        // The bitrate becomes the device's custom value for the chosen resolution
                        // and rate, stored exactly as returned. If the lookup throws, the earlier
                        // bitrate stays.
                        RetProfile.nVideoBitrate = devInfo.GetCustomVideoBitrate(RetProfile.strResolution, RetProfile.nFPS);
                    }
                }
                catch (Exception)
                {

                }

                try
                {
                    // OptimalProfile is assigned before the codec read, so a null cbbxCodec still
                    // publishes the profile, just without a new codec type.
                    OptimalProfile = RetProfile;

                    OptimalProfile.nCodecType = Convert.ToInt32(cbbxCodec.Tag);
                }
                catch (Exception)
                {

                }
            }
            catch (Exception)
            {

            }

            OnPropertyChanged("strInfoResolution");
            OnPropertyChanged("strInfoFps");
            OnPropertyChanged("strInfoViseoBitrate");
            OnPropertyChanged("strInfoPlatform");
            OnPropertyChanged("strInfoEncoder");
            OnPropertyChanged("strInfoFormat");
        }

        public string strInfoResolution
        {
            get
            {
                return this.OptimalProfile.strResolution;
            }
        }

        public string strInfoFps
        {
            get
            {
                // Integer codes for fractional rates map to their labels: 59 shows as "59.94FPS",
                // 29 as "29.97FPS", 23 as "23.98FPS" and 7 as "7.5FPS". Any other value, for
                // example 60, shows as "60FPS".
                if (this.OptimalProfile.nFPS == 59)
                {
                    return "59.94FPS";
                }
                else if (this.OptimalProfile.nFPS == 29)
                {
                    return "29.97FPS";
                }
                else if (this.OptimalProfile.nFPS == 23)
                {
                    return "23.98FPS";
                }
                else if (this.OptimalProfile.nFPS == 7)
                {
                    return "7.5FPS";
                }

                return this.OptimalProfile.nFPS + "FPS";
            }
        }

        public string strInfoViseoBitrate
        {
            get
            {
                // Example: 6000 shows as "6000KBPS".
                return this.OptimalProfile.nVideoBitrate + "KBPS";
            }
        }

        public string strInfoEncoder
        {
            get
            {
                try
                {
                    return EnumHelper.GetDescription(this.OptimalProfile.eEncoder);
                }
                catch (Exception)
                {

                }

                return "";
            }
        }

        public string strInfoFormat
        {
            get
            {
                try
                {
                    // nCodecType is cast to the codec enum for its description; any failure shows
                    // an empty string.
                    return EnumHelper.GetDescription((Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_CODEC_TYPE)this.OptimalProfile.nCodecType);
                }
                catch (Exception)
                {

                }

                return "";
            }
        }

        public string strInfoPlatform
        {
            get
            {
                try
                {
                    return EnumHelper.GetDescription(this.OptimalProfile.eStreamService);
                }
                catch (Exception)
                {

                }

                return "";
            }
        }

        public void InitStreamDeviceList()
        {
            try
            {
                string strCurrentDevice = "";
                // The current stream device is remembered by display name so it can be re-selected
                // from the rebuilt list.
                if (this.cbbxDevice != null && this.cbbxDevice.Tag != null && !string.IsNullOrWhiteSpace(this.cbbxDevice.Tag.ToString()))
                {
                    strCurrentDevice = this.cbbxDevice.Tag.ToString();
                }

                this.obcDevice.Clear();


                bool bIsValidDevice = false;
                bool bIsSuccessed = false;
                object objDeviceList = new List<Controllayer.AVER_DEVICE_INFO>();
                bIsSuccessed = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.QUERY_GARVIDEX_DEVICE_LIST, ref objDeviceList);

                if (bIsSuccessed)
                {
                    foreach (Controllayer.AVER_DEVICE_INFO strItem in (objDeviceList as List<Controllayer.AVER_DEVICE_INFO>))
                    {
                        // Same filters as the record list, except that entries with
                        // bIsAVerCapDevice false are kept.
                        if (Controllayer.ControllayerConstance.PIP_BASE_CAPTURE == strItem.strDeviceName)
                        {
                            continue;
                        }

                        if (strItem.bIsAudioCapDevice)
                        {
                            continue;
                        }

                        if (strItem.strDisplayName.Contains(Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT))
                        {
                            continue;
                        }

                        ComboBoxItemData cbItem = new ComboBoxItemData();
                        bool bIsSameVendor = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.HW_SUPPORT_FW_UPDATE);

                        if (!bIsSameVendor)
                        {
                            cbItem.Content = CRecMain.Singleton.GetProductName(strItem.strDisplayName, strItem.strDeviceName);
                        }
                        else
                        {
                            cbItem.Content = strItem.strDeviceName;
                        }
                        cbItem.Tag = strItem.strDisplayName;

                        this.obcDevice.Add(cbItem);

                        // The choice rules run per item and the last assignment wins. The
                        // remembered device is selected when reached, but a device reporting
                        // PELICAN_FW_UPDATED that is seen for the first time is also selected,
                        // even after the remembered one.
                        if (!string.IsNullOrWhiteSpace(strCurrentDevice) && strItem.strDisplayName.Equals(strCurrentDevice))
                        {
                            bIsValidDevice = true;
                            this.cbbxDevice = cbItem;
                        }
                        else
                        {
                            // The kit check runs only until one kit is found, across all calls,
                            // since m_bHasStremingKit is never set back to false.
                            if (!m_bHasStremingKit)
                            {
                                //5pro
                                bool bFirewareUpdated = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.PELICAN_FW_UPDATED);
                                if (bFirewareUpdated)
                                {
                                    m_bHasStremingKit = true;
                                    m_bHasAVerDevice = true;
                                    m_bAVerWebcam = false;
                                    // The kit's webcam and audio device names are read from the
                                    // feature parser; the webcam name later picks the second
                                    // device.
                                    m_strStreamingWebcam = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.STREAMING_CAMERA_DEVICE);
                                    m_strStreamingMic = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.STREAMING_AUDIO_DEVICE);

                                    bIsValidDevice = true;
                                    this.cbbxDevice = cbItem;
                                }
                            }
                        }

                        // Once any item has been chosen as the remembered or kit device,
                        // bIsValidDevice stays true for the rest of the scan, and the scaler rule
                        // below is skipped.
                        if (!bIsValidDevice)
                        {
                            // A device with non-empty SCALER_INFO is selected while no scaler
                            // webcam has been found. Example with no remembered device: A (scaler,
                            // no webcam), B (scaler, webcam), C (scaler) selects A, then B, and
                            // skips C.
                            if (!m_bHasAVerDevice || m_bAVerWebcam == false)
                            {
                                //Order modified for Streaming AVer Device
                                string strScaler = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SCALER_INFO);
                                if (strScaler != null && !string.IsNullOrEmpty(strScaler))
                                {
                                    m_bHasAVerDevice = true;

                                    bool bIsWebcam = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SUPPORT_INPUT_WEBCAM);
                                    if (bIsWebcam)
                                    {
                                        m_bAVerWebcam = true;
                                    }
                                    else
                                    {
                                        m_bAVerWebcam = false;
                                    }
                                    // Each assignment reruns InitStreamSecondDeviceList through
                                    // the setter, so the second list is rebuilt for every interim
                                    // choice.
                                    this.cbbxDevice = cbItem;
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public void InitStreamSecondDeviceList()
        {
            try
            {
                // The first device (to exclude it) and the current second device (to re-select it)
                // are both read by display name before the list is cleared.
                string strCurrentDevice = "";
                string strFirstDevice = "";


                if (this.cbbxDevice != null && this.cbbxDevice.Tag != null && !string.IsNullOrWhiteSpace(this.cbbxDevice.Tag.ToString()))
                {
                    strFirstDevice = this.cbbxDevice.Tag.ToString();
                }


                if (this.cbbxSecondDevice != null && this.cbbxSecondDevice.Tag != null && !string.IsNullOrWhiteSpace(this.cbbxSecondDevice.Tag.ToString()))
                {
                    strCurrentDevice = this.cbbxSecondDevice.Tag.ToString();
                }

                // Clearing the list does not clear cbbxSecondDevice. If no rule matches, the
                // earlier item stays selected and still counts in the third-page check.
                this.obcSecondDevice.Clear();

                bool bIsValidDevice = false;
                bool bIsSuccessed = false;


                object objDeviceList = new List<Controllayer.AVER_DEVICE_INFO>();
                bIsSuccessed = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.QUERY_GARVIDEX_DEVICE_LIST, ref objDeviceList);

                if (bIsSuccessed)
                {
                    foreach (Controllayer.AVER_DEVICE_INFO strItem in (objDeviceList as List<Controllayer.AVER_DEVICE_INFO>))
                    {
                        // Same filters as the first stream list.
                        if (Controllayer.ControllayerConstance.PIP_BASE_CAPTURE == strItem.strDeviceName)
                        {
                            continue;
                        }

                        if (strItem.bIsAudioCapDevice)
                        {
                            continue;
                        }

                        if (strItem.strDisplayName.Contains(Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT))
                        {
                            continue;
                        }

                        // Items matching the first device's display name are left out. Labels use
                        // the raw device name, without the product-name lookup of the first list.
                        if (string.IsNullOrWhiteSpace(strFirstDevice) || !strItem.strDisplayName.Equals(strFirstDevice))
                        {
                            ComboBoxItemData cbItem = new ComboBoxItemData();
                            cbItem.Content = strItem.strDeviceName;
                            cbItem.Tag = strItem.strDisplayName;

                            this.obcSecondDevice.Add(cbItem);

                            // A remembered second device wins and stops the later rules for the
                            // rest of the scan.
                            if (!string.IsNullOrWhiteSpace(strCurrentDevice) && strItem.strDisplayName.Equals(strCurrentDevice))
                            {
                                bIsValidDevice = true;
                                this.cbbxSecondDevice = cbItem;

                            }
                            else if (m_bHasStremingKit && !bIsValidDevice)
                            {
                                // After a streaming kit has been found, the first item whose
                                // display name contains the kit's webcam name is chosen.
                                string strDeviceDisplayName = strItem.strDisplayName;
                                strDeviceDisplayName.ToUpper();
                                if (strDeviceDisplayName.Contains(m_strStreamingWebcam))
                                {
                                    bIsValidDevice = true;
                                    this.cbbxSecondDevice = cbItem;
                                }
                            }

                            // Otherwise, when a scaler device has been found, any item reporting
                            // SUPPORT_INPUT_WEBCAM is chosen. This rule does not set
                            // bIsValidDevice, so a later webcam item replaces an earlier one; with
                            // two webcam items, the second ends up selected.
                            if (m_bHasAVerDevice && !bIsValidDevice)
                            {
                                bool bIsWebcam = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strItem.strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SUPPORT_INPUT_WEBCAM);

                                if (bIsWebcam)
                                {
                                    this.cbbxSecondDevice = cbItem;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
