/*
 * Handles the capture page's events for screen capture, the live-editing time bar, application
 * picking, UI mode, page unload and export completion. Most handlers read state from the CRecMain
 * and CControllayer singletons and answer by sending AP_CMD or CTRL_CMD commands back through
 * them, so the page holds little state of its own. The exceptions are the seek thread in
 * m_tdCurrentPos, the application list in m_listApplication, the last picked window in m_lastWnd
 * and the bIsResolutionChange flag. The application list is rebuilt by RefreshApplications, which
 * must run before comboApplication_SelectionChanged can index into it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using HCControlLibrary;
using Controllayer;

using WindowsHook;

using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using VIEW.WINDOW;
using DorteRo;

namespace VIEW.PAGE
{
    public partial class CCapturePage : Page
    {
        /// <summary>
        /// Reacts to a screen-capture event from the control layer. The first device flagged as a
        /// screen capture is found, and a null CtrlCode in the event args is treated as the
        /// captured process being gone, anything else as a resolution change. e must be a CtrlArgs,
        /// or the cast throws.
        /// </summary>
        private void OnScreenCaptureInfo(object sender, EventArgs e)
        {
            InfoTracker.CAVerDebug.Log("[OnScreenCaptureInfo] +");
            object deviceInfo = new List<AVER_DEVICE_INFO>();
            CControllayer.Singleton.GetCommand(CTRL_CMD.GET_DEVICE_INFO, ref deviceInfo);
            string strDisplayName = string.Empty;
            // Only the first screen-capture device is used; if none is found the name stays empty
            // and the handler returns before touching any view model.
            foreach (AVER_DEVICE_INFO info in (deviceInfo as List<AVER_DEVICE_INFO>))
            {
                if (info.bIsScreenCapture)
                {
                    strDisplayName = info.strDisplayName;
                    break;
                }
            }

            if (string.Empty == strDisplayName)
            {
                return;
            }
            InfoTracker.CAVerDebug.Log("Get DisplayName = {0}", strDisplayName);

            DeviceInfoViewModel devInfoViewModel = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDisplayName);

            CtrlArgs fieldDevice = (CtrlArgs)e;
            if (null == fieldDevice.CtrlCode)
            {
                InfoTracker.CAVerDebug.Log("PROCESS_REMOVED case");
                // When the captured process has gone, the device is blanked and told to show the
                // no-signal message.
                devInfoViewModel.StartBlank(true);
                devInfoViewModel.SetApCommandByQueue(AP_CMD.GRAPH_INFO_ERRORMSG, GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_NOSIGNAL);
            }
            else
            {
                InfoTracker.CAVerDebug.Log("RESOLUTION_CHANGED case");

                // Records that a resolution change happened so that other code reading this flag
                // can tell the graph was rebuilt for that reason.
                bIsResolutionChange = true;

                // GetAncestor with GaRoot returns the top-level window that owns m_lastWnd, so the
                // two handles are equal only when the picked window is itself top-level.
                IntPtr root = Win32Api.GetAncestor(m_lastWnd, Win32Api.Ancestors.GaRoot);
                bool bTopLevelWindow = root == m_lastWnd ? true : false;
                InfoTracker.CAVerDebug.Log(" root = {0}, lastWnd = {1}", root, m_lastWnd);

                InfoTracker.CAVerDebug.Log(" ScreenCapRect Before Left = {0}, Right = {1}, Top = {2}, Bottom = {3}", devInfoViewModel.ScreenCapRect.Left, devInfoViewModel.ScreenCapRect.Right, devInfoViewModel.ScreenCapRect.Top, devInfoViewModel.ScreenCapRect.Bottom);

                // For a child window, the capture rectangle is rebuilt relative to its top-level
                // window. For example, a root at (100,50) and a child at (300,200)-(700,500) give
                // (200,150)-(600,450).
                if (bTopLevelWindow == false)
                {
                    Win32Api.RECT appRect = new Win32Api.RECT();
                    Win32Api.GetWindowRect(root, ref appRect);

                    Win32Api.RECT windowRect = new Win32Api.RECT();
                    Win32Api.GetWindowRect(m_lastWnd, ref windowRect);

                    InfoTracker.RECT childRect = new InfoTracker.RECT();
                    childRect.Left = windowRect.Left - appRect.Left;
                    childRect.Top = windowRect.Top - appRect.Top;
                    childRect.Right = windowRect.Right - appRect.Left;
                    childRect.Bottom = windowRect.Bottom - appRect.Top;

                    devInfoViewModel.ScreenCapRect = childRect;
                }

                // The graph is rebuilt in both cases, with the rectangle from before the change
                // kept for a top-level window.
                devInfoViewModel.ResetScreenCaptureGraph(false);
            }
            InfoTracker.CAVerDebug.Log("[OnScreenCaptureInfo] -");
        }

        /// <summary>
        /// Starts a selection in whichever pick-up mode radio button is checked, saves that choice
        /// to the registry, and then opens the tracker window or toggles the mouse hook. When no
        /// button is checked, all flags stay false and only the final CheckCreateTrackerWindow call
        /// runs.
        /// </summary>
        private void Button_Click_StartSelect(object sender, RoutedEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            // Clears any error message shown earlier before a new selection begins.
            CRecMain.Singleton.SetApCommand(AP_CMD.GRAPH_INFO_ERRORMSG, RECentral.GRAPH_INFO_STATE.GRAPH_INFO_SUCCESS);
            bool blHide = false;
            bool blPickUp = false;
            bool blMonitorMaskVisible = false;
            bool blPickUpControl = false;
            bool blPickUpRegion = false;
            // Region mode is the only mode that hides the page and uses the region tracker, so it
            // is the only one that sets blHide, blPickUp and blPickUpRegion.
            if (true == rbDtPickUpRegion.IsChecked)
            {
                blHide = true;
                blPickUp = true;
                blPickUpRegion = true;
                CRecMain.Singleton.GetViewModelManager().vmPickUpWindow.PickUpMode =
                    PickUpWindowViewModel.PickUpModes.ScreenRegion;
                CRegistryConfig.Singleton.Write(REG_CONFIG.SCCAP_SELECTION, Convert.ToInt32(SCREEN_CAPTURE_SELECTION.REGION), REGKEY_PATH_TYPE.RECENTRAL_NODE);
            }
            else if (true == rbDtPickUpControlItem.IsChecked)
            {
                blPickUpControl = true;
                CRecMain.Singleton.GetViewModelManager().vmPickUpWindow.PickUpMode =
                    PickUpWindowViewModel.PickUpModes.WindowsControl;
                CRegistryConfig.Singleton.Write(REG_CONFIG.SCCAP_SELECTION, Convert.ToInt32(SCREEN_CAPTURE_SELECTION.CONTROL), REGKEY_PATH_TYPE.RECENTRAL_NODE);
            }
            else if (true == rbDtPickUpMonitor.IsChecked)
            {
                blMonitorMaskVisible = true;
                CRecMain.Singleton.GetViewModelManager().vmPickUpWindow.PickUpMode =
                    PickUpWindowViewModel.PickUpModes.FullScreen;
                CRegistryConfig.Singleton.Write(REG_CONFIG.SCCAP_SELECTION, Convert.ToInt32(SCREEN_CAPTURE_SELECTION.MONITOR), REGKEY_PATH_TYPE.RECENTRAL_NODE);
            }

            // Control and monitor modes work through a global mouse hook, so a second click while
            // the hook is active removes it and cancels the pick instead of starting a new one.
            if (blPickUpControl == true || blMonitorMaskVisible == true)
            {
                if (WindowsHook.MouseHook.Enabled == true)
                {
                    UninitialMouseHook();
                }
                else
                {
                    // The tracker window is created before the hook is installed, so mouse events
                    // from the hook have a window to act on.
                    CheckCreateTrackerWindow(blHide, blPickUp
                        , false, blPickUpRegion);
                    InitialMouseHook();
                }
            }
            else
            {
                CheckCreateTrackerWindow(blHide, blPickUp
                    , true, blPickUpRegion);
            }
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Tears the page down when it is unloaded. This is skipped while CRecMain reports a
        /// display change, so the page survives that event with its bindings and devices intact.
        /// </summary>
        private void OnPageUnLoaded(object sender, RoutedEventArgs e)
        {
            if (true == CRecMain.Singleton.DisplayChangeEvent)
                return;

            // Cleared first so that a later load runs its full setup again.
            bAlreadyLoad = false;

            InfoTracker.CAVerDebug.Log("+");
            if (null != CRecMain.Singleton.oCustomDispatcher)
            {
                CRecMain.Singleton.oCustomDispatcher.Shutdown();
            }
            // Events are unregistered before bindings and devices are released, so no controller
            // or AP callback reaches a half-torn-down page.
            UnInitLiveEditingComponent();

            UnRegCtrlerEvent();
            UnRegAPEvent();

            UnInitUIBinding();
            CRecMain.Singleton.SimplyFunctionSupport(false);
            CRecMain.Singleton.PinTopmostSupport(false);
            CRecMain.Singleton.IntroductionSupport(false);

            UnActiceDevice();
            CRecMain.Singleton.DeleteAllPipOverlayViewModel();

            UnInitListViewScene();
            UnInitPreiviewWindow();
            UnInitFunctionPanel();
            UpdateDeviceTabItem(false);

            UpdateDeviceSingleListItem(true);

            // Dropping the DataContexts detaches the view models from these panels once the page
            // is gone.
            itemSTB.DataContext = null;
            spOtherSetting.DataContext = null;
            spExternalVol.DataContext = null;
            this.DataContext = null;
            CRecMain.Singleton.HideWaitingMessage();
            CRecMain.Singleton.LiveEditIsRingBuffer = false;
            CRecMain.Singleton.StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;

            GridShowFpsIsLowWaring.Visibility = System.Windows.Visibility.Hidden;
            GridWarningIcon.Visibility = System.Windows.Visibility.Hidden;
            // A TIME_GUILD value that is missing or negative is written back as 0, so the next
            // read always finds a non-negative number.
            Int32? timeGuid = CRegistryConfig.Singleton.Read<Nullable<Int32>>(REG_CONFIG.TIME_GUILD, REGKEY_PATH_TYPE.RECENTRAL_NODE);
            if (!timeGuid.HasValue || timeGuid.Value < 0) 
            {
                CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, 0, REGKEY_PATH_TYPE.RECENTRAL_NODE);
            }
        }

        /// <summary>
        /// Shows the functional-button message only once the main device is past the
        /// NOT_INSTANTIATED and INIT states; before that the hover is ignored.
        /// </summary>
        private void OnFunctionalButtonsMouseEnter(object sender, MouseEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
            if (DeviceState.NOT_INSTANTIATED == deviceState
                || DeviceState.INIT == deviceState)
            {
                return;
            }

            CRecMain.Singleton.SetFunctionalMessageVisible();
            InfoTracker.CAVerDebug.Log("-");
        }
        /// <summary>
        /// Mirror of the mouse-enter handler: hides the message with the same state guard, so enter
        /// and leave are ignored as a pair during startup.
        /// </summary>
        private void OnFunctionalButtonsMouseLeave(object sender, MouseEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
            if (DeviceState.NOT_INSTANTIATED == deviceState
                || DeviceState.INIT == deviceState)
            {
                return;
            }

            CRecMain.Singleton.SetApCommand(AP_CMD.SET_HIDEFUNCTIONALMESSAGE, null);
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Moves RootGrid to the visual state named after the new UI mode. Only the standard mode
        /// also re-activates the bar, and any other mode value changes no state.
        /// </summary>
        private void OnUiModeChanged(object sender, UiModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case UI_MODE.SIMPLE:
                    VisualStateManager.GoToElementState(RootGrid, "SimpleMode", e.bUseTransitions);
                    break;
                case UI_MODE.STANDARD:
                    VisualStateManager.GoToElementState(RootGrid, "StandardMode", e.bUseTransitions);
                    SetBarToActive();
                    break;
                case UI_MODE.REAL_SIMPLE:
                    VisualStateManager.GoToElementState(RootGrid, "RealSimpleMode", e.bUseTransitions);
                    break;
            }

            try
            {
                // Returns to live view after every mode change. Any exception thrown by that call
                // is discarded so that the mode switch itself still completes.
                CRecMain.Singleton.InvokeIfNecessary(false, () => { this.OnClickGoLiveBtn(null, null); });
            }
            catch { }
        }

        /// <summary>
        /// Starts an asynchronous seek when the live-editing bar is visible. At most one seek
        /// thread runs at a time, and slider values that arrive while it is still alive are
        /// dropped, not queued.
        /// </summary>
        private void OnTimeShiftBarValueChanged(object sender, DorteRo.ValueChangedEvent e)
        {
            if (LiveEditingBar.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            TimeSpan tmpCurrentPos = e.sliderValue.sliderViewModel.CurrentTimePosition;

            InfoTracker.CAVerDebug.Log("CurrentPos = {0}", tmpCurrentPos.ToString());

            if (null != m_tdCurrentPos && true == m_tdCurrentPos.IsAlive)
            {
                return;
            }

            m_tdCurrentPos = new Thread(new ParameterizedThreadStart(SetCurrentPos));
            m_tdCurrentPos.Start(tmpCurrentPos);
        }

        /// <summary>
        /// Runs on the seek thread. It reads the duration from the live-editing view model and
        /// sends the seek position for the main device to the control layer through
        /// CUREENT_POSITION.
        /// </summary>
        static private void SetCurrentPos(object value)
        {
            string strEvrDevName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            if (string.IsNullOrEmpty(strEvrDevName))
            {
                return;
            }

            TimeSpan tsSeekTime = (TimeSpan)value;
            // The value is taken in TimeSpan ticks of 100 ns, so the millsSec and millsecDuration
            // variables hold ticks, not milliseconds.
            long millsSec = tsSeekTime.Ticks;
            InfoTracker.CAVerDebug.Log("CurrentPos = {0}", millsSec.ToString());

            TimeSpan tsDuration = CRecMain.Singleton.vmLiveEditing.Duration;
            long millsecDuration = tsDuration.Ticks;
            InfoTracker.CAVerDebug.Log("Duration = {0}", millsecDuration.ToString());

            // seek time exceed duration (near end)
            if (millsecDuration - millsSec <= 10000)
            {
                CRecMain.Singleton.SwitchEVRWindow(strEvrDevName, EVR_SWITCH_MODE.EVR_SWITCH_HIDE_VIDEO);
                millsSec = millsecDuration - TimeSpan.FromSeconds(1).Ticks;
            }
            else
            {
                CRecMain.Singleton.SwitchEVRWindow(strEvrDevName, EVR_SWITCH_MODE.EVR_SWITCH_SHOW_VIDEO);
            }

            // The control layer takes a map from device display name to position, and here that
            // map holds only the main device.
            Dictionary<string, long> seekTimes = new Dictionary<string, long>();
            seekTimes.Add(strEvrDevName, millsSec);
            bool bRet = CControllayer.Singleton.SetCommand(CTRL_CMD.CUREENT_POSITION, seekTimes);
            if (!bRet)
            {
                InfoTracker.CAVerDebug.Log("[Set - CTRL_CMD.CUREENT_POSITION]is Fail.");
            }
        }

        /// <summary>
        /// Only logs the position reached when the mouse button is released on the time-shift bar;
        /// seeking itself happens in the value-changed handler.
        /// </summary>
        private void OnTimeShiftBarMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TimeShiftSliderBar tssLiveEditingBar = (TimeShiftSliderBar)sender;
            InfoTracker.CAVerDebug.Log("CurrentPos = {0}", tssLiveEditingBar.ViewModel.CurrentTimePosition.Ticks.ToString());
        }

        /// <summary>
        /// Resets the live-editing view model on the UI thread. The maximum time is set, the
        /// duration is set to one second, the position is set to zero and all marks are cleared.
        /// </summary>
        private void OnInitTimeShiftComponent(object sender, EventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");

            CRecMain.Singleton.InvokeIfNecessary(true, () => {
                CRecMain.Singleton.vmLiveEditing.MaximumTime = LiveEditingMaxTime;
                CRecMain.Singleton.vmLiveEditing.Duration = new TimeSpan(0, 0, 1);
                CRecMain.Singleton.vmLiveEditing.CurrentTimePosition = new TimeSpan(0);
                CRecMain.Singleton.vmLiveEditing.RemoveAllMarks();
            });

            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Keeps the thumbnail preview in step with the mouse while the live-editing bar is
        /// visible.
        /// </summary>
        private void OnThumbnailPositionChanged(object sender, DorteRo.ThumbnailPositionChangedEvent e)
        {
            if (LiveEditingBar.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }
            if (null != LiveEditingBar && null != LiveEditingBar.ThumbnailWindow && e.bVisible)
            {
                System.Windows.Point liveEditingBarPoint = System.Windows.Input.Mouse.GetPosition(LiveEditingBar);
                System.Windows.Point liveEditingThumbnailPoint = System.Windows.Input.Mouse.GetPosition(LiveEditingBar.ThumbnailWindow);
                // The thumbnail is hidden only when the pointer lies outside both the bar and the
                // thumbnail window, so moving from the bar onto the thumbnail keeps it shown.
                if (LiveEditingBar != null && (liveEditingBarPoint.X > LiveEditingBar.Width || liveEditingBarPoint.X < 0 || liveEditingBarPoint.Y > LiveEditingBar.Height || liveEditingBarPoint.Y < 0))
                {
                    if (LiveEditingBar.ThumbnailWindow != null && (liveEditingThumbnailPoint.X > LiveEditingBar.ThumbnailWindow.Width || liveEditingThumbnailPoint.X < 0 || liveEditingThumbnailPoint.Y > LiveEditingBar.ThumbnailWindow.Height || liveEditingThumbnailPoint.Y < 0))
                    {
                        LiveEditingBar.ThumbnailWindow.Visibility = System.Windows.Visibility.Hidden;
                        return;
                    }
                }
                // Otherwise the latest position event is handed to the thumbnail window and a
                // refresh is requested through the AP command queue.
                LiveEditingThumbnailWindow tmpThumbnailWindow = (VIEW.WINDOW.LiveEditingThumbnailWindow)LiveEditingBar.ThumbnailWindow;
                tmpThumbnailWindow.CurThumbnailPositionChangedEvent = e;
                CRecMain.Singleton.SetApCommand(AP_CMD.REFLESH_THUMBNAIL_WINDOW, tmpThumbnailWindow);
            }
        }
        /// <summary>
        /// Routes the routed event to the two-flag overload with both flags set to true.
        /// </summary>
        private void CaptureTypeChange(object sender, RoutedEventArgs e)
        {
            CaptureTypeChange(true, true);
        }


        /// <summary>
        /// Index 0 of the capture mode combo shows the screen selection panel, and index 1 shows
        /// the application panel. SelectionChanged can run while SpScreenSelection is still null,
        /// and that case is skipped with nothing written to the registry.
        /// </summary>
        private void comboBoxCapMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == SpScreenSelection)
            {
                return;
            }

            switch (comboBoxCapMode.SelectedIndex)
            {
                case 0:
                    SpScreenSelection.Visibility = Visibility.Visible;
                    SpApplication.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    SpScreenSelection.Visibility = Visibility.Collapsed;
                    SpApplication.Visibility = Visibility.Visible;
                    // With no application chosen yet, the list is loaded and a capture error is
                    // shown until the user picks one. Otherwise the current choice is previewed
                    // again.
                    if (comboApplication.SelectedIndex < 0)
                    {
                        RefreshApplications();
                        CRecMain.Singleton.SetApCommand(AP_CMD.GRAPH_INFO_ERRORMSG, GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_ERROR);                        
                    }
                    else
                    {
                        comboApplication_SelectionChanged(sender, e);
                    }
                    break;
            }

			// The selected index is saved for any value that reaches this line, including ones
			// outside 0 and 1.
			CRegistryConfig.Singleton.Write(REG_CONFIG.SCCAP_MODE, comboBoxCapMode.SelectedIndex, REGKEY_PATH_TYPE.RECENTRAL_NODE);
        }
        /// <summary>
        /// Rebuilds the application combo from the process list. Entries are added in the same
        /// order as m_listApplication, because comboApplication_SelectionChanged maps SelectedIndex
        /// straight into that list.
        /// </summary>
        private void RefreshApplications()
        {
            List<DTVCAP_PRCSINFO> tmpListApplication = new List<DTVCAP_PRCSINFO>();
            GetProcInfApplication(ref tmpListApplication);

            comboApplication.Items.Clear();
            foreach (DTVCAP_PRCSINFO app in tmpListApplication)
            {
                string appname = app.strProcessName;
                // EVRVideoHandler entries are shown by their main window title, or by the file
                // description of their main module when the title is empty.
                if ("EVRVideoHandler" == appname)
                {
                    System.Diagnostics.Process process = System.Diagnostics.Process.GetProcessById((int)app.unProcessId);
                    if (null != process)
                    {
                        if (!string.IsNullOrEmpty(process.MainWindowTitle))
                            appname = process.MainWindowTitle;
                        else if (null != process.MainModule
                            && null != process.MainModule.FileVersionInfo)
                            appname = process.MainModule.FileVersionInfo.FileDescription;
                    }
                }
                comboApplication.Items.Add(appname);
            }
            // The field is replaced only after the combo is filled, so a selection made during the
            // refill still indexes the previous list.
            m_listApplication = tmpListApplication;
        }
        /// <summary>
        /// A null SelectedValue, as after Items.Clear, means there is nothing selected and nothing
        /// to preview.
        /// </summary>
        private void comboApplication_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == comboApplication.SelectedValue)
            {
                return;
            }
            PreviewApplication(m_listApplication[comboApplication.SelectedIndex]);
        }

        private void OnTimeShiftBarIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        { }

        /// <summary>
        /// Refreshes the live-editing bar on the dispatcher whenever it becomes visible, and does
        /// nothing when it is hidden.
        /// </summary>
        private void OnLiveEditingBarIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (LiveEditingBar.Visibility != Visibility.Visible)
            {
                return;
            }
            CRecMain.Singleton.InvokeIfNecessary(false, () => {
                LiveEditingBar.Refresh();
            });
        }

        /// <summary>
        /// Copies the network-up flag from the event into the page view model; e must be a
        /// NetWorkUpArgs.
        /// </summary>
        private void OnNetWorkUp(object sender, EventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            NetWorkUpArgs fieldNetworkUp = (NetWorkUpArgs)e;
            ViewModel.bNetWorkUp = fieldNetworkUp.bNetWorkUp;
            InfoTracker.CAVerDebug.Log("-");
        }

        private void BtnRefreshApplication_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshApplications();
        }
        /// <summary>
        /// Runs when a live-edit export finishes. In GO, VIEW, PLAY and LOCAL_PLAY states it only
        /// unlocks the record button. In RECORD and BLD states it stops when no export profiles
        /// remain.
        /// </summary>
        private void OnLiveEditExportFinish(object sender, EventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            bool bRet = false;

            DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
            InfoTracker.CAVerDebug.Log("[Pat][20140528]OnLiveEditExportFinish.");

            if (DeviceState.GO == deviceState
                || DeviceState.VIEW == deviceState
                || DeviceState.PLAY == deviceState
                || DeviceState.LOCAL_PLAY == deviceState)
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.LOCK_REC_BTN, false);
                return;
            }
            else if (DeviceState.RECORD == deviceState
                || DeviceState.BLD == deviceState)
            {
                if (0 == CRecMain.Singleton.vmLiveEditExportProgressBar.listExportProfile.Count)
                    return;
            }

            // In the remaining cases flashback recording is switched off before live editing
            // resumes.
            DeviceInfoViewModel devInfoViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (null != devInfoViewModel)
            {
                devInfoViewModel.bFlashBackRecord = false;
            }
            
            // On the UI thread the export timer is stopped and the app returns to live editing. If
            // profiles are still listed, another export run starts with command mode 0.
            CRecMain.Singleton.InvokeIfNecessary(true, () => {
                
                CRecMain.Singleton.vmLiveEditExportProgressBar.StopLiveEditExportTimer();
                bRet = CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 0);
                if (false == bRet)
                {
                    InfoTracker.CAVerDebug.Log("Change to LiveEditStatus is Fail.");
                }
                int profileCount = CRecMain.Singleton.vmLiveEditExportProgressBar.listExportProfile.Count;

                if (profileCount > 0)
                {
                    LIVE_EDIT_PARAM LiveEditParam = new LIVE_EDIT_PARAM();
                    LiveEditParam.nCommandMode = 0;
                    InfoTracker.CAVerDebug.Log("LiveEditProfileCount = {0} , do LiveEditExport.", profileCount.ToString());
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING, LiveEditParam);
                }
                else if (profileCount == 0)
                {
                    InfoTracker.CAVerDebug.Log("LiveEditProfileCount = {0} ,LiveEditExport is finish , do LiveEdit." , profileCount.ToString());
                }
            });

            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Hides the time-not-enough item when the page is 825 pixels wide or less. A width of 800
        /// sets HideTimenotEnough to true, and a width of 826 sets it to false.
        /// </summary>
        private void OnPageSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+", e.NewSize.Width);
            if (e.NewSize.Width <= 825)
            {
                ViewModel.HideTimenotEnough = true;
            }
            else
            {
                ViewModel.HideTimenotEnough = false;
            }
            InfoTracker.CAVerDebug.Log("-");
        }
    }
}
