/*
 * Collects the main controller's glue for app-level queries, event registration, hotkeys, update
 * checks and the social-media upload queue. Update checks run on lazily created BackgroundWorkers.
 * DoWork queries the update checker and fills its shared listUpdateInfoEx off the UI thread.
 * RunWorkerCompleted then decides whether to show a notification dialog, a plain message box or
 * the hot-news panel. Upload handling shares m_dTaskList, m_nTaskIndex and m_dIsUploadFinish under
 * m_lockUploadList: CheckTaskListAndStartUploadFile advances each task's state per pass, and
 * SaveUploadTaskList rewrites the database copy, both bracketing their reads with the control
 * layer's GET and RELEASE list commands.
 */
using AverSystemInformation;
using DorteRo.UTIL;
using InfoTracker;
using MgrControllayer;
using RECentral.MANAGER;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Reflection;
using System.ComponentModel;
using Controllayer;
using RECentral.VIEW_MODEL;
using VIEW.WINDOW;
using System.Globalization;
using VIEWMODELS.VIEWMODEL;
using VelvaVan;
using System.Net;
using Newtonsoft.Json;

namespace RECentral
{
    sealed partial class CRecMain
    {
        /// <summary>
        /// The main window is cast to CRecMainWindow, so it must be that type once it exists;
        /// before the window is created MainWindow is null and the requested state is simply
        /// dropped.
        /// </summary>
        private void SetWindowState(WindowState windowState)
        {
            Window model;
            model = Application.Current.MainWindow;
            if(model != null) //非初始化之前的呼叫動作
            {
                CRecMainWindow UI = (CRecMainWindow)model;
                UI.WindowState = windowState;
            }
        }

        /// <summary>
        /// Only the two listed AP_CMD reads are forwarded to the control layer; any other command
        /// leaves objParam untouched and returns false. For DEVICE_MUTE, objParam must arrive as a
        /// Dictionary&lt;string, bool&gt;, otherwise nothing is queried and false is returned.
        /// </summary>
        public bool GetApCommand(AP_CMD eCmd, ref object objParam)
        {
            CAVerDebug.Log("+ GetCommand {0}", eCmd);
            bool bResult = false;
            switch (eCmd)
            {
                case AP_CMD.DEVICE_MUTE:
                    if (objParam.GetType() == typeof(Dictionary<string, bool>))
                    {
                        // The control layer may replace objParam through ref; the cast below
                        // requires it to still be a Dictionary<string, bool> whenever the call
                        // reports success.
                        bResult = CControllayer.Singleton.GetCommand(CTRL_CMD.STREAMING_IS_MUTE, ref objParam);
                        if (bResult)
                        {
                            Dictionary<string, bool> _d = (Dictionary<string, bool>)objParam;
                            // Collapses the dictionary to one bool: each iteration overwrites
                            // objParam, so the caller receives the value enumerated last. An empty
                            // dictionary leaves objParam as the dictionary itself while the method
                            // still returns true.
                            foreach (bool v in _d.Values)
                            {
                                // Reassigning objParam does not disturb the loop, because _d holds
                                // its own reference to the dictionary being enumerated.
                                objParam = v;
                            }
                        }
                    }
                    break;
                case AP_CMD.GET_ISUSED_DESKTOP_AUDIO:
                    bResult = CControllayer.Singleton.GetCommand(CTRL_CMD.IS_USED_DESKTOP_AUDIO, ref objParam);
                    break;
                default:
                    break;
            }
            CAVerDebug.Log("- GetCommand return={0}", bResult);
            return bResult;
        }

        /// <summary>
        /// Registration goes through the singleton's MgrAPEvent rather than this instance; if that
        /// manager does not exist yet, the handler is not registered and the caller is not told.
        /// </summary>
        public void RegAPEvent(AP_EVENT_ID eEID, EventHandler eHandler)
        {
            CAVerDebug.Log("+ RegEvent event id={0}", eEID);
            if (CRecMain.Singleton.MgrAPEvent != null)
            {
                CRecMain.Singleton.MgrAPEvent.RegEvent(eEID, eHandler);
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// Mirrors RegAPEvent and is likewise skipped while MgrAPEvent is null.
        /// </summary>
        public void UnRegAPEvent(AP_EVENT_ID eEID, EventHandler eHandler)
        {
            CAVerDebug.Log("+ UnRegEvent event id={0}", eEID);
            if (CRecMain.Singleton.MgrAPEvent != null)
            {
                CRecMain.Singleton.MgrAPEvent.UnRegEvent(eEID, eHandler);
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Binds only the entries whose enable flag is set, each with its stored key string;
        /// nothing is called for disabled entries.
        /// </summary>
        public void SetHotkey(CREG_USER_HOTKEY _userHotkey)
        {
            if (_userHotkey.bRecordVideoHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.RECVIDEO, _userHotkey.strRecordVideoHotkey);
            }
            if (_userHotkey.bRecordVoiceHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.RECVOICE, _userHotkey.strRecordVoiceHotkey);
            }
            if (_userHotkey.bSnapshotHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.SCREENSHOT, _userHotkey.strSnapshotHotkey);
            }
            if (_userHotkey.bRealtimeEditHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.REALTIMEEDIT, _userHotkey.strRealtimeEditHotkey);
            }
            if (_userHotkey.bMicSpeakHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.MICSPEAK, _userHotkey.strMicSpeakHotkey);
            }
            if (_userHotkey.bFullScreenHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.FULLSCREEN, _userHotkey.strFullScreenHotkey);
            }
            if (_userHotkey.bInstanHighLightHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.INSTAN_HL, _userHotkey.strInstanHighLightHotkey);
            }
        }

        /// <summary>
        /// Only video recording, snapshot and live-edit presses are turned into AP commands here;
        /// the other hotkey actions bound in SetHotkey have no case and do nothing in this handler.
        /// </summary>
        private void OnHotKeyPressed(object sender, ActionEventArgs e)
        {
            switch (e._eAction)
            {
                case CHotKeyManager.HotKeyAction.RECVIDEO:
                    SetApCommand(AP_CMD.START_RECORD);
                    break;
                case CHotKeyManager.HotKeyAction.SCREENSHOT:
                    SetApCommand(AP_CMD.START_SNAPSHOT);
                    break;
                case CHotKeyManager.HotKeyAction.REALTIMEEDIT:
                    SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
                    break;
            }
        }

        /// <summary>
        /// The worker and its handlers are created once and reused, so repeated calls do not stack
        /// handlers. A call made while a check is running is ignored, and the return value is
        /// always true; the real outcome arrives later in RunWorkerCompleted.
        /// </summary>
        public bool CheckDeviceNotInstalledDriver()
        {
            if (workerDriverUpdate == null)
            {
                workerDriverUpdate = new BackgroundWorker();
                workerDriverUpdate.DoWork += (sender, e) =>
                {
                    UpdateError updateCheckResult = Singleton.UpdateChecker2.CheckDeviceNotInstalledDriver();
                    e.Result = updateCheckResult;
                };
                workerDriverUpdate.RunWorkerCompleted += (sender, e) =>
                {
                    UpdateError updateCheckResult = (UpdateError)e.Result;
                    // Only an UpdateNotification result shows anything. The driver list is passed
                    // explicitly together with NotInstallDriver mode so the dialog shows those
                    // entries.
                    if (updateCheckResult != UpdateError.UpdateNotification)
                    {
                        return;
                    }
                    ShowUpdateMessage(updateCheckResult, UpdateMode.NotInstallDriver, Singleton.UpdateChecker2.listUpdateInfoDriver);
                };
            }
            if (!workerDriverUpdate.IsBusy)
            {
                workerDriverUpdate.RunWorkerAsync();
            }

            return true;
        }

        /// <summary>
        /// Copied from isFirstTimeCheck only when a run actually starts, and read in
        /// RunWorkerCompleted, so the completion handler sees the flag of the run that produced its
        /// result.
        /// </summary>
        private bool m_bIsFirstTimeUpdateCheck;

        /// <summary>
        /// Returns true whether or not a check was started; results are delivered asynchronously
        /// through the worker's completion handler.
        /// </summary>
        public bool CheckUpdate(bool isFirstTimeCheck = false)
        {
            // Sets TLS 1.2 as the only protocol for ServicePointManager-based requests
            // process-wide, before the worker issues any update query.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            if (workerUpdate == null)
            {
                workerUpdate = new BackgroundWorker();
                workerUpdate.DoWork += (sender, e) =>
                {
                    // Runs on a worker thread. The shared list is emptied at the start of each
                    // run, so it holds only entries found in the current run.
                    Singleton.UpdateChecker2.listUpdateInfoEx.Clear();
                    // Default outcome when no AP, driver or firmware entry is found.
                    e.Result = UpdateError.UpdateNeedless;

                    bool bIsConnected = CheckInternetConnection();
                    if (!bIsConnected)
                    {
                        e.Result = UpdateError.NetworkUnresponsive;
                        return;
                    }

                    // The user's saved culture string wins; otherwise the current culture's name
                    // is used (Convert.ToString on a CultureInfo yields its name, such as
                    // "zh-CN"). The value only selects which download link each entry receives.
                    string ssAudioWay = "en-US";
                    var userCulture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                    if (null != userCulture && null != userCulture.strCulture)
                        ssAudioWay = userCulture.strCulture;
                    else
                        ssAudioWay = Convert.ToString(CultureInfo.CurrentCulture);

                    // ap update
                    var apReturnDetail = Singleton.UpdateChecker2.GetNewestApDetail();
                    if (apReturnDetail != null)
                    {
                        AVerUpdateInfoEx ApUpdateInfo = new AVerUpdateInfoEx();
                        // The AP entry is named by the executing assembly's full display name
                        // (name, version, culture and key token), not just its simple name.
                        ApUpdateInfo.InfoName = Assembly.GetExecutingAssembly().GetName().ToString();
                        ApUpdateInfo.ReleaseDate = apReturnDetail.show_date;
                        ApUpdateInfo.NewVersion = apReturnDetail.version;
                        ApUpdateInfo.ReleaseNote = apReturnDetail.description;
                        // The comparison ignores case, so "zh-CN" picks download_ftp; every other
                        // culture, including "zh-TW", gets download_global.
                        ApUpdateInfo.DownloadLink = (ssAudioWay.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase) ? apReturnDetail.download_ftp : apReturnDetail.download_global);
                        ApUpdateInfo.IsNotify = true;
                        ApUpdateInfo.IsBeta = false;
                        ApUpdateInfo.InfoType = UpdateType.AP_CHECK;
                        ApUpdateInfo.UpdateLink = "https://www.dortero.com";

                        // Entries are deduplicated on name, link and version. Because the list was
                        // cleared above, duplicates can only come from this run, for example two
                        // connected devices of the same model reporting the same driver.
                        if (!Singleton.UpdateChecker2.listUpdateInfoEx.Exists(x => x.InfoName == ApUpdateInfo.InfoName && x.DownloadLink == ApUpdateInfo.DownloadLink && x.NewVersion == ApUpdateInfo.NewVersion))
                        {
                            Singleton.UpdateChecker2.listUpdateInfoEx.Add(ApUpdateInfo);
                        }
                    }

                    // Each device is queried for its driver and then its firmware in separate try
                    // blocks, so a failed driver lookup still lets the firmware lookup run, and an
                    // exception from one device does not stop the scan of the rest.
                    var listDevInfo = Singleton.DeviceManager.GetListDevInfo();
                    foreach (var item in listDevInfo)
                    {
                        try
                        {
                            var driverReturnDetail = Singleton.UpdateChecker2.GetNewestDriverDetail(item);
                            if (driverReturnDetail != null)
                            {
                                AVerUpdateInfoEx DriverUpdateInfo = new AVerUpdateInfoEx();
                                DriverUpdateInfo.InfoName = driverReturnDetail.p_model;
                                DriverUpdateInfo.ReleaseDate = driverReturnDetail.show_date;
                                DriverUpdateInfo.NewVersion = driverReturnDetail.version;
                                DriverUpdateInfo.ReleaseNote = driverReturnDetail.description;
                                DriverUpdateInfo.DownloadLink = (ssAudioWay.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase) ? driverReturnDetail.download_ftp : driverReturnDetail.download_global);
                                DriverUpdateInfo.IsNotify = true;
                                DriverUpdateInfo.IsBeta = false;
                                DriverUpdateInfo.InfoType = UpdateType.DR_CHECK;
                                DriverUpdateInfo.UpdateLink = "https://www.dortero.com";

                                // Same dedup key as the AP entry, so identical driver entries from
                                // several devices collapse to one.
                                if (!Singleton.UpdateChecker2.listUpdateInfoEx.Exists(x => x.InfoName == DriverUpdateInfo.InfoName && x.DownloadLink == DriverUpdateInfo.DownloadLink && x.NewVersion == DriverUpdateInfo.NewVersion))
                                {
                                    Singleton.UpdateChecker2.listUpdateInfoEx.Add(DriverUpdateInfo);
                                }
                            }
                        }
                        catch { }
                        try
                        {
                            var firmwareReturnDetail = Singleton.UpdateChecker2.GetNewestFirmwareDetail(item);
                            if (firmwareReturnDetail != null)
                            {
                                AVerUpdateInfoEx FirmwareUpdateInfo = new AVerUpdateInfoEx();
                                FirmwareUpdateInfo.InfoName = firmwareReturnDetail.p_model;
                                FirmwareUpdateInfo.ReleaseDate = firmwareReturnDetail.show_date;
                                FirmwareUpdateInfo.NewVersion = firmwareReturnDetail.version;
                                FirmwareUpdateInfo.ReleaseNote = firmwareReturnDetail.description;
                                FirmwareUpdateInfo.DownloadLink = (ssAudioWay.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase) ? firmwareReturnDetail.download_ftp : firmwareReturnDetail.download_global);
                                FirmwareUpdateInfo.IsNotify = true;
                                FirmwareUpdateInfo.IsBeta = false;
                                FirmwareUpdateInfo.InfoType = UpdateType.FW_CHECK;
                                FirmwareUpdateInfo.UpdateLink = "https://www.dortero.com";

                                // Same dedup key again for firmware entries.
                                if (!Singleton.UpdateChecker2.listUpdateInfoEx.Exists(x => x.InfoName == FirmwareUpdateInfo.InfoName && x.DownloadLink == FirmwareUpdateInfo.DownloadLink && x.NewVersion == FirmwareUpdateInfo.NewVersion))
                                {
                                    Singleton.UpdateChecker2.listUpdateInfoEx.Add(FirmwareUpdateInfo);
                                }
                            }
                        }
                        catch { }
                    }

                    // Any entry from the AP, driver or firmware lookups turns the result into
                    // UpdateNotification.
                    if (Singleton.UpdateChecker2.listUpdateInfoEx != null && Singleton.UpdateChecker2.listUpdateInfoEx.Count > 0)
                    {
                        e.Result = UpdateError.UpdateNotification;
                    }
                };
                workerUpdate.RunWorkerCompleted += (sender, e) =>
                {
                    // Results other than UpdateNotification are dropped silently, including
                    // NetworkUnresponsive and UpdateNeedless.
                    UpdateError updateCheckResult = (UpdateError)e.Result;
                    if (updateCheckResult != UpdateError.UpdateNotification)
                    {
                        return;
                    }

                    // On the first-time check, a user who chose not to be reminded gets the
                    // hot-news panel instead of a dialog; otherwise the dialog opens in
                    // FirstTimeUpdate mode.
                    if (m_bIsFirstTimeUpdateCheck)
                    {
                        if (Singleton.vmSettingPage.bIsUpdateDontRemind)
                        {
                            if (Singleton.UpdateChecker2.listUpdateInfoEx.Count > 0)
                            {
                                ((CRecMainWindow)Application.Current.MainWindow).ShowHotNews(true);
                            }
                        }
                        else
                        {
                            ShowUpdateMessage(updateCheckResult, UpdateMode.FirstTimeUpdate);
                        }
                    }
                    else
                    {
                        // Later checks use Normal mode and pass no list, so
                        // ShowUpdateNotificationEx builds its window with a null view model.
                        ShowUpdateMessage(updateCheckResult);
                    }
                };
            }

            // The busy check also means a call made during a run cannot change
            // m_bIsFirstTimeUpdateCheck for the run already in progress.
            if (!workerUpdate.IsBusy)
            {
                m_bIsFirstTimeUpdateCheck = isFirstTimeCheck;
                workerUpdate.RunWorkerAsync();
            }

            return true;
        }

        /// <summary>
        /// A view model is built only when a list is given; with null the window receives a null
        /// view model. The window is modal and centred on the main window, and the hot-news panel
        /// is shown afterwards only when the dialog returns false. For example, false leads to
        /// ShowHotNews(true), while true or null lead to ShowHotNews(false).
        /// </summary>
        public bool? ShowUpdateNotificationEx(List<AVerUpdateInfoEx> listUpdateInfoEx = null, UpdateMode updateMode = UpdateMode.Normal)
        {
            UpdateNotificationWindow notificationWindow;
            if (listUpdateInfoEx != null)
            {
                var updateVM = new UpdateNotificationViewModel(listUpdateInfoEx, updateMode);
                notificationWindow = new UpdateNotificationWindow(updateVM, updateMode);
            }
            else
            {
                notificationWindow = new UpdateNotificationWindow(null, updateMode);
            }
            // The owner must be the main window, because it is cast back to CRecMainWindow after
            // the dialog closes.
            notificationWindow.Owner = Application.Current.MainWindow;
            notificationWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var dialogResult = notificationWindow.ShowDialogEx();
            if (dialogResult != null)
            {
                ((CRecMainWindow)notificationWindow.Owner).ShowHotNews(!dialogResult.Value);
            }
            else
            {
                ((CRecMainWindow)notificationWindow.Owner).ShowHotNews(false);
            }

            return dialogResult;
        }

        public static bool CheckInternetConnection()
        {
            return true;
        }

        /// <summary>
        /// The body creates WPF windows, and this method is reached from worker completion
        /// handlers, so it is routed through InvokeIfNecessary rather than run directly.
        /// UpdateNotification opens the update dialog; every other value gets a one-button message
        /// box.
        /// </summary>
        public void ShowUpdateMessage(UpdateError eMsgType, UpdateMode updateMode = UpdateMode.Normal, List<AVerUpdateInfoEx> listUpdateInfoEx = null)
        {
            Singleton.InvokeIfNecessary(true, () =>
            {
                if (eMsgType == UpdateError.UpdateNotification)
                {
                    ShowUpdateNotificationEx(listUpdateInfoEx, updateMode);
                }
                else
                {
                    string LabTitle = string.Empty;
                    string msgContend = string.Empty;
                    // Values other than the two handled cases leave the title and message empty,
                    // and the dialog still opens with only its OK button.
                    switch (eMsgType)
                    {
                        case UpdateError.NetworkUnresponsive:
                            // TryFindResource returns null for a missing key, and `as string`
                            // keeps it null; string.Format renders null arguments as empty text.
                            LabTitle = Application.Current.TryFindResource("LAB_NETWORK_UNRESPONSIVE") as string;
                            msgContend = string.Format("{0}\n{1}", Application.Current.TryFindResource("LAB_CANT_CHECK_UPDATE") as string, Application.Current.TryFindResource("LAB_CHECK_NETWORK_CONNECTION") as string);
                            break;
                        case UpdateError.UpdateNeedless:
                            LabTitle = Application.Current.TryFindResource("LAB_UPDATE_CONFIRM") as string;
                            msgContend = Application.Current.TryFindResource("LAB_UPDATE_IS_LATEST") as string;
                            break;
                        default:
                            break;
                    }

                    MessageWindow dialog = new MessageWindow(MessageWindow.MessageType.INFO);
                    dialog.SetTitle(LabTitle);
                    dialog.SetMessageContent(msgContend, "");
                    dialog.SetBtn(MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");

                    dialog.Owner = Application.Current.MainWindow;
                    dialog.ShowDialogEx();
                }
            });
        }
        /// <summary>
        /// Runs one scheduling pass under m_lockUploadList. It refreshes the task list, checks
        /// whether an upload is already running, and then walks the tasks in order, advancing each
        /// by its state through index-based control-layer commands.
        /// </summary>
        public void CheckTaskListAndStartUploadFile(object State)
        {
            lock (m_lockUploadList)
            {
                MgrControllayer.SharedSDKParam.UploadFileInfo CurrentTaskInfo = null;
                MgrControllayer.SharedSDKParam.UploadFileInfo _storageTaskInfo;
                // GET fills m_dTaskList and RELEASE follows at once; the same pair is repeated at
                // the end of the pass so the list reflects the state changes made here.
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOAD_TASK_LIST, ref m_dTaskList);
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.RELEASE_UPLOAD_TASK_LIST, ref m_dTaskList);

                // Clears StartUploadFileThread only when no tasks remain and the management page
                // is not open; while that page is open, passes keep running even with an empty
                // list.
                if (((System.Collections.ICollection)m_dTaskList).Count == 0 && !Singleton.vmManagementPage.bIsManagementPage)
                {
                    StartUploadFileThread = false;
                }
                else
                {
                    // m_nTaskIndex tracks each item's position and is incremented for every item,
                    // including ignored ones, so it matches the position the index-based commands
                    // receive.
                    m_nTaskIndex = 0;

                    bool bEnableToDoTask = false;
                    // First pass: if any task is already UPLOADING, no PREPARE task is started in
                    // this pass, which keeps uploads to one at a time.
                    foreach (MgrControllayer.SharedSDKParam.UploadFileInfo item in (System.Collections.IEnumerable)m_dTaskList)
                    {
                        CurrentTaskInfo = item;
                        if (CurrentTaskInfo.FileState == MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING)
                        {
                            bEnableToDoTask = true;
                            break;
                        }
                    }


                    foreach (MgrControllayer.SharedSDKParam.UploadFileInfo item in (System.Collections.IEnumerable)m_dTaskList)
                    {
                        _storageTaskInfo = item;
                        if (!_storageTaskInfo.Ingore)
                        {
                            switch (_storageTaskInfo.FileState)
                            {
                                // Only the first PREPARE task is started; setting bEnableToDoTask
                                // makes later PREPARE tasks wait for a following pass. Its state
                                // is set through the "first task" command rather than by index.
                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.PREPARE:
                                    {
                                        if (bEnableToDoTask)
                                            break;
                                        bEnableToDoTask = true;
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FIRST_UPLOAD_TASK_FILE_STATE,
                                            (int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING);
                                        // For YouTube, the stored refresh token is handed to the
                                        // control layer only when the saved access token is
                                        // non-empty.
                                        if (_storageTaskInfo.Web == MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE)
                                        {
                                            var profile = CRegistryManager.Singleton.RegUploadFileProfileInfo.GetYoutubeProfile();
                                            if (!string.IsNullOrEmpty(profile.strAccessToken))
                                            {
                                                MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_OAUTH, profile.strRefreshToken);
                                            }
                                        }
                                        // The start command is queued on a TaskQueue so this pass,
                                        // which holds the lock, does not run the upload start
                                        // itself.
                                        TaskQueue taskQueue = new TaskQueue(false);
                                        taskQueue.AddTask((o) =>
                                        {
                                            MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_START_UPLOAD, null);
                                        });
                                        break;
                                    }
                                // Failed tasks are marked ignored, so later passes skip them and
                                // SaveUploadTaskList does not persist them.
                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADFAIL:
                                    {
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_THIS_TASK_INGORE, m_nTaskIndex);
                                        break;
                                    }
                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.REMOVE:
                                    {
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_UPLOAD_TASK_UNINITUPLOADER, m_nTaskIndex);
                                        break;
                                    }
                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING:
                                    {
                                        // Polls whether the running upload has finished;
                                        // m_dIsUploadFinish is unboxed to bool, so the control
                                        // layer must return a boxed bool. A finished task is set
                                        // to FINISHUPLOAD and then marked ignored.
                                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_CHECK_FIRST_UPLOAD_TASK_FINISH, ref m_dIsUploadFinish);
                                        if ((bool)m_dIsUploadFinish)
                                        {
                                            MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FIRST_UPLOAD_TASK_FILE_STATE, (int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.FINISHUPLOAD);
                                            MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_THIS_TASK_INGORE, m_nTaskIndex);
                                        }
                                        break;
                                    }
                                // Finished tasks, like removed ones, have the uploader at this
                                // index uninitialised.
                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.FINISHUPLOAD:
                                    {
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_UPLOAD_TASK_UNINITUPLOADER, m_nTaskIndex);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        ++m_nTaskIndex;
                    }
                }

                // Re-reads the list after this pass's commands, so m_dTaskList holds the updated
                // states.
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOAD_TASK_LIST, ref m_dTaskList);
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.RELEASE_UPLOAD_TASK_LIST, ref m_dTaskList);
            }
        }

        /// <summary>
        /// Rewrites the persisted upload queue. The database table is cleared and every task that
        /// is neither ignored nor REMOVE is added back, so the database mirrors only pending work.
        /// The shared lock keeps a scheduling pass from changing states midway through the save.
        /// </summary>
        private void SaveUploadTaskList()
        {
            lock (m_lockUploadList)
            {
                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_CLEAR_UPLOAD_TASK_LIST, null);
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOAD_TASK_LIST, ref m_dTaskList);
                foreach (MgrControllayer.SharedSDKParam.UploadFileInfo item in (System.Collections.IEnumerable)m_dTaskList)
                {
                    if (item.Ingore || item.FileState == MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.REMOVE)
                    {
                        continue;
                    }
                    // Web, state and error code are stored as ints for every task; the
                    // platform-specific fields are filled below.
                    DorteRo.Database.UploadTask task = new DorteRo.Database.UploadTask() { UploadWeb = (int)item.Web, FileState = (int)item.FileState, ErrorCode = (int)item.ErrorCode };
                    switch (item.Web)
                    {
                        case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                            task.FileName = item.FacebookFileInfo.FileName;
                            task.Title = item.FacebookFileInfo.Title;
                            task.Description = item.FacebookFileInfo.Description;
                            // Privacy is stored as its position in this fixed list, for example
                            // "ALL_FRIENDS" becomes 1. A value not in the list becomes -1, and the
                            // match is case-sensitive.
                            task.Privacy = Array.IndexOf(new string[] { "EVERYONE", "ALL_FRIENDS", "FRIENDS_OF_FRIENDS", "CUSTOM", "SELF" }, item.FacebookFileInfo.Privacy);
                            task.ShareType = (int)item.FacebookFileInfo.SharedType;
                            break;
                        case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                            task.FileName = item.YoutubeFileInfo.FileName;
                            task.Title = item.YoutubeFileInfo.Title;
                            task.Description = item.YoutubeFileInfo.Description;
                            task.Tags = item.YoutubeFileInfo.Tags;
                            // A null or non-numeric CategoryId makes TryParse leave nCategory at
                            // 0, which is then saved.
                            int.TryParse(item.YoutubeFileInfo.CategoryId, out int nCategory);
                            task.Category = nCategory;
                            // Same index encoding: "unlisted" 0, "private" 1, "public" 2, and
                            // anything else -1.
                            task.Privacy = Array.IndexOf(new string[] { "unlisted", "private", "public" }, item.YoutubeFileInfo.Privacy);
                            break;
                        // Twitter entries also keep the file path and store the message as the
                        // description. Any other web value is saved with only the common fields.
                        case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                            task.FileName = item.TwitterFileInfo.FileName;
                            task.FilePath = item.TwitterFileInfo.FilePath;
                            task.Description = item.TwitterFileInfo.Message;
                            break;
                    }
                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_ADD_UPLOAD_TASK, task);
                }
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.RELEASE_UPLOAD_TASK_LIST, ref m_dTaskList);
            }
        }

        /// <summary>
        /// Stores the inverse of _bOk as the matching platform's auth-error flag on the upload view
        /// model; platforms not listed are ignored.
        /// </summary>
        void UpdateAuthStatus(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB _platform, bool _bOk)
        {
            switch (_platform)
            {
                case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                    m_vmFileUploadManagment.FacebookAuthError = !_bOk;
                    break;
                case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                    m_vmFileUploadManagment.TwitterAuthError = !_bOk;
                    break;
                case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                    m_vmFileUploadManagment.YoutubeAuthError = !_bOk;
                    break;
            }
        }
    }
}
