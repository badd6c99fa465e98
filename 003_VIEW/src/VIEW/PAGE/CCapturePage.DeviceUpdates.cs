using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;
using Controllayer;
using HCControlLibrary;
using InfoTracker;
using System.Windows.Interop;
using RECentral;
using Microsoft.Win32;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;

using CONSTANCES = Controllayer.REGISTRY.CONSTANCES;

namespace VIEW.PAGE
{
    /// <summary>
    /// CCapturePage.xaml 的互動邏輯
    /// </summary>
    public partial class CCapturePage : Page
    {
        /// <summary>
        /// 只有一個裝置接上時單一模式才有作用
        /// </summary>
        /// <param name="bShow"></param>
        public void UpdateUIStatus(bool bShow)
        {
            if (CRecMain.Singleton.nPageMode == (int)FeatureMode.Capture)//捕獲模式
            {
                if (bShow)//如果有現實Scene與Source
                {
                    ScenesList.Visibility = Visibility.Visible;
                    SourceList.Visibility = Visibility.Visible;
                }
                else
                {//把現實的Scenes與Source Image清除流暢
                    ScenesList.Visibility = Visibility.Collapsed;
                    SourceList.Visibility = Visibility.Collapsed;

                    if (CRecMain.Singleton.vmSceneSourceViewModel != null)
                    {
                        //多設備畫面不需清除。如果多設備時，從畫面選定設備後會做selectSource動作，
                        //會使selected image 被畫框圍起來
                        CRecMain.Singleton.vmSceneSourceViewModel.oScenesListUnitSelected = null;
                        CRecMain.Singleton.vmSceneSourceViewModel.oSourceListUnitSelected = null;
                    }
                }
            }
        }

        private void OnReflashDeviceList(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            CtrlArgs CtArgs = (CtrlArgs)e;
            Dictionary<string, uint> CtDict = (Dictionary<string, uint>)CtArgs.CtrlCode;
            string strDisplayName = string.Empty;
            foreach (string Name in CtDict.Keys)
            {
                strDisplayName = Name;
            }
            PLUG_STATE Point_Pos = (PLUG_STATE)CtDict[strDisplayName];

            CRecMain.Singleton.vmAudioMixer.CheckCapDeviceExist(strDisplayName, Convert.ToBoolean(Point_Pos));

            int cnt = CRecMain.Singleton.DeviceManager.GetDevInfoCount();

            switch (Point_Pos)
            {
                case PLUG_STATE.IN:
#if !UWP_BUILD_4K
                    if ((strDisplayName.ToLower().Contains("vid_07ca&pid_2553")))
                    {
                        RegistryKey key = Registry.CurrentUser;

                        string strPath = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDevicePath(strDisplayName);

                        bool bIsNeed4kp144 = Convert.ToBoolean(RECentral.REGISTRY.RegistryAdapter.Read<int>(key, strPath, "Enable4kp144"));

                        bool bIsNow4kp144 = false;

                        CControllayer.Singleton.GetEnable4kp144(strDisplayName, ref bIsNow4kp144);

                        //設為true後，要求close整個app
                        //所以如果需要設才設
                        if (bIsNeed4kp144 != bIsNow4kp144)
                        {
                            if (CControllayer.Singleton.SetEnable4kp144(strDisplayName, bIsNeed4kp144))
                            {
                                return;
                            }
                        }
                    }
#endif
                    DeviceInfoViewModel vmDevInfo = null;
                    for (int i = 0; i < CRecMain.Singleton.DeviceManager.vmListDevInfo.Count; i++)
                    {
                        if (CRecMain.Singleton.DeviceManager.vmListDevInfo[i].DeviceDisplayName.Equals(strDisplayName))
                        {
                            vmDevInfo = CRecMain.Singleton.DeviceManager.vmListDevInfo[i];
                        }
                    }
                    if (vmDevInfo != null && vmDevInfo.IsAVerDevice && !vmDevInfo.IsNotSupportSingle)
                    {
                        switch (cnt)
                        {
                            case 1:
                                try
                                {
                                    bool bIsLinkMode = true;
                                    CControllayer.Singleton.GetDeviceLinkMode(strDisplayName, ref bIsLinkMode);
                                    //DJ2, DJ3, DJ3 exall 三種裝置需等gamemode apply之後再ChangeDevice
                                    bool bIsNeedDisableLink = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DEVFUNC_DISABLE_LINK_MODE);
                                    if( (bIsNeedDisableLink) && (bIsLinkMode != false) )
                                    {
                                        m_bPreWaitChangeDev = m_bWaitChangeDev;
                                        m_bWaitChangeDev = true;
                                    }
                                    else
                                    {
                                        m_bWaitChangeDev = false;
                                        //prevent change device failed, then update UI now
                                        ChangeDevice(strDisplayName, false);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            default:
                                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                {
                                    try
                                    {
                                        //同時開很多device時，有device尚未取完info時，會收到reflash event,
                                        //此時updateDeiceListItem有機會crash
                                        UpdateDeviceSingleListItem();
                                    }
                                    catch (Exception ex) { }

                                });
                                break;
                        }
                    }


                    if (vmDevInfo != null && vmDevInfo.IsAVerDevice && (cnt == 1) && (CRecMain.Singleton.nPageMode == (int)FeatureMode.Capture))
                    {
                        Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO Info = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName());

                        if (Info.EnableLiveEditing)
                        {
                            bIsLiveEditWhenOpen = true;
                        }
                        if (Info.EnableInstantHightLight)
                        {
                            bIsInstantHightlightWhenOpen = true;
                        }

                        if (bIsLiveEditWhenOpen || bIsInstantHightlightWhenOpen)
                        {
                            //會有至少0.5秒的時間AP還會在做convert的動作，不這樣做時有一個同時可編輯錄製的BUG
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().ForceToDisableLiveEditing();
                        }

                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            ActiveDevice(false);
                            InitListViewScene();
                            UpdateDeviceSingleListItem();
                            UpdateUIStatus(true);

                        });
                    }
                    else if (vmDevInfo != null && vmDevInfo.IsAVerDevice && (cnt == 1) && (CRecMain.Singleton.nPageMode != (int)FeatureMode.Capture))
                    {
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            UpdateDeviceSingleListItem();
                        });
                    }
                    break;
                case PLUG_STATE.OUT:


                    bool isMainDevice = false;
                    string curDevice = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
                    if (!String.IsNullOrWhiteSpace(strDisplayName) && strDisplayName.Equals(curDevice))
                    {
                        isMainDevice = true;
                    }

                    if (isMainDevice)
                    {
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {

                            Window m = Application.Current.MainWindow;
                            foreach (Window c in m.OwnedWindows)
                            {
                                if (!(c is VIEW.WINDOW.CEVRWindow || c is VIEW.WINDOW.CMDIWindow))
                                {
                                    c.Close();
                                }
                            }

                            Application.Current.MainWindow.IsEnabled = true;
                        });
                    }



                    switch (cnt)
                    {
                        case 0:
                            CRecMain.Singleton.InvokeIfNecessary(true, () =>
                            {
                                CaptureTypeChange(false, false);
                                CRecMain.Singleton.SetPIPMergeList();
                                UpdateUIStatus(false);
                                //單一模式第一個device找到曾經接鍋的channel，而把Published給DEFAULT
                                //曾經接鍋的channel，第一次製作Scene會有誤。應該從頭開始
                                UpdateDeviceSingleListItem();
                            });

                            break;
                        default:
                            if (isMainDevice)
                            {
                                //主unity被殺掉後。也註冊原本註冊_MULTIUNIT。等多TV動態找到的TV_1為主
                                bool bFindDevice = false;
                                for (int i = 0; i < CRecMain.Singleton.DeviceManager.vmListDevInfo.Count; i++)
                                {
                                    if (CRecMain.Singleton.DeviceManager.vmListDevInfo[i].Model.IsAVerDevice && !CRecMain.Singleton.DeviceManager.vmListDevInfo[i].Model.IsNotSupportSingle)
                                    {
                                        bFindDevice = true;
                                        string strDisName = CRecMain.Singleton.DeviceManager.vmListDevInfo[i].DeviceDisplayName;
                                        ChangeDevice(strDisName, false);
                                        break;
                                    }
                                }
                                if (!bFindDevice)
                                {
                                    bool bIsLinkMode = true;
                                    CControllayer.Singleton.GetDeviceLinkMode(strDisplayName, ref bIsLinkMode);
                                    string strPreviousDevice = CRecMain.Singleton.DeviceManager.PreDevDisplayName;
                                    CAVerDebug.Log("[TestFps2] strPreviousDevice = {0}", strPreviousDevice);
                                    if (!strPreviousDevice.ToLower().Contains("vid_07ca&pid_1113"))
                                    {
                                        //檢查EVA於 m_bIsLinkModeOpen的狀態與註冊表屏蔽裝置是否一致;
                                        if (!strPreviousDevice.ToLower().Contains("vid_07ca&pid_3551") || !bIsLinkMode)
                                        {
                                            ChangeDevice("", false);
                                        }
                                    }
                                }
                            }

                            CRecMain.Singleton.InvokeIfNecessary(true, () =>
                            {

                                UpdateDeviceSingleListItem();
                            });
                            break;
                    }
                    break;
                case PLUG_STATE.UNTEST:
                    break;
                default:
                    break;
            }

            ViewModel.RefreshHwTemperatureList();

            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                try
                {
                    //gameconfig裡面支援的hdmi type
                    //目前：HDCP14/MV_HDMI14，HDCP15/MV_HDMI20
                    CRecMain.Singleton.vmCMacroVisionHDCPManager.RefreshHDCPList();
                }
                catch (Exception) { }
            }); 

            ChangeDeviceWarnMsg();
            CAVerDebug.Log("-");
        }

        public void ForceToPIPMode(bool bIsInvoke = true)
        {
            try
            {
                if(bIsInvoke)
                {
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        MultiModeRatio.IsChecked = true;
                        MultiSingleModeSwitch(true);//被逼
                    });
                }
                else
                {
                    CRecMain.Singleton.InvokeIfNecessary(false, () =>
                    {
                        MultiModeRatio.IsChecked = true;
                        MultiSingleModeSwitch(true);//被逼
                    });
                }        
            }
            catch (Exception e)
            {
                CAVerDebug.Log(e.Message);
            }

        }
        public void ForceToSwitchMode(bool bIsPip=true)
        {
            try
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    MultiModeRatio.IsChecked = bIsPip;
                    SingleModeRatio.IsChecked = !MultiModeRatio.IsChecked;
                    MultiSingleModeSwitch(bIsPip);
                });
            }
            catch (Exception e)
            {
                CAVerDebug.Log(e.Message);
            }

        }

        private void SendSourceInfo2GA(string strDisplayNmae, VIDEO_INFO _oInfo)
        {
            #region [ 宣告 ]
            bool bIsSendSourceInfo2GA = false;
            List<VideoInfoStruct> strContainVideoInfo;
            VideoInfoStruct infoThatContainVideoInfo, tempSourceVideoInfo;
            #endregion 

            try
            {
                bIsSendSourceInfo2GA = false;
                //只傳有裝置有輸入源的info
                if (_oInfo.lSignalStatus != 2 || string.IsNullOrWhiteSpace(strDisplayNmae))
                {
                    return;
                }

                //找出CurrentVideoInfo該設備的相關數據
                strContainVideoInfo=CurrentVideoInfo.FindAll(x => (x.strDisplayNmae != null) && (x.strDisplayNmae.Equals(strDisplayNmae, StringComparison.InvariantCultureIgnoreCase)));


                if ((strContainVideoInfo  == null) || (strContainVideoInfo.Count() <= 0))//沒找到就新增一組虛擬器到CurrentVideoInfo
                {
                    tempSourceVideoInfo = new VideoInfoStruct();
                    tempSourceVideoInfo.strDisplayNmae = strDisplayNmae;
                    tempSourceVideoInfo.Video_Info.lWidth = _oInfo.lWidth;
                    tempSourceVideoInfo.Video_Info.lHeight = _oInfo.lHeight;
                    tempSourceVideoInfo.Video_Info.lFrameRate = _oInfo.lFrameRate;

                    bIsSendSourceInfo2GA = (tempSourceVideoInfo.Video_Info.lHeight > 0 && tempSourceVideoInfo.Video_Info.lWidth > 0 && tempSourceVideoInfo.Video_Info.lFrameRate > 0);

                    if (bIsSendSourceInfo2GA)
                    {
                        CurrentVideoInfo.Add(tempSourceVideoInfo);
                    }
                    return;
                }
                
                //如果找到 就比對 檢查是否傳過數值 防止重複向GA傳送
                infoThatContainVideoInfo = strContainVideoInfo.FirstOrDefault();
                bIsSendSourceInfo2GA = (infoThatContainVideoInfo.Video_Info.lFrameRate != _oInfo.lFrameRate)
                                        || (_oInfo.lFrameRate <= 0)
                                        || (infoThatContainVideoInfo.Video_Info.lHeight != _oInfo.lHeight)
                                        || (_oInfo.lHeight <= 0)
                                        || (infoThatContainVideoInfo.Video_Info.lWidth != _oInfo.lWidth )
                                        || !(_oInfo.lWidth > 0);

                if (bIsSendSourceInfo2GA)//確定傳到GA就該wi驅動裝置輸入源的最新數據。
                {
                    if ((infoThatContainVideoInfo.Video_Info.lHeight!=_oInfo.lHeight) || (infoThatContainVideoInfo.Video_Info.lWidth == _oInfo.lWidth))
                    {
                        for (int i = 0; i<CurrentVideoInfo.Count(); i++)
                        {
                            if (CurrentVideoInfo[i].strDisplayNmae.Equals(strDisplayNmae, StringComparison.InvariantCultureIgnoreCase))
                            {
                                tempSourceVideoInfo = new VideoInfoStruct();
                                CurrentVideoInfo[i].Video_Info.lWidth = _oInfo.lWidth;
                                CurrentVideoInfo[i].Video_Info.lHeight = _oInfo.lHeight;
                                CurrentVideoInfo[i].Video_Info.lFrameRate = _oInfo.lFrameRate;
                            }
                        }                        
                    }
                }               
                
            }
            catch (Exception)
            {
            }
        }

        private void OnUpdateVideoInfo(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            
            try
            {
                // parsing arguments from Controllayer
                CtrlArgs argInput = (CtrlArgs)e;
                // following parameter is what we want
                if (argInput.CtrlCode.GetType() != typeof(Dictionary<string, INPUTE_INFO>))
                {
                    return;
                }

                Dictionary<string, INPUTE_INFO> dictInputInfo = (Dictionary<string, INPUTE_INFO>)argInput.CtrlCode;
                string szDisplayName = string.Empty;
                foreach (string name in dictInputInfo.Keys)
                {
                    szDisplayName = name;
                }

                DeviceInfoViewModel vmDeviceInfo;

                vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(szDisplayName);

                if (vmDeviceInfo == null)
                    return;
                //abl disable 4kp144会刷shouldrecover
                if (vmDeviceInfo.bIsPIPGraph)
                    return;

                if (!CRecMain.Singleton.SupportPIP)
                {
                    if (vmDeviceInfo.DeviceState == DeviceState.AapiSetDeviceState ||
                        vmDeviceInfo.DeviceState == DeviceState.ES2Flashing ||
                        vmDeviceInfo.DeviceState == DeviceState.ES2Erasing ||
                        vmDeviceInfo.DeviceState == DeviceState.DontCare)
                        return;
                }

                if ((dictInputInfo.ContainsKey(szDisplayName) == true) && (String.Compare(szDisplayName, vmDeviceInfo.DeviceDisplayName) == 0))
                {
                    VIDEO_INFO objVideoInfo = dictInputInfo[szDisplayName].videoInfo;
                    CAVerDebug.Log("objVideoInfo.bVrr = {0}", objVideoInfo.bVrr);
                    AUDIO_INFO objAudioInfo = dictInputInfo[szDisplayName].audioInfo;


                    if (objVideoInfo.lSignalStatus == (int)CONSTANCES.VG4K2_SIGNAL_STATE.SIGNAL_CONTENT_PROTECT)//HDCP無法讀出,等HDCP起來再確認
                    {
                        vmDeviceInfo.SourceVideoInfo = TryFindResource("LAB_VIDEO_CONTENT_PROTECT") as string;
                        vmDeviceInfo.bIsHdr = false;
                        vmDeviceInfo.bIsVrr = false;
                        vmDeviceInfo.nColorDepth = 0;
                    }
                    else if (objVideoInfo.lSignalStatus == (int)CONSTANCES.VG4K2_SIGNAL_STATE.SIGNAL_OUT_OF_RANGE)// out of rangre
                    {
                        // format resolution value
                      

                        string source_display = string.Format("{0}x{1}", objVideoInfo.lWidth.ToString(), objVideoInfo.lHeight.ToString());

                        // format prograss value
                        string prograss = "p";
                        if (!Convert.ToBoolean(objVideoInfo.bProgressive))
                            prograss = "i";

                        // format prograss value
                        string frame_content = string.Concat(objVideoInfo.lFrameRate);
                        bool isExceptionHappened = false;
                        try
                        {
                            frame_content = EnumHelper.GetDescription((CONSTANCES.FRAME_RATE)objVideoInfo.lFrameRate);
                        }
                        catch (Exception)
                        {
                            isExceptionHappened = true;
                        }

                        // format frame rate value
                        string frame_rate = string.Format("{0}{1}", frame_content, prograss);

                        vmDeviceInfo.bIsOutOfRange = true;
                        if (!isExceptionHappened)
                        {
                          
                            vmDeviceInfo.SourceVideoInfo = string.Format("{0}@{1}", source_display, frame_rate);
                            vmDeviceInfo.strOutOfRangeResolution = vmDeviceInfo.SourceVideoInfo;
                        }
                        vmDeviceInfo.SourceVideoInfo = TryFindResource("LAB_MESSAGE_OUT_OF_RANGE_TITLE") as string;
                        vmDeviceInfo.bIsHdr = false;
                        vmDeviceInfo.bIsVrr = false;
                        vmDeviceInfo.nColorDepth = 0;
                    }
                    else if ((objVideoInfo.lSignalStatus == (int)CONSTANCES.VG4K2_SIGNAL_STATE.SIGNAL_NONE)
                        || ((objVideoInfo.lWidth == 0) && (objVideoInfo.lHeight == 0)))// no signal
                    {
                        vmDeviceInfo.SourceVideoInfo = TryFindResource("LAB_NO_SIGNAL") as string;
                        vmDeviceInfo.bIsHdr = false;
                        vmDeviceInfo.bIsVrr = false;
                        vmDeviceInfo.nColorDepth = 0;
                    }
                    else
                    {//传送源装置输入源的信息到GA
                        if(!szDisplayName.Contains("DESKTOP_AUDIO"))
                            SendSourceInfo2GA(szDisplayName, objVideoInfo);                        
                        // format display resolution value
                        string source_display = string.Format("{0}x{1}", objVideoInfo.lWidth.ToString(), objVideoInfo.lHeight.ToString());

                        // format prograss value
                        string prograss = "p";
                        if (!Convert.ToBoolean(objVideoInfo.bProgressive))
                            prograss = "i";

                        // format prograss value 
                        bool isExceptionHappened = false;
                        string frame_content=string.Concat(objVideoInfo.lFrameRate);
                        try
                        {
                            frame_content = EnumHelper.GetDescription((CONSTANCES.FRAME_RATE)objVideoInfo.lFrameRate);
                        }
                        catch (Exception)
                        {
                            frame_content = "";
                            isExceptionHappened = true;
                        }

                        if (isExceptionHappened || string.IsNullOrWhiteSpace(frame_content) || frame_content == "0")
                        {
                            frame_content = String.Concat(objVideoInfo.lFrameRate);
                        }

                        UInt32 color_depth = 0;
                        try
                        {
                            if (CControllayer.Singleton.GetColorDepth(szDisplayName, ref color_depth))
                            {                           
                                vmDeviceInfo.nColorDepth = color_depth;
                            }                            
                        }
                        catch (Exception)
                        {
                           
                        }

                        // format frame rate value
                        string frame_rate = string.Format("{0}{1}", frame_content, prograss);

                        // check audio channel                       
                        int nChannel = vmDeviceInfo.nAudioChannel;
                        string strPreSource = vmDeviceInfo.SourceVideoInfo;
                        vmDeviceInfo.bIsHdr = Convert.ToBoolean(objVideoInfo.bHdr);
                        vmDeviceInfo.bIsVrr = Convert.ToBoolean(objVideoInfo.bVrr);
                        vmDeviceInfo.bIsDolby = Convert.ToBoolean(objAudioInfo.bIsDolbyAudio);
                        CAVerDebug.Log("bVrr = {0}", vmDeviceInfo.bIsVrr);
                        CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_HDR_INFO, true);
                        

                        // Compare and Update source info vervose infomation
                        string strNew = string.Format("{0}@{1}", source_display, frame_rate);
                        if (!strNew.Equals(vmDeviceInfo.SourceVideoInfo))
                        {
                            vmDeviceInfo.SourceVideoInfo = strNew;
                        }
                        if (nChannel != objAudioInfo.nChannels)
                        {
                            vmDeviceInfo.nAudioChannel = (int)(objAudioInfo.nChannels);
                        }


                        if (vmDeviceInfo.SourceVideoInfo.Equals(strPreSource))
                        {
                            if (vmDeviceInfo.bIsOutOfRange)
                            {
                                vmDeviceInfo.bIsOutOfRange = false;
                            }
                            return;
                        }
     
                        bool bIsScaler = vmDeviceInfo.bHasScaler;
                        if (!bIsScaler || vmDeviceInfo.DeviceState == DeviceState.Exporting || vmDeviceInfo.DeviceState == DeviceState.ExportFailed)
                        {
                            vmDeviceInfo.UpdateProfile();
                        }
                    }
                    CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_SOURCE_VIDEO_INFO, true);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error:  " + ex.Message);
            }
            CAVerDebug.Log("-");
        }

        public void StartInstanHightLightExport()
        {
            OnInstantHighlightExport(null, null);
        }

        private void OnInstantHighlightExport(object sender, EventArgs e)
        {
            var threadExport = new Thread((o) =>
            {

                DeviceInfoViewModel vmMainDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmMainDevInfo != null)
                {
                    bool bCanFlashBack = false;
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        try
                        {
                            if (!ViewModel.EnableFuncButtons)
                                return;

                            if (!CRecMain.Singleton.CheckPathValid())
                                return;

                            if (GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL == ViewModel.GraphInfoState)
                                return;

                            bool bIsSpaceEnought = false;

                            CRecMain.Singleton.InvokeIfNecessary(true, () => {
                                bIsSpaceEnought = CRecMain.Singleton.ExportWithNoEnoughSpace(btnExport);
                            });

                            if (bIsSpaceEnought)//分割大于最大存储值
                                return;

                            vmMainDevInfo.bFlashBackRecord = true;
                            ViewModel.EnableFuncButtons = false;
                            bCanFlashBack = true;
                        }
                        catch
                        {
                           
                        }
                    });

                    if (!bCanFlashBack)
                        return;

                    Thread.Sleep(50);

                    CRecMain.Singleton.InvokeIfNecessary(false, () =>
                    {
                        try
                        {                            
                            CRecMain.Singleton.SetApCommand(AP_CMD.REPLAYREC_FLASHBACK, (int)ViewModel.cbbxLiveEditingTime.Tag);                               
                        }
                        catch
                        {
                           
                        }
                    });
                }
                                              
            });

            threadExport.IsBackground = true;
            threadExport.Start();
        }
    }
}
