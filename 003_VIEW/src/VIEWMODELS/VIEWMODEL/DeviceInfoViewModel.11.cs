using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The graphs a device runs besides preview, record and stream (blank, time shift, live editing and its export,
    /// snapshot), running them again, and the device's source and HDR settings.
    /// </summary>
    public partial class DeviceInfoViewModel
    {
        #region graphs

        /// <summary>stops the device's graph and shows a blank picture: queued on the device's graph queue (bAsync),
        /// else at once (a device view model being disposed)</summary>
        public void StartBlank(bool bAsync)
        {
            CAVerDebug.Log("StartBlank({0}) {1}", bAsync, DeviceDisplayName);
            StartRecStreamTimer(false);
            try
            {
                if (bAsync)
                {
                    CRecMain.Singleton.SetPIPGraphAction(CTRL_CMD.PIP_PLAY_BLANK, DeviceDisplayName, DeviceDisplayName);
                }
                else
                {
                    CControllayer.Singleton.StartPIPBlank(DeviceDisplayName);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("StartBlank failed: {0}", ex.Message);
            }
        }

        /// <summary>the preview with the time-shift (flashback) buffer of the length picked</summary>
        public void StartTimeShift()
        {
            CAVerDebug.Log("StartTimeShift +");
            StartRecStreamTimer(false);

            PREVIEW_PARAM objPreviewParam = new PREVIEW_PARAM();
            objPreviewParam.strDisplayName = DeviceDisplayName;
            objPreviewParam.objUserProfile = GetCurPrevProfile();
            objPreviewParam.strPath = GetSavedPath();
            objPreviewParam.bIsScreenCapture = IsScreenCapture;
            objPreviewParam.objPrcInfo = DtCapProcInfo;
            objPreviewParam.objScreenCapRect = ScreenCapRect;
            objPreviewParam.IsKeepAspectRatio = bIsKeepAspectRatio;
            objPreviewParam.bIsPIPCapture = bIsPIPGraph;
            objPreviewParam.bIsPIPMode = CRecMain.Singleton.SupportPIP;
            objPreviewParam.bHasScaler = bHasScaler;
            objPreviewParam.bDesktopAudio = IsDesktopAudioItem();
            objPreviewParam.bIsCreateInstantHighLight = EnableInstantHightlight;
            objPreviewParam.bIsHdrOn = bIsShowHdrCheckBox && bIsAutoRecordHdrCheck;

            SendLiveEditGraphInfoToGa(ref objPreviewParam, IsRecQualitySelf, (int)GARVIDEX_DEVICE_PICTURE_BACK.PICTURE_BACK_TIMESHIFT);
            CRecMain.Singleton.SetGraphAction(CTRL_CMD.CTRL_CMD_GENERATE_INSTANT_HIGHLIGHT, DeviceDisplayName, objPreviewParam);
            CAVerDebug.Log("StartTimeShift -");
        }

        /// <summary>the live-editing graph: records into the live-edit buffer (nIsExportClip 1 exports the clips marked);
        /// bStopExport stops an export that runs</summary>
        public void StartLiveEditing(bool bStopExport = false, int nIsExportClip = 0)
        {
            CAVerDebug.Log("StartLiveEditing({0}, {1}) +", bStopExport, nIsExportClip);
            StartRecStreamTimer(false);

            CREG_USER_PROFILE objUserProfile = GetCurRecProfile();
            if (objUserProfile == null)
            {
                return;
            }
            if (bIsShowHdrCheckBox && bIsAutoRecordHdrCheck)
            {
                TranslateCurrentProfileToHdrProfile(ref objUserProfile);
            }

            RECORD_PARAM objRecordParam = new RECORD_PARAM();
            objRecordParam.strDisplayName = DeviceDisplayName;
            objRecordParam.objUserProfile = objUserProfile;
            objRecordParam.strPath = GetSavedPath();
            objRecordParam.strFileName = CreateFileName();
            objRecordParam.strTagName = DefaultVideoTagName;
            objRecordParam.bNeedAudioResampler = CheckIfNeedAudioResampler();
            objRecordParam.bIsHdrOn = bIsShowHdrCheckBox && bIsAutoRecordHdrCheck;
            objRecordParam.bDesktopAudio = IsDesktopAudioItem();
            objRecordParam.bIsScreenCapture = IsScreenCapture;
            objRecordParam.objPrcInfo = DtCapProcInfo;
            objRecordParam.objScreenCapRect = ScreenCapRect;
            objRecordParam.IsKeepAspectRatio = bIsKeepAspectRatio;
            objRecordParam.bIsPIPCapture = bIsPIPGraph;
            if (bEnableMic && cbbxExternalVol != null)
            {
                objRecordParam.strMicName = cbbxExternalVol.Content.ToString();
            }
            objRecordParam.objLiveEditParam = new LIVE_EDIT_PARAM();
            objRecordParam.objLiveEditParam.nCommandMode = bStopExport ? -1 : nIsExportClip;
            if (CRecMain.Singleton.vmEVRWindow != null)
            {
                objRecordParam.objLiveEditParam.pCallBackWnd = CRecMain.Singleton.vmEVRWindow.ipHandle;
            }

            CRecMain.Singleton.SetGraphAction(CTRL_CMD.CTRL_CMD_LIVE_EDITOR, DeviceDisplayName, objRecordParam);
            CAVerDebug.Log("StartLiveEditing -");
        }

        /// <summary>exports the parts of the live-edit buffer the user marked (param.listExport)</summary>
        public void StartLiveEditingExport(LIVE_EDIT_PARAM param)
        {
            if (param == null)
            {
                return;
            }
            RECORD_PARAM objRecordParam = new RECORD_PARAM();
            objRecordParam.strDisplayName = DeviceDisplayName;
            objRecordParam.objUserProfile = GetCurRecProfile();
            objRecordParam.strPath = GetSavedPath();
            objRecordParam.strFileName = CreateFileName();
            objRecordParam.strTagName = DefaultVideoTagName;
            objRecordParam.objLiveEditParam = param;
            CRecMain.Singleton.SetGraphAction(CTRL_CMD.CTRL_CMD_LIVE_EDITOR, DeviceDisplayName, objRecordParam);
        }

        /// <summary>saves a picture of what the device shows, in the save folder</summary>
        public void StartSnapshot()
        {
            SNAPSHOT_PARAM objSnapshotParam = new SNAPSHOT_PARAM();
            objSnapshotParam.strFileName = Path.Combine(GetSavedPath(), CreateFileName() + ".jpg");
            objSnapshotParam.strTagName = DefaultVideoTagName;
            CRecMain.Singleton.SetGraphAction(CTRL_CMD.CTRL_CMD_CAPTURE_IMAGE, DeviceDisplayName, objSnapshotParam);
        }

        /// <summary>runs the graph of the page the device is on again (after its settings changed)</summary>
        public void ReRunAction()
        {
            if (!m_bInitCompleted)
            {
                return;
            }
            if (nRecAirMultiAir == (int)RECORD_AIR.RECORD)
            {
                PictureBackAction(EnableLiveEditing || EnableInstantHightlight, true);
            }
            else
            {
                StartStreamPreview(true);
            }
        }

        /// <summary>rebuilds the graph that runs (preview or stream preview) with the settings now chosen</summary>
        public void ReRunGraph()
        {
            if (DeviceState == DeviceState.STREAM_PREVIEWING)
            {
                StartStreamPreview(true);
            }
            else if (DeviceState == DeviceState.PREVIEWING)
            {
                StartPreview(false, true);
            }
        }

        /// <summary>the device's preview, rebuilt, whatever graph ran</summary>
        public void ForceToSetPreview()
        {
            bForceRebuild = true;
            PictureBackAction(false, true);
        }

        /// <summary>a screen capture's graph is rebuilt (its window, area or audio changed); bRestart runs the page's graph again</summary>
        public void ResetScreenCaptureGraph(bool bRestart)
        {
            if (!IsScreenCapture)
            {
                return;
            }
            StartBlank(false);
            if (bRestart)
            {
                ReRunAction();
            }
        }

        /// <summary>sends a command to the program through the device's own queue (so a burst of them does not pile up)</summary>
        public void SetApCommandByQueue(AP_CMD eCmd, object objParam = null)
        {
            if (oCustomDispatcher == null)
            {
                oCustomDispatcher = new CustomDispatcher();
            }
            if (!oCustomDispatcher.bisRun)
            {
                oCustomDispatcher.Start();
            }
            oCustomDispatcher.PostTask(() => CRecMain.Singleton.SetApCommand(eCmd, objParam));
        }

        /// <summary>the device's LED shows loading (bLoading) or its normal state (sent once the device is set up)</summary>
        public void SetApLoadSetStatus(bool bLoading)
        {
            try
            {
                CAVerDebug.Log("SetApLoadSetStatus {0} loading = {1}", DeviceDisplayName, bLoading);
                CRecMain.Singleton.SetApCommand(AP_CMD.SET_DEVICE_LED_STATUS, new LED_STATUS_PARAM() { strDisplayName = DeviceDisplayName, bLoading = bLoading });
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("SetApLoadSetStatus failed: {0}", ex.Message);
            }
        }

        #endregion

        #region source, resolution and HDR

        /// <summary>the resolution and frame rate the device starts with: the saved ones, else the device's defaults</summary>
        public void InitResolutionAndFps(string strDisplayName, ref string strResolution, ref int nFps)
        {
            try
            {
                object objResolution = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                object objFps = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                string strSaved = objResolution == null ? "" : objResolution.ToString();
                strResolution = string.IsNullOrWhiteSpace(strSaved) ? DefaultResolution(strDisplayName) : strSaved;
                int nSaved = objFps == null ? 0 : Convert.ToInt32(objFps);
                nFps = nSaved > 0 ? nSaved : DefaultFps(strDisplayName);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("InitResolutionAndFps failed: {0}", ex.Message);
            }
        }

        /// <summary>the resolution the device now captures (from the capture graph, else the one set)</summary>
        public RECT GetCurDeviceResolution()
        {
            RECT rect = new RECT();
            string strResolution = VideoResolution;
            if (oLastProfile != null && !string.IsNullOrWhiteSpace(oLastProfile.strResolution))
            {
                strResolution = oLastProfile.strResolution;
            }
            int nWidth, nHeight;
            if (TryParseResolution(strResolution, out nWidth, out nHeight))
            {
                rect.Right = nWidth;
                rect.Bottom = nHeight;
            }
            return rect;
        }

        /// <summary>the frame rate the device now captures</summary>
        public int GetCurDeviceFrameRate()
        {
            if (oLastProfile != null && oLastProfile.nFPS > 0)
            {
                return oLastProfile.nFPS;
            }
            return VideoFPS > 0 ? VideoFPS : 60;
        }

        /// <summary>the source info the page shows ("1920x1080@60p") is what the user set: a scaler device shows the
        /// resolution it scales to; true when inputInfo is rewritten</summary>
        public bool IsAccordingUserSetting(ref string inputInfo)
        {
            if (!bHasScaler || !bIsAutoModify)
            {
                return false;
            }
            CREG_USER_PROFILE oProfile = GetCurPrevProfile();
            if (oProfile == null || string.IsNullOrWhiteSpace(oProfile.strResolution) || oProfile.nFPS <= 0)
            {
                return false;
            }
            inputInfo = string.Format("{0}@{1}p", oProfile.strResolution, oProfile.nFPS);
            return true;
        }

        /// <summary>HDR records in H.265 10-bit within what the encoder can: the profile is changed to that; false when it cannot</summary>
        public bool TranslateCurrentProfileToHdrProfile(ref CREG_USER_PROFILE oProfile)
        {
            if (oProfile == null)
            {
                return false;
            }
            try
            {
                oProfile.nCodecType = (int)GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_ENCODE_CODEC_TYPE_HEVC;
                oProfile.nBitDepth = 10;

                int nMaxW = 0, nMaxH = 0;
                int nWidth, nHeight;
                if (CControllayer.Singleton.GetHwEncodeSupportMaxResolution(DeviceDisplayName, (int)oProfile.eEncoder, oProfile.nCodecType, ref nMaxW, ref nMaxH)
                    && nMaxW > 0 && nMaxH > 0 && TryParseResolution(oProfile.strResolution, out nWidth, out nHeight)
                    && (nWidth > nMaxW || nHeight > nMaxH))
                {
                    oProfile.strResolution = string.Format("{0}x{1}", nMaxW, nMaxH);
                }

                int nFps = oProfile.nFPS;
                CheckAcceptableFps(oProfile.eEncoder, GARVIDEX_ENCODE_BIT_DEPTH.DEPTH_10, oProfile.strResolution, ref nFps);
                if (nFps > 0)
                {
                    oProfile.nFPS = nFps;
                }
                return true;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("TranslateCurrentProfileToHdrProfile failed: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>whether the record profile turns HDR without another resolution or frame rate: bChanged tells it does
        /// change them, to strResolution@nFps; false when it cannot turn HDR at all</summary>
        public bool CheckProfileCanExchang2HdrProfileWithoutChangingResolutionFps(out bool bChanged, out string strResolution, out int nFps)
        {
            bChanged = false;
            strResolution = "";
            nFps = 0;
            CREG_USER_PROFILE oProfile = GetCurRecProfile();
            if (oProfile == null)
            {
                return false;
            }
            CREG_USER_PROFILE oHdrProfile = (CREG_USER_PROFILE)oProfile.Clone();
            if (!TranslateCurrentProfileToHdrProfile(ref oHdrProfile))
            {
                return false;
            }
            strResolution = oHdrProfile.strResolution;
            nFps = oHdrProfile.nFPS;
            bChanged = oHdrProfile.nFPS != oProfile.nFPS
                || !string.Equals(oHdrProfile.strResolution, oProfile.strResolution, StringComparison.InvariantCultureIgnoreCase);
            return true;
        }

        /// <summary>the HDR check box starts as the device's source: on for an HDR source the display can show</summary>
        public void InitAutoHdrSetting()
        {
            m_bIsHdrCheck = bIsHdr && bIsDisplayCardSupportHdr;
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
        }

        /// <summary>a stream at high quality keeps within what the device captures: the resolution and frame rate fall to
        /// the device's, and the video bitrate with them; true when they changed</summary>
        public bool ChangeSupportStreamResolutionFps(STREAM_SERVICE eService, string strDisplayName, ref string strResolution, ref int nFps, ref int nVideoBitrate)
        {
            int nWidth, nHeight, nDevWidth, nDevHeight;
            if (!TryParseResolution(strResolution, out nWidth, out nHeight) || !TryParseResolution(VideoResolution, out nDevWidth, out nDevHeight))
            {
                return false;
            }
            bool bChanged = false;
            if ((long)nWidth * nHeight > (long)nDevWidth * nDevHeight)
            {
                strResolution = VideoResolution;
                nWidth = nDevWidth;
                nHeight = nDevHeight;
                bChanged = true;
            }
            if (VideoFPS > 0 && nFps > VideoFPS)
            {
                nFps = VideoFPS;
                bChanged = true;
            }
            if (bChanged)
            {
                nVideoBitrate = (int)Math.Round(dBaseVideoBitrateValue * nWidth * nHeight * nFps / 60.0);
                CAVerDebug.Log("ChangeSupportStreamResolutionFps {0}: {1}@{2} {3}kbps", eService, strResolution, nFps, nVideoBitrate);
            }
            return bChanged;
        }

        /// <summary>a screen capture's size: the one given, else the capture area's; bForce runs its graph again</summary>
        public void UpdateScreenSize(string strResolution, string strFps, bool bForce)
        {
            if (!IsScreenCapture)
            {
                return;
            }
            int nWidth, nHeight;
            if (TryParseResolution(strResolution, out nWidth, out nHeight))
            {
                VideoResolution = strResolution;
            }
            else if (ScreenCapRect.Right - ScreenCapRect.Left > 0 && ScreenCapRect.Bottom - ScreenCapRect.Top > 0)
            {
                VideoResolution = string.Format("{0}x{1}", ScreenCapRect.Right - ScreenCapRect.Left, ScreenCapRect.Bottom - ScreenCapRect.Top);
            }
            int nFps;
            if (int.TryParse(strFps, out nFps) && nFps > 0)
            {
                VideoFPS = nFps;
            }
            if (bForce)
            {
                ResetScreenCaptureGraph(true);
            }
        }

        private static bool TryParseResolution(string strResolution, out int nWidth, out int nHeight)
        {
            nWidth = 0;
            nHeight = 0;
            if (string.IsNullOrWhiteSpace(strResolution))
            {
                return false;
            }
            string[] parts = strResolution.Split('x', 'X');
            return parts.Length == 2 && int.TryParse(parts[0].Trim(), out nWidth) && int.TryParse(parts[1].Trim(), out nHeight) && nWidth > 0 && nHeight > 0;
        }

        #endregion

        #region disk space

        /// <summary>bytes a live-editing export of the length kept takes at the record profile's bitrates</summary>
        public ulong GetExportSpace()
        {
            CREG_USER_PROFILE oProfile = GetCurRecProfile();
            int nKbps = oProfile == null ? 8000 : oProfile.nVideoBitrate + oProfile.nAudioBitrate;
            return (ulong)GetLiveEditingSeconds() * (ulong)nKbps * 1000UL / 8UL;
        }

        /// <summary>the space (GB) the flashback buffer needs: positive when the save folder's drive has it, negative when not</summary>
        public float bIsEnoughtSpaceForInstantHighLightFlashBack()
        {
            ulong nNeedBytes = GetExportSpace();
            float fGb = (float)Math.Ceiling(nNeedBytes / (1024.0 * 1024 * 1024) * 10) / 10;
            if (fGb <= 0)
            {
                fGb = 0.1f;
            }
            return CRecMain.Singleton.CheckSpaceIsEnough(GetSavedPath(), nNeedBytes) ? fGb : -fGb;
        }

        private int GetLiveEditingSeconds()
        {
            int nSeconds = 0;
            if (m_cbbxLiveEditingTime != null && m_cbbxLiveEditingTime.Tag != null)
            {
                int.TryParse(m_cbbxLiveEditingTime.Tag.ToString(), out nSeconds);
            }
            return nSeconds > 0 ? nSeconds : 3600;
        }

        #endregion
    }
}
