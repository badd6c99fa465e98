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

        /// <summary>not bAsync: at once, for a device view model being disposed</summary>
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

        /// <summary>nIsExportClip 1 exports the clips marked; bStopExport (command mode -1) stops an export that runs</summary>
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

        public void StartSnapshot()
        {
            SNAPSHOT_PARAM objSnapshotParam = new SNAPSHOT_PARAM();
            objSnapshotParam.strFileName = Path.Combine(GetSavedPath(), CreateFileName() + ".jpg");
            objSnapshotParam.strTagName = DefaultVideoTagName;
            CRecMain.Singleton.SetGraphAction(CTRL_CMD.CTRL_CMD_CAPTURE_IMAGE, DeviceDisplayName, objSnapshotParam);
        }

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

        public void ForceToSetPreview()
        {
            bForceRebuild = true;
            PictureBackAction(false, true);
        }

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

        public int GetCurDeviceFrameRate()
        {
            if (oLastProfile != null && oLastProfile.nFPS > 0)
            {
                return oLastProfile.nFPS;
            }
            return VideoFPS > 0 ? VideoFPS : 60;
        }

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

        /// <summary>false only when the profile cannot turn HDR; bChanged: it can, but at another resolution or frame rate (strResolution@nFps)</summary>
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

        public void InitAutoHdrSetting()
        {
            m_bIsHdrCheck = bIsHdr && bIsDisplayCardSupportHdr;
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
        }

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

        /// <summary>in bytes, from the record profile's bitrates (kbps)</summary>
        public ulong GetExportSpace()
        {
            CREG_USER_PROFILE oProfile = GetCurRecProfile();
            int nKbps = oProfile == null ? 8000 : oProfile.nVideoBitrate + oProfile.nAudioBitrate;
            return (ulong)GetLiveEditingSeconds() * (ulong)nKbps * 1000UL / 8UL;
        }

        /// <summary>the GB the flashback buffer needs, negative when the save folder's drive lacks them</summary>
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
