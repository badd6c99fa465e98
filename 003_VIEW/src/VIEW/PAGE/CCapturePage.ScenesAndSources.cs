/*
 * Binds the active capture device and the scene-and-source view models to the capture page's
 * controls, and turns the user's scene, source, device and stream actions into calls on the
 * application singleton. Activating a device goes through the device manager, and
 * SetDeviceDataContext then rebinds the panels to the current and main device view models and to
 * one scene-and-source view model stored on the singleton. Scene and source menu picks arrive in
 * PipScenesSourceSelectionChanged. It branches to creator methods that add a child to the current
 * scene template through the PIP manager, then refreshes the source list. Other handlers delete
 * and rename scenes, remove device tabs, open the stream's watch page, step the streaming state
 * and choose the mute mode. Several of these paths catch and discard exceptions, so a failed step
 * leaves the page unchanged without any message.
 */
#region

using HCControlLibrary;
using InfoTracker;
using System;
using RECentral;
using Controllayer;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;
using VIEW.WINDOW;
using System.Windows;
using System.IO;
using RECentral.REGISTRY;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.REGISTRY.CONSTANCES;
using String = System.String;
    #endregion

    namespace VIEW.PAGE
    {
        /// <summary>
        ///     CCapturePage.xaml 的互動邏輯
        /// </summary>
        public partial class CCapturePage
        {
            /// <summary>
            /// Activates the device through the device manager and then rebinds the page. The
            /// rebinding must come after activation so the panels pick up the view models of the
            /// newly active device rather than the previous one.
            /// </summary>
            public void ActiveDevice(bool bIsForceActive = false)
            {
                RECentral.CRecMain.Singleton.DeviceManager.ActiveDevice(bIsForceActive);
                SetDeviceDataContext();
            }

            /// <summary>
            /// Only tells the device manager to deactivate. Bindings set by SetDeviceDataContext
            /// are left as they are.
            /// </summary>
            private void UnActiceDevice()
            {
                RECentral.CRecMain.Singleton.DeviceManager.UnActiveDevice();
            }

            /// <summary>
            /// Shows an informational dialog only when both conditions hold: the device's feature
            /// table marks it as needing USB 3, and the singleton reports it is not on a USB 3
            /// port. Devices without that feature flag never see the dialog, whatever port they
            /// use.
            /// </summary>
            private void CheckDeviceIsConnectToUsb3()
            {
                string strDevDisplayName = RECentral.CRecMain.Singleton.DeviceManager.CurDevDisplayName;
                bool isConnectTo3 = false;
                isConnectTo3 = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strDevDisplayName, CDeviceFeatureParser.DeviceFeature.IS_MUST_CONNECT_USB3_DEVICE);
                bool bIsConnectToUsb3 = RECentral.CRecMain.Singleton.IsConnectToUsb3(strDevDisplayName);
                // For example, a flagged device on a USB 2 port gives true && (false == false), so
                // the dialog opens. The same device on a USB 3 port gives true && false, so
                // nothing is shown.
                if (isConnectTo3 && bIsConnectToUsb3 == false)
                {
                    MessageWindow encoderBinerrWindow = new MessageWindow(MessageWindow.MessageType.INFO);
                    encoderBinerrWindow.SetTitle("Not Connected to USB 3.0");
                    encoderBinerrWindow.SetMessageContent("Please check the device is connected to USB3.0 port or update the USB3.0 driver to the lastest version", "");
                    encoderBinerrWindow.SetBtn(MessageWindow.ButtonNum.ONE, (Application.Current.TryFindResource("LAB_OK") as string), "", "");
                    encoderBinerrWindow.Owner = Application.Current.MainWindow;
                    encoderBinerrWindow.ShowDialogEx();
                }
            }

            /// <summary>
            /// Rebinds every device- and scene-related panel. Per-device settings (the audio-in
            /// list) follow the current device, while output, volume, live editing, flashback and
            /// the record/air tabs follow the main device. Each null view model is skipped, so its
            /// panels keep their previous DataContext.
            /// </summary>
            private void SetDeviceDataContext()
            {
                this.spDTASetting.DataContext = this.DataContext;

                // The current device's audio input list is refreshed before it is bound, so the
                // bound panel shows the inputs as they are at this moment.
                DeviceInfoViewModel vmCurDeviceInfo = RECentral.CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();
                if (vmCurDeviceInfo != null)
                {
                    vmCurDeviceInfo.RefreshAudioInDevice();
                    itemSTB.DataContext = vmCurDeviceInfo;
                }

                DeviceInfoViewModel vmMainDeviceInfo = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmMainDeviceInfo != null)
                {
                    spOtherSetting.DataContext = vmMainDeviceInfo;
                    spExternalVol.DataContext = vmMainDeviceInfo;

                    // Hardware encode state is refreshed on the main device's view model before
                    // the live-editing and record/air controls bind to it.
                    vmMainDeviceInfo.UpdateHwEncode();


                    cbLiveEditing3.DataContext = vmMainDeviceInfo;
                    cbFlashBackSwitch.DataContext = vmMainDeviceInfo;
                    // cleared first, so that the tab the old device had chosen isn't written back into it as unchosen
                    tcRecAir.DataContext = null;
                    tcRecAir.DataContext = vmMainDeviceInfo;
                    
                }

                // 轉播視窗   
                if (RECentral.CRecMain.Singleton.vmSceneSourceViewModel == null)
                {
                    // The scene-and-source view model is created lazily and kept on the singleton.
                    // Every later call reuses that one instance, so scene and source lists survive
                    // device changes and rebinds.
                    RECentral.CRecMain.Singleton.vmSceneSourceViewModel =
                        new VIEWMODELS.VIEWMODEL.SceneSourceViewModel();
                }

                // All seven scene, source and PIP list controls share the same view model. A
                // change made through any one of them is visible in the others.
                PIPSettingListPanel.DataContext = RECentral.CRecMain.Singleton.vmSceneSourceViewModel;
                ScenesListGrid.DataContext = RECentral.CRecMain.Singleton.vmSceneSourceViewModel;
                SourceListGrid.DataContext = RECentral.CRecMain.Singleton.vmSceneSourceViewModel;
                SourceSingleListGrid.DataContext = RECentral.CRecMain.Singleton.vmSceneSourceViewModel;
                SourceList.DataContext = RECentral.CRecMain.Singleton.vmSceneSourceViewModel;
                ScenesList.DataContext = RECentral.CRecMain.Singleton.vmSceneSourceViewModel;
                SourceSingleList.DataContext = RECentral.CRecMain.Singleton.vmSceneSourceViewModel;
                // Forces a layout pass so the lists rebound just above are measured before the
                // audio panel is bound.
                UpdateLayout();

                // The audio mixer panel binds to the singleton's mixer view model. It does not
                // depend on which device is current.
                spAudioCtrlPanel.DataContext = RECentral.CRecMain.Singleton.vmAudioMixer;
            }


            /// <summary>
            /// Depends on the singleton's scene-and-source view model already existing, because it
            /// is dereferenced without a null check. SetDeviceDataContext creates that view model
            /// when it is missing, so it has to run first.
            /// </summary>
            public void InitListViewScene()
            {
                // display mdi container will have update problem
                MDIContainer.Visibility = Visibility.Collapsed;

                // init view model
                RECentral.CRecMain.Singleton.vmSceneSourceViewModel.SetScenesListToDragControll(ScenesList);
                RECentral.CRecMain.Singleton.vmSceneSourceViewModel.SetSourceListToDragControll(SourceList);
                RECentral.CRecMain.Singleton.vmSceneSourceViewModel.SetSourceSingleListToDragControll(SourceSingleList);
                // The PIP manager gets this page, the MDI container from the page's view model and
                // the preview grid. Later AddSceneTemplate and AddSceneTemplateChild calls work on
                // what it sets up here.
                RECentral.CRecMain.Singleton.ManagerPIP.Initialize(this, ViewModel.MDIWindow.MDIContainer, gdPreviewScreen);
            }

            private void OnSourceAddClick(object sender, RoutedEventArgs e)
            {
            }

            /// <summary>
            /// Records that the scene list was the last one clicked, but only when the clicked item
            /// was already selected. A click that newly selects an item leaves the flag unchanged.
            /// </summary>
            private void ScenesListPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                var item = sender as ListViewItem;
                if (item != null && item.IsSelected)
                {
                    RECentral.CRecMain.Singleton.vmSceneSourceViewModel.LastTimeSelectScenes = true;
                }
            }

            /// <summary>
            /// Mirror of the scene handler. Clicking an already selected source item sets the flag
            /// to false, meaning the source list was clicked last.
            /// </summary>
            private void SourceListPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                var item = sender as ListViewItem;
                if (item != null && item.IsSelected)
                {
                    RECentral.CRecMain.Singleton.vmSceneSourceViewModel.LastTimeSelectScenes = false;
                }
            }
            /// <summary>
            /// Deletes the selected child of the current scene template by its position in the
            /// source list. It does nothing when the list is missing or nothing is selected
            /// (SelectedIndex -1).
            /// </summary>
            private void OnSourceDeleteClick(object sender, RoutedEventArgs e)
            {
                if (SourceList == null || SourceList.SelectedIndex < 0)
                {
                    return;
                }

                RECentral.CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(SourceList.SelectedIndex);
            }

            /// <summary>
            /// Forwards the list that raised the event to the scene template manager, which reacts
            /// to the new selection. The sender is cast without a check, so it is null if the
            /// sender is not a ListView.
            /// </summary>
            private void ScenesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                var listViewScenes = sender as ListView;

                RECentral.CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.OnSelectedChangedSceneTemplate(listViewScenes);
            }

            /// <summary>
            /// Each argument is a resource key, not display text. All four are looked up in the
            /// application resources. The method returns true, and sets _bCancel to false, only
            /// when the dialog comes back with the CENTER button.
            /// </summary>
            private bool ShowWarnMessage(String _LAB_Title, String _LAB_Content, String _LAB_OK, String _LAB_CANCEL, ref bool _bCancel)
            {
                bool rt = false;
                // If any key is null or empty, no dialog is shown and the method returns false.
                // _bCancel keeps the value the caller passed in.
                if (String.IsNullOrEmpty(_LAB_Title) || String.IsNullOrEmpty(_LAB_Content) || String.IsNullOrEmpty(_LAB_OK) || String.IsNullOrEmpty(_LAB_CANCEL))
                {
                    return rt;
                }

                try
                {
                    MessageWindow warnWindow = new MessageWindow(MessageWindow.MessageType.WARNING);

                    String LAB_CONFIRM_CLEAR_ALL_SETTINGS = Application.Current.FindResource(_LAB_Title).ToString();
                    warnWindow.SetTitle(LAB_CONFIRM_CLEAR_ALL_SETTINGS);

                    String LAB_MSG_CONFIRM_CLEAR_ALL_SETTINGS = Application.Current.FindResource(_LAB_Content).ToString();
                    warnWindow.SetMessageContent(LAB_MSG_CONFIRM_CLEAR_ALL_SETTINGS, "");

                    String LAB_CLEAR_ALL = Application.Current.FindResource(_LAB_OK).ToString();
                    String LAB_CANCEL = Application.Current.FindResource(_LAB_CANCEL).ToString();
                    // The cancel label goes into the first button slot and the confirm label into
                    // the second. Which slot maps to the CENTER result is decided by
                    // MessageWindow.
                    warnWindow.SetBtn(MessageWindow.ButtonNum.TWO, LAB_CANCEL, LAB_CLEAR_ALL, "");

                    warnWindow.Owner = Application.Current.MainWindow;
                    MessageWindow.Button btn = warnWindow.ShowDialogEx();
                    // Any other button, or a failed resource lookup that throws into the catch
                    // below, leaves rt false. So a missing resource key is treated the same as the
                    // user cancelling.
                    if (MessageWindow.Button.CENTER == btn)
                    {
                        _bCancel = false;
                        rt = true;
                    }
                }
                catch (System.Exception)
                {
                }

                return rt;
            }

            /// <summary>
            /// bCancel starts as true, so only a confirmed dialog clears it. The scene is deleted
            /// only when ShowWarnMessage both returns true and has cleared the flag.
            /// </summary>
            private void OnScenesDeleteClick(object sender, RoutedEventArgs e)
            {
                bool bCancel = true;
                bool bConfirm = ShowWarnMessage("LAB_CONFIRM_DELETE_THEME", "LAB_MSG_CONFIRM_DELETE_THEME"
                    , "LAB_DELETE_CONFIRM", "LAB_CANCEL", ref bCancel);
                if (bConfirm && bCancel == false)
                {
                    int nScenesIndex = ScenesList.SelectedIndex;
                    RECentral.CRecMain.Singleton.ManagerPIP.DeleteSceneTemplate(nScenesIndex);

                    // After a delete, the scene list is never left empty. If the last scene was
                    // removed, a normal scene template is added at once.
                    if (ScenesList.Items.Count <= 0)
                    {
                        RECentral.CRecMain.Singleton.ManagerPIP.AddSceneTemplate(VIEW.USER_CONTROL.SCENE_TYPE.TYPE_NORMAL);
                    }
                }
            }

            private void OnScenesEditClick(object sender, RoutedEventArgs e)
            {
                RECentral.CRecMain.Singleton.RenameSceneTemplate();
            }

            private void OnScenesHotkeyEditClick(object sender, RoutedEventArgs e)
            {
                RECentral.CRecMain.Singleton.EditSceneTempleteHotkey();
            }

            /// <summary>
            /// Edits the source unit currently selected in the scene's source list. It relies on
            /// the view model already holding a selected unit.
            /// </summary>
            private void OnSourceEditClick(object sender, RoutedEventArgs e)
            {
                RECentral.CRecMain.Singleton.vmSceneSourceViewModel.oSourceListUnitSelected.EditMdiChild();
            }

            /// <summary>
            /// Same as OnSourceEditClick, but for the single-source list and its own selected unit.
            /// </summary>
            private void OnSingleSourceEditClick(object sender, RoutedEventArgs e)
            {
                RECentral.CRecMain.Singleton.vmSceneSourceViewModel.oSourceListSingleUnitSelected.EditSingleSource();
            }
            
            /// <summary>
            /// The menu's nSelectedIndex is cast straight to SCENE_TYPE or SOURCE_TYPE, so the
            /// order of menu entries must match those enum values. For example, the entry at index
            /// k creates whichever enum member has value k.
            /// </summary>
            private void PipScenesSourceSelectionChanged(object sender, VIEW.USER_CONTROL.SelectionChangedArgs e)
            {
                try
                {
                switch (e.eSelectionType)
                {
                    case SELECTION_TYPE.TYPE_SCENE:
                        // AddSceneTemplate returns the new scene's index, and a negative index
                        // means nothing was added. For example, a return of 3 selects row 3 and
                        // passes the list to the template manager so the new scene becomes active.
                        int nIndex = RECentral.CRecMain.Singleton.ManagerPIP.AddSceneTemplate((VIEW.USER_CONTROL.SCENE_TYPE)e.nSelectedIndex);
                        if (nIndex >= 0)
                        {
                            ScenesList.SelectedIndex = nIndex;
                            RECentral.CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.OnSelectedChangedSceneTemplate(ScenesList);
                        }
                        break;

                    case SELECTION_TYPE.TYPE_SOURCE:
                        // A source type without a matching case creates nothing, but the source
                        // list below is still refreshed.
                        SOURCE_TYPE eType = (VIEW.USER_CONTROL.SOURCE_TYPE)e.nSelectedIndex;
                        switch (eType)
                        {
                            case SOURCE_TYPE.TYPE_DEVICE:
                                CreateDeviceSource();
                                break;

                            case SOURCE_TYPE.TYPE_IMAGE:
                                CreateImageSource();
                                break;

                            case SOURCE_TYPE.TYPE_SCREENCAP:
                                CreateDtvSource();
                                break;

                            case SOURCE_TYPE.TYPE_TEXT:
                                CreateTextSource();
                                break;

                            case SOURCE_TYPE.TYPE_VIDEO:
                                CreateVideoSource();
                                break;

                            case SOURCE_TYPE.TYPE_WEBPAGE:
                                CreateWebSource();
                                break;
                        }

                        // After any source branch, the source list is rebuilt through
                        // InvokeIfNecessary. This makes the new child appear even when the creator
                        // added it from another code path.
                        RECentral.CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            RECentral.CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
                        });
                        break;

                    default:
                        break;


                }
                }
                catch
                {

                }
            }

            /// <summary>
            /// Adds a photo child to the current scene from an image picked in a file dialog. A
            /// cancelled dialog adds nothing, and any exception is swallowed.
            /// </summary>
            private void CreateImageSource()
            {
                try
                {
                    Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
                    openFileDlg.DefaultExt = ".jpg | .bmp | .png";
                    openFileDlg.Filter = "Files (*.jpg, *.bmp, *.png)|*.jpg; *.bmp; *.png";
                    Nullable<bool> result = openFileDlg.ShowDialog();
                    if (result == true)
                    {
                        string filename = openFileDlg.FileName;
                        FileInfo fInfo = new FileInfo(filename);
                        string source_name = "Image";
                        // The source name starts as "Image" and gets the file name appended. For
                        // example, picking C:\pics\logo.png gives "Image-logo.png".
                        if (fInfo != null && !String.IsNullOrWhiteSpace(fInfo.Name))
                        {
                            source_name = source_name + "-" + fInfo.Name;
                        }

                    CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.MEDIA_PHOTO, filename, source_name);
                }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// A new GUID is wrapped in WEB_OBJ(...), so every web browser child gets a distinct
            /// identifier even when several are added to one scene.
            /// </summary>
            private void CreateWebSource()
            {
                CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.WEB_BROSWER, "WEB_OBJ(" + Guid.NewGuid() + ")", "Web Browser");
            }

            /// <summary>
            /// Desktop capture children get a fresh identifier of the form DTV_OBJ(guid) for the
            /// same reason. This creator is reached from the SCREENCAP menu entry.
            /// </summary>
            private void CreateDtvSource()
            {
                CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.DTV_CAPTURE, "DTV_OBJ(" + Guid.NewGuid() + ")", "Desktop Capture");
            }
            /// <summary>
            /// Asks the user for a webcam, preselecting the current one. If a name comes back, it
            /// switches the active webcam first, so the child added next uses the newly active
            /// display name.
            /// </summary>
            private void CreateWebCamSource()
            {
                DeviceSelectWindow deviceSelectedWindow = new DeviceSelectWindow(CRecMain.Singleton.DeviceManager.CurWebCamDisplayName, PIP_TYPE.WEBCAM);
                    deviceSelectedWindow.Owner = System.Windows.Application.Current.MainWindow;
                    deviceSelectedWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    deviceSelectedWindow.Focus();
                    deviceSelectedWindow.ShowDialog();
                    string strNewDisplayName = deviceSelectedWindow.DisplayName;
                    if (string.IsNullOrEmpty(strNewDisplayName) == false)
                    {
                    RECentral.CRecMain.Singleton.DeviceManager.ChangeActiveWebCam(strNewDisplayName);
                    RECentral.CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.WEBCAM, CRecMain.Singleton.DeviceManager.CurWebCamDisplayName, "WebCam");
                }
            }

            /// <summary>
            /// Runs a chain of steps. It picks a capture device, asks the device which video inputs
            /// it supports, then picks one input (automatically when there is only one). Next it
            /// sends that input to the device, saves it in the registry and points the audio mixer
            /// at it. Last, it adds the device to the current scene.
            /// </summary>
            private void CreateDeviceSource()
            {
                DeviceSelectWindow deviceSelectedWindow = new DeviceSelectWindow(DevSelectionType.CapDevice, CRecMain.Singleton.GetResource("LAB_CAPTURE_DEVICE_SELECTION"));
                // The flag tells the selection window to check whether the current scene already
                // uses the chosen device.
                deviceSelectedWindow.bIsNeedCheckCurrentScenesDeviceIsExist = true;
                    deviceSelectedWindow.Owner = System.Windows.Application.Current.MainWindow;
                    deviceSelectedWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    deviceSelectedWindow.Focus();
                    deviceSelectedWindow.ShowDialog();
                CAVerDebug.Log("CreateDeviceSource() => deviceSelectedWindow.DisplayName: {0}", deviceSelectedWindow.DisplayName);
                    string strNewDisplayName = deviceSelectedWindow.DisplayName;
                    var supportParam = new SUPPORT_PARAM();
                    supportParam.strDisplayName = strNewDisplayName;

                    // The support query runs even when no device was chosen. When it fails, the
                    // input-selection steps are skipped, but the device can still be added below.
                    var result = CControllayer.Singleton.GetVideoInputSupport(ref supportParam);
                    if (result == true)
                    {
                        var devInfoList = new List<DEVICE_INFO>();
                        // Each supported input becomes a list entry. Its key is the display name,
                        // and its visible name is the resource string looked up with the same key.
                        foreach (var item in supportParam.dicVideoInputSupport)
                        {
                            var devInfo = new DEVICE_INFO()
                            {

                                DisplayName = item.Key,
                                DeviceName = CRecMain.Singleton.GetResource(item.Key),

                            };
                            devInfoList.Add(devInfo);
                        }
                        var displayName = String.Empty;
                        // With exactly one supported input, it is chosen without asking. With
                        // none, displayName stays empty and the command, registry and mixer steps
                        // are skipped.
                        if (devInfoList.Count() == 1)
                        {
                            displayName = devInfoList[0].DisplayName;
                        }
                        else if (devInfoList.Count() > 1)
                        {
                            var nDevSelectWin = new DeviceSelectWindow(DevSelectionType.None, CRecMain.Singleton.GetResource("LAB_VIDEO_INPUT_SELECTION"));
                            nDevSelectWin.InitDevInfoList(devInfoList);
                            nDevSelectWin.Owner = System.Windows.Application.Current.MainWindow;
                            nDevSelectWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            nDevSelectWin.Focus();
                            nDevSelectWin.ShowDialog();
                            displayName = nDevSelectWin.DisplayName;
                            // Closing the input chooser without a choice aborts the whole
                            // creation, so no device child is added. This is the only early return
                            // in the method.
                            if (String.IsNullOrEmpty(displayName))
                            {
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(displayName))
                        {
                            // The chosen key indexes the same support dictionary, and its value is
                            // the device's video input number. That number is sent as the single
                            // entry of the command map, keyed by the device display name.
                            var nVideoInput = supportParam.dicVideoInputSupport[displayName];
                            Dictionary<string, int> cmdParam = new Dictionary<string, int>
                {
                    { strNewDisplayName, Convert.ToInt32(nVideoInput)}
                };
                            var isCmdSucc = CControllayer.Singleton.SetCommand(CTRL_CMD.VIDEO_INPUT, cmdParam);

                            // 設定音軌來源 默認就是 Video Input
                            CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strNewDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT, nVideoInput);

                            // The mixer change runs only when the device's feature table marks it
                            // as having an audio source attribute. Otherwise the lambda returns
                            // without touching the mixer.
                            RECentral.CRecMain.Singleton.InvokeIfNecessary(false, () =>
                            {
                                bool bIsHasAudioInConfig = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strNewDisplayName, CDeviceFeatureParser.DeviceFeature.HAS_AUDIOSOURCE_ATTR);
                                if (!bIsHasAudioInConfig)
                                {
                                    return;
                                }

                                // Only SDI and HDMI inputs change the mixer. Each passes the
                                // input's enum value as a decimal string, so the mixer follows the
                                // video input. Any other input leaves the mixer as it was.
                                switch ((GARVIDEX_PROFILE_VIDEO_INPUT)(nVideoInput))
                                {
                                    case GARVIDEX_PROFILE_VIDEO_INPUT.SDI:
                                        RECentral.CRecMain.Singleton.vmAudioMixer.SetAudioMixerInput(strNewDisplayName, Convert.ToString((int)(GARVIDEX_PROFILE_VIDEO_INPUT.SDI)));
                                        break;
                                    case GARVIDEX_PROFILE_VIDEO_INPUT.HDMI:
                                        RECentral.CRecMain.Singleton.vmAudioMixer.SetAudioMixerInput(strNewDisplayName, Convert.ToString((int)(GARVIDEX_PROFILE_VIDEO_INPUT.HDMI)));
                                        break;
                                }
                            });
                        }
                    }
                    // The scene child is named after the device chosen in the first dialog, or
                    // "Device" if that name is blank. The same name is passed twice to
                    // AddSceneTemplateChild.
                    string nSrcName = "Device";
                    if (!String.IsNullOrWhiteSpace(deviceSelectedWindow.DeviceName))
                    {
                        nSrcName = deviceSelectedWindow.DeviceName;
                    }

                    // The device is added only when the first dialog returned a display name.
                    // Cancelling there creates nothing, although the support query above has
                    // already run.
                    if (!string.IsNullOrEmpty(strNewDisplayName))
                    {
                    RECentral.CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.AVER_DEVICE, strNewDisplayName, nSrcName, null, nSrcName);
                }


            }

            /// <summary>
            /// Adds a video child from a file picked in the dialog. The filter allows only .mp4
            /// files, and a cancelled dialog or any exception adds nothing.
            /// </summary>
            private void CreateVideoSource()
            {
                try
                {
                    Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
                    openFileDlg.DefaultExt = ".mp4";
                    openFileDlg.Filter = "Files (*.mp4)|*.mp4";

                    Nullable<bool> result = openFileDlg.ShowDialog();
                    if (result == true)
                    {
                        string filename = openFileDlg.FileName;
                    CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.MEDIA_VIDEO, filename, "Video");
                }
                    }
                catch (Exception)
                {

                }

                }

            /// <summary>
            /// Text children use a bare GUID string as their identifier, so each text item is
            /// distinct.
            /// </summary>
            private void CreateTextSource()
            {
                CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.TEXT_MARQUEE, Guid.NewGuid().ToString(), "Text");
            }

            /// <summary>
            /// Releases what the PIP manager set up in InitListViewScene.
            /// </summary>
            private void UnInitListViewScene()
            {
                RECentral.CRecMain.Singleton.ManagerPIP.UnInitialize();
            }

            /// <summary>
            /// Removes a device's tab, context menu and view model, and keeps
            /// ViewModel.CurDeviceTabItem pointing at a tab that remains. Nothing happens if the
            /// device manager has no view model for the name.
            /// </summary>
            private void RemoveDevice(string _strDeviceDisplayName)
            {
                CAVerDebug.Log("+ DeviceDisplayName{0}", _strDeviceDisplayName);

                var vmDeviceInfo = RECentral.CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(_strDeviceDisplayName);
                if (vmDeviceInfo != null)
                {
                    // The number of tabs decides the branch. With one tab, the removed tab was the
                    // only one, so no tab is current afterwards. With any other count, another tab
                    // is chosen first.
                    int nDevCount = tcDevice.Items.Count;

                    switch (nDevCount)
                    {
                        // The menu click handlers are detached before the menu is cleared and set
                        // to null. Without that, the menu items would keep references to this
                        // page's handler after the tab is gone.
                        case 1:
                            {
                                foreach (MenuItem item in vmDeviceInfo.DeviceTabItem.ContextMenu.Items)
                                {
                                    item.Click -= OnClickMenuItem;
                                }

                                vmDeviceInfo.DeviceTabItem.ContextMenu.Items.Clear();
                                vmDeviceInfo.DeviceTabItem.ContextMenu = null;
                                vmDeviceInfo.DeviceTabItem.DataContext = null;

                                tcDevice.Items.Remove(vmDeviceInfo.DeviceTabItem);
                                vmDeviceInfo.DeviceTabItem = null;
                                RECentral.CRecMain.Singleton.DeviceManager.RemoveDeviceInfoViewModel(_strDeviceDisplayName);
                                
                                ViewModel.CurDeviceTabItem = null;
                            }
                            break;
                        default:
                            {
                                // Picks the first tab whose Tag string differs from the removed
                                // tab's Tag as the new current tab. The order matters: this runs
                                // before the removed tab's references are cleared.
                                foreach (HCImageTabItem item in tcDevice.Items)
                                {
                                    if (string.Compare(vmDeviceInfo.DeviceTabItem.Tag.ToString(), item.Tag.ToString()) != 0)
                                    {
                                        ViewModel.CurDeviceTabItem = item;
                                        break;
                                    }
                                }

                                foreach (MenuItem item in vmDeviceInfo.DeviceTabItem.ContextMenu.Items)
                                {
                                    item.Click -= OnClickMenuItem;
                                }

                                vmDeviceInfo.DeviceTabItem.ContextMenu.Items.Clear();
                                vmDeviceInfo.DeviceTabItem.ContextMenu = null;
                                vmDeviceInfo.DeviceTabItem.DataContext = null;

                                tcDevice.Items.Remove(vmDeviceInfo.DeviceTabItem);
                                vmDeviceInfo.DeviceTabItem = null;
                                RECentral.CRecMain.Singleton.DeviceManager.RemoveDeviceInfoViewModel(_strDeviceDisplayName);
                            }
                            break;
                    }
                    // Runs after either branch, so the device warning message reflects the updated
                    // set of tabs.
                    ChangeDeviceWarnMsg();
                }

                CAVerDebug.Log("-");
            }

            /// <summary>
            /// Creates a new routed command on the view model and binds it to OnButtonClickCommand
            /// on this page. Buttons that use ViewModel.ButtonClickCommand reach that handler.
            /// </summary>
            private void InitUIBinding()
            {
                CAVerDebug.Log("+");

                ViewModel.ButtonClickCommand = new RoutedCommand();
                var clickCommand = new CommandBinding(ViewModel.ButtonClickCommand, OnButtonClickCommand);
                CommandBindings.Add(clickCommand);

                CAVerDebug.Log("-");
            }

            /// <summary>
            /// Clears every command binding on the page, including any not added by InitUIBinding.
            /// </summary>
            private void UnInitUIBinding()
            {
                CommandBindings.Clear();
            }

            /// <summary>
            /// While the main device is in either streaming state, each call flips the LIVE button
            /// between Hidden and Visible, so repeated calls make it blink. Outside streaming, the
            /// button keeps whatever visibility it last had.
            /// </summary>
            private void ReNewLiveBtn()
            {
                if (RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState() == DeviceState.REC_STREAMING ||
                    RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState() == DeviceState.REC_STREAMING_EX1)
                {
                    if (this.btnLIVE.Visibility == Visibility.Hidden)
                    {
                        this.btnLIVE.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.btnLIVE.Visibility = Visibility.Hidden;
                    }
                }
            }
            

            /// <summary>
            /// Builds the watch page address for the main device's current stream profile and opens
            /// it with the system's default handler. It returns quietly when there is no main
            /// device, no main view model or no profile.
            /// </summary>
            private void OpenWebBrowser()
            {
                string strMainDisplayName = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                if (strMainDisplayName == String.Empty)
                {
                    return;
                }

                DeviceInfoViewModel vmMainDeviceInfoViewModel = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmMainDeviceInfoViewModel == null)
                {
                    return;
                }

                CREG_USER_PROFILE vmCurStreamProfile = null;

                vmCurStreamProfile = vmMainDeviceInfoViewModel.vmStreamProfile.GetCurProfile(false);

                if (vmCurStreamProfile != null)
                {
                    string URL = string.Empty;

                    // Most services append the profile's user ID to a fixed base address. Some use
                    // a channel or broadcast ID from the stream profile, and the custom service
                    // uses the current stream URL. Services without a case leave the address
                    // empty.
                    switch (vmCurStreamProfile.eStreamService)
                    {
                        case STREAM_SERVICE.MIXER:
                            URL = "https://mixer.com/";
                            URL += vmCurStreamProfile.strUserID;
                            break;
                        case STREAM_SERVICE.TWITCH:
                            URL = "http://www.twitch.tv/";
                            URL += vmCurStreamProfile.strUserID;
                            break;
                        case STREAM_SERVICE.NICONICO:
                            URL = "http://live.nicovideo.jp/watch/";
                            string channelID = string.Empty;
                            string server = string.Empty;
                            string privateKey = string.Empty;
                            bool isOriginNortmal = false;
                            // The channel ID comes back through a ref parameter. If it is empty,
                            // the base address is opened without a channel.
                            vmMainDeviceInfoViewModel.vmStreamProfile.GetStreamKey(ref server, ref privateKey, ref channelID, ref isOriginNortmal, false);
                            if (!string.IsNullOrEmpty(channelID))
                            {
                                URL += channelID;
                            }
                            break;
                        case STREAM_SERVICE.AfreecaTV:
                            URL = "https://studio.kuaishou.com/live/list";
                            break;
                        case STREAM_SERVICE.SOOP:
                            URL = "http://dashboard.sooplive.co.kr/index.php";
                            break;
                        case STREAM_SERVICE.YOUTUBE:
                            URL = "https://www.youtube.com/watch?v=";
                            URL += vmMainDeviceInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetBroadcastId();
                            break;
                        case STREAM_SERVICE.SMASHCAST:
                            URL = "http://www.Smashcast.tv/";
                            URL += vmCurStreamProfile.strUserID;
                            break;
                        case STREAM_SERVICE.CUSTOM_SERVICE_DEFINE:
                            if (vmMainDeviceInfoViewModel != null && !String.IsNullOrWhiteSpace(vmMainDeviceInfoViewModel.strCurrentStreamUrl))
                            {
                                URL = vmMainDeviceInfoViewModel.strCurrentStreamUrl;
                            }
                            break;
                    }

                    // An empty address opens nothing. If Process.Start fails, the error is only
                    // logged.
                    if (!string.IsNullOrEmpty(URL))
                    {
                        try
                        {
                            System.Diagnostics.Process.Start(URL);
                        }
                        catch (Exception ex)
                        {
                            CAVerDebug.Log(ex.Message);
                        }
                    }
                }
            }

            /// <summary>
            /// Advances the main device one step in streaming based on its current state. Any state
            /// other than idle or general recording is ignored.
            /// </summary>
            private void ChangeStreamState()
            {
                DeviceState nCurState = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                switch (nCurState)
                {
                    case DeviceState.IDLE_STATE:
                        {
                            // From idle, the ending-tail stream starts only when ending tail is on
                            // and the singleton's bSupportPIPReadOnly flag is set. Otherwise a
                            // stream preview starts.
                            if (
                                RECentral.CRecMain.Singleton.vmEndingTail.EndingTail &&
                                RECentral.CRecMain.Singleton.bSupportPIPReadOnly)
                            {
                                RECentral.CRecMain.Singleton.vmCapturePage.StartEndingTailStream();
                            }
                            else
                            {
                                RECentral.CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                            }
                        }
                        break;

                    case DeviceState.REC_GENERAL:
                    case DeviceState.REC_GENERAL_EX:
                        {
                            // During general recording, streaming starts only if the stream login
                            // is present. Without it, the stream button is unchecked and a profile
                            // editor opens instead.
                            bool bIsLogin = RECentral.CRecMain.Singleton.DeviceManager.IsStreamLogin();
                            if (bIsLogin == true)
                            {
                                bool success = RECentral.CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM);
                                if (success)
                                {
                                    DeviceInfoViewModel devInfo = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                                    CREG_USER_PROFILE vmStreamProfile = null;
                                    if (devInfo != null)
                                    {
                                        vmStreamProfile = devInfo.vmStreamProfile.GetCurProfile(false);
                                    }

                                    if (vmStreamProfile != null)
                                    {
                                        // The service's enum description is shown on this page and
                                        // on the top layer. The two custom stream services get
                                        // bHttpLink false, and all others get true.
                                        string strStreamService = EnumHelper.GetEnumDescription(vmStreamProfile.eStreamService);
                                        this.ViewModel.strStreamService = strStreamService;
                                        RECentral.CRecMain.Singleton.GetViewModelManager().vmTopLayer.strStreamService = strStreamService;
                                        if (string.Compare(strStreamService, EnumHelper.GetEnumDescription(STREAM_SERVICE.CUSTOM_STREAM1)) == 0
                                            || string.Compare(strStreamService, EnumHelper.GetEnumDescription(STREAM_SERVICE.CUSTOM_STREAM2)) == 0)
                                        {
                                            this.ViewModel.bHttpLink = false;
                                            RECentral.CRecMain.Singleton.vmEVRWindow.bHttpLink = false;
                                        }
                                        else
                                        {
                                            this.ViewModel.bHttpLink = true;
                                            RECentral.CRecMain.Singleton.vmEVRWindow.bHttpLink = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                this.btnStream.IsChecked = false;
                                DeviceInfoViewModel vmClickInfo = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                                if (vmClickInfo != null)
                                {
                                    // A nRecAirMultiAir value of 1 opens the single-profile
                                    // editor. Any other value opens the dialog that adds a profile
                                    // for multi-streaming.
                                    if (vmClickInfo.nRecAirMultiAir == 1)
                                    {
                                        RECentral.CRecMain.Singleton.DeviceManager.StreamProfileEdit();
                                    }
                                    else
                                    {
                                        RECentral.CRecMain.Singleton.DeviceManager.MultiStreamProfileAdd();
                                    }
                                }
                            }
                        }
                        break;

                }
            }

            /// <summary>
            /// Chooses between forcing the device into MUTE and restoring the page's function panel
            /// mode. The registry flag is always read, while the desktop-audio check runs only when
            /// _bGetMute is true.
            /// </summary>
            private void IsNeedMute(bool _bGetMute = true)
            {
                bool bCapGroupRecordRecordOff = false;
                // First detect, we will get from registry
                CRegistryManager.Singleton.RegAudioDevInfo.GetRegAudioMixerInfo(CRecMain.Singleton.GetCurSTName(), REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF, ref bCapGroupRecordRecordOff); // 由於過去的設計,當 bIsCapGroupMuted=false 時,代表是音量是有作用的, 只是位元反轉
                
                bool bIsCapGroupMuted = false;
                if (_bGetMute)
                {
                    bIsCapGroupMuted = RECentral.CRecMain.Singleton.DeviceManager.SetIsDesktopAudioUsed();
                }

                
                // Either flag alone forces MUTE. For example, a registry flag of false with a
                // desktop check of true still mutes.
                if (bCapGroupRecordRecordOff || bIsCapGroupMuted)
                {
                    CRecMain.Singleton.SetPIPAVerDeviceMute(FUNC_PANEL_MODE.MUTE); 
                }
                else
                {
                    // Neither flag is set, so the page's current nFuncPanelMode is cast to
                    // FUNC_PANEL_MODE and applied. This restores the panel's own mode instead of
                    // forcing mute.
                    CRecMain.Singleton.SetPIPAVerDeviceMute((FUNC_PANEL_MODE)ViewModel.nFuncPanelMode);
                }
            }
        }
    }
