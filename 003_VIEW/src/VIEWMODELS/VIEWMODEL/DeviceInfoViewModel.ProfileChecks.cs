/*
 * Builds the encoding profile (resolution, fps, bitrates, encoder, codec, bit depth) used to
 * record, stream and preview one capture device, and exposes the quality-mode flags the UI binds
 * to. GetCurPrevProfile picks a profile by nRecAirMultiAir, drawing on GetCurRecProfile and
 * GetCurAirProfile. In auto mode, GetCurRecProfile starts from the controller's high, mid or low
 * preset chosen by cbbxQuality.Tag, then runs the CheckAvailable* helpers so the encoder, codec
 * and bit depth fall back to what the hardware reports. Bitrate is derived from pixel count and
 * fps by GetCustomVideoBitrate, with HEVC and AMD adjustments. Each Get method stores the last
 * resolution and fps in shared fields, and the preview path refreshes the HDR-profile flag and
 * passes the values to GAHeader.
 */
using AVerFileManager;
using Controllayer;
using Controllayer.GraphManagerParam;
using Controllayer.REGISTRY.CONSTANCES;
using InfoTracker;
using Newtonsoft.Json;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    #region DeviceInfoViewModel 的定義
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        #region variable

        #region Backup Quality self
        public bool IsBackupQualitySelf
        {
            get { return m_bIsBackupQualitySelf; }
            set
            {
                m_bIsBackupQualitySelf = value;
                this.OnPropertyChanged("IsBackupQualitySelf");
            }
        }
        #endregion
        #region Stream Quality Enable To Delete
        public bool IsStreamQualityEnableToDelete
        {
            get { return m_bIsStreamQualityEnableToDelete; }
            set
            {
                m_bIsStreamQualityEnableToDelete = value;
                this.OnPropertyChanged("IsStreamQualityEnableToDelete");
            }
        }
        #endregion
        #region Stream Auto Quality
        public bool IsStreamQualitySelf
        {
            get { return m_bIsStreamQualitySelf; }
            set
            {
                m_bIsStreamQualitySelf = value;
                this.OnPropertyChanged("IsStreamQualitySelf");
            }
        }
        #endregion
        #region Backup Quality Enable To Delete
        public bool IsBackupQualityEnableToDelete
        {
            get { return m_bIsBackupQualityEnableToDelete; }
            set
            {
                m_bIsBackupQualityEnableToDelete = value;
                this.OnPropertyChanged("IsBackupQualityEnableToDelete");
            }
        }
        #endregion
        #region Record Quality self
        /// <summary>
        /// False selects the auto-quality path in GetCurRecProfile, where presets are picked by
        /// cbbxQuality.Tag; true takes the user-defined profile from GetCurrentProfilInfo.
        /// </summary>
        public bool IsRecQualitySelf
        {
            get { return m_bIsRecQualitySelf; }
            set
            {
                m_bIsRecQualitySelf = value;
                this.OnPropertyChanged("IsRecQualitySelf");
            }
        }
        #endregion
        #region Record Quality Enable To Delete
        public bool IsRecQualityEnableToDelete
        {
            get { return m_bIsRecQualityEnableToDelete; }
            set
            {
                m_bIsRecQualityEnableToDelete = value;
                this.OnPropertyChanged("IsRecQualityEnableToDelete");
            }
        }
        #endregion

        #region IsInListWebcamEnableToAddProfile
        /// <summary>
        /// Fixed at true, with no setter and no change notification, so bindings always see it
        /// enabled.
        /// </summary>
        public bool IsInListWebcamEnableToAddProfile
        {
            get
            {
                return true;
            }
        }
        #endregion
        #endregion


        #region GetCustomVideoBitrate
        /// <summary>
        /// Picks a video bitrate in kbps for a "WxH" resolution and an fps. It builds a ladder of
        /// Mbps steps and computes a required minimum from dBaseVideoBitrateValue times the pixel
        /// count, scaled up above 60 fps. It returns the first ladder entry at or above that
        /// minimum. Returns -1 when no entry is large enough or anything throws, and never more
        /// than 150000; callers keep their old bitrate unless the result is above 0.
        /// </summary>
        public int GetCustomVideoBitrate(string strResolution, int _nFPS)
        {
            // This start value is replaced on every path inside the try, either by a ladder entry
            // or by -1.
            int nVideoBitrateKbps = 60 * 1000;

            try
            {
                Dictionary<string, int> dicBitrate = new Dictionary<string, int>();

                // The ladder runs from 0.3 to 500 Mbps: steps of 0.1 below 1, 0.5 below 9, 1 below
                // 20, then 10. Each entry maps a label such as "0.3 Mbps" to its kbps value (300).
                float fMaxValue = 500.0f;
                for (float fValue = 0.3f; fValue <= fMaxValue; )
                {
                    int nBitrate = (int)(fValue * 1000);
                    // The label is rounded to two decimals to hide small float accumulation
                    // errors; the kbps value is truncated from the raw float.
                    double d = Math.Round(fValue, 2, MidpointRounding.AwayFromZero);
                    var strFormat = d.ToString() + " Mbps";
                    dicBitrate.Add(strFormat, nBitrate);
                    if (fValue < 1.0f)
                    {
                        fValue += 0.1f;
                    }
                    else if (fValue < 9.0f)
                    {
                        fValue += 0.5f;
                    }
                    else if (fValue < 20.0f)
                    {
                        fValue += 1.0f;
                    }
                    else
                    {
                        fValue += 10.0f;
                    }
                }

                Dictionary<string, int> dic = dicBitrate;

                // The first number of the resolution goes into nShortLength and the second into
                // nLongLength. The defaults are 1920x1080 at 60 fps.
                int nShortLength = 1920;
                int nLongLength = 1080;
                int nFPS = 60;
                // A missing resolution, or one without 'x', becomes 1920x1080. If either part
                // fails to parse, the defaults above stay, and an fps of 0 or less keeps 60.
                if (string.IsNullOrWhiteSpace(strResolution) || !strResolution.Contains("x"))
                {
                    strResolution = "1920x1080";
                }
                string[] arryStr = strResolution.Split('x');
                if (arryStr != null && arryStr.Count() == 2)
                {
                    int nParse0 = 0;
                    int nParse1 = 0;
                    if (Int32.TryParse(arryStr[0], out nParse0) && Int32.TryParse(arryStr[1], out nParse1))
                    {
                        nShortLength = nParse0;
                        nLongLength = nParse1;
                    }
                }
                if (_nFPS > 0)
                {
                    nFPS = _nFPS;
                }

                // Worked example above 60 fps: the factor is truncated to two decimals. At 120
                // fps, (2−1)/3+1 = 1.333 becomes 133/100 = 1.33. At 144 fps the factor is 1.46. At
                // 60 fps or less the limit is not scaled.
                double dLimit = dBaseVideoBitrateValue * nShortLength * nLongLength;
                if (nFPS > 60)
                {
                    dLimit = dLimit * (int)(100.0 * ((nFPS / 60.0 - 1) / 3 + 1)) / 100.0;
                }

                // A default KeyValuePair has Value 0. So when no entry reaches the limit, the else
                // branch returns -1.
                var kvp = dic.Where(x => x.Value > 0 && x.Value >= dLimit).FirstOrDefault();
                if (kvp.Value > 0)
                {
                    nVideoBitrateKbps = kvp.Value;
                }
                else
                {
                    nVideoBitrateKbps = -1;
                }
            }
            catch (Exception)
            {
                nVideoBitrateKbps = -1;
            }
            // The clamp runs after the try, so a pick such as 200000 kbps is returned as 150000;
            // -1 passes through unchanged.
            if (nVideoBitrateKbps > 150 * 1000)
            {
                nVideoBitrateKbps = 150 * 1000;
            }

            return nVideoBitrateKbps;
        }
        #endregion

        /// <summary>
        /// Changes nFps in place only for the AV1 encoder: it caps fps at 144, and for 10-bit at
        /// 3840x2160 or larger it caps at 30. For example, "3840x2160" at 10-bit and 60 fps becomes
        /// 30. Other encoders are untouched, and an unparsable resolution skips only the 4K check.
        /// </summary>
        public void CheckAcceptableFps(GARVIDEX_ENCODE_TYPE eEncoder, GARVIDEX_ENCODE_BIT_DEPTH eBitDepth, string strResolution, ref int nFps)
        {
            if (GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_AV1_AVER == eEncoder)
            {
                if (nFps > 144)
                {
                    nFps = 144;
                }
                if (eBitDepth == GARVIDEX_ENCODE_BIT_DEPTH.GARVIDEX_ENCODE_BIT_DEPTH_10 && !string.IsNullOrWhiteSpace(strResolution) && strResolution.Contains("x"))
                {
                    string[] arryStr = strResolution.Split('x');
                    if (arryStr != null && arryStr.Count() == 2)
                    {
                        int nParse0 = 0;
                        int nParse1 = 0;
                        if (Int32.TryParse(arryStr[0], out nParse0) && Int32.TryParse(arryStr[1], out nParse1))
                        {
                            if (nParse0 >= 3840 && nParse1 >= 2160 && nFps > 30)
                            {
                                nFps = 30;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the codec, bit depth and matching profile for an encoder index. The incoming
        /// eCodec and eBitDepth are not used as a starting point. It starts from HEVC 10-bit when
        /// HDR is wanted, else AVC 8-bit, then narrows to hardware support. HDR is wanted only when
        /// PIP is unsupported, the display name lacks the fixed identifier, the registry video
        /// format is 10-bit and bSupportMain10 is true.
        /// </summary>
        public void CheckAvailableCodecAndBitdepth(int nEncoder, ref GARVIDEX_ENCODE_CODEC_TYPE eCodec, ref GARVIDEX_ENCODE_BIT_DEPTH eBitDepth, ref GARVIDEX_PROFILE_H264_PROFILE eProfile, bool bSupportMain10 = false)
        {
            GARVIDEX_ENCODE_CODEC_TYPE eTempCodec;
            GARVIDEX_ENCODE_BIT_DEPTH eTempBitDepth;
            bool bShouldSupportHdr = false;
            /// HDR 裡 隔空也有排除webcam 拿webcam做PipGraph才能擷取hdr 即便做了pippassthrough還是會走autoMainGraph
            if (!CRecMain.Singleton.SupportPIP && !this.DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
            {
                object objVideoFormat = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                if (objVideoFormat != null && CControllayer.Singleton.Is10bitVideoFormat((AVER_VIDEO_FORMAT)(Convert.ToUInt32(objVideoFormat))))
                {
                    if (bSupportMain10)
                    {
                        bShouldSupportHdr = true;
                    }
                }
            }

            if (bShouldSupportHdr)
            {
                eTempCodec = GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC;
                eTempBitDepth = GARVIDEX_ENCODE_BIT_DEPTH.GARVIDEX_ENCODE_BIT_DEPTH_10;
            }
            else
            {
                eTempCodec = GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_AVC;
                eTempBitDepth = GARVIDEX_ENCODE_BIT_DEPTH.GARVIDEX_ENCODE_BIT_DEPTH_8;
            }

            // The codec must be settled first, because the bit-depth support is queried for that
            // codec.
            CheckAvailableCodec(nEncoder, ref eTempCodec);
            CheckAvailableBitDepth(nEncoder, (int)eTempCodec, ref eTempBitDepth);

            // The profile follows the final pair: any 10-bit gives Main 10, 8-bit HEVC gives Main,
            // and anything else gives High.
            if (eTempBitDepth == GARVIDEX_ENCODE_BIT_DEPTH.GARVIDEX_ENCODE_BIT_DEPTH_10)
            {
                eProfile = GARVIDEX_PROFILE_H264_PROFILE.REG_PROF646_MAIN_10_PROFILE;
            }
            else if (GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC == eTempCodec)
            {
                eProfile = GARVIDEX_PROFILE_H264_PROFILE.REG_PROF646_MAIN_PROFILE;
            }
            else
            {
                eProfile = GARVIDEX_PROFILE_H264_PROFILE.REG_PROF646_HIGH_PROFILE;
            }

            eCodec = eTempCodec;
            eBitDepth = eTempBitDepth;
        }

        /// <summary>
        /// Keeps eCodec if the controller lists it for this encoder and device; otherwise it takes
        /// the first listed codec. With an empty list, eCodec is left as passed in.
        /// </summary>
        public void CheckAvailableCodec(int nEncoder, ref GARVIDEX_ENCODE_CODEC_TYPE eCodec)
        {
            GARVIDEX_ENCODE_CODEC_TYPE eTempCodec = eCodec;
            SUPPORT_PARAM oSupportParam = new SUPPORT_PARAM();
            oSupportParam.strDisplayName = this.DeviceDisplayName;
            CControllayer.Singleton.GetHwEncodeCodecSupport(nEncoder, ref oSupportParam);

            bool bIsSupport = false;
            foreach (var kv in oSupportParam.dicCodecSupport)
            {
                if (kv.Value == (int)eTempCodec)
                {
                    bIsSupport = true;
                    break;
                }
            }
            if (!bIsSupport)
            {
                if (oSupportParam.dicCodecSupport.Count() > 0)
                {
                    eCodec = (GARVIDEX_ENCODE_CODEC_TYPE)oSupportParam.dicCodecSupport.First().Value;
                }
            }
        }

        /// <summary>
        /// Same rule for the bit depth, queried for the given encoder and codec. An empty list
        /// leaves eBitDepth unchanged.
        /// </summary>
        public void CheckAvailableBitDepth(int nEncoder, int nCodec, ref GARVIDEX_ENCODE_BIT_DEPTH eBitDepth)
        {
            GARVIDEX_ENCODE_BIT_DEPTH eTempBitDepth = eBitDepth;
            SUPPORT_PARAM oSupportParam = new SUPPORT_PARAM();
            oSupportParam.strDisplayName = this.DeviceDisplayName;
            CControllayer.Singleton.GetHwEncodeBitDepthSupport(nEncoder, nCodec, ref oSupportParam);

            bool bIsSupport = false;
            foreach (var kv in oSupportParam.dicBitDepthSupport)
            {
                if (kv.Value == (int)eTempBitDepth)
                {
                    bIsSupport = true;
                    break;
                }
            }
            if (!bIsSupport)
            {
                if (oSupportParam.dicBitDepthSupport.Count() > 0)
                {
                    eBitDepth = (GARVIDEX_ENCODE_BIT_DEPTH)oSupportParam.dicBitDepthSupport.First().Value;
                }
            }
        }

        /// <summary>
        /// Same rule for the encoder, compared as uint against the device's hardware-encoder list.
        /// An empty list leaves eEncoder as passed in.
        /// </summary>
        public void CheckAvailableEncoder(ref GARVIDEX_ENCODE_TYPE eEncoder)
        {
            GARVIDEX_ENCODE_TYPE eTempEncoder = eEncoder;
            SUPPORT_PARAM oSupportParam = new SUPPORT_PARAM();
            oSupportParam.strDisplayName = this.DeviceDisplayName;
            CControllayer.Singleton.GetHwEncodeSupport(ref oSupportParam);

            bool bIsSupport = false;
            foreach (var kv in oSupportParam.dicHwEncodeSupport)
            {
                if (kv.Value == (uint)eTempEncoder)
                {
                    bIsSupport = true;
                    break;
                }
            }
            if (!bIsSupport)
            {
                if (oSupportParam.dicHwEncodeSupport.Count() > 0)
                {
                    eEncoder = (GARVIDEX_ENCODE_TYPE)oSupportParam.dicHwEncodeSupport.First().Value;
                }
            }
        }

        /// <summary>    將該device支援的decoder列表記錄於DecoderInfoList    </summary>
        public void InitAllDecoderList()
        {
            // If the supported-format mask cannot be read or is zero, the method returns before
            // Clear, so DecoderInfoList keeps its previous entries.
            uint nSupportHwVideoFormat = 0;
            bool bRet = CControllayer.Singleton.GetSupportVideoFormat(DeviceDisplayName, ref nSupportHwVideoFormat);
            if (bRet == false || nSupportHwVideoFormat == 0)
            {
                return;
            }

            DecoderInfoList.Clear();
            // Each AVER_VIDEO_FORMAT value is treated as a bit flag. A value is tried when it
            // shares any bit with the mask, so a zero value never is.
            Array array = Enum.GetValues(typeof(AVER_VIDEO_FORMAT));
            foreach (var kp in array)
            {
                if (System.Convert.ToBoolean((uint)kp & nSupportHwVideoFormat))
                {
                    try
                    {
                        CAVerDebug.Log("[TestDecoder] [InitAllDecoderList] kp = {0}", Convert.ToUInt32(kp));
                        // The format is set before CMD_GET_DECODE_SUPPORT is issued, so each
                        // decode-support query is made after its own format was applied.
                        CControllayer.Singleton.SetVideoFormat(DeviceDisplayName, Convert.ToUInt32(kp), CRecMain.Singleton.SupportPIP);

                        SUPPORT_PARAM para = new SUPPORT_PARAM();
                        para.strDisplayName = DeviceDisplayName;
                        object obj = para;
                        bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_DECODE_SUPPORT, ref obj);
                        // A format whose query fails or throws is skipped and gets no DecoderInfo
                        // entry.
                        if (bRet == false)
                        {
                            continue;
                        }

                        para = obj as SUPPORT_PARAM;

                        DecoderInfo stControl = new DecoderInfo();
                        stControl.Format = (AVER_VIDEO_FORMAT)kp;
                        stControl.param = para;
                        DecoderInfoList.Add(stControl);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Caps a resolution and fps for the AMD encoder and returns true only when it applied a
        /// cap. Above 1920×1080 pixels the pair becomes "1920x1080" at 60 fps; for example,
        /// "2560x1440" (3686400 pixels) at 30 fps becomes 1920x1080 at 60. Exactly 1920×1080 above
        /// 60 fps drops to 60. A string without 'x' returns false, and non-numeric parts make
        /// Convert.ToInt32 throw.
        /// </summary>
        public bool LimitForAmd(ref string strResolution, ref Int32 nFps)
        {
            bool bIs4kLimit = false;
            string[] tmp = strResolution.Split('x');
            if (tmp.Count() == 2)
            {
                Int64 nTotalResoultionPixel = System.Convert.ToInt32(tmp[0]) * System.Convert.ToInt32(tmp[1]);
                if (nTotalResoultionPixel > 1920 * 1080)
                {
                    strResolution = "1920x1080";
                    nFps = 60;
                    bIs4kLimit = true;
                }
                else if (nTotalResoultionPixel == 1920 * 1080 && nFps > 60)
                {
                    nFps = 60;
                    bIs4kLimit = true;
                }
            }

            return bIs4kLimit;
        }

        /// <summary>    Retrieves current record profile.    </summary>
        /// <returns>    The current record profile.    </returns>
        public Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE GetCurRecProfile()
        {
            // In auto mode, when cbbxQuality or its Tag is null, this blank profile is kept, with
            // only the audio and video input filled in below.
            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userPro = new Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE(false);
            if (this.IsRecQualitySelf == false)    //Auto profile 3.0 case
            {
                Controllayer.QUALITY_PARAM para = new Controllayer.QUALITY_PARAM();
                para.strDisplayName = this.DeviceDisplayName;
                para.bIsScreenCapture = this.IsScreenCapture;   // IsScreenCapture for CMD_GET_QUALITY case
                object obj = para;
                // For the device whose display name holds the fixed identifier, the quality query
                // runs once and is cached in PipParm. Later calls reuse the cached presets while
                // PipParm is non-null.
                if (this.DeviceDisplayName != null && this.DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    if (PipParm == null)
                    {
                        CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_QUALITY, ref obj);
                        para = obj as Controllayer.QUALITY_PARAM;

                        PipParm = para;
                    }
                    else
                    {
                        para = PipParm;
                    }
                }
                else
                {
                    CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_QUALITY, ref obj);
                    para = obj as Controllayer.QUALITY_PARAM;
                }

                if (this.cbbxQuality != null && this.cbbxQuality.Tag != null)
                {
                    // Tag 0 is the high preset, 1 mid and 2 low. Any other tag keeps the blank
                    // profile, which still goes through the encoder and codec checks below.
                    if (0 == System.Convert.ToInt32(this.cbbxQuality.Tag))
                    {
                        userPro = para.objHighQuality;
                        // bOptimalProfile is what later lets this preset use Main 10 when bIsHdr
                        // is set.
                        userPro.bOptimalProfile = true;
                        try
                        {
                            // The preset's resolution and fps are replaced by the device's
                            // registry values only in plain recording mode (nRecAirMultiAir 0), on
                            // a non-PIP setup with a scaler. A value is used only if it looks like
                            // "WxH" or is above 1 fps. Registry errors are swallowed, so the
                            // preset values stay.
                            if (!CRecMain.Singleton.SupportPIP && !this.DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") && this.bHasScaler && this.nRecAirMultiAir == 0)
                            {
                                object objFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                                object objResolution = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                                if (null != objResolution && null != objFPS)
                                {
                                    string strResolution = objResolution.ToString();
                                    int nFPS = System.Convert.ToInt32(objFPS);
                                    if (!string.IsNullOrWhiteSpace(strResolution) && strResolution.Contains("x"))
                                    {
                                        userPro.strResolution = strResolution;
                                    }
                                    if (nFPS > 1)
                                    {
                                        userPro.nFPS = nFPS;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else if (1 == System.Convert.ToInt32(this.cbbxQuality.Tag))
                    {
                        userPro = para.objMidQuality;
                        // Mid and low presets may carry 0 fps; in that case the registry fps is
                        // used if it is above 1.
                        if (userPro.nFPS == 0)
                        {
                            object objFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                            if (null != objFPS)
                            {
                                int nFPS = System.Convert.ToInt32(objFPS);
                                if (nFPS > 1)
                                {
                                    userPro.nFPS = nFPS;
                                }
                            }
                        }
                        CAVerDebug.Log("[TestProfile] resolution = {0} fps = {1}", userPro.strResolution, userPro.nFPS);
                    }
                    else if (2 == System.Convert.ToInt32(this.cbbxQuality.Tag))
                    {
                        userPro = para.objLowQuality;
                        if (userPro.nFPS == 0)
                        {
                            object objFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                            if (null != objFPS)
                            {
                                int nFPS = System.Convert.ToInt32(objFPS);
                                if (nFPS > 1)
                                {
                                    userPro.nFPS = nFPS;
                                }
                            }
                        }
                    }
                    // Every preset is narrowed to hardware support in order: the encoder first,
                    // then the codec and bit depth for that encoder, which also resets the H.264
                    // profile. The quality value passes through unchanged.
                    GARVIDEX_ENCODE_TYPE eEncoder = userPro.eEncoder;
                    CheckAvailableEncoder(ref eEncoder);
                    userPro.eEncoder = eEncoder;

                    GARVIDEX_ENCODE_CODEC_TYPE eCodec = (GARVIDEX_ENCODE_CODEC_TYPE)(uint)userPro.nCodecType;
                    GARVIDEX_ENCODE_BIT_DEPTH eBitDepth = (GARVIDEX_ENCODE_BIT_DEPTH)(uint)userPro.nBitDepth;
                    GARVIDEX_PROFILE_H264_PROFILE eProfile = userPro.eH264Profile;
                    GARVIDEX_PROFILE_H264_QUALITY eQuality = userPro.eH264Quality;
                    /// HDR 裡 隔空也有排除webcam 拿webcam做PipGraph才能擷取hdr
                    bool bSupportMain10 = false;
                    if (!CRecMain.Singleton.SupportPIP && !this.DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                    {
                        // IsRecQualitySelf is always false in this branch, so Main 10 is allowed
                        // only for the optimal high preset with bIsHdr set.
                        if (IsRecQualitySelf || userPro.bOptimalProfile)
                        {
                            if (bIsHdr)
                            {
                                bSupportMain10 = true;
                            }
                        }
                    }

                    CheckAvailableCodecAndBitdepth((int)eEncoder, ref eCodec, ref eBitDepth, ref eProfile, bSupportMain10);
                    userPro.nCodecType = (int)eCodec;
                    userPro.nBitDepth = (int)eBitDepth;
                    userPro.eH264Profile = eProfile;
                    userPro.eH264Quality = eQuality;

                    ///20190131 cross check bitRate change begin                  
                    /// add Type 2
                    if (!CRecMain.Singleton.SupportPIP && !this.DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                    {
                        if (0 == System.Convert.ToInt32(this.cbbxQuality.Tag))
                        {
                            // For the high preset, the bitrate is recomputed from resolution and
                            // fps; the preset bitrate is kept when GetCustomVideoBitrate returns
                            // -1.
                            int nNewBitRate = GetCustomVideoBitrate(userPro.strResolution, userPro.nFPS);
                            if (nNewBitRate > 0)
                            {
                                userPro.nVideoBitrate = nNewBitRate;
                            }

                            // HEVC gets two thirds of the bitrate by integer division, for example
                            // 60000 becomes 40000 kbps. Values of 3 or less are left alone.
                            if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC && userPro.nVideoBitrate > 3)
                            {
                                userPro.nVideoBitrate = userPro.nVideoBitrate > 2 ? userPro.nVideoBitrate * 2 / 3 : 2;
                            }
                        }
                        else if (1 == System.Convert.ToInt32(this.cbbxQuality.Tag))
                        {
                            // Mid and low presets are capped at 60 fps, but their bitrate is not
                            // recomputed from the new fps.
                            if (userPro.nFPS > 60)
                            {
                                userPro.nFPS = 60;
                            }

                            if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC && userPro.nVideoBitrate > 3)
                            {
                                userPro.nVideoBitrate = userPro.nVideoBitrate > 2 ? userPro.nVideoBitrate * 2 / 3 : 2;
                            }
                        }
                        else if (2 == System.Convert.ToInt32(this.cbbxQuality.Tag))
                        {
                            if (userPro.nFPS > 60)
                            {
                                userPro.nFPS = 60;
                            }

                            if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC && userPro.nVideoBitrate > 3)
                            {
                                userPro.nVideoBitrate = userPro.nVideoBitrate > 2 ? userPro.nVideoBitrate * 2 / 3 : 2;
                            }
                        }
                    }
                    ///20190131 cross check bitRate change end

                    if (0 == System.Convert.ToInt32(this.cbbxQuality.Tag) && userPro.eEncoder == GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_AMD)
                    {
                        // For the high preset on the AMD encoder, LimitForAmd works on copies, so
                        // the profile changes only when a cap applied; the bitrate is then
                        // recomputed for the capped resolution and fps.
                        string strResolutionTemp = userPro.strResolution;
                        int nFpsTemp = userPro.nFPS;
                        bool bLimit = LimitForAmd(ref strResolutionTemp, ref nFpsTemp);
                        if (bLimit)
                        {
                            userPro.strResolution = strResolutionTemp;
                            userPro.nFPS = nFpsTemp;

                            if (bLimit)
                            {
                                int nNewBitRate = GetCustomVideoBitrate(userPro.strResolution, userPro.nFPS);
                                if (nNewBitRate > 0)
                                {
                                    userPro.nVideoBitrate = nNewBitRate;
                                }
                            }
                        }
                    }
                }
            }
            else    //user defined case
            {
                // In the user-defined case, the profile is pushed to the record-profile view
                // model, and its encoder is then taken from that view's encoder combo Tag,
                // replacing the stored one.
                userPro = GetCurrentProfilInfo();   //--> record profile

                if (this.vmRecordProfile != null)
                {
                    this.vmRecordProfile.SetProfileWindow(userPro);
                    if (this.vmRecordProfile.cbbxEncoder != null && this.vmRecordProfile.cbbxEncoder.Tag != null)
                    {
                        userPro.eEncoder = (GARVIDEX_ENCODE_TYPE)System.Convert.ToUInt64(this.vmRecordProfile.cbbxEncoder.Tag);
                    }
                }
            }

            // For UVC devices, or those with a UAC device, the selected audio input name is copied
            // into the profile unless it is HDMI or COMPONENT (compared after ToUpper).
            if (this.cbbxAudioInput != null && this.cbbxAudioInput.Content != null)
            {
                if (this.IsUVCDevice || this.HasUACDevice)
                {
                    if (!this.cbbxAudioInput.Content.ToString().ToUpper().Equals("HDMI") && !this.cbbxAudioInput.Content.ToString().ToUpper().Equals("COMPONENT"))
                    {
                        userPro.strAudioCapInput = this.cbbxAudioInput.Content.ToString();
                        CAVerDebug.Log("userPro.strAudioCapInput = {0}", userPro.strAudioCapInput);
                    }
                }
            }

            // A registry value of 0, or no value, maps to the primary video input; any other value
            // is cast directly. The unboxing cast needs the value boxed as uint, or it throws
            // InvalidCastException.
            object objRecordVideoInput = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT);

            if (objRecordVideoInput != null)
            {
                uint ui32RecordVideoInput = (uint)objRecordVideoInput;
                if (ui32RecordVideoInput == 0)
                {
                    userPro.eVideoInput = GARVIDEX_PROFILE_VIDEO_INPUT.REG_PROF398_VIDEO_INPUT_PRIMARY;
                }
                else
                {
                    userPro.eVideoInput = (GARVIDEX_PROFILE_VIDEO_INPUT)ui32RecordVideoInput;
                }
            }
            else
            {
                userPro.eVideoInput = GARVIDEX_PROFILE_VIDEO_INPUT.REG_PROF398_VIDEO_INPUT_PRIMARY;
            }

            // The final resolution and fps are kept in strLastResolution and nLastRecordFps; a
            // null profile stores "" and -1.
            if (userPro != null)
            {
                this.strLastResolution = userPro.strResolution;
                this.nLastRecordFps = userPro.nFPS;
            }
            else
            {
                this.strLastResolution = "";
                this.nLastRecordFps = -1;
            }

            return userPro;
        }
        /// <summary>    Retrieves current air profile.    </summary>
        /// <returns>    The current air profile.    </returns>
        public Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE GetCurAirProfile()
        {
            // Returns null when there is no stream-profile view model or it yields no profile;
            // GetCurPrevProfile then falls back to the record profile.
            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userPro = null;
            if (this.vmStreamProfile != null)
            {
                userPro = this.vmStreamProfile.GetCurProfile(false);
            }

            if (userPro != null)
            {
                // Audio input follows the same rule as in GetCurRecProfile: copied only for UVC or
                // UAC devices, and never for HDMI or COMPONENT.
                if (this.cbbxAudioInput != null && this.cbbxAudioInput.Content != null)
                {
                    if (this.IsUVCDevice || this.HasUACDevice)
                    {
                        if (!this.cbbxAudioInput.Content.ToString().ToUpper().Equals("HDMI") && !this.cbbxAudioInput.Content.ToString().ToUpper().Equals("COMPONENT"))
                        {
                            userPro.strAudioCapInput = this.cbbxAudioInput.Content.ToString();
                            CAVerDebug.Log("userPro.strAudioCapInput = {0}", userPro.strAudioCapInput);
                        }
                    }
                }
            }

            if (userPro != null)
            {
                // In mode 2 the profile goes through GetMultiStreamProfile before the last air
                // resolution and fps are stored. A null profile stores "" and -1.
                if (this.nRecAirMultiAir == 2)
                {
                    userPro = GetMultiStreamProfile(userPro);
                }
                this.strLastAirResolution = userPro.strResolution;
                this.nLastAirRecordFps = userPro.nFPS;
            }
            else
            {
                this.strLastAirResolution = "";
                this.nLastAirRecordFps = -1;
            }

            return userPro;
        }
        /// <summary>    Gets current preview profile.    </summary>
        public Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE GetCurPrevProfile()
        {
            // Chooses the preview profile by nRecAirMultiAir: 0 uses the record profile, 1 the
            // stream profile (or a combined backup and stream profile when StreamDump is set), and
            // 2 the multi-stream profile. Any other value keeps this blank profile.
            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userPro = new Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE(false);
            if (this.nRecAirMultiAir == 0)
            {
                userPro = GetCurRecProfile();
                // For a listed AVer webcam, the pending WebcamInList_strResolution is used once
                // and cleared, and the fps and resolution are then set from VideoFPS and
                // VideoResolution.
                if (IsInListWebcam && this.IsAVerDevice)
                {
                    if (!string.IsNullOrWhiteSpace(this.WebcamInList_strResolution) && this.WebcamInList_strResolution.Contains("x"))
                    {
                        userPro.strResolution = this.WebcamInList_strResolution;
                        this.WebcamInList_strResolution = "";
                    }
                    userPro.nFPS = this.VideoFPS;
                    userPro.strResolution = this.VideoResolution;
                }
                this.strLastResolution = userPro.strResolution;
                this.nLastRecordFps = userPro.nFPS;
                CAVerDebug.Log("GetCurRecProfile");
            }
            else if (this.nRecAirMultiAir == 1)
            {
                // Without StreamDump, the stream profile is used, with the record profile as a
                // fallback when it is null.
                if (!this.StreamDump)
                {
                    userPro = GetCurAirProfile();
                    if (userPro == null)
                    {
                        userPro = GetCurRecProfile();
                    }
                }
                else
                {
                    Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE streamPro = new Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE(false);
                    streamPro = GetCurAirProfile();
                    if (streamPro == null)
                    {
                        userPro = GetCurRecProfile();
                    }
                    else
                    {
                        // With StreamDump, the backup profile is the base. It takes the stream's
                        // fps if that is higher, and the stream's resolution if its pixel area is
                        // larger; for example, backup 1280x720@30 with stream 1920x1080@60 gives
                        // 1920x1080@60. userPro and backupPro are the same object. Both
                        // resolutions must be "WxH" with integer parts, or int.Parse throws.
                        Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE backupPro = GetCurrentBackupProfile();
                        userPro = backupPro;
                        if (backupPro.nFPS < streamPro.nFPS)
                        {
                            userPro.nFPS = streamPro.nFPS;
                        }

                        string strBackupResolution = backupPro.strResolution;
                        string strStreamResolution = streamPro.strResolution;

                        String[] BackupResolution = strBackupResolution.Split('x');
                        String[] StreamResolution = strStreamResolution.Split('x');

                        int nBackupResWidth = int.Parse(BackupResolution[0]);
                        int nBackupResHeight = int.Parse(BackupResolution[1]);
                        int nStreamResWidth = int.Parse(StreamResolution[0]);
                        int nStreamResHeight = int.Parse(StreamResolution[1]);

                        //the bigger of the backup and stream sizes
                        if (nBackupResWidth * nBackupResHeight < nStreamResWidth * nStreamResHeight)
                        {
                            userPro.strResolution = streamPro.strResolution;
                        }
                    }
                }
                this.strLastAirResolution = userPro.strResolution;
                CAVerDebug.Log("GetCurAirProfile");
            }
            else if (this.nRecAirMultiAir == 2)
            {
                userPro = GetCurAirProfile();
                if (userPro == null)
                {
                    userPro = GetCurRecProfile();
                }

                // Multi-stream forces stereo audio at a 128 audio bitrate before
                // GetMultiStreamProfile, including when the record profile was the fallback.
                userPro.nAudioChannel = 2;
                userPro.nAudioBitrate = 128;

                userPro = GetMultiStreamProfile(userPro);
                this.strLastAirResolution = userPro.strResolution;
            }
            if (userPro != null)
            {
                // On a PIP-capable setup not running the PIP graph, when the lowercase display
                // name contains the second fixed identifier and the mode is not multi-stream,
                // VideoResolution and VideoFPS replace the profile's values.
                if (this.m_bIsPIPGraph == false &&
                    CRecMain.Singleton.SupportPIP && this.DeviceDisplayName.ToLower().Contains("860bb310-5d01-11d0-bd3b-00a0c911ce86") && this.nRecAirMultiAir != 2)
                {
                    userPro.strResolution = this.VideoResolution;
                    userPro.nFPS = this.VideoFPS;
                }
            }


            // A non-null resolution without 'x' is replaced by VideoResolution if that is valid;
            // otherwise both are set to 1920x1080. A null resolution is left as is.
            if (userPro.strResolution != null && !userPro.strResolution.ToLower().Contains("x"))
            {
                if (VideoResolution != null && VideoResolution.Contains("x"))
                {
                    userPro.strResolution = VideoResolution;
                }
                else
                {
                    VideoResolution = "1920x1080";
                    userPro.strResolution = "1920x1080";
                }


            }

            try
            {
                // Slots 0–6 hold the fps, video bitrate, audio bitrate, resolution, and the
                // encoder, codec and bit-depth descriptions; the other 13 slots stay null. Each
                // description has its own try, so one failure yields its "Unknown ..." text
                // without losing the others.
                string[] arry = new string[20];
                arry[0] = userPro.nFPS + "";
                arry[1] = userPro.nVideoBitrate + "";
                arry[2] = userPro.nAudioBitrate + "";
                arry[3] = userPro.strResolution + "";
                {
                    try
                    {
                        arry[4] = ((GARVIDEX_ENCODE_TYPE)(userPro.eEncoder)).GetDescription() + "";
                    }
                    catch (Exception)
                    {
                        arry[4] = "Unknown Encoder";
                    }
                }
                {
                    try
                    {
                        arry[5] = ((GARVIDEX_ENCODE_CODEC_TYPE)((uint)(userPro.nCodecType))).GetDescription() + "";
                    }
                    catch (Exception)
                    {
                        arry[5] = "Unknown Codec Type";
                    }
                }
                {
                    try
                    {
                        arry[6] = ((GARVIDEX_ENCODE_BIT_DEPTH)(uint)(userPro.nBitDepth)).GetDescription() + "";
                    }
                    catch (Exception)
                    {
                        arry[6] = "Unknown Bit Depth";
                    }
                }

                // Any failure while passing the values to GAHeader is logged and does not stop the
                // profile from being returned.
                Controllayer.USER_COLLECT_API.GALibrary.GAHeader.SetCustomDimensions(arry);
                Controllayer.USER_COLLECT_API.GALibrary.GAHeader.SetResolution(userPro.strResolution);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }
            // The HDR flag is refreshed from the final profile on every call, whichever mode
            // produced it.
            UpdateIsHdrProfileFunction(userPro);
            return userPro;
        }

        /// <summary>
        /// Sets bIsProfileSupportHdrRecord to true only for an HEVC profile using Main 10; every
        /// other combination gives false. An exception, such as a null profile, is logged and
        /// leaves the flag unchanged.
        /// </summary>
        private void UpdateIsHdrProfileFunction(Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE oPorfile)
        {
            try
            {
                this.bIsProfileSupportHdrRecord = oPorfile.eH264Profile == GARVIDEX_PROFILE_H264_PROFILE.REG_PROF646_MAIN_10_PROFILE && oPorfile.nCodecType == (int)GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC ? true : false;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }
        }

    }
    #endregion 
}
