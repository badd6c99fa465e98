using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// What the profile window's view model does besides filling itself from a profile: the lists that follow a
    /// choice (frame rates, bit depths, H.264 profiles, resolutions of the resolution mode), saving and copying a
    /// profile, and the device's record profile list.
    /// </summary>
    public partial class ProfileInfoViewModel
    {
        #region lists that follow a choice

        /// <summary>the encoder takes the frame rate at that size and bit depth (the AVerMedia AV1 encoder stops at 144,
        /// and at 30 for 10-bit 4K)</summary>
        private bool IsAcceptableFramerate(int nEncoder, int nBitDepth, int nWidth, int nHeight, int nFps)
        {
            if ((GARVIDEX_ENCODE_TYPE)nEncoder != GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_AV1_AVER)
            {
                return true;
            }
            if (nFps > 144)
            {
                return false;
            }
            return !(nBitDepth == (int)GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_10 && nWidth >= 3840 && nHeight >= 2160 && nFps > 30);
        }

        /// <summary>the frame rates the encoder cannot take are taken out of the support lists</summary>
        private void RemoveUnsupportedFramerate()
        {
            int nEncoder = cbbxEncoder != null ? Convert.ToInt32(cbbxEncoder.Tag) : (int)m_eEncoder;
            foreach (List<sResolutionFps> list in new[] { m_ProfileResolutionFpsSupportList, m_ResolutionFpsSupportList })
            {
                if (list == null)
                {
                    continue;
                }
                foreach (sResolutionFps item in list.Where(x => x != null && x.nFpsList != null))
                {
                    item.nFpsList.RemoveAll(nFps => !IsAcceptableFramerate(nEncoder, (int)m_eBitDepth, (int)item.unWidth, (int)item.unHeight, nFps));
                }
            }
        }

        /// <summary>the frame rates of the resolution chosen, keeping the one chosen when it stays</summary>
        private void UpdateFpsList()
        {
            if (cbbxResolution == null || cbbxResolution.Tag == null)
            {
                return;
            }
            List<sResolutionFps> list = Category == CRegistryProfile.CATEGORY.STREAMQUALITY ? m_ResolutionFpsSupportList : m_ProfileResolutionFpsSupportList;
            sResolutionFps resolutionFps = list == null ? null : list.FirstOrDefault(x => x != null && x.strResolution != null
                && x.strResolution.Equals(cbbxResolution.Tag.ToString(), StringComparison.InvariantCultureIgnoreCase));
            if (resolutionFps == null)
            {
                return;
            }
            int nOldFps = cbbxFramRate == null ? -1 : Convert.ToInt32(cbbxFramRate.Tag);
            int nEncoder = cbbxEncoder != null ? Convert.ToInt32(cbbxEncoder.Tag) : (int)m_eEncoder;
            obcComboBoxFramRate.Clear();
            cbbxFramRate = null;
            foreach (int nFps in resolutionFps.nFpsList)
            {
                if (!IsAcceptableFramerate(nEncoder, (int)m_eBitDepth, (int)resolutionFps.unWidth, (int)resolutionFps.unHeight, nFps))
                {
                    continue;
                }
                ComboBoxItemData item = new ComboBoxItemData() { Content = EnumHelper.GetDescription((FRAME_RATE)nFps), Tag = nFps };
                obcComboBoxFramRate.Add(item);
                if (nFps == nOldFps)
                {
                    cbbxFramRate = item;
                }
            }
            if (bSupportVrr)
            {
                ComboBoxItemData item = new ComboBoxItemData() { Content = Application.Current.FindResource("LAB_VRR_FPS_VRR") as string, Tag = 0 };
                obcComboBoxFramRate.Add(item);
                if (nOldFps == 0)
                {
                    cbbxFramRate = item;
                }
            }
            if (cbbxFramRate == null && obcComboBoxFramRate.Count > 0)
            {
                cbbxFramRate = obcComboBoxFramRate.Last();
            }
        }

        /// <summary>the bit depths the encoder gives with the codec chosen</summary>
        private void UpdateBitDepthComboBoxList()
        {
            obcComboBoxBitDepth.Clear();
            SUPPORT_PARAM info = new SUPPORT_PARAM();
            info.strDisplayName = DeviceDisplayName;
            int nEncoder = cbbxEncoder != null ? Convert.ToInt32(cbbxEncoder.Tag) : (int)m_eEncoder;
            int nCodec = cbbxCodec != null ? Convert.ToInt32(cbbxCodec.Tag) : 0;
            if (CControllayer.Singleton.GetHwEncodeBitDepthSupport(nEncoder, nCodec, ref info))
            {
                foreach (KeyValuePair<string, int> item in info.dicBitDepthSupport)
                {
                    obcComboBoxBitDepth.Add(new ComboBoxItemData() { Content = item.Key, Tag = item.Value });
                }
            }
            if (obcComboBoxBitDepth.Count == 0)
            {
                obcComboBoxBitDepth.Add(new ComboBoxItemData() { Content = EnumHelper.GetDescription(GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_8), Tag = (int)GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_8 });
            }
        }

        /// <summary>the encoder profiles of the codec chosen: H.264 baseline/main/high, H.265 main (main 10 at 10-bit)</summary>
        private void UpdateH264ComboBoxList()
        {
            obcComboBoxH264.Clear();
            int nCodec = cbbxCodec != null ? Convert.ToInt32(cbbxCodec.Tag) : 0;
            GARVIDEX_PROFILE_H264_PROFILE[] profiles = nCodec == (int)GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC
                ? (m_eBitDepth == GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_10
                    ? new[] { GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_MAIN10 }
                    : new[] { GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_MAIN })
                : new[] { GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_BP, GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_MAIN, GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_HIGH };
            foreach (GARVIDEX_PROFILE_H264_PROFILE eProfile in profiles)
            {
                obcComboBoxH264.Add(new ComboBoxItemData() { Content = EnumHelper.GetDescription(eProfile), Tag = (int)eProfile });
            }
        }

        /// <summary>the resolution list follows the resolution mode: landscape (0), portrait (1) or the custom size (2)</summary>
        private void UpdateResolutionAndFpsSetting()
        {
            if (nResolutionMode == 2)
            {
                ComboBoxItemData custom = new ComboBoxItemData();
                custom.Content = nResolutionW + "x" + nResolutionH;
                custom.Tag = (nResolutionW >= nResolutionH) ? nResolutionW + "x" + nResolutionH : nResolutionH + "x" + nResolutionW;
                cbbxResolution = custom;
            }
            else
            {
                string strSelected = cbbxResolution == null || cbbxResolution.Tag == null ? "" : cbbxResolution.Tag.ToString();
                obcComboBoxResolution.Clear();
                ComboBoxItemData selected = null;
                foreach (sResolutionFps item in m_ProfileResolutionFpsSupportList.Where(x => x != null))
                {
                    ComboBoxItemData data = new ComboBoxItemData();
                    data.Content = nResolutionMode == 1 && !string.IsNullOrEmpty(item.strResolution_Oppsite) ? item.strResolution_Oppsite : item.strResolution;
                    data.Tag = item.strResolution;
                    obcComboBoxResolution.Add(data);
                    if (item.strResolution.Equals(strSelected, StringComparison.InvariantCultureIgnoreCase))
                    {
                        selected = data;
                    }
                }
                cbbxResolution = selected ?? obcComboBoxResolution.LastOrDefault();
            }
            UpdateFpsList();
        }

        #endregion

        #region saving and copying

        /// <summary>the profile as chosen in the window</summary>
        private CREG_USER_PROFILE GetProfileFromWindow()
        {
            CREG_USER_PROFILE userPro = new CREG_USER_PROFILE(false);
            userPro.strProfileName = strProfileName;
            userPro.nResolutionMode = nResolutionMode;
            if (cbbxResolution != null && cbbxResolution.Content != null)
            {
                userPro.strResolution = cbbxResolution.Content.ToString();
            }
            if (cbbxFramRate != null)
            {
                userPro.nFPS = Convert.ToInt32(cbbxFramRate.Tag);
            }
            userPro.nVideoBitrate = (int)nVideoBitrate;
            if (cbbxGOP != null) userPro.nVideoGOP = Convert.ToInt32(cbbxGOP.Tag);
            if (cbbxAudioBitRate != null) userPro.nAudioBitrate = Convert.ToInt32(cbbxAudioBitRate.Tag);
            if (cbbxAudioChannel != null) userPro.nAudioChannel = Convert.ToInt32(cbbxAudioChannel.Tag);
            if (cbbxAudioFormat != null) userPro.nAudioFormat = Convert.ToInt32(cbbxAudioFormat.Tag);
            if (cbbxCodec != null) userPro.nCodecType = Convert.ToInt32(cbbxCodec.Tag);
            userPro.nBitDepth = (int)m_eBitDepth;
            userPro.eEncoder = cbbxEncoder != null ? (GARVIDEX_ENCODE_TYPE)Convert.ToUInt32(cbbxEncoder.Tag) : m_eEncoder;
            if (cbbxFormat != null) userPro.eFormat = (GARVIDEX_PROFILE_RECORD_FORMAT)Convert.ToInt32(cbbxFormat.Tag);
            if (cbbxH264 != null) userPro.eH264Profile = (GARVIDEX_PROFILE_H264_PROFILE)Convert.ToUInt64(cbbxH264.Tag);
            if (cbbxLevel != null) userPro.eH264Level = (GARVIDEX_PROFILE_H264_LEVEL)Convert.ToUInt64(cbbxLevel.Tag);
            if (cbbxH264Quality != null) userPro.eH264Quality = (GARVIDEX_PROFILE_H264_QUALITY)Convert.ToInt32(cbbxH264Quality.Tag);
            if (cbbxNvidiaQuality != null) userPro.eNvidiaQuality = (GARVIDEX_PROFILE_NVIDIA_QUALITY)Convert.ToInt32(cbbxNvidiaQuality.Tag);
            return userPro;
        }

        /// <summary>saves the profile as chosen: a quality of the stream profile, else a profile of its category</summary>
        private void SaveProfile()
        {
            CREG_USER_PROFILE userPro = GetProfileFromWindow();
            if (Category == CRegistryProfile.CATEGORY.STREAMQUALITY)
            {
                userPro.eStreamQuality = STREAM_QUALITY.STREAM_QUALITY_SELF;
                CRegistryManager.Singleton.RegProfileInfo.SaveQualityProfileInfo(DeviceDisplayName, StreamProfileName, userPro);
            }
            else
            {
                CRegistryManager.Singleton.RegProfileInfo.SaveProfileInfo(DeviceDisplayName, userPro, Category);
            }
            strOldProfileName = userPro.strProfileName;
        }

        /// <summary>saves the settings chosen as a new profile under the name typed (made unique)</summary>
        public void CopyNewProfile(string strName)
        {
            strProfileName = GetLegalProfileName(strName);
            SaveProfile();
            if (Category == CRegistryProfile.CATEGORY.RECORD)
            {
                UpdateRecordProfileList(DeviceDisplayName);
                SyncProfileViewModelEx(strProfileName);
            }
        }

        /// <summary>a new profile starting from the profile picked (strSourceProfile; the window's own settings when none), under a new name</summary>
        public void CreateNewProfileByCopyCurrentProfile(string strSourceProfile)
        {
            if (!string.IsNullOrWhiteSpace(strSourceProfile))
            {
                CREG_USER_PROFILE userPro = Category == CRegistryProfile.CATEGORY.STREAMQUALITY
                    ? CRegistryManager.Singleton.RegProfileInfo.GetQualityProfileInfo(DeviceDisplayName, StreamProfileName, strSourceProfile)
                    : CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(DeviceDisplayName, strSourceProfile, Category);
                if (userPro != null)
                {
                    if (Category == CRegistryProfile.CATEGORY.STREAMQUALITY)
                    {
                        SetStreamQualityProfileWindow(userPro);
                    }
                    else
                    {
                        SetProfileWindow(userPro);
                    }
                }
            }
            strOldProfileName = string.Empty;
            strProfileName = GetLegalProfileName(string.IsNullOrWhiteSpace(strSourceProfile) ? GetDefaultProfileName() : strSourceProfile);
        }

        /// <summary>the codec button: what the encoder settings mean</summary>
        public void ShowCodecInfo(object sender)
        {
            MessageWindow oMessage = new MessageWindow(MessageWindow.MessageType.INFO);
            oMessage.SetTitle(Application.Current.TryFindResource("LAB_CODEC") as string);
            oMessage.SetMessageContent(m_strEncodeConfigDescription, "");
            oMessage.SetBtn(MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, string.Empty, string.Empty);
            oMessage.Owner = Application.Current.MainWindow;
            oMessage.ShowDialogEx();
        }

        #endregion

        #region the device's record profiles

        /// <summary>the device's record profiles, choosing strCurProfile, and the window filled from it</summary>
        public void InitProfileEx(string strDisplayName, string strCurProfile)
        {
            UpdateRecordProfileList(strDisplayName);
            // none chosen yet: the device records with its default profile (the settings page's SetProfile reads the choice)
            SyncProfileViewModelEx(string.IsNullOrWhiteSpace(strCurProfile) ? "Default Profile" : strCurProfile);
            if (!string.IsNullOrWhiteSpace(strCurProfile))
            {
                CREG_USER_PROFILE userPro = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(strDisplayName, strCurProfile, CRegistryProfile.CATEGORY.RECORD);
                if (userPro != null)
                {
                    SetProfileWindow(userPro);
                }
            }
        }

        /// <summary>the device's record profile names read again, keeping the one chosen</summary>
        public void UpdateRecordProfileList(string strDisplayName)
        {
            string strSelected = cbbxProfile == null || cbbxProfile.Content == null ? "" : cbbxProfile.Content.ToString();
            obcComboBoxProfile.Clear();
            foreach (string strName in CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(strDisplayName, CRegistryProfile.CATEGORY.RECORD))
            {
                obcComboBoxProfile.Add(new ComboBoxItemData() { Content = strName, Tag = strName });
            }
            m_cbbxProfile = null;
            SyncProfileViewModelEx(strSelected);
            OnPropertyChanged("obcComboBoxProfile");
        }

        /// <summary>the profile of that name is taken out of the list</summary>
        public void RemoveProfileEx(ComboBoxItemData item)
        {
            if (item == null || item.Content == null)
            {
                return;
            }
            ComboBoxItemData found = obcComboBoxProfile.FirstOrDefault(x => x.Content != null && x.Content.ToString().Equals(item.Content.ToString(), StringComparison.InvariantCultureIgnoreCase));
            if (found != null)
            {
                if (cbbxProfile == found)
                {
                    cbbxProfile = null;
                }
                obcComboBoxProfile.Remove(found);
            }
        }

        /// <summary>chooses the profile of that name in the list (after it was renamed or added)</summary>
        public void SyncProfileViewModelEx(string strName)
        {
            if (string.IsNullOrWhiteSpace(strName))
            {
                return;
            }
            ComboBoxItemData found = obcComboBoxProfile.FirstOrDefault(x => x.Content != null && x.Content.ToString().Equals(strName, StringComparison.InvariantCultureIgnoreCase));
            if (found != null)
            {
                cbbxProfile = found;
            }
        }

        /// <summary>the window filled again from the saved profile it shows (after the profile list changed)</summary>
        public void UpdateSelfProfile()
        {
            string strName = cbbxProfile != null && cbbxProfile.Content != null ? cbbxProfile.Content.ToString() : strProfileName;
            if (string.IsNullOrWhiteSpace(strName))
            {
                return;
            }
            CREG_USER_PROFILE userPro = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(DeviceDisplayName, strName, Category);
            if (userPro != null)
            {
                SetProfileWindow(userPro);
            }
        }

        #endregion
    }
}
