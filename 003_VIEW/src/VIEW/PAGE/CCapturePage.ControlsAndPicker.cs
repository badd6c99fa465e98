/*
 * Handles the capture page's UI events: switching between multi-source (scene template) and
 * single-source mode, info popups, the audio mixer window, text box focus, zoom-based layout, and
 * picking a screen or window to capture. The pickup flow runs in this order.
 * CheckCreateTrackerWindow creates the PickupWindow in m_wndTracker and minimizes the main window,
 * and InitialMouseHook subscribes to global mouse events. Global mouse moves then snap the tracker
 * to a monitor or to the window under the cursor, recording it in m_lastWnd. A left click freezes
 * the tracker and shows its sub window, and closing the tracker unhooks the mouse and starts a
 * preview from the pickup view model's result.
 */
namespace VIEW.PAGE {
    using HCControlLibrary;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using RECentral;
    using VIEWMODELS.VIEWMODEL;
    using VIEW.WINDOW;
using System.Drawing;
    using InfoTracker;
    using System.Windows.Interop;
    using System.Management;
    using Microsoft.Win32;
    using Controllayer;
    using DorteRo;
    using USER_COLLECT_API = Controllayer.USER_COLLECT_API;

    /// <summary>
    /// CapturePage.xaml 的互動邏輯
    /// </summary>
    public partial class CCapturePage : System.Windows.Controls.Page {

        /// <summary>
        /// Runs a full mode switch: loading cursor, graph stop-and-run, scene template list change,
        /// device data context refresh, first-item selection and a WebSocket notice. It always ends
        /// by clearing CControllayer.ChangeApModeIng, even when a step throws.
        /// </summary>
        private void MultiSingleModeSwitch(bool IsMultiMode)
        {
            // Skips the switch only when the requested mode already equals SupportPIP and a mode
            // change is flagged as in progress. Both conditions must hold, so a matching mode
            // alone does not stop it.
            if (CRecMain.Singleton.SupportPIP == IsMultiMode && CControllayer.Singleton.ChangeApModeIng)
                return;

            CAVerDebug.Log($"[Test111] MultiSingleModeSwitch + ");
            // The switch watcher is stopped before the graph is touched, and nothing in this
            // method starts it again.
            CRecMain.Singleton.SwitchWatcher.Stop();

            try
            {
                // The loading cursor stays in place for the whole switch; bChangeCursor tells the
                // view model to apply it.
                ViewModel.CursorState = m_LoadingCursor;
                ViewModel.bChangeCursor = true;
                // Restarts the graph with the in-switch LED status before the scene template list
                // is enabled or disabled below.
                CControllayer.Singleton.SetCommand(CTRL_CMD.SET_GRAPH_STOP_AND_RUN, Controllayer.GraphManagerParam.AVLED_STATUS.AVLED_IN_SWITCH);
                if(IsMultiMode)
                {
                    CAVerDebug.Log($"[Test111] IsMultiMode +");
                    ViewModel.EnableSTCheckBox = false;
                    // Multi mode sets the first-time flag before enabling the list, and passes the
                    // multi radio button's state straight through as the enable value.
                    CRecMain.Singleton.ManagerPIP.m_bFirstTimeEnableScene = true;
                    CRecMain.Singleton.ManagerPIP.EnableSceneTemplateList(MultiModeRatio.IsChecked.Value);
                    CAVerDebug.Log($"[Test111] IsMultiMode -");
                }
                else
                {
                    CAVerDebug.Log($"[Test111] IsSingleMode +");
                    ViewModel.EnableSTCheckBox = false;
                    // Single mode removes every PIP overlay view model first, then passes the
                    // negated single radio state. A checked single button therefore disables the
                    // scene template list.
                    CRecMain.Singleton.DeleteAllPipOverlayViewModel();
                    CAVerDebug.Log("[Test111] DeleteAllPipOverlayViewModel ");
                    CRecMain.Singleton.ManagerPIP.EnableSceneTemplateList(!SingleModeRatio.IsChecked.Value);
                    CAVerDebug.Log($"[Test111] IsSingleMode -");
                }

                // Copied after the list change so the index indicator follows the scene template
                // state that was just applied.
                ViewModel.CurrentIndexIsVisibility = ViewModel.EnableSceneTemplate;
                CAVerDebug.Log($"[Test111] IsSingleMode +");

                // SetDeviceDataContext is routed through InvokeIfNecessary so it runs on the
                // thread the page's bindings need.
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    SetDeviceDataContext();
                });

                // Selects the first scene or dashboard item by calling the matching preview click
                // handler directly, with null sender and args. Any handler used this way must
                // tolerate nulls.
                Thread SelectFirstDeviceThread = new Thread((o) =>
                {
                    if (IsMultiMode)
                        OntiScenePreviewMouseLeftButtonDown(null, null);
                    else
                        OntiDashBoardPreviewMouseLeftButtonDown(null, null);
                })
                {
                    // Background threads do not keep the process alive if the application exits
                    // while this selection is still running.
                    IsBackground = true
                };
                SelectFirstDeviceThread.Start();

                // Clearing the last selected scenes prevents a selection from the previous mode
                // being reused in the new one.
                CRecMain.Singleton.vmSceneSourceViewModel.LastTimeSelectScenes = null;
                // Broadcasts the new mode as a boolean: true for multi, false for single.
                RECentral.WebSocketManager.CWebSocketManager.Singleton.SendWebSocketCommand(RECentral.WebSocketManager.WebSoctetCommandType.SingleMultiChange, IsMultiMode);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the in-progress flag below is still reset, so a later
                // switch is not blocked.
                CAVerDebug.Log(ex.Message);
            }

            CControllayer.Singleton.ChangeApModeIng = false;
        }

        /// <summary>
        /// Click handler for the checkbox that enables scene templates. It returns when the view
        /// model is missing or templates are already on, so repeated clicks do not switch again.
        /// Otherwise it switches to multi mode, reports the action to GA4 (with -1 and empty
        /// strings in the unused slots), and refreshes the EVR window background last.
        /// </summary>
        private void OnCheckBoxSTEnableClick(object sender, RoutedEventArgs e) {
            //after check
            if (ViewModel == null || ViewModel.EnableSceneTemplate == true) {
                return;
            }
            
            CAVerDebug.Log("ViewModel.EnableSceneTemplate:" + ViewModel.EnableSceneTemplate);
            CAVerDebug.Log("MultiModeRatio.IsChecked.Value:" + MultiModeRatio.IsChecked.Value);
            CAVerDebug.Log("SingleModeRatio.IsChecked.Value:" + SingleModeRatio.IsChecked.Value);

            // HasValue is false only for an indeterminate checkbox, so any checked or unchecked
            // state triggers the switch.
            if (MultiModeRatio.IsChecked.HasValue)
                MultiSingleModeSwitch(true);

            try
            {
                // Analytics errors are logged and never stop the background refresh below.
                CControllayer.Singleton.Ga4Controller.SendGaFunction(USER_COLLECT_API.GA_FUNCTION_ACTION.GA_CATEGORY_WORK, USER_COLLECT_API.GA_FUNCTION_DETIAL.GA_FUNC_SHOW_PIP, -1, -1, "", "", -1, true);
            }
            catch (Exception ex)
            {
                DorteRo.DorviTecDebug.Log(ex.Message);
            }

            CRecMain.Singleton.vmEVRWindow.UpdateEvrRootBackground();

        }

        /// <summary>
        /// Mirror of the enable handler: it returns when templates are already off, then switches
        /// to single mode, reports the hide event and refreshes the EVR background.
        /// </summary>
        private void OnCheckBoxSTDisableClick(object sender, RoutedEventArgs e)
        {
            //after check
            if (ViewModel == null || ViewModel.EnableSceneTemplate == false) {
                return;
            }         

            if (SingleModeRatio.IsChecked.HasValue)
                MultiSingleModeSwitch(false);

            try
            {
                CControllayer.Singleton.Ga4Controller.SendGaFunction(USER_COLLECT_API.GA_FUNCTION_ACTION.GA_CATEGORY_WORK, USER_COLLECT_API.GA_FUNCTION_DETIAL.GA_FUNC_HIDE_PIP, -1, -1, "", "", -1, true);
            }
            catch (Exception ex)
            {
                DorteRo.DorviTecDebug.Log(ex.Message);
            }

            CRecMain.Singleton.vmEVRWindow.UpdateEvrRootBackground();
        }

        /// <summary>
        /// Tunnelling handler for the tab item. Setting Handled stops the click from reaching the
        /// tab, so it cannot be selected while the main device has live editing or instant
        /// highlight on. With no main device, the click passes through.
        /// </summary>
        private void OnTabItemAirPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var vm = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (vm != null) {
                if (vm.EnableLiveEditing || vm.EnableInstantHightlight) {
                    e.Handled = true;
                }
            }
        }

        private void OnSceneScrollViewerInitialized(object sender, EventArgs e) {
            var viewer = sender as ScrollViewer;
            if(viewer != null) {
                // Treats the selected template index as starting at 1, with each item 124 units
                // wide. Index 3 scrolls to (3-1)*124 = 248, and index 1 scrolls to 0.
                viewer.ScrollToHorizontalOffset(((CRecMain.Singleton.ManagerPIP.SelectedSceneTemplateIndex - 1) * 124d));
                viewer = null;
            }
        }

        private void OnbtnLiveEditSettingClick(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on any visibility change of the speed indicator, but resets the network state and
        /// quality only while not streaming. The live values are left alone during a stream.
        /// </summary>
        private void OnStreamSpeedIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (ViewModel.IsStreaming == false) {
                ViewModel.eNetState = NET_STATE.NONE;
                ViewModel.SetNetQuality(0, 0.00001);
            }   
        }

        /// <summary>
        /// The combo box is still closed at the moment of this preview mouse-down, so the hardware
        /// encoder list is refreshed just before the drop-down opens. Clicks on an already open
        /// list, and clicks with no main device, do nothing.
        /// </summary>
        private void OnHwEncodePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var combo = (HCComboBox)sender;
            //if is open return
            if (combo.IsDropDownOpen) {
                return;
            }
            var viewmodel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewmodel == null) {
                return;
            }
            viewmodel.UpdateHwEncode();
        }

        private void OnShowWaringMessage(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ShowWARNINGMessage();
        }

        /// <summary>
        /// Shows the PIP info popup above the button. It uses the button's own ContextMenu if one
        /// is set, otherwise it builds one with InfoStyle that closes when focus leaves (StaysOpen
        /// false).
        /// </summary>
        private void OnbtnSTInfoClick(object sender, RoutedEventArgs e) {
            var btn = (HCButton)sender;
            var contextMenu = btn.ContextMenu;
            if (contextMenu == null) {
                contextMenu = new ContextMenu {
                    PlacementTarget = btn,
                    Placement = System.Windows.Controls.Primitives.PlacementMode.Top,
                    HorizontalOffset = 21,
                    VerticalOffset = 16,
                    Width = 280,
                    StaysOpen = false,
                    Style = TryFindResource("InfoStyle") as Style,
                };
            }
            // The popup text comes from the LAB_PIP_INFO resource through Tag; it is null if the
            // resource is missing.
            contextMenu.Tag = TryFindResource("LAB_PIP_INFO") as string;
            // Toggles the popup: it opens when not visible and closes when already shown.
            contextMenu.IsOpen = (contextMenu.IsVisible == false);
        }

        /// <summary>
        /// Live Editing info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnbtnLiveEditInfoClick(object sender, RoutedEventArgs e) {
            // Same popup pattern as the PIP info button, placed to the right with the
            // LAB_LIVEEDIT_INFO text.
            var btn = (HCButton)sender;
            var contextMenu = btn.ContextMenu;
            if (contextMenu == null) {
                contextMenu = new ContextMenu {
                    PlacementTarget = btn,
                    Placement = System.Windows.Controls.Primitives.PlacementMode.Right,
                    HorizontalOffset = 5,
                    Width = 230,
                    StaysOpen = false,
                    Style = TryFindResource("InfoStyle") as Style,
                };
            }
            contextMenu.Tag = TryFindResource("LAB_LIVEEDIT_INFO") as string;
            contextMenu.IsOpen = (contextMenu.IsVisible == false);
        }


        /// <summary>
        /// Opens a new mixer window when none exists or the old one is hidden; otherwise it brings
        /// the existing one to the front. Errors while building or showing the window are
        /// swallowed.
        /// </summary>
        private void OnbtnAudioMixerClick(object sender, System.Windows.RoutedEventArgs e) {
            if( (ViewModel.AudioMixerWindow == null) ||
                (ViewModel.AudioMixerWindow.IsVisible == false) ) {
                try {
                    ViewModel.AudioMixerWindow = new WINDOW.AudioMixerWindow(CRecMain.Singleton.vmAudioMixer);

                    ViewModel.AudioMixerWindow.Owner = App.Current.MainWindow;
                    // ShowDialog blocks until the mixer closes, so on this path the analytics
                    // event below is sent only after the user closes the window.
                    ViewModel.AudioMixerWindow.ShowDialog();
                }
                catch (Exception) {

                }
            }
            else {
                ViewModel.AudioMixerWindow.Activate();
            }
            try
            {               
                CControllayer.Singleton.Ga4Controller.SendGaFunction(USER_COLLECT_API.GA_FUNCTION_ACTION.GA_CATEGORY_SOUND, USER_COLLECT_API.GA_FUNCTION_DETIAL.GA_FUNC_OPEN_SOUND_MIXER, -1, -1, "", "", -1, true);
            }
            catch (Exception ex)
            {
                DorteRo.DorviTecDebug.Log(ex.Message);
            }

        }

        /// <summary>
        /// Pressing Enter moves focus to the next control, which ends editing in the box. Nothing
        /// happens unless SourceList exists and the sender is a TextBox.
        /// </summary>
        private void OnTEXTBOXPreviewKeyDown(object sender, KeyEventArgs e) {

            TextBox texbox = sender as TextBox;
            if (SourceList == null || texbox == null)
                return;

            if (Key.Return == e.Key) {
                texbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                return;
            }
   
        }

        /// <summary>
        /// Whenever the box loses keyboard focus, focus is pushed onward once more, under the same
        /// SourceList and TextBox checks.
        /// </summary>
        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            TextBox texbox = sender as TextBox;
            if (SourceList == null || texbox == null )
                return;

            texbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));          
        }



        /// <summary>
        /// Single-mode copy of the Enter handler, with the same checks and focus move.
        /// </summary>
        private void OnTEXTBOXSinglePreviewKeyDown(object sender, KeyEventArgs e)
        {

            TextBox texbox = sender as TextBox;
            if (SourceList == null || texbox == null)
                return;

            if (Key.Return == e.Key)
            {
                texbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                return;
            }

        }

        /// <summary>
        /// Single-mode copy of the lost-focus handler.
        /// </summary>
        private void OnLostKeySingleboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox texbox = sender as TextBox;
            if (SourceList == null || texbox == null)
                return;

            texbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }


        /// <summary>
        /// Shows the capture mode info popup with CapModeInfoStyle. Unlike the other info popups it
        /// sets no Tag text, and it toggles open the same way.
        /// </summary>
        private void OnbtnSceneInfoClick(object sender, RoutedEventArgs e) {
            var btn = (HCButton)sender;
            var contextMenu = btn.ContextMenu;
            if (contextMenu == null) {
                contextMenu = new ContextMenu {
                    PlacementTarget = btn,
                    Placement = System.Windows.Controls.Primitives.PlacementMode.Right,
                    VerticalOffset = 11,
                    HorizontalOffset = -11,
                    Width = 399,
                    StaysOpen = false,
                    Style = TryFindResource("CapModeInfoStyle") as Style,
                };
            }
            contextMenu.IsOpen = (contextMenu.IsVisible == false);

        }

        /// <summary>
        /// Going live turns on auto scroll in live editing. It then refreshes the snapshot-allowed
        /// state on both the capture page and the EVR window so they agree.
        /// </summary>
        private void OnClickGoLiveBtn(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.vmLiveEditing.bAutoScroll = true;
            CRecMain.Singleton.vmCapturePage.UpdateSnapshotAllowState();
            CRecMain.Singleton.vmEVRWindow.UpdateSnapshotAllowState();
        }

        private void gdPreviewScreen_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The margin is rebuilt from the zoom factor, not from the new size. At zoom 1.5 it
            // becomes left 4.5 and bottom 54.
            CRecMain.Singleton.vmCapturePage.margin_gdPreviewScreenMargin = new Thickness(3 * CRecMain.Singleton.vmRecMainWindow.dZoomSize, 0, 0, 36 * CRecMain.Singleton.vmRecMainWindow.dZoomSize);
        }

        private void gridPreviewScreen_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A fixed margin that ignores zoom, unlike the preview screen margin above.
            CRecMain.Singleton.vmCapturePage.marginGridPreviewScreenMargin = new Thickness(270, 0, 0, 278);
        }


        private void MDIContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Scales the container evenly by the zoom factor, with a new transform on every size
            // change. At zoom 1.25 everything is drawn 25% larger.
            ScaleTransform scaleTransform = new ScaleTransform(CRecMain.Singleton.vmRecMainWindow.dZoomSize, CRecMain.Singleton.vmRecMainWindow.dZoomSize);
            MDIContainer.LayoutTransform = scaleTransform;
        }

        private void OnClickFaceSetting(object sender, RoutedEventArgs e)
        {
            try
            {
                // The property page opens only when a source list item is selected; any exception
                // is swallowed.
                if (CRecMain.Singleton.vmSceneSourceViewModel.bIsSourceListSelected)
                    CRecMain.Singleton.vmSceneSourceViewModel.OpenAVerPropertyPageForCommonDev();
            }
            catch(Exception ex)
            {

            }
        }


        private void cbPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void cbPreviewMouseDown2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void LiveEditingFlashBackTextBoxGotFocus(object sender, RoutedEventArgs e) {
            // bIsNeedUnitForFlashBack is false while the flashback box has focus and set back to
            // true when focus leaves.
            ViewModel.bIsNeedUnitForFlashBack = false;
        }

        private void LiveEditingFlashBackTextBoxLostFocus(object sender, RoutedEventArgs e) {
            ViewModel.bIsNeedUnitForFlashBack = true;
        }

        #region MouseHook
        /// <summary>
        /// Enables the global hook and attaches the down and move handlers. Calling this twice
        /// without UninitialMouseHook attaches each handler twice.
        /// </summary>
        private void InitialMouseHook()
        {
            WindowsHook.MouseHook.Enabled = true;
            WindowsHook.MouseHook.GlobalMouseDown += MouseHook_GlobalMouseDown;
            WindowsHook.MouseHook.GlobalMouseMove += MouseHook_GlobalMouseMove;
        }
        
        /// <summary>
        /// Disables the hook and detaches both handlers, undoing InitialMouseHook.
        /// </summary>
        private void UninitialMouseHook()
        {
            WindowsHook.MouseHook.Enabled = false;

            WindowsHook.MouseHook.GlobalMouseDown -= MouseHook_GlobalMouseDown;
            WindowsHook.MouseHook.GlobalMouseMove -= MouseHook_GlobalMouseMove;
        }
        private void MouseHook_GlobalMouseWheel(object sender, WindowsHook.MouseHook.MouseEventArgs e)
        {

        }

        private void MouseHook_GlobalMouseDoubleClick(object sender, WindowsHook.MouseHook.MouseEventArgs e)
        {

        }
        /// <summary>
        /// Creates the pickup tracker once and reuses it until it closes, hooking its Closed event
        /// and the sub window's reset button only at creation. Every call reapplies the resize,
        /// drag and minimum-size flags and the parent window.
        /// </summary>
        private void CheckCreateTrackerWindow(bool canResize, bool canDragMove, bool show, bool isNeedCheckMinumn)
        {
            // check create tracker
            if (m_wndTracker == null)
            {
                m_wndTracker = new PickupWindow();
                m_wndTracker.Closed += OnPickupWindowClosed;

                if (m_wndTracker.m_wndSubWindow != null)
                {
                    m_wndTracker.m_wndSubWindow.btnReset.Click += OnPickupSubWindowSelect;
                }
            }
            m_wndTracker.CanResize = canResize;
            m_wndTracker.CanDragMove = canDragMove;
            m_wndTracker.IsNeedCheckMinimun = isNeedCheckMinumn;
            m_wndTracker.ParentWindow = App.Current.MainWindow;
            // Screen selection stays disabled until OnPickupWindowClosed enables it again.
            SpScreenSelection.IsEnabled = false;
            // The main window is minimized so it does not cover the screen or window being picked.
            App.Current.MainWindow.WindowState = WindowState.Minimized;
            if (show)
                m_wndTracker.Show();
            // end 
        }
        /// <summary>
        /// Finds the capture-app entry for the screen that contains rect, by comparing each entry's
        /// nWindowHandle with that screen's Handle truncated to int. The first match is returned
        /// through info; scr is set in every case.
        /// </summary>
        private bool GetProcInfo(System.Windows.Win32Api.RECT rect, ref DTVCAP_PRCSINFO info, ref DorteRo.UTIL.Screen scr)
        {

            // GetCommand fills the list through an object ref. The loop below needs infoList to
            // still hold a List<DTVCAP_PRCSINFO> after the call.
            object infoList = new List<DTVCAP_PRCSINFO>();
            // get the capture process.
            CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_CAP_APP_INFO, ref infoList);
            // convert the rect to screen.
            scr = DorteRo.UTIL.Screen.FromRectangle(rect);
            List<DTVCAP_PRCSINFO> infolist = infoList as List<DTVCAP_PRCSINFO>;
            // search the window handle.
            foreach (DTVCAP_PRCSINFO temp in infolist)
            {
                if (temp.nWindowHandle == (int)scr.Handle)
                {
                    info = temp;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup as above, but matches the given window handle, also truncated to int.
        /// </summary>
        private bool GetProcInfo(IntPtr hwnd, ref DTVCAP_PRCSINFO info)
        {
            object infoList = new List<DTVCAP_PRCSINFO>();
            // get the capture process.
            CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_CAP_APP_INFO, ref infoList);
            // search the window handle.
            List<DTVCAP_PRCSINFO> infolist = infoList as List<DTVCAP_PRCSINFO>;
            foreach (DTVCAP_PRCSINFO temp in infolist)
            {
                if (temp.nWindowHandle == (int)hwnd)
                {
                    info = temp;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Appends to the caller's list without clearing it, so entries from earlier calls remain.
        /// </summary>
        private bool GetProcInfApplication(ref List<DTVCAP_PRCSINFO> lstResult)
        {
            object infoList = new List<DTVCAP_PRCSINFO>();
            // get the capture process.
            CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_CAP_APP_INFO, ref infoList);
            List<DTVCAP_PRCSINFO> infolist = infoList as List<DTVCAP_PRCSINFO>;
            foreach (DTVCAP_PRCSINFO temp in infolist)
            {
                // Keeps entries whose unProcessType is neither 0 nor 1 and whose process name is
                // not "Desktop".
                if (temp.unProcessType != 0 && 1 != temp.unProcessType)
                {
                    if ("Desktop" != temp.strProcessName)
                    {
                        lstResult.Add(temp);
                    }
                }
            }
            // Returns true whether or not anything was added.
            return true;
        }
        /// <summary>
        /// Returns the first device flagged bIsScreenCapture; false means none is present and
        /// refDeviceInfo is unchanged.
        /// </summary>
        private bool GetScreenCaptureDeviceInfo(ref AVER_DEVICE_INFO refDeviceInfo)
        {
            object infoList = new List<AVER_DEVICE_INFO>();
            CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_DEVICE_INFO, ref infoList);
            List<AVER_DEVICE_INFO> infolist = infoList as List<AVER_DEVICE_INFO>;
            foreach (AVER_DEVICE_INFO temp in infolist)
            {

                if (temp.bIsScreenCapture)
                {
                    refDeviceInfo = temp;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs when the tracker closes and turns the pickup result into a preview. Clearing
        /// m_wndTracker makes the next CheckCreateTrackerWindow build a fresh tracker, and the
        /// mouse hook is removed only if it is still enabled.
        /// </summary>
        private void OnPickupWindowClosed(object sender, EventArgs eventArgs)
        {
            SpScreenSelection.IsEnabled = true;
            //process  result
            m_wndTracker = null;
            if (WindowsHook.MouseHook.Enabled)
            {
                UninitialMouseHook();
            }
            // The pickup view model holds the chosen area and mode; its resolution text is copied
            // to the page whether or not a preview starts.
            PickUpWindowViewModel info = CRecMain.Singleton.GetViewModelManager().vmPickUpWindow;
            tbResolution.Text = info.strResolution;
            if (info.DoPreview)
            {
                // Converts the stored size into right and bottom edges. Left 100, top 50, width
                // 800 and height 600 give right 900 and bottom 650.
                System.Windows.Win32Api.RECT rect = new System.Windows.Win32Api.RECT { Left = info.nLeft, Top = info.nTop, Right = info.nWidth + info.nLeft, Bottom = info.nHeight + info.nTop };

                // single screen preview.
                if (info.PickUpMode == PickUpWindowViewModel.PickUpModes.SingleScreen)
                {
                    PreviewSingleScreen(rect);
                }
                else if (info.PickUpMode == PickUpWindowViewModel.PickUpModes.ScreenRegion)
                {
                    PreviewScreenRegion(rect);
                }
                else if (info.PickUpMode == PickUpWindowViewModel.PickUpModes.WindowsControl)
                {
                    // Window mode ignores rect and previews the last window recorded by
                    // OnMouseMovePickupApplication.
                    PreviewWindowsControl(m_lastWnd);
                }
            }

            // GET the capture process information.
            DeviceInfoViewModel vm = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            // A capture process with no name or a zero window handle is reported as a capture
            // error, whatever the pickup mode was.
            if (vm.DtCapProcInfo.strProcessName == null || vm.DtCapProcInfo.nWindowHandle == 0)
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.GRAPH_INFO_ERRORMSG, GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_ERROR);
            }
        }

        /// <summary>
        /// Global mouse moves go to screen tracking or window tracking, depending on which pickup
        /// radio button is checked; with neither checked, moves are ignored.
        /// </summary>
        private void MouseHook_GlobalMouseMove(object sender, WindowsHook.MouseHook.MouseEventArgs e)
        {
            System.Windows.Win32Api.POINT pt = new System.Windows.Win32Api.POINT { X = e.X, Y = e.Y };
            if (this.rbDtPickUpMonitor.IsChecked.GetValueOrDefault() == true && rbDtPickUpMonitor.IsChecked != null)
            {
                OnMouseMovePickupScreen(pt);
            }
            else if (this.rbDtPickUpControlItem.IsChecked.GetValueOrDefault() == true && this.rbDtPickUpControlItem.IsChecked != null)
            {
                OnMouseMovePickupApplication(pt);
            }
        }

        /// <summary>
        /// Reads a window title with WM_GETTEXT into a 256-character buffer, so longer titles are
        /// cut short.
        /// </summary>
        private string GetWindowText(IntPtr hwnd)
        {
            const uint WM_GETTEXT = 0x000D;
            StringBuilder sb = new System.Text.StringBuilder(256);
            System.Windows.Win32Api.SendMessage(hwnd, WM_GETTEXT, (UIntPtr)sb.Capacity, sb);
            return sb.ToString();
        }
        
        /// <summary>
        /// Moves the tracker over the window under the cursor, clipped to that window's screen. It
        /// does nothing until a tracker exists.
        /// </summary>
        private void OnMouseMovePickupApplication(System.Windows.Win32Api.POINT pt)
        {
            // check create tracker
            if (m_wndTracker == null)
            {
                return;
            }
            // get hanle
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(m_wndTracker);
            // The tracker's own handle is passed along with the point to find the window under the
            // cursor.
            IntPtr hwnd = System.Windows.Win32Helper.WindowFromPoint(wih.Handle, pt);
            if (Win32Api.NULL == hwnd) return;

            IntPtr hwndRoot = System.Windows.Win32Api.GetAncestor(hwnd, Win32Api.Ancestors.GaRoot);
            // Points whose root window is titled "Program Manager" are skipped, so the last picked
            // window stays selected.
            if (GetWindowText(hwndRoot) == "Program Manager")
                return;
            
            // Records the window under the cursor, not its root, so a child control can be picked;
            // OnPickupWindowClosed previews this handle.
            m_lastWnd = hwnd;

            var vm = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            // The selected window is pushed to the main device only when it is a screen capture
            // device.
            if (vm != null && vm.IsScreenCapture == true)
                vm.ScCapSelWindow = m_lastWnd;

            // get window rect base on handle.
            System.Windows.Win32Api.RECT rect = new System.Windows.Win32Api.RECT();
            System.Windows.Win32Api.GetWindowRect(m_lastWnd, ref rect);

            CAVerDebug.Log(string.Format("L:{0:0000} T:{1:0000} R:{2:0000} B:{3:0000} hWnd: {4:X} m_lastWnd: {5:X8}", rect.Left, rect.Top, rect.Right, rect.Bottom, hwnd, m_lastWnd));

            // Transfrom to screen.
            DorteRo.UTIL.Screen currentScreen = DorteRo.UTIL.Screen.FromRectangle(rect);

            // limit rect in the screen.
            rect.Left = Math.Max(rect.Left, currentScreen.Bounds.X);
            // With the Left clamp just above, this keeps the rectangle on its screen. A window
            // from -20 to 2000 on a screen from 0 to 1920 becomes 0 to 1920.
            rect.Top = Math.Max(rect.Top, currentScreen.Bounds.Y);
            rect.Right = Math.Min(rect.Right, currentScreen.Bounds.X + currentScreen.Bounds.Width);
            rect.Bottom = Math.Min(rect.Bottom, currentScreen.Bounds.Y + currentScreen.Bounds.Height);

            // set window position on this rect.
            System.Windows.Win32Helper.CheckMoveWindow(m_wndTracker, rect, false);
            // Shows the tracker on the first move and brings it to the front on later ones.
            if (!m_wndTracker.IsVisible)
            {
                m_wndTracker.Show();
            }
            else
            {
                m_wndTracker.Activate();
            }


        }
        
        /// <summary>
        /// Snaps the tracker to the monitor under the cursor. It uses m_wndTracker without a null
        /// check, so the tracker must exist before the hook delivers moves.
        /// </summary>
        private void OnMouseMovePickupScreen(System.Windows.Win32Api.POINT pt)
        {
            DorteRo.UTIL.Screen currentScreen = DorteRo.UTIL.Screen.FromPoint(pt);
            System.Drawing.Rectangle rect = currentScreen.Bounds;
            // The monitor bounds go through TryTransformFromDevice before they are compared with
            // the tracker's Left, Top, Width and Height.
            m_wndTracker.TryTransformFromDevice(ref rect);

            System.Drawing.Rectangle window = new System.Drawing.Rectangle
            {
                X = (int)m_wndTracker.Left,
                Width = (int)m_wndTracker.Width,
                Y = (int)m_wndTracker.Top,
                Height = (int)m_wndTracker.Height
            };

            // The relative size difference, as a fraction of the monitor size. A tracker 1700 wide
            // on a 1920 monitor gives (1700-1920)/1920 ≈ -0.115.
            double WidthRate = (m_wndTracker.Width - rect.Width) / rect.Width;
            double HeightRate = (m_wndTracker.Height - rect.Height) / rect.Height;
            // Snaps when the tracker is not fully inside the monitor or either size differs by
            // more than 10%. The -0.115 case above snaps; a tracker 1800 wide (about -0.06) fully
            // on the screen is left alone.
            if (!rect.Contains(window) || (Math.Abs(WidthRate) > 0.1) || (Math.Abs(HeightRate) > 0.1))
            {
                m_wndTracker.Left = rect.Left;
                m_wndTracker.Top = rect.Top;
                m_wndTracker.Width = rect.Width;
                m_wndTracker.Height = rect.Height;
            }
            if (!m_wndTracker.IsVisible)
            {
                // Errors from Show are swallowed, so a failed show is retried on the next mouse
                // move.
                try
                {
                    m_wndTracker.Show();
                }
                catch (Exception)
                {

                }

            }
        }
        #region unUse

        private void MouseHook_GlobalMouseUp(object sender, WindowsHook.MouseHook.MouseEventArgs e)
        {
        }

        #endregion
        /// <summary>
        /// A left click while the sub window is hidden freezes the selection. Detaching the move
        /// handler stops tracking, and OnPickupSubWindowSelect attaches it again.
        /// </summary>
        private void MouseHook_GlobalMouseDown(object sender, WindowsHook.MouseHook.MouseEventArgs e)
        {
            if (e.Button == WindowsHook.Buttons.Left && m_wndTracker != null 
                && m_wndTracker.m_wndSubWindow != null && !m_wndTracker.m_wndSubWindow.IsVisible)
            {
                WindowsHook.MouseHook.GlobalMouseMove -= MouseHook_GlobalMouseMove;
                // The sub window is positioned and shown through InvokeIfNecessary rather than
                // directly in the hook callback.
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    ShowPickupSubWindow();
                });
            }
        }
        //
        private void ShowPickupSubWindow()
        {
            // If the tracker is too small to hold the sub window plus this 8-unit buffer, the sub
            // window goes outside it; otherwise it sits inside the bottom-right corner, 4 units
            // in.
            double gapTopWindow = 8; // buffer;
            // adjust position for sub window
            if (m_wndTracker.Width < (m_wndTracker.m_wndSubWindow.Width + gapTopWindow) ||
                m_wndTracker.Height < (m_wndTracker.m_wndSubWindow.Height + gapTopWindow))
            {
                // size too small.
                System.Drawing.Rectangle main = new System.Drawing.Rectangle((int)m_wndTracker.Left, (int)m_wndTracker.Top, (int)m_wndTracker.Width, (int)m_wndTracker.Height);
                System.Drawing.Rectangle sub = new System.Drawing.Rectangle((int)m_wndTracker.m_wndSubWindow.Left, (int)m_wndTracker.m_wndSubWindow.Top, (int)m_wndTracker.m_wndSubWindow.Width, (int)m_wndTracker.m_wndSubWindow.Height);
                // The outside placement is computed in device coordinates and converted back
                // before it is applied to the sub window.
                m_wndTracker.TryTransformToDevice(ref main);
                m_wndTracker.TryTransformToDevice(ref sub);
                DorteRo.UTIL.Screen screen = DorteRo.UTIL.Screen.FromRectangle(main);
                double yBottom = main.Y + main.Height + sub.Height;
                // Right-aligns the sub window with the tracker without crossing the screen's right
                // edge. With a tracker at X 100 and width 200 and a 300-wide sub window, X =
                // min(0, 1920-300) = 0.
                var X = Math.Min(main.X + main.Width - sub.Width, screen.Bounds.Left + screen.Bounds.Width - sub.Width);
                var resultRectangle = sub;
                // When the right-aligned X would fall left of the screen, it is pinned to the
                // screen's left edge.
                if (X < screen.Bounds.Left)
                {
                    resultRectangle.X = screen.Bounds.Left;
                }
                else
                {
                    resultRectangle.X = X;
                }
                // Goes 1 unit below the tracker if its bottom would stay above the screen's bottom
                // edge; otherwise it goes 1 unit above the tracker.
                if (yBottom < screen.Bounds.Bottom)
                {
                    resultRectangle.Y = (main.Y + main.Height + 1);
                }
                else
                {
                    resultRectangle.Y = (main.Y - sub.Height - 1);
                }
                m_wndTracker.TryTransformFromDevice(ref resultRectangle);
                m_wndTracker.m_wndSubWindow.Left = resultRectangle.X;
                m_wndTracker.m_wndSubWindow.Top = resultRectangle.Y;
            }
            else
            {
                // In the inside case, the tracker gives up Topmost before the sub window is placed
                // over it.
                m_wndTracker.Topmost = false;
                int gap = (int)(gapTopWindow / 2);
                // Inset is gap = 4: a 1000-wide tracker at Left 0 with a 300-wide sub window puts
                // the sub window at 0 + (1000 - 300 - 4) = 696.
                m_wndTracker.m_wndSubWindow.Left = m_wndTracker.Left + (m_wndTracker.Width - m_wndTracker.m_wndSubWindow.Width - gap);
                m_wndTracker.m_wndSubWindow.Top = m_wndTracker.Top + (m_wndTracker.Height - m_wndTracker.m_wndSubWindow.Height - gap);
            }
            if (!m_wndTracker.m_wndSubWindow.IsVisible)
                m_wndTracker.m_wndSubWindow.Show();
        }
        /// <summary>
        /// The sub window's reset button hides both windows and attaches the move handler again,
        /// returning to live tracking. This balances the detach made on mouse-down.
        /// </summary>
        private void OnPickupSubWindowSelect(object sender, EventArgs eventArgs)
        {
            m_wndTracker.Hide();
            m_wndTracker.m_wndSubWindow.Hide();

            WindowsHook.MouseHook.GlobalMouseMove += MouseHook_GlobalMouseMove;
        }
        private void MouseHook_GlobalMouseClick(object sender, WindowsHook.MouseHook.MouseEventArgs e)
        {

        }
        #endregion // MouseHook
    }
}
