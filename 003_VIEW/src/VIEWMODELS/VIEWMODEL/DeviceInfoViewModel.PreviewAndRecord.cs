/*
 * Builds the parameter objects for one capture device and hands them to
 * CRecMain.Singleton.SetGraphAction with a CTRL_CMD. The commands cover stream preview, ordinary
 * preview, time-shift record and record. Each start method reads the current preview or record
 * profile and copies this view model's settings into a PREVIEW_PARAM or RECORD_PARAM: screen
 * capture, aspect ratio, PIP and scaler. Depending on flags, it also rotates portrait resolutions,
 * maps the profile to an HDR profile and turns the monitor's HDR switch on or off.
 * StartStreamPreview and StartPreview post their work to their own custom dispatchers, so the
 * graph is built off the calling thread; the other methods run on the caller. bTabEnable is
 * cleared at the start of a preview build and set again when StartPreview finishes or fails, and
 * oLastProfile keeps the last profile sent so stream preview can compare against it.
 */
using System;

using System.Windows.Controls;
using System.Windows.Threading;
using InfoTracker;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Linq;


using WinForms = System.Windows.Forms;
using Microsoft.Win32;
using System.Windows.Interop;
using Controllayer;
using RECentral;

using RECentral.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// Starts the stream-preview dispatcher on first use and queues the whole build on it, so
        /// this method returns before any graph action runs. Exceptions inside the queued delegate
        /// are swallowed there. The outer catch only covers starting the dispatcher and creating
        /// the parameter, and it re-enables the tabs.
        /// </summary>
        public void StartStreamPreview(bool bForceRebuild = false)
        {
            try
            {
                if (!this.oCustomDispatcher_StreamPreview.bisRun)
                {
                    this.oCustomDispatcher_StreamPreview.Start();
                }

                // Created outside the delegate and captured by it, so the desktop-audio flag set
                // here is already in place when the queued task runs.
                PREVIEW_PARAM objPreviewParam = new PREVIEW_PARAM();
                if (IsDesktopAudioItem())
                {
                    objPreviewParam.bDesktopAudio = true;
                }

                this.oCustomDispatcher_StreamPreview.PostTask(delegate
                {
                    try
                    {
                        // Tabs stay disabled from here until the profile comparison near the end
                        // of the task decides whether to re-enable them.
                        bTabEnable = false;

                        CAVerDebug.Log(" StartStreamPreview +");

                        ReSetColorAgain();

                        TimeSpan tsEncTime = new TimeSpan();
                        // The current record/stream elapsed time is read and pushed out before the
                        // timer is touched.
                        GetCurRecStreamTime(ref tsEncTime);

                        SendTimeLength(tsEncTime);

                        // The Ga4Controller's device state is set to PREVIEW before any graph
                        // command for this preview is sent.
                        CControllayer.Singleton.Ga4Controller.eDeviceState = DeviceState.PREVIEW;

                        StartRecStreamTimer(false);
                        
                        CREG_USER_PROFILE objUserProfile = new CREG_USER_PROFILE(false);
                        // The profile built on the line above is replaced at once; only
                        // GetCurPrevProfile's result is used. A null result throws, and the
                        // delegate's empty catch ends the task with tabs still disabled.
                        objUserProfile = GetCurPrevProfile();

                        if (null == objUserProfile)
                        {
                            throw new Exception("null == objUserProfile");
                        }

                        // Without PIP support, and for devices whose display name does not contain
                        // the fixed identifier string, a portrait resolution is rotated to
                        // landscape.
                        if (!CRecMain.Singleton.SupportPIP)
                        {
                            if (!DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                            {
                                // if resolution is 1280x1920 => force it into 1920x1280 for solver error
                                try
                                {
                                    // Example: "1280x1920" splits into 1280 and 1920; since 1280 <
                                    // 1920 the profile becomes "1920x1280". A string without 'x'
                                    // or with non-numeric parts throws here, and the profile is
                                    // left as it was.
                                    string[] resolutionDimension = objUserProfile.strResolution.Split('x');
                                    int nDim0 = int.Parse(resolutionDimension[0]);
                                    int nDim1 = int.Parse(resolutionDimension[1]);

                                    if (nDim0 < nDim1)
                                    {
                                        objUserProfile.strResolution = nDim1 + "x" + nDim0;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        objPreviewParam.strDisplayName = DeviceDisplayName;
                        objPreviewParam.objUserProfile = (CREG_USER_PROFILE)objUserProfile.Clone();
                        // bIsStreamPreviewMode marks this parameter for the stream-preview path;
                        // the save path and bForceRebuild travel with it to the graph layer.
                        objPreviewParam.bIsStreamPreviewMode = true;
                        objPreviewParam.strPath = GetSavedPath();
                        objPreviewParam.bForceRebuild = bForceRebuild;
                        try
                        {
                            // HDR switching happens only when some display supports HDR. The
                            // monitor is switched on only if HDR recording is enabled, auto-HDR is
                            // checked and the current monitor supports the switch; otherwise it is
                            // switched off. The EVR window's HDR workaround, bIsHdrPreview and
                            // bIsCurrentHdrPreview all follow the same decision. Errors are
                            // swallowed so preview still starts.
                            if (HdrController.ExistSupportHdrDisplay())
                            {
                                if (bIsHdrRecordEnable && bIsAutoRecordHdrCheck && HdrController.CheckCurrentMoitorSupportHdrSwitch())
                                {
                                    CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(true);
                                    HdrController.SetCurrentMoitorHdrSwitchOn();
                                    objPreviewParam.bIsHdrPreview = true;
                                    bIsCurrentHdrPreview = true;
                                }
                                else
                                {
                                    HdrController.SetCurrentMoitorHdrSwitchOff();
                                    objPreviewParam.bIsHdrPreview = false;
                                    bIsCurrentHdrPreview = false;
                                    CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(false);
                                }
                            }
                            else
                            {
                                CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(false);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // VIDEO_AUDIO_PREVIEW is sent with the parameter as filled so far. The
                        // fields set after this call (video-only, screen capture, PIP, scaler,
                        // stream count, EVR handles) reach the graph only through the later
                        // SETEVRWINDOW action, which reuses the same object.
                        CRecMain.Singleton.SetGraphAction(CTRL_CMD.VIDEO_AUDIO_PREVIEW, DeviceDisplayName, objPreviewParam);

                        // bIsVideoOnly is true when CheckAudioDeviceIsUsed reports this device's
                        // audio as already taken.
                        objPreviewParam.bIsVideoOnly = CRecMain.Singleton.CheckAudioDeviceIsUsed(DeviceDisplayName);

                        //Sreen Capture
                        objPreviewParam.bIsScreenCapture = this.IsScreenCapture;
                        objPreviewParam.objPrcInfo = DtCapProcInfo;
                        objPreviewParam.objScreenCapRect = this.ScreenCapRect;
                        objPreviewParam.IsKeepAspectRatio = this.bIsKeepAspectRatio;

                        //HDR
                        if (this.bIsShowHdrCheckBox && this.bIsAutoRecordHdrCheck)
                        {
                            // The original resolution and fps are saved so that a change made by
                            // TranslateCurrentProfileToHdrProfile can be detected. If the HDR
                            // profile differs, the tooltip shows the new values, e.g.
                            // "3840x2160(30)" (the template is empty), and the warning image is
                            // shown; an unchanged profile hides it. If the translation returns
                            // false, the image flag keeps its old value.
                            string strOriResolution = objUserProfile.strResolution;
                            int strOriFPS = objUserProfile.nFPS;

                            if (TranslateCurrentProfileToHdrProfile(ref objUserProfile))
                            {
                                if (strOriFPS != objUserProfile.nFPS || !strOriResolution.Equals(objUserProfile.strResolution, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    string strTemplate = "";
                                    strHdrWaringTooltip = String.Format("{0}{1}({2})", strTemplate, objUserProfile.strResolution, objUserProfile.nFPS);
                                    this.bIsShowHdrWaringImg = true;
                                }
                                else
                                {
                                    this.bIsShowHdrWaringImg = false;
                                }
                            }
                        }

                        //PIP
                        objPreviewParam.bIsPIPCapture = this.bIsPIPGraph;
                        // PIP mode comes from the global CRecMain setting, while bIsPIPCapture is
                        // this device's own PIP-graph flag.
                        objPreviewParam.bIsPIPMode = CRecMain.Singleton.SupportPIP;
                        objPreviewParam.bHasScaler = this.bHasScaler;
                        objPreviewParam.bAutoModify = this.bIsAutoModify;

                        // If PIP is support, we won't use scaler anymore!
                        if (!CRecMain.Singleton.SupportPIP)
                        {
                            // The scaler and webcam-list adjustments apply only in non-PIP mode
                            // and only to devices without the fixed identifier string in their
                            // name.
                            if (!DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                            {
                                if (IsInListWebcam)
                                {
                                    SetInListWebcamInfo(ref objPreviewParam);
                                }

                                if (this.bHasScaler)
                                {
                                    // The profile fps is remembered before SetScalerDevice
                                    // rewrites the parameter. When StreamDump is set and the
                                    // scaler lowered the fps, it is restored: profile 60, scaler
                                    // 30, StreamDump true gives 60 again. The default of 60
                                    // applies only when there is no profile.
                                    int nWishFps = 60;
                                    if (objPreviewParam != null && objPreviewParam.objUserProfile != null)
                                    {
                                        nWishFps = objPreviewParam.objUserProfile.nFPS;
                                    }

                                    SetScalerDevice(ref objPreviewParam);

                                    if (StreamDump && objPreviewParam != null && objPreviewParam.objUserProfile != null)
                                    {
                                        if (objPreviewParam.objUserProfile.nFPS < nWishFps)
                                        {
                                            objPreviewParam.objUserProfile.nFPS = nWishFps;
                                        }
                                    }
                                }
                            }
                        }

                        // v4.5.03.2171
                        if (this.nRecAirMultiAir == (int)RECentral.REC_AIR_MUTIL_AIR_STATE.RECAIR_IS_OPENED )
                        {
                            // When the multi-air state is opened and a multi-stream profile is
                            // selected in the combo box, that profile's encoder count from the
                            // registry becomes nStreamProfileCount. A missing profile or an empty
                            // encoder list leaves the parameter's default.
                            if (this.cbbxMultiStreamProfile != null && this.cbbxMultiStreamProfile.Content != null)
                            {
                                CREG_MULTI_STREAM_INFO streamInfo = CRegistryManager.Singleton.RegProfileInfo.GetMultiStreamProfileInfo(DeviceDisplayName, this.cbbxMultiStreamProfile.Content.ToString());
                                if (streamInfo != null)
                                {
                                    if (streamInfo.oEncoderList.Count > 0)
                                    {
                                        objPreviewParam.nStreamProfileCount = streamInfo.oEncoderList.Count;
                                    }
                                }
                            }
                        }
                       

                        if (RECentral.CRecMain.Singleton.SupportPIP)
                        {
                            // In PIP mode the profile's fps is kept in nLastSettingFps.
                            nLastSettingFps = objUserProfile.nFPS;
                        }

                        try
                        {
                            // Tabs are re-enabled when there is no previous profile, or when fps
                            // and resolution match the last profile sent. Otherwise bTabEnable
                            // stays false from the start of the task: last 1920x1080 at 60, now
                            // 1920x1080 at 30, leaves the tabs disabled. oLastProfile is updated
                            // in every case that does not throw.
                            if (null == this.oLastProfile || null == objPreviewParam 
                                || null == objPreviewParam.objUserProfile)
                            {
                                bTabEnable = true;
                            }
                            else if (null != this.oLastProfile && null != objPreviewParam && null != objPreviewParam.objUserProfile
                            && objPreviewParam.objUserProfile.nFPS == this.oLastProfile.nFPS && this.oLastProfile.strResolution == objPreviewParam.objUserProfile.strResolution)
                            {
                                bTabEnable = true;
                            }

                            oLastProfile = objPreviewParam.objUserProfile;
                        }
                        catch (Exception)
                        {
                            bTabEnable = true;
                        }

                        // The EVR window is bound and switched to display only when this device is
                        // the main device, compared case-insensitively. For any other device, no
                        // SETEVRWINDOW action is sent here.
                        string strActiveDisplayName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();

                        if (DeviceDisplayName.Equals(strActiveDisplayName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (CRecMain.Singleton.vmEVRWindow != null)
                            {
                                // The EVR fields are filled only when the EVR window view model
                                // exists; SETEVRWINDOW is sent either way.
                                objPreviewParam.objEvrParam.strDisplayName = DeviceDisplayName;
                                objPreviewParam.objEvrParam.pVideoWnd = CRecMain.Singleton.vmEVRWindow.ipHandle;
                                objPreviewParam.objEvrParam.pSrcVideoWnd = CRecMain.Singleton.vmEVRWindow.ipSrcHandle;
                                objPreviewParam.objEvrParam.bKeepAspectRatio = this.bIsKeepAspectRatio;
                            }
                            CRecMain.Singleton.SetGraphAction( CTRL_CMD.SETEVRWINDOW, DeviceDisplayName, objPreviewParam );
                            CRecMain.Singleton.SwitchEVRWindow(DeviceDisplayName, EVR_SWITCH_MODE.DISPLAY);
                        }
                    }
                    catch
                    {
                    }
                });

                // Logged after queuing, not after the queued task finishes.
                CAVerDebug.Log(" StartStreamPreview -");
            }
            catch (Exception)
            {
                bTabEnable = true;
            }
        }

        /// <summary>
        /// Only devices with a scaler and non-blank source video info raise the update. The same
        /// string is passed as both old and new value, and strPreSourceVideoInfo is set to it so
        /// later comparisons start from the current value. Errors are ignored.
        /// </summary>
        public void SendDeviceResolutionFpsChangeUpdateEvent()
        {
            try
            {
                if (this.bHasScaler)
                {
                    if (!string.IsNullOrWhiteSpace(this.Model.SourceVideoInfo))
                    {
                        SendUpdateEvent(this.Model.SourceVideoInfo, this.Model.SourceVideoInfo, true);
                        strPreSourceVideoInfo = this.Model.SourceVideoInfo;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the stream-preview parameter synchronously after a multi-stream test, rebinds
        /// the EVR window and sets nStreamProfileCount to nEncoderNumber (1 by default). Unlike
        /// StartStreamPreview, it sends no VIDEO_AUDIO_PREVIEW action and does no HDR or rotation
        /// handling. It assigns the profile object directly instead of a clone. Tabs are enabled
        /// first, so a null profile returns with them enabled.
        /// </summary>
        public void StopMultiStreamTest(int nEncoderNumber = 1)
        {
            bTabEnable = true;

            CAVerDebug.Log(" StartStreamPreview +");
            StartRecStreamTimer(false);

            CREG_USER_PROFILE objUserProfile = GetCurPrevProfile();
            if (null == objUserProfile)
            {
                return;
            }

            PREVIEW_PARAM objPreviewParam = new PREVIEW_PARAM();
            objPreviewParam.strDisplayName = DeviceDisplayName;
            objPreviewParam.objUserProfile = objUserProfile;
            objPreviewParam.bIsStreamPreviewMode = true;
            objPreviewParam.strPath = GetSavedPath();
            if (IsDesktopAudioItem())
            {
                objPreviewParam.bDesktopAudio = true;
            }
            // bIsVideoOnly is true when CheckAudioDeviceIsUsed reports this device's audio as
            // already taken.
            objPreviewParam.bIsVideoOnly = CRecMain.Singleton.CheckAudioDeviceIsUsed(DeviceDisplayName);

            //Sreen Capture
            objPreviewParam.bIsScreenCapture = this.IsScreenCapture;
            objPreviewParam.objPrcInfo = DtCapProcInfo;
            objPreviewParam.objScreenCapRect = this.ScreenCapRect;
            objPreviewParam.IsKeepAspectRatio = this.bIsKeepAspectRatio;

            //PIP
            objPreviewParam.bIsPIPCapture = this.bIsPIPGraph;
            objPreviewParam.bIsPIPMode = CRecMain.Singleton.SupportPIP;

            // If PIP is support, we won't use scaler anymore!
            if (!RECentral.CRecMain.Singleton.SupportPIP)
            {
                if (!DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    if (IsInListWebcam)
                    {
                        SetInListWebcamInfo(ref objPreviewParam);
                    }

                    if (this.bHasScaler)
                    {
                        SetScalerDevice(ref objPreviewParam);
                    }
                }
            }              

            // The encoder count is always taken from the argument here, not from the registry
            // multi-stream profile.
            objPreviewParam.nStreamProfileCount = nEncoderNumber;

            // EVR handles are filled only when the EVR window view model exists, but SETEVRWINDOW
            // and the display switch are sent in every case.
            if (CRecMain.Singleton.vmEVRWindow != null)
            {
                objPreviewParam.objEvrParam.strDisplayName = DeviceDisplayName;
                objPreviewParam.objEvrParam.pVideoWnd = CRecMain.Singleton.vmEVRWindow.ipHandle;
                objPreviewParam.objEvrParam.pSrcVideoWnd = CRecMain.Singleton.vmEVRWindow.ipSrcHandle;
                objPreviewParam.objEvrParam.bKeepAspectRatio = this.bIsKeepAspectRatio;
            }

            CRecMain.Singleton.SetGraphAction(CTRL_CMD.SETEVRWINDOW, DeviceDisplayName, objPreviewParam);
            CRecMain.Singleton.SwitchEVRWindow(DeviceDisplayName, EVR_SWITCH_MODE.DISPLAY);

            CAVerDebug.Log(" StartStreamPreview -");
        }

        /// <summary>
        /// Starts the preview dispatcher on first use and queues StartPreview_WithoutDispatcher on
        /// it, so the build never runs on the caller's thread.
        /// </summary>
        public void StartPreview(bool bIsFirstToFroceInSingle = false, bool bForceRebuild = false)
        {
            if (!this.oCustomDispatcher_Preview.bisRun)
            {
                this.oCustomDispatcher_Preview.Start();
            }

            this.oCustomDispatcher_Preview.PostTask(() => StartPreview_WithoutDispatcher(bIsFirstToFroceInSingle, bForceRebuild));

        }

        /// <summary>
        /// Builds and sends an ordinary preview. It reads the profile under previewLock, sends
        /// PREVIEW_ONSET and fills the capture, HDR, scaler and PIP fields. In non-PIP mode it
        /// skips everything when the running graph already matches. It then updates timers, state
        /// and oLastProfile, and for the main device or the fixed-identifier device it switches HDR
        /// and sends UPDATE_VIDEO_SIZE. Every exception, including the deliberate "No Need
        /// Rebuild", ends with the tabs re-enabled.
        /// </summary>
        private void StartPreview_WithoutDispatcher(bool bIsFirstToFroceInSingle = false, bool bForceRebuild = false)
        {
            try
            {
                Controllayer.PREVIEW_PARAM objPreviewParam = new Controllayer.PREVIEW_PARAM();
                if (IsDesktopAudioItem())
                {
                    objPreviewParam.bDesktopAudio = true;
                }

                bTabEnable = false;

                CAVerDebug.Log(" StartPreview +");

                ReSetColorAgain();

                CREG_USER_PROFILE objUserProfile = new CREG_USER_PROFILE(false);

                // previewLock covers only reading and rotating the profile; everything after runs
                // outside the lock.
                lock (this.previewLock)
                {
                    //Get cur profile
                    objUserProfile = GetCurPrevProfile();

                    if (!RECentral.CRecMain.Singleton.SupportPIP)
                    {
                        if (!DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                        {
                            // if resolution is 1280x1920 => force it into 1920x1280 for solver error
                            try
                            {
                                // Example: "1280x1920" becomes "1920x1280"; a malformed string
                                // throws into the empty catch and is left unchanged.
                                string[] resolutionDimension = objUserProfile.strResolution.Split('x');
                                int nDim0 = int.Parse(resolutionDimension[0]);
                                int nDim1 = int.Parse(resolutionDimension[1]);

                                if (nDim0 < nDim1)
                                {
                                    objUserProfile.strResolution = nDim1 + "x" + nDim0;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                

                // If GetCurPrevProfile returned null, the rotation above (when it runs) fails
                // inside its own catch. This throw then sends control to the outer catch, which
                // re-enables the tabs without building anything.
                if (null == objUserProfile)
                {
                    throw new Exception("null == objUserProfile");
                }
                CAVerDebug.Log("[Testbuild] get profile");
                objPreviewParam.strDisplayName = DeviceDisplayName;
                objPreviewParam.objUserProfile = (CREG_USER_PROFILE)objUserProfile.Clone();
                objPreviewParam.strPath = GetSavedPath();

                // PREVIEW_ONSET is sent before the remaining fields are filled; only
                // UPDATE_VIDEO_SIZE later receives the completed object.
                RECentral.CRecMain.Singleton.SetGraphAction(CTRL_CMD.PREVIEW_ONSET, DeviceDisplayName, objPreviewParam);

                objPreviewParam.bIsVideoOnly = CRecMain.Singleton.CheckAudioDeviceIsUsed(DeviceDisplayName);

                //Sreen Capture
                objPreviewParam.bIsScreenCapture = this.IsScreenCapture;
                objPreviewParam.objPrcInfo = DtCapProcInfo;
                objPreviewParam.objScreenCapRect = this.ScreenCapRect;
                objPreviewParam.IsKeepAspectRatio = this.bIsKeepAspectRatio;
                
                //HDR
                if (this.bIsShowHdrCheckBox && this.bIsAutoRecordHdrCheck)
                {
                    // The HDR translation is detected by comparing against the saved values; a
                    // changed profile shows the tooltip, e.g. "3840x2160(30)", and the warning
                    // image, an unchanged one hides the image.
                    string strOriResolution = objUserProfile.strResolution;
                    int strOriFPS = objUserProfile.nFPS;

                    if (TranslateCurrentProfileToHdrProfile(ref objUserProfile))
                    {
                        if (strOriFPS != objUserProfile.nFPS || !strOriResolution.Equals(objUserProfile.strResolution, StringComparison.InvariantCultureIgnoreCase))
                        {
                            string strTemplate = "";
                            strHdrWaringTooltip = String.Format("{0}{1}({2})", strTemplate, objUserProfile.strResolution, objUserProfile.nFPS);
                            this.bIsShowHdrWaringImg = true;
                        }
                        else
                        {
                            this.bIsShowHdrWaringImg = false;
                        }
                    }
                }

                // bIsHdrOn depends only on the two checkbox flags, whether or not the translation
                // succeeded.
                objPreviewParam.bIsHdrOn = this.bIsShowHdrCheckBox && this.bIsAutoRecordHdrCheck;

                //改變他的resolution和framerate
                if (this.bHasScaler)
                {
                    // Here SetScalerDevice runs whenever a scaler is present, even in PIP mode,
                    // and before the PIP fields are copied.
                    SetScalerDevice(ref objPreviewParam);
                }

                //PIP
                objPreviewParam.bIsPIPCapture = this.bIsPIPGraph;
                objPreviewParam.bIsPIPMode = RECentral.CRecMain.Singleton.SupportPIP;
                objPreviewParam.bHasScaler = this.bHasScaler;
                objPreviewParam.bAutoModify = this.bIsAutoModify;

                if (!RECentral.CRecMain.Singleton.SupportPIP)
                {
                    if (!DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                    {
                        CAVerDebug.Log("[Testbuild]single");

                        if (IsInListWebcam)
                        {
                            SetInListWebcamInfo(ref objPreviewParam);
                        }

                        // The device's VIDEO_FORMAT registry value drives both the reuse check and
                        // the SetVideoFormat call below; a null value skips both.
                        object objCanSupportVideoFormat = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                        bool bNeedBuildGraph = true;

                        uint nGetVideoFormat = 0;
                        uint nVideoFormat = 0;

                        objPreviewParam.bForceRebuild = bForceRebuild;
                        // The reuse check runs only when the call is not forced by
                        // bIsFirstToFroceInSingle and the device is already previewing. The graph
                        // is kept only if the controller's video format equals the registry value,
                        // the graph's width, height and frame rate equal the profile's, and the
                        // previous session was not in PIP mode.
                        if (!bIsFirstToFroceInSingle && DeviceState == DeviceState.PREVIEW)
                        {
                            CAVerDebug.Log("[TestBuild] +");
                            if (objCanSupportVideoFormat != null)
                            {
                                nGetVideoFormat = Convert.ToUInt32(objCanSupportVideoFormat);

                                nVideoFormat = 0;
                                bool bIsExistVideoFormat = CControllayer.Singleton.GetVideoFormat(DeviceDisplayName, ref nVideoFormat);
                                if (bIsExistVideoFormat && nGetVideoFormat == nVideoFormat)
                                {
                                    VIDEO_INFO objGraphVideoInfo = new VIDEO_INFO();
                                    // GetCommand takes the dictionary by ref as an object, keyed
                                    // by display name, and fills the VIDEO_INFO for that key; it
                                    // is cast back afterwards.
                                    object dicDisplayNameVideoInfo = new Dictionary<string, VIDEO_INFO>()
                            {
                                { DeviceDisplayName, objGraphVideoInfo }
                            };
                                    bIsExistVideoFormat = CControllayer.Singleton.GetCommand(CTRL_CMD.VIDEO_INFO, ref dicDisplayNameVideoInfo);
                                    if (bIsExistVideoFormat)
                                    {
                                        Dictionary<string, VIDEO_INFO> dicVideoInfo = (Dictionary<string, VIDEO_INFO>)dicDisplayNameVideoInfo;

                                        //get graph resoultion
                                        uint nGraphWidth = Convert.ToUInt32(dicVideoInfo[DeviceDisplayName].lWidth);
                                        uint nGraphHeight = Convert.ToUInt32(dicVideoInfo[DeviceDisplayName].lHeight);
                                        Int64 nGraphFrameRate = dicVideoInfo[DeviceDisplayName].lFrameRate;
                                        CAVerDebug.Log("[TestBuild] Get Previous Video Info");
                                        CAVerDebug.Log("[TestBuild] graph width = {0} height = {1} fps = {2}", nGraphWidth, nGraphHeight, nGraphFrameRate);

                                        //get user profile info
                                        int nXIndex = objPreviewParam.objUserProfile.strResolution.IndexOf("x");
                                        // For "1920x1080", IndexOf gives 4, so the width is
                                        // Substring(0, 4) = 1920 and the height is Substring(5, 9
                                        // - 4 - 1 = 4) = 1080. A profile without 'x' gives -1 and
                                        // Substring throws into the outer catch.
                                        uint nProfileWidth = Convert.ToUInt32(objPreviewParam.objUserProfile.strResolution.Substring(0, nXIndex));
                                        uint nProfileHeight = Convert.ToUInt32(objPreviewParam.objUserProfile.strResolution.Substring(nXIndex + 1, (objPreviewParam.objUserProfile.strResolution.Length - nXIndex - 1)));
                                        CAVerDebug.Log("[Testbuild] graph width = {0} height = {1} fps = {2} ap width = {3} height = {4} fps = {5}",
                                            nGraphWidth,
                                            nGraphHeight,
                                            nGraphFrameRate,
                                            nProfileWidth,
                                            nProfileHeight,
                                            objPreviewParam.objUserProfile.nFPS);

                                        // Example: graph 1920x1080 at 60, profile 1920x1080 at 60
                                        // and m_bPreviousSupportPIP false means no rebuild. Any
                                        // single difference leaves bNeedBuildGraph true.
                                        if (nGraphWidth == nProfileWidth && nGraphHeight == nProfileHeight && nGraphFrameRate == objPreviewParam.objUserProfile.nFPS && !CRecMain.Singleton.m_bPreviousSupportPIP)
                                        {
                                            bNeedBuildGraph = false;
                                        }
                                    }
                                }
                            }
                        }

                        if (!bNeedBuildGraph)
                        {
                            CAVerDebug.Log("[Testbuild]no need build");
                            // Throwing skips timers, state, oLastProfile, HDR and
                            // UPDATE_VIDEO_SIZE. The outer catch only re-enables the tabs, and
                            // PREVIEW_ONSET has already been sent by then.
                            throw new Exception("No Need Rebuild");
                        }

                        if (objCanSupportVideoFormat != null)
                        {
                            // The graph will be rebuilt, so the registry video format is pushed to
                            // the controller first, together with the PIP flag.
                            CControllayer.Singleton.SetVideoFormat(DeviceDisplayName, Convert.ToUInt32(objCanSupportVideoFormat), CRecMain.Singleton.SupportPIP);
                        }
                    }
                }
                // The current elapsed time is read and sent, then the Ga4Controller state is set
                // to PREVIEW before the timer call, as in stream preview.
                TimeSpan timeSpan = new TimeSpan();
                GetCurRecStreamTime(ref timeSpan);

                SendTimeLength(timeSpan);

                CControllayer.Singleton.Ga4Controller.eDeviceState = DeviceState.PREVIEW;

                StartRecStreamTimer(false);

                if (RECentral.CRecMain.Singleton.SupportPIP)
                {
                    // In PIP mode the profile's fps is kept in nLastSettingFps.
                    nLastSettingFps = objUserProfile.nFPS;
                }

                try
                {
                    // Unlike stream preview, oLastProfile is updated here without comparing it
                    // against the previous profile.
                    oLastProfile = objPreviewParam.objUserProfile;
                }
                catch (Exception)
                {
                }

                CAVerDebug.Log("[Testbuild]bTabEnable ={0}", bTabEnable);

                string strActiveDisplayName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                CAVerDebug.Log("[Testbuild]strActiveDisplayName ={0}", strActiveDisplayName);

                CAVerDebug.Log("[Testbuild]DeviceDisplayName ={0}", DeviceDisplayName);

                // The EVR fields are filled for any device when the EVR window view model exists,
                // but they are used only in the branch below.
                if (RECentral.CRecMain.Singleton.vmEVRWindow != null)
                {
                    objPreviewParam.objEvrParam.strDisplayName = DeviceDisplayName;
                    objPreviewParam.objEvrParam.pVideoWnd = RECentral.CRecMain.Singleton.vmEVRWindow.ipHandle;
                    objPreviewParam.objEvrParam.pSrcVideoWnd = RECentral.CRecMain.Singleton.vmEVRWindow.ipSrcHandle;
                    objPreviewParam.objEvrParam.bKeepAspectRatio = this.bIsKeepAspectRatio;
                }

                if (!String.IsNullOrWhiteSpace(DeviceDisplayName))
                {
                    // Only a device whose name contains the fixed identifier string, or the main
                    // device, gets HDR switching, UPDATE_VIDEO_SIZE and an EVR display switch.
                    if (DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") || DeviceDisplayName.Equals(strActiveDisplayName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        
                        try
                        {
                            // The same HDR decision as in stream preview: the monitor goes on only
                            // with HDR recording enabled, auto-HDR checked and switch support on
                            // the current monitor; errors are swallowed.
                            if (HdrController.ExistSupportHdrDisplay())
                            {
                                if (bIsHdrRecordEnable && bIsAutoRecordHdrCheck && HdrController.CheckCurrentMoitorSupportHdrSwitch())
                                {
                                    CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(true);
                                    HdrController.SetCurrentMoitorHdrSwitchOn();
                                    objPreviewParam.bIsHdrPreview = true;
                                    bIsCurrentHdrPreview = true;
                                }
                                else
                                {
                                    HdrController.SetCurrentMoitorHdrSwitchOff();
                                    objPreviewParam.bIsHdrPreview = false;
                                    bIsCurrentHdrPreview = false;
                                    CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(false);
                                }
                            }
                            else
                            {
                                CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(false);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        CAVerDebug.Log("[Testbuild] before set action fps = {0}", objPreviewParam.objUserProfile.nFPS);

                        // UPDATE_VIDEO_SIZE carries the completed parameter, including the EVR
                        // handles, and SwitchEVRWindow then displays this device.
                        CRecMain.Singleton.SetGraphAction(CTRL_CMD.UPDATE_VIDEO_SIZE, DeviceDisplayName, objPreviewParam);
                        CRecMain.Singleton.SwitchEVRWindow(DeviceDisplayName, EVR_SWITCH_MODE.DISPLAY);
                    }
                }
               
                CAVerDebug.Log(" StartPreview -");

                // Success path: tabs are re-enabled here, whatever state the earlier code left
                // them in.
                this.bTabEnable = true;

                try
                {
                    // Collect, wait for finalizers, collect again, so that objects released by
                    // finalizers in the first pass can be reclaimed in the second; failures are
                    // ignored.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
                catch
                {

                }
            }
            catch (Exception)
            {
                bTabEnable = true;
            }
        }

        /// <summary>
        /// Sends only the live-edit parameters for time-shift recording: pMainWnd as the callback
        /// window plus the screen-capture and aspect settings. No profile is read and no record
        /// command is sent here.
        /// </summary>
        public void StartTimeShiftRecord(IntPtr pMainWnd)
        {
            CAVerDebug.Log(" StartTimeShiftRecord +");
            StartRecStreamTimer(false);

            RECORD_PARAM objRecordParam = new RECORD_PARAM();
            objRecordParam.strDisplayName = DeviceDisplayName;
            objRecordParam.objLiveEditParam.pCallBackWnd = pMainWnd;

            objRecordParam.bIsScreenCapture = this.IsScreenCapture;
            objRecordParam.objPrcInfo = DtCapProcInfo;
            objRecordParam.objScreenCapRect =this.ScreenCapRect;
            objRecordParam.IsKeepAspectRatio = this.bIsKeepAspectRatio;

            RECentral.CRecMain.Singleton.SetGraphAction(CTRL_CMD.SET_LIVEEDIT_PARAM, DeviceDisplayName, objRecordParam);

            CAVerDebug.Log(" StartTimeShiftRecord -");
        }

        /// <summary>
        /// Returns true as soon as any audio mixer item not marked bIsDtaRecord needs a resampler
        /// according to the controller. Marked items are skipped, and a null or empty list gives
        /// false.
        /// </summary>
        public bool CheckIfNeedAudioResampler()
        {
            bool bIsNeedAudioResampler = false;
            if (CRecMain.Singleton.vmAudioMixer.obcAudioItems != null)
            {
                for (int i = 0; i < CRecMain.Singleton.vmAudioMixer.obcAudioItems.Count; i++)
                {
                    if (CRecMain.Singleton.vmAudioMixer.obcAudioItems[i].ViewModel.bIsDtaRecord)
                    {
                        continue;
                    }
                    if (CControllayer.Singleton.CheckIfNeedAudioResampler(CRecMain.Singleton.vmAudioMixer.obcAudioItems[i].ViewModel.strDisplayName))
                    {
                        bIsNeedAudioResampler = true;
                        break;
                    }
                }
            }
            return bIsNeedAudioResampler;
        }

        /// <summary>
        /// Builds the RECORD_PARAM and sends START_RECORD synchronously, in order: profile (null
        /// returns without recording), path, name, tag and resampler, then mic, HDR translation and
        /// reminder dialogs. Scaler settings come next, then capture flags and analytics, and
        /// finally the command.
        /// </summary>
        public void StartRecord()
        {
            bTabEnable = true;

            CAVerDebug.Log(" StartRecord +");
            StartRecStreamTimer(false);

            //Get cur profile
            CREG_USER_PROFILE objUserProfile = GetCurRecProfile();
            if (null == objUserProfile)
            {
                return;
            }

            RECORD_PARAM objRecordParam = new RECORD_PARAM();
            objRecordParam.strDisplayName = DeviceDisplayName;
            objRecordParam.objUserProfile = objUserProfile;
            objRecordParam.strPath = GetSavedPath();
            objRecordParam.strFileName = CreateFileName();
            objRecordParam.strTagName = DefaultVideoTagName;
            objRecordParam.bNeedAudioResampler = CheckIfNeedAudioResampler();
            // The mic name comes from the external volume combo box only when the mic is enabled;
            // MP3 saving is then switched on from the settings registry.
            if (this.bEnableMic && this.cbbxExternalVol != null)
            {
                objRecordParam.strMicName = this.cbbxExternalVol.Content.ToString();

                if (CRegistryManager.Singleton.RegSettingPage.GetSaveMp3Info())
                {
                    objRecordParam.bIsRecordMP3 = true;
                }
            }

            //HDR
            if (this.bIsShowHdrCheckBox && this.bIsAutoRecordHdrCheck)
            {
                // As in preview, a changed HDR profile shows the tooltip with the new resolution
                // and fps plus the warning image; an unchanged one hides the image.
                string strOriResolution = objUserProfile.strResolution;
                int strOriFPS = objUserProfile.nFPS;

                if (TranslateCurrentProfileToHdrProfile(ref objUserProfile))
                {
                    if (strOriFPS != objUserProfile.nFPS || !strOriResolution.Equals(objUserProfile.strResolution, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string strTemplate = "";
                        strHdrWaringTooltip = String.Format("{0}{1}({2})", strTemplate, objUserProfile.strResolution, objUserProfile.nFPS);
                        this.bIsShowHdrWaringImg = true;
                    }
                    else
                    {
                        this.bIsShowHdrWaringImg = false;
                    }
                }
            }

            // bIsHdrOn depends only on the two checkbox flags and selects which reminder below can
            // appear.
            objRecordParam.bIsHdrOn = this.bIsShowHdrCheckBox && this.bIsAutoRecordHdrCheck;

            try
            {
                // v3.5.17.04 - 2019/12/06
                // show reminder message for hdr & hevc
                DeviceInfoViewModel objMainDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                // Reminders appear only when this view model is the main device. HDR takes
                // precedence, and the HEVC reminder shows only without HDR and when nCodecType is
                // 1. Each reminder is skipped if its RemindMessage registry flag reads true.
                if (objMainDevInfo != null && objMainDevInfo == this)
                {
                    if (objRecordParam.bIsHdrOn)
                    {
                        bool bNoRemindHdrRecordingStart = RegistryAdapter.Read<bool>("RemindMessage", "HdrRemindMessage");
                        if (bNoRemindHdrRecordingStart == false)
                        {
                            // The dialog is built inside InvokeIfNecessary so it is created on the
                            // UI thread. SetCheckBox uses the same value name that is read above,
                            // and a LEFT result writes that value as false.
                            CRecMain.Singleton.InvokeIfNecessary(true, () =>
                            {
                                VIEW.WINDOW.MessageWindow msgWnd = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
                                msgWnd.SetRegName("RemindMessage");
                                string strTitle = Application.Current.TryFindResource("LAB_REMINDER") as string;
                                msgWnd.SetTitle(strTitle);
                                string strContent = Application.Current.TryFindResource("LAB_HDR_DETAIL_FAQ") as string;
                                msgWnd.SetMessageContent(strContent);
                                msgWnd.SetMessageContentWithUrl(strContent, "https://support.example/faq/hdr");
                                string strBtnOk = Application.Current.FindResource("LAB_OK").ToString();
                                string strBtnCancel = Application.Current.FindResource("LAB_CANCEL").ToString();
                                msgWnd.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, strBtnOk, String.Empty, String.Empty);
                                msgWnd.SetCheckBox("HdrRemindMessage");
                                msgWnd.Owner = Application.Current.MainWindow;
                                VIEW.WINDOW.MessageWindow.Button btn = msgWnd.ShowDialogEx();
                                if (btn == VIEW.WINDOW.MessageWindow.Button.LEFT)
                                {
                                    RegistryAdapter.Write("RemindMessage", "HdrRemindMessage", false);
                                }
                            });
                        }
                    }
                    else if (objUserProfile.nCodecType == 1)
                    {
                        bool bNoRemind = RegistryAdapter.Read<bool>("RemindMessage", "HevcRemindMessage");
                        if (bNoRemind == false)
                        {
                            // Same dialog pattern as the HDR reminder, using the HEVC text
                            // resource and the HevcRemindMessage value.
                            CRecMain.Singleton.InvokeIfNecessary(true, () =>
                            {
                                VIEW.WINDOW.MessageWindow msgWnd = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
                                msgWnd.SetRegName("RemindMessage");
                                string strTitle = Application.Current.TryFindResource("LAB_REMINDER") as string;
                                msgWnd.SetTitle(strTitle);
                                string strContent = Application.Current.TryFindResource("LAB_HEVC_DETAIL_FAQ") as string;
                                msgWnd.SetMessageContent(strContent);
                                msgWnd.SetMessageContentWithUrl(strContent, "");
                                string strBtnOk = Application.Current.FindResource("LAB_OK").ToString();
                                string strBtnCancel = Application.Current.FindResource("LAB_CANCEL").ToString();
                                msgWnd.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, strBtnOk, String.Empty, String.Empty);
                                msgWnd.SetCheckBox("HevcRemindMessage");
                                msgWnd.Owner = Application.Current.MainWindow;
                                VIEW.WINDOW.MessageWindow.Button btn = msgWnd.ShowDialogEx();
                                if (btn == VIEW.WINDOW.MessageWindow.Button.LEFT)
                                {
                                    RegistryAdapter.Write("RemindMessage", "HevcRemindMessage", false);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if (!CRecMain.Singleton.SupportPIP)
            {
                if (!DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    try
                    {
                        // Scaler settings apply only in non-PIP mode, for devices without the
                        // fixed identifier string, when the quality combo's Tag is 0 and a scaler
                        // is present. A Tag that cannot be converted throws and is ignored.
                        if (Convert.ToInt32(this.cbbxQuality.Tag) == 0 /* Quality self */
                            && this.bHasScaler)
                        {
                            SetScalerDevice(ref objRecordParam);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (IsDesktopAudioItem())
            {
                objRecordParam.bDesktopAudio = true;
            }

            // Screen-capture, aspect and PIP-graph flags are copied last so they reflect the view
            // model at the moment the record starts.
            objRecordParam.bIsScreenCapture = this.IsScreenCapture;
            objRecordParam.objPrcInfo = DtCapProcInfo;
            objRecordParam.objScreenCapRect = this.ScreenCapRect;
            objRecordParam.IsKeepAspectRatio = this.bIsKeepAspectRatio;

            objRecordParam.bIsPIPCapture = this.bIsPIPGraph;

            // Analytics receive the source info and the finished record parameter before
            // START_RECORD is sent.
            SendSourceInfoToGa(-1);
            SendRecordGraphInfoToGa(ref objRecordParam, this.IsRecQualitySelf);

            CRecMain.Singleton.SetGraphAction(CTRL_CMD.START_RECORD, DeviceDisplayName, objRecordParam);
            CAVerDebug.Log(" StartRecord -");
        }
        /// <summary>
        /// Looks up the current device's view model, which need not be this one. Returns its
        /// external mic combo content only when mic or StreamDump is enabled and MP3 saving is on;
        /// otherwise returns an empty string.
        /// </summary>
        private string GetMicName()
        {
            DeviceInfoViewModel objDeviceInfoViewModel = CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();

            if (objDeviceInfoViewModel.bEnableMic || objDeviceInfoViewModel.StreamDump)
            {
                if (CRegistryManager.Singleton.RegSettingPage.GetSaveMp3Info())
                {               
                    return objDeviceInfoViewModel.cbbxExternalVol.Content.ToString();
                }
            }
            objDeviceInfoViewModel = null;

            return string.Empty;
          
        }
    }

}
