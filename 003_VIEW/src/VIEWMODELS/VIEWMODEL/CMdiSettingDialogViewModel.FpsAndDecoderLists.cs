/*
 * Builds the frame-rate and decoder choices of the settings dialog from device queries and
 * registry defaults, and prepares a UVC speed test. Frame-rate lists are filtered against the live
 * source signal and scaler limits, while decoder lists come from a supported-format bit mask that
 * is trimmed for bridge mode before a default is chosen. InitDecoderList, InitSingleDecoderList
 * and UvcSpeedTestInit all record that mask in m_unSupportVideoFormat; InitDecoderList and
 * UvcSpeedTestInit both rebuild obcDecoder. UvcSpeedTestInit fills a UvcSpeedTestSetting by ref
 * that StartUvcTest can then pass to the child view model.
 */
using System;
using System.Linq;
using Controllayer;
using REGISTRY = RECentral.REGISTRY;
using RECentral;
using System.Windows.Media.TextFormatting;
using VIEWMODELS.VMPARAMETER;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using Image = System.Drawing.Image;
using System.ComponentModel;
using System.Windows.Threading;
using static Controllayer.CProfileConfig;
using GraphManagerParam = Controllayer.GraphManagerParam;


namespace VIEWMODELS.VIEWMODEL
{
    public partial class CMdiSettingDialogViewModel : ViewModel, IDisposable
    {
        #region Definitions

        /// <summary>
        /// Rebuilds obcFrameRate and picks cbbxFrameRate from the given frame-rate values. The
        /// registry default is used when stored; without a scaler and with no stored value it falls
        /// back to DefaultFrameRate, or 30 when that is 0. Each value passes up to three removal
        /// checks before it becomes a combo item. Any exception is logged and leaves the list as
        /// built so far.
        /// </summary>
        private void InitFrameRateList(Array listFrameRate)
        {
            InfoTracker.CAVerDebug.Log("InitFrameRateList +");

            if (listFrameRate == null)
            {
                return;
            }
            try
            {
                object nDefFrameRate = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                if (bHasScaler == false && nDefFrameRate == null)
                {
                    uint defaultFrameRate = DefaultFrameRate;

                    if (defaultFrameRate != 0)
                        nDefFrameRate = defaultFrameRate;
                    else
                        nDefFrameRate = 30;
                }
                InfoTracker.CAVerDebug.Log("nDefFrameRate = {0}", nDefFrameRate);
                // The selection is cleared together with the list, so a stale item from an earlier
                // device or resolution can't stay selected.
                obcFrameRate.Clear();
                cbbxFrameRate = null;

                // These keep their defaults of false and 60 unless the watchdog-feature device
                // reports a 59 or 29 signal. RemoveUnsupportedFps receives them either way.
                bool g6050Source = false;
                int sourceFrameRate = 60;

                // The signal frame rate and the resolution part of the source string stay 0 and
                // empty when no source info is available; the later filters then compare against
                // those values.
                int nSignalResolutionFrameRate = 0;
                string strMriLevel = "";
                {
                  if (string.IsNullOrWhiteSpace(DisplayName) == false)
                  {
                      string sourceInfo = string.Empty;
                      bool bGetVideoSourceInfo = CControllayer.Singleton.GetVideoSourceInfo(DisplayName, ref sourceInfo);
                      if (bGetVideoSourceInfo == true && !string.IsNullOrEmpty(sourceInfo) && sourceInfo.Contains("x"))
                      {
                          var sourceFrameRateStr = sourceInfo.Split('@')[1].Replace("p", "").Replace("i", "").Replace(" ", "");
                          nSignalResolutionFrameRate = Convert.ToInt32(sourceFrameRateStr.Split('.')[0]);
                          strMriLevel = sourceInfo.Split('@')[0];
                          
                          bool g6050 = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DisplayName, CDeviceFeatureParser.DeviceFeature.MRI_WATCH_DOG);
                          if (g6050 == true)
                          {
                              // Only the 59 and 29 signal rates switch RemoveUnsupportedFps to
                              // source-driven filtering, and only on devices that report the
                              // MRI_WATCH_DOG feature.
                              if (nSignalResolutionFrameRate == 59 || nSignalResolutionFrameRate == 29)                            
                              {
                                  g6050Source = true;
                                  sourceFrameRate = nSignalResolutionFrameRate;
                              }
                          }
                      }
                  }
                }

                string strFormalFPS = string.Empty;
                string strLowerFPS = string.Empty;
                // IsScalerLimitation fills both strings by ref; strLowerFPS is then compared with
                // the resolution text of the current combo selection.
                bool bIsScalerLimitation = IsScalerLimitation(ref strFormalFPS, ref strLowerFPS);
                if(bIsScalerLimitation)
                {
                    // The limitation only applies while the selected resolution text equals
                    // strLowerFPS and that text is neither "3840x2160" nor "1920x1080". A null
                    // resolution selection also turns it off. For example, with strLowerFPS
                    // "1280x720" and "1280x720" selected, it stays on.
                    if(cbbxResolution == null || !cbbxResolution.Content.Equals(strLowerFPS) || strLowerFPS.Equals("3840x2160") || strLowerFPS.Equals("1920x1080"))
                    {
                        bIsScalerLimitation = false;
                    }
                }

                int nFps = 0;
                foreach (object item in listFrameRate)
                {
                    // nFps is declared outside the loop so that, after the loop, it still holds
                    // the last value read. The empty-list fallback below relies on this.
                    nFps = Convert.ToInt32(item);
                    bool shouldRemove = RemoveUnsupportedFps(nFps, sourceFrameRate, g6050Source);
                    
                    if (!shouldRemove)
                    {
                        // For the two device ids matched here, RemoveGC553G2UnsupportedFps also
                        // compares the signal rate and resolution with the selected resolution.
                        // This reads cbbxResolution.Content directly.
                        if (DisplayName.Contains("vid_07ca&pid_2553") || DisplayName.Contains("vid_07ca&pid_0535"))
                        {
                            shouldRemove = RemoveGC553G2UnsupportedFps(nSignalResolutionFrameRate, strMriLevel, nFps, cbbxResolution.Content.ToString());
                        }
                    }

                    if (!shouldRemove)
                    {
                        // Under an active scaler limitation, only the frame rate equal to the
                        // incoming signal rate is kept, so the list shrinks to at most one entry.
                        if (bIsScalerLimitation && nSignalResolutionFrameRate != nFps)
                        {
                            shouldRemove = true;
                        }
                    }

                    if (!shouldRemove)
                    {
                        ComboBoxItemData comboBoxItemData = new ComboBoxItemData();
                        Controllayer.REGISTRY.CONSTANCES.FRAME_RATE eFpsItem = (Controllayer.REGISTRY.CONSTANCES.FRAME_RATE)nFps;
                        // Duplicates are detected by comparing Tag strings, so a frame rate that
                        // appears twice in the input yields one combo item.
                        if (obcFrameRate.Where(x => x != null && x.Tag != null && x.Tag.ToString() == nFps.ToString()).Count() <= 0)
                        {
                            // The three fractional rates show their enum description text; all
                            // other rates show the plain integer.
                            if (Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_29_97 == eFpsItem ||
                                Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_23_976 == eFpsItem ||
                                Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_59_94 == eFpsItem)
                                comboBoxItemData.Content = InfoTracker.EnumHelper.GetDescription(eFpsItem);
                            else
                                comboBoxItemData.Content = nFps.ToString();
                            comboBoxItemData.Tag = nFps;
                            obcFrameRate.Add(comboBoxItemData);

                            // Convert.ToInt32 of a null object gives 0. With a scaler and no
                            // registry value, no item is matched here, and the fallback below
                            // picks the last item.
                            if (Convert.ToInt32(nDefFrameRate) == nFps)
                                cbbxFrameRate = comboBoxItemData;
                        }
                    }
                }

                //avoid select frame list null
                if(bIsScalerLimitation && obcFrameRate.Count == 0)
                {
                    ComboBoxItemData comboBoxItemData = new ComboBoxItemData();
                    Controllayer.REGISTRY.CONSTANCES.FRAME_RATE eFpsItem = (Controllayer.REGISTRY.CONSTANCES.FRAME_RATE)nFps;
                    if (Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_29_97 == eFpsItem ||
                        Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_23_976 == eFpsItem ||
                        Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_59_94 == eFpsItem)
                        comboBoxItemData.Content = InfoTracker.EnumHelper.GetDescription(eFpsItem);
                    else
                        comboBoxItemData.Content = nFps.ToString();
                    comboBoxItemData.Tag = nFps;
                    obcFrameRate.Add(comboBoxItemData);
                }

                // Without a matching default, the last added item becomes the selection.
                if (0 < obcFrameRate.Count && cbbxFrameRate == null)
                    cbbxFrameRate = obcFrameRate.Last();
            }
            catch (Exception ex)
            {
                InfoTracker.CAVerDebug.Log("error: " + ex);
            }

            InfoTracker.CAVerDebug.Log("InitFrameRateList -");
        }

        /// <summary>
        /// Fills obcTestFrameRate and cbbxTestFrameRate from the given values without any filtering
        /// or duplicate check. Without a scaler, a non-zero DefaultFrameRate replaces the registry
        /// value. A null value becomes DefaultFrameRate, which may be 0. With a scaler, the
        /// registry value is used as read.
        /// </summary>
        private void InitTestFrameRateList(Array listFrameRate)
        {
            InfoTracker.CAVerDebug.Log("InitFrameRateList +");

            if (listFrameRate == null)
            {
                return;
            }
            try
            {
                object nDefFrameRate = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                if (bHasScaler == false)
                {
                    uint defaultFrameRate = DefaultFrameRate;

                    if (defaultFrameRate != 0)
                        nDefFrameRate = defaultFrameRate;
                    if (nDefFrameRate == null)
                        nDefFrameRate = DefaultFrameRate;
                }
                InfoTracker.CAVerDebug.Log("nDefFrameRate = {0}", nDefFrameRate);
                obcTestFrameRate.Clear();
                cbbxTestFrameRate = null;

                foreach (object item in listFrameRate)
                {
                    int nFps = Convert.ToInt32(item);
                    ComboBoxItemData comboBoxItemData = new ComboBoxItemData();
                    Controllayer.REGISTRY.CONSTANCES.FRAME_RATE eFpsItem = (Controllayer.REGISTRY.CONSTANCES.FRAME_RATE)nFps;
                    if (Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_29_97 == eFpsItem ||
                        Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_23_976 == eFpsItem ||
                        Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FR_59_94 == eFpsItem)
                        comboBoxItemData.Content = InfoTracker.EnumHelper.GetDescription(eFpsItem);
                    else
                        comboBoxItemData.Content = nFps.ToString();
                    comboBoxItemData.Tag = nFps;
                    obcTestFrameRate.Add(comboBoxItemData);

                    // The item whose frame rate matches the default is selected. If none matches,
                    // the last item is selected afterwards.
                    if (Convert.ToInt32(nDefFrameRate) == nFps)
                        cbbxTestFrameRate = comboBoxItemData;
                }

                if (0 < obcTestFrameRate.Count && cbbxTestFrameRate == null)
                    cbbxTestFrameRate = obcTestFrameRate.Last();
            }
            catch (Exception ex)
            {
                InfoTracker.CAVerDebug.Log("error: " + ex);
            }

            InfoTracker.CAVerDebug.Log("InitFrameRateList -");
        }

        /// <summary>
        /// Looks up the decoder item whose text matches strDecoderName, ignoring case. It applies
        /// that item's Tag as the video format on the device, then re-reads the resolution/fps
        /// support list. The support list is refreshed even when no item matched, so it then
        /// reflects the device's current format.
        /// </summary>
        public void OnDecoderChangedRefreshTestResolutionFpsSupportList(string strDecoderName)
        {
            foreach (ComboBoxItemData item in obcDecoder)
            {
                if (item != null && item.Content != null && !string.IsNullOrWhiteSpace(item.Content.ToString()) &&
                    item.Content.ToString().Equals(strDecoderName, StringComparison.InvariantCultureIgnoreCase))
                {
                    uint nFormat = Convert.ToUInt32(item.Tag);
                    InfoTracker.CAVerDebug.Log("[TestDecoder] [OnDecoderChangedRefreshTestResolutionFpsSupportList] nFormat = {0}", nFormat);
                    // The format has to be set before GET_SUPPORT_PARAM, because the support list
                    // is queried afterwards. The false argument is passed as shown.
                    CControllayer.Singleton.SetVideoFormat(DisplayName, nFormat, false);
                    break;
                }
            }
            SUPPORT_PARAM cmd = new SUPPORT_PARAM();
            cmd.strDisplayName = DisplayName;
            object objCmd = cmd;
            // GetCommand takes the request as an object by ref and may hand back the filled
            // instance through the same reference, so the result is cast back from objCmd.
            CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SUPPORT_PARAM, ref objCmd);
            cmd = objCmd as SUPPORT_PARAM;
            m_ResolutionFpsSupportList = cmd.ResolutionFpsSupportList;
        }
        /// <summary>
        /// Fills Setting with a decoder and with the resolution and frame rate of the largest load
        /// the device supports. It also sets the test combo selections. It returns false when
        /// formats or support data can't be read, when no candidate is found, or when an exception
        /// is swallowed.
        /// </summary>
        public bool UvcSpeedTestInit(ref UvcSpeedTestSetting Setting)
        {            
            try
            {
                uint nSupportFormat = 0;
                bool bGetDevSupportFormat = CControllayer.Singleton.GetSupportVideoFormat(DisplayName, ref nSupportFormat);
                // A supported-format mask of 0 means no decoder can be offered, so the test can't
                // be prepared.
                if (bGetDevSupportFormat == false || nSupportFormat == 0) return false;

                m_unSupportVideoFormat = nSupportFormat;
                obcDecoder.Clear();
                cbbxTestDecoder = null;
                m_bInitDecoderList = true;

                Array arrayVideoFormat = Enum.GetValues(typeof(GraphManagerParam.DORVITEC_VIDEO_FORMAT));

                foreach (object item in arrayVideoFormat)
                {
                    // Each enum value is ANDed with the support mask and included when any bit
                    // overlaps. For example, a mask of 0x5 admits the values 0x1 and 0x4 but not
                    // 0x2.
                    if (Convert.ToBoolean((UInt32)item & nSupportFormat))
                    {
                        ComboBoxItemData comboBoxItemData = new ComboBoxItemData();
                        comboBoxItemData.Content = InfoTracker.EnumHelper.GetEnumDescription(item);
                        comboBoxItemData.Tag = item;

                        obcDecoder.Add(comboBoxItemData);
                    }
                }
                bool CheckDecStatus = false;
                // The decoder named in Setting.DecoderName is preferred, matched by text and
                // ignoring case.
                foreach (ComboBoxItemData item in obcDecoder)
                {
                    if (item != null && item.Content != null && !string.IsNullOrWhiteSpace(item.Content.ToString()) &&
                        item.Content.ToString().Equals(Setting.DecoderName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        cbbxTestDecoder = item;
                        Setting.Decoder = cbbxTestDecoder;
                        CheckDecStatus = true;
                        break;
                    }
                }
                if(!CheckDecStatus)
                {
                    // When the requested decoder isn't offered, the first available one is used
                    // and nBitSize is set to -1. With no usable first item, the method fails.
                    if(obcDecoder != null && obcDecoder.Count > 0 && obcDecoder[0] != null && obcDecoder[0].Content != null)
                    {
                        cbbxTestDecoder = obcDecoder[0];
                        Setting.Decoder = cbbxTestDecoder;
                        Setting.nBitSize = -1;
                    }
                    else
                    {
                        return false;
                    }
                }


                SUPPORT_PARAM cmd = new SUPPORT_PARAM();
                cmd.strDisplayName = DisplayName;
                object objCmd = cmd;
                bGetDevSupportFormat = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SUPPORT_PARAM, ref objCmd);
                if (bGetDevSupportFormat == false) return false;
                cmd = objCmd as SUPPORT_PARAM;
                m_ResolutionFpsSupportList = cmd.ResolutionFpsSupportList;
                int nMaxWidth = 0;
                int nMaxHeight = 0;
                int nMaxFps = 0;
                double dbTestBandWidth = 0;
                // Each entry scores nResolutionSize times its highest frame rate, truncated to
                // int. For example, entries scoring 6000 and 9000 give the second one. On a tie, a
                // larger width or height replaces the current best. Entries with no size or no
                // frame rates are skipped.
                foreach (var item in m_ResolutionFpsSupportList)
                {
                    if (item == null || item.nResolutionSize <= 0 || item.nFpsList == null || item.nFpsList.Count <= 0) continue;
                    int nBandWidth = (int)(item.nResolutionSize * item.nFpsList.Max());
                    if (nBandWidth > dbTestBandWidth || (nBandWidth == dbTestBandWidth && (item.unWidth > nMaxWidth || item.unHeight > nMaxHeight)))
                    {
                        dbTestBandWidth = nBandWidth;
                        nMaxWidth = (int)item.unWidth;
                        nMaxHeight = (int)item.unHeight;
                        nMaxFps = (int)(item.nFpsList.Max());
                    }
                }

                // All four results must be positive. An empty or entirely skipped support list
                // therefore returns false without touching Setting's size or frame rate.
                if (nMaxWidth > 0 && nMaxHeight > 0 && nMaxFps > 0 && dbTestBandWidth > 0)
                {
                    Setting.nWidth = nMaxWidth;
                    Setting.nHeight = nMaxHeight;
                    Setting.nFps = nMaxFps;
                    // These locals share names with the dialog's resolution and frame-rate fields
                    // but are only assigned to the test selections. The main cbbxResolution and
                    // cbbxFrameRate stay unchanged.
                    ComboBoxItemData cbbxResolution = new ComboBoxItemData();
                    cbbxResolution.Content = nMaxWidth + "x" + nMaxHeight;
                    cbbxResolution.Tag = nMaxWidth + "x" + nMaxHeight;

                    ComboBoxItemData cbbxFrameRate = new ComboBoxItemData();
                    cbbxFrameRate.Content = nMaxFps;
                    cbbxFrameRate.Tag = nMaxFps;

                    cbbxTestResolution = cbbxResolution;
                    cbbxTestFrameRate = cbbxFrameRate;
                    InfoTracker.CAVerDebug.Log("Lena 20180227 {0}x{1}@{2}", Setting.nWidth, Setting.nHeight, Setting.nFps);
                    return true;
                }
                else
                {
                    return false;
                }                
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Forwards the prepared setting to the child window's view model. Any exception is
        /// swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void StartUvcTest(UvcSpeedTestSetting Setting)
        {
            try
            {
                m_MdiChild.ViewModel.StartUvcTest(Setting);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Ends the test by switching the child view model to StartSpeedTestBlank. Exceptions are
        /// swallowed here as well.
        /// </summary>
        public void StopUvcTest()
        {
            try 
            {
                m_MdiChild.ViewModel.StartSpeedTestBlank();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Determines the supported-format mask and the default decoder for DisplayName, stores the
        /// default in m_Model.Decoder, and passes the mask, default and resolution to
        /// UpdateDecoderList. When the mask can't be read or is 0, the resolution list is
        /// reinitialised empty and the decoder list and selection are cleared.
        /// </summary>
        public void InitDecoderList(string strCurrentResolution = "")
        {
            InfoTracker.CAVerDebug.Log("InitDecoderList -");

            if (string.IsNullOrEmpty(DisplayName))
                return;

            uint nSupportFormat = 0;

            bool bGetDevSupportFormat = CControllayer.Singleton.GetSupportVideoFormat(DisplayName, ref nSupportFormat);
            if (bGetDevSupportFormat == false || nSupportFormat == 0)
            {
                InitResolutionList("");
                obcDecoder.Clear();
                cbbxDecoder = null;
                return;
            }

            m_unSupportVideoFormat = nSupportFormat;

            try
            {
                // In bridge mode the NV12 output flag is subtracted from the mask. This happens
                // when the device name, split on '-' into at least two parts, has a first part
                // containing the reported slot and a last part containing "2". The subtraction
                // assumes the flag's bit is set in the mask.
                bool bIsBridgeMode = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DisplayName,
                        CDeviceFeatureParser.DeviceFeature.BRIDGE_IS_EXIST);

                if(bIsBridgeMode)
                {
                    var strItem = m_vmDevInfo.DeviceName.Split('-');
                    if(strItem != null && strItem.Count()>= 2)
                    {
                        var strSlot = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DisplayName,
                            CDeviceFeatureParser.DeviceFeature.SLOT_POSITION);
                        if (!string.IsNullOrEmpty(strSlot) && strItem[0].ToString().Contains(strSlot) && strItem[strItem.Count()-1].ToString().Contains("2"))
                            nSupportFormat -= Convert.ToUInt32(GraphManagerParam.DORVITEC_VIDEO_FORMAT.DORVITEC_USE_NV12_OUTPUT);
                    }
                }

                uint nDefDecoder = 0;
                // PIP and non-PIP modes read separate registry values but follow the same steps:
                // use the stored value or DefaultDecoder, and if it shares no bit with the mask,
                // ask the device for its current format.
                if (!CRecMain.Singleton.SupportPIP)
                {
                    object def = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(
                                            DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                    if (def == null)
                        def = DefaultDecoder;

                    // The (uint) cast unboxes def, so the stored value or DefaultDecoder must be a
                    // boxed uint here.
                    if (((uint)def & nSupportFormat) == 0)
                    {
                        uint unDecoder = 0;
                        // The fallback queries m_strSingleDisplayName rather than DisplayName. If
                        // that call fails, the unsupported default is kept.
                        if (CControllayer.Singleton.GetVideoFormat(m_strSingleDisplayName, ref unDecoder))
                            def = unDecoder;
                    }
                    InfoTracker.CAVerDebug.Log("nDefDecoder = {0}", def);
                    m_Model.Decoder = Convert.ToUInt32(def);
                    nDefDecoder = Convert.ToUInt32(def);
                }
                else
                {
                    object defPIP = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(
                                            DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP);
                    if (defPIP == null)
                        defPIP = DefaultDecoder;

                    if (((uint)defPIP & nSupportFormat) == 0)
                    {
                        uint unDecoder = 0;
                        if (CControllayer.Singleton.GetVideoFormat(m_strSingleDisplayName, ref unDecoder))
                            defPIP = unDecoder;
                    }
                    InfoTracker.CAVerDebug.Log("nDefDecoderForPIP = {0}", defPIP);
                    m_Model.Decoder = Convert.ToUInt32(defPIP);
                    nDefDecoder = Convert.ToUInt32(defPIP);
                }

                // Without a usable "WxH" resolution argument, SourceInfo is taken instead when it
                // starts with a digit.
                if (string.IsNullOrWhiteSpace(strCurrentResolution) || !strCurrentResolution.Contains("x"))
                {
                    if (!string.IsNullOrWhiteSpace(SourceInfo)
                        && Char.IsDigit(this.SourceInfo, 0))
                    {
                        strCurrentResolution = SourceInfo;
                    }
                }

                UpdateDecoderList(nDefDecoder, nSupportFormat, strCurrentResolution);
            }
            catch (Exception ex)
            {
                InfoTracker.CAVerDebug.Log("error: " + ex);
            }

            InfoTracker.CAVerDebug.Log("InitDecoderList -");
        }

        /// <summary>
        /// Does the same as InitDecoderList for m_strSingleDisplayName and ends in
        /// UpdateSingleDecoderList. On failure to read a non-zero mask, it sets
        /// bIsNeedUpdateAccordingDecoder before reinitialising the single resolution list empty and
        /// clearing the single decoder list and selection.
        /// </summary>
        public void InitSingleDecoderList(string strCurrentResolution = "")
        {
            if (string.IsNullOrEmpty(m_strSingleDisplayName))
                return;

            uint nSupportFormat = 0;
            
            bool bGetDevSupportFormat = CControllayer.Singleton.GetSupportVideoFormat(m_strSingleDisplayName, ref nSupportFormat);
            if(bGetDevSupportFormat == false || nSupportFormat == 0)
            {
                bIsNeedUpdateAccordingDecoder = true;
                InitSingleResolutionList("");
                obcSingleDecoder.Clear();
                cbbxSingleDecoder = null;
                return;
            }
            m_unSupportVideoFormat = nSupportFormat;
            InfoTracker.CAVerDebug.Log("[TestDec] GetSupportVideoFormat nSupportFormat = {0}", nSupportFormat);
            try
            {
                bool bIsBridgeMode = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(m_strSingleDisplayName,
                        CDeviceFeatureParser.DeviceFeature.BRIDGE_IS_EXIST);

                if (bIsBridgeMode)
                {
                    var strItem = m_vmDevInfo.DeviceName.Split('-');
                    if (strItem != null && strItem.Count() >= 2)
                    {
                        // The slot position is read for DisplayName, even though the bridge-mode
                        // check above used m_strSingleDisplayName.
                        var strSlot = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DisplayName,
                            CDeviceFeatureParser.DeviceFeature.SLOT_POSITION);
                        if (!string.IsNullOrEmpty(strSlot) && strItem[0].ToString().Contains(strSlot) && strItem[strItem.Count() - 1].ToString().Contains("2"))
                            nSupportFormat -= Convert.ToUInt32(GraphManagerParam.DORVITEC_VIDEO_FORMAT.DORVITEC_USE_NV12_OUTPUT);
                    }
                }

                uint nDefDecoder = 0;
                if (!CRecMain.Singleton.SupportPIP)
                {
                    object def = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(
                                            m_strSingleDisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                    if (def == null)
                        def = DefaultDecoder;

                    if (((uint)def & nSupportFormat) == 0)
                    {
                        uint unDecoder = 0;
                        if (CControllayer.Singleton.GetVideoFormat(m_strSingleDisplayName, ref unDecoder))
                            def = unDecoder;
                    }

                    m_Model.Decoder = Convert.ToUInt32(def);
                    nDefDecoder = Convert.ToUInt32(def);
                }
                else
                {
                    object defPIP = REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(
                                            m_strSingleDisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP);
                    if (defPIP == null)
                        defPIP = DefaultDecoder;

                    if (((uint)defPIP & nSupportFormat) == 0)
                    {
                        uint unDecoder = 0;
                        if (CControllayer.Singleton.GetVideoFormat(m_strSingleDisplayName, ref unDecoder))
                            defPIP = unDecoder;
                    }

                    m_Model.Decoder = Convert.ToUInt32(defPIP);
                    nDefDecoder = Convert.ToUInt32(defPIP);
                }

                if (string.IsNullOrWhiteSpace(strCurrentResolution) || !strCurrentResolution.Contains("x"))
                {
                    if (!string.IsNullOrWhiteSpace(SourceInfo)
                        && Char.IsDigit(this.SourceInfo, 0))
                    {
                        strCurrentResolution = SourceInfo;
                    }
                }
                // For a VRR profile, the G60 output flag overrides the default decoder whenever
                // the mask supports it. This happens after m_Model.Decoder was set, so the model
                // keeps the stored default.
                if (!IsNotVrrProfile)
                {
                    if ((nSupportFormat & Convert.ToUInt32(GraphManagerParam.DORVITEC_VIDEO_FORMAT.DORVITEC_USE_G60_OUTPUT)) != 0)
                    {
                        nDefDecoder = Convert.ToUInt32(GraphManagerParam.DORVITEC_VIDEO_FORMAT.DORVITEC_USE_G60_OUTPUT);
                    }
                }
                UpdateSingleDecoderList(nDefDecoder, nSupportFormat, strCurrentResolution);
            }
            catch (Exception ex)
            {
                InfoTracker.CAVerDebug.Log("error: " + ex);
            }
        }
        #endregion


    }
}
