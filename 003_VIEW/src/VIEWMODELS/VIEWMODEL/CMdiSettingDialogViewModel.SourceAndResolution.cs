using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Controllayer;
using InfoTracker;
using RECentral;
using VIEWMODELS.VMPARAMETER;
using GraphManagerParam = Controllayer.GraphManagerParam;
using REGISTRY = RECentral.REGISTRY;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// What the setting dialog of a source (and the single-device setting dialog) does besides its properties:
    /// the resolution, frame-rate, device, video-input and decoder lists, following the device's source, the frame
    /// rates a device cannot take, and the FPS and temperature the graph reports.
    /// </summary>
    public partial class CMdiSettingDialogViewModel
    {
        private bool m_bSkipRebuildGraph;
        private uint m_unOpenSingleDecoder;

        /// <summary>the setting dialog of a device, for the device's speed test (bIsTest) or its settings</summary>
        public CMdiSettingDialogViewModel(string strDisplayName, bool bIsTest) : this()
        {
            DisplayName = strDisplayName;
            bIsTestMode = bIsTest;
            m_vmDevInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDisplayName);
            if (m_Model == null)
            {
                m_Model = new MODEL.MDI.CMdiSettingDialogModel();
            }
        }

        #region properties

        /// <summary>the colour of the source info: red while there is no signal</summary>
        public Brush oForegroundColor
        {
            get { return m_oForegroundColor; }
            set { m_oForegroundColor = value; OnPropertyChanged("oForegroundColor"); }
        }

        public ObservableCollection<ComboBoxItemData> obcSingleDevice
        {
            get { return m_obcSingleDevice; }
            set { m_obcSingleDevice = value; OnPropertyChanged("obcSingleDevice"); }
        }

        public ObservableCollection<ComboBoxItemData> obcVideoInput
        {
            get { return m_obcVideoInput; }
            set { m_obcVideoInput = value; OnPropertyChanged("obcVideoInput"); }
        }

        public ComboBoxItemData cbbxVideoInput
        {
            get { return m_cbbxVideoInput; }
            set { m_cbbxVideoInput = value; OnPropertyChanged("cbbxVideoInput"); }
        }

        /// <summary>the frame rate the single device's graph reports</summary>
        public string RealSingleTimeFPS
        {
            get { return m_dRealSingleTimeFPS; }
            set { m_dRealSingleTimeFPS = value; OnPropertyChanged("RealSingleTimeFPS"); }
        }

        /// <summary>the temperature the single device reports</summary>
        public string RealSingleTimeTemperature
        {
            get { return m_dRealSingleTimeTemperature; }
            set { m_dRealSingleTimeTemperature = value; OnPropertyChanged("RealSingleTimeTemperature"); }
        }

        /// <summary>the frame rate a device without a scaler starts with: the device's default</summary>
        public uint DefaultFrameRate
        {
            get
            {
                DeviceInfoViewModel vmDev = string.IsNullOrEmpty(DisplayName) ? null : CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(DisplayName);
                int nFps = vmDev == null ? 0 : vmDev.DefaultFps(DisplayName);
                return nFps > 0 ? (uint)nFps : 0u;
            }
        }

        /// <summary>the device's record profile has a frame rate (a VRR profile has none)</summary>
        public bool IsNotVrrProfile
        {
            get
            {
                if (m_vmDevInfo == null)
                {
                    return true;
                }
                Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE oProfile = m_vmDevInfo.GetCurRecProfile();
                return oProfile == null || oProfile.nFPS != 0;
            }
        }

        #endregion

        #region following the device

        /// <summary>the device's source changed: its info, HDR, colour depth and channels shown again</summary>
        private void OnSourceChanged(object sender, EventArgs e)
        {
            UpdateSourceInfo();
            if (m_vmDevInfo != null)
            {
                bIsHdr = m_vmDevInfo.bIsHdr;
                nColorDepth = m_vmDevInfo.nColorDepth;
                nAudioChannel = m_vmDevInfo.nAudioChannel;
            }
            OnPropertyChanged("bIsHdr");
            OnPropertyChanged("IsSourceInfoManual");
        }

        /// <summary>every binding of the dialog read again</summary>
        public void RefreshGUI()
        {
            OnPropertyChanged(null);
        }

        /// <summary>picks a resolution of the list (a limit the USB bandwidth puts on the device)</summary>
        public void updateResolution(string strResolution)
        {
            ComboBoxItemData item = obcResolution.FirstOrDefault(x => x != null && x.Content != null && x.Content.ToString().Equals(strResolution, StringComparison.InvariantCultureIgnoreCase));
            if (item != null)
            {
                cbbxResolution = item;
            }
        }

        /// <summary>while set, filling the lists does not rebuild the device's graph</summary>
        public void SetSkipRebuildGraphFlag(bool bSkip)
        {
            m_bSkipRebuildGraph = bSkip;
            if (!bSkip && cbbxSingleDecoder != null && cbbxSingleDecoder.Tag != null)
            {
                m_unOpenSingleDecoder = Convert.ToUInt32(cbbxSingleDecoder.Tag);
            }
        }

        /// <summary>the single device's decoder back to the one it had when the dialog opened (bCancel) or to the device's default</summary>
        public void RecoverySingleDecoder(bool bCancel)
        {
            uint unDecoder = bCancel ? m_unOpenSingleDecoder : DefaultDecoder;
            if (unDecoder == 0)
            {
                return;
            }
            ComboBoxItemData item = obcSingleDecoder.FirstOrDefault(x => x != null && x.Tag != null && Convert.ToUInt32(x.Tag) == unDecoder);
            if (item != null && item != cbbxSingleDecoder)
            {
                cbbxSingleDecoder = item;
            }
        }

        /// <summary>the frame rate the graph reports for the device (GEID_FPS_NTFY_1)</summary>
        public void OnRefreshFPS(object sender, EventArgs e)
        {
            try
            {
                Dictionary<string, float> dicFps = ((CtrlArgs)e).CtrlCode as Dictionary<string, float>;
                string strName = string.IsNullOrEmpty(m_strSingleDisplayName) ? DisplayName : m_strSingleDisplayName;
                if (dicFps != null && !string.IsNullOrEmpty(strName) && dicFps.ContainsKey(strName))
                {
                    RealSingleTimeFPS = string.Format("{0:#0.00}", dicFps[strName]);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("OnRefreshFPS failed: {0}", ex.Message);
            }
        }

        /// <summary>the temperature the device reports (GEID_TEMPERATURE_NTFY_1)</summary>
        public void OnRefreshTemperature(object sender, EventArgs e)
        {
            try
            {
                Dictionary<string, int> dicTemperature = ((CtrlArgs)e).CtrlCode as Dictionary<string, int>;
                string strName = string.IsNullOrEmpty(m_strSingleDisplayName) ? DisplayName : m_strSingleDisplayName;
                if (dicTemperature != null && !string.IsNullOrEmpty(strName) && dicTemperature.ContainsKey(strName))
                {
                    RealSingleTimeTemperature = string.Format("{0}\u00B0C", dicTemperature[strName]);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("OnRefreshTemperature failed: {0}", ex.Message);
            }
        }

        public void Dispose()
        {
            if (m_vmDevInfo != null)
            {
                m_vmDevInfo.OnSourceChanged -= OnSourceChanged;
                if (m_vmDevInfo.MdiViewModel == this)
                {
                    m_vmDevInfo.MdiViewModel = null;
                }
            }
            if (MediaPositionThread != null)
            {
                MediaPositionThread.Dispose();
                MediaPositionThread = null;
            }
        }

        /// <summary>the resolution and frame rate picked, when they are not the saved ones (or the device asks for a rebuild),
        /// are saved for the device and its graph rebuilt with them (not while the lists are filled, nor for the speed test)</summary>
        private void ApplyResolutionFrameRate()
        {
            if (m_bSkipRebuildGraph || !bIsNeedUpdateResolution || bIsTestMode || cbbxResolution == null || cbbxFrameRate == null)
            {
                return;
            }
            string strName = (!CRecMain.Singleton.SupportPIP && !string.IsNullOrEmpty(m_strSingleDisplayName)) ? m_strSingleDisplayName : DisplayName;
            if (string.IsNullOrEmpty(strName))
            {
                return;
            }
            string strResolution = cbbxResolution.Content.ToString();
            int nFps = Convert.ToInt32(cbbxFrameRate.Tag);
            object objSavedResolution = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
            object objSavedFps = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
            bool bSame = objSavedResolution != null && objSavedFps != null
                && strResolution.Equals(objSavedResolution.ToString(), StringComparison.InvariantCultureIgnoreCase) && nFps == Convert.ToInt32(objSavedFps);
            if (bSame && (m_vmDevInfo == null || !m_vmDevInfo.bForceRebuild))
            {
                return;
            }
            REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION, strResolution);
            REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS, nFps);
            if (m_vmDevInfo == null)
            {
                return;
            }
            m_vmDevInfo.VideoResolution = strResolution;
            m_vmDevInfo.VideoFPS = nFps;
            if (CRecMain.Singleton.SupportPIP)
            {
                if (m_MdiChild != null && m_MdiChild.ViewModel != null)
                {
                    m_MdiChild.ViewModel.StartPreview();
                }
                return;
            }
            bool bRebuild = m_vmDevInfo.bForceRebuild;
            m_vmDevInfo.bForceRebuild = false;
            if (m_vmDevInfo.nRecAirMultiAir == 0)
            {
                m_vmDevInfo.StartPreview(false, bRebuild);
            }
            else
            {
                m_vmDevInfo.StartStreamPreview(bRebuild);
            }
        }

        #endregion

        #region position and colour

        /// <summary>the position can be reset while the source does not fill the scene at its corner</summary>
        private void CheckPosIsChanged()
        {
            if (m_MdiChild == null || m_MdiChild.Container == null)
            {
                EnablePosReset = false;
                return;
            }
            EnablePosReset = m_MdiChild.Position.X != 0 || m_MdiChild.Position.Y != 0
                || Math.Abs(m_MdiChild.Width - m_MdiChild.Container.ActualWidth) > 1
                || Math.Abs(m_MdiChild.Height - m_MdiChild.Container.ActualHeight) > 1;
        }

        /// <summary>the ratio the source keeps while "keep ratio" is on: its width over its height now</summary>
        public void UpdateCurrentKeepRatioValue()
        {
            if (m_MdiChild != null && m_MdiChild.Height > 0)
            {
                m_dCurRatio = m_MdiChild.Width / m_MdiChild.Height;
            }
        }

        /// <summary>the colour settings of the device: the device's own, else a new one</summary>
        private void InitColorSetting()
        {
            if (m_ColorSetting != null)
            {
                return;
            }
            if (m_vmDevInfo != null && m_vmDevInfo.ColorSetting != null)
            {
                m_ColorSetting = m_vmDevInfo.ColorSetting;
            }
            else
            {
                m_ColorSetting = new ColorAdjustmentViewModel((RECentral.INTERFACE.IColorSetting)(new CColorSetting(DisplayName)));
            }
        }

        /// <summary>the device shows the buffer switch (its feature list says so)</summary>
        private bool CheckOpenBufferSwitch(string strDisplayName)
        {
            return !string.IsNullOrEmpty(strDisplayName) && VIEW.USER_CONTROL.DevInfoTabControl.SupportOpenBufferSwitch(strDisplayName) > 0;
        }

        /// <summary>what the decoder gives on a device with an HDR decoder: HDR for a 10-bit one, SDR for the others</summary>
        private string GetDecoderDescription(string strDisplayName, uint nFormat)
        {
            if (m_vmDevInfo == null || m_vmDevInfo.nStableScalerDecoder <= 0)
            {
                return string.Empty;
            }
            bool b10bit = CControllayer.Singleton.Is10bitVideoFormat((GraphManagerParam.AVER_VIDEO_FORMAT)nFormat);
            return (Application.Current.TryFindResource(b10bit ? "LAB_HDR_SWITCH_HINT_3" : "LAB_HDR_SWITCH_HINT_2") as string) ?? string.Empty;
        }

        #endregion

        #region lists

        /// <summary>the device's resolutions (its support list), choosing strCurrentResolution, else the saved one</summary>
        public void InitResolutionList(string strCurrentResolution = "")
        {
            FillResolutionList(DisplayName, strCurrentResolution);
        }

        /// <summary>the single device's resolutions, choosing strCurrentResolution, else the saved one</summary>
        public void InitSingleResolutionList(string strCurrentResolution = "")
        {
            FillResolutionList(string.IsNullOrEmpty(m_strSingleDisplayName) ? DisplayName : m_strSingleDisplayName, strCurrentResolution);
        }

        private void FillResolutionList(string strDisplayName, string strCurrentResolution)
        {
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return;
            }
            try
            {
                SUPPORT_PARAM cmd = new SUPPORT_PARAM();
                cmd.strDisplayName = strDisplayName;
                object objCmd = cmd;
                if (CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SUPPORT_PARAM, ref objCmd) && objCmd is SUPPORT_PARAM support)
                {
                    m_ResolutionFpsSupportList = support.ResolutionFpsSupportList;
                }

                string strSelect = string.IsNullOrWhiteSpace(strCurrentResolution) ? "" : strCurrentResolution.Split('@')[0].Trim();
                if (string.IsNullOrEmpty(strSelect))
                {
                    object objSaved = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                    strSelect = objSaved == null ? "" : objSaved.ToString();
                }

                obcResolution.Clear();
                m_cbbxResolution = null;
                ComboBoxItemData selected = null;
                foreach (sResolutionFps item in m_ResolutionFpsSupportList)
                {
                    if (item == null || string.IsNullOrWhiteSpace(item.strResolution))
                    {
                        continue;
                    }
                    if (obcResolution.Any(x => x.Content.ToString().Equals(item.strResolution, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        continue;
                    }
                    ComboBoxItemData data = new ComboBoxItemData() { Content = item.strResolution, Tag = item.strResolution };
                    obcResolution.Add(data);
                    if (item.strResolution.Equals(strSelect, StringComparison.InvariantCultureIgnoreCase))
                    {
                        selected = data;
                    }
                }
                bIsResolutionNotInitYet = false;
                cbbxResolution = selected ?? obcResolution.LastOrDefault();
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("FillResolutionList failed: {0}", ex.Message);
            }
        }

        /// <summary>the frame rates of a resolution of the support list</summary>
        private Array GetFrameRatesOf(string strResolution)
        {
            sResolutionFps item = m_ResolutionFpsSupportList.FirstOrDefault(x => x != null && x.strResolution != null
                && x.strResolution.Equals(strResolution, StringComparison.InvariantCultureIgnoreCase));
            return item == null ? new int[0] : item.nFpsList.ToArray();
        }

        /// <summary>the capture devices the single-device dialog can switch to (Tag: display name)</summary>
        public void InitSingleDeviceList()
        {
            obcSingleDevice.Clear();
            ComboBoxItemData selected = null;
            foreach (DeviceInfoViewModel vmDev in CRecMain.Singleton.DeviceManager.GetListDevInfoViewModel())
            {
                if (vmDev == null || vmDev.bIsPIPGraph)
                {
                    continue;
                }
                ComboBoxItemData data = new ComboBoxItemData() { Content = vmDev.DeviceName, Tag = vmDev.DeviceDisplayName };
                obcSingleDevice.Add(data);
                if (vmDev.DeviceDisplayName.Equals(m_strSingleDisplayName, StringComparison.InvariantCultureIgnoreCase))
                {
                    selected = data;
                }
            }
            cbbxSingleDevice = selected ?? obcSingleDevice.FirstOrDefault();
        }

        /// <summary>the single device's video inputs (the device's list), choosing the one it uses</summary>
        public void InitSingleVideoInputList()
        {
            obcVideoInput.Clear();
            m_cbbxVideoInput = null;
            if (m_vmDevInfo == null || m_vmDevInfo.obcComboBoxVideoInput == null)
            {
                OnPropertyChanged("cbbxVideoInput");
                return;
            }
            ComboBoxItemData selected = null;
            foreach (ComboBoxItemData item in m_vmDevInfo.obcComboBoxVideoInput)
            {
                obcVideoInput.Add(item);
                if (m_vmDevInfo.cbbxVideoInput != null && Equals(item.Tag, m_vmDevInfo.cbbxVideoInput.Tag))
                {
                    selected = item;
                }
            }
            cbbxVideoInput = selected ?? obcVideoInput.FirstOrDefault();
        }

        /// <summary>the single device's decoders (the formats it supports; 10-bit ones only for an HDR source), choosing unDecoder</summary>
        private void UpdateSingleDecoderList(uint unDecoder, uint nSupportFormat, string strCurrentResolution = "")
        {
            obcSingleDecoder.Clear();
            m_cbbxSingleDecoder = null;
            ComboBoxItemData selected = null;
            foreach (object item in Enum.GetValues(typeof(GraphManagerParam.AVER_VIDEO_FORMAT)))
            {
                uint unFormat = Convert.ToUInt32(item);
                if ((unFormat & nSupportFormat) == 0 || obcSingleDecoder.Any(x => Convert.ToUInt32(x.Tag) == unFormat))
                {
                    continue;
                }
                if (!bIsHdr && CControllayer.Singleton.Is10bitVideoFormat((GraphManagerParam.AVER_VIDEO_FORMAT)item))
                {
                    continue;
                }
                ComboBoxItemData data = new ComboBoxItemData() { Content = EnumHelper.GetDescription((Enum)item), Tag = item };
                obcSingleDecoder.Add(data);
                if (unFormat == unDecoder)
                {
                    selected = data;
                }
            }
            cbbxSingleDecoder = selected ?? obcSingleDecoder.FirstOrDefault();
        }

        #endregion

        #region frame rates a device cannot take

        /// <summary>a scaler that cannot scale a source above its limit: strLowerResolution is the limit, strSourceResolution the
        /// source's; true when the source is above it</summary>
        private bool IsScalerLimitation(ref string strSourceResolution, ref string strLowerResolution)
        {
            if (m_vmDevInfo == null || !m_vmDevInfo.bHasScaler || string.IsNullOrWhiteSpace(SourceInfo) || !char.IsDigit(SourceInfo, 0))
            {
                return false;
            }
            string strLimit = m_vmDevInfo.strScalingUpperLimitation;
            int nLimitW, nLimitH, nSrcW, nSrcH;
            string strSource = SourceInfo.Split('@')[0].Trim();
            if (!ParseSize(strLimit, out nLimitW, out nLimitH) || !ParseSize(strSource, out nSrcW, out nSrcH))
            {
                return false;
            }
            strSourceResolution = strSource;
            strLowerResolution = strLimit;
            return (long)nSrcW * nSrcH > (long)nLimitW * nLimitH;
        }

        private static bool ParseSize(string strResolution, out int nWidth, out int nHeight)
        {
            nWidth = 0;
            nHeight = 0;
            string[] parts = (strResolution ?? "").Split('x');
            return parts.Length == 2 && int.TryParse(parts[0], out nWidth) && int.TryParse(parts[1], out nHeight);
        }

        /// <summary>a device that follows a 59.94/29.97 source (g6050Source) does not offer the whole frame rates above it</summary>
        private bool RemoveUnsupportedFps(int nFps, int nSourceFrameRate, bool g6050Source)
        {
            if (!g6050Source)
            {
                return false;
            }
            return nFps == nSourceFrameRate + 1 || (nSourceFrameRate == 59 && nFps == 30);
        }

        /// <summary>a GC553 G2 at its source's resolution does not offer frame rates above the source's</summary>
        private bool RemoveGC553G2UnsupportedFps(int nSignalFrameRate, string strSourceResolution, int nFps, string strResolution)
        {
            if (nSignalFrameRate <= 0 || string.IsNullOrWhiteSpace(strSourceResolution) || string.IsNullOrWhiteSpace(strResolution))
            {
                return false;
            }
            return strSourceResolution.Trim().Equals(strResolution.Trim(), StringComparison.InvariantCultureIgnoreCase) && nFps > nSignalFrameRate + 1;
        }

        #endregion
    }
}
