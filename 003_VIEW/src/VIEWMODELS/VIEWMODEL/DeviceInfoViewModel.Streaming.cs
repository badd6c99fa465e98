/*
 * Builds the parameter objects that start a live stream, a multi-encoder test stream and a
 * streaming preview for one capture device, then passes each to CRecMain.Singleton.SetGraphAction
 * with the matching command. StartStream and StartStreamTesting take the current air profile and
 * adjust it: an orientation swap, HDR translation, or expansion into per-encoder clones through
 * GetMultiStreamSetting or GetTestMultiStreamSetting. They then fill a STREAM_PARAM with the save
 * path, a timestamp file name, and audio and capture options. The preview path fills a
 * PREVIEW_PARAM. For listed webcams or scaler devices it replaces resolution and frame rate with
 * values stored per device in the registry, falling back to DefaultResolution and DefaultFps and
 * saving those back. nRecAirMultiAir chooses the mode throughout: 1 is single-profile streaming
 * and 2 is multi-stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;


namespace VIEWMODELS.VIEWMODEL
{
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// Raises a profile to the largest landscape resolution and the highest frame rate found
        /// among the encoders of the multi-stream profile chosen in cbbxMultiStreamProfile.
        /// Example: encoders 1280x720@60, 1920x1080@30 and 720x1280@30, with a profile at 30 fps,
        /// give 1920x1080 and 60. The portrait entry is ignored for size, but every encoder counts
        /// for frame rate.
        /// </summary>
        private Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE GetMultiStreamProfile(Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userPro)
        {
            // With no selection or no profile there is nothing to merge, so the input is returned
            // as it came in.
            if (cbbxMultiStreamProfile == null || cbbxMultiStreamProfile.Content == null || string.IsNullOrWhiteSpace(cbbxMultiStreamProfile.Content.ToString()) || userPro == null)
            {
                return userPro;
            }
            string strResolution = userPro.strResolution;
            // A zero area means no landscape encoder has been accepted yet; the final assignment
            // relies on this to keep the original resolution string.
            int nWidth = 0;
            int nHeight = 0;
            int nFPS = userPro.nFPS;
            // Looked up by device display name and the combo's text, so the selected text must
            // match a stored multi-stream profile name.
            Controllayer.REGISTRY.STRUCTURE.CREG_MULTI_STREAM_INFO oMultiStreamProfileInfo = CRegistryManager.Singleton.RegProfileInfo.GetMultiStreamProfileInfo(DeviceDisplayName, cbbxMultiStreamProfile.Content.ToString());
            if (oMultiStreamProfileInfo != null && oMultiStreamProfileInfo.oEncoderList.Count > 0)
            {
                foreach (Controllayer.REGISTRY.STRUCTURE.EncoderInfo eInfo in oMultiStreamProfileInfo.oEncoderList)
                {
                    if (eInfo != null)
                    {
                        string strEncResolution = eInfo.strResolution;
                        // ToLower only affects this test, while Split('x') is case-sensitive. A
                        // value written with an upper-case X passes here, but its first part then
                        // fails to parse and the encoder is skipped for size.
                        if (!string.IsNullOrWhiteSpace(strEncResolution) && strEncResolution.ToLower().Contains("x"))
                        {
                            int nEncWidth = 0;
                            int nEncHeight = 0;
                            if (int.TryParse(strEncResolution.Split('x')[0], out nEncWidth))
                            {
                                if (int.TryParse(strEncResolution.Split('x')[1], out nEncHeight))
                                {
                                    // Encoders taller than they are wide are left out of the size
                                    // choice; square sizes are accepted.
                                    if (nEncWidth >= nEncHeight)
                                    {
                                        // Compares pixel areas rather than widths. Example:
                                        // 1920x1080 (2073600) beats 2560x720 (1843200).
                                        if (nWidth * nHeight < (nEncWidth * nEncHeight))
                                        {
                                            nWidth = nEncWidth;
                                            nHeight = nEncHeight;
                                        }
                                    }
                                }
                            }
                        }
                        // Frame rate is tracked for every non-null encoder, whether or not its
                        // resolution parsed. It starts from the profile's own fps, so it never
                        // goes down.
                        if (nFPS < eInfo.nFPS)
                        {
                            nFPS = eInfo.nFPS;
                        }
                    }
                }
            }
            // When no landscape encoder parsed, the width stays 0 and the original resolution
            // string is kept, but the raised fps is still applied.
            userPro.strResolution = (nWidth > 0 && nHeight > 0) ? nWidth + "x" + nHeight : strResolution;
            userPro.nFPS = nFPS;
            return userPro;
        }

        /// <summary>
        /// Builds a STREAM_PARAM from the current air profile and issues CMD_START_STREAM. In multi
        /// mode it returns before doing anything else when no multi-stream profile is listed or the
        /// combo is missing. The profile's fields are edited directly before being handed over.
        /// </summary>
        public void StartStream()
        {
            bTabEnable = true;
            if (nRecAirMultiAir == 2)
            {
                if (obcMultiStreamProfile == null || obcMultiStreamProfile.Count() == 0 || cbbxMultiStreamProfile == null)
                {
                    return;
                }
            }
            CAVerDebug.Log(" StartStream +");
            StartRecStreamTimer(false);
            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userPro = GetCurAirProfile();
            // When PIP is not supported and the device name lacks that fixed identifier, a
            // portrait "WxH" is turned landscape, e.g. "720x1280" becomes "1280x720". A null
            // profile, a missing "x" or a non-numeric part throws inside the try, and the
            // resolution is left as it was.
            if (!CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
            {
                try
                {
                    string[] temp = userPro.strResolution.Split('x');
                    int width = int.Parse(temp[0]);
                    int height = int.Parse(temp[1]);
                    if (width < height)
                        userPro.strResolution = height + "x" + width;
                }
                catch { }
            }
            // The backup profile gets the same landscape swap under the same condition.
            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE backupPro = GetCurrentBackupProfile();
            if (!CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
            {
                try
                {
                    string[] temp = backupPro.strResolution.Split('x');
                    int width = int.Parse(temp[0]);
                    int height = int.Parse(temp[1]);
                    if (width < height)
                        backupPro.strResolution = height + "x" + width;
                }
                catch { }
            }
            // HDR translation applies only in single mode with the HDR checkbox shown and
            // auto-record checked. If TranslateCurrentProfileToHdrProfile changes the fps or
            // resolution (compared ignoring case), the warning image is shown with a tooltip such
            // as "1920x1080(30)"; otherwise it is hidden. When translation returns false, the
            // warning state is left untouched.
            if (nRecAirMultiAir == 1 && bIsShowHdrCheckBox && bIsAutoRecordHdrCheck && userPro != null)
            {
                string tmpOriginalResolution = userPro.strResolution;
                int tmpOriginalFps = userPro.nFPS;
                if (TranslateCurrentProfileToHdrProfile(ref userPro))
                {
                    if (tmpOriginalFps != userPro.nFPS || !tmpOriginalResolution.Equals(userPro.strResolution, StringComparison.InvariantCultureIgnoreCase))
                    {
                        strHdrWaringTooltip = string.Format("{0}{1}({2})", "", userPro.strResolution, userPro.nFPS);
                        bIsShowHdrWaringImg = true;
                    }
                    else
                    {
                        bIsShowHdrWaringImg = false;
                    }
                }
            }
            Controllayer.STREAM_PARAM objStreamParam = new Controllayer.STREAM_PARAM();
            objStreamParam.strDisplayName = DeviceDisplayName;
            objStreamParam.objUserProfile = userPro;
            objStreamParam.strPath = GetSavedPath();
            objStreamParam.strFileName = CreateFileName();
            objStreamParam.strTagName = DefaultVideoTagName;
            objStreamParam.bIsDump = StreamDump;
            objStreamParam.bNeedAudioResampler = CheckIfNeedAudioResampler();
            // Uses the same condition as the HDR block above, so the flag matches whether
            // translation was attempted.
            objStreamParam.bIsHdrOn = nRecAirMultiAir == 1 && bIsShowHdrCheckBox && bIsAutoRecordHdrCheck;
            // The backup profile is attached only when dumping to file in single mode.
            if (StreamDump && nRecAirMultiAir != 2)   // Multi mode not support. 
            {
                objStreamParam.objBackupProfile = backupPro;
            }

            //Multi mode
            objStreamParam.objMultiStreamProfileList = new List<Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE>();
            // A null profile stops here, after the timer and backup steps, without sending any
            // command.
            if (objStreamParam.objUserProfile == null)
            {
                return;
            }
            objStreamParam.objUserProfile.MultiStreamIDList = new List<string>();
            // Single mode: the profile's own name is its only stream ID, and the profile is the
            // only entry in the list.
            if (nRecAirMultiAir == 1)
            {
                objStreamParam.objUserProfile.MultiStreamIDList.Add(objStreamParam.objUserProfile.strProfileName);
                objStreamParam.objMultiStreamProfileList.Add(objStreamParam.objUserProfile);
                objStreamParam.bIsMultiStream = false;
            }
            else if (nRecAirMultiAir == 2)
            {
                // Multi mode: file dump is forced off before GetMultiStreamSetting builds one
                // cloned profile per encoder. High H.264 quality is set on the main profile only
                // after the clones exist; each clone takes its quality from its encoder.
                objStreamParam.bIsDump = false;
                objStreamParam = GetMultiStreamSetting(objStreamParam);
                objStreamParam.bIsMultiStream = true;
                objStreamParam.objUserProfile.eH264Quality = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_QUALITY.GARVIDEX_PROFILE_H264_QUALITY_HIGH;
            }
            // The mic name is taken from the combo's text. MP3 recording is requested only when
            // the settings page enables it and StreamDump is on; this checks StreamDump, not the
            // bIsDump value that multi mode forced off.
            if (bEnableMic && cbbxExternalVol != null)
            {
                objStreamParam.strMicName = cbbxExternalVol.Content.ToString();
                if (CRegistryManager.Singleton.RegSettingPage.GetSaveMp3Info() && StreamDump)
                {
                    objStreamParam.bIsRecordMP3 = true;
                }
            }
            if (IsDesktopAudioItem())
            {
                objStreamParam.bDesktopAudio = true;
            }
            objStreamParam.bIsScreenCapture = IsScreenCapture;
            objStreamParam.objPrcInfo = DtCapProcInfo;
            objStreamParam.objScreenCapRect = ScreenCapRect;
            objStreamParam.IsKeepAspectRatio = bIsKeepAspectRatio;
            objStreamParam.bIsPIPCapture = bIsPIPGraph;

            #region youtube StreamType setting (Public or unlisted)
            // The YouTube target type or Facebook privacy value is read from a key built from a
            // fixed device display name (not DeviceDisplayName), "Stream", the profile name and
            // "Setting". The int read is stored in strStreamType as its decimal string. An
            // exception is logged and the stream still starts with the existing strStreamType.
            try
            {
                if (objStreamParam != null && objStreamParam.objUserProfile != null)
                {
                    string strDisplayName = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";
                    string keyPath = string.Format(@"{0}\{1}\{2}\{3}"
                        , @"SOFTWARE\DorteRo\RECentral 3\Device"
                        , strDisplayName
                        , "Stream"
                        , objStreamParam.objUserProfile.strProfileName);

                    if (objStreamParam.objUserProfile.eStreamService == Controllayer.STREAM_SERVICE.YOUTUBE)
                    {
                        string strYoutubePublicOrUnlisted = string.Empty;

                        strYoutubePublicOrUnlisted = RegistryAdapter.Read<int>(Microsoft.Win32.Registry.CurrentUser, keyPath + "\\Setting", STREAM_FACEBOOK_ATTRIBUTE.TARGETTYPE).ToString();

                        if (strYoutubePublicOrUnlisted != null)
                        {
                            objStreamParam.objUserProfile.strStreamType = strYoutubePublicOrUnlisted;
                        }
                    }
                    else if (objStreamParam.objUserProfile.eStreamService == Controllayer.STREAM_SERVICE.FB)
                    {
                        string strFBPublicOrUnlisted = string.Empty;
                        strFBPublicOrUnlisted = RegistryAdapter.Read<int>(Microsoft.Win32.Registry.CurrentUser, keyPath + "\\Setting", STREAM_FACEBOOK_ATTRIBUTE.PRIVACY).ToString();

                        if (strFBPublicOrUnlisted != null)
                        {
                            objStreamParam.objUserProfile.strStreamType = strFBPublicOrUnlisted;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            } 
            #endregion

            // These reporting calls run before the start command. SendStreamGraphInfoToGa gets
            // objStreamParam by ref, so it can replace or change it before SetGraphAction uses it.
            SendSourceInfoToGa(-1);
            SendStreamGraphInfoToGa(ref objStreamParam);
            CRecMain.Singleton.SetGraphAction(Controllayer.CTRL_CMD.CMD_START_STREAM, DeviceDisplayName, objStreamParam);
            CAVerDebug.Log(" StartStream -");
        }

        /// <summary>
        /// Starts a test stream, in multi mode only. It puts the given preview resolution and fps
        /// on the current air profile and expands RegInfo's encoders into per-encoder profiles
        /// through GetTestMultiStreamSetting before flagging test mode. Unlike StartStream, there
        /// is no orientation swap, HDR handling, backup profile or registry privacy lookup.
        /// </summary>
        public void StartStreamTesting(string strPriviewResolution, int nPriviewFPS, Controllayer.REGISTRY.STRUCTURE.CREG_MULTI_STREAM_INFO RegInfo)
        {
            bTabEnable = true;
            CAVerDebug.Log(" TestStream +");
            if (nRecAirMultiAir != 2) //Only multi mode
            {
                CAVerDebug.Log(" TestStream. Is not multi mode-");
                return;
            }

            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userPro = GetCurAirProfile();
            if (userPro == null)
            {
                return;
            }
            userPro.strResolution = strPriviewResolution;
            userPro.nFPS = nPriviewFPS;

            Controllayer.STREAM_PARAM objStreamParam = new Controllayer.STREAM_PARAM();
            objStreamParam.strDisplayName = DeviceDisplayName;
            objStreamParam.objUserProfile = userPro;
            objStreamParam.strPath = GetSavedPath();
            objStreamParam.strFileName = CreateFileName();
            objStreamParam.strTagName = DefaultVideoTagName;
            // Set from StreamDump here, then forced off further down before the multi-stream
            // settings are built.
            objStreamParam.bIsDump = StreamDump;

            //Multi mode
            objStreamParam.bIsMultiStream = true;
            objStreamParam.objMultiStreamProfileList = new List<Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE>();

            if (objStreamParam.objUserProfile == null)
            {
                return;
            }
            // A fresh ID list on the profile that GetTestMultiStreamSetting clones once per
            // encoder; account IDs are then added to each clone's MultiStreamIDList.
            objStreamParam.objUserProfile.MultiStreamIDList = new List<string>();

            //Multi mode
            objStreamParam.objUserProfile.eH264Quality = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_QUALITY.GARVIDEX_PROFILE_H264_QUALITY_HIGH;
            objStreamParam.bIsDump = false;
            objStreamParam = GetTestMultiStreamSetting(objStreamParam, RegInfo);
            objStreamParam.bIsTestMode = true;

            if (bEnableMic && cbbxExternalVol != null)
            {
                objStreamParam.strMicName = cbbxExternalVol.Content.ToString();
                if (CRegistryManager.Singleton.RegSettingPage.GetSaveMp3Info() && StreamDump)
                {
                    objStreamParam.bIsRecordMP3 = true;
                }
            }
            if (IsDesktopAudioItem())
            {
                {
                    objStreamParam.bDesktopAudio = true;
                }
            }
            objStreamParam.bIsScreenCapture = IsScreenCapture;
            objStreamParam.objPrcInfo = DtCapProcInfo;
            objStreamParam.objScreenCapRect = ScreenCapRect;
            objStreamParam.IsKeepAspectRatio = bIsKeepAspectRatio;
            objStreamParam.bIsPIPCapture = bIsPIPGraph;

            CRecMain.Singleton.SetGraphAction(Controllayer.CTRL_CMD.CMD_START_STREAM, DeviceDisplayName, objStreamParam);
            CAVerDebug.Log(" StartStream -");
        }

        /// <summary>
        /// Starts a preview graph in stream-preview mode using GetCurPrevProfile rather than the
        /// air profile. A null preview profile returns without sending a command.
        /// </summary>
        public void StartStreamPreviewTesting()
        {
            bTabEnable = true;
            CAVerDebug.Log(" StartStreamPreview +");
            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userPro = GetCurPrevProfile();  //for preview
            if (userPro == null)
            {
                return;
            }

            Controllayer.PREVIEW_PARAM objPreviewParam = new Controllayer.PREVIEW_PARAM();
            objPreviewParam.strDisplayName = DeviceDisplayName;
            objPreviewParam.objUserProfile = userPro;
            objPreviewParam.bIsStreamPreviewMode = true;
            objPreviewParam.strPath = GetSavedPath();
            if (IsDesktopAudioItem())
            {
                {
                    objPreviewParam.bDesktopAudio = true;
                }
            }

            // Video-only when CheckAudioDeviceIsUsed reports that this device's audio is already
            // in use.
            objPreviewParam.bIsVideoOnly = CRecMain.Singleton.CheckAudioDeviceIsUsed(DeviceDisplayName);
            objPreviewParam.bIsScreenCapture = IsScreenCapture;
            objPreviewParam.objPrcInfo = DtCapProcInfo;
            objPreviewParam.objScreenCapRect = ScreenCapRect;
            objPreviewParam.IsKeepAspectRatio = bIsKeepAspectRatio;
            objPreviewParam.bIsPIPCapture = bIsPIPGraph;
            objPreviewParam.bIsPIPMode = CRecMain.Singleton.SupportPIP;
            // Same PIP and identifier condition as StartStream. A device that is both a listed
            // webcam and has a scaler runs both setters, the scaler one last, and each reads the
            // same registry entries.
            if (!CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
            {
                if (IsInListWebcam)
                    SetInListWebcamInfo(ref objPreviewParam);
                if (bHasScaler)
                    SetScalerDevice(ref objPreviewParam);
            }

            // In multi mode, the preview is told how many encoders the selected multi-stream
            // profile has; otherwise nStreamProfileCount keeps its default.
            if (nRecAirMultiAir == 2 && cbbxMultiStreamProfile != null && cbbxMultiStreamProfile.Content != null)
            {
                Controllayer.REGISTRY.STRUCTURE.CREG_MULTI_STREAM_INFO oMultiStreamProfileInfo = CRegistryManager.Singleton.RegProfileInfo.GetMultiStreamProfileInfo(DeviceDisplayName, cbbxMultiStreamProfile.Content.ToString());
                if (oMultiStreamProfileInfo != null && oMultiStreamProfileInfo.oEncoderList.Count > 0)
                {
                    objPreviewParam.nStreamProfileCount = oMultiStreamProfileInfo.oEncoderList.Count;
                }
            }
            CRecMain.Singleton.SetGraphAction(Controllayer.CTRL_CMD.CMD_START_STREAM_PREVIEW, DeviceDisplayName, objPreviewParam);
            CAVerDebug.Log(" StartStreamPreview -");
        }

        /// <summary>
        /// Replaces objMultiStreamProfileList with one clone of objUserProfile per encoder in
        /// RegInfo that has at least one stream entry; encoders with a null or empty
        /// StreamProfileInfoList are skipped. Video settings come from the encoder, while audio is
        /// fixed at 2 channels and a bitrate of 128, and the GOP at 2. Requires a non-null
        /// objUserProfile whose Clone returns a CREG_USER_PROFILE.
        /// </summary>
        private Controllayer.STREAM_PARAM GetTestMultiStreamSetting(Controllayer.STREAM_PARAM objStreamParam, Controllayer.REGISTRY.STRUCTURE.CREG_MULTI_STREAM_INFO RegInfo)
        {
            if (objStreamParam == null)
            {
                return objStreamParam;
            }

            objStreamParam.objMultiStreamProfileList = new List<Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE>();

            if (RegInfo != null && RegInfo.oEncoderList.Count > 0)
            {
                foreach (Controllayer.REGISTRY.STRUCTURE.EncoderInfo eInfo in RegInfo.oEncoderList)
                {
                    Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE EncoderProfile = objStreamParam.objUserProfile.Clone() as Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE;
                    EncoderProfile.nVideoBitrate = eInfo.nVideoBitrate;
                    EncoderProfile.nAudioChannel = 2;
                    EncoderProfile.nAudioBitrate = 128;
                    EncoderProfile.strResolution = eInfo.strResolution;
                    EncoderProfile.nFPS = eInfo.nFPS;
                    EncoderProfile.nVideoGOP = 2;
                    EncoderProfile.bFtlMode = false;
                    EncoderProfile.eEncoder = eInfo.eEncodeType;
                    EncoderProfile.eH264Profile = eInfo.eH264Type;
                    EncoderProfile.eH264Level = eInfo.eLevel;
                    EncoderProfile.eH264Quality = eInfo.eH264Quality;
                    if (eInfo.StreamProfileInfoList != null && eInfo.StreamProfileInfoList.Count > 0)
                    {
                        foreach (Controllayer.REGISTRY.STRUCTURE.RegStreamInfo StreamInfo in eInfo.StreamProfileInfoList)
                        {
                            // Blank account IDs are dropped, but the clone is still added below
                            // even if every ID was blank.
                            if (!string.IsNullOrWhiteSpace(StreamInfo.StreamAccountID))
                            {
                                EncoderProfile.MultiStreamIDList.Add(StreamInfo.StreamAccountID);
                            }
                        }
                        objStreamParam.objMultiStreamProfileList.Add(EncoderProfile);
                    }
                }
            }

            return objStreamParam;
        }

        /// <summary>
        /// Does the same expansion as GetTestMultiStreamSetting, but reads the encoder list from
        /// the registry entry for the profile selected in cbbxMultiStreamProfile. Audio channels,
        /// audio bitrate and GOP come from each encoder. Exceptions are swallowed, so a failure
        /// part-way returns the parameter with only the clones built so far.
        /// </summary>
        private Controllayer.STREAM_PARAM GetMultiStreamSetting(Controllayer.STREAM_PARAM objStreamParam)
        {
            try
            {

                if (objStreamParam == null)
                {
                    return objStreamParam;
                }

                objStreamParam.objMultiStreamProfileList = new List<Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE>();
                Controllayer.REGISTRY.STRUCTURE.CREG_MULTI_STREAM_INFO oMultiStreamProfileInfo = CRegistryManager.Singleton.RegProfileInfo.GetMultiStreamProfileInfo(DeviceDisplayName, cbbxMultiStreamProfile.Content.ToString());
                if (oMultiStreamProfileInfo != null && oMultiStreamProfileInfo.oEncoderList.Count > 0)
                {
                    foreach (Controllayer.REGISTRY.STRUCTURE.EncoderInfo eInfo in oMultiStreamProfileInfo.oEncoderList)
                    {
                        Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE EncoderProfile = objStreamParam.objUserProfile.Clone() as Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE;
                        EncoderProfile.nVideoBitrate = eInfo.nVideoBitrate;
                        EncoderProfile.nAudioChannel = eInfo.nAudioChannel;
                        EncoderProfile.nAudioBitrate = eInfo.nAudioBitrate;
                        EncoderProfile.strResolution = eInfo.strResolution;
                        EncoderProfile.nFPS = eInfo.nFPS;
                        EncoderProfile.nVideoGOP = eInfo.nGop;
                        EncoderProfile.bFtlMode = false;
                        EncoderProfile.eEncoder = eInfo.eEncodeType;
                        EncoderProfile.eH264Profile = eInfo.eH264Type;
                        EncoderProfile.eH264Level = eInfo.eLevel;
                        EncoderProfile.eH264Quality = eInfo.eH264Quality;
                        if (eInfo.StreamProfileInfoList != null && eInfo.StreamProfileInfoList.Count > 0)
                        {
                            foreach (Controllayer.REGISTRY.STRUCTURE.RegStreamInfo StreamInfo in eInfo.StreamProfileInfoList)
                            {
                                if (!string.IsNullOrWhiteSpace(StreamInfo.StreamAccountID))
                                {
                                    EncoderProfile.MultiStreamIDList.Add(StreamInfo.StreamAccountID);
                                }
                            }
                            objStreamParam.objMultiStreamProfileList.Add(EncoderProfile);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return objStreamParam;
        }

        /// <summary>
        /// True when auto HDR record is checked, or when the decoder and source are both HDR,
        /// SourceVideoInfo starts with a digit and the profile supports HDR recording. Always false
        /// when PIP is supported, whatever the checkbox says.
        /// </summary>
        public bool bIsCurrentHdrRecord
        {
            get
            {
                if (CRecMain.Singleton.SupportPIP)
                {
                    return false;
                }
                return (bIsDecoderIsHdrDecoder && bIsHdr && Char.IsDigit(SourceVideoInfo, 0) && bIsProfileSupportHdrRecord) || bIsAutoRecordHdrCheck;
            }
        }

        /// <summary>
        /// A local-time timestamp down to hundredths of a second, digits only, with no extension.
        /// Two calls within the same hundredth give the same name.
        /// </summary>
        private string CreateFileName()
        {
            return string.Format("{0}", DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }

        /// <summary>
        /// Uses the save folder from the config registry, or a fixed subfolder of the user's Videos
        /// folder when that value is null or empty, and creates it if missing. If creation fails,
        /// the default path is returned without this method creating it.
        /// </summary>
        private string GetSavedPath()
        {
            string strFolder = string.Empty;
            string defaultFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) + "\\RECentral";
            strFolder = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.SAVE_FOLDER, REG_ACCESS_RIGHT.INDEPENDENT);

            if(string.IsNullOrEmpty(strFolder))
            {
                strFolder = defaultFolder;
            }
            if(!System.IO.Directory.Exists(strFolder))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(strFolder);
                }
                catch(Exception e)
                {
                  CAVerDebug.Log("error: can't create folder. ex={0}", e);
                  strFolder = defaultFolder;  
                }            
            }

            return strFolder;
        }

        /// <summary>
        /// True only when the audio input combo text equals the localized desktop-audio label under
        /// string.Compare, which is case-sensitive and culture-aware. A null Content throws inside
        /// the try, is logged, and yields false.
        /// </summary>
        private bool IsDesktopAudioItem()
        {
            CAVerDebug.Log("+");
            bool bIsDesktop = false;
            try
            {
                if (cbbxAudioInput != null && string.Compare(cbbxAudioInput.Content.ToString(), CRecMain.Singleton.GetResource("LAB_DESKTOP_AUDIO")) == 0)
                {
                    bIsDesktop = true;
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("Get Desktop of AudioInput Exception = {0}", ex);
            }
            CAVerDebug.Log("-");
            return bIsDesktop;
        }

        /// <summary>
        /// Reads the device's current HDMI mode and writes the same value back, reapplying it.
        /// </summary>
        public void ReSetColorAgain()
        {
            CColorSetting oColorSetting = new CColorSetting(DeviceDisplayName);
            int nHDMIMode = 0;
            oColorSetting.GetHDMI(ref nHDMIMode);
            oColorSetting.SetHDMI(nHDMIMode);
        }

        /// <summary>
        /// Returns the text before the first '@' in the source info string, so a value such as
        /// "1920x1080@60p" gives "1920x1080". Uses the device manager's view model for that name
        /// when one exists, otherwise asks the control layer. Falls back to "1920x1080" when there
        /// is no name, no info or an empty resolution part.
        /// </summary>
        public string DefaultResolution(string DisplayName)
        {
            string strVideoInfo = string.Empty;
            if (!string.IsNullOrEmpty(DisplayName))
            {
                DeviceInfoViewModel device = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(DisplayName);
                if (device != null)
                    strVideoInfo = device.SourceVideoInfo;
                else
                    Controllayer.CControllayer.Singleton.GetVideoSourceInfo(DisplayName, ref strVideoInfo);
            }

            CAVerDebug.Log("strVideoInfo = {0}", strVideoInfo);

            if(!string.IsNullOrEmpty(strVideoInfo))
            {
                string nRes = strVideoInfo.Split('@').First();
                if (!string.IsNullOrWhiteSpace(nRes))
                    return nRes;
            }

            return "1920x1080";
        }

        public int DefaultFps(string DisplayName)
        {
            string strVideoInfo = string.Empty;
            if (!string.IsNullOrEmpty(DisplayName))
            {
                DeviceInfoViewModel device = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(DisplayName);
                if (device != null)
                    strVideoInfo = device.SourceVideoInfo;
                else
                    Controllayer.CControllayer.Singleton.GetVideoSourceInfo(DisplayName, ref strVideoInfo);
            }

            CAVerDebug.Log("strVideoInfo = {0}", strVideoInfo);

            Controllayer.REGISTRY.CONSTANCES.FRAME_RATE tmpFps = Controllayer.REGISTRY.CONSTANCES.FRAME_RATE.FRAME_RATE_30;
            if (!string.IsNullOrEmpty(strVideoInfo))
            {
                string strFps = strVideoInfo.Split('@').Last();
                strFps = strFps.Substring(0, strFps.Length - 1);
                strFps = strFps.Split('.').First();
                strFps = string.Format("FRAME_RATE_{0}", strFps);
                Controllayer.REGISTRY.CONSTANCES.FRAME_RATE parsedFps;
                bool tryResult = Enum.TryParse(strFps, out parsedFps);
                if (tryResult)
                {
                    tmpFps = parsedFps;
                }
                if (!tryResult)
                {
                    CAVerDebug.Log("TryParse(eFrameRate) is failed.");
                }
                else
                {
                    CAVerDebug.Log("eResolution = {0}", tmpFps);
                }
            }

            // Returns the enum's underlying integer value, not a number parsed from the text.
            return Convert.ToInt32(tmpFps);
        }

        /// <summary>
        /// Applies the stored per-device fps and resolution to the preview profile. If either entry
        /// is missing or the conversion throws, it uses DefaultResolution and DefaultFps instead
        /// and saves them, so the next call finds stored values. Here bIsCrash true means the
        /// stored values were applied.
        /// </summary>
        public void SetInListWebcamInfo(ref Controllayer.PREVIEW_PARAM objPreviewParam)
        {
            object regFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
            object regSize = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
            bool bIsCrash = false;
            if (regFPS != null && regSize != null)
            {
                try
                {
                    // Fps is converted first, so a bad stored fps throws before the resolution is
                    // touched, and both then come from the defaults.
                    objPreviewParam.objUserProfile.nFPS = Convert.ToInt32(regFPS);
                    objPreviewParam.objUserProfile.strResolution = regSize.ToString();
                    bIsCrash = true;
                }
                catch (Exception)
                {
                    bIsCrash = false;
                }
            }

            if (!bIsCrash)
            {
                objPreviewParam.objUserProfile.strResolution = DefaultResolution(DeviceDisplayName);
                objPreviewParam.objUserProfile.nFPS = DefaultFps(DeviceDisplayName);
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS, objPreviewParam.objUserProfile.nFPS, "");
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION, objPreviewParam.objUserProfile.strResolution, "");
            }
	  }
        
    /// <summary>
    /// Same registry-or-default step as SetInListWebcamInfo for a preview parameter, but returns at
    /// once when the device has no scaler.
    /// </summary>
    public void SetScalerDevice(ref Controllayer.PREVIEW_PARAM objPreviewParam)
        {
            if (!bHasScaler)
                return;

            bool bIsCrash = false;
            object regFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
            object regSize = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
            if (regFPS != null && regSize != null)
            {
                try
                {
                    objPreviewParam.objUserProfile.nFPS = Convert.ToInt32(regFPS);
                    objPreviewParam.objUserProfile.strResolution = regSize.ToString();
                    bIsCrash = true;
                }
                catch (Exception)
                {
                    bIsCrash = false;
                }
            }

            if (!bIsCrash)
            {
                objPreviewParam.objUserProfile.strResolution = DefaultResolution(DeviceDisplayName);
                objPreviewParam.objUserProfile.nFPS = DefaultFps(DeviceDisplayName);
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS, objPreviewParam.objUserProfile.nFPS, "");
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION, objPreviewParam.objUserProfile.strResolution, "");
            }
        }

        /// <summary>
        /// Record-parameter version of the scaler step. After the registry-or-default step, AMD
        /// encoder profiles pass through LimitForAmd, whose changes are kept only when it returns
        /// true. CheckAcceptableFps then may adjust the fps for the encoder, bit depth and
        /// resolution, so it sees the resolution after the AMD limit.
        /// </summary>
        public void SetScalerDevice(ref Controllayer.RECORD_PARAM objRecordParam)
        {
            if (!bHasScaler)
                return;

            object regFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
            object regSize = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
            bool bIsCrash = false;
            if (regFPS != null && regSize != null)
            {
                try
                {
                    objRecordParam.objUserProfile.nFPS = Convert.ToInt32(regFPS);
                    objRecordParam.objUserProfile.strResolution = regSize.ToString();
                    bIsCrash = true;
                }
                catch (Exception)
                {
                    bIsCrash = false;
                }
            }

            if (!bIsCrash)
            {
                objRecordParam.objUserProfile.strResolution = DefaultResolution(DeviceDisplayName);
                objRecordParam.objUserProfile.nFPS = DefaultFps(DeviceDisplayName);
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS, objRecordParam.objUserProfile.nFPS, "");
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION, objRecordParam.objUserProfile.strResolution, "");
            }

            if (objRecordParam.objUserProfile.eEncoder == Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.AMDAPP)
            {
                string strTempResolution1 = objRecordParam.objUserProfile.strResolution;
                int nTempFps1 = objRecordParam.objUserProfile.nFPS;
                if (LimitForAmd(ref strTempResolution1, ref nTempFps1))
                {
                    objRecordParam.objUserProfile.strResolution = strTempResolution1;
                    objRecordParam.objUserProfile.nFPS = nTempFps1;
                }
            }

            int nTempFps2 = objRecordParam.objUserProfile.nFPS;
            // nBitDepth is cast straight to the bit-depth enum with no range check.
            CheckAcceptableFps(objRecordParam.objUserProfile.eEncoder,
                               (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH)objRecordParam.objUserProfile.nBitDepth,
                               objRecordParam.objUserProfile.strResolution, ref nTempFps2);
            objRecordParam.objUserProfile.nFPS = nTempFps2;
        }

        /// <summary>
        /// Plain accessor over m_nLastSettingFps, with no validation on set.
        /// </summary>
        public int nLastSettingFps
        {
            get
            {
                return m_nLastSettingFps;
            }
            set
            {
                m_nLastSettingFps = value;
            }
        }
    }
}
