/*
 * Exposes the view models and managers held by CRecMain and relays picture-in-picture,
 * graph-command and settings calls to the CControllayer singleton. Most device work is queued on
 * the device's task queue from GetTaskQueue and runs under m_objLockGraphAction, so graph changes
 * for a device run one after another, off the caller's thread. m_eMainDeviceBuildingEvent links
 * the two paths. SetGraphAction resets it when it queues the main device's assist-devices command
 * and sets it when that task ends. Merges with mixing enabled wait up to one second on it.
 * Settings properties are backed by user registry values, and some setters also push the value to
 * the control layer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Media;
using Microsoft.Win32;

using InfoTracker;
using HCControlLibrary;
using AverSystemInformation;
using Controllayer;

using VIEW.WINDOW;
using VIEW.MESSAGE;

using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VIEWMODEL.EndingTail;
using RECentral.REGISTRY;
using RECentral;

namespace RECentral
{
    // CRecMain
    sealed partial class CRecMain
    {
        public Controllayer.EMBWEB.WebResourceControl webObject
        {
            get { return m_webObject; }
            set { m_webObject = value; }
        }

        /// <summary>
        /// Passes the flag straight to the control layer and returns its result unchanged.
        /// </summary>
        public bool EnableUvcPooling(bool bEnable)
        {
            return CControllayer.Singleton.EnableUvcPooling(bEnable);
        }

        public CDeviceManager DeviceManager
        {
            get { return m_DeviceManager; }
        }

        public HDCPStatusManager vmCMacroVisionHDCPManager
        {
            get { return m_vmCMacroVisionHDCPManager; }
        }


        public CRecMainWindowViewModel vmRecMainWindow
        {
            get { return m_vmRecMainWindow; }
        }

        internal ManagementPageViewModel vmManagementPage
        {
            get { return m_vmManagementPage; }
        }

        internal CCapturePageViewModel vmCapturePage
        {
            get { return m_vmCapturePage; }
        }

        internal CEndingTailViewModel vmEndingTail
        {
            get { return m_vmEndingTail; }
        }
        public CAudioMixerCtrlViewModel vmAudioMixer
        {
            get { return m_vmAudioMixer; }
            set { m_vmAudioMixer = value; }
        }

        internal SceneSourceViewModel vmSceneSourceViewModel
        {
            get { return m_vmSceneSourceViewModel; }
            set { m_vmSceneSourceViewModel = value; }
        }

        internal SettingPageViewModel vmSettingPage
        {
            get { return m_vmSettingPage; }
        }

        /// <summary>
        /// Returns the process-wide singleton rather than a field, so every caller shares one graph
        /// event manager, and the same holds for MgrAPEvent below.
        /// </summary>
        public CGraphEventManager MgrGraphEvent
        {
            get { return CGraphEventManager.Singleton; }
        }

        public CEventManager MgrAPEvent
        {
            get { return CEventManager.Singleton; }
        }

        public CEVRWindowViewModel vmEVRWindow
        {
            get { return m_vmEVRWindow; }
        }

        public CPIPManager ManagerPIP
        {
            get { return m_ManagerPIP; }
        }

        internal FileUploadManagementViewModel vmFileUploadManagment
        {
            get { return m_vmFileUploadManagment; }
        }

        public VIEWMODELS.VIEWMODEL.TimeShiftSliderBarViewModel vmTimeshiftSliderBarViewModel// Add TimeShfit
        {
            get { return m_vmTimeshiftViewModel; }
            // Assigning the reference the field already holds returns early and changes nothing.
            set { if (m_vmTimeshiftViewModel == value) return; m_vmTimeshiftViewModel = value; }
        }
        public LiveEditingSliderBarViewModel vmLiveEditing
        {//>> Live edit
            get { return m_vmLiveEditing; }
            // Also stores the same object as the time-shift view model, so
            // vmTimeshiftSliderBarViewModel then returns the live-editing instance. This compiles
            // only because LiveEditingSliderBarViewModel is assignable to
            // TimeShiftSliderBarViewModel.
            set { if (m_vmLiveEditing == value) return; m_vmLiveEditing = value; m_vmTimeshiftViewModel = value; }
        }
        public LiveEditProgressBarViewModel vmLiveEditExportProgressBar { get { return m_vmLiveEditExportProgressBar; } set { if (m_vmLiveEditExportProgressBar == value) return; m_vmLiveEditExportProgressBar = value; } }

        #region For UI controls reference use
        // SetWindowManager
        public void SetWindowManager(CRecMainWindow _Window)
        {
            #region [SetWindowManager]
            // Stored on the WindowManager singleton so code outside CRecMain can reach the main
            // window.
            WindowManager.Singleton.MainWindow = _Window;
            #endregion //SetWindowManager
        }
        #endregion


        public void SetFullScreen(bool _bFullScreen)
        {
            #region [SetFullScreen]
            // The UI mode is switched before the analytics report and the resize below, so both
            // see the new mode.
            if (_bFullScreen == false)
            {
                UiModeChanged(UI_MODE.STANDARD);
            }
            else if (_bFullScreen == true)
            {
                UiModeChanged(UI_MODE.FULLSCREEN);
            }
            try
            {
                if (_bFullScreen == true)
                {
                    /* For Ga */
                    DeviceInfoViewModel objDeviceInfo = Singleton.DeviceManager.GetMainDevInfoViewModel();
                    // Stays -1 when there is no main device info, or when the device is not in air
                    // mode and neither feature flag is on. A device in AIRMODE_RECORDED reports
                    // its nRecAirMultiAir. Otherwise, with both flags on, instant highlight wins
                    // over live editing.
                    int nMode_GA = -1;
                    if (objDeviceInfo != null)
                    {
                        if (objDeviceInfo.DeviceState == Controllayer.DeviceState.AIRMODE_RECORDING ||
                           objDeviceInfo.DeviceState == Controllayer.DeviceState.AIRMODE_RECORDED)
                        {
                            nMode_GA = objDeviceInfo.nRecAirMultiAir;
                        }
                        else
                        {
                            if (objDeviceInfo.EnableInstantHightlight) nMode_GA = (int)REC_AIR_MULTIAIR.INSTANT_HIGHLIGHT_MODE;
                            else if (objDeviceInfo.EnableLiveEditing) nMode_GA = (int)REC_AIR_MULTIAIR.VIDEO_DIRECTOR_MODE;
                        }
                    }
                    // Reported only when entering fullscreen. Any exception on this path is logged
                    // and swallowed, so the resize and dashboard refresh below still run.
                    Controllayer.CControllayer.Singleton.Ga4Controller.SendGaFunction(Controllayer.USER_COLLECT_API.GA_FUNCTION_ACTION.FULLSCREEN_ON, Controllayer.USER_COLLECT_API.GA_FUNCTION_DETIAL.FULLSCREEN_ON, -1, -1, "", "", nMode_GA, Singleton.SupportPIP);
                }
            }
            catch (Exception ex)
            {
                DorteRo.DorviTecDebug.Log(ex.Message);
            }
            #region [Sync mosaic in Engine]
            // In extended fullscreen the container size is cleared to NaN, and the preview size
            // calculation is skipped. In every other case the preview size and location are
            // recalculated.
            if (Singleton.vmEVRWindow.eUiMode == UI_MODE.FULLSCREEN && Singleton.bIsExtendFullScreen == true)
            {//20210308 add for extend fullscreen
                Singleton.vmEVRWindow.sizeContainer.Width = double.NaN;
                Singleton.vmEVRWindow.sizeContainer.Height = double.NaN;
            }
            else vmCapturePage.EVRWindow.CalculatePreviewScreenSizeLocation(false);// Calculate window full screen
            #endregion

            // Runs on both the enter and the leave path, after the preview size has been settled.
            RefreshDashBoardWindow();

            #endregion //SetFullScreen
        }

        public void SetMessageManagerPanel(PreviewWarningMessage _UserControl)
        {
            #region [SetMessageManagerPanel]

            MessageManager.Singleton.PreviewWarningMessage = _UserControl;

            #endregion //SetMessageManagerPanel
        }

        public void SetRecAirTimer(bool _bFired, string _strDeviceDisplayName)
        {
            #region [SetRecAirTimer]
            // Forwards unchanged to the device manager.
            DeviceManager.SetRecAirTimer(_bFired, _strDeviceDisplayName);
            #endregion //SetRecAirTimer
        }

        /// <summary>
        /// 觸發MergePIPDevie()後的其他動作.
        /// </summary>
        /// <param name="_strDeviceDisplayName"></param>
        /// <param name="_info"></param>
        public void PreparePIPVideo(string _strDeviceDisplayName, PIP_SLAVE_INFO _info, CPIPPlaybackSetting cPlaybackSetting, string strLastPlaybackTime)
        {
            #region[PreparePIPVideo]
            // APP_ASYNC_MODE
            DorteRo.UTIL.TaskQueue taskQueue = GetTaskQueue(_strDeviceDisplayName);
            // Queued on the device's own task queue, so this method returns before any of the work
            // happens. Inside the lock the steps run in a fixed order. The device list is
            // refreshed, then the PIP is merged, then playback parameters are applied, then the
            // saved position is restored, and last the mixer's mute state is refreshed.
            taskQueue.AddTask((object o) =>
            {
                lock (m_objLockGraphAction)
                {
                    CControllayer.Singleton.RefreshVideoDeviceList(_strDeviceDisplayName, true);
                    // WaitOne is given a one-second limit and its result is ignored, so the merge
                    // goes ahead after a second even if the main device build has not signalled.
                    if (_info.bEnableMix)
                        m_eMainDeviceBuildingEvent.WaitOne(1000);

                    CControllayer.Singleton.MergePIPDevice(_info, true);

                    /* Set PIP Audio for Playback if need adjust value first */
                    TimeSpan ttStart = cPlaybackSetting.tsStartTime;
                    TimeSpan ttEnd = cPlaybackSetting.tsEndTime;
                    int nEndOption = cPlaybackSetting.nPlaybackModeEndStream;
                    bool bAutoPlay = cPlaybackSetting.bAutoPlay;
                    bool bPlayfromStart = cPlaybackSetting.bPlayfromStartPoint;
                    bool bPlayWhenStreaming = cPlaybackSetting.bPlayWhenStreaming;
                    // Mute overrides the stored volume. For example, bIsMute true with
                    // nPlaybackVol 80 sends 0, and bIsMute false sends 80.
                    int nVol = cPlaybackSetting.bIsMute ? 0 : cPlaybackSetting.nPlaybackVol;

                    CControllayer.Singleton.SetPlaybackParam(_strDeviceDisplayName, ttStart, ttEnd, nEndOption, bAutoPlay, bPlayfromStart, bPlayWhenStreaming, nVol);

                    // Resume PIP Playback position
                    CControllayer.Singleton.SetMediaLastSavingTime(_strDeviceDisplayName, TimeSpan.Parse(strLastPlaybackTime));

                    // Remind PIP Audio Mute Btn
                    Singleton.vmAudioMixer.RefreshDeviceStatus(_strDeviceDisplayName);

                } // lock
            });
            #endregion[PreparePIPVideo]
        }

        /// <summary>
        /// Reset setting after merge
        /// </summary>
        /// <param name="_strDeviceDisplayName"></param>
        /// <param name="cPlaybackSetting"></param>
        public void ResetPIPVideo(string _strDeviceDisplayName, CPIPPlaybackSetting cPlaybackSetting)
        {
            #region[ResetPIPVideo]
            // APP_ASYNC_MODE
            DorteRo.UTIL.TaskQueue taskQueue = GetTaskQueue(_strDeviceDisplayName);
            // Same queue and lock as PreparePIPVideo, but without a merge. Only the playback
            // parameters are reapplied, and the position is rewound to zero.
            taskQueue.AddTask((object o) =>
            {
                lock (m_objLockGraphAction)
                {
                    /* Set PIP Audio for Playback if need adjust value first */

                    TimeSpan ttStart = cPlaybackSetting.tsStartTime;
                    TimeSpan ttEnd = cPlaybackSetting.tsEndTime;
                    int nEndOption = cPlaybackSetting.nPlaybackModeEndStream;
                    bool bAutoPlay = cPlaybackSetting.bAutoPlay;
                    bool bPlayfromStart = cPlaybackSetting.bPlayfromStartPoint;
                    bool bPlayWhenStreaming = cPlaybackSetting.bPlayWhenStreaming;
                    int nVol = cPlaybackSetting.bIsMute ? 0 : cPlaybackSetting.nPlaybackVol;

                    CControllayer.Singleton.SetPlaybackParam(_strDeviceDisplayName, ttStart, ttEnd, nEndOption, bAutoPlay, bPlayfromStart, bPlayWhenStreaming, nVol);

                    CControllayer.Singleton.SetMediaPosition(_strDeviceDisplayName, 0);// reset slide bar position to 0

                    /* PIP playback in background must show the play state, not the pause icon */
                    if (CControllayer.Singleton.GetPlaybackAction(_strDeviceDisplayName) != Controllayer.StateParam.DeviceAction.STATE_SEEK_COMPLETED)// Avoid being unable to play after pressing fast backward twice quickly.
                    {
                        CControllayer.Singleton.SetMediaPlaybackAction(_strDeviceDisplayName, true, true);// Auto start playback if supported
                    }
                } // lock
            });
            #endregion[ResetPIPVideo]
        }

        // PlaybackCtrl
        public void SetPIPVideoPlaybackState(string _strDeviceDisplayName, PIP_SLAVE_INFO _info, bool bAction)
        {
            DorteRo.UTIL.TaskQueue taskQueue = GetTaskQueue(_strDeviceDisplayName);
            // When bAction is false no playback call is made, and the task goes straight to the
            // wait and the merge.
            taskQueue.AddTask((object o) =>
            {
                lock (m_objLockGraphAction)
                {
                    if (bAction) CControllayer.Singleton.SetMediaPlaybackAction(_strDeviceDisplayName, bAction, bPlayDuringSubstituting: true);
                    // The 100 ms sleep runs while the lock is held, so other queued graph tasks
                    // are delayed by at least that long.
                    System.Threading.Thread.Sleep(100);//wait for graph build done

                    if (_info.bEnableMix)
                        m_eMainDeviceBuildingEvent.WaitOne(1000);
                    CControllayer.Singleton.MergePIPDevice(_info, true);
                } // lock
            });
        }
        /// <summary>
        /// Runs synchronously on the caller's thread with no task queue or lock. The face-beauty
        /// settings are looked up by _info.strDisplayName.
        /// </summary>
        public void MergePIPDevice(string _strDeviceDisplayName, PIP_SLAVE_INFO _info)
        {
            if (_info.bEnableMix)
                m_eMainDeviceBuildingEvent.WaitOne(1000);

            // Convert.ToBoolean turns the stored UInt32 into true for any nonzero value, for
            // example 0 gives false and 1 gives true.
            _info.bEnableFaceBeauty = Convert.ToBoolean(CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<UInt32>(_info.strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE));
            _info.unSmoothLevel = CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<UInt32>(_info.strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL);
            _info.unWhitenLevel = CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<UInt32>(_info.strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.FILTER_WHITEN_LEVEL);
            CControllayer.Singleton.MergePIPDevice(_info);
        }

        /// <summary>
        /// A null info returns false without doing anything. With mixing on, the merge runs on the
        /// calling thread and its result is returned. Without mixing, the merge is queued and the
        /// method returns true at once, whatever the later merge does.
        /// </summary>
        public bool MergePIPDevice(PIP_SLAVE_INFO _info)
        {
            #region[MergePIPDevice]
            if (_info == null) return false;
            bool bMergePIPDevice = true;
            if (_info.bEnableMix)
                m_eMainDeviceBuildingEvent.WaitOne(1000);

            _info.bEnableFaceBeauty = Convert.ToBoolean(CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<UInt32>(_info.strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE));
            _info.unSmoothLevel = CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<UInt32>(_info.strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL);
            _info.unWhitenLevel = CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<UInt32>(_info.strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.FILTER_WHITEN_LEVEL);
            // The face-beauty values are written into _info before the branch, so the queued merge
            // also sees them.
            if (_info.bEnableMix)
            {
                // UIThread
                bMergePIPDevice = CControllayer.Singleton.MergePIPDevice(_info);
            }
            else
            {
                // APP_ASYNC_MODE
                DorteRo.UTIL.TaskQueue taskQueue = GetTaskQueue(_info.strDisplayName);
                taskQueue.AddTask((object o) =>
                {
                    lock (m_objLockGraphAction)
                    {
                        CControllayer.Singleton.MergePIPDevice(_info);
                    } // lock
                });
            }
            return bMergePIPDevice;
            #endregion//MergePIPDevice
        }

        public void MergePIPImage(PIP_SLAVE_INFO objImageInfo, bool bUpdate = false)
        {
            #region[MergePIPImage]
            // Forwards to the control layer. bUpdate defaults to false.
            CControllayer.Singleton.MergePIPImage(objImageInfo, bUpdate);
            #endregion[MergePIPImage]
        }

        public void MergePIPTextMarquee(PIP_SLAVE_INFO objTextInfo, bool bUpdate = false, bool bDeleteFont = true)
        {
            #region[MergePIPTextMarquee]
            // Forwards to the control layer. bUpdate defaults to false and bDeleteFont defaults to
            // true.
            CControllayer.Singleton.MergePIPTextMarquee(objTextInfo, bUpdate, bDeleteFont);
            #endregion[MergePIPTextMarquee]
        }

        /// <summary>
        /// UIThread: Call this function will reorder exist video in pipVideoRenderer to refresh PIP order.
        /// </summary>
        public void ForceToUpdatePIPOrderList()
        {
            #region[UpdatePIPOrderList]
            // Runs synchronously, with no task queue or lock.
            CControllayer.Singleton.UpdatePIPOrderList();
            #endregion[UpdatePIPOrderList]
        }

        /// <summary>
        /// 設定 AVER USB 裝置是否要靜音.
        /// </summary>
        /// <param name="_strDevDisplayName"></param>
        /// <param name="_bMute"></param>
        /// <returns></returns>
        public bool SetPIPAVerDeviceMute(string _strDevDisplayName, bool _bMute)
        {
            #region[SetPIPAVerDeviceMute]
            // UIThread
            bool bResult = false;
            // The control-layer command takes a dictionary, so a single entry maps the display
            // name to the mute flag. Convert.ToBoolean on a bool returns it unchanged.
            Dictionary<string, bool> smp = new Dictionary<string, bool>();
            smp.Add(_strDevDisplayName, Convert.ToBoolean(_bMute));
            bResult = CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.CTRL_CMD_TEMP_SETMUTE_AVER_UVC_DEVICE, smp);
            if (bResult == false)
            {
                // A failure is only logged, and the false result is still returned to the caller.
                CAVerDebug.Log("Set AVer Device Mute is Fail.");
            }

            return bResult;
            #endregion[SetPIPAVerDeviceMute]
        }

        /// <summary>
        /// When Drag & Drop finish, refresh renderer order here.
        /// </summary>
        /// <param name="listPIPInfo"></param>
        public void ResetPIPOrderList(List<PIP_SLAVE_INFO> listPIPInfo)
        {
            #region[ResetPIPOrderList]
            // Forwards the reordered list as given, synchronously.
            CControllayer.Singleton.UpdatePIPMergeList(listPIPInfo);
            #endregion[UpdatePIPMergeList]
        }

        public int? IsGATest
        {
            get
            {
                // Reads and writes the user registry on every access. The value is not cached
                // here.
                return CRegistryConfig.Singleton.Read<Int32>(REG_CONFIG.IS_GA_TEST, REG_ROOT.USER);
            }
            set
            {
                CRegistryConfig.Singleton.Write(REG_CONFIG.IS_GA_TEST, value, REG_ROOT.USER);
            }
        }

        /// <summary>
        /// 設定將PIP會merge 到app的裝置資訊.
        /// </summary>
        /// <param name="_listPIPInfo"> list<_info>為空時, 清除之前纇存的pip list.</param>
        /// <param name="bClear"></param>
        public void SetPIPMergeList(List<PIP_SLAVE_INFO> _listPIPInfo = null, bool bClear = false)
        {
            #region[SetPIPMergeList]

            // APP_ASYNC_MODE
            m_taskQue.AddTask((object o) =>
            {
                // Queued on the shared m_taskQue rather than a per-device queue, and run without
                // m_objLockGraphAction. The call therefore keeps its order only against other
                // m_taskQue tasks. Both parameters are captured and passed through as given,
                // including a null list.
                CControllayer.Singleton.SetPIPMergeList(_listPIPInfo, bClear);
            });

            #endregion[SetPIPMergeList]
        }

        // PrepareGraphAction
        public bool PrepareGraphAction(Controllayer.CTRL_CMD _eGraphAction, object _objParam)
        {
            // Called from inside SetGraphAction's queued task, before SetCommand.
            CAVerDebug.Log("+");

            // Mute and snapshot commands return before the waiting message, so they show no
            // waiting UI.
            if (Controllayer.CTRL_CMD.CTRL_CMD_SET_MUTE == _eGraphAction || Controllayer.CTRL_CMD.CTRL_CMD_CAPTURE_IMAGE == _eGraphAction)
            {
                return true;
            }
            ShowWaitingMessage();
            // Highlight and live-editor commands show the waiting message but keep the live-edit
            // ring-buffer flag and the thumbnail thread as they were.
            if (Controllayer.CTRL_CMD.CTRL_CMD_GENERATE_INSTANT_HIGHLIGHT == _eGraphAction || Controllayer.CTRL_CMD.CTRL_CMD_LIVE_EDITOR == _eGraphAction)
            {
                return true;
            }
            // Every other command clears the live-edit ring-buffer flag and stops the thumbnail
            // thread before it runs.
            LiveEditIsRingBuffer = false;
            StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;
            if (Controllayer.CTRL_CMD.CTRL_CMD_STREAM == _eGraphAction)
            {
                Controllayer.STREAM_PARAM objParam = (Controllayer.STREAM_PARAM)_objParam;
                // A stream command needs a multi-stream key. When none is obtained, an error is
                // shown only if a user profile is present, and false then stops SetGraphAction
                // from sending the command.
                bool bGetMultiStreamKey = GetMultiStreamKey(ref objParam);
                if (bGetMultiStreamKey == false)
                {
                    if (objParam != null && objParam.objUserProfile != null)
                    {
                        ShowStreamErrorMessage(objParam.objUserProfile.eStreamService, VIEWMODELS.VIEWMODEL.StreamLoginViewModel.LOGIN_ERROR.ERROR_REQUEST);
                    }
                    return false; // No stream before.
                }
            }
            CAVerDebug.Log("-");
            return true;
        }

        // SetGraphAction
        public void SetGraphAction(CTRL_CMD _eGraphAction, string strDisplayName, object _objParam)
        {
            CAVerDebug.Log("+ CTRL = {0}", _eGraphAction);
            DorteRo.UTIL.TaskQueue taskQueue = null;

            bool bIsMainDevice = false;

            // A null or empty name returns at once, and nothing is queued.
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return;
            }

            DeviceInfoViewModel vmDeviceInfo = null;
            // The device info is used only as a guard. If no PIP or current device view model
            // exists, nothing is queued.
            if (Singleton.SupportPIP)
            {
                vmDeviceInfo = DeviceManager.GetPIPDevInfoViewModel();
            }
            else
            {
                vmDeviceInfo = DeviceManager.GetCurDevInfoViewModel();
            }

            if (vmDeviceInfo == null)
            {
                return;
            }

            // Async mode
            if (DeviceManager.GetMainDeviceDisplayName().Equals(strDisplayName)
            && Controllayer.CTRL_CMD.CTRL_CMD_SET_ASSIST_DEVICES == _eGraphAction)
            {
                bIsMainDevice = true;
                m_eMainDeviceBuildingEvent.Reset();
                taskQueue = GetTaskQueue(strDisplayName);

                /* For build PIP graph use */
                m_bPreviousSupportPIP = bSupportPIPReadOnly;
            }
            else if (Singleton.ChangePage
            && Controllayer.CTRL_CMD.CTRL_CMD_SET_MUTE == _eGraphAction)
            {
                // During a page change, mute commands go through GetTaskQueue with true as the
                // second argument. All other commands use the plain form.
                taskQueue = GetTaskQueue(strDisplayName, true);
            }
            else
            {
                taskQueue = GetTaskQueue(strDisplayName);
            }

            if (taskQueue != null)
            {
                // The task runs PrepareGraphAction and SetCommand in sequence on the device's
                // queue. It hides the waiting message only on failure, either in preparation or in
                // the command itself.
                taskQueue.AddTask((object o) =>
                {
                    CAVerDebug.Log(" Enter objLockGraphAction");
                    CAVerDebug.Log(" name = {0}", strDisplayName);

                    bool bRet = false;

                    bRet = PrepareGraphAction(_eGraphAction, _objParam);
                    if (!bRet)
                    {
                        // PrepareGraphAction returns false only for stream commands, so the stream
                        // UI is the one refreshed here. The building event is set before returning
                        // so waiting merges are not held for the full second.
                        RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true);
                        HideWaitingMessage();

                        if (bIsMainDevice)
                        {
                            m_eMainDeviceBuildingEvent.Set();
                        }
                        return;
                    }

                    bRet = CControllayer.Singleton.SetCommand(_eGraphAction, _objParam);

                    switch (_eGraphAction)
                    {
                        // Snapshot, record, stream dump and live-editor results all tag their
                        // output file through SetGameTagbyFileName. Only the snapshot also posts
                        // the flash event.
                        case CTRL_CMD.CTRL_CMD_CAPTURE_IMAGE:
                            if (true == bRet)
                            {
                                Controllayer.SNAPSHOT_PARAM oSnapshotParam = (Controllayer.SNAPSHOT_PARAM)_objParam;
                                SetGameTagbyFileName(oSnapshotParam.strFileName, oSnapshotParam.strTagName);

                                Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.SNAPSHOT_FLASH, _objParam);
                            }
                            break;
                        case CTRL_CMD.CTRL_CMD_RECORD:
                            if (true == bRet)
                            {
                                Controllayer.RECORD_PARAM oRecordParam = (Controllayer.RECORD_PARAM)_objParam;
                                SetGameTagbyFileName(oRecordParam.strFileName, oRecordParam.strTagName);
                            }
                            else
                            {
                                // A failed record command refreshes the record UI. A failed stream
                                // command refreshes the stream UI.
                                RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, true);
                            }
                            break;
                        case CTRL_CMD.CTRL_CMD_STREAM:

                            if (true == bRet)
                            {
                                Controllayer.STREAM_PARAM streamParam = (Controllayer.STREAM_PARAM)_objParam;
                                // Only a stream that is also dumped to a file has a file to tag.
                                if (streamParam.bIsDump == true)
                                {
                                    SetGameTagbyFileName(streamParam.strFileName, streamParam.strTagName);
                                }
                            }
                            else
                            {
                                RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true);
                            }
                            break;
                        case CTRL_CMD.CTRL_CMD_GENERATE_INSTANT_HIGHLIGHT:
                            if (true == bRet)
                            {
                                // The thumbnail thread starts unless the parameter is a
                                // PREVIEW_PARAM with bIsCreateInstantHighLight set. For example, a
                                // PREVIEW_PARAM with the flag false starts it, one with the flag
                                // true does not, and any other parameter type starts it.
                                if (_objParam is Controllayer.PREVIEW_PARAM)
                                {
                                    var param = _objParam as Controllayer.PREVIEW_PARAM;
                                    if (!param.bIsCreateInstantHighLight)
                                    {
                                        StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.START;
                                    }
                                }
                                else
                                {
                                    StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.START;
                                }
                            }
                            break;
                        case CTRL_CMD.CTRL_CMD_LIVE_EDITOR:
                            if (true == bRet)
                            {
                                Controllayer.RECORD_PARAM recodeParam = (Controllayer.RECORD_PARAM)_objParam;
                                SetGameTagbyFileName(recodeParam.strFileName, recodeParam.strTagName);
                            }
                            break;
                    }
                    // Set after the per-command handling whether SetCommand succeeded or not, so
                    // merges waiting on the main device build are released in both cases.
                    if (bIsMainDevice)
                    {
                        m_eMainDeviceBuildingEvent.Set();
                    }
                    if (!bRet)
                    {
                        HideWaitingMessage();
                        return;
                    }

                    CAVerDebug.Log(" Leave objLockGraphAction");
                });
            }

            CAVerDebug.Log(" -");

        }

        public bool IsDTAOpen
        {
            get
            {
                // The getter reads only the registry. The setter first updates the control layer
                // and then stores the value.
                return CRegistryConfig.Singleton.Read<bool>(REG_CONFIG.IS_DTA_ON, REG_ROOT.USER);
            }
            set
            {
                CControllayer.Singleton.IsDTAOpen = value;
                CRegistryConfig.Singleton.Write(REG_CONFIG.IS_DTA_ON, value, REG_ROOT.USER);
            }
        }

        public int DTAVolume
        {
            get
            {
                // The volume is stored as a string. A missing or empty value reads as 100. A value
                // TryParse rejects reads as 0, for example "75" gives 75 and "abc" gives 0.
                int nVolume = 0;
                string strVol = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.DTA_VOLUME, REG_ROOT.USER);
                if (String.IsNullOrEmpty(strVol))
                {
                    return 100; //Default is 100
                }
                Int32.TryParse(strVol, out nVolume);
                return nVolume;
            }
            set
            {
                // The new volume goes to the control layer's DTA playback device first, then is
                // saved as its decimal string.
                CControllayer.Singleton.SetAudioPlaybackVolume(Controllayer.ControllayerConstance.DTA_DISPLAYNAME, value);
                CRegistryConfig.Singleton.Write(REG_CONFIG.DTA_VOLUME, "" + value, REG_ROOT.USER);
            }
        }

        public void ShowNotAcceptableAudioMessage()
        {
            #region[ShowNotAcceptableAudioMessage]
            // The warning is modal, owned by the application's main window and kept topmost. The
            // title here is a fixed string, while the message text comes from resources.
            Singleton.InvokeIfNecessary(false, () =>
            {
                MessageWindow MsgBox = new MessageWindow(MessageWindow.MessageType.WARNING);
                MsgBox.SetTitle(string.Format("Audio Invalid"));
                MsgBox.SetMessageContent(string.Format("{0}", Singleton.GetResource("LAB_HDMI_AUDIO_INVALID")), "");
                MsgBox.SetBtn(MessageWindow.ButtonNum.ONE, System.Windows.Application.Current.FindResource("LAB_OK").ToString(), "", "");
                MsgBox.Owner = System.Windows.Application.Current.MainWindow;
                MsgBox.Topmost = true;
                MsgBox.Focus();
                MsgBox.ShowDialogEx();
            });
            #endregion[ShowNotAcceptableAudioMessage]
        }

        public void ShowWARNINGMessage()
        {
            #region[ShowStreamWARNINGMessage]
            // Same dialog setup as ShowNotAcceptableAudioMessage, but the title and both message
            // lines come from resources. The lines are joined with a newline.
            Singleton.InvokeIfNecessary(true, () =>
            {
                MessageWindow MsgBox = new MessageWindow(MessageWindow.MessageType.WARNING);
                MsgBox.SetTitle(Singleton.GetResource("LAB_INVALID_AUDIO"));
                MsgBox.SetMessageContent(string.Format("{0}\n{1}", Singleton.GetResource("LAB_MSG_INVALID_AUDIO_1"), Singleton.GetResource("LAB_MSG_INVALID_AUDIO_2")), "");
                MsgBox.SetBtn(MessageWindow.ButtonNum.ONE, System.Windows.Application.Current.FindResource("LAB_OK").ToString(), "", "");
                MsgBox.Owner = System.Windows.Application.Current.MainWindow;
                MsgBox.Topmost = true;
                MsgBox.Focus();
                MsgBox.ShowDialogEx();
            });

            #endregion[ShowStreamWARNINGMessage]
        }

        public bool IsPinTopmost
        {
            get
            {
                bool bRetnVal = false;

                // Read as a nullable int, so a missing registry value can be told apart from a
                // stored zero.
                int? TopValue = CRegistryManager.Singleton.RegConfig.Read<int?>(REG_CONFIG.IS_PIN_TOP, REG_ROOT.USER);

                if (TopValue != null)
                {
                    bRetnVal = Convert.ToBoolean((int)TopValue);
                }
                else
                {
                    // When the value is missing, false is written to the registry but true is
                    // returned for this call.
                    CRegistryConfig.Singleton.Write(REG_CONFIG.IS_PIN_TOP, false, REG_ROOT.USER);
                    bRetnVal = true;
                }
                return bRetnVal;
            }
            set
            {
                // The setter also keeps the value in m_bIsPinTopmost, but the getter above reads
                // only the registry and never this field.
                m_bIsPinTopmost = value;
                CRegistryConfig.Singleton.Write(REG_CONFIG.IS_PIN_TOP, value, REG_ROOT.USER);
            }
        }
    }
}
