/*
 * Handles the capture page's button clicks, key presses, tab switches and the low-disk-space
 * event, mostly by passing the request to CRecMain.Singleton, its device manager or the current
 * device view model. OnNoEnoughSpace is the only stateful path. It gets a null argument or a
 * CtrlArgs whose code means video capture stopped; it then stops live editing, shows modal
 * messages, and may ask the user for an export folder. While its dialogs are open it unregisters
 * itself from the graph event manager and registers again afterwards. The profile handlers each
 * fetch the main device view model and return early when there is none; the color and audio
 * handlers use the current device instead.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;

using VIEW.USER_CONTROL;

using System.Windows.Threading;
using System.Windows.Interop;

using CefSharp;

using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using Controllayer;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.CONSTANCES;
using static Controllayer.CDeviceFeatureParser;
using VIEW.WINDOW;
using HCControlLibrary;
using VIEWMODELS.VIEWMODEL;
using System.Runtime.CompilerServices;
using GraphManagerParam = Controllayer.GraphManagerParam;
using USER_COLLECT_API = Controllayer.USER_COLLECT_API;

namespace VIEW.PAGE
{
    /// <summary>
    /// Interaction logic for CCapturePage.xaml
    /// </summary>
    public partial class CCapturePage : Page
    {
        /// <summary>
        /// Takes two kinds of input: a null EventArgs ends the alarm by stopping live editing, and
        /// a CtrlArgs carrying VIDEO_DEVICE_STOP_CAPTURING starts the out-of-space handling. Any
        /// other EventArgs type does nothing. Exceptions thrown anywhere in the body are swallowed
        /// by the catch at the end, so this method never throws to the event source.
        /// </summary>
        private void OnNoEnoughSpace(Object sender,EventArgs e)
        {
            try
            {
                // Null is the stop signal for this handler, so this branch runs the shutdown steps
                // without looking at any event code.
                if(null==e)// End Recording Mistake alarming Until receive null object 
                {

                    // The main device is used here, not the current one, because instant highlight
                    // and the live-edit state belong to the main device's view model.
                    DeviceInfoViewModel _vmDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (_vmDevInfo != null)
                    {
                        if (_vmDevInfo.EnableInstantHightlight)
                        {
                            // The START_LIVE_EDITING command with argument 3 is sent only while an
                            // instant-highlight recording is active, and the flag is cleared
                            // straight after so a later call does not send it again.
                            if (_vmDevInfo.bInstanthightLightRecording)
                            {
                                CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 3);   // stop LelidEdit Connect
                                _vmDevInfo.bInstanthightLightRecording = false;
                            }

                            // bIsStopping guards the cancel sequence: setting it before
                            // CancelLiveEditExport means a second pass through this code skips the
                            // cancel and the -1 command.
                            if (!CRecMain.Singleton.vmLiveEditExportProgressBar.bIsStopping)
                            {
                                // stop LelidEdit Connect
                                CRecMain.Singleton.vmLiveEditExportProgressBar.bIsStopping = true;
                                CRecMain.Singleton.vmLiveEditExportProgressBar.CancelLiveEditExport();
                                CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, -1);
                            }

                            // Shown modally and owned by the main window, so the code below, which
                            // turns instant highlight off, runs only after the user closes this
                            // message.
                            LiveEditingMessageWindow m_window1 = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.NO_SPACE_FOR_RECORD, 3600);
                            m_window1.Owner = Application.Current.MainWindow;
                            m_window1.ShowDialogEx();

                            // The DisableLiveEditing registry value is true only while
                            // EnableInstantHightlight is set to false, and is written back to
                            // false right after.
                            RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", true);
                            _vmDevInfo.EnableInstantHightlight = false;
                            RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", false);
                        }
                        else
                        {
                            // Without instant highlight there is no recording flag to clear and no
                            // message; only the export cancel runs, under the same bIsStopping
                            // guard.
                            if (!CRecMain.Singleton.vmLiveEditExportProgressBar.bIsStopping)
                            {
                                // stop LelidEdit Connect
                                CRecMain.Singleton.vmLiveEditExportProgressBar.bIsStopping = true;
                                CRecMain.Singleton.vmLiveEditExportProgressBar.CancelLiveEditExport();
                                CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, -1);
                            }
                        }
                    }           
                }
                else if (e is CtrlArgs)// Start Alarming
                {
                    var CtrlEvent = e as CtrlArgs;

                    // CtrlCode is cast to the graph event enum; any other code falls through and
                    // the method does nothing.
                    if (GraphManagerParam.AVER_SBE_EVENT.VIDEO_DEVICE_STOP_CAPTURING == (GraphManagerParam.AVER_SBE_EVENT)CtrlEvent.CtrlCode)
                    {
                        InfoTracker.CAVerDebug.Log("Disk is not enough to create tmp.");

                        // Duration is truncated to whole seconds. For example, 125.7 seconds
                        // becomes 125, which passes the check below, while exactly 90 does not.
                        int cDuration = (int)CRecMain.Singleton.vmLiveEditing.Duration.TotalSeconds;
                        if (cDuration > 90) // ring buffer size 為 90 秒, 當空間不足時 避免開始存 Thumbnail
                        {
                            // Marking the session as ring buffer here decides which branch runs
                            // further down: the two-button export prompt instead of the forced
                            // disable.
                            CRecMain.Singleton.LiveEditIsRingBuffer = true;   // 此次 LiveEdit 已經開 Ring buffer
                            CRecMain.Singleton.StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.PAUSE;
                        }

                        DeviceInfoViewModel vmDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        if (vmDevInfo != null) // Instant Highlight
                        {
                            // All dialogs and view-model changes below run inside the delegate
                            // passed to InvokeIfNecessary, so they go through CRecMain's
                            // dispatching helper rather than running directly on the event's
                            // thread.
                            CRecMain.Singleton.InvokeIfNecessary(false, () =>
                            {
                                // Unregistering first means that further stop-capture events do
                                // not reach this handler while the modal dialogs below are open;
                                // RegEvent at the end of the delegate restores it.
                                CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.VIDEO_DEV_STOP_CAPTURE, OnNoEnoughSpace);
                                
                                if (vmDevInfo.EnableInstantHightlight)
                                {
                                    if (vmDevInfo.EnableInstantHightlight)
                                    {
                                        // Both sub-branches end the same way (disable instant
                                        // highlight, refresh the UI); they differ only in the stop
                                        // commands and in which message is shown:
                                        // NO_SPACE_FOR_RECORD when recording,
                                        // LAUNCH_FAIL_LESS_THAN_MIN when not.
                                        if (vmDevInfo.bInstanthightLightRecording)
                                        {
                                            CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 3);   // stop LelidEdit Connect
                                            vmDevInfo.bInstanthightLightRecording = false;

                                            if (!CRecMain.Singleton.vmLiveEditExportProgressBar.bIsStopping)
                                            {
                                                // stop LelidEdit Connect
                                                CRecMain.Singleton.vmLiveEditExportProgressBar.bIsStopping = true;
                                                CRecMain.Singleton.vmLiveEditExportProgressBar.CancelLiveEditExport();
                                                CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, -1);
                                            }

                                            LiveEditingMessageWindow m_window1 = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.NO_SPACE_FOR_RECORD, 3600);
                                            m_window1.Owner = Application.Current.MainWindow;
                                            m_window1.ShowDialogEx();
                                        }
                                        else
                                        {
                                            LiveEditingMessageWindow m_window1 = new LiveEditingMessageWindow(LiveEditingMessageWindow.MessageType.LAUNCH_FAIL_LESS_THAN_MIN, 3600);
                                            m_window1.Owner = Application.Current.MainWindow;
                                            m_window1.ShowDialogEx();
                                        }

                                        RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", true);
                                        vmDevInfo.EnableInstantHightlight = false;
                                        // The device-state refresh runs while the
                                        // DisableLiveEditing flag is still true, before it is
                                        // written back to false.
                                        CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);
                                        RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", false);
                                    }
                                }
                                else
                                {
                                    // LiveEditIsRingBuffer is true only when the duration check
                                    // above passed during this or an earlier event; if not, the
                                    // user gets a one-button warning and live editing is forced
                                    // off.
                                    if (!CRecMain.Singleton.LiveEditIsRingBuffer)
                                    {
                                        InfoTracker.CAVerDebug.Log("LiveEdit is not RingBuffer.");
                                        // Title, message and button text come from resource keys
                                        // through TryFindResource; a missing key yields null after
                                        // the as-cast.
                                        var winMsg = new MessageWindow(MessageWindow.MessageType.WARNING);
                                        winMsg.SetTitle(TryFindResource("LAB_TMP_FAILED") as string);
                                        winMsg.SetMessageContent(TryFindResource("LAB_MSG_TMP_FAILED") as string, "");
                                        winMsg.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_OK") as string, "");
                                        winMsg.Owner = Application.Current.MainWindow;
                                        winMsg.ShowDialogEx();

                                        InfoTracker.CAVerDebug.Log("ForceToDisableLiveEditing +");
                                        vmDevInfo.ForceToDisableLiveEditing();
                                        InfoTracker.CAVerDebug.Log("ForceToDisableLiveEditing -");
                                    }
                                    else
                                    {
                                        InfoTracker.CAVerDebug.Log("LiveEdit is RingBuffer.");
                                        var winMsg = new MessageWindow(MessageWindow.MessageType.WARNING);
                                        winMsg.SetTitle(TryFindResource("LAB_STOP_LIVEEDITING") as string);
                                        winMsg.SetMessageContent(TryFindResource("LAB_MSG_STOP_LIVEEDITING") as string, "");
                                        // The two buttons offer choosing an export path or not
                                        // saving; the switch below acts only on Button.RIGHT.
                                        winMsg.SetBtn(MessageWindow.ButtonNum.TWO,
                                                        TryFindResource("LAB_SELECT_PATH") as string,
                                                        TryFindResource("LAB_NOT_SAVE") as string);
                                        winMsg.Owner = Application.Current.MainWindow;
                                        MessageWindow.Button _button = winMsg.ShowDialogEx();
                                        InfoTracker.CAVerDebug.Log("Handle LiveEdit has not enough space. button: {0} +", _button);
                                        switch (_button)
                                        {
                                            // RIGHT runs the export flow: ask for a folder until a
                                            // valid one with enough space is chosen or the user
                                            // cancels, then export.
                                            case MessageWindow.Button.RIGHT:
                                                {
                                                    bool bCancel = false;
                                                    // The required export size is read once before the
                                                    // loop and reused for every folder tried; the
                                                    // message below reports it in KB.
                                                    ulong u64_dur = vmDevInfo.GetExportSpace();
                                                    // The loop only ends through a break: cancelling the
                                                    // dialog, or choosing a folder that passes both
                                                    // checks. Each continue disposes the dialog and
                                                    // opens a new one.
                                                    while (true)
                                                    {
                                                        using (System.Windows.Forms.FolderBrowserDialog fbDlg = new System.Windows.Forms.FolderBrowserDialog())
                                                        {

                                                            fbDlg.ShowNewFolderButton = true;
                                                            System.Windows.Forms.DialogResult result = fbDlg.ShowDialog();
                                                            // Any result other than OK, such as Cancel or
                                                            // closing the dialog, counts as giving up; bCancel
                                                            // then stops the export commands from being sent.
                                                            if (result != System.Windows.Forms.DialogResult.OK)
                                                            {
                                                                bCancel = true;
                                                                // This break sits inside the using block but still
                                                                // leaves the while loop, and the dialog is disposed
                                                                // on the way out.
                                                                break;
                                                            }
                                                            // 驗證保存路徑是否可用
                                                            if (!CRecMain.Singleton.CheckPathValid(fbDlg.SelectedPath))
                                                            {
                                                                // An invalid path shows the folder dialog again
                                                                // without any message from this method.
                                                                continue;
                                                            }
                                                            if (!CRecMain.Singleton.CheckSpaceIsEnough(fbDlg.SelectedPath, u64_dur))// 輸出空間檢查
                                                            {
                                                                // For example, if GetExportSpace returned 2048, the
                                                                // box reads "Require 2048 KB." and the folder dialog
                                                                // opens again.
                                                                MessageBox.Show(string.Format("This storage has no enough space.\nRequire {0} KB.", u64_dur));
                                                                continue;
                                                            }

                                                            // ExportPath is set only after the path and space
                                                            // checks pass, so an unusable folder never reaches
                                                            // the view model.
                                                            vmDevInfo.ExportPath = fbDlg.SelectedPath;
                                                        }
                                                        break;
                                                    }
                                                    if (!bCancel)
                                                    {
                                                        // Marks are cleared before the export command is
                                                        // sent; the two commands go out in this order only
                                                        // when a folder was accepted.
                                                        CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_CLEAR_MARKS);
                                                        CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
                                                    }
                                                }
                                                break;
                                            // CENTER, LEFT and any other result close the prompt
                                            // with no export.
                                            case MessageWindow.Button.CENTER:
                                                break;
                                            case MessageWindow.Button.LEFT:
                                                break;
                                            default:
                                                break;
                                        }
                                        InfoTracker.CAVerDebug.Log("Handle LiveEdit has not enough space. -");
                                    }
                                }
                                
                                // Registering again here restores stop-capture handling once the
                                // dialogs are closed.
                                CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.VIDEO_DEV_STOP_CAPTURE, OnNoEnoughSpace);
                            });
                           
                        }
                    }
                }   // LiveEdit status listening
            }
            catch { }
        }//OnNoEnoughSpace
        
        /// <summary>
        /// Delete acts only when bSupportPIPReadOnly is set. The nullable LastTimeSelectScenes
        /// picks the target: false deletes a source, true deletes a scene, and null does nothing.
        /// </summary>
        private void OnPageKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key && CRecMain.Singleton.bSupportPIPReadOnly)
            {
                bool? scene = CRecMain.Singleton.vmSceneSourceViewModel.LastTimeSelectScenes;

                if (scene != null )
                {
                    if (CRecMain.Singleton.vmSceneSourceViewModel.LastTimeSelectScenes == false)
                    {
                        // The delete handlers are called with a null sender and null args, as if
                        // no element raised the event.
                        OnSourceDeleteClick(null, null);
                    }
                    else if(CRecMain.Singleton.vmSceneSourceViewModel.LastTimeSelectScenes == true)
                    {
                        OnScenesDeleteClick(null, null);
                    }
                }
            }
        }//OnPageKeyDown

        /* 來源 */
        private void OnClickFileSrc(object sender, RoutedEventArgs e)
        {
        }//OnClickFileSrc

        /* 最愛清單 - 調整順序 - 上移 */
        private void OnClickListOrderUp(object sender, RoutedEventArgs e)
        {
            // A null sender returns before the list is read.
            if (null == sender)
            {
                return;
            }
            int iSelectedIndex = PIPList.SelectedIndex;
        }//end OnClickListOrderUp

        /* 最愛清單 - 調整順序 - 下移 */
        private void OnClickListOrderDown(object sender, RoutedEventArgs e)
        {
            if (null == sender)
            {
                return;
            }
            int iSelectedIndex = PIPList.SelectedIndex;
        }//end OnClickListOrderDown

        /* 最愛清單 - 清除列表 */
        private void OnClickListClear(object sender, RoutedEventArgs e)
        {
        }//OnClickListClear


        /* 最愛清單選取項目  */
        private void OnSelectionChangedPIPList(object sender, SelectionChangedEventArgs e)
        {
        }//OnSelectionChangedPIPList

        /// <summary>
        /// Shows a message box whose title and text are both "Screen_MouseDown".
        /// </summary>
        private void Screen_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MessageBox.Show("Screen_MouseDown", "Screen_MouseDown");
        }//Screen_MouseDown

        /// <summary>
        /// Toggles an information popup next to the clicked button. The sender must be an HCButton,
        /// or the cast throws.
        /// </summary>
        private void ClickDolbyRecordWarning(object sender, RoutedEventArgs e)
        {
            HCButton hcbtn = (HCButton)sender;
            ContextMenu contextMenu = hcbtn.ContextMenu;

            // When the button has no ContextMenu of its own, a new one is built, placed 5 pixels
            // to its right, 400 wide and styled from the InfoStyleType2 resource; StaysOpen false
            // lets it close when focus leaves.
            if (contextMenu == null)
            {
                contextMenu = new ContextMenu();
                contextMenu.PlacementTarget = hcbtn;
                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                contextMenu.HorizontalOffset = 5;
                contextMenu.Width = 400;
                contextMenu.StaysOpen = false;
                contextMenu.Style = TryFindResource("InfoStyleType2") as Style;
            }

            // The menu text is bound through DataContext; String.Format turns a missing resource,
            // null after the as-cast, into an empty string.
            contextMenu.DataContext = String.Format("{0}", this.TryFindResource("LAB_INFO_MIXER_MIC_CANT_USE") as string);
            // Setting IsOpen to the opposite of IsVisible makes repeated clicks open and close the
            // menu in turn.
            contextMenu.IsOpen = !contextMenu.IsVisible;
        }// ClickDolbyRecordWarning

        /* 顏色調整 */
        private void OnbtnColorAdjustClick(object sender, RoutedEventArgs e)
        {
            var viewModel = CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            var dlg = new ColorAdjustmentDialog();
            // ColorSetting is cleared and then rebuilt from the device display name on every
            // click, so the enable flags below always start from a newly constructed
            // CColorSetting.
            viewModel.ColorSetting = null;
            if (viewModel.ColorSetting == null)
            {
                viewModel.ColorSetting = new ColorAdjustmentViewModel(
                    new CColorSetting(viewModel.DeviceDisplayName));
            }
            // The feature value is a UInt32 bit mask cast to the ColorSetting enum; each input
            // case tests only its own pair of bits.
            ColorSetting eColorSetting = (ColorSetting)CControllayer.Singleton.FeatureParser.GetDeviceInfo<UInt32>(
                viewModel.DeviceDisplayName, DeviceFeature.COLOR_SETTING);

            switch (viewModel.GetVideoInput())
            {
                case GARVIDEX_PROFILE_VIDEO_INPUT.HDMI:
                    {
                        // Masking drops every bit except the two HDMI ones. For example, a mask
                        // holding COLOR_RANGE plus unrelated bits becomes COLOR_RANGE alone and
                        // matches the first case; a mask with neither bit hits default and leaves
                        // the flags as constructed.
                        switch ((ColorSetting.COLOR_RANGE | ColorSetting.CONTROL_COLOR) & eColorSetting)
                        {
                            case ColorSetting.COLOR_RANGE:
                                viewModel.ColorSetting.bEnableColorRange = true;
                                viewModel.ColorSetting.bEnableColorCtrl = false;
                                viewModel.ColorSetting.bMacEditable = false;   
                                break;
                            case ColorSetting.CONTROL_COLOR:
                                viewModel.ColorSetting.bEnableColorRange = false;
                                viewModel.ColorSetting.bEnableColorCtrl = true;
                                viewModel.ColorSetting.bMacEditable = true;
                                break;
                            case ColorSetting.COLOR_RANGE | ColorSetting.CONTROL_COLOR:
                                viewModel.ColorSetting.bEnableColorRange = true;
                                viewModel.ColorSetting.bEnableColorCtrl = true;
                                viewModel.ColorSetting.bMacEditable = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case GARVIDEX_PROFILE_VIDEO_INPUT.COMPONENT:
                    {
                        // The component input uses the COMP_ bit pair instead, and bMacEditable is
                        // false in all three of its cases.
                        switch ((ColorSetting.COMP_COLOR_RANGE | ColorSetting.COMP_CONTROL_COLOR) & eColorSetting)
                        {
                            case ColorSetting.COMP_COLOR_RANGE:
                                viewModel.ColorSetting.bEnableColorRange = true;
                                viewModel.ColorSetting.bEnableColorCtrl = false;
                                viewModel.ColorSetting.bMacEditable = false;
                                break;
                            case ColorSetting.COMP_CONTROL_COLOR:
                                viewModel.ColorSetting.bEnableColorRange = false;
                                viewModel.ColorSetting.bEnableColorCtrl = true;
                                viewModel.ColorSetting.bMacEditable = false;
                                break;
                            case ColorSetting.COMP_COLOR_RANGE | ColorSetting.COMP_CONTROL_COLOR:
                                viewModel.ColorSetting.bEnableColorRange = true;
                                viewModel.ColorSetting.bEnableColorCtrl = true;
                                viewModel.ColorSetting.bMacEditable = false;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    // Returning here skips the dialog for any other input type.
                    return;
            }
            // The dialog is opened modally only after the flags are set, so it reads the final
            // ColorSetting state.
            dlg.ViewModel = viewModel.ColorSetting;
            dlg.Owner = Application.Current.MainWindow;
            dlg.Focus();
            dlg.ShowDialog();
        }
        
        /* 音效調整 */
        private void OnbtnAudioAdjustClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }

            // When the name matches, the special dialog runs modally, then the device's audio
            // input list is refreshed and the method returns before the input-based switch.
            if (DevInfoTabControl.IsCurrectDevice(viewModel.DeviceDisplayName, "GC510"))
            {
                var win = new AudioAdjustmentDlg_GC510(viewModel.DeviceDisplayName);
                win.Owner = Application.Current.MainWindow;
                win.Focus();
                win.ShowDialog();

                viewModel.RefreshAudioInDevice();
                return;
            }


            // The selected input is carried in the combo box Tag; Convert.ToUInt32 turns a null
            // Tag into 0 and throws on a value that cannot be converted.
            var aFormat = (GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToUInt32(viewModel.cbbxAudioInput.Tag);
            switch (aFormat)
            {
                // These four inputs share one dialog, which receives the input value so it knows
                // which line and channel layout it adjusts.
                case GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_STEREO_L1:
                case GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_Mono_L1:
                case GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_STEREO_L2:
                case GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_Mono_L2:
                    {
                        var win = new AudioAdjustmentDlg_GC550(aFormat);
                        win.Owner = Application.Current.MainWindow;
                        win.Focus();
                        win.ShowDialog();
                    }
                    break;
                default:
                    {
                        // Like ColorSetting above, vmAudioAdjustment is cleared and recreated on
                        // each click, so the generic dialog always gets a new
                        // AudioAdjustmentViewModel.
                        viewModel.vmAudioAdjustment = null;
                        if (viewModel.vmAudioAdjustment == null)
                        {
                            viewModel.vmAudioAdjustment = new AudioAdjustmentViewModel();
                        }
                        var dlg = new AudioAdjustmentDlg(viewModel.vmAudioAdjustment);
                        dlg.Owner = Application.Current.MainWindow;
                        dlg.Focus();
                        dlg.ShowDialog();
                    }
                    break;
            }
        }//end OnbtnAudioAdjustClick

        /* 影片來源 - 編輯 */
        private void OnbtnSourceEditClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            // RecordProfileAction works on the recording profile; BackupProfileAction and
            // StreamProfileAction below take the same enum for the backup and streaming profiles.
            viewModel.RecordProfileAction(VideoSettingWindow.ProfileAction.Edit);
        }//end OnbtnSourceEditClick

        /* 影片來源 - 新增 */
        private void OnbtnSourceCreateClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.RecordProfileAction(VideoSettingWindow.ProfileAction.Create);
        }//end OnbtnSourceCreateClick

        /* 影片來源 - 刪除 */
        private void OnbtnSourceProfileDeleteClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.RecordProfileAction(VideoSettingWindow.ProfileAction.Delete);
        }//end OnbtnSourceProfileDeleteClick

        /* 雙錄影-編碼品質 - 新增 */
        private void OnbtnBackupProfileCreateClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.BackupProfileAction(VideoSettingWindow.ProfileAction.Create);
        }//end OnbtnBackupProfileCreateClick

        /* 雙錄影-編碼品質 - 編輯 */
        private void OnbtnBackupProfileEditClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.BackupProfileAction(VideoSettingWindow.ProfileAction.Edit);
        }//end OnbtnBackupProfileEditClick

        /* Ending Tail - 新增 */
        private void OnbtnEndingTailCreateClick(object sender, RoutedEventArgs e)
        {
            // The ending-tail handlers call vmEndingTail directly, with no device lookup or null
            // check.
            CRecMain.Singleton.vmEndingTail.CreateProfile();
        }//end OnbtnEndingTailCreateClick

        /* Ending Tail - 編輯 */
        private void OnbtnEndingTailModifyClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.vmEndingTail.ModifiyProfile();
        }//end OnbtnEndingTailModifyClick

        private void OnbtnEndingTailDeleteClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.vmEndingTail.RemoveProfile();
        }

        /* 雙錄影-編碼品質 - 刪除 */
        private void OnbtnBackupProfileDeleteClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.BackupProfileAction(VideoSettingWindow.ProfileAction.Delete);     
        }//end OnbtnBackupProfileDeleteClick


        /* 直播-編碼品質 - 新增 */
        private void OnbtnStreamAddClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            // The streaming profile add, edit and delete use dedicated view-model methods instead
            // of passing a ProfileAction.
            viewModel.StreamProfileAdd();
        }//end OnbtnStreamAddClick

        /* 直播-編碼品質 - 編輯 */
        private void OnbtnStreamEditClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.StreamProfileEdit();
        }//end OnbtnStreamEditClick

        /* 直播-編碼品質 - 刪除 */
        private void OnbtnStreamDeleteClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.StreamProfileDelete();
        }//end OnbtnStreamDeleteClick

        /* 影片源新增 - 新增影像品質 */
        private void OnbtnStreamAddQualityProfileClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.StreamProfileAction(VideoSettingWindow.ProfileAction.Create);
        }//end OnbtnStreamAddQualityProfileClick

        /* 影片源編輯 - 編輯影像品質 */
        private void OnbtnStreamEditQualityProfileClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.StreamProfileAction(VideoSettingWindow.ProfileAction.Edit);
        }//end OnbtnStreamEditQualityProfileClick

        /* 影片源編輯 - 刪除影像品質 */
        private void OnbtnStreamDeleteQualityProfileClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.StreamProfileAction(VideoSettingWindow.ProfileAction.Delete);
        }//end OnbtnStreamDeleteQualityProfileClick

        /// <summary>
        /// The multi-stream handlers run the profile action first and then report a usage event, so
        /// a failed report cannot undo or block the action.
        /// </summary>
        private void OnbtnMultiStreamAddClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.MultiStreamProfileAction(VideoSettingWindow.ProfileAction.Create);
            try
            {
                // Only the detail code differs between the three multi-stream handlers; the other
                // arguments are fixed placeholder values.
                CControllayer.Singleton.Ga4Controller.SendGaFunction(
                    USER_COLLECT_API.GA_FUNCTION_ACTION.MULTI_STREAM,
                    USER_COLLECT_API.GA_FUNCTION_DETIAL.ADD_VIDEO_PRESETS,
                    -1, -1, "", "",  -1, true);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the method returns normally.
                DorteRo.DorviTecDebug.Log(ex.Message);
            }
        }
        private void OnbtnMultiStreamEditClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.MultiStreamProfileAction(VideoSettingWindow.ProfileAction.Edit);
            try
            {
                CControllayer.Singleton.Ga4Controller.SendGaFunction(
                    USER_COLLECT_API.GA_FUNCTION_ACTION.MULTI_STREAM,
                    USER_COLLECT_API.GA_FUNCTION_DETIAL.EDIT_VIDEO_PRESETS,
                    -1, -1, "", "",  -1, true);
            }
            catch (Exception ex)
            {
                DorteRo.DorviTecDebug.Log(ex.Message);
            }
        }
        private void OnbtnMultiStreamDeleteClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (viewModel == null)
            {
                return;
            }
            viewModel.MultiStreamProfileAction(VideoSettingWindow.ProfileAction.Delete);
            try
            {
                CControllayer.Singleton.Ga4Controller.SendGaFunction(
                    USER_COLLECT_API.GA_FUNCTION_ACTION.MULTI_STREAM,
                    USER_COLLECT_API.GA_FUNCTION_DETIAL.DEL_VIDEO_PRESETS,
                    -1, -1, "", "",-1, true);
            }
            catch (Exception ex)
            {
                DorteRo.DorviTecDebug.Log(ex.Message);
            }
        }

        /* Full Screen */
        private void OnbtnFullScreenClick(object sender, RoutedEventArgs e)
        {
            // Passes true to CRecMain to switch to full-screen mode.
            CRecMain.Singleton.SetFullScreen(true);
        }//end OnbtnFullScreenClick

        /* 音量調整 */
        private void OnCheckbtnVolumeClick(object sender, System.Windows.RoutedEventArgs e)
        {
        }//end OnCheckbtnVolumeClick

        /* 儀錶板 */
        private void OntiDashBoardPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (null != ViewModel.MDIWindow)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    // Opacity changes through InvokeIfNecessary; the window stays open and is only
                    // made invisible.
                    ViewModel.MDIWindow.Opacity = 0;
                });
            }


            // The rest runs only when the panel is not already in mode 0, so clicking the active
            // tab again does nothing beyond the opacity change.
            if (0 != ViewModel.nFuncPanelMode)
            {
                // The MDI child windows are hidden in mode 0 whether or not PIP is supported.
                CRecMain.Singleton.ManagerPIP.ShowMdiChildWindow(false);

                // 開啟/關閉 - 訊號來源、影像品質、簡易功能
                CRecMain.Singleton.SimplyFunctionIsEnable(true);

                ViewModel.nFuncPanelMode = 0;
                // IsNeedMute(false) is called after every mode change in both tab handlers.
                IsNeedMute(false);
            }

        }//OntiDashBoardPreviewMouseLeftButtonDown

        /* 場景 */
        private void OntiScenePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (null != ViewModel.MDIWindow)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    ViewModel.MDIWindow.Opacity = 1;
                });
            }

            if (1 != ViewModel.nFuncPanelMode)
            {
                // The MDI child windows are shown only when PIP is supported, while the mode still
                // changes to 1 either way.
                if (CRecMain.Singleton.SupportPIP)
                {
                    CRecMain.Singleton.ManagerPIP.ShowMdiChildWindow(true);
                }

                // 開啟/關閉 - 訊號來源、影像品質、簡易功能
                CRecMain.Singleton.SimplyFunctionIsEnable(true);

                ViewModel.nFuncPanelMode = 1;
                IsNeedMute(false);
            }
        }//end OntiScenePreviewMouseLeftButtonDown

        private void EnableSceneTab(bool bEnable)
        {
        }//EnableSceneTab

        /// <summary>
        /// Adds a scene template through the PIP manager; the page keeps no state for it.
        /// </summary>
        private void OnSTAddBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.AddSceneTemplate();
        }// OnSTAddBtnClick
    } // end CCapturePage class

}//end VIEW.PAGE
