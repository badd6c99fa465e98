/*
 * Builds the recording-quality summary that the UI shows for one capture device, and switches the
 * preview between plain preview, time-shift and live editing. UpdateRecordProfile takes a preset
 * profile from the control layer, or the user's own profile, then adjusts its encoder, codec, bit
 * depth, resolution, frame rate and bitrate and writes display items into m_Model. ParseResolution
 * fills m_ptRecResolution or m_ptAirResolution from a "WxH" string and raises
 * bIsNeedRefreshMdiInfo when the size changes. The rest of this part declares state shared with
 * the other parts of the partial class: image paths, locks, dispatchers and the last-known
 * resolutions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VIEWMODELS.VIEWMODEL;
using Controllayer;
using System.Windows;
using System.IO;
using System.Windows.Threading;
using RECentral;
using System.Security.Principal;
using System.Linq;
using Microsoft.Win32;
using System.Reflection;
using VIEWMODELS.VMPARAMETER;
using System.Runtime.Serialization.Json;
using System.Media;
using System.Globalization;
using InfoTracker;
using RECentral.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.REGISTRY.CONSTANCES;
using MODEL;
using AverSystemInformation;
using Controllayer.DeviceInfo.Models;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        #region fields
        /// <summary>
        /// Finalizer side of the dispose pattern: it passes false so that Dispose only releases
        /// what a finalizer may touch.
        /// </summary>
        ~DeviceInfoViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Set once video and audio setup has run for this device.
        /// </summary>
        private bool m_bInitVideoAudio = false;
        private bool m_bIsImportInitCompleted = false;
        /// <summary>
        /// Recording size parsed from a "WxH" string, with X as width and Y as height; (0,0) until
        /// ParseRecResolution succeeds.
        /// </summary>
        private Point m_ptRecResolution = new Point(0, 0);
        /// <summary>
        /// Broadcast-side size, filled by ParseAirResolution in the same way as m_ptRecResolution.
        /// </summary>
        private Point m_ptAirResolution = new Point(0, 0);
        /// <summary>
        /// Model that UpdateRecordProfile writes the quality summary items into.
        /// </summary>
        private CDeviceInfoModel m_Model;
        private String m_strDeviceHostPath;
        /// <summary>
        /// Flags for source selection: a forced manual source, whether automatic mode is available,
        /// and whether a change came from automatic handling.
        /// </summary>
        private bool m_bForceSourceManual = false;
        private bool m_bSupportAuto = false;
        private bool m_bIsAutoModify = false;
        /// <summary>
        /// Image path for the HDR record button, relative to the application's resource folder.
        /// </summary>
        private string m_strHdrRecordImagePath = @"Resource/v106_images/btn_hdr_n.BMP";
        private ObservableCollection<ComboBoxItemData> m_obcComboBoxLiveEditingTime;
        #endregion

        #region
        /// <summary>
        /// Label text read from the application resources when the instance is created;
        /// FindResource throws if the key is missing, and the result is null if the resource is not
        /// a string.
        /// </summary>
        public string strOutOfRangeResolution = Application.Current.FindResource("LAB_IN_OUT_RANGE") as string;
        #endregion

        #region Add, Copy, Paste, Dupicate, Delete
        /// <summary>
        /// Reads the selected video input from the combo box Tag, which must hold a value that
        /// converts to an unsigned integer.
        /// </summary>
        internal GARVIDEX_PROFILE_VIDEO_INPUT GetVideoInput()
        {
            if (cbbxVideoInput != null)
            {
                return (GARVIDEX_PROFILE_VIDEO_INPUT)Convert.ToUInt32(cbbxVideoInput.Tag);
            }
            else
            {
                // With no combo box, -1 cast to the enum is returned as a marker for "no
                // selection".
                return (GARVIDEX_PROFILE_VIDEO_INPUT)(-1);
            }
        }

        /// <summary>
        /// Converts the audio input combo box's Tag to the enum in the same way GetVideoInput does,
        /// but without a null check on the combo box.
        /// </summary>
        internal GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT GetAudioInput()
        {
            return (GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToUInt32(cbbxAudioInput.Tag);
        }

        public GARVIDEX_DEVICE_QUALITY GetDeviceQuality()
        {
            // The Tag holds the quality index: 0 High, 1 Medium, 2 Low, matching the cases in
            // UpdateRecordProfile.
            return (GARVIDEX_DEVICE_QUALITY)Convert.ToInt32(cbbxQuality.Tag);
        }

        /// <summary>
        /// Switches the preview pipeline to the given capture mode. The optional obj matters only
        /// for PICTURE_BACK_CLOSE, where a boxed true picks the preview start that skips the
        /// dispatcher.
        /// </summary>
        public void PictBackAction(GARVIDEX_DEVICE_PICTURE_BACK _Action, object obj = null)
        {
            CAVerDebug.Log("+ Action = {0}", _Action);
            // Calls that arrive before initialization finishes are dropped, and the global capture
            // mode is left unchanged.
            if (m_bInitCompleted == false)
            {
                return;
            }
            // The mode is recorded before the switch, so other components that read MessageManager
            // see the new mode even while the preview restarts.
            MessageManager.Singleton.enumCaptureMode = _Action;

            switch (_Action)
            {
                case GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_CLOSE:
                    {
                        // Each mode posts the same reset event before its pipeline starts, so the
                        // time-shift and live-editing components are re-initialized on every
                        // switch.
                        CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT);
                        // nRecAirMultiAir values 1 and 2 both restart the stream preview; any
                        // other value falls through to the local recording preview.
                        if (nRecAirMultiAir == 1)
                        {
                            StartStreamPreview(false);
                        }
                        else if (nRecAirMultiAir == 2)
                        {
                            StartStreamPreview(false);
                        }
                        else
                        {
                            CAVerDebug.Log("PictBackAction(PICTURE_BACK_CLOSE) => StartPreview");
                            #region screen capture LiveScaling
                            // Only a boxed bool is honoured; null or any other type takes the
                            // normal StartPreview path.
                            if (obj != null && obj is bool)
                            {
                                bool bFsWithLiveScaling = Convert.ToBoolean(obj);
                                if (bFsWithLiveScaling)
                                {
                                    // Live-scaling full-screen capture starts the preview
                                    // directly, without dispatcher marshalling.
                                    StartPreview_WithoutDispatcher(false, false);
                                }
                                else
                                {
                                    StartPreview(false, false);
                                }
                            }
                            else
                            {
                                StartPreview(false, false);
                            }
                            #endregion
                        }
                    }
                    break;
                case GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_TIMESHIFT:
                    {
                        CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT);
                        StartTimeShift();
                    }
                    break;
                case GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_LIVE_EDITING:
                    {
                        CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT);
                        StartLiveEditing();
                    }
                    break;
                default:
                    break;
            }
            // Runs after every branch, including the default one, so the animated button always
            // reflects the mode stored above.
            ChangeAnimationButton();
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Boolean form of PictBackAction: false goes back to preview and true starts live editing.
        /// Unlike PictBackAction it does not check m_bInitCompleted, and it ends with a full UI
        /// refresh.
        /// </summary>
        public void PictureBackAction(bool _bEnabelLiveEditing, bool bIsForce = false)
        {
            if (_bEnabelLiveEditing == false)
            {
                MessageManager.Singleton.enumCaptureMode = GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_CLOSE;
                CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT);
                if (nRecAirMultiAir == 1)
                {
                    StartStreamPreview(false);
                }
                else if (nRecAirMultiAir == 2)
                {
                    StartStreamPreview(false);
                }
                else
                {
                    CAVerDebug.Log("PictureBackAction(_bEnabelLiveEditing = {0}) => StartPreview", _bEnabelLiveEditing);
                    // bIsForce is passed only to the local preview restart; the stream-preview
                    // paths ignore it.
                    StartPreview(bIsForce, false);
                }
            }
            else if (_bEnabelLiveEditing == true)
            {
                MessageManager.Singleton.enumCaptureMode = GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_LIVE_EDITING;
                CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT);
                StartLiveEditing();
            }
            ChangeAnimationButton();

            // A full refresh, because switching modes changes which controls are enabled across
            // the whole window.
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ALL, true, true);
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Recomputes the recording profile shown for this device and writes each summary item into
        /// m_Model. With a preset quality it starts from the control layer's High, Medium or Low
        /// profile and adjusts it; with a user-defined profile it clears the summary and only
        /// checks codec and bit depth. Setting _bRerunGraph rebuilds the graph afterwards.
        /// </summary>
        public void UpdateRecordProfile(bool _bRerunGraph = false)
        {
            CREG_USER_PROFILE oCurrentProfile = null;
            if (IsRecQualitySelf == false)
            {
                // The device name and screen-capture flag tell the control layer which device's
                // preset profiles to return.
                QUALITY_PARAM qualityParam = new QUALITY_PARAM();
                qualityParam.strDisplayName = this.DeviceDisplayName;
                qualityParam.bIsScreenCapture = IsScreenCapture;
                object oQuality = qualityParam;
                CControllayer.Singleton.GetCommand(CTRL_CMD.GET_QUALITY_PARAM, ref oQuality);
                qualityParam = oQuality as QUALITY_PARAM;
                int nQualityIndex = 0;
                // cbbxQuality.Tag selects the preset: 0 High, 1 Medium, 2 Low.
                switch (Convert.ToInt32(cbbxQuality.Tag))
                {
                    #region "High Quailty"
                    case 0:
                        {
                            oCurrentProfile = qualityParam.objHighQuality;
                            // The High preset is marked optimal; this feeds the HDR check further
                            // down.
                            oCurrentProfile.bOptimalProfile = true;
                            nQualityIndex = 0;

                            // Without a scaler the device can only record what it receives, so fps
                            // and resolution come from the values stored in the registry for the
                            // device.
                            if (!bHasScaler)
                            {
                                object oTempFps = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                                object oTempReso = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                                // If either registry value is missing, the preset's own fps and
                                // resolution are kept.
                                if ((oTempFps == null) || (oTempReso == null))
                                {
                                    break;
                                }
                                // Registry values are stored as objects and go through strings
                                // here, e.g. "60" becomes 60.
                                oCurrentProfile.nFPS = Convert.ToInt32(oTempFps.ToString());
                                oCurrentProfile.strResolution = oTempReso.ToString();
                            }
                        }
                        break;
                    #endregion
                    #region "Medium Quailty"
                    case 1:
                        {
                            oCurrentProfile = qualityParam.objMidQuality;
                            nQualityIndex = 1;
                        }
                        break;
                    #endregion
                    #region "Low Quailty"
                    case 2:
                        {
                            oCurrentProfile = qualityParam.objLowQuality;
                            nQualityIndex = 2;
                        }
                        break;
                    #endregion
                    #region "DX9 Something Wrong"
                    default:
                        {
                            // An unknown quality index falls back to the user-defined profile: the
                            // flag is set and the method runs again, this time taking the else
                            // branch below.
                            IsRecQualitySelf = true;
                            UpdateRecordProfile(_bRerunGraph);
                            // Returning here stops this call from rerunning the graph or
                            // refreshing a second time, because the recursive call already did
                            // both.
                            return;
                        }
                    #endregion

                }
                // The encoder goes through CheckAvailableEncoder by reference, and the value it
                // returns is written back to the profile.
                GARVIDEX_ENCODE_TYPE eEncoder = oCurrentProfile.eEncoder;
                CheckAvailableEncoder(ref eEncoder);
                oCurrentProfile.eEncoder = eEncoder;
                // Codec and bit depth are stored as ints in the profile and cast to their enums
                // for the availability check.
                GARVIDEX_ENCODE_CODEC_TYPE eCodec = (GARVIDEX_ENCODE_CODEC_TYPE)(uint)oCurrentProfile.nCodecType;
                GARVIDEX_ENCODE_BIT_DEPTH eBitDepth = (GARVIDEX_ENCODE_BIT_DEPTH)(uint)oCurrentProfile.nBitDepth;
                GARVIDEX_PROFILE_H264_PROFILE eProfile = oCurrentProfile.eH264Profile;
                GARVIDEX_PROFILE_H264_QUALITY eH264Quality = oCurrentProfile.eH264Quality;
                bool bIsOptimalSetting = false;

                // Devices whose display name contains this fixed GUID string, and systems with PIP
                // support, never get the HDR optimal setting; the same condition also gates the
                // fixed resolutions and the bitrate rules below.
                if (CRecMain.Singleton.SupportPIP == false &&
                    DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") == false)
                {
                    // bIsOptimalSetting is true only when the profile is user-defined or optimal
                    // and the source is HDR.
                    if (IsRecQualitySelf || oCurrentProfile.bOptimalProfile)
                    {
                        if (bIsHdr)
                        {
                            bIsOptimalSetting = true;
                        }
                    }
                }

                // May replace codec, bit depth and H.264 profile with values the chosen encoder
                // supports; all three are written back to the profile.
                CheckAvailableCodecAndBitdepth((int)eEncoder, ref eCodec, ref eBitDepth, ref eProfile, bIsOptimalSetting);
                oCurrentProfile.nCodecType = (int)eCodec;
                oCurrentProfile.nBitDepth = (int)eBitDepth;
                oCurrentProfile.eH264Profile = eProfile;
                oCurrentProfile.eH264Quality = eH264Quality;

                #region codec and bitdepth
                ComboBoxItemData oComData = new ComboBoxItemData();
                string strEncoderAdaptive = string.Empty;
                // In adaptive mode the encoder label gets a prefix from the LAB_DEFAULT resource,
                // e.g. "<default label> - <encoder description>".
                if (CRecMain.Singleton.AppSettings.IsHighestQualityAdaptiveMode == true)
                {
                    strEncoderAdaptive = string.Format("{0} - ", Application.Current.FindResource("LAB_DEFAULT") as string);
                }
                // EnumHelper.GetDescription supplies the text for the encoder, codec and profile
                // labels.
                oComData.Content = string.Format("{0}{1}", strEncoderAdaptive,
                    EnumHelper.GetDescription(oCurrentProfile.eEncoder));
                m_Model.RecQualityCodec = oComData;
                m_Model.RecQualityBitDepth = oCurrentProfile.nBitDepth;

                ComboBoxItemData oComCodec = new ComboBoxItemData();
                oComCodec.Content = string.Format("{0}", EnumHelper.GetDescription(eCodec));
                m_Model.RecCodecFormatInfo = oComCodec;
                ComboBoxItemData oComProfile = new ComboBoxItemData();
                oComProfile.Content = string.Format("{0}", EnumHelper.GetDescription(eProfile));
                m_Model.RecProfileForamtInfo = oComProfile;
                #endregion

                if (oCurrentProfile == null)
                {
                    return;
                }

                // Logs the fps before the fallbacks below change it.
                CAVerDebug.Log("[TestRecFps] userPro.nFps = {0}", oCurrentProfile.nFPS);
                #region "Resolution"
                // Medium and Low presets show a fixed resolution (1920x1080 and 1280x720) instead
                // of looking one up in the resolution list.
                if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.Medium_Quality &&
                    CRecMain.Singleton.SupportPIP == false &&
                    DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") == false)
                {
                    ComboBoxItemData Item = new ComboBoxItemData();
                    Item.Content = "1920x1080";
                    m_Model.RecQualityResolution = Item;
                }
                else if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.Low_Quality &&
                    CRecMain.Singleton.SupportPIP == false && 
                    DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") == false)
                {
                    ComboBoxItemData Item = new ComboBoxItemData();
                    Item.Content = "1280x720";
                    m_Model.RecQualityResolution = Item;
                }
                else if (this.vmRecordProfile != null && this.vmRecordProfile.obcComboBoxResolution != null)
                {
                    // The list lookup is tried at most five times: a pass that finishes breaks
                    // out, and an exception starts another pass until the fifth fails, after which
                    // the display keeps its previous value.
                    for (int i = 0; i < 5; i++)
                    {
                        try
                        {
                            ComboBoxItemData Item = new ComboBoxItemData();
                            // Matches the profile resolution string against each item's Tag, for
                            // example "1920x1080", and copies that item's display text.
                            foreach (ComboBoxItemData item in vmRecordProfile.obcComboBoxResolution)
                            {
                                if (oCurrentProfile != null &&
                                    null != item.Tag &&
                                    oCurrentProfile.strResolution.Equals(item.Tag.ToString()))
                                {
                                    Item.Content = item.Content;
                                    break;
                                }
                            }
                            if (null != Item.Content)
                            {
                                m_Model.RecQualityResolution = Item;
                            }
                            // When nothing matched and the model has no resolution yet, the choice
                            // is counted from the end of the list by quality index: with four
                            // items, Medium (index 1) takes item 4-1-1 = 2.
                            if (m_Model.RecQualityResolution == null &&
                            vmRecordProfile.obcComboBoxResolution.Count > 0)
                            {
                                // If the list is shorter than the index needs, the index is
                                // lowered until one fits: with one item and Low (index 2), indexes
                                // 2 and 1 fail and index 0 picks item 0.
                                for (; m_Model.RecQualityResolution == null &&
                                    vmRecordProfile.obcComboBoxResolution.Count > 0 &&
                                    nQualityIndex >= 0; nQualityIndex--)
                                {
                                    if (vmRecordProfile.obcComboBoxResolution.Count >= nQualityIndex + 1)
                                    {
                                        // ToList copies the collection so it can be indexed by
                                        // position.
                                        Item.Content = vmRecordProfile.obcComboBoxResolution.ToList()[vmRecordProfile.obcComboBoxResolution.Count - 1 - nQualityIndex].Content;
                                        m_Model.RecQualityResolution = Item;
                                    }
                                }
                            }
                            break;
                        }
                        catch (System.Exception)
                        {
                            if (i >= 4)
                            {
                                break;
                            }
                        }
                    }
                }

                //"Frame Rate"
                if (oCurrentProfile.nFPS <= 0)
                {
                    // A missing fps (zero or negative) is filled from the device's supported
                    // resolution and fps table.
                    object oSupport = new SUPPORT_PARAM() { strDisplayName = this.DeviceDisplayName };
                    CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SYSTEM_SUPPORT_PARAM, ref oSupport);
                    var ResoFpsList = oSupport as SUPPORT_PARAM;
                    ResoFpsList.strDisplayName = this.DeviceDisplayName;
                    if (ResoFpsList != null)
                    {
                        // Resolution names are compared without regard to case with the resolution
                        // currently shown.
                        sResolutionFps resoFps = ResoFpsList.ProfileResolutionFpsSupportList.Find(x => x.strResolution.Equals(
                            m_Model.RecQualityResolution.Content.ToString(), StringComparison.InvariantCultureIgnoreCase));
                        // If that resolution has no entry or an empty fps list, 30 is used;
                        // otherwise the highest supported fps is taken.
                        if (resoFps == null || resoFps.nFpsList == null || resoFps.nFpsList.Count == 0)
                        {
                            oCurrentProfile.nFPS = 30;
                        }
                        else
                        {
                            oCurrentProfile.nFPS = resoFps.nFpsList.Max();
                        }
                    }
                    else
                    {
                        oCurrentProfile.nFPS = 30;
                    }
                }
                #endregion

                #region "Video Bitrate"
                if (CRecMain.Singleton.SupportPIP == false &&
                    DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") == false)
                {
                    // High quality looks up a bitrate for the stored registry resolution and fps;
                    // a result of zero or less keeps the preset bitrate.
                    if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.High_Quality)
                    {
                        try
                        {
                            object oTempFps = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                            object oTempReso = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                            if (oTempFps != null && oTempReso != null)
                            {
                                string strReso = oTempReso.ToString();
                                // The registry fps object is converted directly; a bad value
                                // throws and is swallowed by the catch below, so the bitrate stays
                                // unchanged.
                                int nRegFps = Convert.ToInt32(oTempFps);
                                int nBitrate = GetCustomVideoBitrate(strReso, nRegFps);
                                if (nBitrate > 0)
                                {
                                    oCurrentProfile.nVideoBitrate = nBitrate;
                                }
                                CAVerDebug.Log("[TestRecFps] oTempFps != null regFps = {0}", nRegFps);
                            }
                            // For H.265 the bitrate is cut to two thirds by integer math, e.g.
                            // 12000 becomes 8000 and 4 becomes 2; values of 3 or less are left as
                            // they are.
                            if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_DISPLAY_H265)
                            {
                                if (oCurrentProfile.nVideoBitrate > 3)
                                {
                                    oCurrentProfile.nVideoBitrate = oCurrentProfile.nVideoBitrate > 2 ? oCurrentProfile.nVideoBitrate * 2 / 3 : 2;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    else if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.Medium_Quality)
                    {
                        // Medium and Low cap fps at CDeviceInfo.VIDEO_FPS_60 before the same H.265
                        // bitrate cut.
                        if (oCurrentProfile.nFPS > CDeviceInfo.VIDEO_FPS_60)
                        {
                            oCurrentProfile.nFPS = CDeviceInfo.VIDEO_FPS_60;
                        }
                        if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_DISPLAY_H265)
                        {
                            if (oCurrentProfile.nVideoBitrate > 3)
                            {
                                oCurrentProfile.nVideoBitrate = oCurrentProfile.nVideoBitrate > 2 ? oCurrentProfile.nVideoBitrate * 2 / 3 : 2;
                            }
                        }
                    }
                    else if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.Low_Quality)
                    {
                        if (oCurrentProfile.nFPS > CDeviceInfo.VIDEO_FPS_60)
                        {
                            oCurrentProfile.nFPS = CDeviceInfo.VIDEO_FPS_60;
                        }
                        if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_DISPLAY_H265)
                        {
                            if (oCurrentProfile.nVideoBitrate > 3)
                            {
                                oCurrentProfile.nVideoBitrate = oCurrentProfile.nVideoBitrate > 2 ? oCurrentProfile.nVideoBitrate * 2 / 3 : 2;
                            }
                        }
                    }
                }
                #endregion

                // CheckAcceptableFps may lower the frame rate for this encoder, bit depth and
                // resolution; if it throws, the unchanged value is written back.
                int nCurrentFrameRate = oCurrentProfile.nFPS;
                try
                {
                    CheckAcceptableFps(eEncoder, eBitDepth, m_Model.RecQualityResolution.Content.ToString(), ref nCurrentFrameRate);
                }
                catch (Exception)
                {
                }
                oCurrentProfile.nFPS = nCurrentFrameRate;

                //"FPS"
                FRAME_RATE FPS = FRAME_RATE.FRAME_RATE_60;
                // Enum.TryParse succeeds on any numeric string, so IsDefined is also needed. For
                // example, if 45 is not a FRAME_RATE member, TryParse still yields 45, IsDefined
                // rejects it, and the raw "45" is shown instead of a description.
                if (Enum.TryParse<FRAME_RATE>(oCurrentProfile.nFPS.ToString(), out FPS) &&
                    Enum.IsDefined(typeof(FRAME_RATE), FPS))
                {
                    ComboBoxItemData Item = new ComboBoxItemData();
                    Item.Content = EnumHelper.GetDescription(FPS);
                    m_Model.RecQualityFrameRate = Item;
                }
                else
                {
                    ComboBoxItemData Item = new ComboBoxItemData();
                    Item.Content = oCurrentProfile.nFPS.ToString();
                    m_Model.RecQualityFrameRate = Item;
                }

                //monitor amd issue
                if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.High_Quality)
                {
                    // For the VCE encoder at High quality, LimitForAmd may lower resolution and
                    // fps. When it does, the bitrate is recomputed from the limited values and
                    // both display items are replaced.
                    if (oCurrentProfile.eEncoder == GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_VCE)
                    {
                        string strReso = oCurrentProfile.strResolution;
                        int nFps = oCurrentProfile.nFPS;
                        bool bLimit = LimitForAmd(ref strReso, ref nFps);
                        if (bLimit)
                        {
                            oCurrentProfile.strResolution = strReso;
                            oCurrentProfile.nFPS = nFps;
                            int nBitrate = GetCustomVideoBitrate(oCurrentProfile.strResolution, oCurrentProfile.nFPS);
                            if (nBitrate > 0)
                            {
                                oCurrentProfile.nVideoBitrate = nBitrate;
                            }

                            ComboBoxItemData Item = new ComboBoxItemData();
                            Item.Content = oCurrentProfile.strResolution;
                            m_Model.RecQualityResolution = Item;

                            ComboBoxItemData Item1 = new ComboBoxItemData();
                            // Unlike the FPS item above, this one holds the raw int, not an enum
                            // description.
                            Item1.Content = oCurrentProfile.nFPS;
                            m_Model.RecQualityFrameRate = Item1;
                        }
                    }
                }

                //"Bitrate"	
                ComboBoxItemData Item2 = new ComboBoxItemData();
                // Bitrate is divided by 1000 with integer math, so 8000 shows as "8 Mbps" and 1500
                // as "1 Mbps".
                Item2.Content = string.Format("{0} Mbps", (oCurrentProfile.nVideoBitrate / 1000).ToString());
                m_Model.RecQualityVideoBitRate = Item2;

                //"Channel"
                ComboBoxItemData Item3 = new ComboBoxItemData();
                // An audio channel count of 6 is shown as 5.1; every other count is shown as
                // stereo.
                if (oCurrentProfile.nAudioChannel == 6)
                {
                    Item3.Content = string.Format("5.1 channels");
                }
                else
                {
                    Item3.Content = string.Format("2 channels");
                }
                m_Model.RecQualityAudioChannel = Item3;

                //"Audio Bitrate"
                ComboBoxItemData Item4 = new ComboBoxItemData();
                // Audio bitrate is shown without conversion, e.g. 192 becomes "192 kbps".
                Item4.Content = string.Format("{0} kbps", oCurrentProfile.nAudioBitrate.ToString());
                m_Model.RecQualityAudioBitRate = Item4;

                //"File Extension"
                if (vmRecordProfile != null && vmRecordProfile.obcComboBoxFormat != null)
                {
                    ComboBoxItemData Item5 = new ComboBoxItemData();
                    // The format item is matched by comparing the profile's eFormat value with
                    // each item's Tag; if nothing matches, the previous RecQualityFormat stays.
                    foreach (ComboBoxItemData item in vmRecordProfile.obcComboBoxFormat)
                    {
                        if (oCurrentProfile != null &&
                            (int)oCurrentProfile.eFormat == Convert.ToInt32(item.Tag))
                        {
                            Item5.Content = item.Content;
                            break;
                        }
                    }
                    if (Item5.Content != null)
                    {
                        m_Model.RecQualityFormat = Item5;
                    }
                }
            }
            else
            {
                // For a user-defined profile the preset summary fields are cleared to null, so the
                // UI shows none of the preset's values.
                m_Model.RecQualityAudioBitRate = null;
                m_Model.RecQualityAudioChannel = null;
                m_Model.RecQualityFormat = null;
                m_Model.RecQualityFrameRate = null;
                m_Model.RecQualityResolution = null;
                m_Model.RecQualityVideoBitRate = null;
                m_Model.RecQualityCodec = null;

                // The user's stored profile still has its codec and bit depth corrected in place
                // for its encoder; the codec is checked first because the bit depth check takes
                // the corrected codec as input.
                oCurrentProfile = GetCurrentProfilInfo();
                {
                    GARVIDEX_ENCODE_CODEC_TYPE oCodecType = (GARVIDEX_ENCODE_CODEC_TYPE)oCurrentProfile.nCodecType;
                    CheckAvailableCodec((int)oCurrentProfile.eEncoder, ref oCodecType);
                    oCurrentProfile.nCodecType = (int)oCodecType;
                    GARVIDEX_ENCODE_BIT_DEPTH eBitDepth = (GARVIDEX_ENCODE_BIT_DEPTH)(uint)oCurrentProfile.nBitDepth;
                    CheckAvailableBitDepth((int)oCurrentProfile.eEncoder, oCurrentProfile.nCodecType, ref eBitDepth);
                    oCurrentProfile.nBitDepth = (int)eBitDepth;
                }
            }

            // The graph is rebuilt only when asked, after the profile values above are final.
            if (_bRerunGraph)
            {
                ReRunGraph();
            }

            // Runs on both paths, so the profile info area always shows the recomputed or cleared
            // values.
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO);
        }

        /// <summary>
        /// Picks which size to refresh. With the flag set the choice comes from nRecAirMultiAir,
        /// and only RECMODE updates the recording size. Otherwise it comes from DeviceState, where
        /// the two broadcast states update the broadcast size.
        /// </summary>
        public void ParseResolution(bool bInitBynRecAirMultiAir = false)
        {
            //1.If bInitBynRecAirMultiAir is true, bInitBynRecAirMultiAir would parse rec resolution or air resolution by nRecAirMultiAir .
            if (bInitBynRecAirMultiAir == true)
            {
                if (((RecAirMultiAirMode)nRecAirMultiAir == RecAirMultiAirMode.RECMODE))
                {
                    ParseRecResolution();
                }
                else
                {
                    ParseAirResolution();
                }
                return;
            }

            //2.If bInitBynRecAirMultiAir is false, bInitBynRecAirMultiAir would parse rec resolution or air resolution by DeviceState.
            DeviceState eDeviceState = DeviceState;
            switch (eDeviceState)
            {
                case DeviceState.DEVICE_STATE_PREVIEW_BROADCAST:
                case DeviceState.DEVICE_STATE_PREVIEW_BROADCASTING:
                    ParseAirResolution();
                break;

                default:
                    ParseRecResolution();
                break;
            }
        }

        /// <summary>
        /// Updates m_ptRecResolution. A PIP graph reads the size from strLastResolution or the
        /// current recording profile; otherwise it reads the live source info, with the registry as
        /// fallback.
        /// </summary>
        private void ParseRecResolution()
        {
            if (bIsPIPGraph)
            {
                string strCurrentProfileReso = "";
                // strLastResolution is used only if it looks like "WxH"; otherwise the current
                // recording profile's resolution is used.
                if (String.IsNullOrWhiteSpace(strLastResolution) ||
                    !strLastResolution.ToLower().Contains("x"))
                {
                    CREG_USER_PROFILE oCurrentProfile = GetCurRecProfile();
                    if (oCurrentProfile != null)
                        strCurrentProfileReso = oCurrentProfile.strResolution;
                }
                else
                {
                    strCurrentProfileReso = strLastResolution;
                }
                // With no resolution from either source, the stored size and refresh flag are left
                // unchanged.
                if (String.IsNullOrWhiteSpace(strCurrentProfileReso))
                    return;

                // Splits at the first 'x' and parses both halves with the invariant culture:
                // "1920x1080" gives split position 4, width 1920 and height 1080.
                int nSplitPos = strCurrentProfileReso.IndexOf("x");
                double dWidth = Convert.ToDouble(strCurrentProfileReso.Substring(0, nSplitPos), CultureInfo.InvariantCulture);
                double dHeight = Convert.ToDouble(strCurrentProfileReso.Substring(nSplitPos + 1,
                    strCurrentProfileReso.Length - nSplitPos - 1), CultureInfo.InvariantCulture);

                // The MDI info is flagged for refresh only when the size really changes; a later
                // refresh step is expected to reset it.
                if (m_ptRecResolution.X != dWidth ||
                   m_ptRecResolution.Y != dHeight)
                {
                    bIsNeedRefreshMdiInfo = true;
                }
                m_ptRecResolution.X = dWidth;
                m_ptRecResolution.Y = dHeight;
            }
            else
            {
                // The source size is skipped only when the EVR window is full screen and extended
                // full screen is also on.
                if (CRecMain.Singleton.vmEVRWindow.eUiMode != UI_MODE.FULLSCREEN ||
                            CRecMain.Singleton.bIsExtendFullScreen != true)
                {
                    try
                    {
                        // SourceVideoInfo has the form "WxH@rate", so the part before '@' is the
                        // size: "1920x1080@60" gives "1920x1080".
                        string strRecCurrentResolution = SourceVideoInfo.Split(new char[] { '@' })[0];
                        #region if not vaild, get source resolution from if stable
                        if (string.IsNullOrWhiteSpace(strRecCurrentResolution) ||
                            !strRecCurrentResolution.Contains("x"))
                        {
                            // An empty or malformed source string falls back to the resolution
                            // stored in the registry for this device; if none is stored, nothing
                            // changes.
                            object o = CRegistryManager.Singleton.RegDeviceInfo
                                .GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION) as object;

                            if (o == null)
                            {
                                return;
                            }
                            else
                            {
                                strRecCurrentResolution = o.ToString();
                            }
                        }
                        #endregion

                        int nSplitPos = strRecCurrentResolution.IndexOf("x");
                        double dWidth = Convert.ToDouble(strRecCurrentResolution.Substring(0, nSplitPos), CultureInfo.InvariantCulture);
                        double dHeight = Convert.ToDouble(strRecCurrentResolution.Substring(nSplitPos + 1,
                            strRecCurrentResolution.Length - nSplitPos - 1), CultureInfo.InvariantCulture);

                        // Any parse failure in this block is swallowed, and the previous size and
                        // flag are kept.
                        if (m_ptRecResolution.X != dWidth ||
                            m_ptRecResolution.Y != dHeight)
                        {
                            bIsNeedRefreshMdiInfo = true;
                        }
                        m_ptRecResolution.X = dWidth;
                        m_ptRecResolution.Y = dHeight;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Broadcast counterpart of ParseRecResolution, writing m_ptAirResolution. In PIP mode it
        /// also requires a stream profile.
        /// </summary>
        private void ParseAirResolution()
        {
            if (bIsPIPGraph && vmStreamProfile != null)
            {
                string strCurrentProfileReso = "";
                // strLastAirResolution is tried first, then the preview profile, then the
                // recording profile.
                if (String.IsNullOrWhiteSpace(strLastAirResolution) ||
                    !strLastAirResolution.ToLower().Contains("x"))
                {
                    CREG_USER_PROFILE oPrevProfile = GetCurPrevProfile();
                    if (oPrevProfile != null)
                    {
                        strCurrentProfileReso = oPrevProfile.strResolution;
                    }
                    else
                    {
                        CREG_USER_PROFILE oRecProfile = GetCurRecProfile();
                        if (oRecProfile != null)
                            strCurrentProfileReso = oRecProfile.strResolution;
                    }
                }
                else
                {
                    strCurrentProfileReso = strLastAirResolution;
                }
                if (String.IsNullOrWhiteSpace(strCurrentProfileReso))
                    return;

                int nSplitPos = strCurrentProfileReso.IndexOf("x");
                double dWidth = Convert.ToDouble(strCurrentProfileReso.Substring(0, nSplitPos), CultureInfo.InvariantCulture);
                double dHeight = Convert.ToDouble(strCurrentProfileReso.Substring(nSplitPos + 1,
                    strCurrentProfileReso.Length - nSplitPos - 1), CultureInfo.InvariantCulture);

                if (m_ptAirResolution.X != dWidth ||
                   m_ptAirResolution.Y != dHeight)
                {
                    bIsNeedRefreshMdiInfo = true;
                }
                m_ptAirResolution.X = dWidth;
                m_ptAirResolution.Y = dHeight;
            }
            else
            {
                // Same full-screen gate as the recording path, but the live source string has no
                // registry fallback here.
                if (CRecMain.Singleton.vmEVRWindow.eUiMode != UI_MODE.FULLSCREEN ||
                            CRecMain.Singleton.bIsExtendFullScreen != true)
                {
                    try
                    {
                        string strAirCurrentResolution = SourceVideoInfo.Split(new char[] { '@' })[0];
                        // A source string with no "WxH" size before '@' leaves the broadcast size
                        // unchanged.
                        if (string.IsNullOrWhiteSpace(strAirCurrentResolution) ||
                            !strAirCurrentResolution.Contains("x"))
                        {
                            return;
                        }

                        int nSplitPos = strAirCurrentResolution.IndexOf("x");
                        double dWidth = Convert.ToDouble(strAirCurrentResolution.Substring(0, nSplitPos), CultureInfo.InvariantCulture);
                        double dHeight = Convert.ToDouble(strAirCurrentResolution.Substring(nSplitPos + 1,
                            strAirCurrentResolution.Length - nSplitPos - 1), CultureInfo.InvariantCulture);

                        if (m_ptAirResolution.X != dWidth ||
                            m_ptAirResolution.Y != dHeight)
                        {
                            bIsNeedRefreshMdiInfo = true;
                        }
                        m_ptAirResolution.X = dWidth;
                        m_ptAirResolution.Y = dHeight;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion

        #region HDR Video Input
        bool m_bInitExternalVolCompleted = false;
        #endregion

        #region
        /// <summary>
        /// Lock object for graph operations, used by code in other parts of this class.
        /// </summary>
        object m_objlockGraph = new object();
        int nCount = 0;
        #endregion

        #region MainPage > All EncoderTab
        /// <summary>
        /// Set when the encoder tabs on the main page are enabled.
        /// </summary>
        bool m_bTabEnable = false;

        //The MainPage > All EncoderTab
        //1. CheckBox icon ON / OFF state and format select
        private string m_strStreamImageCheckDisabled = @"Resource/v101_images/squareon-disable.bmp";
        /// <summary>
        /// Paths for the encoder tab checkbox images: "on" images for checked and "off" images for
        /// unchecked, with "-over" for focus and "-disable" for disabled. Pressed reuses the normal
        /// image.
        /// </summary>
        private string m_strStreamImageCheckFocused = @"Resource/v101_images/squareon-over.bmp";
        private string m_strStreamImageCheckNormal = @"Resource/v101_images/squareon.bmp";
        private string m_strStreamImageCheckPressed = @"Resource/v101_images/squareon.bmp";
        private string m_strStreamImageUnCheckDisabled = @"Resource/v101_images/squareoff-disable.bmp";
        private string m_strStreamImageUnCheckFocused = @"Resource/v101_images/squareoff-over.bmp";
        private string m_strStreamImageUnCheckNormal = @"Resource/v101_images/squareoff.bmp";
        private string m_strStreamImageUnCheckPressed = @"Resource/v101_images/squareoff.bmp";
        #endregion

        #region video , hdr process 
        /// <summary>
        /// HDR decoder state: whether an HDR decoder is present, and whether HDR recording is
        /// turned on.
        /// </summary>
        bool m_bContainHdrDecoder = true;

        /// <summary>
        /// Starts at 5 and is used by scaler and decoder stability handling in other parts of this
        /// class.
        /// </summary>
        int m_nStableScalerDecoder = 5;
        bool m_bIsHdrRecordEnable = false;

        /// <summary>
        /// Display strings loaded from resources when the instance is built, for the scaling limit
        /// and the HDR/SDR decoder switch hints and warning.
        /// </summary>
        private string m_strScalingUpperLimitation = CRecMain._GetResString("STR_SETTING_OFF_UPPERROW");
        private string m_strDecoder2HdrName = CRecMain._GetResString("LAB_HDR_SWITCH_HINT_3");
        private string m_strDecoder2SdrName = CRecMain._GetResString("LAB_HDR_SWITCH_HINT_2");
        private string m_strHdrWaringTooltip = CRecMain._GetResString("LAB_HDR_WARNING_TOOLTIP");
        #endregion

        #region Auto probing / user predefined
        /// <summary>
        /// Decoder list used for automatic probing or user-defined setup; null until filled.
        /// </summary>
        public List<DecoderInfo> DecoderInfoList = null;
        #endregion

        #region for smooth view 
        /// <summary>
        /// Last recorded resolution and fps. ParseRecResolution uses strLastResolution in PIP mode
        /// only when it holds an "x".
        /// </summary>
        public string strLastResolution = "";
        public int nLastRecordFps = 0;

        /// <summary>
        /// Broadcast defaults of 1280x720 at 30; ParseAirResolution in PIP mode reads
        /// strLastAirResolution first.
        /// </summary>
        public string strLastAirResolution = "1280x720";
        public int nLastAirRecordFps = 30;

        /// <summary>
        /// Profile kept from the last update, for smooth view changes; null until set.
        /// </summary>
        public CREG_USER_PROFILE oLastProfile = null;
        #endregion

        #region Desktop audio mode for Chrome problem
        /// <summary>
        /// Default desktop audio device name used in desktop audio mode.
        /// </summary>
        string m_strDesktopAudio = "Stereo Mix";
        #endregion

        #region This lock max stream preview allow to delete.
        /// <summary>
        /// Lock object guarding deletion of the stream preview.
        /// </summary>
        object bLockStreamPreivewAllowDelete = new object();

        #endregion

        #region Auto videoaudio
        /// <summary>
        /// Previous source video info string, kept for comparison during automatic video/audio
        /// handling.
        /// </summary>
        private string strPreSourceVideoInfo = "";
        #endregion

        #region for the partial gaming
        /// <summary>
        /// Lock for preview state changes in gaming mode, together with the last gaming mode value.
        /// </summary>
        private Object previewLock = new Object();
        private int nLastGaMode = 0;
        /// <summary>
        /// Set when a device is plugged in for the first time with no registry information for it.
        /// </summary>
        bool bFirstTimePlugInWithNoRegInfo = false;
        #endregion

        #region countdown timer
        /// <summary>
        /// Recording or streaming start time and current time, used by the countdown timer.
        /// </summary>
        DateTime m_dtStartRecStream = new DateTime();
        DateTime m_dtCurRecStream = new DateTime();

        /// <summary>
        /// Lock guarding the countdown timer state; m_unCountDown starts at 5.
        /// </summary>
        object m_lockNetTimer = new object();
        uint m_unCountDown = 5u;

        #endregion

        #region [High CPU] Make 'Microphone Auto-Sync' retrieves HW info on RECeivecentral's thread.
        /// <summary>
        /// Lock for the microphone auto-sync timer, whose hardware query runs on another thread.
        /// </summary>
        object m_lockMicTimer = new object();
        #endregion

        #region CustomDispatcher
        /// <summary>
        /// Dispatchers for the preview, the stream preview and general work; the general one stays
        /// null until assigned.
        /// </summary>
        CustomDispatcher oCustomDispatcher_Preview;
        CustomDispatcher oCustomDispatcher_StreamPreview;
        CustomDispatcher oCustomDispatcher = null;
        #endregion

        #region PPA Dump
        /// <summary>
        /// Lock guarding the audio input timer.
        /// </summary>
        object m_lockAudioInTimer = new object();
        #endregion

        #region ProfileSetting
        /// <summary>
        /// Default encoder settings: NVENC, 8-bit, H.264 Main profile and quality mode. These
        /// fields have the same names as the locals in UpdateRecordProfile, which hide them there.
        /// </summary>
        GARVIDEX_ENCODE_TYPE eEncoder = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_TYPE_NVENC;
        GARVIDEX_ENCODE_BIT_DEPTH eBitDepth = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH.GARVIDEX_ENCODE_BIT_DEPTH_8;
        GARVIDEX_PROFILE_H264_PROFILE eProfile = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_H264_MAIN;
        GARVIDEX_PROFILE_H264_QUALITY eH264Quality = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_QUALITY.GARVIDEX_PROFILE_H264_QUALITY_QUALITY;

        #endregion

        #region webcam
        /// <summary>
        /// Resolution and fps of the webcam entry in the list; empty and 0 until set.
        /// </summary>
        public string WebcamInList_strResolution = "";
        public int WebcamInList_nFps = 0;
        #endregion

        #region multi stream
        //all support video bitrate
        public List<double> ListMultiStreamVideoBitRate = new List<double>();

        //CurrentURL
        public string strCurrentStreamUrl = "";
        #endregion

        #region Airwave trace
        /// <summary>
        /// Items for the multi-stream airwave trace list, created empty.
        /// </summary>
        private ObservableCollection<MultiStreamShowInfo> m_oMultiStreamItemList = new ObservableCollection<MultiStreamShowInfo>();
        #endregion

        #region profile setting
        /// <summary>
        /// Stream quality and backup profile lists, each with its current selection, for the stream
        /// profile combo boxes.
        /// </summary>
        private ObservableCollection<ComboBoxItemData> m_obcStreamQualityProfile;
        private ComboBoxItemData m_cbbxStreamQualityProfile;

        private ObservableCollection<ComboBoxItemData> m_obcStreamBackupProfile;
        private ComboBoxItemData m_cbbxStreamBackupProfile;
        
        #endregion

        #region
        /// <summary>
        /// Network state flag, and the window handle for the screen capture selection window.
        /// </summary>
        private bool m_bNetWorkUp = false;
        private IntPtr m_ipScCapSelWnd;
        #endregion

    }
}
