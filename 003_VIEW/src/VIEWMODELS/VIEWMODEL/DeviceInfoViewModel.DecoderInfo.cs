using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using GraphManagerParam = Controllayer.GraphManagerParam;

namespace VIEWMODELS.VIEWMODEL
{
    //Device面板的ViewModel
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
#if false // built once: DeviceInfoViewModel.PreviewAndRecord.cs holds the fuller StartPreview (posted to oCustomDispatcher_Preview)
        public void StartPreview(bool bIsFirstToFroceInSingle = false, bool bForceRebuild = false)
        {

            try
            {
                var objParam = new PREVIEW_PARAM();

                if (IsDesktopAudioItem())
                {
                    objParam.bDesktopAudio = true;
                }

                this.bTabEnable = false;
                CAVerDebug.Log(" StartPreview +");
                ReSetColorAgain();
                CREG_USER_PROFILE objUserProfile = new CREG_USER_PROFILE(false);
                lock (previewLock)
                {
                    objUserProfile = GetCurPrevProfile();
                    if (!CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                    {
                        try
                        {
                            var Rslut = objUserProfile.strResolution.Split('x');
                            var x = Int32.Parse(Rslut[0]);
                            var y = Int32.Parse(Rslut[1]);
                            if (x < y)
                            {
                                objUserProfile.strResolution = y + "x" + x;
                            }
                        }
                        catch
                        {
                            //don't do Handle to change
                        }
                    }

                }
                if (null == objUserProfile)
                {
                    throw new Exception("null == objUserProfile");
                }
                CAVerDebug.Log("[Testbuild] get profile");
                objParam.strDisplayName = this.DeviceDisplayName;
                objParam.objUserProfile = (CREG_USER_PROFILE)objUserProfile.Clone();
                objParam.strPath = this.GetSavedPath();
                CRecMain.Singleton.SetGraphAction(CTRL_CMD.CTRL_CMD_TANSWER_AUD_AND_VID, this.DeviceDisplayName, objParam);

                objParam.bIsVideoOnly = CRecMain.Singleton.CheckAudioDeviceIsUsed(this.DeviceDisplayName);
                objParam.bIsScreenCapture = this.IsScreenCapture;
                objParam.objPrcInfo = this.DtCapProcInfo;
                objParam.objScreenCapRect = this.ScreenCapRect;
                objParam.IsKeepAspectRatio = this.bIsKeepAspectRatio;

                if (this.bIsShowHdrCheckBox && this.bIsAutoRecordHdrCheck)
                {
                    var lastReslution = objUserProfile.strResolution;
                    var lastFps = objUserProfile.nFPS;
                    if (this.TranslateCurrentProfileToHdrProfile(ref objUserProfile))
                    {
                        if (lastFps != objUserProfile.nFPS || !lastReslution.Equals(objUserProfile.strResolution, StringComparison.InvariantCultureIgnoreCase))
                        {
                            this.strHdrWaringTooltip = $"{"" }{objUserProfile.strResolution}({objUserProfile.nFPS})";
                            this.bIsShowHdrWaringImg = true;
                        }
                        else
                        {
                            this.bIsShowHdrWaringImg = false;
                        }
                    }
                }

                objParam.bIsHdrOn = this.bIsShowHdrCheckBox && this.bIsAutoRecordHdrCheck;
                if (this.bHasScaler)
                    SetScalerDevice(ref objParam);

                objParam.bIsPIPCapture = this.bIsPIPGraph;
                objParam.bIsPIPMode = CRecMain.Singleton.SupportPIP;
                objParam.bHasScaler = this.bHasScaler;
                objParam.bAutoModify = this.bIsAutoModify;

                if (!CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    CAVerDebug.Log("[Testbuild]single");
                    if (this.IsInListWebcam)
                    {
                        SetInListWebcamInfo(ref objParam);
                    }

                    object nDefDecoder = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                    bool bNeedBuild = true;
                    uint nLastDeocde = 0;
                    objParam.bForceRebuild = bForceRebuild;
                    if (bIsFirstToFroceInSingle == false && this.DeviceState == DeviceState.STREAMING)
                    {
                        CAVerDebug.Log("[TestBuild] +");
                        if (nDefDecoder != null)
                        {
                            uint nRegDecde = Convert.ToUInt32(nDefDecoder);
                            uint nLastDecoder = 0;

                            var bGetLastVideoFormat = CControllayer.Singleton.GetVideoFormat(DeviceDisplayName, ref nLastDecoder);
                            if (bGetLastVideoFormat && nRegDecde == nLastDecoder)
                            {
                                VIDEO_INFO objTest = new VIDEO_INFO();
                                object VInfo = new Dictionary<string, VIDEO_INFO>() { { this.DeviceDisplayName, objTest } };
                                var bGet = CControllayer.Singleton.GetCommand(CTRL_CMD.CTRL_CMD_GET_VIDEO_INFO, ref VInfo);
                                if (bGet)
                                {
                                    uint Width = Convert.ToUInt32(((Dictionary<string, VIDEO_INFO>)VInfo)[DeviceDisplayName].lWidth);
                                    uint Height = Convert.ToUInt32(((Dictionary<string, VIDEO_INFO>)VInfo)[DeviceDisplayName].lHeight);
                                    long FPS = ((Dictionary<string, VIDEO_INFO>)VInfo)[DeviceDisplayName].lFrameRate;
                                    CAVerDebug.Log("[TestBuild] Get Previous Video Info");
                                    CAVerDebug.Log("[TestBuild] graph width = {0} height = {1} fps = {2}", Width, Height, FPS);
                                    var IndexOfX = objParam.objUserProfile.strResolution.IndexOf("x");
                                    uint apWidth = Convert.ToUInt32(objParam.objUserProfile.strResolution.Substring(0, IndexOfX));
                                    uint apHeight = Convert.ToUInt32(objParam.objUserProfile.strResolution.Substring(IndexOfX + 1, objParam.objUserProfile.strResolution.Length - IndexOfX - 1));
                                    CAVerDebug.Log("[Testbuild] graph width = {0} height = {1} fps = {2} ap width = {3} height = {4} fps = {5}", Width, Height, FPS, apWidth, apHeight, objParam.objUserProfile.nFPS);
                                    if ((Width == apWidth && Height == apHeight && FPS == objParam.objUserProfile.nFPS) == true && CRecMain.Singleton.m_bPreviousSupportPIP == false)
                                    {
                                        bNeedBuild = false;
                                    }
                                }

                            }
                        }
                    }
                    if (!bNeedBuild)
                    {
                        CAVerDebug.Log("[Testbuild]no need build");
                        throw new Exception("No Need Rebuild");
                    }
                    if (nDefDecoder != null)
                    {
                        CAVerDebug.Log("[TestDecoder] [StartPreview] Vnull != nDefDecoder nDefDecoder = {0}", nDefDecoder);
                        CControllayer.Singleton.SetVideoFormat(this.DeviceDisplayName, Convert.ToUInt32(nDefDecoder), CRecMain.Singleton.SupportPIP);
                    }
                }



                TimeSpan objRecStreamTime = new TimeSpan();
                GetCurRecStreamTime(ref objRecStreamTime);
                SendTimeLength(objRecStreamTime);
                CControllayer.Singleton.Ga4Controller.eDeviceState = DeviceState.STREAMING;
                StartRecStreamTimer(false);

                if (CRecMain.Singleton.SupportPIP)
                    nLastSettingFps = objUserProfile.nFPS;

                try
                {
                    if (oLastProfile == null || objParam == null || objParam.objUserProfile == null || (oLastProfile != null && objParam != null && objParam.objUserProfile != null && objParam.objUserProfile.nFPS == oLastProfile.nFPS && oLastProfile.strResolution == objParam.objUserProfile.strResolution))
                        oLastProfile = objParam.objUserProfile;
                }
                catch (Exception e)
                {
                    // dont care this error
                }
                CAVerDebug.Log("[Testbuild]bTabEnable ={0}", bTabEnable);
                var strActiveDisplayName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                CAVerDebug.Log("[Testbuild]strActiveDisplayName ={0}", strActiveDisplayName);
                CAVerDebug.Log("[Testbuild]DeviceDisplayName ={0}", DeviceDisplayName);
                if (CRecMain.Singleton.vmEVRWindow != null)
                {
                    objParam.objEvrParam.strDisplayName = DeviceDisplayName;
                    objParam.objEvrParam.pVideoWnd = CRecMain.Singleton.vmEVRWindow.ipHandle;
                    objParam.objEvrParam.pSrcVideoWnd = CRecMain.Singleton.vmEVRWindow.ipSrcHandle;
                    objParam.objEvrParam.bKeepAspectRatio = this.bIsKeepAspectRatio;
                }

                if (!string.IsNullOrWhiteSpace(DeviceDisplayName))
                {
                    if (DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") || DeviceDisplayName.Equals(strActiveDisplayName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        try
                        {
                            if (HdrController.ExistSupportHdrDisplay())
                            {
                                if (bIsHdrRecordEnable && bIsAutoRecordHdrCheck && HdrController.CheckCurrentMoitorSupportHdrSwitch())
                                {
                                    CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(true);
                                    HdrController.SetCurrentMoitorHdrSwitchOn();
                                    objParam.bIsHdrPreview = true;
                                    bIsCurrentHdrPreview = true;
                                }
                                else
                                {
                                    HdrController.SetCurrentMoitorHdrSwitchOff();
                                    objParam.bIsHdrPreview = false;
                                    bIsCurrentHdrPreview = false;
                                    CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(false);
                                }
                            }
                            else
                            {
                                CRecMain.Singleton.vmCapturePage.EVRWindow.SetHdrPreviewWorkaround(false);
                            }

                        }
                        catch (Exception e)
                        {

                        }

                        CAVerDebug.Log("[Testbuild] before set action fps = {0}", objParam.objUserProfile.nFPS);
                        CRecMain.Singleton.SetGraphAction(CTRL_CMD.CTRL_CMD_START_PREVIEW, DeviceDisplayName, objParam);
                        CRecMain.Singleton.SwitchEVRWindow(this.DeviceDisplayName, EVR_SWITCH_MODE.EPLAY);
                    }
                }

                CAVerDebug.Log(" StartPreview -");
                this.bTabEnable = true;
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();


                }
                catch
                {

                }
            }
            catch (Exception e)
            {
                this.bTabEnable = true;
            }

        }
#endif

        public struct DecoderInfo
        {
            public GraphManagerParam.AVER_VIDEO_FORMAT Format;
            public SUPPORT_PARAM param;
        }
    }
}
