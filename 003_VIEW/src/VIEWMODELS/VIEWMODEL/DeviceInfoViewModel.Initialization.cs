/*
 * Sets up a capture device's settings view model from its stored registry record and reports
 * stream, record and live-edit settings to Ga4Controller. Initialize reads the record once and
 * hands it to background threads that fill the video format, video and audio input, record, stream
 * and backup quality, and external volume lists. It joins every thread before it applies flags
 * that depend on their results. The profile view models are built first, because the record and
 * stream quality threads wait on that thread and the backup step waits on both of them. The Ga4
 * helpers choose a PIP flag from CRecMain's PIP support and from whether the display name contains
 * a fixed GUID string. Dispose runs once, guarded by m_bDisposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using InfoTracker;
using RECentral.REGISTRY;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// Reports the stream parameters to Ga4Controller, passing nRecAirMultiAir and the
        /// ending-tail setting along with a PIP flag. Any exception is swallowed, so a reporting
        /// failure never reaches the caller that is starting the stream.
        /// </summary>
        private void SendStreamGraphInfoToGa(ref Controllayer.STREAM_PARAM param)
        {
            // When GA sending is not allowed, nothing is reported and the parameters are left as
            // they are.
            if (Controllayer.USER_COLLECT_API.Ga4Sender.bIsAccesstoUse == false)
            {
                return;
            }
            try
            {
                #region PIP support

                // The PIP flag is true only when PIP is supported and the display name contains
                // the GUID string, and false only when neither holds.
                if (RECentral.CRecMain.Singleton.SupportPIP &&
                    DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendStreamPlatformInfo(this.nRecAirMultiAir,
                        true, RECentral.CRecMain.Singleton.vmEndingTail.EndingTail, ref param);
                }
                else if (!RECentral.CRecMain.Singleton.SupportPIP &&
                         !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    // The two mixed cases (PIP supported but no GUID, or the GUID without PIP
                    // support) match neither branch, so nothing is sent for them.
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendStreamPlatformInfo(this.nRecAirMultiAir,
                        false, RECentral.CRecMain.Singleton.vmEndingTail.EndingTail, ref param);
                }

                #endregion
            }
            catch
            {
                /* Do nothing */
            }
        }

        /// <summary>
        /// Reports the record parameters and the record quality to Ga4Controller, using the same
        /// access check, PIP flag rule and exception swallowing as the stream report.
        /// </summary>
        private void SendRecordGraphInfoToGa(ref Controllayer.RECORD_PARAM param, bool IsRecQualitySelf)
        {
            if (Controllayer.USER_COLLECT_API.Ga4Sender.bIsAccesstoUse == false)
            {
                return;
            }
            try
            {
                Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY eQuality = Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY.NONE;
                // A self-defined record quality is reported as SELFADD. Otherwise the numeric Tag
                // of the selected quality item is cast to the GA quality enum, so that enum's
                // values must line up with the registry quality values stored in the tags.
                if (IsRecQualitySelf)
                {
                    eQuality = Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY.SELFADD;
                }
                else
                {
                    eQuality = (Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY)Convert.ToInt32(cbbxQuality.Tag);
                }
                #region PIP support
                // Both calls get the same flag. As with the stream report, the mixed PIP/GUID
                // cases send nothing.
                if (RECentral.CRecMain.Singleton.SupportPIP &&
                    DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendRecordInfo(this.nRecAirMultiAir, true, ref param);
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendRecordProfileQuality(this.nRecAirMultiAir, true, eQuality, ref param);
                }
                else if (!RECentral.CRecMain.Singleton.SupportPIP &&
                         !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendRecordInfo(this.nRecAirMultiAir, false, ref param);
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendRecordProfileQuality(this.nRecAirMultiAir, false, eQuality, ref param);
                }
                #endregion
            }
            catch
            {
                /* Do nothing */
            }
        }

        /// <summary>
        /// Reports live-edit parameters and quality to Ga4Controller. nMode is passed through
        /// unchanged, and its default is -1 when the caller gives none.
        /// </summary>
        private void SendLiveEditGraphInfoToGa(ref Controllayer.PREVIEW_PARAM param, bool IsRecQualitySelf, int nMode = -1)
        {
            if (Controllayer.USER_COLLECT_API.Ga4Sender.bIsAccesstoUse == false)
            {
                return;
            }
            try
            {
                Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY eQuality = Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY.NONE;
                if (IsRecQualitySelf)
                {
                    eQuality = Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY.SELFADD;
                }
                else
                {
                    eQuality = (Controllayer.USER_COLLECT_API.GA_GARVIDEX_DEVICE_QUALITY)Convert.ToInt32(cbbxQuality.Tag);
                }
                #region PIP support
                // Unlike the stream and record reports, this method has only one branch, so it
                // sends only when PIP is supported and the display name contains the GUID string.
                if (RECentral.CRecMain.Singleton.SupportPIP &&
                    DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendLiveEditInfo(nMode, ref param);
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendLiveEditProfileQuality(nMode, eQuality, ref param);
                }
                #endregion
            }
            catch
            {
                /* Do nothing */
            }
        }

        /// <summary>
        /// Sends the elapsed time span tagged with nLastGaMode. There is no access check or
        /// exception handler here, so failures propagate to the caller.
        /// </summary>
        private void SendTimeLength(TimeSpan oTimeSpan)
        {
            #region PIP support
            // Any case other than PIP support plus the GUID, including the mixed cases, is sent
            // with the flag false rather than skipped.
            if (RECentral.CRecMain.Singleton.SupportPIP && DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
            {
                Controllayer.CControllayer.Singleton.Ga4Controller.SendTimeLength(nLastGaMode, true, oTimeSpan);
            }
            else
            {
                Controllayer.CControllayer.Singleton.Ga4Controller.SendTimeLength(nLastGaMode, false, oTimeSpan);
            }
            #endregion
        }

        /// <summary>
        /// Returns false only for an LED-capable device whose DeviceName, split on '-', has at
        /// least two parts, where the first part contains the PRODUCT_NAME_TAG value and the last
        /// part contains "2". Every other device returns true.
        /// </summary>
        public bool DoSetLedStatus()
        {
            bool bRet = true;
            bool bSupport = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SUPPORT_LED);
            if (bSupport)
            {
                // Example: with a product tag "ABC", the name "ABC-X-2" splits into three parts,
                // the first contains "ABC" and the last contains "2", so the result is false. The
                // name "ABC-X-1" gives true.
                string[] strAryDN = DeviceName.Split('-');
                if (strAryDN != null && strAryDN.Count() >= 2)
                {
                    string strProductName = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.PRODUCT_NAME_TAG);
                    // An empty or missing product tag never matches, which keeps the result true.
                    if (!string.IsNullOrEmpty(strProductName) && strAryDN[0].ToString().Contains(strProductName) && strAryDN[strAryDN.Count() - 1].ToString().Contains("2"))
                    {
                        bRet = false;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Loads a device's settings into the view model. The threads started here each swallow
        /// their own exceptions, so one failed step leaves its list partly or wholly empty but does
        /// not stop the others. The method blocks until every thread has finished.
        /// </summary>
        public void Initialize(string _strDeviceDisplayName)
        {
            CAVerDebug.Log("+");

            // The flag stays false until all threads are joined and the dependent fields are set,
            // and it is set to true just below the scaler lookups.
            this.m_bInitCompleted = false;
            Model.DeviceDisplayName = _strDeviceDisplayName;
            Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(_strDeviceDisplayName);

            List<System.Threading.Thread> listThreadInit = new List<Thread>();

            // This thread creates the record and stream profile view models. The record quality
            // and stream profile threads join it before they do their own work.
            var thInitVmProfile = new Thread(o =>
            {
                try
                {
                    InitVmProfile(devInfo);
                }
                catch
                {
                    /* */
                }
            }) { Name = "InitVmProfile", IsBackground = true };
            thInitVmProfile.Start();
            listThreadInit.Add(thInitVmProfile);

            #region Combobox item initialize
            if (this.obcComboBoxLiveEditingTime == null)
            {
                this.obcComboBoxLiveEditingTime = new ObservableCollection<ComboBoxItemData>();
            }
            // The fixed list of live-editing durations is filled only once. Each Tag holds the
            // duration in seconds.
            if (this.obcComboBoxLiveEditingTime.Count <= 0)
            {
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "30s", Tag = 30 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "1m", Tag = 60 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "3m", Tag = 180 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "5m", Tag = 300 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "10m", Tag = 600 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "15m", Tag = 900 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "20m", Tag = 1200 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "30m", Tag = 1800 });
                this.obcComboBoxLiveEditingTime.Add(new ComboBoxItemData() { Content = "1h", Tag = 3600 });
            }
            // Picks the item whose Tag matches the stored flashback range by string comparison.
            // For example, a stored 180 selects "3m". A value not in the list leaves the selection
            // null.
            this.m_cbbxLiveEditingTime = this.obcComboBoxLiveEditingTime.FirstOrDefault(x => x != null && devInfo.nFlashBackTimeRange.ToString() == x.Tag.ToString());
            #endregion

            {
                {
                    var th = new Thread(o =>
                    {
                        try
                        {
                            InitDeviceInfo_VideoFormat(devInfo);
                        }
                        catch
                        {
                            /* */
                        }
                    }) { Name = "InitDeviceInfo_VideoFormat", IsBackground = true };
                    th.Start();
                    listThreadInit.Add(th);
                }
                {
                    var th = new Thread(o =>
                    {
                        try
                        {
                            InitDeviceInfo_VideoInput_AudioInput(devInfo);
                        }
                        catch
                        {
                            /* */
                        }
                    }) { Name = "InitDeviceInfo_VideoInput_AudioInput", IsBackground = true };
                    th.Start();
                    listThreadInit.Add(th);
                }
                // Waits for the profile view models before it builds the record quality list and
                // refreshes the record profile.
                var thInitDeviceInfo_RecordQuality = new Thread(o =>
                {
                    try
                    {
                        thInitVmProfile.Join();
                        InitDeviceInfo_RecordQuality(devInfo);
                    }
                    catch
                    {
                        /* */
                    }
                })
                { Name = "initDeviceInfo_RecordQuality", IsBackground = true };
                thInitDeviceInfo_RecordQuality.Start();
                listThreadInit.Add(thInitDeviceInfo_RecordQuality);
                var thInitDeviceInfo_StreamProfile = new Thread(o =>
                {
                    try
                    {
                        thInitVmProfile.Join();
                        InitDeviceInfo_StreamProfile(devInfo);
                    }
                    catch
                    {
                        /* */
                    }
                })
                { Name = "initDeviceInfo_StreamProfile", IsBackground = true };
                thInitDeviceInfo_StreamProfile.Start();
                listThreadInit.Add(thInitDeviceInfo_StreamProfile);
                // Waits for both the record quality and stream profile threads, so that the backup
                // list is built only after both are done.
                var thInitDeviceInfo_BackupProfile = new Thread(o =>
                {
                    try
                    {
                        thInitDeviceInfo_RecordQuality.Join();
                        thInitDeviceInfo_StreamProfile.Join();
                        InitDeviceInfo_BackupProfile(devInfo);
                    }
                    catch
                    {
                        /* */
                    }
                }) { Name = "InitDeviceInfo_BackupProfile", IsBackground = true };
                thInitDeviceInfo_BackupProfile.Start();
                listThreadInit.Add(thInitDeviceInfo_BackupProfile);
            }
            {
                var th = new Thread(o =>
                {
                    try
                    {
                        InitDeviceInfo_ExternalVol(devInfo);
                    }
                    catch
                    {
                        /* */
                    }
                }) { Name = "initDeviceInfo_ExternalVol", IsBackground = true };
                th.Start();
                listThreadInit.Add(th);
            }
            try
            {
                // Every thread is joined, including those already joined by another thread, which
                // is harmless. The code after this loop reads collections that the threads filled.
                foreach (var th in listThreadInit)
                {
                    try
                    {
                        th.Join();
                    }
                    catch
                    {
                        /* Do nothing */
                    }
                }
            }
            catch
            {
                /* Do nothing */
            }
            // The remaining steps run on the calling thread once all initialization threads have
            // completed.
            this.UpdateHwEncode();

            this.bEnableMic = devInfo.bMicEnable;
            // With no external volume devices found by InitDeviceInfo_ExternalVol, the mic stays
            // disabled even if the registry enables it.
            if (this.obcComboBoxExternalVol.Count == 0)
            {
                this.bEnableMic = false;
            }
            // Live editing and instant highlight always start off, whatever the registry holds.
            this.m_Model.EnableLiveEditing = false;
            this.m_Model.EnableInstantHightlight = false;
            m_Model.bStreamDump = devInfo.bStreamDump;

            this.nRecAirMultiAir = devInfo.nRecAirMultiAir;
        ParseResolution(false);
        ChangeAnimationButton();
        InitAutoHdrSetting();
        strScalingUpperLimitation = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SAO_RESOLUTION);
        nStableScalerDecoder = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.STABLE_SCALER_DECODER);

        // The flag is set before the buffer and LED steps, so those run with initialization
        // already marked complete.
        m_bInitCompleted = true;

        object EnableBuffer = null;
        EnableBuffer = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.ENABLE_BUFFER);
        // The unboxing cast requires the registry value to be a boxed bool, and it sits outside
        // any try block.
        m_Model.EnableBuffer = (bool)EnableBuffer;
        try
        {
            // SetApLoadSetStatus(false) is called only when DoSetLedStatus returns true.
            // Exceptions from either call are swallowed.
            bool bSetLed = DoSetLedStatus();
            if (bSetLed)
            {
                SetApLoadSetStatus(false);
            }
        }
        catch (Exception)
        {
            ;
        }
        CAVerDebug.Log("-");
        return;
    }

    public bool UpdateStreamQualityLanguage()
    {

        return true;
    }

    /// <summary>
    /// Creates each profile view model only if it does not exist yet, and initializes it from the
    /// profile name stored in the registry record, so calling this again keeps the existing
    /// instances.
    /// </summary>
    private void InitVmProfile(Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo)
    {
        if (this.m_vmRecordProfile == null)
        {
            this.m_vmRecordProfile = new ProfileInfoViewModel(DeviceDisplayName);
            this.vmRecordProfile.InitProfileEx(DeviceDisplayName, devInfo.strRecordProfile);
        }
        if (this.vmStreamProfile == null)
        {
            this.m_vmStreamProfile = new StreamProfileViewModel(DeviceDisplayName, IsScreenCapture);
            this.vmStreamProfile.InitProfileEx(DeviceDisplayName, devInfo.strStreamProfile, true);
        }
    }

    /// <summary>
    /// Sets DefaultVideoFormat and VideoFormat from the device's supported-format bitmask. When the
    /// support query fails or returns 0, only DefaultVideoTagName is set.
    /// </summary>
    private void InitDeviceInfo_VideoFormat(Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo)
    {
        //Initialize Video Format
        this.m_Model.DefaultVideoTagName = devInfo.strDefaultVideoName;
        uint uiSupportVideoFormat = 0;
        // Convert.ToBoolean on a uint is true for any non-zero value, so each test below checks
        // whether two masks share at least one bit.
        if (Controllayer.CControllayer.Singleton.GetSupportVideoFormat(this.DeviceDisplayName, ref uiSupportVideoFormat) == true && uiSupportVideoFormat != 0)
        {
            uint uiDefaultVideoFormat = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<uint>(this.DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.DEFAULT_VIDEO_FORMAT);
            // When the configured default is not supported, the first enum value, in ascending
            // numeric order, whose bit is in the mask is used instead. Example: mask 0x6 and
            // default 0x1 give 0x1 & 0x6 = 0, so the first value with bit 0x2 or 0x4 set becomes
            // the default.
            if (!Convert.ToBoolean(uiDefaultVideoFormat & uiSupportVideoFormat))
            {
                foreach (Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT eVideoFormat in Enum.GetValues(typeof(Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT)))
                {
                    if (Convert.ToBoolean((uint)eVideoFormat & uiSupportVideoFormat))
                    {
                        uiDefaultVideoFormat = (uint)eVideoFormat;
                        break;
                    }
                }
            }
            this.DefaultVideoFormat = uiDefaultVideoFormat;
            // PIP devices (PIP support plus the GUID in the name) keep their format under a
            // separate registry key, so the two modes do not overwrite each other's saved format.
            if (!RECentral.CRecMain.Singleton.SupportPIP || !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
            {
                object oregValue = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                // A saved format is used only if it exists and shares a bit with the supported
                // mask. Otherwise the default chosen above applies.
                if (oregValue == null || !Convert.ToBoolean((uint)oregValue & uiSupportVideoFormat))
                {
                    CAVerDebug.Log("[TestDecoder][InitDeviceInfo_VideoFormat] defFormat = {0}", uiDefaultVideoFormat);
                    this.VideoFormat = uiDefaultVideoFormat;
                }
                else
                {
                    CAVerDebug.Log("[TestDecoder][InitDeviceInfo_VideoFormat] regFormat = {0}", uiDefaultVideoFormat);
                    this.VideoFormat = (uint)oregValue;
                }
            }
            else
            {
                object oregValue = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP);
                if (oregValue == null || !Convert.ToBoolean((uint)oregValue & uiSupportVideoFormat))
                {
                    CAVerDebug.Log("[TestDecoder][InitDeviceInfo_VideoFormat] nFormat = {0}", uiDefaultVideoFormat);
                    this.VideoFormat = uiDefaultVideoFormat;
                }
                else
                {
                    this.VideoFormat = (uint)oregValue;
                }
            }
        }
    }

    /// <summary>
    /// Sets resolution and FPS, then fills the video input list and the audio input list from the
    /// controller's support query. Each list selects the registry value or falls back to the first
    /// supported entry.
    /// </summary>
    public void InitDeviceInfo_VideoInput_AudioInput(Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo)
    {

        //Initialize Resolution
        string strVideoResolution = "1920x1080";
        int nFps = 30;
        // "1920x1080" and 30 are passed by reference as starting values that InitResolutionAndFps
        // may replace.
        InitResolutionAndFps(this.DeviceDisplayName, ref strVideoResolution, ref nFps);
        this.VideoResolution = strVideoResolution;
        this.VideoFPS = nFps;

        Controllayer.SUPPORT_PARAM param = new Controllayer.SUPPORT_PARAM();
        param.strDisplayName = this.DeviceDisplayName;
        // The same param object is reused below for the audio support query.
        Controllayer.CControllayer.Singleton.GetVideoInputSupport(ref param);

        //Initialize VideoInput
        try
        {
            bool bFounded = false;
            foreach (string key in param.dicVideoInputSupport.Keys)
            {
                Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT eVideoInput = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT)param.dicVideoInputSupport[key];
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = Application.Current.FindResource(EnumHelper.GetDescription(eVideoInput).ToString()).ToString();
                cbbxItem.Tag = Convert.ToUInt32(eVideoInput);
                // The item whose enum value equals the registry input becomes the selection, and
                // every supported input is still added to the list.
                if (eVideoInput == devInfo.eVideoInput)
                {
                    this.cbbxVideoInput = cbbxItem;
                    bFounded = true;
                }
                this.obcComboBoxVideoInput.Add(cbbxItem);
            }
            // When the stored input is not supported, the selection becomes a new item built from
            // the first dictionary entry.
            if (bFounded == false && param != null && param.dicVideoInputSupport.Count > 0)
            {
                Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT eVideoInput = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT)Convert.ToUInt32(param.dicVideoInputSupport.First().Value);
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = Application.Current.FindResource(EnumHelper.GetDescription(eVideoInput).ToString()).ToString();
                cbbxItem.Tag = Convert.ToUInt32(eVideoInput);
                this.cbbxVideoInput = cbbxItem;
            }
        }
        catch (Exception ex)
        {
            CAVerDebug.Log("Video Input Initialize Exception = {0}", ex);
        }

        //Initialize AudioInput
        this.m_Model.IsUVCDevice = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.UVC_AUDIO_DEVICE);
        this.m_Model.HasUACDevice = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.UAC_AUDIO_DEVICE);
        this.m_ctrlAudioIn = new RECentral.CAudioInDeviceControl(DeviceDisplayName, false);
        RefreshAudioInDevice(-1);

        // UVC or UAC audio devices use name-keyed inputs matched against the stored input string.
        // Other devices use enum inputs matched against the stored enum value.
        if (this.IsUVCDevice || this.HasUACDevice)
        {
            Controllayer.CControllayer.Singleton.GetAudioInputSupport(ref param, true);
            this.InitialAudioInput(param.dicAudioInputSupport, devInfo.strAudioInput);
        }
        else
        {
            Controllayer.CControllayer.Singleton.GetAudioInputSupport(ref param, false);
            this.InitialAudioInput(param.dicAudioInputSupport, devInfo.eAudioInput);
        }
    }

    /// <summary>
    /// Lists every record quality enum value, selects the first one that equals the stored quality,
    /// then refreshes the record profile from nQualityIndex.
    /// </summary>
    public void InitDeviceInfo_RecordQuality(Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo)
    {
        //Initialize RecordQuality
        bool bSelfRecordSelected = false;
        Array aryQuality = Enum.GetValues(typeof(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY));
        foreach (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY quality in aryQuality)
        {
            ComboBoxItemData cbbxItem = new ComboBoxItemData();
            // When the resource lookup throws, the raw enum description is used as display text,
            // so the item is still added.
            try
            {
                cbbxItem.Content = Application.Current.FindResource(EnumHelper.GetDescription(quality).ToString()).ToString();
            }
            catch (Exception ex)
            {
                cbbxItem.Content = EnumHelper.GetDescription(quality);
                CAVerDebug.Log("Record Quality Set Content Failed, Exception = {0}", ex);
            }
            cbbxItem.Tag = Convert.ToInt32(quality);
            this.obcComboBoxQuality.Add(cbbxItem);
            // bSelfRecordSelected keeps the first match. A later enum member with the same
            // underlying value does not replace it.
            if (bSelfRecordSelected == false && quality == devInfo.eQuality)
            {
                this.cbbxQuality = cbbxItem;
                bSelfRecordSelected = true;

                try
                {
                    // The stored index is brought in line with the selected quality's integer
                    // value, so the refresh below uses it. For example, quality value 3 with a
                    // stored index of 5 becomes index 3.
                    if (devInfo.nQualityIndex != (int)quality)
                    {
                        devInfo.nQualityIndex = (int)quality;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        this.RefreshRecordProfile(devInfo.nQualityIndex, true);
    }

    /// <summary>
    /// Initialize Record Backup Profile
    /// </summary>
    public void InitDeviceInfo_BackupProfile(Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo)
    {
        //Initialize RecordBackupQuality
        bool bSelfRecordSelected = false;
        // Builds the backup quality list the same way as the record quality list, with the same
        // fallback to description text.
        Array aryQuality = Enum.GetValues(typeof(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_BACKUP_QUALITY));
        foreach (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_BACKUP_QUALITY quality in aryQuality)
        {
            ComboBoxItemData cbbxItem = new ComboBoxItemData();
            try
            {
                cbbxItem.Content = Application.Current.FindResource(EnumHelper.GetDescription(quality).ToString()).ToString();
            }
            catch (Exception ex)
            {
                cbbxItem.Content = EnumHelper.GetDescription(quality).ToString();
                CAVerDebug.Log("Backup Quality Set Content Exception = {0}", ex);
            }
            cbbxItem.Tag = Convert.ToInt32(quality);
            this.obcStreamBackupProfile.Add(cbbxItem);
            // The first enum value equal to the stored backup quality is selected. No selection is
            // made when none matches.
            if (bSelfRecordSelected == false && quality == devInfo.eQualityBackup)
            {
                this.cbbxStreamBackupProfile = cbbxItem;
                bSelfRecordSelected = true;
            }
        }
        // Unlike the record step, the stored backup index is passed to the refresh unchanged and
        // is not synced to the selected quality.
        this.RefreshBackupProfile(devInfo.nQualityBackupIndex, true);
    }

    /// <summary>
    /// Initialize Stream Profile
    /// </summary>
    public void InitDeviceInfo_StreamProfile(Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo)
    {
        // Refreshes the stream quality profile, then the multi-stream profile from the registry
        // record.
        this.RefreshStreamQualityProfile(true);
        string strMultiStreamProfile = devInfo.strMultiStreamProfile;
        // A null, empty or whitespace-only stored name is normalized to "" before the refresh.
        if (string.IsNullOrWhiteSpace(strMultiStreamProfile))
        {
            strMultiStreamProfile = "";
        }
        this.RefreshMultiStreamProfile(strMultiStreamProfile);
    }

    /// <summary>
    /// Fills the external volume list from the controller's GET_EXVOLUME_LIST command and selects
    /// the stored mic name, or the first entry when it is not found. An empty list leaves both the
    /// list and the selection empty.
    /// </summary>
    public void InitDeviceInfo_ExternalVol(Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo)
    {
        bool bFounded = false;
        object obj = new List<string>();
        // The command fills obj by reference, and the cast below requires the result to be a
        // List<string>.
        Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_EXVOLUME_LIST, ref obj);
        List<string> listExVol = (List<string>)obj;
        if (listExVol.Count > 0)
        {
            foreach (var item in listExVol)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = item;
                cbbxItem.Tag = 0;
                this.obcComboBoxExternalVol.Add(cbbxItem);
                // string.Compare is case-sensitive, so the stored mic name must match the list
                // entry exactly, including case.
                if (string.Compare(devInfo.strMicName, item) == 0)
                {
                    this.cbbxExternalVol = cbbxItem;
                    bFounded = true;
                }
            }
            // The fallback selects the first list item. This runs only when the list is non-empty,
            // so First() cannot throw here.
            if (bFounded == false)
            {
                this.cbbxExternalVol = this.obcComboBoxExternalVol.First();
            }
        }
    }

    /// <summary>
    /// Enum-based audio input setup. The current video input decides which audio inputs are listed,
    /// while the selection is matched against all supported inputs.
    /// </summary>
    private void InitialAudioInput(Dictionary<string, int> dicAudioInputSupport, Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eCurAudioInput)
    {
        if (dicAudioInputSupport == null)
        {
            return;
        }
        try
        {
            bool bFounded = false;
            // GetVideoInput is read once, before the loop, so every entry is filtered against the
            // same video input.
            Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT eVideoInput = GetVideoInput();
            foreach (string key in dicAudioInputSupport.Keys)
            {
                Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)dicAudioInputSupport[key];
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = Application.Current.FindResource(EnumHelper.GetDescription(eAudioInput).ToString()).ToString();
                cbbxItem.Tag = Convert.ToUInt32(eAudioInput);
                // Component lists every audio input. Composite leaves out Microphone, ExternalMIC
                // and LineIn. Any other video input adds nothing to the list.
                switch (eVideoInput)
                {
                    case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.Component:
                        this.obcComboBoxAudioInput.Add(cbbxItem);
                        break;
                    case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.Composite:
                        if (eAudioInput != Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.Microphone &&
                            eAudioInput != Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.ExternalMIC &&
                            eAudioInput != Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.LineIn)
                        {
                            this.obcComboBoxAudioInput.Add(cbbxItem);
                        }
                        break;
                }
                // The selection can land on an item that the filter above kept out of the list.
                if (eAudioInput == eCurAudioInput)
                {
                    this.cbbxAudioInput = cbbxItem;
                    bFounded = true;
                }
            }
            // The fallback item is built from the first dictionary entry and is not taken from the
            // list.
            if (bFounded == false && dicAudioInputSupport.Count > 0)
            {
                Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToUInt32(dicAudioInputSupport.First().Value);
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = Application.Current.FindResource(EnumHelper.GetDescription(eAudioInput).ToString()).ToString();
                cbbxItem.Tag = Convert.ToUInt32(eAudioInput);
                this.cbbxAudioInput = cbbxItem;
            }
            // The adjust-audio button is hidden only when a selection exists with Tag 0. A null
            // selection shows it.
            if (this.cbbxAudioInput != null && Convert.ToUInt32(this.cbbxAudioInput.Tag) == 0)
            {
                this.m_Model.ShowAdjustAudioBtn = false;
            }
            else
            {
                this.m_Model.ShowAdjustAudioBtn = true;
            }
        }
        catch (Exception ex)
        {
            CAVerDebug.Log("Audio Input Initialize Failed Exception = {0}", ex);
        }
    }

    /// <summary>
    /// Name-based audio input setup. Preferred names go to the front of the list, and the selection
    /// comes from the stored name, then any HDMI entry, then the list's first item.
    /// </summary>
    private void InitialAudioInput(Dictionary<string, int> dicAudioInputSupport, string strCurAudioInput)
    {
        CAVerDebug.Log("+");
        if (dicAudioInputSupport == null)
        {
            return;
        }
        try
        {
            bool bFounded = false;
            // PRIORITY_AUDIO_INPUT_SPECIAL names a substring whose matching entries are moved to
            // the front of the list.
            string strPreferAudioInputSpeceial = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.PRIORITY_AUDIO_INPUT_SPECIAL);
            foreach (string key in dicAudioInputSupport.Keys)
            {
                CAVerDebug.Log("dicAudioInputSupport+");
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = key;
                cbbxItem.Tag = dicAudioInputSupport[key];
                // Front insertion reverses order among preferred entries. For example, keys A,
                // HDMI 1, HDMI 2 give the list HDMI 2, HDMI 1, A.
                if (!string.IsNullOrEmpty(strPreferAudioInputSpeceial) && Convert.ToString(cbbxItem.Content).Contains(strPreferAudioInputSpeceial))
                {
                    this.obcComboBoxAudioInput.Insert(0, cbbxItem);
                }
                else if (Convert.ToString(cbbxItem.Content).Contains("HDMI") || Convert.ToString(cbbxItem.Content).Contains("Digital Audio Interface"))
                {
                    this.obcComboBoxAudioInput.Insert(0, cbbxItem);
                }
                else
                {
                    this.obcComboBoxAudioInput.Add(cbbxItem);
                }
                // An exact name match wins. With no stored name, each key containing "HDMI"
                // replaces the previous one, so the last HDMI key in dictionary order is selected.
                if (key == strCurAudioInput)
                {
                    this.cbbxAudioInput = cbbxItem;
                    bFounded = true;
                }
                else if (string.IsNullOrEmpty(strCurAudioInput) && key.Contains("HDMI"))
                {
                    this.cbbxAudioInput = cbbxItem;
                    bFounded = true;
                }
                CAVerDebug.Log("dicAudioInputSupport-");
            }
            // The fallback takes the current head of the list, which is the last preferred entry
            // inserted, if there is one.
            if (bFounded == false && dicAudioInputSupport.Count > 0)
            {
                this.cbbxAudioInput = this.obcComboBoxAudioInput.First();
            }
        }
        catch (Exception ex)
        {
            CAVerDebug.Log("Audio Input Initialize Failed Exception = {0}", ex);
        }
        CAVerDebug.Log("-");
    }

    /// <summary>
    /// Clears the init-complete flag, stores the display name on the model and reads its registry
    /// record.
    /// </summary>
    public void InitializeDtCapture(string _strDeviceDisplayName)
    {
        CAVerDebug.Log("+");
        this.m_bInitCompleted = false;
        CAVerDebug.Log("_strDeviceDisplayName = " + _strDeviceDisplayName);
        Model.DeviceDisplayName = _strDeviceDisplayName;
        Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO devInfo = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(_strDeviceDisplayName);
    }

    /// <summary>
    /// Runs once. Later calls return at the m_bDisposed check. StartBlank is passed the inverse of
    /// isDisposing, and the mic and audio-in timers are always switched off.
    /// </summary>
    protected virtual void Dispose(bool isDisposing)
    {
        if (m_bDisposed == true)
        {
            return;
        }
        if (isDisposing == true)
        {
            StartBlank(false);
        }
        else
        {
            StartBlank(true);
        }
        this.SetMicTimer(false);
        this.SetAudioInTimer(false);
        this.m_bDisposed = true;
    }

    /// <summary>
    /// Disposes through the shared path with isDisposing true, then suppresses finalization for
    /// this instance.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
}
