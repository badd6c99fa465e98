/*
 * Runs the settings page's event handlers: page load and unload, device plug and microphone list
 * refreshes, language choice, hotkey capture and saving, profile combo syncing, tab changes,
 * microphone volume, database choice and the help and feedback buttons. Loading runs
 * InitUIBinding, points DataContext at the shared settings view model on CRecMain.Singleton,
 * registers events and starts a one-second microphone timer, and unloading undoes each of these.
 * Hotkey editing spans three handlers: key-down records the box's previous text and writes the new
 * combination, key-up validates it and stores an undo value, and lost focus writes it to the
 * registry and reapplies the hotkeys. The fields bIsPressed and strTempHotKey carry state from
 * key-down to key-up. The selection and slider handlers do nothing while m_bIsInitial is set, and
 * OnPageLoaded clears it as its last step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

using SETTINGPAGE.SELFDEFINE.ITEMS;

using RECentral;

using RECentral.REGISTRY;

using HCControlLibrary;

using VIEW.WINDOW;
using VIEW.USER_CONTROL;

using VIEWMODELS.VMPARAMETER;
using VIEWMODELS.VIEWMODEL;

using Controllayer;


using AverSystemInformation;
using InfoTracker;
using System.Collections.Generic;
using System.Threading;
using DorteRo;
using Controllayer.USER_COLLECT_API;
using static Controllayer.CDeviceFeatureParser;

namespace VIEW.PAGE
{
    public partial class CSettingsPage : Page
	{
        #region PublicVariable
        /// <summary>
        /// Builds a DONE-type modal message window with the localized export title and message and
        /// one OK button, shows it through ShowDialogEx and returns true whatever the user does.
        /// </summary>
        private bool ShowExportResult()
        {
            MessageWindow csAskExportFinishWnd = null;

            // TryFindResource returns null for a missing key, so the title or message can be null
            // here, while FindResource on the OK label throws when its key is missing.
            String strTitle = Application.Current.TryFindResource("LAB_EXPORT_COMPLETE") as String;
            String strTaskFinish = Application.Current.TryFindResource("LAB_EXPORT_COMPLETE_MSG") as String;

            if (csAskExportFinishWnd == null)
            {
                csAskExportFinishWnd = new MessageWindow(MessageWindow.MessageType.DONE);
                csAskExportFinishWnd.SetTitle(strTitle);
                csAskExportFinishWnd.SetMessageContent(strTaskFinish, String.Empty);
                String strTitleOK = Application.Current.FindResource("LAB_OK").ToString();
                csAskExportFinishWnd.SetBtn(MessageWindow.ButtonNum.ONE, strTitleOK, String.Empty, String.Empty);
                // Owning the dialog by the main window keeps it above that window while it is
                // modal.
                csAskExportFinishWnd.Owner = Application.Current.MainWindow;
            }

            if (csAskExportFinishWnd != null)
            {
                csAskExportFinishWnd.ShowDialogEx();
            }

            return true;
        }

        /// <summary>
        /// Shows the import-complete dialog with the same one-button DONE layout as
        /// ShowExportResult and returns true.
        /// </summary>
        private bool ShowImportResult(bool bMulti, bool bSingle)
        {

            MessageWindow csAskImportFinishWnd = null;

            String strMultiTemp = Application.Current.TryFindResource("LAB_CAPMODE_MULTI") as String;
            String strSingleTemp = Application.Current.TryFindResource("LAB_CAPMODE_SINGLE") as String;
            String strTitle = Application.Current.TryFindResource("LAB_IMPORT_COMPLETE") as String;

            String strTaskFinish = Application.Current.TryFindResource("LAB_IMPORT_COMPLETE_MSG") as String;
            String strOutput = String.Empty;

            // With both flags true this builds the message followed by the multi label and then
            // the single label, each on its own line after "- ", for example "Done\n- Multi\n-
            // Single".
            if (bMulti && bSingle != false)
            {
                strOutput = (strTaskFinish + "\n- " + strMultiTemp + "\n- " + strSingleTemp);
            }
            else if (bMulti)
            {
                strOutput = (strTaskFinish + "\n- " + strMultiTemp);
            }
            else if (bSingle)
            {
                strOutput = (strTaskFinish + "\n- " + strSingleTemp);
            }

            strOutput = strTaskFinish;

            if (csAskImportFinishWnd == null)
            {
                csAskImportFinishWnd = new MessageWindow(MessageWindow.MessageType.DONE);
                csAskImportFinishWnd.SetTitle(strTitle);
                csAskImportFinishWnd.SetMessageContent(strOutput, String.Empty);
                String strTitleOK = Application.Current.FindResource("LAB_OK").ToString();
                csAskImportFinishWnd.SetBtn(MessageWindow.ButtonNum.ONE, strTitleOK, String.Empty, String.Empty);
                csAskImportFinishWnd.Owner = Application.Current.MainWindow;
            }

            if (csAskImportFinishWnd != null)
            {
                csAskImportFinishWnd.ShowDialogEx();
            }

            return true;
        }
        #endregion

        #region WPFhandle
        /// <summary>
        /// InitUIBinding runs before DataContext is set, so the command binding and the view model
        /// fields it fills are ready when the bindings first read them.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            InitUIBinding();

            this.DataContext = CRecMain.Singleton.vmSettingPage;

            RegEvent(true);

            CheckDeviceState();

            SetHotKeyRedoVisibility(Visibility.Visible);

            if (CRecMain.Singleton.vmSettingPage != null)
            {
                // A timer is created only when none exists, so a repeated load does not stack
                // timers. Due time 0 and period 1000 make Timer_Check_MicPlug run at once and then
                // about every second on a thread-pool thread.
                if (CRecMain.Singleton.vmSettingPage.m_TimerCheckMicPlug == null)
                {
                    CRecMain.Singleton.vmSettingPage.m_TimerCheckMicPlug = new System.Threading.Timer(CRecMain.Singleton.vmSettingPage.Timer_Check_MicPlug, null, 0, 1000);
                }
            }

            // Clearing the flag last means selection and value events raised while the page
            // initializes are ignored, and later ones are treated as user changes.
            m_bIsInitial = false;
        }

        /// <summary>
        /// Reverses OnPageLoaded. Disposing the timer and nulling the field lets the next load's
        /// null check create a new timer. The external audio list is reset only when a timer
        /// existed.
        /// </summary>
        private void OnPageUnloaded(object sender, RoutedEventArgs e)
        {
            RegEvent(false);

            if (CRecMain.Singleton.vmSettingPage != null)
            {
                if (CRecMain.Singleton.vmSettingPage.m_TimerCheckMicPlug != null)
                {
                    CRecMain.Singleton.vmSettingPage.m_TimerCheckMicPlug.Dispose();
                    CRecMain.Singleton.vmSettingPage.m_TimerCheckMicPlug = null;
                    CRecMain.Singleton.vmSettingPage.m_listExternalAudio = null;
                }
            }

            // InitUIBinding creates a new upload window on every load, so the old one is closed
            // and released here.
            if (m_UploadWnd != null)
            {
                m_UploadWnd.Close();
                m_UploadWnd = null;
            }

            if (m_listUploadTaskState != null)
            {
                m_listUploadTaskState.Clear();
            }

            // Removes the binding added in InitUIBinding; otherwise each reload would add another
            // binding for a new ClickCommand.
            this.CommandBindings.Clear();

            RemoveDeviceInfoTabItem(null);

            SetHotKeyRedoVisibility(Visibility.Hidden);

            // Detaching DataContext drops the page's binding links to the shared view model, which
            // outlives the page.
            this.DataContext = null;

            // CompactOnce makes the next full blocking collection compact the large object heap
            // one time. The second Collect reclaims objects freed by finalizers during the wait,
            // and any exception is swallowed so unloading goes on.
            System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows or hides all six hotkey redo grids together: load makes them visible and unload
        /// hides them.
        /// </summary>
        private void SetHotKeyRedoVisibility(Visibility visibility)
        {
            GridRecHotKeyRedo.Visibility = visibility;
            GridRecVoiceHotKeyRedo.Visibility = visibility;
            GridSnapHotKeyRedo.Visibility = visibility;
            GridEditHotKeyRedo.Visibility = visibility;
            GridSpeakHotKeyRedo.Visibility = visibility;
            GridHLHotKeyRedo.Visibility = visibility;
        }

        private void OnReflashDeviceList(object sender, EventArgs e)
        {
            // CtrlCode is expected to be a Dictionary<string, uint> that maps a device display
            // name to a plug-state code, and the casts throw InvalidCastException for anything
            // else.
            CtrlArgs csCtrlEventArgs = (CtrlArgs)e;
            var dictStateCode = (Dictionary<string, uint>)csCtrlEventArgs.CtrlCode;
            string strDisplayName = string.Empty;
            // After the loop strDisplayName holds the last key enumerated, which is the only
            // device when the dictionary has one entry.
            foreach (string strKey in dictStateCode.Keys)
            {
                strDisplayName = strKey;
            }

            // The uint code is cast to PLUG_STATE, and any value other than PLUG_IN or PLUG_OUT
            // returns without action.
            PLUG_STATE emPlugState = (PLUG_STATE)dictStateCode[strDisplayName];
            switch (emPlugState)
            {
                case PLUG_STATE.PLUG_IN:

                    // AddDevice runs on its own background thread so this handler returns at once,
                    // and a background thread does not keep the process alive at exit. The lambda
                    // captures strDisplayName.
                    var threadAdd = new ParameterizedThreadStart((object o) =>
                    {
                        AddDevice(strDisplayName);
                    });

                    new Thread(threadAdd)
                    {
                        IsBackground = true,
                        Name = "SettingPagePlugInThread"
                    }.Start();


                    break;

                case PLUG_STATE.PLUG_OUT:

                    // RemoveDevice runs the same way on a separate background thread.
                    var threadRemove = new ParameterizedThreadStart((object o) =>
                    {
                        RemoveDevice(strDisplayName);
                    });
                    new Thread(threadRemove)
                    {
                        IsBackground = true,
                        Name = "SettingPagePlugInThread"
                    }.Start();

                    break;

                default:
                    return;
            }

        }

        /// <summary>
        /// CtrlCode carries the new microphone names as a List&lt;string&gt;. The rebuild goes
        /// through InvokeIfNecessary because the collection is bound to the UI and WPF requires
        /// such a collection to change on the UI thread.
        /// </summary>
        private void OnReflashMicList(object sender, EventArgs e)
        {
            CtrlArgs csCtrlEventArgs = (CtrlArgs)e;
            var micList = (List<string>)csCtrlEventArgs.CtrlCode;
            CRecMain.Singleton.InvokeIfNecessary(true,
                new Action(() =>
                {

                    // Clearing first makes the combo hold exactly the new list in its order, each
                    // item with Tag 0; an empty list leaves the combo empty.
                    CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Clear();

                    foreach (string strDeviceName in micList)
                    {
                        ComboBoxItemData data = new ComboBoxItemData();
                        data.Content = strDeviceName;
                        data.Tag = 0;

                        CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Add(data);
                    }
                })
            );
        }

        /// <summary>
        /// Enables Apply only when the chosen language code differs from the culture stored in the
        /// registry, so choosing the stored language again disables Apply. m_strCulture keeps the
        /// choice for later use.
        /// </summary>
        private void OnSelectionChangedLang(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && (sender as ComboBox).SelectedItem != null)
            {
                m_strCulture = ((sender as ComboBox).SelectedItem as LanguageItem).strLangCode;

                CREG_USER_CULTURE csCultureInfo = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();

                if (m_strCulture != csCultureInfo.strCulture)
                {
                    btnApply.IsEnabled = true;
                }
                else
                {
                    btnApply.IsEnabled = false;
                }
            }
        }

        private void OnKeyUpHotkeyTextbox(object sender, KeyEventArgs e)
        {
            // WPF reports Alt chords as Key.System with the real key in SystemKey, so both are
            // checked before m_emHotKey is reset to None.
            if (e.Key == m_emHotKey || e.SystemKey == m_emHotKey)
            {
                m_emHotKey = Key.None;
            }
            if (sender is TextBox)
            {
                // The text is cleared when exactly one character follows its last '+', for example
                // "Ctrl+ " with length 6 and last '+' at index 4, since 4 + 2 = 6. Text with no
                // '+' gives -1 and is kept.
                int nLastIndex = (sender as TextBox).Text.LastIndexOf('+');

                if ((((nLastIndex + 2) == (sender as TextBox).Text.Length) && (nLastIndex >= 0)))
                {
                    (sender as TextBox).Text = "";
                }
                else
                {
                    // When CheckHotKeyRepeat returns true for this box's name and text, the box
                    // shows the LAB_KEY_RESET resource instead.
                    bool bCheck = CheckHotKeyRepeat((sender as TextBox).Name, (sender as TextBox).Text);

                    if (bCheck)
                    {
                        (sender as TextBox).Text = TryFindResource("LAB_KEY_RESET") as string;
                    }
                }

                TextBox csTextbox = sender as TextBox;
                // Copies the final text, which may be cleared or reset, into the view model
                // property for this box; unknown box names are ignored.
                switch (csTextbox.Name)
                {
                    case "tbRecVideo":
                        CRecMain.Singleton.vmSettingPage.strRecVideo = (sender as TextBox).Text;
                        break;
                    case "tbRecVoice":
                        CRecMain.Singleton.vmSettingPage.strRecVoice = (sender as TextBox).Text;
                        break;
                    case "tbSnap":
                        CRecMain.Singleton.vmSettingPage.strSnapshot = (sender as TextBox).Text;
                        break;
                    case "tbEdit":
                        CRecMain.Singleton.vmSettingPage.strRealtimeEdit = (sender as TextBox).Text;
                        break;
                    case "tbMicSpeak":
                        CRecMain.Singleton.vmSettingPage.strMicSpeak = (sender as TextBox).Text;
                        break;
                    case "tbInstanHighLight":
                        CRecMain.Singleton.vmSettingPage.strInstanHighLight = (sender as TextBox).Text;
                        break;
                }

                // bIsPressed is set by the first key-down of an edit, and strTempHotKey holds the
                // text from before that key. When the text has changed, for example from X to Y, X
                // becomes this box's undo value; an unchanged text leaves the undo value alone.
                if (bIsPressed)
                {
                    switch (csTextbox.Name)
                    {
                        case "tbRecVideo":
                            {
                                if (((sender as TextBox).Text != strTempHotKey))
                                {
                                    CRecMain.Singleton.vmSettingPage.strUndoRecordVideoHotkey = strTempHotKey;
                                }
                                break;
                            }

                        case "tbRecVoice":
                            {
                                if (((sender as TextBox).Text != strTempHotKey))
                                {
                                    CRecMain.Singleton.vmSettingPage.strUndoRecordVoiceHotkey = strTempHotKey;
                                }
                                break;
                            }

                        case "tbSnap":
                            {
                                if (((sender as TextBox).Text != strTempHotKey))
                                {
                                    CRecMain.Singleton.vmSettingPage.strUndoSnapshotHotkey = strTempHotKey;
                                }
                                break;
                            }

                        case "tbEdit":
                            {
                                if (((sender as TextBox).Text != strTempHotKey))
                                {
                                    CRecMain.Singleton.vmSettingPage.strUndoRealtimeEditHotkey = strTempHotKey;
                                }
                                break;
                            }

                        case "tbMicSpeak":
                            {
                                if (((sender as TextBox).Text != strTempHotKey))
                                {
                                    CRecMain.Singleton.vmSettingPage.strUndoMicSpeakHotkey = strTempHotKey;
                                }
                                break;
                            }
                        case "tbInstanHighLight":
                            {
                                if (((sender as TextBox).Text != strTempHotKey))
                                {
                                    CRecMain.Singleton.vmSettingPage.strUndoInstanHighLightHotkey = strTempHotKey;
                                }
                                break;
                            }
                    }
                    // Resetting lets the next key-down capture a fresh starting text.
                    bIsPressed = false;
                }

                // Runs for every key-up in a TextBox, after the text and the view model have their
                // final values.
                CompareDefaultHotkey((sender as TextBox).Name, (sender as TextBox).Text);
            }
            // Marking the event handled stops the key-up from reaching any other handler along its
            // route.
            e.Handled = true;
            return;
        }

        private void OnPreKeyDownHotkeyTextbox(object sender, KeyEventArgs e)
        {
            // Keys that KeyFilter rejects leave the box and the edit state untouched.
            if (!KeyFilter(e.Key))
            {
                return;
            }

            var txtHotkey = sender as TextBox;

            if (txtHotkey == null)
            {
                return;
            }

            // Modifiers come from the live keyboard state and combine as flags; holding Ctrl and
            // Shift gives Control | Shift. Alt is assigned with = but is tested first, so nothing
            // is lost.
            ModifierKeys nModKey = ModifierKeys.None;
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                nModKey = ModifierKeys.Alt;
            }

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                nModKey |= ModifierKeys.Control;
            }

            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                nModKey |= ModifierKeys.Shift;
            }

            // For Alt+S, e.Key is Key.System and e.SystemKey is S, so this takes S as the key.
            Key virKey = e.Key == Key.System ? e.SystemKey : e.Key;

            // Only the first key-down after a key-up saves the original text, so auto-repeat and
            // later keys of the same chord do not overwrite it.
            if (!bIsPressed)
            {
                strTempHotKey = txtHotkey.Text;
                bIsPressed = true;
            }

            // Exactly Alt with F4 clears the box instead of recording that chord; because the
            // check is an equality, Ctrl+Alt+F4 is not caught here.
            if ((nModKey == ModifierKeys.Alt) && virKey == Key.F4)
            {
                txtHotkey.Text = "";
                return;
            }

            // The text is replaced on every key-down, so the box shows the latest combination
            // while keys are held.
            txtHotkey.Text = CHotKeyManager.Singleton.CombineHotKey(nModKey, virKey);
        }

        /// <summary>
        /// Writes this box's text to the registry value named for it under \Setting\HotKey, then
        /// reads the whole hotkey set back and passes it to SetHotkey. The write has to come first,
        /// or SetHotkey would get the old value. An unknown box name skips the write but still
        /// reapplies.
        /// </summary>
        private void OnLostFocusHotkeyTextbox(object sender, RoutedEventArgs e)
        {
            TextBox textboxLostFocus = sender as TextBox;

            switch (textboxLostFocus.Name)
            {
                case "tbRecVideo":
                    CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "RecordVideoHotkey", textboxLostFocus.Text);
                    break;
                case "tbRecVoice":
                    CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "RecordVoiceHotkey", textboxLostFocus.Text);
                    break;
                case "tbSnap":
                    CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "SnapshotHotkey", textboxLostFocus.Text);
                    break;
                case "tbEdit":
                    CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "RealtimeEditHotkey", textboxLostFocus.Text);
                    break;
                case "tbMicSpeak":
                    CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "MicSpeakHotkey", textboxLostFocus.Text);
                    break;
                case "tbInstanHighLight":
                    CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "InstanHighLightHotkey", textboxLostFocus.Text);
                    break;

            }

            CREG_USER_HOTKEY csHotkeyInfo = CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo();
            CRecMain.Singleton.SetHotkey(csHotkeyInfo);
        }

        /// <summary>
        /// Clicking the grid of a disabled hotkey enables it, saves the enable flag to the
        /// registry, focuses its box and selects all its text so the next chord replaces it. An
        /// already enabled hotkey is left alone.
        /// </summary>
        private void HotkeyTextboxClicked(object sender, MouseButtonEventArgs e)
        {
            Grid clickGrid = sender as Grid;

            switch (clickGrid.Name)
            {
                case "gridRecVideoTextbox":
                    {
                        if (!CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable)
                        {
                            CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable = true;
                            CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "RecordVideoHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable);
                            tbRecVideo.Focus();
                            tbRecVideo.Select(0, tbRecVideo.Text.Length);
                        }
                        break;
                    }

                case "gridRecVoiceTextbox":
                    {
                        if (!CRecMain.Singleton.vmSettingPage.bRecVoiceIsEnable)
                        {
                            CRecMain.Singleton.vmSettingPage.bRecVoiceIsEnable = true;
                            CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "RecordVoiceHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bRecVoiceIsEnable);
                            tbRecVoice.Focus();
                            tbRecVoice.Select(0, tbRecVoice.Text.Length);
                        }
                        break;
                    }

                case "gridSnapTextbox":
                    {
                        if (!CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable)
                        {
                            CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable = true;
                            CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "SnapshotHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable);
                            tbSnap.Focus();
                            tbSnap.Select(0, tbSnap.Text.Length);
                        }
                        break;
                    }

                case "gridEditTextbox":
                    {
                        if (!CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable)
                        {
                            CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable = true;
                            CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "RealtimeEditHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable);
                            tbEdit.Focus();
                            tbEdit.Select(0, tbEdit.Text.Length);
                        }
                        break;
                    }

                case "gridMicSpeakTextbox":
                    {
                        if (!CRecMain.Singleton.vmSettingPage.bMicSpeakIsEnable)
                        {
                            CRecMain.Singleton.vmSettingPage.bMicSpeakIsEnable = true;
                            CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "MicSpeakHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bMicSpeakIsEnable);
                            tbMicSpeak.Focus();
                            tbMicSpeak.Select(0, tbMicSpeak.Text.Length);
                        }
                        break;
                    }

                case "gridInstanHighLightTextbox":
                    {
                        if (!CRecMain.Singleton.vmSettingPage.bInstanHighLightIsEnable)
                        {
                            CRecMain.Singleton.vmSettingPage.bInstanHighLightIsEnable = true;
                            CRegistryManager.Singleton.RegConfig.Write("\\Setting\\HotKey", "InstanHighLightHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bInstanHighLightIsEnable);
                            tbInstanHighLight.Focus();
                            tbInstanHighLight.Select(0, tbInstanHighLight.Text.Length);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Double-clicking a hotkey box selects its whole text; the five handlers below do the same
        /// for their boxes.
        /// </summary>
        private void OnMouseDoubleClick_tbRecVideo(object sender, MouseButtonEventArgs e)
        {
            tbRecVideo.SelectAll();
        }

        private void OnMouseDoubleClick_tbRecVoice(object sender, MouseButtonEventArgs e)
        {
            tbRecVoice.SelectAll();
        }

        private void OnMouseDoubleClick_tbSnap(object sender, MouseButtonEventArgs e)
        {
            tbSnap.SelectAll();
        }

        private void OnMouseDoubleClick_tbEdit(object sender, MouseButtonEventArgs e)
        {
            tbEdit.SelectAll();
        }

        private void OnMouseDoubleClick_tbMicSpeak(object sender, MouseButtonEventArgs e)
        {
            tbMicSpeak.SelectAll();
        }

        private void OnMouseDoubleClick_tbInstanHighLight(object sender, MouseButtonEventArgs e)
        {
            tbInstanHighLight.SelectAll();
        }

        /// <summary>
        /// When the settings page's record profile differs from the main device's profile by
        /// content, ignoring case, it is copied to the device. The profile button is then enabled
        /// unless the profile is "Default Profile" or the device has no profile. When no main
        /// device or record profile view model exists, the button state is left as it is.
        /// </summary>
        private void OnSelectionChanged_comboProRec(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bIsInitial)
            {
                if (CRecMain.Singleton.vmSettingPage.cbbxRecProfile != null)
                {
                    m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if ((m_vmSelectedDeviceInfo != null) && (m_vmSelectedDeviceInfo.vmRecordProfile != null))
                    {
                        if (m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile != null)
                        {
                            // string.Compare with ignoreCase true returns 0 for strings that
                            // differ only in case, so "default profile" matches "Default Profile".
                            if (string.Compare(m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile.Content.ToString(), CRecMain.Singleton.vmSettingPage.cbbxRecProfile.Content.ToString(), true) != 0)
                            {
                                m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile = CRecMain.Singleton.vmSettingPage.cbbxRecProfile;
                            }

                            if (string.Compare(m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile.Content.ToString(), "Default Profile", true) == 0)
                            {
                                CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                                return;
                            }
                            CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = true;
                        }
                        else
                        {
                            CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                        }
                        return;
                    }
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                }
            }
        }

        /// <summary>
        /// Works like the record profile handler, with two differences: the button is enabled for
        /// any profile, including the default one, and UpdateProfile runs whether or not the device
        /// had a profile.
        /// </summary>
        private void OnSelectionChanged_comboProStream(object sender, SelectionChangedEventArgs e)
        {

            if (!m_bIsInitial)
            {
                if (CRecMain.Singleton.vmSettingPage.cbbxStreamProfile != null)
                {
                    m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if ((m_vmSelectedDeviceInfo != null) && (m_vmSelectedDeviceInfo.vmStreamProfile != null))
                    {

                        if (m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile != null)
                        {
                            if (string.Compare(m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile.Content.ToString(), CRecMain.Singleton.vmSettingPage.cbbxStreamProfile.Content.ToString(), true) != 0)
                            {
                                m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile = CRecMain.Singleton.vmSettingPage.cbbxStreamProfile;
                            }
                            CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;

                        }
                        else
                        {
                            CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                        }
                        m_vmSelectedDeviceInfo.vmStreamProfile.UpdateProfile();
                        return;
                    }
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                }
            }

        }

        // For device light ON switch to on
        private void OnSelectionChanged_tcSetting(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from combos inside the tabs, so the OriginalSource check
            // keeps only the tab control's own changes. A SelectedIndex of -1 means no tab is
            // selected. The chosen index is saved as UserCurtabindex.
            if (e.OriginalSource == tcSetting && !m_bIsInitial && tcSetting.SelectedIndex != -1)
            {
                CRegistryManager.Singleton.RegConfig.Write("\\Setting", "UserCurtabindex", tcSetting.SelectedIndex);

                if (tcSetting != null && tcSetting.Items != null)
                {
                    // Count >= SelectedIndex + 1 keeps the index in range; for example, index 2
                    // needs at least 3 items.
                    if (tcSetting.Items.Count >= tcSetting.SelectedIndex + 1)
                    {
                        // get item
                        var item = tcSetting.Items[tcSetting.SelectedIndex] as MSDeviceTabItem;

                        if (item != null && item.Content != null && item.Content is DevInfoTabControl)
                        {
                            // user control
                            var userControl = item.Content as DevInfoTabControl;

                            // The LED is refreshed only when the selected tab holds a
                            // DevInfoTabControl and the feature parser reports SUPPORT_DEV_LED for
                            // its display name.
                            bool IsSupportDevLed = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(userControl.DisplayName, DeviceFeature.SUPPORT_DEV_LED);

                            if (IsSupportDevLed)
                            {
                                userControl.UpdateLED();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds halves to even, so a slider value of 12.5 gives 12 and 13.5 gives
        /// 14. The device is found by the Tag of the selected device combo item.
        /// </summary>
        private void OnValueChanged_sdMicVol(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider sd = e.OriginalSource as Slider;
            if (!m_bIsInitial && sd != null && CRecMain.Singleton.vmSettingPage.cbbxDevice != null)
            {
                m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(CRecMain.Singleton.vmSettingPage.cbbxDevice.Tag.ToString());
                m_vmSelectedDeviceInfo.nMicVolumeValue = Convert.ToInt32(sd.Value);
            }
        }

        private void OnRequestNavigateOfficialWeb(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The address from GetOfficialWebsite is passed to Process.Start. A failure is
                // logged rather than thrown, and Handled stops the hyperlink's own navigation.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(CRecMain.Singleton.GetOfficialWebsite()));
            }
            catch (Exception exSystem)
            {
                CAVerDebug.Log(exSystem.Message);
            }
            e.Handled = true;
        }

        private void OnSelectionChanged_comboSelDev(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Gives the database item whose path matches the selection the in-use icon and writes its
        /// path to the registry as SAVE_FOLDER; every other item gets the plain icon. With no
        /// selection, index 0 is selected, which raises SelectionChanged again and runs this
        /// handler for the first item.
        /// </summary>
        private void OnSelectionChanged_comboSavDataBase(object sender, SelectionChangedEventArgs e)
        {
            if (CRecMain.Singleton.vmSettingPage.cbbxSelectedDatabase != null)
            {
                foreach (DataBaseItem item in CRecMain.Singleton.vmSettingPage.obcDatabase)
                {
                    if (CRecMain.Singleton.vmSettingPage.cbbxSelectedDatabase.strPath == item.strPath)
                    {
                        item.Img = "\\RESOURCE\\IMAGE\\SETTING_PAGE\\setting_icon_database_use.png";
                        CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, item.strPath, WRITE_TYPE.HKCU_CAVDS);
                    }
                    else
                    {
                        item.Img = "\\RESOURCE\\IMAGE\\SETTING_PAGE\\setting_icon_database.png";
                    }
                }
            }
            else
            {
                comboSavDataBase.SelectedIndex = 0;
            }
        }

        private void InitUIBinding()
        {
            // A new RoutedCommand is placed on the view model and bound to OnButtonCommand, so
            // controls bound to ClickCommand are handled by this page.
            m_UploadWnd = new FileUploadManagementWindow();
            CRecMain.Singleton.vmSettingPage.ClickCommand = new RoutedCommand();
            CommandBinding examBinding = new CommandBinding(CRecMain.Singleton.vmSettingPage.ClickCommand, OnButtonCommand);
            this.CommandBindings.Add(examBinding);

            // The version comes from the executing assembly's four-part version, such as 1.2.3.4.
            CRecMain.Singleton.vmSettingPage.strVersionInfo = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            CheckVersionStatus();
            CRecMain.Singleton.vmSettingPage.bCheckUpdate = true;

            // Hides the main window view model's simple mode element while settings are open.
            CRecMain.Singleton.vmRecMainWindow.eSimplyModeVisibility = Visibility.Hidden;

            InitialLanguage();
            InitialExport();
            InitialSavePathList();
            InitialHotKey();
            CheckShareWebLogin();
            // Runs after InitialHotKey, and null arguments are passed so that it compares hotkeys
            // after they are loaded.
            CompareDefaultHotkey(null, null);
        }

        /// <summary>
        /// Always sets bIsBetaVersion to false and returns true.
        /// </summary>
        public Boolean CheckVersionStatus()
        {
            CRecMain.Singleton.vmSettingPage.bIsBetaVersion = false;
            return true;
        }

        #endregion

        /// <summary>
        /// The product is the current device's display name, or empty when no device is current,
        /// and GetDevFAQWebsite picks the address. The inner try only logs a failure to open it, so
        /// SendGaFunction still runs, and the outer try catches failures in the lookup or the send.
        /// </summary>
        private void OnFaqButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string Product = "";
                var devvm = CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();

                if (devvm != null)
                {
                    Product = devvm.DeviceDisplayName;
                }
                string api = DevInfoTabControl.GetDevFAQWebsite(Product);

                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(api));
                }
                catch (Exception exSystem)
                {
                    CAVerDebug.Log(exSystem.Message);
                }
                CControllayer.Singleton.Ga4Controller.SendGaFunction(GA_FUNCTION_ACTION.GA_LEARNING, default(GA_FUNCTION_DETIAL), -1, -1, "", "", -1, true);
            }
            catch (Exception exSystem)
            {
                DorviTecDebug.Log(exSystem.Message);
            }
        }

        /// <summary>
        /// Sends the suggestion event first, then opens the feedback window as a modal dialog
        /// centered on the main window; ShowDialog blocks until the window closes.
        /// </summary>
        private void OnSuggestionButtonClick(object sender, RoutedEventArgs e)
        {
            CControllayer.Singleton.Ga4Controller.SendGaFunction(GA_FUNCTION_ACTION.GA_USER_SUGGESTION, default(GA_FUNCTION_DETIAL), -1, -1, "", "", -1, true);
            UserFeedbackCreaterWindow tw = new UserFeedbackCreaterWindow()
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };
            tw.ShowDialog();
        }
    }
}
