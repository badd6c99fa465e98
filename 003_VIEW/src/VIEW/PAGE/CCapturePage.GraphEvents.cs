/*
 * Turns control-layer events for the main capture device into page and view-model updates:
 * measured frame rates, time-shift position, hardware hot-button presses and graph status flags.
 * Each handler casts the event's CtrlArgs.CtrlCode to the payload it expects and returns early
 * when the event concerns a device other than the main one. UI work, dialogs and device commands
 * go through CRecMain.Singleton.InvokeIfNecessary. The frame-rate handler keeps the two page
 * counters nCountForLossFrame and nCountForStableFps between calls, and the hot-button path for
 * two named device models hands off to OnHotButton_GC510, which may ask for confirmation through
 * ShowSwitchStateMessage before it switches the device's activity.
 */
using CefSharp;
using Controllayer;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.CONSTANCES;
using InfoTracker;
using Microsoft.Win32;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.PAGE
{
    /// <summary>
    /// CCapturePage.xaml 的互動邏輯
    /// </summary>
    public partial class CCapturePage : Page
    {
        /// <summary>
        /// Payload is a map from device display name to measured fps; only the main device's entry
        /// is read. If its name is missing from the map, the indexer throws inside the try below,
        /// the empty catch swallows it, and the counters, warning and audio-source flags stay as
        /// they were.
        /// </summary>
        void OnRefreshFPS(object sender, EventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            CtrlArgs args = (CtrlArgs)e;
            Dictionary<string, float> dicFps = (Dictionary<string, float>)args.CtrlCode;


            string strLocalDisplayName = "";
            // A null main device skips all checks, leaves strLocalDisplayName empty, and so the
            // displayed FPS is not updated either.
            DeviceInfoViewModel deviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            string videoSource = "";

            if(deviceInfo != null)
            {
                strLocalDisplayName = deviceInfo.DeviceDisplayName;

                // Check whether fps is lower than setting-fps.
                try
                {
                    // nLastSettingFps is the rate the device was configured for; the measured
                    // value is compared against it.
                    int fps = deviceInfo.nLastSettingFps;
                    if (!deviceInfo.IsUVCDevice)
                    {
                        // Above 60 fps a 1.5% shortfall is tolerated. Example: setting 120 gives a
                        // threshold of 120 * 0.985 = 118.2, so 118.0 counts as loss and 118.5 as
                        // stable; at a setting of 60 any reading below 60.0, such as 59.9, counts
                        // as loss. Loss is only counted when the graph is PIP or SourceVideoInfo
                        // starts with a digit; any other source counts as stable.
                        if (((fps > 60 && dicFps[strLocalDisplayName] < (float)fps * 0.985) ||
                        (fps <= 60 && dicFps[strLocalDisplayName] < fps)) &&
                        ((deviceInfo.bIsPIPGraph) ||
                        (!string.IsNullOrWhiteSpace(deviceInfo.SourceVideoInfo) && char.IsDigit(deviceInfo.SourceVideoInfo, 0))))
                        {
                            // One low reading resets the stable streak, so the warning is cleared
                            // only after an unbroken run of good readings.
                            nCountForLossFrame++;
                            nCountForStableFps = 0;
                        }
                        else
                        {
                            nCountForStableFps++;
                            nCountForLossFrame = 0;
                        }
                    }
                    else
                    {
                        // UVC devices get no tolerance at any rate: any reading below the setting
                        // counts as loss, under the same PIP or digit-prefixed source condition.
                        if ((dicFps[strLocalDisplayName] < fps) &&
                            ((deviceInfo.bIsPIPGraph) ||
                            (!string.IsNullOrWhiteSpace(deviceInfo.SourceVideoInfo) && char.IsDigit(deviceInfo.SourceVideoInfo, 0))))
                        {
                            nCountForLossFrame++;
                            nCountForStableFps = 0;
                        }
                        else
                        {
                            nCountForStableFps++;
                            nCountForLossFrame = 0;
                        }
                    }
                    // Let values don't be out of range.
                    if (nCountForStableFps > 10)
                    {
                        // Clamping keeps the counters in 0..10 and 0..40, so they cannot overflow
                        // and the threshold tests below stay reachable.
                        nCountForStableFps = 10;
                    }
                    if (nCountForLossFrame > 40)
                    {
                        nCountForLossFrame = 40;
                    }

                    // Hysteresis: the warning turns on after 40 consecutive low readings and off
                    // after 10 consecutive good ones. A mixed sequence keeps resetting one
                    // counter, so the flag keeps its current value.
                    if (nCountForLossFrame >= 40 && !ViewModel.ShowFpsIsLowWaring)
                    {
                        ViewModel.ShowFpsIsLowWaring = true;
                    }
                    else if (nCountForStableFps >= 10 && ViewModel.ShowFpsIsLowWaring)
                    {
                        ViewModel.ShowFpsIsLowWaring = false;
                    }

                    // With PIP support the audio-source flag comes from the scene template: the
                    // first child whose name passes GetIsDolbyAudioSource is taken, and its name
                    // becomes the source passed to the decoder check.
                    if (CRecMain.Singleton.SupportPIP)
                    {
                        bool havePvrDevice = false;
                        ScenesTemplateREC4 sceneTemplate = null;
                        if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
                        {
                            sceneTemplate = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
                        }
                        if (sceneTemplate != null)
                        {
                            for (int i = 0; i < sceneTemplate.GetSceneTemplateChildCount(); i++)
                            {
                                if (Controllayer.CControllayer.Singleton.GetIsDolbyAudioSource(sceneTemplate.GetSceneTemplateChild(i).DisplayName))
                                {
                                    havePvrDevice = true;
                                    videoSource = sceneTemplate.GetSceneTemplateChild(i).DisplayName;
                                    break;
                                }
                            }
                        }
                        // Set on every call, so the flag goes back to false as soon as no scene
                        // child qualifies or no template exists.
                        ViewModel.DolbyAudioSource = havePvrDevice;
                    }
                    else
                    {
                        // Without PIP only the main device itself is tested, and its name is the
                        // source checked for a decoder.
                        ViewModel.DolbyAudioSource = Controllayer.CControllayer.Singleton.GetIsDolbyAudioSource(strLocalDisplayName);
                        videoSource = strLocalDisplayName;
                    }

                    // The reminder is only considered when the source qualifies, the shared
                    // m_bAlreadyShowDolbyMsg flag is unset, GetIfHasAc3Decode reports no decoder
                    // for videoSource, and the registry value read below is false.
                    if (ViewModel.DolbyAudioSource && !CRecMain.Singleton.m_bAlreadyShowDolbyMsg)
                    {
                        bool ifHasAc3Decode = Controllayer.CControllayer.Singleton.GetIfHasAc3Decode(videoSource);
                        if (!ifHasAc3Decode)
                        {
                            bool remindMessage = RegistryAdapter.Read<bool>("RemindMessage", "Ac3DecoderRemindMessage");
                            if (!remindMessage)
                            {
                                // Dialog creation must run on the UI thread, hence
                                // InvokeIfNecessary; the dialog is owned by the main window and
                                // shown modally.
                                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                {
                                    MessageWindow msg = new MessageWindow(MessageWindow.MessageType.INFO);
                                    msg.SetRegName("RemindMessage");
                                    string tileStr = System.Windows.Application.Current.TryFindResource("LAB_REMINDER") as String;
                                    msg.SetTitle(tileStr);
                                    string contentStr = System.Windows.Application.Current.TryFindResource("LAB_AC3_DECODER_FAQ") as String;
                                    msg.SetMessageContent(contentStr, "");
                                    // The content is set twice; the second call also attaches a
                                    // link to the same text.
                                    msg.SetMessageContentWithUrl(contentStr, "http://support.example/ac3-decoder");
                                    string btnOk = System.Windows.Application.Current.FindResource("LAB_OK").ToString();
                                    string btnCancel = System.Windows.Application.Current.FindResource("LAB_CANCEL").ToString();
                                    msg.SetBtn(MessageWindow.ButtonNum.ONE, btnOk, "", "");
                                    msg.SetCheckBox("Ac3DecoderRemindMessage");
                                    msg.Owner = System.Windows.Application.Current.MainWindow;
                                    MessageWindow.Button result = msg.ShowDialogEx();
                                    // Only the LEFT result writes false back to the same registry
                                    // value that gated the dialog; SetCheckBox binds that same
                                    // value name to the dialog's checkbox.
                                    if (result == MessageWindow.Button.LEFT)
                                    {
                                        RegistryAdapter.Write("RemindMessage", "Ac3DecoderRemindMessage", false);
                                    }
                                });
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Runs even when the checks above threw, as long as a main device exists and its name
            // is in the map.
            if (!string.IsNullOrEmpty(strLocalDisplayName) && dicFps.ContainsKey(strLocalDisplayName))
            {
                try
                {
                    double fps = Convert.ToDouble(dicFps[strLocalDisplayName]);
                    // Formats with at least one integer digit and exactly two decimals, e.g. 59.94
                    // becomes "59.94", 5 becomes "5.00", 0.5 becomes "0.50".
                    ViewModel.RealTimeFPS = string.Format("{0:#0.00}", dicFps[strLocalDisplayName]);
                    CAVerDebug.Log("[TestFps] FPS = {0} displayName = {1}", ViewModel.RealTimeFPS, strLocalDisplayName);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Updates the time-shift slider for the main device and forwards the event to other AP
        /// listeners; payloads of any other type are ignored.
        /// </summary>
        void OnTimeShiftInfo(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            CtrlArgs args = (CtrlArgs)e;
            if (args.CtrlCode.GetType() != typeof(TIMESHIFT_EVENT_INFO))
            {
                return;
            }
            TIMESHIFT_EVENT_INFO eventInfo = (TIMESHIFT_EVENT_INFO)args.CtrlCode;
            string displayName = eventInfo.strDisplayName;
            if (string.IsNullOrEmpty(displayName))
            {
                return;
            }
            // Events for non-main devices stop here, so neither the slider nor the posted event
            // reflects them.
            string displayName2 = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            if (displayName != displayName2)
            {
                return;
            }

            // Durations arrive as TimeSpan ticks; both values are rebuilt from hours, minutes and
            // seconds, dropping the fractional second. Example: 90.7 s becomes 00:01:30.
            TimeSpan duration = new TimeSpan(eventInfo.lDuration);
            // 秒以下捨去
            TimeSpan tsDuration = new TimeSpan(duration.Hours, duration.Minutes, duration.Seconds);
            CAVerDebug.Log("Duration = {0}", duration.Ticks.ToString());
            TimeSpan currentPos = new TimeSpan(eventInfo.lCurrentPos);
            // 秒以下捨去
            TimeSpan tsCurrentPos = new TimeSpan(currentPos.Hours, currentPos.Minutes, currentPos.Seconds);
            CAVerDebug.Log("CurrentPos = {0}", currentPos.Ticks.ToString());

            bool isTimeShiftMode = eventInfo.bIsTimeShiftMode;

            // While the m_tdCurrentPos thread is alive, the event is dropped completely, so the
            // slider is not updated and TIMESHIFT_INFO is not posted.
            if (m_tdCurrentPos != null && m_tdCurrentPos.IsAlive)
                return;

            //update detail
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                SetAVerScrollableSliderBarViewModel(tsDuration,
                    tsCurrentPos,
                    isTimeShiftMode);
            });
            // Posted after the slider update is queued, with the original event info, including
            // untruncated ticks.
            CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.TIMESHIFT_INFO, eventInfo);
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Payload maps device display names to hot-button states. The first device in
        /// vmListDevInfo whose name is a key decides which device the press belongs to.
        /// </summary>
        void OnHotButton(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");

            CtrlArgs args = (CtrlArgs)e;
            Dictionary<string, string> dicHotButton = (Dictionary<string, string>)args.CtrlCode;
            string strLocalDisplayName = RECentral.CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            bool bHasChange = false;

            try
            {
                // An exception while walking the device list is logged and leaves bHasChange
                // false, so the press is ignored.
                for (int i = 0; i < RECentral.CRecMain.Singleton.DeviceManager.vmListDevInfo.Count; i++)
                {
                    string displayName = RECentral.CRecMain.Singleton.DeviceManager.vmListDevInfo[i].DeviceDisplayName;
                    if (!string.IsNullOrEmpty(displayName) && dicHotButton.ContainsKey(displayName))
                    {
                        bHasChange = true;
                        strLocalDisplayName = displayName;
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }

            if (!bHasChange)
            {
                return;
            }

            // The two named models carry their own click semantics, handled in OnHotButton_GC510
            // with the state string from the map.
            if (DevInfoTabControl.IsCurrectDevice(strLocalDisplayName, "GC510") ||
                DevInfoTabControl.IsCurrectDevice(strLocalDisplayName, "GC513"))
            {
                OnHotButton_GC510(strLocalDisplayName, dicHotButton[strLocalDisplayName]);
                return;
            }

            // For other devices the press toggles by main-device state: idle or waiting states
            // start recording, streaming states toggle the stream, and recording or live-edit
            // states send LIVEEDIT_EXPORT_FILE. Any state not listed does nothing.
            RECentral.CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                DeviceState state = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                switch (state)
                {
                    case DeviceState.DISPLAYING_PREVIEW:
                    case DeviceState.DISPLAYING_POSTVIEW:
                    case DeviceState.DISPLAY_STOP:
                    case DeviceState.WAITING_START_HIGHLIGHT:
                    case DeviceState.WAITING_START_RECORD:
                    case DeviceState.WAITING_START_RECORD_AGAIN:
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD, null);
                        break;
                    case DeviceState.DISPLAYING_POSTVIEW_STREAM:
                    case DeviceState.DISPLAYING_PREVIEW_STREAM:
                        ChangeStreamState();
                        break;
                    case DeviceState.DISPLAYING_POSTVIEW_LIVEEDIT:
                    case DeviceState.DISPLAYING_PREVIEW_RECORD_LIVEEDIT:
                    case DeviceState.DISPLAYING_PREVIEW_RECORD:
                        CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE, null);
                        break;
                }
            });
        }

        /// <summary>
        /// Only a "ShortClick" state, compared case-insensitively, is acted on; any other state
        /// string does nothing.
        /// </summary>
        private void OnHotButton_GC510(string strDisplayName, string strState)
        {
            if (strState.Equals("ShortClick", StringComparison.OrdinalIgnoreCase))
            {
                DateTime timeCurrent = DateTime.Now;
                int currentMinute = clickTime.Minute;
                int currentSecond = clickTime.Second;
                int currentMillisecond = clickTime.Millisecond;
                int newMinute = timeCurrent.Minute;
                int newSecond = timeCurrent.Second;
                int newMillisecond = timeCurrent.Millisecond;
                // clickTime is stored so the next call sees the time of this click.
                clickTime = timeCurrent;

                CAVerDebug.Log("[Click] short click");
                int nAction = 0;
                // CHECK_ACTION of 0 in the device's registry disables the button. If the value
                // cannot be read, the press goes ahead.
                bool bGet = CRegistryManager.Singleton.RegDeviceInfo.GetDeviceServiceRegStatus(
                    strDisplayName, EnumHelper.GetDescription(REG_DEVICEINFO_HOTKEY.CHECK_ACTION), ref nAction);
                if (bGet)
                {
                    if (nAction == 0)
                    {
                        return;
                    }
                }

                // The rest runs via InvokeIfNecessary because it may show a modal dialog and touch
                // view models.
                RECentral.CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    bGet = CRegistryManager.Singleton.RegDeviceInfo.GetDeviceServiceRegStatus(
                        strDisplayName, EnumHelper.GetDescription(REG_DEVICEINFO_HOTKEY.PRESS_ACTION), ref nAction);
                    // When PRESS_ACTION cannot be read, RECORD is the default action.
                    if (bGet == false)
                    {
                        nAction = (int)DevInfoTabCtrlViewModel.HOTKEY_ACTION.RECORD;
                    }
                    DevInfoTabCtrlViewModel.HOTKEY_ACTION eAction = (DevInfoTabCtrlViewModel.HOTKEY_ACTION)nAction;
                    CAVerDebug.Log("[Click] eAction = {0}", eAction);

                    // get state
                    DeviceInfoViewModel deviceInfo = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (deviceInfo == null)
                    {
                        return;
                    }
                    DeviceState state = deviceInfo.DeviceState;
                    // With no display or no signal the press is ignored.
                    if (state == DeviceState.DISPLAY_NONE || state == DeviceState.DISPLAY_NO_SIGNAL)
                    {
                        return;
                    }

                    // The device is busy with something other than the requested action, so that
                    // activity must be stopped first. Example: action RECORD while in
                    // DISPLAYING_POSTVIEW_STREAM prompts to stop streaming, then calls
                    // ChangeStreamState. Action RECORD while already in DISPLAYING_POSTVIEW skips
                    // this block and goes straight to the action switch, as does SNAPSHOT in any
                    // state.
                    if (DeviceState.DISPLAY_NO_SIGNAL != state &&
                        DeviceState.DISPLAYING_PREVIEW != state &&
                        DeviceState.DISPLAYING_PREVIEW_STREAM != state &&
                        ((DevInfoTabCtrlViewModel.HOTKEY_ACTION.RECORD == eAction && DeviceState.DISPLAYING_POSTVIEW != state) ||
                        (DevInfoTabCtrlViewModel.HOTKEY_ACTION.STREAM == eAction && DeviceState.DISPLAYING_POSTVIEW_STREAM != state)))
                    {
                        // Declining the dialog cancels the press. States the dialog does not cover
                        // also return false here, so they end the press as well.
                        if (!ShowSwitchStateMessage(state))
                        {
                            return;
                        }
                        switch (state)
                        {
                            case DeviceState.DISPLAYING_POSTVIEW:
                                CAVerDebug.Log("[Click] 3");
                                CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD, null);
                                break;
                            case DeviceState.DISPLAYING_POSTVIEW_STREAM:
                                CAVerDebug.Log("[Click] 4");
                                ChangeStreamState();
                                break;
                            case DeviceState.DISPLAYING_POSTVIEW_LIVEEDIT:
                                CAVerDebug.Log("[Click] 5");
                                deviceInfo.EnableLiveEditing = false;
                                deviceInfo.EnableInstantHightlight = false;
                                break;
                            case DeviceState.DISPLAY_STOP:
                                break;
                        }
                        // Gives the device time to leave its previous state before it is read
                        // again; losing the signal meanwhile cancels the press.
                        Thread.Sleep(500);
                        state = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                        if (state == DeviceState.DISPLAY_NONE || state == DeviceState.DISPLAY_NO_SIGNAL)
                        {
                            CAVerDebug.Log("[Click] 6");
                            return;
                        }
                    }

                    // nRecAirMultiAir selects record (0) or stream (1) mode. When the mode must
                    // change, the mode is set first and a background thread waits for the matching
                    // preview state before issuing the command.
                    switch (eAction)
                    {
                        case DevInfoTabCtrlViewModel.HOTKEY_ACTION.RECORD:
                            if (deviceInfo != null && deviceInfo.nRecAirMultiAir != 0)
                            {
                                deviceInfo.nRecAirMultiAir = 0;
                                new Thread(delegate (object o)
                                {
                                    int i;
                                    // Polls every 500 ms for up to 20 tries, about 10 seconds,
                                    // while DeviceManager exists; after that START_RECORD is sent
                                    // whether or not preview was reached.
                                    for (i = 0; (null == RECentral.CRecMain.Singleton.DeviceManager) ||
                                        ((DeviceState.DISPLAYING_PREVIEW != RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && i < 20); i++)
                                    {
                                        Thread.Sleep(500);
                                    }
                                    CAVerDebug.Log("[Click] 7");
                                    RECentral.CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD, null);
                                })
                                { IsBackground = true }.Start();
                                return;
                            }
                            else if (deviceInfo != null && deviceInfo.nRecAirMultiAir == 0)
                            {
                                RECentral.CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD, null);
                                CAVerDebug.Log("[Click] 8");
                            }
                            break;
                        case DevInfoTabCtrlViewModel.HOTKEY_ACTION.STREAM:
                            // Same pattern for streaming: switch the mode to 1, then wait for
                            // DISPLAYING_PREVIEW_STREAM before toggling the stream.
                            if (deviceInfo != null && deviceInfo.nRecAirMultiAir != 1)
                            {
                                deviceInfo.nRecAirMultiAir = 1;
                                new Thread(delegate (object o)
                                {
                                    int i;
                                    for (i = 0; (null == RECentral.CRecMain.Singleton.DeviceManager) ||
                                        ((DeviceState.DISPLAYING_PREVIEW_STREAM != RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && i < 20); i++)
                                    {
                                        Thread.Sleep(500);
                                    }
                                    // ChangeStreamState is called through InvokeIfNecessary from
                                    // the worker thread rather than directly, as in the branch
                                    // below that already runs on the invoked path.
                                    RECentral.CRecMain.Singleton.InvokeIfNecessary(false, () =>
                                    {
                                        CAVerDebug.Log("[Click] 9");
                                        ChangeStreamState();
                                    });

                                })
                                { IsBackground = true }.Start();
                                return;
                            }
                            else if(deviceInfo != null && deviceInfo.nRecAirMultiAir == 1)
                            {
                                CAVerDebug.Log("[Click] 9-1");
                                ChangeStreamState();
                            }
                            break;
                        // A snapshot needs no mode switch and runs in any state that passed the
                        // checks above.
                        case DevInfoTabCtrlViewModel.HOTKEY_ACTION.SNAPSHOT:
                            CAVerDebug.Log("[Click] 10");
                            RECentral.CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT, null);
                            break;
                    }

                });
            }
        }

        /// <summary>
        /// Asks the user to confirm stopping the current recording, stream or live edit. Only those
        /// three states get a dialog; any other state is logged and returns false without showing
        /// anything.
        /// </summary>
        private bool ShowSwitchStateMessage(DeviceState eState)
        {
            MessageWindow msg = new MessageWindow(MessageWindow.MessageType.WARNING);
            msg.Owner = System.Windows.Application.Current.MainWindow;
            switch (eState)
            {
                case DeviceState.DISPLAYING_POSTVIEW:
                    msg.SetTitle(RECentral.CRecMain.Singleton.GetResource("LAB_STOP_RECORD"));
                    msg.SetMessageContent(RECentral.CRecMain.Singleton.GetResource("LAB_MESSAGE_RECORD_STOP_CONTENT"), "");
                    break;
                case DeviceState.DISPLAYING_POSTVIEW_STREAM:
                    msg.SetTitle(RECentral.CRecMain.Singleton.GetResource("LAB_STOP_STREAM"));
                    msg.SetMessageContent(RECentral.CRecMain.Singleton.GetResource("LAB_MESSAGE_STREAMING_STOP_CONTENT"), "");
                    break;
                case DeviceState.DISPLAYING_POSTVIEW_LIVEEDIT:
                    msg.SetTitle(RECentral.CRecMain.Singleton.GetResource("LAB_STOP_LIVEEDITING"));
                    msg.SetMessageContent(RECentral.CRecMain.Singleton.GetResource("LAB_MESSAGE_LIVEEDITING_STOP_CONTENT"), "");
                    break;
                default:
                    CAVerDebug.Log("[ShowSwitchStateMessage] devState = {0}", eState);
                    return false;
            }

            // Cancel is passed first and OK second to the two-button layout.
            msg.SetBtn(MessageWindow.ButtonNum.TWO,
                       RECentral.CRecMain.Singleton.GetResource("LAB_CANCEL"),
                       RECentral.CRecMain.Singleton.GetResource("LAB_OK"),
                       "");

            MessageWindow.Button result = msg.ShowDialogEx();
            // Only the CENTER result counts as confirmation; closing the dialog any other way
            // returns false.
            if (MessageWindow.Button.CENTER == result)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Payload maps a display name to graph status bit flags. The flags are tested in a fixed
        /// priority order and only the first matching flag is handled. Example: a value with both
        /// ERROR_PATH and ERROR_DISK_FULL set reports only the path error.
        /// </summary>
        void OnGraphInfo(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            bool bIsWaitingMsgShow = false;
            try
            {
                CtrlArgs args = (CtrlArgs)e;
                Dictionary<string, uint> dicGraphInfo = (Dictionary<string, uint>)args.CtrlCode;
                string strDisplayName = string.Empty;

                // When the map has several keys, the last one enumerated is the one used.
                foreach (string key in dicGraphInfo.Keys)
                {
                    strDisplayName = key;
                }

                uint unGraphInfo = 0;
                if (dicGraphInfo.ContainsKey(strDisplayName))
                {
                    unGraphInfo = dicGraphInfo[strDisplayName];
                }

                string displayName = string.Empty;
                displayName = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                // Returning here still runs the finally block, so the function buttons are
                // re-enabled even for events about other devices.
                if (displayName != strDisplayName)
                {
                    return;
                }

                bool bSendMessageToDeviceInfo = true;
                DeviceState state = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                CAVerDebug.Log("unGraphInfo = {0}", unGraphInfo);

                // ERROR_NOT_AUTH: the occupied error code and link mode are fetched from the
                // control layer to decide whether the occupy message is shown.
                if (Convert.ToBoolean(unGraphInfo & (uint)VideoMode.ERROR_NOT_AUTH))
                {
                    Int64 errorCode = 0;
                    CControllayer.Singleton.GetOccupiedErrorCode(displayName, ref errorCode);
                    bool bLink3xTo1xMode = true;
                    CControllayer.Singleton.GetDeviceLinkMode(strDisplayName, ref bLink3xTo1xMode);
                    // The message is skipped only when the name contains the first id string, the
                    // code's hex text (at least four digits) contains the given digit string, and
                    // the second id clause is false. Otherwise the occupy message is shown. The
                    // waiting message is hidden in both cases.
                    if (displayName.ToLower().Contains("vid_07ca&pid_1113") == false || (displayName.ToLower().Contains("vid_07ca&pid_3551") == true && bLink3xTo1xMode != true) || errorCode.ToString("X4").Contains("81000001") == false)
                    {
                        CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_OCCUPY, errorCode);
                    }
                    bIsWaitingMsgShow = true;
                }
                else if (Convert.ToBoolean(unGraphInfo & (uint)VideoMode.WARNING_RESOLUTION_CHANGED))
                {
                    CAVerDebug.Log("Resolution is changing");
                    CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_RESOLUTION_CHANGING, 0);
                }
                else if (Convert.ToBoolean(unGraphInfo & (uint)VideoMode.WARNING_CLIENT_LOST_CONNECTION) &&
                    CRecMain.Singleton.DeviceManager.GetbRecAirMultiAir() >= 1)
                {
                    // A lost client connection matters only when the multi-air mode is 1 or more;
                    // otherwise the test fails and the later flags are checked. While streaming it
                    // reports no network instead of notifying device info.
                    if (state == DeviceState.DISPLAYING_POSTVIEW_STREAM || state == DeviceState.DISPLAYING_PREVIEW_STREAM)
                    {
                        bSendMessageToDeviceInfo = false;
                        CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_NO_NET, 0);
                    }
                    else
                    {
                        bSendMessageToDeviceInfo = true;
                    }
                }
                else if (Convert.ToBoolean(unGraphInfo & (uint)VideoMode.ERROR_PATH))
                {
                    CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_PATH_ERROR, 0);
                    // The waiting message is hidden only when a capture mode other than NONE is
                    // active.
                    if (RECentral.MessageManager.Singleton.enumCaptureMode != GARVIDEX_DEVICE_PICTURE_BACK.NONE)
                    {
                        bIsWaitingMsgShow = true;
                    }
                }
                else if (Convert.ToBoolean(unGraphInfo & (uint)VideoMode.ERROR_DISK_FULL))
                {
                    CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL, 0);
                    // A full disk clears the slider's record start time, so it no longer shows an
                    // active recording.
                    if (CRecMain.Singleton.vmTimeshiftSliderBarViewModel != null)
                    {
                        if (CRecMain.Singleton.vmTimeshiftSliderBarViewModel.RecordStartTime != null)
                        {
                            CRecMain.Singleton.vmTimeshiftSliderBarViewModel.RecordStartTime = null;
                        }
                    }
                    bSendMessageToDeviceInfo = false;
                }
                else if (Convert.ToBoolean(unGraphInfo & (uint)VideoMode.ERROR_CAPTURE_RECORD))
                {
                    CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_ERROR, 0);
                    bIsWaitingMsgShow = true;
                }
                else
                {
                    // No error bit set means success, and device info is not notified.
                    bSendMessageToDeviceInfo = false;
                    CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_SUCCESS, 0);
                }
                // Reached for the auth, resolution, non-streaming connection, path and capture
                // errors, which all leave the flag true and stop the rec-air timer for this
                // device.
                if (bSendMessageToDeviceInfo)
                {
                    CRecMain.Singleton.SetRecAirTimer(false, strDisplayName);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: {0}", ex);
            }
            finally
            {
                CAVerDebug.Log("bHideWaitingMsg = {0}", bIsWaitingMsgShow);
                // Runs for every outcome, including exceptions caught above. Hiding the waiting
                // message also disables the scene tab.
                if (bIsWaitingMsgShow)
                {
                    EnableSceneTab(false);
                    CRecMain.Singleton.HideWaitingMessage();
                }
                // Re-enabled for every outcome, so a failed graph start does not leave the page
                // and EVR window buttons locked.
                CRecMain.Singleton.vmCapturePage.EnableFuncButtons = true;
                CRecMain.Singleton.vmEVRWindow.EnableFuncButtons = true;
            }
            CAVerDebug.Log("-");
        }

    }
}
