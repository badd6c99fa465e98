/*
 * Checks the health of capture devices found under two hardware ID prefixes and tells the user
 * about problems through modal dialogs. CheckDorteroDevice drives the check. Unless a registry
 * flag silences it, it gathers disabled-audio text from CheckDorteroSoundDevice and device-manager
 * text from CheckDorteroDeviceManager, then shows one warning dialog. Both gatherers filter
 * candidates through IsRECentral4SupportDevice. The device-manager path normalizes composite
 * interface IDs so that GetUacUvcDevicePair can report devices with only one interface present.
 * CheckPrivacyPermission separately opens a Windows privacy settings page and repeats its dialog
 * each time Refresh is chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics;
using System.Text.RegularExpressions;
using DeviceStatus;
using System.Linq;
using VIEW.WINDOW;
using System.Runtime.InteropServices;
using AverSystemInformation;
using InfoTracker;
using Controllayer;
using RECentral.REGISTRY;
using Microsoft.Win32;
using System.Windows.Threading;

namespace RECentral
{
    public static class DeviceStatusChecker
    {
        public static void CheckDorteroDevice()
        {
            // When the stored flag is true the whole check is skipped, including the control
            // panels that the helpers below open as a side effect.
            bool isNoRemindMsg = RegistryAdapter.Read<bool>("RemindMessage", "DeviceProblemRemindMessage");
            if (!isNoRemindMsg)
            {
                string errorAudioNameString = string.Empty;
                string errorDeviceNameString = string.Empty;
                // Each helper appends to the string it is given and returns it; the audio check
                // runs first, so its text leads in the combined message.
                errorAudioNameString = CheckDorteroSoundDevice(errorAudioNameString);
                errorDeviceNameString = CheckDorteroDeviceManager(errorDeviceNameString);

                if ((!string.IsNullOrEmpty(errorAudioNameString)) || (!string.IsNullOrEmpty(errorDeviceNameString)))
                {
                    // A trailing newline is added to each non-empty part so the audio and device
                    // sections stay separated when they are concatenated for the dialog.
                    if (!string.IsNullOrEmpty(errorAudioNameString))
                    {
                        errorAudioNameString += "\n";
                    }

                    if (!string.IsNullOrEmpty(errorDeviceNameString))
                    {
                        errorDeviceNameString += "\n";
                    }

                    try {
                        // The dialog is built inside InvokeIfNecessary. Any exception, whether
                        // from the dispatch or inside the callback, is swallowed, so a failed
                        // alert never escapes this method.
                        CRecMain.Singleton.InvokeIfNecessary(true, () => {
                            try
                            {
                                DeviceProblemAlertMessageWindow messageWindow = new DeviceProblemAlertMessageWindow(MessageWindow.MessageType.WARNING);

                                // The dialog is owned by the main window only while that window is
                                // visible; otherwise it is centred on screen.
                                if (App.Current.MainWindow.IsVisible)
                                {
                                    messageWindow.Owner = App.Current.MainWindow;
                                }
                                else
                                {
                                    messageWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                }

                                messageWindow.ShowInTaskbar = true;
                                messageWindow.SetTitle(App.Current.TryFindResource("LAB_DEVICE_PROBLEM_TITLE") as string);
                                messageWindow.SetMessageContent(errorAudioNameString + errorDeviceNameString, "");
                                messageWindow.SetBtn(MessageWindow.ButtonNum.ONE, App.Current.TryFindResource("LAB_OK") as string, "", "");
                                // These are the same registry key and value names read at the top
                                // of the method, passed to the dialog together with its check box.
                                messageWindow.SetRegName("RemindMessage");
                                messageWindow.SetCheckBox("DeviceProblemRemindMessage");

                                MessageWindow.Button btnClicked = MessageWindow.Button.NONE;

                                btnClicked = messageWindow.ShowDialogEx();

                                // Only one button is configured, so any other result, such as
                                // closing the dialog without a button, ends the application.
                                if (btnClicked != MessageWindow.Button.LEFT)
                                {
                                    App.Current.Shutdown();
                                }
                            }
                            catch { }
                        });
                    } catch {

                    }
                }
            }
        }

        /// <summary>
        /// RECentral4 support device list
        /// </summary>
        public static bool IsRECentral4SupportDevice(string PnPID)
        {
            // Support is decided by the feature parser: a device counts only when both the name
            // lookup and the PID lookup return non-blank text. If either is blank or whitespace,
            // the method returns false.
            string name = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(PnPID, CDeviceFeatureParser.DeviceFeature.GET_DEVICE_NAME);
            string pid = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(PnPID, CDeviceFeatureParser.DeviceFeature.GET_PID);

            if (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(pid))
                return true;
            else
                return false;
        }

        public static bool IsRECentral4SupportDeivceByName(string strName)
        {
            bool bResult = false;
            // The name is lowercased and then matched by substring against a fixed list of model
            // names. A null name throws, and the callers catch that.
            if ( strName.ToLower().Contains("live gamer portable 2") ||
                 strName.ToLower().Contains("live gamer mini") ||
                 strName.ToLower().Contains("live gamer hd 2") ||
                 strName.ToLower().Contains("extremecap uac") ||
                 strName.ToLower().Contains("extremecap sdi uac") ||
                 strName.ToLower().Contains("live streamer cap 4k") ||
                 strName.ToLower().Contains("live gamer ultra") ||
                 strName.ToLower().Contains("live gamer extreme 3") )
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Returns the incoming text with one line appended for each disabled supported audio
        /// endpoint.
        /// </summary>
        public static string CheckDorteroSoundDevice(string errorAudioNameString)
        {
            try
            {
                List<AudioStatusStruct> audioStatusStruct;
                // Both ID prefixes are queried, and the second result is appended to the list
                // returned by the first call.
                audioStatusStruct = AudioCheck.CheckAudioDeviceStatus("vid_07ca", true);
                audioStatusStruct.AddRange(AudioCheck.CheckAudioDeviceStatus("ven_1461", true));

                int i = 0;
                for (i = 0; i < audioStatusStruct.Count; i++)
                {
                    if (IsRECentral4SupportDevice(audioStatusStruct[i].PnPID))
                    {
                        // Only devices whose status string is exactly "Disabled" are reported. The
                        // header is added only while the text is still empty, so the first such
                        // device adds it, and a caller that passes non-empty text gets no header.
                        if (audioStatusStruct[i].Status == "Disabled")
                        {
                            if (errorAudioNameString == string.Empty)
                                errorAudioNameString += Application.Current.TryFindResource("LAB_DEVICE_DISABLE_MSG") as string;

                            // For each disabled device, the Sound control panel opens at the
                            // recording tab for capture endpoints and at the playback tab
                            // otherwise.
                            if (audioStatusStruct[i].Flow == "Capture")
                                Process.Start("mmsys.cpl", ",1");
                            else
                                Process.Start("mmsys.cpl", ",0");

                            // Each disabled device adds a line of its friendly name followed by
                            // the disabled label in parentheses, with no space before the
                            // parenthesis.
                            errorAudioNameString += "\n" + audioStatusStruct[i].FriendlyName + "(" + Application.Current.TryFindResource("LAB_DEVICE_DISABLE") + ")";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in enumeration or lookup is logged, and the text gathered up to that
                // point is returned.
                CAVerDebug.Log(ex.Message);
            }

            return errorAudioNameString;
        }

        /// <summary>
        /// Uses the same enumeration as CheckDorteroSoundDevice but reports muted or zero-volume
        /// endpoints instead of disabled ones.
        /// </summary>
        public static string CheckDorteroDeviceVolume(string errorAudioNameString)
        {
            try
            {
                List<AudioStatusStruct> audioStatusStruct;
                audioStatusStruct = AudioCheck.CheckAudioDeviceStatus("vid_07ca", true);
                audioStatusStruct.AddRange(AudioCheck.CheckAudioDeviceStatus("ven_1461", true));

                int i = 0;
                for (i = 0; i < audioStatusStruct.Count; i++)
                {
                    if (IsRECentral4SupportDevice(audioStatusStruct[i].PnPID))
                    {
                        // Mute and zero volume are checked independently, so a device that is both
                        // muted and at volume 0 adds two lines.
                        if (audioStatusStruct[i].IsMute)
                        {
                            // The problem header is written once, just before the first reported
                            // line.
                            if (errorAudioNameString == string.Empty)
                                errorAudioNameString += Application.Current.TryFindResource("LAB_DEVICE_PROBLEM_MSG") as string;

                            errorAudioNameString += "\n" + audioStatusStruct[i].FriendlyName + "(" + Application.Current.TryFindResource("LAB_DEVICE_AUDIO_MUTE") + ")";
                        }

                        if (audioStatusStruct[i].Volume == 0)
                        {
                            if (errorAudioNameString == string.Empty)
                                errorAudioNameString += Application.Current.TryFindResource("LAB_DEVICE_PROBLEM_MSG") as string;

                            errorAudioNameString += "\n" + audioStatusStruct[i].FriendlyName + "(" + Application.Current.TryFindResource("LAB_DEVICE_AUDIO_VOLUME_ZERO") + ")";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }

            return errorAudioNameString;
        }

        /// <summary>
        /// Returns the incoming text extended first with disabled-device lines and then with
        /// composite-pair messages.
        /// </summary>
        public static string CheckDorteroDeviceManager(string errorDeviceNameString)
        {
            try
            {
                List<DeviceStatusStruct> devicestructsFiltered = new List<DeviceStatusStruct>();

                List<DeviceStatusStruct> devicestructs = DeviceStatusHelper.CheckDeviceStatus("vid_07ca");
                devicestructs.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1461"));

                // An entry from the prefix lists is considered for pairing only when its PnPID
                // also appears in this second list.
                List<DeviceStatusStruct> devicestructs2 = DeviceStatusHelper.CheckVideoAudioDeviceStatus();

                int i = 0;
                int j = 0;
                for (i = 0; i < devicestructs.Count; i++)
                {
                    // Unsupported devices, and any whose error-code text contains "28", are
                    // skipped entirely.
                    if (IsRECentral4SupportDevice(devicestructs[i].PnPID) && !devicestructs[i].ConfigManagerErrorCode.Contains("28"))
                    {
                        // A supported device that is not working is reported as disabled, and
                        // Device Manager is opened once for each such device.
                        if (!devicestructs[i].IsWorking)
                        {
                            if (errorDeviceNameString == string.Empty)
                                errorDeviceNameString += Application.Current.TryFindResource("LAB_DEVICE_DISABLE_MSG") as string;
                            errorDeviceNameString += "\n" + devicestructs[i].DeviceName + " (" + Application.Current.TryFindResource("LAB_DEVICE_DISABLE") + ")";

                            Process.Start("devmgmt.msc");
                        }
                        else
                        {
                            for (j = 0; j < devicestructs2.Count; j++)
                            {
                                if (devicestructs[i].PnPID == devicestructs2[j].PnPID)
                                {
                                    // Only IDs containing "MI_" are normalized and kept for
                                    // pairing; matching entries without it never reach the
                                    // filtered list.
                                    if (devicestructs[i].PnPID.Contains("MI_"))
                                    {
                                        int indexMI_mark = devicestructs[i].PnPID.IndexOf("MI_");
                                        string addr = String.Empty;
                                        if (indexMI_mark >= 0)
                                        {
                                            // The two characters after "MI_" are read as the
                                            // interface number. An ID too short for this, or too
                                            // short for the trim below, makes Substring throw; the
                                            // catch logs it and the pairing step is skipped.
                                            addr = devicestructs[i].PnPID.Substring(indexMI_mark + "MI_".Length, 2);
                                        }
                                        // Setting the interface number to 00 and trimming the tail
                                        // makes interfaces of one device compare equal. For
                                        // example, "USB\VID_AAAA&PID_BBBB&MI_01\7&1A2B&0&0001"
                                        // becomes "...MI_00\7&1A2B&0&0001". The last '&' sits at L
                                        // and L-2 is the '&' before "0", so Substring(0, L-2)
                                        // yields "USB\VID_AAAA&PID_BBBB&MI_00\7&1A2B".
                                        devicestructs[i].PnPID = devicestructs[i].PnPID.Replace("MI_" + addr, "MI_00");
                                        int pidLastIndex = devicestructs[i].PnPID.LastIndexOf('&');
                                        devicestructs[i].PnPID = devicestructs[i].PnPID.Substring(0, pidLastIndex - 2);

                                        // The entry's PnPID has been rewritten in place, so later
                                        // comparisons for the same device in the inner loop use
                                        // the normalized ID.
                                        devicestructsFiltered.Add(devicestructs[i]);
                                    }
                                }
                            }
                        }
                    }
                }

                // Missing-interface messages are appended after any disabled-device lines.
                errorDeviceNameString += GetUacUvcDevicePair(devicestructsFiltered);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }

            return errorDeviceNameString;
        }

        /// <summary>
        /// UAC/UVC composite device error message
        /// </summary>
        private static string GetUacUvcDevicePair(List<DeviceStatusStruct> devicestructsFiltered)
        {
            string strErrorMsg = String.Empty;
            List<string> arrCompositeDeviceID = new List<string>();
            List<int> PnpIDIndex = new List<int>();

            try
            {
                int i;
                for (i = 0; i < devicestructsFiltered.Count; i++)
                {
                    CAVerDebug.Log("[UacUvc] devicestructsFiltered[{0}] = {1} name = {2}", i,
                        devicestructsFiltered[i].PnPID, devicestructsFiltered[i].DeviceName);

                    // Only IDs that still contain "MI_" and whose device name matches the model
                    // list become pairing candidates.
                    if (devicestructsFiltered[i].PnPID.Contains("MI_") && IsRECentral4SupportDeivceByName(devicestructsFiltered[i].DeviceName))
                        arrCompositeDeviceID.Add(devicestructsFiltered[i].PnPID);
                }

                // Duplicates are removed so that each composite ID is judged only once.
                arrCompositeDeviceID = arrCompositeDeviceID.Cast<string>().Distinct().ToList();

                for (i = 0; i < arrCompositeDeviceID.Count; i++)
                    PnpIDIndex.Add(0);

                // PnpIDIndex[j] counts the filtered entries that share candidate j. For example,
                // an audio interface and a video interface collapsed to the same ID give 2, while
                // a lone interface gives 1.
                for (i = 0; i < devicestructsFiltered.Count; i++)
                {
                    for (int j = 0; j < arrCompositeDeviceID.Count; j++)
                    {
                        if (arrCompositeDeviceID[j] == devicestructsFiltered[i].PnPID)
                            PnpIDIndex[j]++;
                    }
                }

                for (i = 0; i < arrCompositeDeviceID.Count; i++)
                {
                    bool IsUAC = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(arrCompositeDeviceID[i], CDeviceFeatureParser.DeviceFeature.IS_UAC_DEVICE);
                    bool IsUAC_V2 = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(arrCompositeDeviceID[i], CDeviceFeatureParser.DeviceFeature.IS_UAC_V2_DEVICE);
                    bool IsUVC = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(arrCompositeDeviceID[i], CDeviceFeatureParser.DeviceFeature.IS_UVC_DEVICE);
                    bool IsWDM = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(arrCompositeDeviceID[i], CDeviceFeatureParser.DeviceFeature.IS_WDM_DEVICE);
                    // The line is the parser's device name, the not-found label and a newline. It
                    // is built for every candidate but appended only when a condition below holds.
                    string devicename = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(arrCompositeDeviceID[i], CDeviceFeatureParser.DeviceFeature.GET_DEVICE_NAME) + " " + Application.Current.TryFindResource("LAB_DEVICE_NOT_FOUND") + "\n";

                    // A count below 2 means only one interface of the device was found. An
                    // audio-class device is then reported when it is not also video-class. Any
                    // other device is reported when it is video-class, not WDM, and not the one
                    // excluded ID.
                    if (IsUAC || IsUAC_V2)
                    {
                        if (!IsUVC && PnpIDIndex[i] < 2)
                            strErrorMsg += devicename;
                    }
                    else
                    {
                        if (IsUVC && !IsWDM && !arrCompositeDeviceID[i].Contains("VID_07CA&PID_513A") && PnpIDIndex[i] < 2)
                            strErrorMsg += devicename;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure, the lines built so far are still returned.
                CAVerDebug.Log(ex.Message);
            }

            return strErrorMsg;
        }

        /// In order to pass the window privacy of GS or AD.
        /// We will redirect to the Windows SettingsApp for user, and ask user to enable it.
        public static void CheckPrivacyPermission(Application app)
        {
            // Nothing happens when the overall permission check has passed.
            if (CRecMain.Singleton.IsPermissionPass == false)
            {
                // At most one settings page opens per call: the webcam page when camera access
                // failed, otherwise the microphone page when that failed.
                if (CRecMain.Singleton.IsWebcamPermissionPass == false)
                {
                    try
                    {
                        Process.Start("ms-settings:privacy-webcam");
                    }
                    catch (Exception e)
                    {
                        CAVerDebug.Log(e.Message);
                    }
                }
                else if (CRecMain.Singleton.IsMicrophonePermissionPass == false)
                {
                    try
                    {
                        Process.Start("ms-settings:privacy-microphone");
                    }
                    catch (Exception e)
                    {
                        CAVerDebug.Log(e.Message);
                    }
                }

                CRecMain.Singleton.InvokeIfNecessary(true, () => {
                    MessageWindow.Button btnClicked = MessageWindow.Button.NONE;
                    PermissionMessageWindow messageWindow = new PermissionMessageWindow(MessageWindow.MessageType.INFO);

                    if (App.Current.MainWindow.IsVisible)
                    {
                        messageWindow.Owner = App.Current.MainWindow;
                    }
                    else
                    {
                        messageWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }

                    messageWindow.ShowInTaskbar = true;
                    messageWindow.SetTitle(App.Current.TryFindResource("LAB_NON_DECT_TITLE") as string);
                    messageWindow.SetMessageContent(
                        (App.Current.TryFindResource("LAB_PERMMISION_DETAIL") as string) + "\n- " +
                        (App.Current.TryFindResource("LAB_CAMERA_PERMISSION")) + "\n- " +
                        (App.Current.TryFindResource("LAB_MICROPHONE_PERMISSION")),
                        "");

                    messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, App.Current.TryFindResource("LAB_CANCEL") as string, App.Current.TryFindResource("LAB_REFRESH") as string, "");
                    // The current shutdown mode is saved. Explicit shutdown is set while the
                    // dialog is open, so closing the dialog cannot end the application through a
                    // window-closing shutdown mode.
                    ShutdownMode old = app.ShutdownMode;

                    // Topmost brings the dialog in front of the settings page just opened.
                    // OnMsgLoaded clears it once the dialog has loaded, so the dialog does not
                    // stay above other windows.
                    messageWindow.Topmost = true;
                    app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                    messageWindow.Loaded += new RoutedEventHandler(OnMsgLoaded);

                    btnClicked = messageWindow.ShowDialogEx();

                    // Cancel, or closing the dialog without a button, ends the application.
                    if (btnClicked == MessageWindow.Button.LEFT || btnClicked == MessageWindow.Button.NONE)
                    {
                        App.Current.Shutdown();
                    }
                    else if (btnClicked == MessageWindow.Button.CENTER)
                    {
                        // Refresh restores the saved mode and re-runs the whole check recursively.
                        // If permission still fails, the settings page and the dialog appear
                        // again; if it now passes, nothing more is shown.
                        app.ShutdownMode = old;
                        CheckPrivacyPermission(app);
                    }
                    return;
                });
            }
        }

        private static void OnMsgLoaded(object sender, RoutedEventArgs e)
        {
            // Turns Topmost off for the dialog that raised Loaded, so it is held on top only while
            // it first appears.
            var window = sender as Window;
            window.Topmost = false;
        }
    }
}
