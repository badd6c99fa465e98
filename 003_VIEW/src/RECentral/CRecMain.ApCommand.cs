/*
 * Runs one application command per call, chosen by switching on an AP_CMD value. Each case reads
 * objParam as the type that command expects and then drives the device manager, the control-layer
 * singleton, view models or modal dialogs. Several cases call SetApCommand again through Singleton
 * to reuse other cases. For example, the highlight and flashback cases build a LIVE_EDIT_PARAM and
 * hand it to LIVEEDIT_EXPORTING, and START_RECORD and BACK_TIME finish by calling
 * EVR_WINDOW_OPERATION. The export range list on vmLiveEditExportProgressBar is shared state:
 * LIVEEDIT_EXPORT_FILE appends to it, LIVEEDIT_EXPORTING reads it, and START_LIVE_EDITING clears
 * it.
 */
using System;
using System.Linq;
using Controllayer;
using MgrControllayer;
using System.Windows;

using System.Windows.Threading;



using System.Windows.Controls;

using InfoTracker;


using VIEW.PAGE;
using System.Threading;
using VIEWMODELS.VIEWMODEL;
using System.ComponentModel;

using VIEW.WINDOW;
using RECentral.REGISTRY;
using System.Windows.Media.Imaging;

using System.Windows.Resources;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;


using System.Collections.Generic;
using System.Windows.Media.Animation;


using System.Security;
using RECentral.WebSocketManager;

namespace RECentral
{
    internal sealed partial class CRecMain
    {
        /// <summary>
        /// Returns bRet, which starts false and is set only by some cases. Many cases ignore the
        /// result of the calls they make, so false does not always mean the work failed. objParam
        /// is unboxed with direct casts in most cases, so callers must pass exactly the type a case
        /// casts to. For the value-type casts, null or a different boxed type throws instead of
        /// being ignored.
        /// </summary>
        public bool SetApCommand(AP_CMD eCmd, object objParam = null, params object[] args)
        {
            CAVerDebug.Log("+ SetCommand {0}", eCmd);
            // Default result for cases that never assign bRet, including the whole group of no-op
            // commands at the end of the switch.
            bool bRet = false;
            switch (eCmd)
            {
                case AP_CMD.INSTANT_HIGH_LIGHT_RECORD:
                    {
                        // Uses the last non-null mark on the live-editing slider as the highlight
                        // point. If there are no marks, or all of them are null, nothing is
                        // exported.
                        var iSliederValue = vmLiveEditing.Marks.LastOrDefault(x => x != null);
                        if (iSliederValue != null)
                        {
                            // Start and end are both the mark's own time, so the single export
                            // range has zero length. For example, a mark at 95 s gives the pair
                            // (95 s, 95 s).
                            TimeSpan tsStartTime = TimeSpan.FromMilliseconds(iSliederValue.Time.TotalMilliseconds);
                            TimeSpan tsEndTime = TimeSpan.FromMilliseconds(iSliederValue.Time.TotalMilliseconds);

                            KeyValuePair<TimeSpan, TimeSpan> keypair = new KeyValuePair<TimeSpan, TimeSpan>(tsStartTime, tsEndTime);

                            LIVE_EDIT_PARAM param = new LIVE_EDIT_PARAM();
                            // The LIVEEDIT_EXPORTING case casts this mode value to
                            // LIVE_EDDITING_COMMAND to choose its branch. Changing the number
                            // changes which branch runs.
                            param.nCommandMode = 2;
                            // Times travel as TimeSpan ticks, which are 100 ns units, so 95 s
                            // becomes 950,000,000.
                            param.lStartTime = tsStartTime.Ticks;
                            param.lStopTime = tsEndTime.Ticks;
                            param.listExport = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TimeSpan, TimeSpan>>() { keypair };
                            // The main window's Win32 handle is passed as the export's callback
                            // window. The main window must already exist when this runs, because
                            // WindowInteropHelper reports a zero handle for a window that has not
                            // been created.
                            var interop = new WindowInteropHelper(Application.Current.MainWindow);
                            param.pCallBackWnd = interop.Handle;

                            // Goes through Singleton instead of calling this directly, so the
                            // export runs through the LIVEEDIT_EXPORTING case of the same method.
                            Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING, param);
                        }
                    }
                    break;
                case AP_CMD.REPLAYREC_FLASHBACK:
                    {
                        // Default look-back length in seconds. It stays 30 when objParam is null
                        // or is not a boxed int.
                        int nInstantHighLightTime = 30;
                        if (objParam != null)
                        {
                            if (objParam is int)
                            {
                                try
                                {
                                    nInstantHighLightTime = (int)objParam;
                                }
                                catch
                                {
                                }
                            }
                        }

                        // Two extra seconds are added to the requested length, so the default 30
                        // becomes 32 and a caller's 60 becomes 62.
                        nInstantHighLightTime = nInstantHighLightTime + 2;
                        // Same last-mark lookup as the highlight case; with no usable mark the
                        // flashback does nothing.
                        var iSliederValue = vmLiveEditing.Marks.LastOrDefault(x => x != null);
                        if (iSliederValue != null)
                        {
                            TimeSpan tsStartTime = TimeSpan.Zero;
                            TimeSpan tsEndTime = TimeSpan.Zero;
                            // The clip always ends at the last mark's time.
                            tsEndTime = TimeSpan.FromMilliseconds(iSliederValue.Time.TotalMilliseconds);

                            // The clip starts the look-back length before the mark only when the
                            // mark is later than that length. Otherwise the start stays at zero.
                            // For example, a mark at 100 s with 32 s of look-back gives 68 s to
                            // 100 s, and a mark at 20 s gives 0 s to 20 s.
                            if (tsEndTime.TotalSeconds > nInstantHighLightTime)
                            {
                                TimeSpan tsTemp = new TimeSpan(0, 0, nInstantHighLightTime);
                                tsStartTime = tsEndTime.Subtract(tsTemp);
                            }

                            KeyValuePair<TimeSpan, TimeSpan> keypair = new KeyValuePair<TimeSpan, TimeSpan>(tsStartTime, tsEndTime);

                            LIVE_EDIT_PARAM param = new LIVE_EDIT_PARAM();
                            // A different mode value from the highlight case, so
                            // LIVEEDIT_EXPORTING may route this request differently.
                            param.nCommandMode = 1;
                            param.lStartTime = tsStartTime.Ticks;
                            param.lStopTime = tsEndTime.Ticks;
                            param.listExport = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TimeSpan, TimeSpan>>() { keypair };
                            var interop = new WindowInteropHelper(Application.Current.MainWindow);
                            param.pCallBackWnd = interop.Handle;

                            // Hands the built range to the shared export path; no progress bar or
                            // timer is started for this request here.
                            Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING, param);
                        }

                    }
                    break;

                case AP_CMD.BROACAST_UI_MODE_CHANGED:
                    if (objParam != null)
                    {
                        // objParam must hold a UI_MODE value. The top-layer view model is updated
                        // before the event goes out, so listeners that read vmTopLayer already see
                        // the new mode.
                        UI_MODE eMode = (UI_MODE)objParam;
                        GetViewModelManager().vmTopLayer.eUiMode = eMode;

                        // Passes the same mode to the AP event manager as UI_MODE_CHANGED, so
                        // other parts of the application are told as well.
                        Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.UI_MODE_CHANGED, eMode);
                    }

                    break;

                case AP_CMD.START_PREVIEW:
                    {
                        // Clears the slow-disk warning flag before the graph switches, so a
                        // warning left from an earlier recording does not stay on the capture
                        // page.
                        Singleton.vmCapturePage.IsDiskSlowWarning = false;
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_PREVIEW);
                    }
                    break;

                case AP_CMD.START_STREAM_PREVIEW:
                    {
                        Singleton.vmCapturePage.IsDiskSlowWarning = false;
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_STREAMPREVIEW);
                    }
                    break;

                case AP_CMD.START_STREAM:
                    {
                        Singleton.vmCapturePage.IsDiskSlowWarning = false;
                        // This is the only start action whose SetMainGraphAction result becomes
                        // the return value.
                        bRet = DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_STREAM);
                        // The Ga4Controller's device state is set to STREAMING whether or not the
                        // graph action returned true.
                        CControllayer.Singleton.Ga4Controller.eDeviceState = DeviceState.STREAMING;
                    }
                    break;

                case AP_CMD.START_RECORD:
                    {
                        CAVerDebug.Log("START_RECORD +");
                        // The action depends on the main device's current state, so the same
                        // command starts or stops recording, and it works in both normal and
                        // timeshift modes.
                        DeviceState dvState = DeviceManager.GetMainDeviceState();
                        // When already recording, the command acts as a stop: it clears the disk
                        // warning and returns the graph to preview.
                        if (DeviceState.RECORDING == dvState)
                        {
                            Singleton.vmCapturePage.IsDiskSlowWarning = false;
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_PREVIEW);
                        }
                        else if (DeviceState.PREVIEW == dvState || DeviceState.NOSIGNAL == dvState)
                        {
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_RECORD);
                            // Records RECORDING on the Ga4Controller, just as START_STREAM records
                            // STREAMING, without checking the graph action's result.
                            CControllayer.Singleton.Ga4Controller.eDeviceState = DeviceState.RECORDING;
                        }
                        else if (DeviceState.TIMESHIFT_PREVIEW == dvState || DeviceState.TIMESHIFT_NOSIGNAL == dvState)
                        {
                            // In timeshift preview, the recording starts at the slider's current
                            // position. The buffer length stored on the device info is the
                            // remaining span to the end of the slider. For example, a duration of
                            // 10 min with the position at 7 min stores 3 min.
                            vmTimeshiftSliderBarViewModel.RecordStartTime = vmTimeshiftSliderBarViewModel.CurrentTimePosition;
                            DeviceInfoViewModel infoModel = DeviceManager.GetCurDevInfoViewModel();
                            // RecordStartTime was set on the line above, so casting it from its
                            // nullable form to TimeSpan does not fail here.
                            infoModel.tsTimeShiftBuffer = vmTimeshiftSliderBarViewModel.Duration.Subtract((TimeSpan)vmTimeshiftSliderBarViewModel.RecordStartTime);

                            Singleton.SetApCommand(AP_CMD.LOCK_REC_BTN, true);

                            var interop = new WindowInteropHelper(Application.Current.MainWindow);
                            // The timeshift record is the only record action in this case that
                            // also gets the main window handle.
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_TIMESHIFTRECORD, interop.Handle);
                        }
                        else if (DeviceState.TIMESHIFTING == dvState)
                        {
                            // From TIMESHIFTING, the command resets RecordStartTime to null, which
                            // undoes the start mark set in the timeshift-preview branch. It then
                            // switches the graph back to START_TIMESHIFT.
                            vmTimeshiftSliderBarViewModel.RecordStartTime = null;
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_TIMESHIFT);

                        }
                        else
                        {
                            // Any other device state leaves the switch here. The EVR window call
                            // and the closing log are skipped, and false is returned.
                            break;
                        }

                        // Runs after each handled state change, so the video windows are refreshed
                        // through the EVR_WINDOW_OPERATION case with OP_ALL.
                        Singleton.SetApCommand(AP_CMD.EVR_WINDOW_OPERATION, EVR_WINDOW_OPERATION.OP_ALL);
                        CAVerDebug.Log("START_RECORD -");
                    }
                    break;
                case AP_CMD.START_SNAPSHOT:
                    {
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_SNAPSHOT);
                        // Besides taking the snapshot on the graph, a Snapshot command with no
                        // payload is sent through the websocket manager.
                        WebSocketManager.CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.Snapshot, null);
                    }
                    break;
                case AP_CMD.START_TIMESHIFT:
                    {
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_TIMESHIFT);
                    }
                    break;

                case AP_CMD.FULL_SCREEN_MODE:
                    // Full screen is reached by firing a UI-mode-changed event with transitions
                    // turned off; this case does not change the window state directly.
                    Singleton.MgrAPEvent.FireUiModeChangedEvent
                    (
                        this,
                        new UiModeChangedEventArgs()
                        {
                            Mode = UI_MODE.FULLSCREEN,
                            bUseTransitions = false
                        }
                    );
                    break;

                case AP_CMD.STANDARD_MODE:
                    // Standard mode goes back to whatever mode the event manager stored as
                    // PreviousUiMode, not to a fixed mode. The result therefore depends on which
                    // mode was active before full screen.
                    Singleton.MgrAPEvent.FireUiModeChangedEvent
                    (
                        this,
                        new UiModeChangedEventArgs()
                        {
                            Mode = Singleton.MgrAPEvent.PreviousUiMode,
                            bUseTransitions = false
                        }
                    );
                    break;

                case AP_CMD.VOLUME_MUTE:
                    {
                        // objParam is required even though both values mute the device; it only
                        // decides whether the mute is also stored. With null, nothing changes and
                        // false is returned.
                        if (objParam == null)
                            return bRet;

                        // Both the capture page and the top-layer view model get the same flag, so
                        // the two mute controls stay in step.
                        vmCapturePage.bIsUnMute = false;
                        GetViewModelManager().vmTopLayer.bIsUnMute = false;

                        // The actual device mute goes through the DEVICE_MUTE case, which sends
                        // the control-layer mute command for the current device.
                        Singleton.SetApCommand(AP_CMD.DEVICE_MUTE, true);
                        bool bMute = (bool)objParam;
                        // Only a true objParam stores MUTE=true in the individual registry
                        // location. With false, the device is muted but the stored value is left
                        // as it was.
                        if (bMute)
                        {
                            CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, true, RegLocation.INDIVIDUAL);
                        }
                        // Returns true even when the device mute call failed, because that nested
                        // result is not checked.
                        bRet = true;
                    }
                    break;

                case AP_CMD.VOLUME_UNMUTE:
                    {
                        // Mirror of VOLUME_MUTE: the flags are set to unmuted, the device is
                        // unmuted, and MUTE=false is stored only when objParam is true.
                        if (objParam == null)
                            return bRet;

                        vmCapturePage.bIsUnMute = true;
                        GetViewModelManager().vmTopLayer.bIsUnMute = true;

                        Singleton.SetApCommand(AP_CMD.DEVICE_MUTE, false);
                        bool bUnMute = (bool)objParam;
                        if (bUnMute)
                        {
                            CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, false, RegLocation.INDIVIDUAL);
                        }
                        bRet = true;
                    }
                    break;
                case AP_CMD.EVR_WINDOW_OPERATION:
                    CAVerDebug.Log("EVR_WINDOW_OPERATION +");

                    EVR_WINDOW_OPERATION eWndAction = EVR_WINDOW_OPERATION.OP_UNKNOW;

                    // objParam must be a boxed EVR_WINDOW_OPERATION; START_RECORD and BACK_TIME
                    // pass OP_ALL.
                    eWndAction |= (EVR_WINDOW_OPERATION)objParam;
                    Singleton.InvokeIfNecessary(false, delegate { });

                    CAVerDebug.Log("EVR_WINDOW_OPERATION -");
                    break;

                case AP_CMD.SET_HIDEFUNCTIONALMESSAGE:
                    Singleton.InvokeIfNecessary(true, delegate
                    {
                        Window window = Application.Current.MainWindow;
                    });
                    break;

                case AP_CMD.START_LIVE_EDITING:
                    {
                        // Convert.ToInt32 turns a null objParam into 0 and also accepts other
                        // convertible values, such as a numeric string.
                        bRet = DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_LIVEEDITING, Convert.ToInt32(objParam));
                        int nExportCount = vmLiveEditExportProgressBar.listExportProfile.Count;
                        // A successful start drops any pending export ranges. A failed start keeps
                        // them, so the dialog check below can still see a non-empty list.
                        if (bRet && nExportCount > 0)
                        {
                            vmLiveEditExportProgressBar.listExportProfile.Clear();
                        }

                        // Runs whether or not the start succeeded. The bar is hidden, and the
                        // completion dialog may be offered, only when the list is empty and the
                        // progress bar is still showing.
                        if (vmLiveEditExportProgressBar.listExportProfile.Count == 0 && vmLiveEditExportProgressBar.bIsShowExportProgressBar == true)
                        {
                            vmLiveEditExportProgressBar.bIsShowExportProgressBar = false;
                            // bNeesShowMessageBox gates the dialog. When it is false, the dialog
                            // is skipped this time and the flag is set, so the next call that
                            // reaches this point shows it.
                            if (vmLiveEditExportProgressBar.bNeesShowMessageBox)
                            {
                                var message = new MessageWindow(MessageWindow.MessageType.WARNING);
                                message.SetTitle(Application.Current.FindResource("LAB_EXPORT_COMPLETE").ToString());
                                message.SetMessageContent(Application.Current.FindResource("LAB_CLEAR_TAG_TWO").ToString(), "");
                                // The button texts are passed in the order keep, clear-all,
                                // clear-tag. The switch below acts only on LEFT and CENTER; any
                                // other result leaves the marks and the live-edit session
                                // unchanged.
                                message.SetBtn(MessageWindow.ButtonNum.THREE
                                                , Application.Current.FindResource("LAB_KEEP").ToString()
                                                , Application.Current.FindResource("LAB_CLEAR_ALL").ToString()
                                                , Application.Current.FindResource("LAB_CLEAR_TAG").ToString());
                                message.Owner = Application.Current.MainWindow;
                                message.Topmost = true;
                                message.Focus();
                                // The dialog is modal, so this command blocks its caller until a
                                // button is chosen.
                                MessageWindow.Button btn = message.ShowDialogEx();

                                switch (btn)
                                {
                                    // LEFT only removes the slider marks; live editing keeps
                                    // running.
                                    case MessageWindow.Button.LEFT:
                                        Singleton.SetApCommand(AP_CMD.LIVE_EDIT_CLEAR_MARKS);
                                        break;
                                    case MessageWindow.Button.CENTER:
                                        // CENTER fully resets live editing. It stops ring
                                        // buffering and the thumbnail thread, clears the marks,
                                        // forces a rebuild, restarts live editing and zeroes the
                                        // export totals.
                                        LiveEditIsRingBuffer = false;
                                        StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;
                                        Singleton.SetApCommand(AP_CMD.LIVE_EDIT_CLEAR_MARKS);
                                        CControllayer.Singleton.bForceLiveEditRebuild = true;
                                        // The nested START_LIVE_EDITING call runs this case again.
                                        // bIsShowExportProgressBar was set false above, so the
                                        // nested call cannot reach the dialog a second time.
                                        Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 0);
                                        vmLiveEditExportProgressBar.nLiveEditProfileTotal = 0;
                                        vmLiveEditExportProgressBar.listExportProfile.Clear();
                                        break;
                                }
                            }
                            else
                            {
                                vmLiveEditExportProgressBar.bNeesShowMessageBox = true;
                            }
                        }
                    }
                    break;

                case AP_CMD.LIVEEDIT_EXPORTING:
                    {
                        // objParam must be a LIVE_EDIT_PARAM. Its nCommandMode picks the branch,
                        // and a mode that matches none of the listed cases does nothing and
                        // returns false.
                        LIVE_EDIT_PARAM param = (LIVE_EDIT_PARAM)objParam;
                        switch ((LIVE_EDDITING_COMMAND)param.nCommandMode)
                        {
                            // Flashback and instant-highlight requests are forwarded unchanged,
                            // using the time range and callback handle their callers put in param.
                            case LIVE_EDDITING_COMMAND.FLASH_BACK_EXPORT:
                            case LIVE_EDDITING_COMMAND.START_INSTANT_HIGH_LIGHT_RECORD:
                                DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_LIVEEDITINGEXPORT, param);
                                break;


                            case LIVE_EDDITING_COMMAND.NORMAL_EXPORT:
                                {
                                    // A normal export ignores the caller's times and resets the
                                    // progress value to zero. It then takes its range from the
                                    // shared export list.
                                    vmLiveEditExportProgressBar.nExportValue = 0;

                                    int nTotalExportCount = vmLiveEditExportProgressBar.nLiveEditProfileTotal;
                                    // Gives up and returns false only when both the stored total
                                    // and the export list are empty.
                                    if (nTotalExportCount <= 0 && vmLiveEditExportProgressBar.listExportProfile.Count <= 0)
                                    {
                                        CAVerDebug.Log("LIVEEDIT_EXPORTING is Fail. nTotalExportCount = {0}", nTotalExportCount);
                                        return bRet;
                                    }

                                    // The first range supplies the start and stop times, and the
                                    // whole list is attached as listExport.
                                    param.lStartTime = vmLiveEditExportProgressBar.listExportProfile[0].Key.Ticks;
                                    param.lStopTime = vmLiveEditExportProgressBar.listExportProfile[0].Value.Ticks;
                                    // param holds a reference to the view model's own list, so a
                                    // later Clear on vmLiveEditExportProgressBar.listExportProfile
                                    // acts on the same list object.
                                    param.listExport = vmLiveEditExportProgressBar.listExportProfile;
                                    var interop = new WindowInteropHelper(Application.Current.MainWindow);
                                    param.pCallBackWnd = interop.Handle;
                                    DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_LIVEEDITINGEXPORT, param);

                                    // The progress bar is shown and its timer started only after
                                    // the export action has been issued.
                                    vmLiveEditExportProgressBar.bIsShowExportProgressBar = true;
                                    vmLiveEditExportProgressBar.StartLiveEditExportTimer();
                                }
                                break;
                        }
                    }
                    break;

                case AP_CMD.GO_LIVE:
                    {
                        // GO_LIVE needs the main device's display name. A null or empty name
                        // returns false before anything changes.
                        string strDispalyName = DeviceManager.GetMainDeviceDisplayName();
                        if (string.IsNullOrEmpty(strDispalyName))
                        {
                            CAVerDebug.Log("DisplayName is NULL.");
                            return bRet;
                        }
                        // This result is overwritten by the position call below, so only the seek
                        // result is returned.
                        bRet = SwitchEVRWindow(strDispalyName, EVR_SWITCH_MODE.EVR_MODE_RUN);

                        // The live position is one second before the end of the live-edit
                        // duration. For example, a 600 s duration seeks to 599 s, which is
                        // 5,990,000,000 ticks.
                        Int64 lCurrentPos = vmLiveEditing.Duration.Ticks - TimeSpan.FromSeconds(1.0).Ticks;

                        CAVerDebug.Log("GO_LIVE: Duration = {0}", lCurrentPos.ToString());

                        // The control layer takes a map from display name to position in ticks.
                        var param = new Dictionary<string, Int64>() { { strDispalyName, lCurrentPos } };

                        bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_SET_CURPOS, param);
                        if (!bRet)
                        {
                            CAVerDebug.Log("Set CurrentPos is Fail.");
                            return bRet;
                        }
                    }
                    break;

                case AP_CMD.BACK_TIME:
                    {
                        string strDispalyName = DeviceManager.GetMainDeviceDisplayName();
                        if (string.IsNullOrEmpty(strDispalyName))
                        {
                            CAVerDebug.Log("DisplayName is NULL.");
                            return bRet;
                        }

                        // The EVR window is switched to run and then to stop. Both results are
                        // overwritten by the state query that follows.
                        bRet = SwitchEVRWindow(strDispalyName, EVR_SWITCH_MODE.EVR_MODE_RUN);
                        bRet = SwitchEVRWindow(strDispalyName, EVR_SWITCH_MODE.EVR_MODE_STOP);

                        // The dictionary is passed by ref with a placeholder 0. After GetCommand
                        // returns, the entry for this display name is read back and cast to
                        // DeviceState.
                        object infoObj = new Dictionary<string, int>() { { strDispalyName, 0 } };
                        bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.COMMAND_GET_DEVICE_STATE, ref infoObj);
                        if (!bRet)
                        {
                            CAVerDebug.Log("Get DeviceState is Fail.");
                            return bRet;
                        }
                        DeviceState ds = (DeviceState)((Dictionary<string, int>)infoObj)[strDispalyName];

                        // Each call steps back 30 seconds, clamped so the position never goes
                        // below zero.
                        TimeSpan tsStep = new TimeSpan(0, 0, 30);
                        TimeSpan tsFirstTs = new TimeSpan(0, 0, 0);
                        TimeSpan tsCurrPos = TimeSpan.Zero;
                        if (DeviceState.TIMESHIFT_PREVIEW == ds || DeviceState.TIMESHIFT_NOSIGNAL == ds
                            || DeviceState.TIMESHIFTING == ds)
                        {
                            // In timeshift states, the step is clamped to the timeshift slider's
                            // position. At 50 s the slider moves to 20 s; at 12 s it moves to 0 s.
                            // At 0 s or less, the command returns false and nothing is changed.
                            if (vmTimeshiftSliderBarViewModel.CurrentTimePosition <= tsStep)
                            {
                                if (vmTimeshiftSliderBarViewModel.CurrentTimePosition <= tsFirstTs)
                                {
                                    return false;
                                }
                                tsStep = vmTimeshiftSliderBarViewModel.CurrentTimePosition;
                            }
                            vmTimeshiftSliderBarViewModel.CurrentTimePosition -= tsStep;
                            tsCurrPos = vmTimeshiftSliderBarViewModel.CurrentTimePosition;
                        }
                        else
                        {
                            // In other states, the live-edit slider is used with the same clamp
                            // but without the early return. At 0 s it steps by zero and still
                            // re-seeks and refreshes.
                            if (vmLiveEditing.CurrentTimePosition <= tsStep)
                            {
                                tsStep = vmLiveEditing.CurrentTimePosition;
                            }
                            vmLiveEditing.CurrentTimePosition -= tsStep;
                            tsCurrPos = vmLiveEditing.CurrentTimePosition;
                        }

                        // The new position is sent in ticks. If the seek fails, false is returned
                        // before any mode command or window refresh.
                        Int64 period = tsCurrPos.Ticks;
                        var param = new Dictionary<string, Int64>() { { strDispalyName, period } };

                        bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_SET_CURPOS, param);
                        if (!bRet)
                        {
                            return bRet;
                        }

                        // In these states the command ends after the seek and returns false,
                        // skipping the mode command and the window and dashboard refresh below.
                        if (DeviceState.TIMESHIFT_PREVIEW == ds || DeviceState.TIMESHIFTING == ds
                            || DeviceState.TIMESHIFT_EXPORTING == ds || DeviceState.LIVEEDIT_EXPORTING == ds)
                        {
                            return false;
                        }

                        // Reached from TIMESHIFT_NOSIGNAL, this sends the timeshift command; any
                        // other state reaching this point sends the live-edit command. A failure
                        // is only logged, and the refresh below still runs.
                        if (DeviceState.TIMESHIFT_PREVIEW == ds || DeviceState.TIMESHIFT_NOSIGNAL == ds)
                        {
                            bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_TIMESHIFT, strDispalyName);
                            if (!bRet)
                            {
                                CAVerDebug.Log("[Set - CTRL_CMD.COMMAND_TIMESHIFT]is Fail.");
                            }
                        }
                        else
                        {
                            bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_LIVEEDIT, strDispalyName);
                            if (!bRet)
                            {
                                CAVerDebug.Log("[Set - CTRL_CMD.COMMAND_LIVEEDITs]is Fail.");
                            }
                        }

                        // The video windows are refreshed through the EVR_WINDOW_OPERATION case,
                        // and then the dashboard window is refreshed with false.
                        Singleton.SetApCommand(AP_CMD.EVR_WINDOW_OPERATION, EVR_WINDOW_OPERATION.OP_ALL);
                        Singleton.RefreshDashBoardWindow(false);
                    }
                    break;

                case AP_CMD.EXPORT_MP4_COMPLETE:
                    {
                        string strDispalyName = DeviceManager.GetMainDeviceDisplayName();
                        if (string.IsNullOrEmpty(strDispalyName))
                            return bRet;

                        // Completion events are first cancelled in the control layer. If that
                        // fails, false is returned and the queue is not drained.
                        bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_SET_CANCEL_COMPLETE, strDispalyName);
                        if (!bRet)
                        {
                            CAVerDebug.Log("CancelCompleteEvent is Fail.");
                            return bRet;
                        }

                        // The same param object is passed by ref on every loop call to receive
                        // each queued event for this display name.
                        object param = new SBE_NOTIFY_EVENT_INFO() { strDisplayName = strDispalyName };
                        // Reads queued events until GetCommand fails or reports event code zero.
                        while (CControllayer.Singleton.GetCommand(CTRL_CMD.COMMAND_GET_EXPORT_COMPLETE, ref param) && ((SBE_NOTIFY_EVENT_INFO)param).nEvent != 0x00000000)
                        {
                            switch (((SBE_NOTIFY_EVENT_INFO)param).nEvent)
                            {
                                // For this one event code, the calling thread sleeps 500 ms before
                                // LIVEEDIT_EXPORT_FINISH is posted. Other codes are read and
                                // dropped.
                                case 0x00008101:
                                    CAVerDebug.Log("SBE_NOTIFY_EVENT is Callback.");
                                    Thread.Sleep(500);
                                    Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH);
                                    break;
                            }
                        }
                    }
                    break;

                case AP_CMD.REFLESH_THUMBNAIL_WINDOW:
                    {
                        var CrtThumDone = DateTime.Now;
                        // Stamps this request's time into LELastImgGettingTime. The search loop
                        // compares the field with its own copy and stops once a newer request has
                        // overwritten it.
                        LELastImgGettingTime = CrtThumDone;
                        LiveEditingThumbnailWindow unitWindow = null;
                        // objParam must be a LiveEditingThumbnailWindow or null. With null, the
                        // only effect is the time stamp above.
                        if (objParam != null)
                        {
                            unitWindow = (LiveEditingThumbnailWindow)objParam;
                        }
                        if (unitWindow != null)
                        {
                            DorteRo.ThumbnailPositionChangedEvent thumbnailCallbackROIvalue = unitWindow.CurThumbnailPositionChangedEvent;
                            // Ticks divided by 10^7 gives seconds as a double; for example,
                            // 125,000,000 ticks is 12.5 s.
                            double currTime = thumbnailCallbackROIvalue.sliderValue.Time.Ticks / Math.Pow(10, 7);

                            // Comparison is in whole seconds because the cast truncates 12.5 to
                            // 12. Moving within the same second does not fetch a new thumbnail.
                            if (LELastImgTime != (long)currTime)
                            {
                                LELastImgTime = (long)currTime;
                                if (!unitWindow.Visibility.Equals(Visibility.Visible))
                                    unitWindow.Visibility = Visibility.Visible;

                                // The search starts one second past currTime, and each attempt
                                // adds another second before fetching, so the three tries land at
                                // currTime plus 2, 3 and 4 s after LEStartTime. For example, 12.5
                                // s tries 14.5, 15.5 and 16.5 s.
                                DateTime Targettime = LEStartTime.AddSeconds(currTime + 1);
                                int maxSearchCount = 3;
                                for (int i = 0; i < maxSearchCount; i++)
                                {
                                    Targettime = Targettime.AddSeconds(1);
                                    // Ends the search early when a newer thumbnail request has
                                    // replaced the stamp.
                                    if (!LELastImgGettingTime.Equals(CrtThumDone))
                                        break;
                                    // The first non-null thumbnail found is shown, and the search
                                    // stops. If all three tries return null, the window keeps its
                                    // previous image.
                                    BitmapImage bImage = vmManagementPage.GetLiveEditingThumbnail(Targettime);
                                    if (bImage != null)
                                    {
                                        unitWindow.SetThumbnail(bImage);
                                        // The general short TimeSpan format gives text such as
                                        // 0:01:05.5 for 65.5 s.
                                        string ctrdtime = string.Format("{0:g}", thumbnailCallbackROIvalue.sliderValue.Time);
                                        unitWindow.SetCurrentPosition(ctrdtime);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case AP_CMD.LIVE_EDIT_THUMB_CUT:
                    {
                        DorteRo.SliderValue sliderValue = new DorteRo.SliderValue();
                        sliderValue.sliderViewModel = vmLiveEditing;
                        // Convert.ToInt32 rounds dValue to the nearest integer with ties to even,
                        // so 2.5 becomes 2 and 3.5 becomes 4.
                        sliderValue.nValue = Convert.ToInt32(vmLiveEditing.dValue);
                        // The mark is placed at the live-edit slider's current value, not at a
                        // thumbnail position.
                        vmLiveEditing.AddOrRemoveMark(sliderValue);
                    }
                    break;
                case AP_CMD.LIVE_EDIT_CURRENT_CUT:
                    {
                        LiveEditingThumbnailWindow unitWindow = null;
                        // A null objParam passes the cast, and the case then does nothing.
                        unitWindow = (LiveEditingThumbnailWindow)objParam;
                        if (unitWindow != null)
                        {
                            DorteRo.ThumbnailPositionChangedEvent thumbnailCallbackROIvalue = unitWindow.CurThumbnailPositionChangedEvent;
                            // Uses the slider value captured in the thumbnail window's current
                            // position event, so the mark goes where the thumbnail points rather
                            // than at the slider's current value.
                            if (thumbnailCallbackROIvalue != null)
                                vmLiveEditing.AddOrRemoveMark(thumbnailCallbackROIvalue.sliderValue);
                        }
                    }
                    break;
                case AP_CMD.LIVE_EDIT_CLEAR_MARKS:
                    {
                        vmLiveEditing.RemoveAllMarks();
                    }
                    break;

                case AP_CMD.CLOSE_AP:
                    {
                        // Starts with no dialog. The checks below either append a reminder line to
                        // the quit message or choose a live-edit exit window.
                        bool bShowDialogPopupMessage = false;
                        MessageWindow msgWindow = null;
                        LiveEditingMessageWindow liveMsgWindow = null;

                        // TryFindResource with as string yields null for a missing resource
                        // instead of throwing as FindResource does.
                        string strTitle = Application.Current.TryFindResource("LAB_MESSAGE_TIMESHIFTING_STOP_TITLE") as string;

						//Application exit
						string strMessage = Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_MSG") as string;

                        object objData = 0;
                        // The pending upload count comes back in objData and is compared through
                        // dynamic, so any numeric type returned works. Pending uploads add a
                        // reminder line.
                        MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOAD_TASKS_NUM, ref objData);

                        if ((dynamic)objData > 0)
                        {
                            strMessage += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_UPLOAD");
                            bShowDialogPopupMessage = true;
                        }
                        DeviceInfoViewModel infoModel = DeviceManager.GetMainDevInfoViewModel();
                        // Device-state checks are skipped while going to hibernate, or when there
                        // is no main device info.
                        if (Singleton.bGoToHibernate == false &&  infoModel != null)
                        {
                            // Recording and streaming add a reminder line. The timeshift,
                            // live-edit and export states instead create a live-edit exit window,
                            // choosing the instant-highlight or live-editing message by
                            // EnableInstantHightlight; both groups build the same window.
                            switch (infoModel.DeviceState)
                            {
                                case DeviceState.RECORDING:
                                    strMessage += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_RECORD");
                                    bShowDialogPopupMessage = true;
                                    break;
                                case DeviceState.TIMESHIFT_PREVIEW:
                                case DeviceState.TIMESHIFT_NOSIGNAL:
                                case DeviceState.TIMESHIFTING:
                                case DeviceState.LIVE_EDITING:
                                    if (infoModel.EnableInstantHightlight)
                                    {
                                        liveMsgWindow = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.EXIT_INSTANT_HIGH_LIGHT, 3600);
                                        liveMsgWindow.Owner = Application.Current.MainWindow;
                                    }
                                    else
                                    {
                                        liveMsgWindow = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.EXIT_LIVE_EDITING, 3600);
                                        liveMsgWindow.Owner = Application.Current.MainWindow;
                                    }
                                    bShowDialogPopupMessage = true;
                                    break;
                                case DeviceState.TIMESHIFT_EXPORTING:
                                case DeviceState.WAIT_LIVEEDIT_EXPORTING:
                                case DeviceState.LIVEEDIT_EXPORTING:
                                    if (infoModel.EnableInstantHightlight)
                                    {
                                        liveMsgWindow = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.EXIT_INSTANT_HIGH_LIGHT, 3600);
                                        liveMsgWindow.Owner = Application.Current.MainWindow;
                                    }
                                    else
                                    {
                                        liveMsgWindow = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.EXIT_LIVE_EDITING, 3600);
                                        liveMsgWindow.Owner = Application.Current.MainWindow;
                                    }
                                    bShowDialogPopupMessage = true;
                                    break;
                                case DeviceState.STREAMING:
                                    strMessage += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_STREAM");
                                    bShowDialogPopupMessage = true;
                                    break;
                            }
                            // The generic quit dialog is built only when no live-edit window was
                            // chosen and at least one reminder was added. Its buttons get the
                            // cancel text first and the quit text second.
                            if (liveMsgWindow == null && msgWindow == null)
                            {
                                if (bShowDialogPopupMessage)
                                {
                                    msgWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
                                    msgWindow.SetTitle(strTitle);
                                    msgWindow.SetMessageContent(strMessage, "");
                                    string btn1Resource = Application.Current.FindResource("LAB_QUIT").ToString();
                                    string btn2Resource = Application.Current.FindResource("LAB_CANCEL").ToString();
                                    msgWindow.SetBtn
                                    (
                                        MessageWindow.ButtonNum.TWO,
                                        btn2Resource,
                                        btn1Resource
                                    );
                                    msgWindow.Owner = Application.Current.MainWindow;
                                }
                            }
                        }

						//Live editing message
						if (liveMsgWindow != null && Singleton.nPageMode == 0)
                        {
                            // The live-edit window is shown only when nPageMode is 0. A false
                            // result cancels the close and returns false.
                            bool bRetResult = (bool)liveMsgWindow.ShowDialogEx();
                            if (bRetResult == false)
                                return false;
                        }

						//Application exit
						if (msgWindow != null)
                        {
                            // LEFT, or closing the dialog with no button, cancels the close. Any
                            // other button continues the shutdown.
                            MessageWindow.Button btn = msgWindow.ShowDialogEx();
                            if (btn == MessageWindow.Button.LEFT || MessageWindow.Button.NONE == btn)
                                return false;
                        }

                        // Size and position are stored only when the window is in its normal
                        // state, so maximized or minimized bounds never overwrite the saved
                        // values.
                        if(Singleton.vmRecMainWindow.CurWinState == WindowState.Normal) {
                            CRegistryManager.Singleton.RegConfig.Write(REG_CONFIG.WND_WIDTH, Application.Current.MainWindow.Width, RegLocation.INDIVIDUAL);
                            CRegistryManager.Singleton.RegConfig.Write(REG_CONFIG.WND_HEIGHT, Application.Current.MainWindow.Height, RegLocation.INDIVIDUAL);
                            CRegistryManager.Singleton.RegConfig.Write(REG_CONFIG.WND_LEFT, Application.Current.MainWindow.Left, RegLocation.INDIVIDUAL);
                            CRegistryManager.Singleton.RegConfig.Write(REG_CONFIG.WND_TOP, Application.Current.MainWindow.Top, RegLocation.INDIVIDUAL);
                        }

                        // From here the close is committed. The close flag is set, uploads are
                        // told to terminate, the upload list and current device name are saved,
                        // and live-edit buffering and the thumbnail thread are stopped.
                        m_bAPCommandClose = true;
                        Singleton.vmManagementPage.bTermintateUpload = true;
                        SaveUploadTaskList();
                        CRegistryConfig.Singleton.Write(REG_CONFIG.CURRENT_DEVICE, DeviceManager.CurDevDisplayName, RegLocation.INDIVIDUAL);

                        LiveEditIsRingBuffer = false;
                        StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;
                        bRet = true;

                        if (infoModel != null)
                        {
                            // A busy device is sent back to preview first. It is then polled up to
                            // 20 times at 100 ms intervals, about 2 s, while it still reports
                            // RECORDING or STREAMING. The poll blocks the calling thread.
                            if (!infoModel.DeviceState.Equals(DeviceState.NOSIGNAL) &&
                                !infoModel.DeviceState.Equals(DeviceState.WAIT_STOP) &&
                                !infoModel.DeviceState.Equals(DeviceState.PREVIEW))
                            {
                                infoModel.StartPreview(false, false);
                                for (int i = 20; (DeviceState.RECORDING == infoModel.DeviceState
                                    || DeviceState.STREAMING == infoModel.DeviceState) && i > 0; i--)
                                {
                                    System.Threading.Thread.Sleep(100);
                                }
                            }
                            // Blank is started whenever device info exists, whether or not the
                            // wait above ended early.
                            infoModel.StartBlank(true);
                        }
                    }
                    break;

                case AP_CMD.FIRE_DEVICE_ACTIVE:
                    {
                        bool bIsPowerOn = false;
                        // objParam must be a boxed bool. Only false acts, by blanking the main
                        // graph.
                        bIsPowerOn = (bool)objParam;
                        if (false == bIsPowerOn)
                        {
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_BLANK);
                        }
                    }
                    break;

                case AP_CMD.GO_SUSPEND:
                    {
                        // The blank action runs on a thread-pool thread, so the caller does not
                        // wait for it. Its assignment to bRet can happen after this method has
                        // already returned, so the returned value does not depend on it.
                        WaitCallback mgrDevListComm_suspendCallback = delegate (object o)
                        {
                            bRet = DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_BLANK);
                            // With PIP support, the MDI child actions are switched with false here
                            // and with true on GO_STANDBY.
                            if (Singleton.SupportPIP)
                            {
                                ManagerPIP.ChangeAllMdiChildAction(false);
                            }
                        };

                        ThreadPool.QueueUserWorkItem(mgrDevListComm_suspendCallback);
                    }
                    break;

                case AP_CMD.GO_STANDBY:
                    {
                        // Standby calls ReRunAction on the calling thread, then switches the PIP
                        // children with true when PIP is supported.
                        DeviceManager.ReRunAction();
                        if (Singleton.SupportPIP)
                        {
                            ManagerPIP.ChangeAllMdiChildAction(true);
                        }
                    }
                    break;

                case AP_CMD.MINIMIZE_WINODW:
                    {
                        SetWindowState(WindowState.Minimized);

                    }
                    break;

                case AP_CMD.RESTORE_WINODW:
                    {
                        SetWindowState(WindowState.Normal);

                    }
                    break;

                case AP_CMD.LIVEEDIT_EXPORT_FILE:
                    {
                        // Each mark whose film block background is visible becomes one range. The
                        // range runs from the previous block's time, or from zero when there is
                        // none, to the mark's own time.
                        foreach (DorteRo.SliderValue item in vmLiveEditing.Marks)
                        {
                            if (item.FilmBlockBackgroundVisibility == Visibility.Visible)
                            {
                                TimeSpan StartTime = TimeSpan.Zero;
                                TimeSpan StopTime = TimeSpan.Zero;
                                if (item.PreviousBlock != null)
                                    StartTime = item.PreviousBlock.Time;
                                StopTime = item.Time;
                                KeyValuePair<TimeSpan, TimeSpan> keypair = new KeyValuePair<TimeSpan, TimeSpan>(StartTime, StopTime);
                                // Ranges are appended, not replacing the list, so ranges left from
                                // an earlier run are exported again.
                                vmLiveEditExportProgressBar.listExportProfile.Add(keypair);
                            }
                        }

                        // The total counts every range now in the list, including earlier ones.
                        // Mode 0 goes to LIVEEDIT_EXPORTING only when that total is positive.
                        vmLiveEditExportProgressBar.nLiveEditProfileTotal = vmLiveEditExportProgressBar.listExportProfile.Count;
                        LIVE_EDIT_PARAM param = new LIVE_EDIT_PARAM();
                        param.nCommandMode = 0;
                        if (vmLiveEditExportProgressBar.nLiveEditProfileTotal > 0)
                            Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING, param);
                    }
                    break;

                case AP_CMD.DEVICE_MUTE:
                    {
                        // Uses CurDevDisplayName rather than the main-device name the other cases
                        // use.
                        string strDispalyName = DeviceManager.CurDevDisplayName;
                        if (string.IsNullOrEmpty(strDispalyName))
                            return bRet;

                        // Convert.ToBoolean turns a null objParam into false, so null unmutes the
                        // device.
                        var param = new Dictionary<string, bool>() { { strDispalyName, Convert.ToBoolean(objParam) } };

                        bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_MUTE, param);
                        if (!bRet)
                        {
                            CAVerDebug.Log("Set Device Mute is Fail.");
                        }
                    }
                    break;

                case AP_CMD.RE_SET_CURRENT_POS:
                    {
                        string strDispalyName = DeviceManager.GetMainDeviceDisplayName();
                        if (string.IsNullOrEmpty(strDispalyName))
                            return bRet;

                        // A failed cancel is only logged, and the event drain still runs.
                        bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_SET_CANCEL_DISPLAY_CHANGE, strDispalyName);
                        if (!bRet)
                        {
                            CAVerDebug.Log("CancelCompleteDisplayChangeEvent is Fail.");
                        }

                        // bIsMP4 is set false for this query. Events are read until the call fails
                        // or the code is zero, and each EC_DISPLAY_CHANGED sends a reset-buffer
                        // command for this device.
                        SBE_NOTIFY_EVENT_INFO eventInfo = new SBE_NOTIFY_EVENT_INFO() { strDisplayName = strDispalyName, bIsMP4 = false };
                        object param = eventInfo;
                        while (CControllayer.Singleton.GetCommand(CTRL_CMD.COMMAND_GET_EXPORT_COMPLETE, ref param) && eventInfo.nEvent != 0x00000000)
                        {
                            switch (eventInfo.nEvent)
                            {
                                case EventCode.EC_DISPLAY_CHANGED:
                                    CAVerDebug.Log("EC_DISPLAY_CHANGED !");
                                    CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_GET_RESET_BUFFER_EVENT, strDispalyName);
                                    break;
                            }
                        }
                    }
                    break;
                case AP_CMD.ENUMERATOR_DEVICES:
                    {
                        bRet = EnumeratorDevices();
                    }
                    break;

                case AP_CMD.MAINWND_DOMODAL:
                    {
                        if (objParam is bool)
                        {
                            // Only a boxed bool updates the modal flag and returns true. Any other
                            // value leaves the flag alone and returns false.
                            vmRecMainWindow.bIsDoModal = (bool)objParam;
                            bRet = true;
                        }

                    }
                    break;
                case AP_CMD.SET_DEVICE_LED_STATUS:
                    {
                        // Only a LED_STATUS_PARAM reaches the control layer. Other types return
                        // false without logging.
                        if (objParam is LED_STATUS_PARAM)
                        {
                            bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_SET_LED_INFO, objParam);
                            if (!bRet)
                                CAVerDebug.Log("Set LED Status Failed");
                        }
                    }
                    break;

                // These commands fall through to a bare break, so each one only writes the exit
                // log and returns false.
                case AP_CMD.NONE:
                case AP_CMD.INITIALIZE:
                case AP_CMD.SIMPLY_MODE:
                case AP_CMD.START_VU_INDICATER:
                case AP_CMD.STOP_VU_INDICATER:
                case AP_CMD.FOCUS:
                case AP_CMD.START_VU_METER:
                case AP_CMD.STOP_VU_METER:
                case AP_CMD.CHANGE_EVR_WINDOWSZIE:
                case AP_CMD.CREATE_EVR_WINDOW:
                case AP_CMD.DESTORY_EVR_WINDOW:
                case AP_CMD.GRAPH_INFO_ERRORMSG:
                case AP_CMD.REPLAY_TO_STREAMPREVIEW:
                case AP_CMD.STREAMING_TO_LIVEEDIT:

                case AP_CMD.MEDIA_FILE_LIST_SELECT_CHANGE:
                case AP_CMD.MEDIA_FILE_LIST_DOUBLE_CLICK:
                case AP_CMD.GET_SLIDER_BAR_VALUE_NOW:
                case AP_CMD.GET_TIMESHIFT_MXAIMUM_TIME:
                case AP_CMD.PLAY_FILE_TO_GO_NORMAL:
                case AP_CMD.PLAY_FILE_TO_AMOVIE_WINDOW:
                case AP_CMD.MEDIA_FILE_LIST_BTN_NAME:
                case AP_CMD.MEDIA_FILE_LIST_BTN_EXE_WINDOWS:
                case AP_CMD.MEDIA_FILE_LIST_BTN_AMOVIE_WINDOW:
                case AP_CMD.MEDIA_FILE_LIST_BTN_OPEN_FOLDER:
                case AP_CMD.MEDIA_FILE_LIST_BTN_DELETE:
                case AP_CMD.MEDIA_FILE_LIST_BTN_RENAME:
                case AP_CMD.MEDIA_FILE_LIST_BTN_HIDE:
                case AP_CMD.MEDIA_FILE_LIST_BTN_SHOW:
                case AP_CMD.MEDIA_FILE_LIST_BTN_BACK_TO_LIST:
                case AP_CMD.MEDIA_FILE_LIST_BTN_BACK_NODE:
                case AP_CMD.MEDIA_FILE_LIST_BTN_BACK_NODE_SHOW:
                case AP_CMD.MEDIA_FILE_LIST:

                case AP_CMD.UPDATE_MEDIAFILE_USAGE_TEXT:
                case AP_CMD.UPDATE_MEDIAFILE_DISPLAY_TEXT:

                case AP_CMD.MEDIA_FILE_LIST_PREV:
                case AP_CMD.MEDIA_FILE_LIST_NEXT:
                case AP_CMD.SET_REC_BITRATE:
                case AP_CMD.SET_CAP_RESOLUTION:
                case AP_CMD.SET_CAP_FRAMERATE:
                case AP_CMD.UPDATE_LIVE_EDITING_TIMEBAR:
                case AP_CMD.LIST_DETAIL_SORT_ACS:
                case AP_CMD.LIST_DETAIL_SORT_DES:
                case AP_CMD.LIST_SORT_BTN_NAME_ACS:
                case AP_CMD.LIST_SORT_BTN_NAME_DES:
                case AP_CMD.LIST_SORT_BTN_TIME_ACS:
                case AP_CMD.LIST_SORT_BTN_TIME_DES:
                case AP_CMD.UPDATE_STREAM_PLATFORM:

                case AP_CMD.INIT_BROWSER_WINDOW:
                case AP_CMD.NAVIGATION_URL:
                case AP_CMD.GO_TO_BACK:
                case AP_CMD.GO_TO_FORWARD:
                case AP_CMD.GO_TO_HOME:
                case AP_CMD.REFRESH_URL:
                case AP_CMD.OPEN_WWW_URL:

                case AP_CMD.BROWSER_LOADING_STATE_CHANGE:
                case AP_CMD.BROWSER_OPEN_NEW_IE:
                case AP_CMD.BROWSER_LOAD_FINISHED:
                case AP_CMD.BROWSER_FOCUS_SET:
                case AP_CMD.RESIZE_WINDOW:
                case AP_CMD.GET_ISUSED_DESKTOP_AUDIO:
                case AP_CMD.SOURCE_INFO_CHANGE:
                case AP_CMD.LOCK_REC_BTN:
                    break;
            }

            // This closing log is skipped by every early return above.
            CAVerDebug.Log("- SetCommand return={0}", bRet);
            return bRet;
        }
    }
}
