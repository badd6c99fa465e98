/*
 * Fills the stream quality window's combo boxes from what the device and control layer report as
 * supported, then picks in each the entry that matches the given user profile. It also builds
 * unique profile names and sends save actions on. Choices made early feed later lookups: the
 * chosen encoder decides the codec list, encoder and codec decide the bit depth, and encoder, bit
 * depth and resolution decide which frame rates are offered. The combo lists and selections are
 * members shared with the rest of the view model.
 */
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class ProfileInfoViewModel : ViewModel
    {
        /// <summary>
        /// Returns true only when every section runs without throwing; any exception is logged and
        /// gives false, leaving the combo boxes filled only up to the section that failed.
        /// </summary>
        public bool SetStreamQualityProfileWindow(CREG_USER_PROFILE userPro)
        {
            bool bRet = false;
            try
            {
                #region ResolutionFps Part
                strProfileName = userPro.strProfileName;
                // The quality profile found for this device and stream profile supplies the
                // service and quality level used to query the support data; the incoming userPro
                // only supplies the values to preselect.
                CREG_USER_PROFILE oQualityProfile = CRegistryManager.Singleton.RegProfileInfo.GetQualityType(DeviceDisplayName, StreamProfileName);

                STREAM_SUPPORT_PARAM param = new STREAM_SUPPORT_PARAM() { strDisplayName = DeviceDisplayName, eServiceName = oQualityProfile.eStreamService, eReqLv = oQualityProfile.eStreamQuality };
                object o_param = param;
                // The sections below read their option lists from param's support dictionaries
                // after this command.
                CControllayer.Singleton.GetCommand(CTRL_CMD.STREAM_SUPPORT_FORMAT, ref o_param);

                bool bChange = false;

                #endregion

                #region Format
                // bChange is false at this point, so the first format entry is picked when one
                // exists; the Format section near the end clears and refills this list anyway.
                if (bChange == false)
                {
                    if (obcComboBoxFormat.Count > 0)//MP4強制設定
                    {
                        cbbxFormat = obcComboBoxFormat.First();
                    }
                }

                #endregion

                #region VideoBitrate Part

                // Takes the largest supported video bitrate as the limit, for example values 5000
                // and 8000 give 8000; with no entries the limit stays 0.
                int max = 0;

                foreach (var item in param.dicVideoBitRateSupport)
                {
                    if (max <= item.Value)
                        max = item.Value;
                }
                nVideoBitrateLimitation = max;
                // The profile's bitrate is assigned as stored; it is not compared with the limit
                // here.
                nVideoBitrate = userPro.nVideoBitrate;

                #endregion

                #region AudioChannel part
                bChange = false;
                // Each list section follows the same pattern: clear the list and selection, add
                // one item per supported entry, select the item whose Tag equals the profile
                // value, and otherwise fall back to a default item.
                obcComboBoxAudioChannel.Clear();
                cbbxAudioChannel = null;
                foreach (var item in param.dicAudioChannelSupport)
                {
                    VMPARAMETER.ComboBoxItemData ChannelitemData = new VMPARAMETER.ComboBoxItemData();
                    ChannelitemData.Content = item.Key;
                    ChannelitemData.Tag = item.Value;

                    obcComboBoxAudioChannel.Add(ChannelitemData);

                    // If several entries share the profile's value, the last one added stays
                    // selected.
                    if (item.Value == userPro.nAudioChannel)
                    {
                        cbbxAudioChannel = ChannelitemData;
                        bChange = true;
                    }

                }

                if (bChange == false)
                {
                    if (obcComboBoxAudioChannel.Count > 0)
                    {
                        cbbxAudioChannel = obcComboBoxAudioChannel.First();
                    }
                }
                #endregion

                #region AudioBitRate
                //Channel設定完之後，連動AudioBitRate
                bChange = false;
                obcComboBoxAudioBitRate.Clear();
                cbbxAudioBitRate = null;
                foreach (var item in param.dicAudioBitRateSupport)
                {
                    VMPARAMETER.ComboBoxItemData AudioBitRateitemData = new VMPARAMETER.ComboBoxItemData();

                    // This needs an audio channel to be selected by the section above; with none,
                    // the Tag access throws and the method returns false.
                    if (Convert.ToInt32(cbbxAudioChannel.Tag) == 6)
                    {
                        // When the selected channel's Tag is 6, the label shows six times the
                        // per-entry value, so a value of 128 displays as "768 kbps"; the Tag keeps
                        // the unscaled value, which is also what is compared with the profile.
                        AudioBitRateitemData.Content = string.Format("{0} kbps", item.Value * 6);
                    }
                    else
                    {
                        AudioBitRateitemData.Content = item.Key;
                    }
                    AudioBitRateitemData.Tag = item.Value;

                    obcComboBoxAudioBitRate.Add(AudioBitRateitemData);

                    if (item.Value == userPro.nAudioBitrate)
                    {
                        cbbxAudioBitRate = AudioBitRateitemData;
                        bChange = true;
                    }
                }

                if (bChange == false)
                {
                    if (obcComboBoxAudioBitRate.Count > 0)
                    {
                        // The fallback here is the last entry, unlike the channel list, which
                        // falls back to the first.
                        cbbxAudioBitRate = obcComboBoxAudioBitRate.LastOrDefault();
                    }
                }
                #endregion

                #region H264 part
                bChange = false;
                obcComboBoxH264.Clear();
                cbbxH264 = null;
                foreach (var item in param.dicH264Support)
                {
                    VMPARAMETER.ComboBoxItemData H264itemData = new VMPARAMETER.ComboBoxItemData();
                    H264itemData.Content = item.Key;
                    H264itemData.Tag = item.Value;

                    obcComboBoxH264.Add(H264itemData);

                    // Both sides go through Convert.ToUInt64 so that the dictionary value and the
                    // profile's enum compare as plain numbers.
                    if (Convert.ToUInt64(item.Value) == Convert.ToUInt64(userPro.eH264Profile))
                    {
                        cbbxH264 = H264itemData;
                        bChange = true;
                    }
                }

                if (bChange == false)
                {
                    if (obcComboBoxH264 != null && obcComboBoxH264.Count > 0)
                    {
                        cbbxH264 = obcComboBoxH264.First();
                    }
                }

                #endregion

                #region H264 Quality
                bChange = false;
                obcComboBoxH264Quality.Clear();
                cbbxH264Quality = null;
                // This list has no fallback after the loop, so cbbxH264Quality stays null when no
                // entry matches the profile.
                foreach (var item in param.dicH264Quality)
                {
                    VMPARAMETER.ComboBoxItemData H264itemData = new VMPARAMETER.ComboBoxItemData();
                    H264itemData.Content = item.Key;
                    H264itemData.Tag = item.Value;

                    obcComboBoxH264Quality.Add(H264itemData);

                    if (item.Value == (int)userPro.eH264Quality)
                    {
                        cbbxH264Quality = H264itemData;
                        bChange = true;
                    }
                }
                #endregion

                #region Nvidia Quality part
                bChange = false;
                obcComboBoxNvidiaQuality.Clear();
                cbbxNvidiaQuality = null;
                // Like the H264 quality list, this one has no fallback, so nothing is selected
                // when the profile value is missing.
                foreach (var item in param.dicNvidiaQuality)
                {
                    VMPARAMETER.ComboBoxItemData H264itemData = new VMPARAMETER.ComboBoxItemData();
                    H264itemData.Content = item.Key;
                    H264itemData.Tag = item.Value;

                    obcComboBoxNvidiaQuality.Add(H264itemData);

                    if (item.Value == (int)userPro.eNvidiaQuality)
                    {
                        cbbxNvidiaQuality = H264itemData;
                        bChange = true;
                    }
                }
                #endregion

                #region H264 Level part
                bChange = false;
                obcComboBoxLevel.Clear();
                cbbxLevel = null;
                foreach (var item in param.dicH264LvSupport)
                {
                    VMPARAMETER.ComboBoxItemData H264LevelitemData = new VMPARAMETER.ComboBoxItemData();
                    H264LevelitemData.Content = item.Key;
                    H264LevelitemData.Tag = item.Value;

                    obcComboBoxLevel.Add(H264LevelitemData);

                    // The level is preselected as LV_4_2 whenever it is supported, whatever level
                    // the profile holds; otherwise the first level is taken.
                    if (Convert.ToUInt64(item.Value) == Convert.ToUInt64(GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_PROFILE_LV_4_2))
                    {
                        cbbxLevel = H264LevelitemData;
                        bChange = true;
                    }

                }

                if (bChange == false)
                {
                    if (obcComboBoxLevel != null && obcComboBoxLevel.Count > 0)
                    {
                        cbbxLevel = obcComboBoxLevel.First();
                    }
                }

                #endregion

                #region H264 GOP part
                bChange = false;
                obcComboBoxGOP.Clear();
                cbbxGOP = null;
                foreach (var item in param.dicGOPSupport)
                {
                    VMPARAMETER.ComboBoxItemData GOPitemData = new VMPARAMETER.ComboBoxItemData();
                    GOPitemData.Content = item.Key;
                    GOPitemData.Tag = item.Value;

                    obcComboBoxGOP.Add(GOPitemData);

                    if (item.Value == userPro.nVideoGOP)
                    {
                        cbbxGOP = GOPitemData;
                        bChange = true;
                    }
                }
                if (bChange == false)
                {
                    if (obcComboBoxGOP != null && obcComboBoxGOP.Count > 0)
                    {
                        cbbxGOP = obcComboBoxGOP.First();
                    }
                }


                #endregion

                #region Audio format
                bChange = false;
                obcComboBoxAudioFormat.Clear();
                cbbxAudioFormat = null;
                foreach (var item in param.dicAudioFormatSupport)
                {
                    VMPARAMETER.ComboBoxItemData AudioFormatItemData = new VMPARAMETER.ComboBoxItemData();
                    AudioFormatItemData.Content = item.Key;
                    AudioFormatItemData.Tag = item.Value;

                    obcComboBoxAudioFormat.Add(AudioFormatItemData);

                    if (item.Value == userPro.nAudioFormat)
                    {
                        cbbxAudioFormat = AudioFormatItemData;
                        bChange = true;
                    }
                }
                if (bChange == false)
                {
                    if (obcComboBoxAudioFormat != null && obcComboBoxAudioFormat.Count > 0)
                    {
                        cbbxAudioFormat = obcComboBoxAudioFormat.First();
                    }
                }
                #endregion

                #region Encdoer
                bChange = false;
                obcComboBoxEncoder.Clear();
                cbbxEncoder = null;
                string strDefault = string.Empty;
                // The "default" label is only added when more than one encoder is offered.
                if (param.dicHwEncodeSupport.Count() > 1)
                {
                    strDefault = string.Format("{0} - ", Application.Current.FindResource("LAB_DEFAULT") as string);
                }

                foreach (var item in param.dicHwEncodeSupport)
                {
                    VMPARAMETER.ComboBoxItemData EncoderItemData = new VMPARAMETER.ComboBoxItemData();
                    // strDefault is cleared after the first pass, so only the first encoder gets
                    // the prefix; with encoders A and B the labels become "<default text> - A" and
                    // "B".
                    EncoderItemData.Content = string.Format("{0}{1}", strDefault, item.Key);
                    EncoderItemData.Tag = item.Value;

                    obcComboBoxEncoder.Add(EncoderItemData);

                    if (Convert.ToUInt64(item.Value) == Convert.ToUInt64(userPro.eEncoder))
                    {
                        cbbxEncoder = EncoderItemData;
                        bChange = true;
                    }
                    strDefault = string.Empty;
                }
                if (bChange == false)
                {
                    if (obcComboBoxEncoder != null && obcComboBoxEncoder.Count > 0)
                    {
                        cbbxEncoder = obcComboBoxEncoder.First();
                    }
                }
                // The selected encoder is stored as m_eEncoder; this throws, and the method
                // returns false, if the encoder list was empty and nothing is selected.
                m_eEncoder = (GARVIDEX_ENCODE_TYPE)Convert.ToInt32(cbbxEncoder.Tag);
                #endregion

                #region Codec
                bChange = false;
                obcComboBoxCodec.Clear();
                cbbxCodec = null;
                // nEncoder is kept because the bit depth query below needs it as well.
                int nEncoder = Convert.ToInt32(cbbxEncoder.Tag);

                // The codec list depends on the encoder chosen above, so this query has to come
                // after the encoder selection.
                CControllayer.Singleton.GetStreamHwEncodeCodecSupport(nEncoder, param.eServiceName, ref param);
                foreach (var item in param.dicHwEncodeCodecSupport)
                {
                    VMPARAMETER.ComboBoxItemData EncoderItemData = new VMPARAMETER.ComboBoxItemData();
                    EncoderItemData.Content = item.Key;
                    EncoderItemData.Tag = item.Value;

                    obcComboBoxCodec.Add(EncoderItemData);

                    if ((int)item.Value == userPro.nCodecType)
                    {
                        cbbxCodec = EncoderItemData;
                        bChange = true;
                    }
                }
                if (bChange == false)
                {
                    if (obcComboBoxCodec != null && obcComboBoxCodec.Count > 0)
                    {
                        cbbxCodec = obcComboBoxCodec.First();
                    }
                }
                #endregion

                #region Bit depth
                bChange = false;
                obcComboBoxBitDepth.Clear();
                // The bit depth query needs both the encoder and the codec chosen above.
                int nCodec = Convert.ToInt32(cbbxCodec.Tag);

                CControllayer.Singleton.GetStreamHwEncodeBitDepthSupport(nEncoder, nCodec, param.eServiceName, ref param);
                foreach (var item in param.dicHwEncodeBitDepthSupport)
                {
                    VMPARAMETER.ComboBoxItemData EncoderItemData = new VMPARAMETER.ComboBoxItemData();
                    EncoderItemData.Content = item.Key;
                    EncoderItemData.Tag = item.Value;

                    obcComboBoxBitDepth.Add(EncoderItemData);

                    if ((int)item.Value == userPro.nBitDepth)
                    {
                        // Only m_eBitDepth is set; no bit depth combo selection is made in this
                        // section.
                        m_eBitDepth = (GARVIDEX_ENCODE_BIT_DEPTH)item.Value;
                        bChange = true;
                        // UpdateFpsList runs once the bit depth is known, either on a match or in
                        // the fallback below.
                        UpdateFpsList();
                    }
                }
                if (bChange == false)
                {
                    if (obcComboBoxBitDepth != null && obcComboBoxBitDepth.Count > 0)
                    {
                        m_eBitDepth = (GARVIDEX_ENCODE_BIT_DEPTH)Convert.ToInt32(obcComboBoxBitDepth.First().Tag);
                        UpdateFpsList();
                    }
                }
                #endregion

                #region Resolution

                m_nResolutionMode = userPro.nResolutionMode;
                // Mode 2 takes the size from the profile string instead of the supported list.
                if (nResolutionMode == 2) //Customer define resolution.
                {
                    //Get customer define resolution.
                    try
                    {
                        // A string such as "1280x720" splits into width 1280 and height 720; any
                        // other part count or a parse failure leaves the stored width and height
                        // unchanged.
                        string[] resolution = userPro.strResolution.Split('x');
                        if (resolution.Count() == 2)
                        {
                            m_nResolutionW = int.Parse(resolution[0]);
                            m_nResolutionH = int.Parse(resolution[1]);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    //Create display item and select it.
                    VMPARAMETER.ComboBoxItemData item = new VMPARAMETER.ComboBoxItemData();
                    item.Content = nResolutionW + "x" + nResolutionH;
                    // The Tag always puts the larger side first, so a 1080x1920 entry shows
                    // "1080x1920" as Content but carries "1920x1080" as Tag, the same shape as the
                    // supported list's strResolution.
                    item.Tag = (nResolutionW >= nResolutionH ? nResolutionW : nResolutionH) + "x" + (nResolutionW <= nResolutionH ? nResolutionW : nResolutionH);
                    cbbxResolution = item;
                }
                else //Supported resolution.
                {
                    bChange = false;
                    obcComboBoxResolution.Clear();
                    cbbxResolution = null;
                    foreach (var item in param.ResolutionFpsSupportList)
                    {
                        VMPARAMETER.ComboBoxItemData ResItemData = new VMPARAMETER.ComboBoxItemData();
                        // In mode 1 the label uses strResolution_Oppsite; in any other mode it
                        // uses strResolution, while the Tag always holds strResolution.
                        ResItemData.Content = (nResolutionMode == 0 ? item.strResolution : (nResolutionMode == 1 ? item.strResolution_Oppsite : item.strResolution));
                        ResItemData.Tag = item.strResolution;

                        obcComboBoxResolution.Add(ResItemData);

                        // Matching is on the displayed label, case-insensitive, so in mode 1 the
                        // profile string is compared with the strResolution_Oppsite form.
                        if (ResItemData.Content.ToString().Equals(userPro.strResolution, StringComparison.InvariantCultureIgnoreCase))
                        {
                            cbbxResolution = ResItemData;
                            bChange = true;
                        }
                    }
                    if (bChange == false)
                    {
                        if (obcComboBoxResolution.Count > 0)
                        {
                            // With no match, the last supported resolution is selected.
                            cbbxResolution = obcComboBoxResolution.LastOrDefault();
                        }
                    }
                }

                #endregion
                bChange = false;
                obcComboBoxFramRate.Clear();
                cbbxFramRate = null;
                {
                    m_ResolutionFpsSupportList = param.ResolutionFpsSupportList;
                    // RemoveUnsupportedFramerate runs on the list before it is searched for the
                    // resolution whose frame rates are offered.
                    RemoveUnsupportedFramerate();

                    // This default is kept if none of the checks below finds a match.
                    string strRes = "1920x1080";

                    //Use user setting resolution if possible.
                    if (cbbxResolution != null
                        && m_ResolutionFpsSupportList.Exists(x => x.strResolution.Equals(m_cbbxResolution.Tag.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // The user's resolution is used only if its Tag is still in the list; for
                        // example, if "2560x1440" is missing but "1280x720" is present and
                        // "1920x1080" is not, strRes becomes "1280x720".
                        strRes = m_cbbxResolution.Tag.ToString();
                    }
                    else  //Auto prefer 1920x1080 -> 1280x720 -> 800x600.
                    {
                        //Otherwise take the last supported one.
                        if (m_ResolutionFpsSupportList.Exists(x => x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            strRes = "1920x1080";
                        }
                        else if (m_ResolutionFpsSupportList.Exists(x => x.strResolution.Equals("1280x720", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            strRes = "1280x720";
                        }
                        else if (m_ResolutionFpsSupportList.Exists(x => x.strResolution.Equals("800x600", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            strRes = "800x600";
                        }
                        else if (m_ResolutionFpsSupportList.Count() > 0 && m_ResolutionFpsSupportList.LastOrDefault() != null)
                        {
                            strRes = m_ResolutionFpsSupportList.LastOrDefault().strResolution;
                        }
                    }

                    // Frame rates are only listed when a resolution is selected and strRes is in
                    // param's support list; otherwise the frame rate list stays empty.
                    if (cbbxResolution != null && param.ResolutionFpsSupportList.Exists(x => x.strResolution.Equals(strRes, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        sResolutionFps ResFps = param.ResolutionFpsSupportList.Find(x => x.strResolution.Equals(strRes, StringComparison.InvariantCultureIgnoreCase));

                        if (ResFps != null)
                        {
                            var FpsSupportList = ResFps.nFpsList;
                            foreach (var item in FpsSupportList)
                            {
                                try
                                {
                                    VMPARAMETER.ComboBoxItemData FPSitemData = new VMPARAMETER.ComboBoxItemData();
                                    // The label comes from the FRAME_RATE description of the
                                    // number, and the Tag keeps the raw number.
                                    FPSitemData.Content = EnumHelper.GetDescription((FRAME_RATE)item);
                                    FPSitemData.Tag = item;

                                    bool bAcceptable = true;
                                    if (cbbxEncoder != null)
                                    {
                                        // The frame rate is offered only if IsAcceptableFramerate
                                        // accepts it for the chosen encoder, bit depth and this
                                        // resolution's width and height.
                                        bAcceptable = IsAcceptableFramerate(
                                                                            Convert.ToInt32(cbbxEncoder.Tag),
                                                                            Convert.ToInt32(m_eBitDepth),
                                                                            (int)ResFps.unWidth,
                                                                            (int)ResFps.unHeight,
                                                                            Convert.ToInt32(FPSitemData.Tag));
                                    }

                                    if (bAcceptable)
                                    {
                                        obcComboBoxFramRate.Add(FPSitemData);
                                        // Only accepted rates can be selected, so a profile rate
                                        // that is filtered out falls back to the first entry
                                        // below.
                                        if (item == userPro.nFPS)
                                        {
                                            cbbxFramRate = FPSitemData;
                                            bChange = true;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A failure on one frame rate is logged and skipped, so the
                                    // remaining rates are still tried.
                                    CAVerDebug.Log(e.Message);
                                }
                            }

                            // The VRR entry is appended after the numeric rates and carries Tag 0.
                            if (bSupportVrr)
                            {
                                VMPARAMETER.ComboBoxItemData FPSitemData = new VMPARAMETER.ComboBoxItemData();
                                FPSitemData.Content = Application.Current.FindResource("LAB_VRR_FPS_VRR") as string;
                                FPSitemData.Tag = 0;
                                obcComboBoxFramRate.Add(FPSitemData);

                                if (bChange == false)
                                {
                                    // The VRR entry is selected only when no numeric rate matched
                                    // and the profile's nFPS is 0.
                                    if (userPro.nFPS == (int)FPSitemData.Tag)
                                    {
                                        cbbxFramRate = FPSitemData;
                                        bChange = true;
                                    }
                                }
                            }

                        }
                    }
                }
                // When nothing matched, the first listed frame rate is selected; an empty list
                // leaves cbbxFramRate null.
                if (bChange == false)
                {
                    if (obcComboBoxFramRate.Count > 0)
                    {
                        cbbxFramRate = obcComboBoxFramRate.First();
                    }
                }
                #region Format
                bChange = false;
                obcComboBoxFormat.Clear();
                cbbxFormat = null;
                // After the Clear above, this always holds, so the list ends up with exactly the
                // ".mp4" entry, Tag "0", which is then selected.
                if (obcComboBoxFormat.Count <= 0)
                {
                    VMPARAMETER.ComboBoxItemData formatitemData1 = new VMPARAMETER.ComboBoxItemData();
                    formatitemData1.Content = ".mp4";
                    formatitemData1.Tag = "0";
                    obcComboBoxFormat.Add(formatitemData1);
                }
                if (bChange == false)
                {
                    if (obcComboBoxFormat.Count > 0)
                    {
                        cbbxFormat = obcComboBoxFormat.First();
                    }
                }
                #endregion
                // Reached only when every section above finished without throwing.
                bRet = true;
            }
            catch (Exception ex)
            {
                bRet = false;
                CAVerDebug.Log(ex.Message);
            }

            return bRet;

        }
        /// <summary>
        /// Returns "New Profile" if that name is free among the record profiles, else the first
        /// free "New Profile N", counting N up from 1.
        /// </summary>
        public string GetDefaultProfileName()
        {
            // Names are always checked against the RECORD category, whatever Category this view
            // model has.
            List<string> listProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(DeviceDisplayName, CRegistryProfile.CATEGORY.RECORD);

            string newProfileStr = string.Empty;
            bool bDuplicated = false;
            int nSuffix = 0;

            while (true)
            {
                bDuplicated = false;

                if (nSuffix == 0)
                {
                    // With "New Profile" and "New Profile 1" already taken, the loop goes on to
                    // "New Profile 2", which is then returned.
                    newProfileStr = string.Format("{0}", "New Profile");
                }
                else
                {
                    newProfileStr = string.Format("{0} {1}", "New Profile", nSuffix);
                }

                for (int j = 0; j < listProfile.Count; j++)
                {
                    // string.Compare here is case-sensitive, so "new profile" does not count as a
                    // duplicate of "New Profile".
                    if (string.Compare(listProfile[j], newProfileStr) == 0)
                    {
                        bDuplicated = true;
                        break;
                    }
                }

                if (bDuplicated == false)
                {
                    // The loop ends because the name list is finite and each pass tries a new
                    // suffix.
                    break;
                }

                nSuffix++;
            }


            //create new name and compare all of the string

            return newProfileStr;
        }

        /// <summary>
        /// Returns the given name if it is not already used, otherwise its base name with the
        /// lowest free " (n)" suffix; blank or null input gives the default name instead.
        /// </summary>
        public string GetLegalProfileName(string strProfileName)
        {
            bool bDuplicated = true;
            int nSuffix = 0;

            if (string.IsNullOrWhiteSpace(strProfileName))
            {
                return GetDefaultProfileName();
            }

            List<string> listProfile = new List<string>();
            // Stream quality names are checked within the current stream profile; any other
            // category is checked against that category's profile names for the device.
            if (Category == CRegistryProfile.CATEGORY.STREAMQUALITY)
            {
                listProfile = CRegistryManager.Singleton.RegProfileInfo.GetStreamQualityProfileNameList(DeviceDisplayName, StreamProfileName);
            }
            else
            {
                listProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(DeviceDisplayName, Category);
            }

            // The untouched name is tested first, so a unique name comes back unchanged even if it
            // ends in a bracketed suffix.
            string newProfileStr = strProfileName;
            // strProfileName becomes the base for new suffixes, so "Game (1)" gives base "Game"
            // and the next try is "Game (1)", not "Game (1) (1)".
            ContainNumber(ref strProfileName);

            while (bDuplicated == true)
            {
                bDuplicated = false;
                for (int j = 0; j < listProfile.Count; j++)
                {
                    if (string.Compare(listProfile[j], newProfileStr) == 0)
                    {
                        bDuplicated = true;
                        break;
                    }
                }

                if (bDuplicated == true)
                {
                    // With "Game" and "Game (1)" taken, input "Game" tries "Game (1)" and then
                    // "Game (2)", which is returned.
                    newProfileStr = strProfileName + " (" + (++nSuffix) + ")";
                }

            }

            // This assigns the parameter, which hides the class member of the same name in this
            // method.
            strProfileName = newProfileStr;
            return strProfileName;
        }

        /// <summary>
        /// Removes a trailing space-separated word that contains "(" or ")" from strName, for
        /// example "Game (2)" becomes "Game"; single words and names whose last word has no bracket
        /// are left as they are.
        /// </summary>
        void ContainNumber(ref string strName)
        {
            string oriStr = strName;
            try
            {
                string[] splitStr = oriStr.Split(' ');
                string lastStr = splitStr[splitStr.Length - 1];

                // A name without spaces splits into one word equal to the whole name and is
                // returned unchanged.
                if (lastStr.Equals(strName))
                {
                    return;
                }
                else if (lastStr.Contains("(") == false && lastStr.Contains(")") == false)
                {
                    return;
                }
                else
                {
                    // Replace removes every occurrence of the space and last word, so "A (1) B
                    // (1)" becomes "A B".
                    oriStr = oriStr.Replace(" " + lastStr, "");
                }
            }
            catch (Exception e)
            {
            }
            // Only reached in the bracket case, or if an exception was caught, and writes the
            // result back through the ref parameter.
            strName = oriStr;
        }

        public bool bIsChangeResolution
        {
            get
            {
                // A missing previous or current resolution counts as a change.
                if (cbbxPreResolution == null || cbbxResolution == null)
                {
                    return true;
                }
                // Otherwise reports a change when the previous and current selections have
                // different Content.
                return !(cbbxPreResolution.Content == cbbxResolution.Content);
            }
        }

        public void SaveAction(VIEW.WINDOW.VideoSettingWindow.ProfileAction eAction)
        {

            // Only Create and Edit save anything; Unknow and Delete do nothing in this method.
            switch (eAction)
            {
                case VIEW.WINDOW.VideoSettingWindow.ProfileAction.Unknow:
                    {
                    }
                    break;
                case VIEW.WINDOW.VideoSettingWindow.ProfileAction.Create:
                case VIEW.WINDOW.VideoSettingWindow.ProfileAction.Edit:
                    {
                        // Creating and editing are saved through the same SaveProfile call.
                        SaveProfile();
                    }
                    break;
                case VIEW.WINDOW.VideoSettingWindow.ProfileAction.Delete:
                    break;


            }


        }

    }
}
