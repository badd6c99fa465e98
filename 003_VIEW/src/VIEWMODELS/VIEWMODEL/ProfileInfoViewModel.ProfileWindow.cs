/*
 * Loads a stored user profile into the profile editor by asking the controller which values the
 * current device supports, rebuilding each option collection from those values and preselecting
 * the entry that matches the profile, or a fallback entry when none does. Each block clears its
 * collection and selection, fills the collection, then picks a selection. Later blocks read
 * earlier results, so the order matters: the audio channel comes before the audio bitrate, the
 * codec before the resolution limit, and the bit depth, encoder and resolution before the frame
 * rate list. The method returns true only when every block finishes without an exception.
 */
using Controllayer;
using System;
using System.Collections.Generic;
using System.Linq;
using VIEWMODELS.VMPARAMETER;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;
using System.Windows;
using InfoTracker;
using CONSTANCES = Controllayer.REGISTRY.CONSTANCES;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class ProfileInfoViewModel : ViewModel
    {
        #region Method

        /// <summary>
        /// Takes the saved profile as input and writes to the view model's bindable collections and
        /// selected items; it does not change the profile itself.
        /// </summary>
        public bool SetProfileWindow(CREG_USER_PROFILE userPro)
        {
            bool bRet = false;
            try
            {
                bool bSel = false;
                // Both names start out equal here, so strOldProfileName keeps the name as it was
                // loaded while strProfileName may be edited afterwards.
                strOldProfileName = userPro.strProfileName;
                strProfileName = userPro.strProfileName;

                // The display name picks the device whose capabilities are queried; every
                // dictionary read below comes from this one query, apart from the codec list.
                SUPPORT_PARAM info = new SUPPORT_PARAM();
                info.strDisplayName = DeviceDisplayName;
                info.bIsFullRangeFrameRate = true;
                
                object objSupportParam = info;
                // The command fills the object passed by ref, and the cast on the next line reads
                // the filled result back into info.
                CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SUPPORT_VALUES, ref objSupportParam);
                info = (SUPPORT_PARAM)objSupportParam;

                #region 视频文件格式
                bSel = false;
                // Clearing the collection and nulling the selection first means no entry or
                // selection from a previously loaded profile survives the rebuild.
                this.obcComboBoxFormat.Clear();
                this.cbbxFormat = null;
                foreach (KeyValuePair<string, int> item in info.dicFormatSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxFormat.Add(temp2);

                    if (item.Value == (int)userPro.eFormat)
                    {
                        this.cbbxFormat = temp2;
                        bSel = true;
                    }
                }
                // When the device reports no formats, one ".mp4" entry is added so the list is
                // never empty, and the check below then selects it.
                if (obcComboBoxFormat.Count <= 0)
                {
                    ComboBoxItemData tempvalue = new ComboBoxItemData();
                    tempvalue.Content = ".mp4";
                    tempvalue.Tag = "0";
                    this.obcComboBoxFormat.Add(tempvalue);
                }
                if (!bSel && obcComboBoxFormat.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxFormat = obcComboBoxFormat.First<ComboBoxItemData>();
                }
                #endregion


                #region 视频码率
                // Finds the largest supported video bitrate to use as the upper limit; for values
                // 4000, 8000 and 6000 the result is 8000, and an empty dictionary leaves it at 0.
                int nMaximum = 0;
                foreach (KeyValuePair<string, int> item in info.dicVideoBitRateSupport)
                {
                    if (nMaximum <= item.Value)
                    {
                        nMaximum = item.Value;
                    }
                }
                this.nVideoBitrateLimitation = nMaximum;
                // The profile bitrate is assigned as stored; this block does not clamp it against
                // the limit set just above.
                this.nVideoBitrate = userPro.nVideoBitrate;
                #endregion

                #region 音频支道
                bSel = false;
                this.obcComboBoxAudioChannel.Clear();
                this.cbbxAudioChannel = null;
                // Each entry's key is shown to the user and its value becomes the Tag, which is
                // compared with the profile's channel count.
                foreach (KeyValuePair<string, int> item in info.dicAudioChannelSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxAudioChannel.Add(temp2);
                    if (item.Value == userPro.nAudioChannel)
                    {
                        this.cbbxAudioChannel = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && obcComboBoxAudioChannel.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxAudioChannel = obcComboBoxAudioChannel.First<ComboBoxItemData>();
                }
                #endregion

                #region 音频码率
                bSel = false;
                this.obcComboBoxAudioBitRate.Clear();
                this.cbbxAudioBitRate = null;
                foreach (KeyValuePair<string, int> item in info.dicAudioBitRateSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    // This reads the audio channel selection made in the block above, so the
                    // channel block must run first; when that tag is 6, the label shows the value
                    // times 6 (128 displays as "768 kbps") while the Tag keeps the unscaled 128
                    // for matching and saving.
                    if (Convert.ToInt32(cbbxAudioChannel.Tag) == 6)
                    {
                        temp2.Content = string.Format("{0} kbps", item.Value * 6);
                    }
                    else
                    {
                        temp2.Content = item.Key;
                    }
                    temp2.Tag = item.Value;
                    this.obcComboBoxAudioBitRate.Add(temp2);
                    if (item.Value == userPro.nAudioBitrate)
                    {
                        this.cbbxAudioBitRate = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && obcComboBoxAudioBitRate.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxAudioBitRate = obcComboBoxAudioBitRate.First<ComboBoxItemData>();
                }
                #endregion

                #region H264 Level
                bSel = false;
                obcComboBoxLevel.Clear();
                cbbxLevel = null;
                foreach (KeyValuePair<string, int> item in info.dicH264LevelSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxLevel.Add(temp2);

                    // The preselection here compares each level with the level_42 constant instead
                    // of a profile field, so the stored profile does not decide the chosen level.
                    if (Convert.ToUInt64(item.Value) == Convert.ToUInt64(CONSTANCES.GARVIDEX_PROFILE_H264_LEVEL.level_42))
                    {
                        this.cbbxLevel = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && null != obcComboBoxLevel && obcComboBoxLevel.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    cbbxLevel = obcComboBoxLevel.First<ComboBoxItemData>();
                }
                #endregion

                #region GOP
                bSel = false;
                this.obcComboBoxGOP.Clear();
                this.cbbxGOP = null;
                foreach (KeyValuePair<string, int> item in info.dicGOPSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxGOP.Add(temp2);

                    if (item.Value == userPro.nVideoGOP)
                    {
                        this.cbbxGOP = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && null != obcComboBoxGOP && obcComboBoxGOP.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxGOP = obcComboBoxGOP.First<ComboBoxItemData>();
                }
                #endregion

                #region 音频格式
                bSel = false;
                this.obcComboBoxAudioFormat.Clear();
                this.cbbxAudioFormat = null;
                foreach (KeyValuePair<string, int> item in info.dicAudioFormatSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxAudioFormat.Add(temp2);
                    if (item.Value == userPro.nAudioFormat)
                    {
                        this.cbbxAudioFormat = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && null != obcComboBoxAudioFormat && obcComboBoxAudioFormat.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxAudioFormat = obcComboBoxAudioFormat.First<ComboBoxItemData>();
                }
                #endregion

                #region 视频编码器
                // The profile's encoder is kept in m_eEncoder, apart from the combo box selection
                // that is built next.
                m_eEncoder = userPro.eEncoder;
                bSel = false;
                this.obcComboBoxEncoder.Clear();
                this.cbbxEncoder = null;
                string strDefault = string.Empty;
                // The default label prefix is only prepared when more than one encoder exists;
                // with a single encoder no entry is marked.
                if (info.dicHwEncodeSupport.Count() > 1)
                {
                    strDefault = string.Format("{0} - ", Application.Current.FindResource("LAB_DEFAULT") as string);
                }
                foreach (KeyValuePair<string, uint> item in info.dicHwEncodeSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = string.Format("{0}{1}", strDefault, item.Key);
                    temp2.Tag = item.Value;
                    this.obcComboBoxEncoder.Add(temp2);
                    if (Convert.ToUInt64(item.Value) == Convert.ToUInt64(userPro.eEncoder))
                    {
                        this.cbbxEncoder = temp2;
                        bSel = true;
                    }
                    // Clearing the prefix after the first pass means only the first encoder gets
                    // it; for encoders A and B the labels become "<default text> - A" and "B".
                    strDefault = string.Empty;//在指定编码器后面使用
                }
                if (!bSel && null != obcComboBoxEncoder && obcComboBoxEncoder.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxEncoder = obcComboBoxEncoder.First<ComboBoxItemData>();
                }
                #endregion

                #region 視訊編碼器
                bSel = false;
                this.obcComboBoxCodec.Clear();
                this.cbbxCodec = null;

                // The codec list and the resolution limit further down are both looked up with the
                // profile's encoder type, not with the encoder picked in the combo box.
                int nEncoderType = Convert.ToInt32(userPro.eEncoder);
                // This call fills info.dicCodecSupport for the given encoder through the ref
                // parameter, so the loop below reads codecs that match that encoder.
                CControllayer.Singleton.GetHwEncodeCodecSupport(nEncoderType, ref info);

                foreach (KeyValuePair<string, int> item in info.dicCodecSupport)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxCodec.Add(temp2);
                    if (item.Value == userPro.nCodecType)
                    {
                        this.cbbxCodec = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && null != obcComboBoxCodec && obcComboBoxCodec.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxCodec = obcComboBoxCodec.First<ComboBoxItemData>();
                }
                #endregion

                bSel = false;
                // The H264 list is rebuilt by UpdateH264ComboBoxList and then searched by Tag, and
                // the loop stops at the first match.
                UpdateH264ComboBoxList();
                cbbxH264 = null;
                foreach (ComboBoxItemData item in obcComboBoxH264)
                {
                    if ((int)userPro.eH264Profile == (int)item.Tag)
                    {
                        cbbxH264 = item;
                        bSel = true;
                        break;
                    }
                }
                // Unlike most blocks, the fallback here takes the last H264 entry rather than the
                // first.
                if (false == bSel && 0 < obcComboBoxH264.Count)
                {
                    cbbxH264 = obcComboBoxH264.Last<ComboBoxItemData>();
                }

                #region H264 quality
                bSel = false;
                obcComboBoxH264Quality.Clear();
                cbbxH264Quality = null;
                foreach (KeyValuePair<string, int> item in info.dicH264Quality)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxH264Quality.Add(temp2);
                    if (item.Value == (int)userPro.eH264Quality)
                    {
                        this.cbbxH264Quality = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && null != obcComboBoxH264Quality && obcComboBoxH264Quality.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxH264Quality = obcComboBoxH264Quality.First<ComboBoxItemData>();
                }
                #endregion

                #region Nvidia quality
                bSel = false;
                this.obcComboBoxNvidiaQuality.Clear();
                this.cbbxNvidiaQuality = null;
                foreach (KeyValuePair<string, int> item in info.dicNvidiaQuality)
                {
                    ComboBoxItemData temp2 = new ComboBoxItemData();
                    temp2.Content = item.Key;
                    temp2.Tag = item.Value;
                    this.obcComboBoxNvidiaQuality.Add(temp2);
                    if (item.Value == (int)userPro.eNvidiaQuality)
                    {
                        this.cbbxNvidiaQuality = temp2;
                        bSel = true;
                    }
                }
                if (!bSel && null != obcComboBoxNvidiaQuality && obcComboBoxNvidiaQuality.Count > 0)// 無指定CONFIG檔值則選第一個
                {
                    this.cbbxNvidiaQuality = obcComboBoxNvidiaQuality.First<ComboBoxItemData>();
                }
                #endregion

                #region Bit depth
                bSel = false;
                // After the list is rebuilt, a matching bit depth only sets m_eBitDepth and
                // refreshes the fps list; no combo box selection is assigned in this block.
                UpdateBitDepthComboBoxList();
                foreach (ComboBoxItemData item in this.obcComboBoxBitDepth)//根據xml選擇
                {
                    if (userPro.nBitDepth == (int)item.Tag)
                    {
                        m_eBitDepth = (CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH)Convert.ToUInt32(userPro.nBitDepth);
                        bSel = true;
                        UpdateFpsList();
                        break;
                    }
                }
                if (false == bSel && 0 < obcComboBoxBitDepth.Count)//沒選中，重選第一個
                {
                    // With no match, the first entry's Tag becomes the bit depth, and the fps list
                    // is refreshed the same way as in the matched case.
                    m_eBitDepth = (CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH)Convert.ToInt32(obcComboBoxBitDepth.First<ComboBoxItemData>().Tag);
                    UpdateFpsList();
                }
                #endregion

                #region 视频分辨率
                int nMaxW = 0;
                int nMaxH = 0;
                // The codec selection from the codec block is read here, so that block must have
                // run before this one.
                int nCodecType = Convert.ToInt32(this.cbbxCodec.Tag);
                // Fills nMaxW and nMaxH with the largest size the encoder and codec allow; a false
                // result or a zero width or height means no limit is applied below.
                bool bMaxResolution = Controllayer.CControllayer.Singleton.GetHwEncodeSupportMaxResolution(DeviceDisplayName, nEncoderType, nCodecType, ref nMaxW, ref nMaxH);

                m_nResolutionMode = userPro.nResolutionMode;
                // Mode 2 takes a free-form "WxH" string from the profile instead of choosing from
                // the device list, so the resolution collection is neither cleared nor refilled in
                // this branch.
                if (nResolutionMode == 2)
                {
                    try
                    {
                        // A string that does not split into exactly two parts leaves the previous
                        // width and height unchanged, and a parse error is swallowed, which can
                        // leave the width updated but not the height.
                        string[] arrayResolution = userPro.strResolution.Split('x');
                        if (arrayResolution.Count() == 2)
                        {
                            m_nResolutionW = int.Parse(arrayResolution[0]);
                            m_nResolutionH = int.Parse(arrayResolution[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // A custom size larger than the encoder limit assigns nothing, so
                    // cbbxResolution keeps whatever value it held before this call.
                    if (!bMaxResolution || nMaxH == 0 || nMaxW == 0 || (nResolutionW <= nMaxW && nResolutionH <= nMaxH))
                    {
                        ComboBoxItemData temp2 = new ComboBoxItemData();
                        temp2.Content = nResolutionW + "x" + nResolutionH;
                        // The Tag is always written with the larger side first, so the content
                        // "1080x1920" gets the Tag "1920x1080"; this matches the key format used
                        // by the fps lookup below.
                        temp2.Tag = (nResolutionW >= nResolutionH) ? nResolutionW + "x" + nResolutionH : nResolutionH + "x" + nResolutionW;
                        this.cbbxResolution = temp2;
                    }
                }
                else
                {
                    bSel = false;
                    this.obcComboBoxResolution.Clear();
                    this.cbbxResolution = null;

                    foreach (sResolutionFps item in info.ProfileResolutionFpsSupportList)
                    {
                        // Sizes above the encoder limit are left out of the list; with a limit of
                        // 1920x1080, a 3840x2160 entry is skipped.
                        if (!bMaxResolution || nMaxH == 0 || nMaxW == 0 || ((int)item.unWidth <= nMaxW && (int)item.unHeight <= nMaxH))
                        {
                            ComboBoxItemData temp2 = new ComboBoxItemData();
                            // Mode 0 shows the size as listed and mode 1 shows the swapped string,
                            // while the Tag always keeps the listed form.
                            temp2.Content = nResolutionMode == 0 ? item.strResolution : nResolutionMode == 1 ? item.strResolution_Oppsite : item.strResolution;
                            temp2.Tag = item.strResolution;
                            this.obcComboBoxResolution.Add(temp2);
                            // An exact match with the profile string, ignoring case, always wins,
                            // even when a 1920x1080 entry was preselected earlier in the loop.
                            if (temp2.Content.ToString().Equals(userPro.strResolution, StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.cbbxResolution = temp2;
                                bSel = true;
                            }
                            else if (!bSel)
                            {
                                // Until an exact match turns up, the first 1920x1080 or 1080x1920
                                // entry serves as a provisional choice.
                                if ("1920x1080" == temp2.Content.ToString() || "1080x1920" == temp2.Content.ToString())
                                {
                                    this.cbbxResolution = temp2;
                                    bSel = true;
                                }
                            }
                        }
                    }

                    if (!bSel && obcComboBoxResolution.Count > 0)
                    {
                        // With neither an exact match nor a 1080p entry, the last listed
                        // resolution is chosen.
                        this.cbbxResolution = obcComboBoxResolution.Last<ComboBoxItemData>();
                    }
                }
                #endregion
                #region 视频帧率，音视频同步
                bSel = false;
                obcComboBoxFramRate.Clear();
                cbbxFramRate = null;

                //備份ProfileResolutionFpsSupportList, 記錄幀率不支持,but Resolution Support
                m_ProfileResolutionFpsSupportList = info.ProfileResolutionFpsSupportList.ConvertAll(item =>
                          new sResolutionFps
                          {
                              unWidth = item.unWidth,
                              unHeight = item.unHeight,
                              nFpsList = new List<int>(item.nFpsList)
                          }
                          );

                // The member copy was built with new fps lists, so changes made to
                // m_ProfileResolutionFpsSupportList do not reach
                // info.ProfileResolutionFpsSupportList, which the check below still tests.
                RemoveUnsupportedFramerate();

                // Picks the resolution whose frame rates are listed, falling back in order: the
                // selected Tag, then 1920x1080, 1280x720 and 800x600, then the last entry; the
                // initial "1920x1080" stays when the list is empty.
                string strResolution = "1920x1080";
             
                // For example, if the selected Tag is missing from the member list, 1920x1080 is
                // also missing and 1280x720 is present, strResolution becomes "1280x720".
                if (cbbxResolution != null && m_ProfileResolutionFpsSupportList.Exists(x => x.strResolution.Equals(m_cbbxResolution.Tag.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    strResolution = m_cbbxResolution.Tag.ToString();
                }
                else if (m_ProfileResolutionFpsSupportList.Exists(x => x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)))
                {
                    strResolution = "1920x1080";
                }
                else if (m_ProfileResolutionFpsSupportList.Exists(x => x.strResolution.Equals("1280x720", StringComparison.InvariantCultureIgnoreCase)))
                {
                    strResolution = "1280x720";
                }
                else if (m_ProfileResolutionFpsSupportList.Exists(x => x.strResolution.Equals("800x600", StringComparison.InvariantCultureIgnoreCase)))
                {
                    strResolution = "800x600";
                }
                else if (m_ProfileResolutionFpsSupportList.Count() > 0 && m_ProfileResolutionFpsSupportList.LastOrDefault() != null)
                {
                    strResolution = m_ProfileResolutionFpsSupportList.LastOrDefault().strResolution;
                }
                // Frame rates are only filled in when a resolution is selected and the chosen
                // string appears in the unmodified list; the entry is then read from the member
                // copy.
                if (cbbxResolution != null && info.ProfileResolutionFpsSupportList.Exists(x => x.strResolution.Equals(strResolution, StringComparison.InvariantCultureIgnoreCase)))
                {
                    sResolutionFps resolutionFps = m_ProfileResolutionFpsSupportList.Find(x => x.strResolution.Equals(strResolution, StringComparison.InvariantCultureIgnoreCase));
                    if (resolutionFps != null)
                    {
                        List<int> lsFps = resolutionFps.nFpsList;
                        foreach (int item in lsFps)
                        {
                            try
                            {
                                ComboBoxItemData temp2 = new ComboBoxItemData();
                                // The label comes from the FRAME_RATE enum description for the raw
                                // value, while the Tag keeps the raw integer used for matching and
                                // saving.
                                temp2.Content = EnumHelper.GetDescription((CONSTANCES.FRAME_RATE)item);
                                temp2.Tag = item;
                                bool bExtra = true;
                                if (null != cbbxEncoder)
                                {
                                    // Each rate is checked against the selected encoder, the
                                    // current bit depth and the chosen width and height; when no
                                    // encoder is selected, every rate is kept.
                                    bExtra = IsAcceptableFramerate(Convert.ToInt32(cbbxEncoder.Tag), Convert.ToInt32(m_eBitDepth), (int)resolutionFps.unWidth, (int)resolutionFps.unHeight, Convert.ToInt32(temp2.Tag));
                                }
                                if (bExtra)
                                {
                                    this.obcComboBoxFramRate.Add(temp2);
                                    if (item == userPro.nFPS)
                                    {
                                        this.cbbxFramRate = temp2;
                                        bSel = true;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one rate is logged and only that rate is skipped;
                                // the loop goes on with the rest.
                                CAVerDebug.Log(ex.Message);
                            }
                        }
                        // The VRR entry is added after the fixed rates with Tag 0, and it is
                        // selected only when the profile stores 0 and no fixed rate has matched.
                        if (bSupportVrr)
                        {
                            ComboBoxItemData temp2 = new ComboBoxItemData();
                            temp2.Content = Application.Current.FindResource("LAB_VRR_FPS_VRR") as string;
                            temp2.Tag = 0;
                            this.obcComboBoxFramRate.Add(temp2);
                            if (!bSel && userPro.nFPS == (int)temp2.Tag)
                            {
                                this.cbbxFramRate = temp2;
                                bSel = true;
                            }
                        }
                    }
                }
                if (!bSel && obcComboBoxFramRate.Count > 0)
                {
                    // With no match, the last entry in the list is chosen, which is the VRR entry
                    // whenever that one was added.
                    this.cbbxFramRate = obcComboBoxFramRate.Last<ComboBoxItemData>();
                }
                #endregion
                // Reached only when every block completed; an exception in any block skips all
                // later blocks.
                bRet = true;
            }
            catch (Exception ex)
            {
                // On failure the collections keep whatever the interrupted block had filled so
                // far, and the message is logged.
                bRet = false;
                CAVerDebug.Log(ex.Message);
            }
            return bRet;

        }

        #endregion
    }
}
