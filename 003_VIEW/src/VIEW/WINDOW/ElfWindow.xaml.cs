/*
 * Code-behind for a setup wizard window that leads the user through choosing record or stream
 * mode. It has the user pick capture, second and audio devices and a streaming platform, then
 * applies those choices to the main application. The constructor creates an ElfWindowViewmodel,
 * binds it as DataContext and fills its device, audio and platform lists, and the click handlers
 * then move that view model between pages and tab indexes. When the end button is pressed on a
 * result page, a background thread marshals the setup work (audio mixer, scene templates, registry
 * profiles) onto the UI thread while a loading window is shown. It then closes both windows and
 * clears the main window's modal command. The window raises that modal command on load, clears it
 * on unload, and re-scales itself when it is dragged, loaded or the display settings change.
 */
using HCControlLibrary;
using InfoTracker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using CefSharp;
using System.Web;
using System.IO;
using RECentral;
using VIEW.USER_CONTROL;
using System.Globalization;
using RECentral.REGISTRY;
using Controllayer;

namespace VIEW.WINDOW
{
    /// <summary>
    /// ElfWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ElfWindow : Window
    {
        /// <summary>
        /// View model read and written by every handler here; it is created once in the constructor
        /// and is also the DataContext, so the page flags and combo selections the handlers test
        /// are the ones the XAML binds to.
        /// </summary>
        private VIEWMODELS.VIEWMODEL.ElfWindowViewmodel vm = null;
        /// <summary>
        /// Loading window created by ShowLoadingWindow while the end-button worker runs; the worker
        /// closes it on the UI thread just before closing this wizard.
        /// </summary>
        private MessageWindow BlockGlobalApWindow;
        private int nCurrentTestingEncoderNumber = 0;

        #region #### UI 控制 ####
        /// <summary>
        /// Order matters: vm must exist before the list initialisers run, because
        /// InitStreamAudioDeviceList and InitStreamPlatform fill collections on it, and the
        /// first-select page flag is raised after all lists are filled.
        /// </summary>
        public ElfWindow()
        {
            InitializeComponent();
            vm = new VIEWMODELS.VIEWMODEL.ElfWindowViewmodel();
            this.DataContext = vm;

            // The record, stream and second-device lists are filled by the view model itself,
            // while the audio and platform lists are built by methods of this window.
            vm.InitRecordDeviceList();
            vm.InitStreamDeviceList();
            vm.InitStreamSecondDeviceList();
            InitStreamAudioDeviceList();
            InitStreamPlatform();

            // Starts the wizard on its first page, where the user picks record or stream.
            vm.bShowFirstSelectPageSetting = true;

            // SystemEvents is static and holds a reference to this handler, so OnUnloaded removes
            // it again; removing a newly created EventHandler works because delegates compare
            // equal by target and method.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// Re-scales the layout after a display change, but only while the main window zoom is 1 or
        /// less; with a larger zoom the layout is left untouched.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // fixbug --> elf 視窗錯亂
            if(CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true, false);
            }
        }

        /// <summary>
        /// Rebuilds vm.obcAudioDevice and picks its default selection. The list always starts with
        /// a none entry whose Tag is empty and a default-microphone entry tagged with
        /// DEFAULT_MICROPHONE_DISPLAYNAME; OnEndButtonClick relies on these two tags to skip audio
        /// setup or to take the default-microphone path.
        /// </summary>
        private void InitStreamAudioDeviceList()
        {
            if (vm != null)
            {
                // Clearing first lets the detect-audio button call this again without duplicating
                // entries.
                vm.obcAudioDevice.Clear();

                ComboBoxItemData noSelect = new ComboBoxItemData();
                noSelect.Content = Application.Current.TryFindResource("LAB_NONE") as string;
                noSelect.Tag = "";
                vm.obcAudioDevice.Add(noSelect);

                ComboBoxItemData defalutMicrophone = new ComboBoxItemData();
                defalutMicrophone.Content = Application.Current.TryFindResource("LAB_DEFAULT") as string;
                defalutMicrophone.Tag = ControllayerConstance.DEFAULT_MICROPHONE_DISPLAYNAME;
                vm.obcAudioDevice.Add(defalutMicrophone);

                // A null or empty device list leaves only the two fixed entries.
                List<string> lsAudioDevice = CControllayer.Singleton.GetAudioDevice();
                if (lsAudioDevice != null && lsAudioDevice.Count > 0)
                {
                    foreach (string strDeviceName in lsAudioDevice)
                    {
                        // The display name is what the feature parser, the streaming-kit match and
                        // the mixer calls use; the raw device name is only shown as the item text.
                        string strDisplayName = AudioMixerWindow.GetAudioDisplayName(strDeviceName);
                        // Built only so the communication-device feature can be looked up by
                        // display name below.
                        var audioDeviceInfo = new DEVICE_INFO { DisplayName = strDisplayName, DeviceName = strDeviceName };

                        // For real devices Content holds the device name and Tag the display name;
                        // the end button passes them to the audio mixer in the order Tag, Content.
                        ComboBoxItemData itemData = new ComboBoxItemData();
                        itemData.Content = strDeviceName;
                        itemData.Tag = strDisplayName;

                        // Devices flagged as communication devices, or not listed in the audio
                        // mixer, are never added to the combo box.
                        if (CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(audioDeviceInfo.DisplayName, CDeviceFeatureParser.DeviceFeature.DEVICE_IS_COMM_DEVICE) == false
                            && CControllayer.Singleton.IsListInAudioMixer(strDeviceName) == true)
                        {
                            vm.obcAudioDevice.Add(itemData);

                            // Tracks whether this one device matched a streaming-kit name, so the
                            // physical-mic fallback below does not replace that match for the same
                            // device.
                            bool bHasSelected = false;
                            if (vm.m_bHasStremingKit == true)
                            {
                                // m_strStreamingMic is separated by '|' and empty pieces are
                                // dropped, so "A||B" gives the two names A and B. Each name is
                                // searched for as a substring of the upper-cased display name.
                                string[] strArray = vm.m_strStreamingMic.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                                if (strArray != null && strArray.Count() > 0)
                                {
                                    for (int i = 0; i < strArray.Count(); ++i)
                                    {
                                        string strTemp = strDisplayName;

                                        if (strTemp.ToUpper().Contains(strArray[i]))
                                        {
                                            // Each later matching device overwrites the selection,
                                            // so with several matches the last one in the device
                                            // list wins.
                                            vm.cbbxAudioDevice = itemData;
                                            bHasSelected = true;
                                        }
                                    }
                                }
                            }
                            // Fallback when this device matched no streaming-kit name: a device
                            // reported as having a physical microphone is selected. Because this
                            // runs per device, a later device with a physical mic also replaces a
                            // selection made for an earlier device.
                            if (vm.m_bHasAVerDevice == true && bHasSelected == false)
                            {
                                bool bHasPhysicalMic = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strDisplayName, CDeviceFeatureParser.DeviceFeature.MIC_HAS_PHYSICAL_MIC);
                                if (bHasPhysicalMic == true)
                                {
                                    vm.cbbxAudioDevice = itemData;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the window with the mouse and then re-applies screen scaling under the same zoom
        /// limit as the display-change handler.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CAVerDebug.Log("+");
            if (sender != null)
            {
                DragMove();
                // fixbug --> elf 視窗錯亂
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true, false);
                }
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Raises MAINWND_DOMODAL for as long as the wizard is loaded (OnUnloaded clears it),
        /// scales the layout, and drops any Topmost setting so the wizard stays on top only until
        /// it has loaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CAVerDebug.Log("+");
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
            // fixbug --> elf 視窗錯亂
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true, false);
            }
            Topmost = false;

            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Undoes what the constructor and OnLoaded set up: detaches the view model from the UI,
        /// unsubscribes from display changes and clears the modal command.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CAVerDebug.Log("+");
            this.DataContext = null;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Keeps a check box from being unchecked by clicking: a click that would leave it false
        /// sets it back to true, so, like a radio button, it only turns off through bindings or
        /// other code.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null && checkBox.IsChecked != null && checkBox.IsChecked.Value == false)
            {
                checkBox.IsChecked = true;
            }
        }

        /// <summary>
        /// The record wizard has two tabs. On tab 0 Next fills the selection combo boxes and moves
        /// to tab 1; on tab 1 Next collects the record settings and shows the record result page.
        /// </summary>
        private void OnRecordSettingNextPageClick(object sender, RoutedEventArgs e)
        {
            if (vm.SelRecordTabIndexInit == 0)
            {
                vm.UpdateRecordSelectionCombobox();
                vm.SelRecordTabIndexInit = 1;
            }
            else
            {
                vm.UpdateRecordSettingInfo();
                vm.bShowRecordResultPageSetting = true;
            }
        }

        /// <summary>
        /// Mirror of the Next handler: from tab 1 it returns to tab 0, and from tab 0 it leaves the
        /// record pages for the first select page.
        /// </summary>
        private void OnRecordSettingBackPageClick(object sender, RoutedEventArgs e)
        {
            //Switch To Before two Tab
            if (vm.SelRecordTabIndexInit == 1)
            {
                vm.SelRecordTabIndexInit = 0;
            }
            else
            {
                vm.bShowFirstSelectPageSetting = true;
            }
        }

        /// <summary>
        /// Shows a modeless loading window owned by the main window, with no close or action
        /// buttons, and keeps it in BlockGlobalApWindow so the end-button worker can close it. Any
        /// error while building it is swallowed, leaving the field as it was.
        /// </summary>
        private void ShowLoadingWindow()
        {
            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
            {
                try
                {
                    BlockGlobalApWindow = new MessageWindow(MessageWindow.MessageType.LOADING);
                    BlockGlobalApWindow.SetCloseBtn(false);
                    BlockGlobalApWindow.SetTitle(Application.Current.TryFindResource("LAB_WIZARD_TITLE") as string);
                    BlockGlobalApWindow.SetMessageContent(Application.Current.TryFindResource("LAB_UPLOAD_WAITING") as string, "");
                    BlockGlobalApWindow.SetLoadingAnimation(true);
                    BlockGlobalApWindow.SetBtn(MessageWindow.ButtonNum.ZERO_WITH_ICON, "", "", "");
                    // Its owner is the main window, not this wizard, and Topmost keeps it above
                    // both while the setup runs.
                    BlockGlobalApWindow.Owner = Application.Current.MainWindow;
                    BlockGlobalApWindow.Topmost = true;
                    BlockGlobalApWindow.Show();
                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// Finishes the wizard. It only acts when the record or stream option is checked and that
        /// option's result page is showing: it raises the modal command, disables the end button,
        /// starts a background worker and shows the loading window. The worker waits 200 ms, runs
        /// the setup on the UI thread, then closes the loading window and this wizard, refreshes
        /// the main window's introduction status and clears the modal command. In any other state
        /// the finally block closes the window at once.
        /// </summary>
        private void OnEndButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vm.bIsRecordCheck == true && vm.bShowRecordResultPageSetting == true)
                {
                    // Raised again here and cleared only as the worker's last step, at least 1.6 s
                    // after the click (200 ms before setup, then 200 + 1000 + 200 ms after it).
                    CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
                    // Disabled so a second click cannot start another worker while this one runs.
                    vm.bIsEndButtonEnable = false;
                    System.Threading.Thread ProcessRecordThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart((object o) =>
                    {
                        try
                        {
                            // The worker's first step is this sleep, so ShowLoadingWindow, called
                            // on the UI thread right after Start, normally runs before the setup
                            // is queued.
                            System.Threading.Thread.Sleep(200);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    // The device is looked up by the Tag of the selected record
                                    // device. A device not in the webcam list takes the
                                    // single-device path below and returns; otherwise, including
                                    // when no view model is found, the PIP path after it runs.
                                    DeviceInfoViewModel vmAVerDevice = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(vm.cbbxAVerDevice.Tag.ToString());
                                    if (vmAVerDevice != null && vmAVerDevice.IsInListWebcam == false)
                                    {
                                        // PIP is switched off for a single-device recording.
                                        if (CRecMain.Singleton.SupportPIP == true)
                                        {
                                            ((CRecMainWindow)Application.Current.MainWindow).ForceSwitchPIP(false);
                                        }
                                        try
                                        {
                                            // All external audio devices are muted first so that
                                            // only the one chosen in the wizard is enabled. An
                                            // empty Tag (the none entry) stops after muting, and
                                            // the default-microphone entry enables the default
                                            // microphone instead of adding a mixer item.
                                            CRecMain.Singleton.vmAudioMixer.MuteAllExternalAudioDevice();
                                            if (string.IsNullOrWhiteSpace(vm.cbbxAudioDevice.Tag.ToString()) == false)
                                            {
                                                if (vm.cbbxAudioDevice.Tag.ToString().Equals(ControllayerConstance.DEFAULT_MICROPHONE_DISPLAYNAME) == false)
                                                {
                                                    // The wizard's choice is saved as display name plus
                                                    // device name, then added to the mixer as an item.
                                                    CRecMain.Singleton.vmAudioMixer.SaveElfSettingAudioDevice(vm.cbbxAudioDevice.Tag.ToString(), vm.cbbxAudioDevice.Content.ToString());
                                                    CRecMain.Singleton.vmAudioMixer.AddItemControl(vm.cbbxAudioDevice.Tag.ToString(), vm.cbbxAudioDevice.Content.ToString(), true, false, false);
                                                }
                                                else
                                                {
                                                    CRecMain.Singleton.vmAudioMixer.SaveDefaultMicrophoneRecordEnable(true);
                                                    CRecMain.Singleton.vmAudioMixer.SetDefaultMicrophoneItemControl(true, true);
                                                }
                                                // The external-group recording flag is cleared both
                                                // on the mixer view model and in its saved setting.
                                                CRecMain.Singleton.vmAudioMixer.bIsExtGroupRecordOff = false;
                                                CRecMain.Singleton.vmAudioMixer.SaveElfSettingExtGroupRecOff(false);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        // Resets the multi-air page value to 0 for this device,
                                        // matching nRecAirMultiAir = 0 further down.
                                        vmAVerDevice.SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.REC_AIR_MULTI_AIR_PAGE, 0);
                                        // Only devices with component input store the chosen video
                                        // input type; the Tag is converted with Convert.ToInt32.
                                        if (vm.bHasComponent)
                                        {
                                            if (vm.cbbxAVerInputDeviceType != null && vm.cbbxAVerInputDeviceType != null && vm.cbbxAVerInputDeviceType.Tag != null)
                                            {
                                                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(vmAVerDevice.DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT, Convert.ToInt32(vm.cbbxAVerInputDeviceType.Tag), "");
                                            }
                                        }
                                        // Creates a record profile from the view model's optimal
                                        // profile; its returned name is kept in vm.strProfileName
                                        // and saved as this device's record profile.
                                        vm.strProfileName = vmAVerDevice.CreateNewRecordProfileAuto(vm.OptimalProfile);
                                        try
                                        {
                                            vmAVerDevice.SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, vm.strProfileName);

                                            // Selects the device's entry in the scene source list,
                                            // matched by display name ignoring case; no match
                                            // leaves the current selection.
                                            SingleListUnit objSource = CRecMain.Singleton.vmSceneSourceViewModel.oSourceSingleList.FirstOrDefault(x => x.strDisplayName.Equals(vmAVerDevice.DeviceDisplayName, StringComparison.InvariantCultureIgnoreCase));
                                            if (objSource != null)
                                            {
                                                CRecMain.Singleton.vmSceneSourceViewModel.oSourceListSingleUnitSelected = objSource;
                                            }
                                            vmAVerDevice.nRecAirMultiAir = 0;
                                            // Reloads the record profile for the device after its
                                            // registry value and multi-air state were set above.
                                            vmAVerDevice.RefreshRecordProfile(-1, true);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        // Returns only from this UI-thread lambda; the worker
                                        // thread still goes on to close the windows.
                                        return;
                                    }

                                    // PIP path: PIP is switched on when it is not active, because
                                    // the scene below is added through the PIP manager.
                                    if (CRecMain.Singleton.SupportPIP == false)
                                    {
                                        ((CRecMainWindow)Application.Current.MainWindow).ForceSwitchPIP(true);
                                    }
                                    try
                                    {
                                        // Same audio setup as the single-device path.
                                        CRecMain.Singleton.vmAudioMixer.MuteAllExternalAudioDevice();
                                        if (string.IsNullOrWhiteSpace(vm.cbbxAudioDevice.Tag.ToString()) == false)
                                        {
                                            if (vm.cbbxAudioDevice.Tag.ToString().Equals(ControllayerConstance.DEFAULT_MICROPHONE_DISPLAYNAME) == false)
                                            {
                                                CRecMain.Singleton.vmAudioMixer.SaveElfSettingAudioDevice(vm.cbbxAudioDevice.Tag.ToString(), vm.cbbxAudioDevice.Content.ToString());
                                                CRecMain.Singleton.vmAudioMixer.AddItemControl(vm.cbbxAudioDevice.Tag.ToString(), vm.cbbxAudioDevice.Content.ToString(), true, false, false);
                                            }
                                            else
                                            {
                                                CRecMain.Singleton.vmAudioMixer.SaveDefaultMicrophoneRecordEnable(true);
                                                CRecMain.Singleton.vmAudioMixer.SetDefaultMicrophoneItemControl(true, true);
                                            }
                                            CRecMain.Singleton.vmAudioMixer.bIsExtGroupRecordOff = false;
                                            CRecMain.Singleton.vmAudioMixer.SaveElfSettingExtGroupRecOff(false);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // From here on the profiles are written to the PIP device, not
                                    // to the selected record device.
                                    DeviceInfoViewModel vmPIPDevice = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                                    vmPIPDevice.nRecAirMultiAir = 0;

                                    try
                                    {
                                        if (vm.bIsStreamSettingOptimal == true)
                                        {
                                            string strOptimalResolution = vm.strOptimalResolution;
                                            int nOptimalFps = vm.nOptimalFps;
                                        }
                                        else
                                        {
                                            string strComputeResolution = vm.cbbxResolution.Content.ToString();
                                            double dComputeFps = Convert.ToDouble(vm.cbbxFps.Content.ToString());
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    //排Scene
                                    CListViewSceneTemplateManagerTest.PIPInputFormat inputFormat = new CListViewSceneTemplateManagerTest.PIPInputFormat();
                                    // The scene's first source is the selected record device; its
                                    // video type is the chosen input type for component devices
                                    // and 1 otherwise.
                                    inputFormat.strFirstDeviceDisplayName = vm.cbbxAVerDevice.Tag.ToString();
                                    if (vm.bHasComponent && vm.cbbxAVerInputDeviceType != null)
                                    {
                                        inputFormat.nFirstVideoType = (int)vm.cbbxAVerInputDeviceType.Tag;
                                    }
                                    else
                                    {
                                        inputFormat.nFirstVideoType = 1;
                                    }

                                    // Adds a basic scene template with that source through the PIP
                                    // manager.
                                    CRecMain.Singleton.ManagerPIP.AddSceneTemplate(SCENE_TYPE.TYPE_BASIC, inputFormat);
                                    // The current vm.strProfileName is saved first, then replaced
                                    // by a newly created profile whose name is saved over it on
                                    // the following lines.
                                    vmPIPDevice.SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, vm.strProfileName);
                                    vm.strProfileName = vmPIPDevice.CreateNewRecordProfileAuto(vm.OptimalProfile);
                                    try
                                    {
                                        vmPIPDevice.SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, vm.strProfileName);
                                        vmPIPDevice.nRecAirMultiAir = 0;
                                        // Reloads the PIP device's record profile with the saved
                                        // name and multi-air value 0.
                                        vmPIPDevice.RefreshRecordProfile(-1, true);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any error in the setup is logged, and the worker still goes
                                    // on to the closing steps.
                                    CAVerDebug.Log("Error occur: " + ex.Message);
                                }
                            }));
                        }
                        catch (Exception ex)
                        {
                            CAVerDebug.Log("Error occur: " + ex.Message);
                        }
                        try
                        {
                            // Closing sequence: 200 ms later the loading window and then this
                            // wizard close; 1 s after that the main window's introduction status
                            // is updated if a result page was reached; 200 ms later the modal
                            // command is cleared.
                            System.Threading.Thread.Sleep(200);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    BlockGlobalApWindow.Close();
                                    Close();
                                }
                                catch (Exception)
                                {
                                }
                            }));

                            System.Threading.Thread.Sleep(1000);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    // vm is read after the window has closed; the closure keeps
                                    // the view model object alive even though OnUnloaded cleared
                                    // the DataContext.
                                    if (vm.bShowStreamResultPageSetting == true ||
                                        vm.bShowRecordResultPageSetting == true)
                                    {
                                        ((CRecMainWindow)Application.Current.MainWindow).UpdateIntroductionStatus();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }));
                            System.Threading.Thread.Sleep(200);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
                                }
                                catch (Exception)
                                {
                                }
                            }));
                        }
                        catch (Exception)
                        {
                        }
                    }))
                    {
                        // As a background thread it does not keep the process running if the
                        // application exits during one of its sleeps.
                        IsBackground = true
                    };
                    ProcessRecordThread.Start();
                    // Runs on the UI thread while the worker is still in its first 200 ms sleep.
                    ShowLoadingWindow();
                }
                else if (vm.bIsStreamCheck == true && vm.bShowStreamResultPageSetting == true)
                {
                    // Stream branch: the same worker structure as the record branch, but all
                    // settings go to the PIP device and a streaming scene is built.
                    CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
                    vm.bIsEndButtonEnable = false;
                    System.Threading.Thread ProcessRecordThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart((object o) =>
                    {
                        try
                        {
                            System.Threading.Thread.Sleep(200);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    DeviceInfoViewModel vmPIPDevice = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                                    // Adds the profile name from the login step to the PIP
                                    // device's stream profile list and selects it. The Tag is the
                                    // count before adding, which is the new item's index: with 3
                                    // items present it gets Tag 3 and sits at index 3.
                                    if (vmPIPDevice.cbbxStreamProfile != null && vmPIPDevice.obcStreamProfile != null)
                                    {
                                        ComboBoxItemData item = new ComboBoxItemData();
                                        int nCount = vmPIPDevice.obcStreamProfile.Count;
                                        item.Content = vm.strProfileName;
                                        item.Tag = nCount;
                                        try
                                        {
                                            vmPIPDevice.obcStreamProfile.Add(item);
                                            vmPIPDevice.cbbxStreamProfile = item;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    // Multi-air value 1 here, where the record branch uses 0.
                                    vmPIPDevice.nRecAirMultiAir = 1;
                                    // Defaults used if the view model values cannot be read; any
                                    // exception while reading them also falls back to 1280x720 at
                                    // 30 fps.
                                    string strResolution = "1280x720";
                                    int nFps = 30;
                                    try
                                    {
                                        if (vm.bIsStreamSettingOptimal == true)
                                        {
                                            // The optimal option uses the resolution and fps
                                            // computed by the view model; otherwise the values
                                            // chosen in the two combo boxes are used.
                                            strResolution = vm.strOptimalResolution;
                                            nFps = vm.nOptimalFps;
                                        }
                                        else
                                        {
                                            strResolution = vm.cbbxResolution.Content.ToString();
                                            // The fps text is parsed as a double with the current
                                            // culture and truncated, so "60" stays 60 and "29.97"
                                            // gives 29 where '.' is the decimal separator.
                                            nFps = (int)Convert.ToDouble(vm.cbbxFps.Content.ToString());
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        strResolution = "1280x720";
                                        nFps = 30;
                                    }
                                    // The stream profile name is saved before the quality profile
                                    // is created from the service, that profile name, the
                                    // resolution and the fps; the returned quality profile name is
                                    // then saved as well.
                                    vmPIPDevice.SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE, vm.strProfileName);
                                    vm.strProfileQualityName = vmPIPDevice.CreateNewStreamQualityProfileAuto(vm.eService, vm.strProfileName, strResolution, nFps);
                                    vmPIPDevice.SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE, vm.strProfileQualityName);
                                    // PIP is switched on when not active, as in the record
                                    // branch's PIP path.
                                    if (CRecMain.Singleton.SupportPIP == false)
                                    {
                                        ((CRecMainWindow)Application.Current.MainWindow).ForceSwitchPIP(true);
                                    }
                                    try
                                    {
                                        // Same audio setup as the record branch.
                                        CRecMain.Singleton.vmAudioMixer.MuteAllExternalAudioDevice();
                                        if (string.IsNullOrWhiteSpace(vm.cbbxAudioDevice.Tag.ToString()) == false)
                                        {
                                            if (vm.cbbxAudioDevice.Tag.ToString().Equals(ControllayerConstance.DEFAULT_MICROPHONE_DISPLAYNAME) == false)
                                            {
                                                CRecMain.Singleton.vmAudioMixer.SaveElfSettingAudioDevice(vm.cbbxAudioDevice.Tag.ToString(), vm.cbbxAudioDevice.Content.ToString());
                                                CRecMain.Singleton.vmAudioMixer.AddItemControl(vm.cbbxAudioDevice.Tag.ToString(), vm.cbbxAudioDevice.Content.ToString(), true, false, false);
                                            }
                                            else
                                            {
                                                CRecMain.Singleton.vmAudioMixer.SaveDefaultMicrophoneRecordEnable(true);
                                                CRecMain.Singleton.vmAudioMixer.SetDefaultMicrophoneItemControl(true, true);
                                            }
                                            CRecMain.Singleton.vmAudioMixer.bIsExtGroupRecordOff = false;
                                            CRecMain.Singleton.vmAudioMixer.SaveElfSettingExtGroupRecOff(false);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    CListViewSceneTemplateManagerTest.PIPInputFormat inputFormat = new CListViewSceneTemplateManagerTest.PIPInputFormat();
                                    // The first source is the selected stream device (cbbxDevice),
                                    // not the record device used by the record branch.
                                    inputFormat.strFirstDeviceDisplayName = vm.cbbxDevice.Tag.ToString();
                                    // -1 means no scene was added; only a non-negative index
                                    // returned by AddSceneTemplate starts the scene-change thread.
                                    int nIndex = -1;
                                    // The scene type comes from the first true case. Mode 01 gives
                                    // TYPE_AUTO_BASIC and mode 02 gives TYPE_AUTO_STREAM.
                                    // Otherwise the image option gives TYPE_AUTO_STREAM_WORD with
                                    // image and text, a selected second device gives
                                    // TYPE_AUTO_STREAM_WORD_DEVICE, and with neither it is
                                    // TYPE_AUTO_STREAM_WORD with text only.
                                    if (vm.bIsStreamSenceMode01Check == true)
                                    {
                                        nIndex = CRecMain.Singleton.ManagerPIP.AddSceneTemplate(SCENE_TYPE.TYPE_AUTO_BASIC, inputFormat);
                                    }
                                    else if (vm.bIsStreamSenceMode02Check == true)
                                    {
                                        // Image and second device exclude each other: whichever is
                                        // not used is set to an empty string.
                                        if (vm.bIsStreamImageCheck)
                                        {
                                            inputFormat.strImagePath = vm.strImageFilePath;
                                            inputFormat.strSecondDeviceDisplayName = "";
                                        }
                                        else
                                        {
                                            inputFormat.strImagePath = "";
                                            inputFormat.strSecondDeviceDisplayName = vm.cbbxSecondDevice.Tag.ToString();
                                        }
                                        nIndex = CRecMain.Singleton.ManagerPIP.AddSceneTemplate(SCENE_TYPE.TYPE_AUTO_STREAM, inputFormat);
                                    }
                                    else if (vm.bIsStreamImageCheck == true)
                                    {
                                        inputFormat.strImagePath = vm.strImageFilePath;
                                        inputFormat.strSecondDeviceDisplayName = "";
                                        inputFormat.strText = vm.strInputText;
                                        nIndex = CRecMain.Singleton.ManagerPIP.AddSceneTemplate(SCENE_TYPE.TYPE_AUTO_STREAM_WORD, inputFormat);
                                    }
                                    else
                                    {
                                        if (vm.cbbxSecondDevice != null && vm.cbbxSecondDevice.Tag != null)
                                        {
                                            inputFormat.strImagePath = "";
                                            inputFormat.strSecondDeviceDisplayName = vm.cbbxSecondDevice.Tag.ToString();
                                            inputFormat.strText = vm.strInputText;
                                            nIndex = CRecMain.Singleton.ManagerPIP.AddSceneTemplate(SCENE_TYPE.TYPE_AUTO_STREAM_WORD_DEVICE, inputFormat);
                                        }
                                        else
                                        {
                                            inputFormat.strImagePath = "";
                                            inputFormat.strSecondDeviceDisplayName = "";
                                            inputFormat.strText = vm.strInputText;
                                            nIndex = CRecMain.Singleton.ManagerPIP.AddSceneTemplate(SCENE_TYPE.TYPE_AUTO_STREAM_WORD, inputFormat);
                                        }
                                    }
                                    if (nIndex > -1)
                                    {
                                        // Switches to the newly added scene by its index.
                                        CRecMain.Singleton.ManagerPIP.ForceStartChangeSceneThread(nIndex);
                                    }
                                    // Refreshes the PIP device's stream quality profiles after the
                                    // new one was saved.
                                    vmPIPDevice.RefreshStreamQualityProfile(true);
                                }
                                catch (Exception ex)
                                {
                                    CAVerDebug.Log("Error occur: " + ex.Message);
                                }
                            }));
                        }
                        catch (Exception ex)
                        {
                            CAVerDebug.Log("Error occur: " + ex.Message);
                        }
                        try
                        {
                            // Same closing sequence and timings as the record branch.
                            System.Threading.Thread.Sleep(200);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    BlockGlobalApWindow.Close();
                                    Close();
                                }
                                catch (Exception)
                                {
                                }
                            }));

                            System.Threading.Thread.Sleep(1000);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    if (vm.bShowStreamResultPageSetting == true ||
                                        vm.bShowRecordResultPageSetting == true)
                                    {
                                        ((CRecMainWindow)Application.Current.MainWindow).UpdateIntroductionStatus();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }));
                            System.Threading.Thread.Sleep(200);
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                try
                                {
                                    CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
                                }
                                catch (Exception)
                                {
                                }
                            }));
                        }
                        catch (Exception)
                        {
                        }
                    }))
                    {
                        IsBackground = true
                    };
                    ProcessRecordThread.Start();
                    ShowLoadingWindow();
                }              
            }
            catch (Exception) { }
            finally
            {
                // With no result page showing, the end button acts as a plain close; with a result
                // page showing, the worker started above closes the window instead.
                if (!vm.bShowRecordResultPageSetting && !vm.bShowStreamResultPageSetting)
                {
                    try
                    {
                        this.Close();
                    }
                    catch
                    {
                    }
                }
            }
           
        }

        /// <summary>
        /// The stream wizard uses tabs 0 to 2, and an index past 2 shows the result page. Tab 0 is
        /// the login step and only moves on after a successful login, while later tabs advance by
        /// one per click.
        /// </summary>
        private void OnStreamSettingNextPageClick(object sender, RoutedEventArgs e)
        {
            if (vm.SelStreamTabIndexInit == 0)
            {
                // Login window for the main device, opened in add state without a back button;
                // LoginWithoutSelect logs in to the chosen service with the account and password
                // typed into the wizard.
                StreamLoginWindow StreamLoginWnd = new StreamLoginWindow(CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName(), null, StreamLoginViewModel.WindowCategory.ADD_STATE, false);
                StreamLoginWnd.ViewModel.bShowBackButton = false;

                StreamLoginWnd.LoginWithoutSelect(vm.eService, this, vm.strAccount, vm.strPassword);
                // For these three services a worker polls for the login result; for the others the
                // dialog result is checked right after LoginWithoutSelect returns.
                if (vm.eService == STREAM_SERVICE.STREAM_SERVICE_YOUTUBE ||
                    vm.eService == STREAM_SERVICE.STREAM_SERVICE_TWITCH ||
                    vm.eService == STREAM_SERVICE.STREAM_SERVICE_SOOP)
                {
                    System.Threading.Thread ProcessRecordThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart((object o) =>
                    {
                        int nTime = 0;
                        // Polls every 100 ms while nTime counts from 0 to 600, giving 601 waits,
                        // about 60 s; a login still unfinished after that is abandoned.
                        while (!StreamLoginWnd.ViewModel.bLoginFinish && nTime++ <= 600)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                        // Only a finished, non-failed login shows the login window as a dialog
                        // over the wizard; after it closes, the profile name is taken and the tab
                        // advances. On failure or timeout nothing changes and the wizard stays on
                        // tab 0.
                        if (StreamLoginWnd.ViewModel.bLoginFailed == false && StreamLoginWnd.ViewModel.bLoginFinish == true)
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                StreamLoginWnd.Owner = this;
                                StreamLoginWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                StreamLoginWnd.ShowDialog();
                                // This profile name is the one the stream branch of
                                // OnEndButtonClick adds to the PIP device's stream profile list.
                                vm.strProfileName = StreamLoginWnd.ViewModel.strProfileName;
                                vm.UpdateStreamSelectionCombobox();
                                vm.SelStreamTabIndexInit = vm.SelStreamTabIndexInit + 1;
                            }));
                        }
                    }))
                    {
                        IsBackground = true
                    };
                    ProcessRecordThread.Start();
                }
                else
                {
                    // Any result other than DONE leaves the wizard on tab 0.
                    if (StreamLoginWnd.eWindowDialogResult != StreamLoginWindow.WindowDialogResult.DONE)
                    {
                        return;
                    }
                    vm.strProfileName = StreamLoginWnd.ViewModel.strProfileName;
                    vm.UpdateStreamSelectionCombobox();
                    vm.SelStreamTabIndexInit = vm.SelStreamTabIndexInit + 1;
                }

            }
            else if (vm.SelStreamTabIndexInit > 0)
            {
                vm.SelStreamTabIndexInit = vm.SelStreamTabIndexInit + 1;
            }
            // Example: Next on tab 2 makes the index 3, which fills the stream settings and shows
            // the result page. For the polled services this check runs at once with the index
            // still 0.
            if (vm.SelStreamTabIndexInit > 2)
            {
                vm.UpdateStreamSettingInfo();
                vm.bShowStreamResultPageSetting = true;
            }
            // Keeps the index from staying negative.
            if (vm.SelStreamTabIndexInit < 0)
            {
                vm.SelStreamTabIndexInit = 0;
            }

        }

        /// <summary>
        /// Steps back one tab. Going back from tab 0 gives -1, which returns to the first select
        /// page and resets the index to 0; an index still above 2 after the step keeps the result
        /// page shown.
        /// </summary>
        private void OnStreamSettingBackPageClick(object sender, RoutedEventArgs e)
        {
            vm.SelStreamTabIndexInit = vm.SelStreamTabIndexInit - 1;
            if (vm.SelStreamTabIndexInit > 2)
            {
                vm.bShowStreamResultPageSetting = true;
            }
            if (vm.SelStreamTabIndexInit < 0)
            {
                vm.bShowFirstSelectPageSetting = true;
                vm.SelStreamTabIndexInit = 0;
            }
        }

        /// <summary>
        /// Fills vm.obcStreamService with one entry per STREAM_SERVICE value except NONE, MIXER,
        /// NICONICO and SMASHCAST, skips values already in the list, and selects the first entry.
        /// </summary>
        private void InitStreamPlatform()
        {
            bool bShowChinesePlatform = false;
            // The culture comes from a per-user registry value named UserCulture. An absent key
            // leaves the flag false, and any error while reading or parsing the value is swallowed
            // with the same result.
            try
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\RECentral 3\Setting\Culture\"))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(@"UserCulture");

                        CultureInfo temp = CultureInfo.CreateSpecificCulture(value.ToString());
                        if (temp != null)
                        {
                            // Only the culture name zh-CN, compared ignoring case, enables the
                            // extra platforms.
                            bShowChinesePlatform = temp.Name.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                }
            }
            catch
            {
            }

            foreach (STREAM_SERVICE eService in Enum.GetValues(typeof(STREAM_SERVICE)))
            {
                if (eService == STREAM_SERVICE.STREAM_SERVICE_NONE ||
                    eService == STREAM_SERVICE.STREAM_SERVICE_MIXER ||
                    eService == STREAM_SERVICE.STREAM_SERVICE_NICONICO ||
                    eService == STREAM_SERVICE.STREAM_SERVICE_SMASHCAST)
                {
                    continue;
                }
                // Duplicate check by the STREAM_SERVICE value stored in each item's Tag.
                if (vm.obcStreamService != null && vm.obcStreamService.Count > 0)
                {
                    if (vm.obcStreamService.Where(x => ((STREAM_SERVICE)x.Tag) == eService).Count() > 0)
                    {
                        continue;
                    }
                }
                // When the flag is set and the list's first entry is STREAM_SERVICE_SS_ADAPTER,
                // STREAM_SERVICE_KAK and STREAM_SERVICE_BILIBILI are inserted just before the
                // service being processed. Clearing the flag stops a repeat, and the duplicate
                // check above skips them if the enum reaches them afterwards.
                if (bShowChinesePlatform == true && vm.obcStreamService.FirstOrDefault() != null && STREAM_SERVICE.STREAM_SERVICE_SS_ADAPTER == (STREAM_SERVICE)vm.obcStreamService.FirstOrDefault().Tag)
                {
                    ComboBoxItemData kuaishou = new ComboBoxItemData();
                    kuaishou.Content = EnumHelper.GetDescription(STREAM_SERVICE.STREAM_SERVICE_KAK);
                    kuaishou.Tag = STREAM_SERVICE.STREAM_SERVICE_KAK;
                    vm.obcStreamService.Add(kuaishou);

                    ComboBoxItemData bilibili = new ComboBoxItemData();
                    bilibili.Content = EnumHelper.GetDescription(STREAM_SERVICE.STREAM_SERVICE_BILIBILI);
                    bilibili.Tag = STREAM_SERVICE.STREAM_SERVICE_BILIBILI;
                    vm.obcStreamService.Add(bilibili);

                    bShowChinesePlatform = false;
                }
                // The item text comes from EnumHelper.GetDescription and the Tag keeps the enum
                // value, which OnRequestNavigatePlatformWeb converts back.
                ComboBoxItemData other = new ComboBoxItemData();
                other.Content = EnumHelper.GetDescription(eService);
                other.Tag = eService;
                vm.obcStreamService.Add(other);
            }
            // The first entry becomes the default service selection.
            vm.cbbxStreamService = vm.obcStreamService.First();
        }

        /// <summary>
        /// Opens the sign-up page for the selected service with the system's default handler.
        /// Services with no page mapped return without marking the event handled; a page that fails
        /// to open is logged, and the event is still marked handled.
        /// </summary>
        private void OnRequestNavigatePlatformWeb(object sender, RequestNavigateEventArgs e)
        {
            if (vm == null || vm.cbbxStreamService == null)
            {
                return;
            }
            string strURL = string.Empty;

            // The Tag holds a boxed STREAM_SERVICE value; it is converted through UInt32 back to
            // the enum for the switch.
            STREAM_SERVICE eService = (STREAM_SERVICE)Convert.ToUInt32(vm.cbbxStreamService.Tag);
            switch (eService)
            {
                case STREAM_SERVICE.STREAM_SERVICE_TWITCH:
                    strURL = "https://www.twitch.tv/signup";
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_KAK:
                    strURL = "https://live.kuaishou.com";
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_SOOP:
                    strURL = "https://member.sooplive.co.kr/app/join.php";
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_YOUTUBE:
                    strURL = "https://accounts.google.com/signup/v2/webcreateaccount?service=youtube&continue=https%3A%2F%2Fwww.youtube.com&flowEntry=SignUp&nogm=true&flowName=GlifWebSignIn";
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_NICONICO:
                    strURL = "https://account.nicovideo.jp/login";
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_SMASHCAST:
                    strURL = "http://www.Smashcast.tv/signup/";
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_FACEBOOK:
                    strURL = "https://www.facebook.com/r.php";
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_MIXER:
                    strURL = "https://signup.live.com/signup?lw=1&fl=easi2&cobrandid=90011&prompt=select_account&client_id=00000000401B4D20&response_type=code&contextid=416ADF77955E97E3&bk=1505802218&ru=https%3a%2f%2flogin.live.com%2foauth20_authorize.srf%3flw%3d1%26fl%3deasi2%26cobrandid%3d90011%26prompt%3dselect_account%26client_id%3d00000000401B4D20%26response_type%3dcode%26redirect_uri%3dhttps%253A%252F%252Fmixer.com%252Fapi%252Fv1%252Foauth%252Fmsa%252Fcheck%26state%3dSIlPij-KdSfRafYcDNk5LZ%26scope%3dXboxlive.signin%26contextid%3d416ADF77955E97E3%26mkt%3dZH-TW%26lc%3d1028%26bk%3d1505802218&uiflavor=web&uaid=b0a1f578fada47b8a4d69921720203ca&mkt=en-Us&lc=1028&lic=1";
                    break;
                default:
                    break;
            }

            if (string.IsNullOrEmpty(strURL))
            {
                return;
            }
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strURL));
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Closes the wizard from the stream result page; errors from Close are ignored.
        /// </summary>
        private void OnStreamResultClick(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Leaves the first select page for the record pages when the record option is checked,
        /// otherwise for the stream pages.
        /// </summary>
        private void OnNextPageClick(object sender, RoutedEventArgs e)
        {
            if (vm.bIsRecordCheck == true)
            {
                vm.bShowRecordPageSetting = true;
            }
            else
            {
                vm.bShowStreamPageSetting = true;
            }
        }

        /// <summary>
        /// Re-detects devices for whichever wizard is active: the record list on the record pages,
        /// otherwise the stream device list.
        /// </summary>
        private void OnDetectBtnClick(object sender, RoutedEventArgs e)
        {
            if (vm.bShowRecordPageSetting == true)
            {
                vm.InitRecordDeviceList();
            }
            else
            {
                vm.InitStreamDeviceList();
            }
        }
        /// <summary>
        /// Re-detects the second device list used by the stream scenes.
        /// </summary>
        private void OnDetectBtnClick2(object sender, RoutedEventArgs e)
        {
            vm.InitStreamSecondDeviceList();
        }
        /// <summary>
        /// Rebuilds the audio list, which also re-runs its default selection.
        /// </summary>
        private void OnDetectAudioBtnClick(object sender, RoutedEventArgs e)
        {
            InitStreamAudioDeviceList();
        }

        /// <summary>
        /// Lets the user pick an image for the stream scene; cancelling leaves vm.strImageFilePath
        /// unchanged, and FileInfo turns the chosen name into a full path.
        /// </summary>
        private void OnBrowserClick(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog fileDlg = new Microsoft.Win32.OpenFileDialog();
            fileDlg.DefaultExt = ".jpg | .bmp | .png";
            fileDlg.Filter = "Files (*.jpg, *.bmp, *.png)|*.jpg; *.bmp; *.png";
            if (fileDlg.ShowDialog() == true)
            {
                string strFullPath = fileDlg.FileName;
                FileInfo file = new FileInfo(strFullPath);
                vm.strImageFilePath = file.FullName;
            }
        }

        /// <summary>
        /// Copies the text box content into vm.strInputText on every change; the stream branch of
        /// OnEndButtonClick uses it as the scene text.
        /// </summary>
        private void OnTextInputChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox source = (TextBox)sender;

                if (vm == null || source == null)
                {
                    return;
                }
                vm.strInputText = source.Text;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// PreviewKeyDown fires before the key changes the control's content, so reading is posted
        /// to the dispatcher at Background priority and picks up the value after that key. A
        /// PasswordBox updates strPassword; a TextBox updates strPassword or strAccount by its
        /// name, and other names are ignored.
        /// </summary>
        private void PasswordTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PasswordBox pwdBox = sender as PasswordBox;
            if (pwdBox != null)
            {
                Dispatcher.BeginInvoke(new Action(() => { vm.strPassword = pwdBox.Password; }), System.Windows.Threading.DispatcherPriority.Background);
            }
            TextBox source = sender as TextBox;
            if (source != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The TextBox named UrlTextBox feeds vm.strAccount, which
                    // OnStreamSettingNextPageClick passes to LoginWithoutSelect together with the
                    // password.
                    switch (source.Name)
                    {
                        case "PasswordTextBox":
                            vm.strPassword = source.Text;
                            break;
                        case "UrlTextBox":
                            vm.strAccount = source.Text;
                            break;
                        default:
                            break;
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }
    }

}
