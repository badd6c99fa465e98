/*
 * Handles every button, check box and radio button command raised on the settings page, choosing
 * the action by the string in the command parameter. Each case reads or updates the shared
 * settings view model and the registry config, both fetched once at the top and used by all cases.
 * Hotkey changes follow a fixed order: set the view model value, write it under the hotkey
 * registry key, then re-register all hotkeys from what the registry now holds. Database, profile,
 * import/export and sign-in cases pass their work to helpers on this page or to view models from
 * the device manager, and they show a message box when a required selection is missing.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Controllayer;
using InfoTracker;
using Newtonsoft.Json;
using RECentral;
using RECentral.REGISTRY;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using WindowsHook;
using USER_COLLECT_API = Controllayer.USER_COLLECT_API;

namespace VIEW.PAGE
{
    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Dispatches on e.Parameter.ToString(), so the parameter must match a case label exactly,
        /// including case. Every case returns at its end, and any unrecognised parameter falls
        /// through to the default and does nothing.
        /// </summary>
        private void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is the switch key, and calling ToString on a null parameter would
            // throw, so such commands are dropped here.
            if (e == null || e.Parameter == null)
            {
                return;
            }

            // All hotkey strings and their "IsEnable" flags are stored under this one subkey. The
            // restore, reset and check box cases all write here, and GetHotKeyInfo reads back from
            // here before hotkeys are re-registered.
            const string strHotKeyKey = "\\Setting\\HotKey";
            var vmSetting = CRecMain.Singleton.vmSettingPage;
            var regConfig = CRegistryManager.Singleton.RegConfig;

            switch (e.Parameter.ToString())
            {
                case "btnApply":
                    {
                        // Applies the culture held in m_strCulture before persisting it under
                        // Culture/UserCulture, so the running UI and the next start use the same
                        // language.
                        SetCulture(m_strCulture);
                        regConfig.Write("\\Setting\\Culture", "UserCulture", m_strCulture);
                        // Apply stays disabled after use, so it cannot write the same culture
                        // again until it is re-enabled.
                        btnApply.IsEnabled = false;
                        // Lets the device manager react to the new language before the page-level
                        // labels below are rebuilt.
                        CRecMain.Singleton.DeviceManager.ChangeLanguage();
                        // Assigning the property to itself sends the current value through its
                        // setter once more, after the language has changed.
                        vmSetting.bCheckUpdate = vmSetting.bCheckUpdate;
                        // Uses the four-part version of the running assembly
                        // (major.minor.build.revision) as the version text.
                        vmSetting.strVersionInfo = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        try
                        {
                            // Mixer item labels are built from resource strings, so they are
                            // rebuilt after the culture changes. An item without a view model or
                            // model is skipped rather than treated as an error.
                            ObservableCollection<AudioMixerItemControl> audioItems = CRecMain.Singleton.vmAudioMixer.obcAudioItems;
                            for (int i = 0; i < audioItems.Count; i++)
                            {
                                var vmItem = audioItems[i].ViewModel;
                                if (vmItem == null || vmItem.Model == null)
                                {
                                    continue;
                                }
                                // Only items with the combined HDMI, line-in and microphone
                                // setting get this label: the first resource text, a newline, a
                                // tab and "+", a newline, then the microphone text.
                                if (vmItem.Model.eAudioSetting == CDeviceFeatureParser.AudioSetting.HDMI_LINEIN_MIC)
                                {
                                    vmItem.strAudioInput = string.Format("{0}\n\t+\n{1}", CRecMain.Singleton.GetResource("LAB_HDMI_AND_LR_IN"), CRecMain.Singleton.GetResource("LAB_MICROPHONE"));
                                }
                                // Only the default microphone item refreshes its device name text.
                                // Other items keep whatever name they already show.
                                if (vmItem.Model.bIsDefaultMicrophone)
                                {
                                    vmItem.updateDeviceNameUI();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure here is only logged, because the culture has already been
                            // applied and saved above and is not rolled back.
                            CAVerDebug.Log(ex.Message, new object[0]);
                        }
                    }
                    return;

                // Browse: picks a save folder, makes sure it ends in a RECentral folder, creates
                // it, validates it, then stores it as the save, database and directory location.
                case "btnBrowse":
                    try
                    {
                        string strPath = OpenFileDialog();
                        if (string.IsNullOrEmpty(strPath))
                        {
                            return;
                        }
                        // When the chosen folder is not already a RECentral folder, one is
                        // appended. For example, "D:\Videos" splits to a last part of "Videos" and
                        // becomes "D:\Videos\RECentral". A drive root "D:\" splits to a last part
                        // of "", so no extra separator is added and it becomes "D:\RECentral".
                        if (!RECentralFolderExist(strPath))
                        {
                            string[] parts = strPath.Split('\\');
                            if (!string.IsNullOrWhiteSpace(parts[parts.Length - 1]))
                            {
                                strPath += "\\RECentral";
                            }
                            else
                            {
                                strPath += "RECentral";
                            }
                        }
                        // The folder is created before CheckPathValid runs, so it still exists on
                        // disk even when validation then rejects it and nothing is saved.
                        if (!Directory.Exists(strPath))
                        {
                            Directory.CreateDirectory(strPath);
                        }
                        // On a rejected path the method returns before any registry write, so the
                        // view model's save path also stays as it was.
                        if (!CRecMain.Singleton.CheckPathValid(strPath))
                        {
                            return;
                        }
                        // The same folder is written to three config entries under the same write
                        // type, so the save folder, database and directory locations always move
                        // together.
                        CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, strPath, WRITE_TYPE.HKCU_CAVDS);
                        CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, strPath, WRITE_TYPE.HKCU_CAVDS);
                        CRegistryConfig.Singleton.Write(REG_CONFIG.DIRECTORY, strPath, WRITE_TYPE.HKCU_CAVDS);
                        vmSetting.strSavePath = strPath;
                        // NewSavePath is only touched when the chosen path differs from the stored
                        // user new path; picking that same path again writes nothing.
                        string strUserNewPath = CRegistryManager.Singleton.RegSettingPage.GetUserNewPath();
                        if (string.Compare(strPath, strUserNewPath, StringComparison.CurrentCulture) != 0)
                        {
                            // The literal 0 converts to StringComparison.CurrentCulture, so this
                            // is a case-sensitive culture comparison. When the default directory
                            // differs from the stored user new path, NewSavePath becomes the
                            // chosen folder. When they are equal, NewSavePath is cleared to an
                            // empty string.
                            if (0 != string.Compare((string)m_strDefaultDir, strUserNewPath, 0))
                            {
                                regConfig.Write("\\Setting", "NewSavePath", strPath);
                            }
                            else
                            {
                                regConfig.Write("\\Setting", "NewSavePath", "");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as CreateDirectory being refused, is shown to the
                        // user. Registry writes that already happened before the failure stay in
                        // place.
                        MessageBox.Show(ex.Message);
                    }
                    return;

                case "btnRestore":
                    {
                        // Clearing the undo values first means the Reset buttons below find an
                        // empty undo value and do nothing after a restore.
                        vmSetting.strUndoRecordVideoHotkey = string.Empty;
                        vmSetting.strUndoRecordVoiceHotkey = string.Empty;
                        vmSetting.strUndoSnapshotHotkey = string.Empty;
                        vmSetting.strUndoRealtimeEditHotkey = string.Empty;
                        vmSetting.strUndoMicSpeakHotkey = string.Empty;

                        // Each default is applied in two steps: the view model value is set and
                        // the same value is written to the registry. This keeps the UI and the
                        // registry in step before hotkeys are re-registered from the registry.
                        CREG_USER_HOTKEY defaultHotKey = CRegistryManager.Singleton.RegSettingPage.GetDefaultHotKeyInfo();

                        vmSetting.strRecVideo = defaultHotKey.strRecordVideoHotkey;
                        regConfig.Write(strHotKeyKey, "RecordVideoHotkey", defaultHotKey.strRecordVideoHotkey);
                        vmSetting.bRecVideoIsEnable = defaultHotKey.bRecordVideoHotkeyIsEnable;
                        regConfig.Write(strHotKeyKey, "RecordVideoHotkeyIsEnable", defaultHotKey.bRecordVideoHotkeyIsEnable);

                        vmSetting.strRecVoice = defaultHotKey.strRecordVoiceHotkey;
                        regConfig.Write(strHotKeyKey, "RecordVoiceHotkey", defaultHotKey.strRecordVoiceHotkey);
                        vmSetting.bRecVoiceIsEnable = defaultHotKey.bRecordVoiceHotkeyIsEnable;
                        regConfig.Write(strHotKeyKey, "RecordVoiceHotkeyIsEnable", defaultHotKey.bRecordVoiceHotkeyIsEnable);

                        vmSetting.strSnapshot = defaultHotKey.strSnapshotHotkey;
                        regConfig.Write(strHotKeyKey, "SnapshotHotkey", defaultHotKey.strSnapshotHotkey);
                        vmSetting.bSnapshotIsEnable = defaultHotKey.bSnapshotHotkeyIsEnable;
                        regConfig.Write(strHotKeyKey, "SnapshotHotkeyIsEnable", defaultHotKey.bSnapshotHotkeyIsEnable);

                        vmSetting.strRealtimeEdit = defaultHotKey.strRealtimeEditHotkey;
                        regConfig.Write(strHotKeyKey, "RealtimeEditHotkey", defaultHotKey.strRealtimeEditHotkey);
                        vmSetting.bRealtimeEditIsEnable = defaultHotKey.bRealtimeEditHotkeyIsEnable;
                        regConfig.Write(strHotKeyKey, "RealtimeEditHotkeyIsEnable", defaultHotKey.bRealtimeEditHotkeyIsEnable);

                        vmSetting.strMicSpeak = defaultHotKey.strMicSpeakHotkey;
                        regConfig.Write(strHotKeyKey, "MicSpeakHotkey", defaultHotKey.strMicSpeakHotkey);
                        // The default device name is written to the registry here. The view model
                        // copy is then set to an empty string before the microphone list is
                        // rebuilt.
                        vmSetting.strMicSpeakDeviceName = defaultHotKey.strMicSpeakDeviceName;
                        regConfig.Write(strHotKeyKey, "MicSpeakDisplayName", defaultHotKey.strMicSpeakDeviceName);

                        vmSetting.strInstanHighLight = defaultHotKey.strInstanHighLightHotkey;
                        regConfig.Write(strHotKeyKey, "InstanHighLightHotkey", defaultHotKey.strInstanHighLightHotkey);

                        vmSetting.strMicSpeakDeviceName = "";
                        // Rebuilds the microphone choices after the device name has been cleared.
                        // Any state this rebuild derives from the name sees the empty value.
                        vmSetting.InitMicSelectList();

                        vmSetting.bMicSpeakIsEnable = defaultHotKey.bMicSpeakHotkeyIsEnable;
                        regConfig.Write(strHotKeyKey, "MicSpeakHotkeyIsEnable", defaultHotKey.bMicSpeakHotkeyIsEnable);
                        vmSetting.bInstanHighLightIsEnable = defaultHotKey.bInstanHighLightHotkeyIsEnable;
                        regConfig.Write(strHotKeyKey, "InstanHighLightHotkeyIsEnable", defaultHotKey.bInstanHighLightHotkeyIsEnable);

                        // Must come after all the writes above, because GetHotKeyInfo reads the
                        // hotkeys back from the registry rather than from the view model.
                        CRecMain.Singleton.SetHotkey(CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());
                        vmSetting.bHotKeyIsChanged = false;
                    }
                    return;

                // The test flag is flipped first and is flipped whatever the checks below find;
                // the two message boxes only inform the user and do not change it back.
                case "btnTest":
                    vmSetting.bStartTestMic = !vmSetting.bStartTestMic;
                    if (vmSetting.obcComboBoxMicDevice.Count == 0)
                    {
                        MessageBox.Show("There have no microphone source!", "Test Command");
                    }
                    else if (vmSetting.cbbxMicDevice == null)
                    {
                        MessageBox.Show("Please choose the microphone!", "Test Command");
                    }
                    CAVerDebug.Log("[SettingPage]Test MIC btn be clicked", new object[0]);
                    return;

                // Add database: uses the same RECentral suffix rule as Browse. It then adds a
                // database only when CheckDBExist finds none at that folder, and otherwise reports
                // that one already exists.
                case "btnAdd":
                    {
                        string strPath = OpenFileDialog();
                        if (!string.IsNullOrEmpty(strPath))
                        {
                            if (!RECentralFolderExist(strPath))
                            {
                                string[] parts = strPath.Split('\\');
                                if (!string.IsNullOrWhiteSpace(parts[parts.Length - 1]))
                                {
                                    strPath += "\\RECentral";
                                }
                                else
                                {
                                    strPath += "RECentral";
                                }
                            }
                            if (!Directory.Exists(strPath))
                            {
                                Directory.CreateDirectory(strPath);
                            }
                            if (!CheckDBExist(strPath))
                            {
                                HandleDBAddEvent(strPath);
                            }
                            else
                            {
                                MessageBox.Show("This path have already exist databdase!", "Error");
                            }
                        }
                        // The click is logged even when the folder dialog was cancelled.
                        CAVerDebug.Log("[SettingPage]Add DB btn be clicked", new object[0]);
                    }
                    return;

                // Move database: needs a selected database. The selected entry's path is the
                // source and the chosen folder is the destination passed to CheckDBMove.
                case "btnMov":
                    if (vmSetting.lbSelectedDatabase != null)
                    {
                        string strPath = OpenFileDialog();
                        if (!string.IsNullOrEmpty(strPath))
                        {
                            // Here the suffix is always added with a leading backslash, and the
                            // last path segment is not inspected as it is in Browse and Add.
                            if (!RECentralFolderExist(strPath))
                            {
                                strPath += "\\RECentral";
                            }
                            if (!Directory.Exists(strPath))
                            {
                                Directory.CreateDirectory(strPath);
                            }
                            CheckDBMove(vmSetting.lbSelectedDatabase.strPath, strPath);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please choose the database!", "Error");
                    }
                    CAVerDebug.Log("[SettingPage]Move DB btn be clicked", new object[0]);
                    return;

                // Copy database: same folder handling as Move, but the selected source and the
                // chosen destination are passed to HandleDBCopyEvent.
                case "btnCopy":
                    if (vmSetting.lbSelectedDatabase != null)
                    {
                        string strPath = OpenFileDialog();
                        if (!string.IsNullOrEmpty(strPath))
                        {
                            if (!RECentralFolderExist(strPath))
                            {
                                strPath += "\\RECentral";
                            }
                            if (!Directory.Exists(strPath))
                            {
                                Directory.CreateDirectory(strPath);
                            }
                            HandleDBCopyEvent(vmSetting.lbSelectedDatabase.strPath, strPath);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please choose the database!", "Error");
                    }
                    CAVerDebug.Log("[SettingPage]Copy btn be clicked", new object[0]);
                    return;

                // Remove database: passes the selected entry's path to CheckRemove, or asks the
                // user to choose one first.
                case "btnRemove":
                    if (vmSetting.lbSelectedDatabase != null)
                    {
                        CheckRemove(vmSetting.lbSelectedDatabase.strPath);
                    }
                    else
                    {
                        MessageBox.Show("Please choose the database!", "Error");
                    }
                    CAVerDebug.Log("[SettingPage]Remove DB btn be clicked", new object[0]);
                    return;

                // In each sign-in case the result of LoginSharedWeb sets a pair of opposite flags,
                // so exactly one of the login and logout controls is on. A successful login turns
                // logout on; a successful logout turns login on.
                case "btnFBLogin":
                    {
                        bool bLoggedIn = LoginSharedWeb(GARVIDEX_WEB_ACTION.FACEBOOKLOGIN);
                        vmSetting.bFBLogout = bLoggedIn;
                        vmSetting.bFBLogin = !bLoggedIn;
                    }
                    return;

                case "btnFBLogout":
                    {
                        bool bLoggedOut = LoginSharedWeb(GARVIDEX_WEB_ACTION.FACEBOOKLOGOUT);
                        vmSetting.bFBLogin = bLoggedOut;
                        vmSetting.bFBLogout = !bLoggedOut;
                    }
                    return;

                case "btnYoutubeLogin":
                    try
                    {
                        // This sign-in runs on a new thread so the page's thread is not held while
                        // LoginSharedWeb works. Its flags are set from that thread, and any
                        // exception there is swallowed with no log.
                        Thread loginThread = new Thread((object state) =>
                        {
                            try
                            {
                                bool bLoggedIn = LoginSharedWeb(GARVIDEX_WEB_ACTION.YOUTUBELOGOIN);
                                vmSetting.bYoutubeLogout = bLoggedIn;
                                vmSetting.bYoutubeLogin = !bLoggedIn;
                            }
                            catch
                            {
                            }
                        });
                        // As a background thread it does not keep the process alive if the
                        // application exits while the sign-in is still pending.
                        loginThread.IsBackground = true;
                        loginThread.Start();
                    }
                    catch
                    {
                    }
                    return;

                case "btnYoutubeLogout":
                    {
                        bool bLoggedOut = LoginSharedWeb(GARVIDEX_WEB_ACTION.YOUTUBELOGOUT);
                        vmSetting.bYoutubeLogin = bLoggedOut;
                        vmSetting.bYoutubeLogout = !bLoggedOut;
                    }
                    return;

                case "btnTwLogin":
                    {
                        bool bLoggedIn = LoginSharedWeb(GARVIDEX_WEB_ACTION.TWITTERLOGIN);
                        vmSetting.bTwitterLogout = bLoggedIn;
                        vmSetting.bTwitterLogin = !bLoggedIn;
                    }
                    return;

                case "btnTwLogout":
                    {
                        bool bLoggedOut = LoginSharedWeb(GARVIDEX_WEB_ACTION.TWITTERLOGOUT);
                        vmSetting.bTwitterLogin = bLoggedOut;
                        vmSetting.bTwitterLogout = !bLoggedOut;
                    }
                    return;

                // Selecting either radio button only logs the click. Which one is checked is read
                // later by Import and Export.
                case "rbtnFileDesc":
                    CAVerDebug.Log("[SettingPage]rbtnFileDesc btn be clicked", new object[0]);
                    return;

                case "rbtnDataLog":
                    CAVerDebug.Log("[SettingPage]rbtnDataLog btn be clicked", new object[0]);
                    return;

                case "btnImport":
                    // Import only acts while the data-log radio button is checked. Both out
                    // results start false, so if the import throws, they and bImported stay false.
                    if (rbtnDataLog.IsChecked == true)
                    {
                        bool bImported = false;
                        bool bProfileResult = false;
                        bool bPipResult = false;
                        try
                        {
                            bImported = ImportProfileWithPip(out bProfileResult, out bPipResult);
                            if (bImported)
                            {
                                // Marks the device manager for a refresh only after a successful
                                // import.
                                CRecMain.Singleton.DeviceManager.IsNeedImportRefresh = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            CAVerDebug.Log(ex.Message, new object[0]);
                        }
                        if (bImported)
                        {
                            // The result dialog appears only when the import as a whole succeeded.
                            // It then reports the profile and picture-in-picture parts separately.
                            ShowImportResult(bProfileResult, bPipResult);
                        }
                        // Analytics are sent in their own try block, so a failure there is logged
                        // and does not affect the import that already ran.
                        try
                        {
                            CControllayer.Singleton.Ga4Controller.SendGaFunction(USER_COLLECT_API.GA_FUNCTION_ACTION.SETTING, USER_COLLECT_API.GA_FUNCTION_DETIAL.IMPORT_PROFILE, -1, -1, "", "", -1, true);
                        }
                        catch (Exception ex)
                        {
                            DorteRo.DorviTecDebug.Log(ex.Message, new object[0]);
                        }
                    }
                    CAVerDebug.Log("[SettingPage]Import btn be clicked", new object[0]);
                    return;

                case "btnExport":
                    if (rbtnDataLog.IsChecked == true)
                    {
                        bool bExported = false;
                        // Every stream profile of the main device is flagged for export before
                        // ExportProfileBySelected runs, and the loop below clears the flags again.
                        // The export sees the flags only in this window.
                        foreach (ComboBoxItemData item in vmSetting.obcComboboxStreamProfile)
                        {
                            CRegistryManager.Singleton.RegProfileInfo.SetAsExportProfile(CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().DeviceDisplayName, item.Content as string, true, CRegistryProfile.CATEGORY.STREAM);
                        }
                        // IsChecked is nullable. If either check box has no value, nothing is
                        // exported and bExported stays false, but the flags are still cleared
                        // below.
                        if (cbExportMulti.IsChecked.HasValue && cbExportSingle.IsChecked.HasValue)
                        {
                            bExported = ExportProfileBySelected(cbExportMulti.IsChecked.Value, cbExportSingle.IsChecked.Value);
                        }
                        foreach (ComboBoxItemData item in vmSetting.obcComboboxStreamProfile)
                        {
                            CRegistryManager.Singleton.RegProfileInfo.SetAsExportProfile(CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().DeviceDisplayName, item.Content as string, false, CRegistryProfile.CATEGORY.STREAM);
                        }
                        if (bExported)
                        {
                            ShowExportResult();
                        }
                        try
                        {
                            CControllayer.Singleton.Ga4Controller.SendGaFunction(USER_COLLECT_API.GA_FUNCTION_ACTION.SETTING, USER_COLLECT_API.GA_FUNCTION_DETIAL.EXPORT_PROFILE, -1, -1, "", "", -1, true);
                        }
                        catch (Exception ex)
                        {
                            DorteRo.DorviTecDebug.Log(ex.Message, new object[0]);
                        }
                    }
                    CAVerDebug.Log("[SettingPage]Export btn be clicked", new object[0]);
                    return;

                // Edit recording profile: selects the device quality item whose text equals the
                // page's selected profile, stopping at the first match. If none matches, the
                // device keeps its current quality selection when the edit runs.
                case "btnEditProRec":
                    {
                        if (vmSetting.cbbxRecProfile == null)
                        {
                            return;
                        }
                        DeviceInfoViewModel vmDevice = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        if (vmDevice == null)
                        {
                            return;
                        }
                        foreach (ComboBoxItemData item in vmDevice.obcComboBoxQuality)
                        {
                            if (vmSetting.cbbxRecProfile.Content.ToString().Equals(item.Content.ToString()))
                            {
                                vmDevice.cbbxQuality = item;
                                break;
                            }
                        }
                        // After the edit, SetProfile refreshes the page's profiles. The device's
                        // profile view model is then given the page's collection, so both show the
                        // same list.
                        vmDevice.RecordProfileAction(VideoSettingWindow.ProfileAction.Edit, true);
                        SetProfile();
                        vmDevice.vmRecordProfile.obcComboBoxProfile = vmSetting.obcComboboxRecProfile;
                        CAVerDebug.Log("[SettingPage]EditProRec btn be clicked", new object[0]);
                    }
                    return;

                case "btnDelProRec":
                    {
                        if (vmSetting.cbbxRecProfile == null)
                        {
                            return;
                        }
                        DeviceInfoViewModel vmDevice = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        if (vmDevice == null)
                        {
                            return;
                        }
                        foreach (ComboBoxItemData item in vmDevice.obcComboBoxQuality)
                        {
                            if (vmSetting.cbbxRecProfile.Content.ToString().Equals(item.Content.ToString()))
                            {
                                vmDevice.cbbxQuality = item;
                                break;
                            }
                        }
                        // After a delete, the page profiles are refreshed only when
                        // RecordProfileAction reports success. The collection is handed over
                        // either way.
                        if (vmDevice.RecordProfileAction(VideoSettingWindow.ProfileAction.Delete, true))
                        {
                            SetProfile();
                        }
                        vmDevice.vmRecordProfile.obcComboBoxProfile = vmSetting.obcComboboxRecProfile;
                        CAVerDebug.Log("[SettingPage]DelProRec btn be clicked", new object[0]);
                    }
                    return;

                // Edit stream profile: needs both a selected profile and a selected device, but
                // always works on the main device's stream profiles.
                case "btnEditProStream":
                    if (vmSetting.cbbxStreamProfile != null && vmSetting.cbbxDevice != null)
                    {
                        bool bFound = false;
                        m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        foreach (ComboBoxItemData item in m_vmSelectedDeviceInfo.vmStreamProfile.obcProfile)
                        {
                            // The name match ignores case and the loop does not stop, so if
                            // several names match, the last one stays selected. If nothing
                            // matches, no window opens.
                            if (string.Compare(item.Content.ToString(), vmSetting.cbbxStreamProfile.Content.ToString(), true) == 0)
                            {
                                m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile = item;
                                bFound = true;
                            }
                        }
                        if (bFound)
                        {
                            // The edit window is modal and owned by the main window. DONE saves
                            // the profile, DELETE removes it, and any other result only refreshes
                            // the page list.
                            StreamLoginWindow loginWindow = new StreamLoginWindow(m_vmSelectedDeviceInfo.DeviceDisplayName, m_vmSelectedDeviceInfo.vmStreamProfile.GetCurProfile(true), StreamLoginViewModel.WindowCategory.EDIT_STATE, m_vmSelectedDeviceInfo.IsScreenCapture);
                            loginWindow.Owner = Application.Current.MainWindow;
                            loginWindow.ShowDialog();
                            StreamLoginWindow.WindowDialogResult result = loginWindow.eWindowDialogResult;
                            if (result == StreamLoginWindow.WindowDialogResult.DONE)
                            {
                                m_vmSelectedDeviceInfo.vmStreamProfile.UpdateProfile();
                            }
                            else if (result == StreamLoginWindow.WindowDialogResult.DELETE)
                            {
                                m_vmSelectedDeviceInfo.vmStreamProfile.RemoveProfileEx(true);
                            }
                            RefreshStreamProfile(m_vmSelectedDeviceInfo.vmStreamProfile);
                        }
                    }
                    CAVerDebug.Log("[SettingPage]EditProStream btn be clicked", new object[0]);
                    return;

                case "btnDelProStream":
                    if (vmSetting.cbbxStreamProfile != null && vmSetting.cbbxDevice != null)
                    {
                        // Delete stream profile: asks for confirmation first, and only the CENTER
                        // button result goes on to delete.
                        MessageWindow msgWindow = new MessageWindow(MessageWindow.MessageType.INFO);
                        msgWindow.SetTitle(TryFindResource("LAB_DELETE_SETTING_PROFILE") as string);
                        msgWindow.SetMessageContent(TryFindResource("LAB_MSG_DELETE_SETTING_PROFILE") as string, "");
                        msgWindow.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                        msgWindow.Owner = Application.Current.MainWindow;
                        msgWindow.Focus();
                        if (msgWindow.ShowDialogEx() == MessageWindow.Button.CENTER)
                        {
                            bool bFound = false;
                            m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                            foreach (ComboBoxItemData item in m_vmSelectedDeviceInfo.vmStreamProfile.obcProfile)
                            {
                                // Uses the same case-insensitive match as the edit case. The
                                // profile is removed only when one was found, and the page list is
                                // then refreshed.
                                if (string.Compare(item.Content.ToString(), vmSetting.cbbxStreamProfile.Content.ToString(), true) == 0)
                                {
                                    m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile = item;
                                    bFound = true;
                                }
                            }
                            if (bFound)
                            {
                                m_vmSelectedDeviceInfo.vmStreamProfile.RemoveProfileEx(false);
                                RefreshStreamProfile(m_vmSelectedDeviceInfo.vmStreamProfile);
                            }
                        }
                    }
                    CAVerDebug.Log("[SettingPage]DelProStream btn be clicked", new object[0]);
                    return;

                case "cbRecVideo":
                    // Each hotkey check box case writes its enable flag as the view model already
                    // holds it. It then focuses the matching text box and selects all its text, so
                    // the next key press replaces the whole hotkey.
                    regConfig.Write(strHotKeyKey, "RecordVideoHotkeyIsEnable", vmSetting.bRecVideoIsEnable);
                    tbRecVideo.Focus();
                    tbRecVideo.Select(0, tbRecVideo.Text.Length);
                    return;

                case "cbRecVoice":
                    regConfig.Write(strHotKeyKey, "RecordVoiceHotkeyIsEnable", vmSetting.bRecVoiceIsEnable);
                    tbRecVoice.Focus();
                    tbRecVoice.Select(0, tbRecVoice.Text.Length);
                    return;

                case "cbSnap":
                    regConfig.Write(strHotKeyKey, "SnapshotHotkeyIsEnable", vmSetting.bSnapshotIsEnable);
                    tbSnap.Focus();
                    tbSnap.Select(0, tbSnap.Text.Length);
                    return;

                case "cbEdit":
                    regConfig.Write(strHotKeyKey, "RealtimeEditHotkeyIsEnable", vmSetting.bRealtimeEditIsEnable);
                    tbEdit.Focus();
                    tbEdit.Select(0, tbEdit.Text.Length);
                    return;

                case "cbMicSpeak":
                    regConfig.Write(strHotKeyKey, "MicSpeakHotkeyIsEnable", vmSetting.bMicSpeakIsEnable);
                    tbMicSpeak.Focus();
                    tbMicSpeak.Select(0, tbMicSpeak.Text.Length);
                    return;

                case "cbInstanHighLight":
                    regConfig.Write(strHotKeyKey, "InstanHighLightHotkeyIsEnable", vmSetting.bInstanHighLightIsEnable);
                    tbInstanHighLight.Focus();
                    tbInstanHighLight.Select(0, tbInstanHighLight.Text.Length);
                    return;

                case "cbSavMp3":
                    // The MP3 option is stored under the microphone subkey, not the hotkey subkey.
                    regConfig.Write("\\Setting\\Mic", "SaveasMP3", vmSetting.bSaveAsMP3);
                    return;

                case "rbEnableHDCP":
                    // Turns HDCP on or off for the device whose display name the device manager
                    // reports as current.
                    CControllayer.Singleton.SetHDCP(CRecMain.Singleton.DeviceManager.CurDevDisplayName, true);
                    return;

                case "rbDisableHDCP":
                    CControllayer.Singleton.SetHDCP(CRecMain.Singleton.DeviceManager.CurDevDisplayName, false);
                    return;

                case "btnResetRecVideo":
                    {
                        // A reset needs a non-empty undo value that differs from what the text box
                        // shows. For example, undo "Ctrl+F1" with the box showing "Ctrl+F1" does
                        // nothing.
                        string strUndoKey = vmSetting.strUndoRecordVideoHotkey;
                        if (string.IsNullOrEmpty(strUndoKey) || strUndoKey == tbRecVideo.Text)
                        {
                            return;
                        }
                        // If the undo key is already used by another hotkey, the box shows the
                        // reset label and nothing is written, so the registry keeps the current
                        // key.
                        if (CheckHotKeyRepeat(tbRecVideo.Name, strUndoKey))
                        {
                            tbRecVideo.Text = TryFindResource("LAB_KEY_RESET") as string;
                            return;
                        }
                        // Follows the usual order of view model, then registry, then re-register.
                        // Clearing the undo value afterwards makes a second click do nothing.
                        vmSetting.strRecVideo = strUndoKey;
                        regConfig.Write(strHotKeyKey, "RecordVideoHotkey", strUndoKey);
                        CRecMain.Singleton.SetHotkey(CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());
                        vmSetting.bHotKeyIsChanged = false;
                        vmSetting.strUndoRecordVideoHotkey = string.Empty;
                    }
                    return;

                case "btnResetRecVoice":
                    {
                        string strUndoKey = vmSetting.strUndoRecordVoiceHotkey;
                        if (string.IsNullOrEmpty(strUndoKey) || strUndoKey == tbRecVoice.Text)
                        {
                            return;
                        }
                        if (CheckHotKeyRepeat(tbRecVoice.Name, strUndoKey))
                        {
                            tbRecVoice.Text = TryFindResource("LAB_KEY_RESET") as string;
                            return;
                        }
                        vmSetting.strRecVoice = strUndoKey;
                        regConfig.Write(strHotKeyKey, "RecordVoiceHotkey", strUndoKey);
                        CRecMain.Singleton.SetHotkey(CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());
                        vmSetting.bHotKeyIsChanged = false;
                        vmSetting.strUndoRecordVoiceHotkey = string.Empty;
                    }
                    return;

                case "btnResetSnap":
                    {
                        // The snapshot, highlight, edit and mic-speak resets only require a
                        // non-empty undo value. They skip the text box comparison and the repeat
                        // check that the video and voice resets do.
                        string strUndoKey = vmSetting.strUndoSnapshotHotkey;
                        if (string.IsNullOrEmpty(strUndoKey))
                        {
                            return;
                        }
                        vmSetting.strSnapshot = strUndoKey;
                        regConfig.Write(strHotKeyKey, "SnapshotHotkey", strUndoKey);
                        CRecMain.Singleton.SetHotkey(CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());
                        vmSetting.bHotKeyIsChanged = false;
                        vmSetting.strUndoSnapshotHotkey = string.Empty;
                    }
                    return;

                case "btnResetInstanHighLight":
                    {
                        string strUndoKey = vmSetting.strUndoInstanHighLightHotkey;
                        if (string.IsNullOrEmpty(strUndoKey))
                        {
                            return;
                        }
                        vmSetting.strInstanHighLight = strUndoKey;
                        regConfig.Write(strHotKeyKey, "InstanHighLightHotkey", strUndoKey);
                        CRecMain.Singleton.SetHotkey(CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());
                        vmSetting.bHotKeyIsChanged = false;
                        vmSetting.strUndoInstanHighLightHotkey = string.Empty;
                    }
                    return;

                case "btnResetEdit":
                    {
                        string strUndoKey = vmSetting.strUndoRealtimeEditHotkey;
                        if (string.IsNullOrEmpty(strUndoKey))
                        {
                            return;
                        }
                        vmSetting.strRealtimeEdit = strUndoKey;
                        regConfig.Write(strHotKeyKey, "RealtimeEditHotkey", strUndoKey);
                        CRecMain.Singleton.SetHotkey(CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());
                        vmSetting.bHotKeyIsChanged = false;
                        vmSetting.strUndoRealtimeEditHotkey = string.Empty;
                    }
                    return;

                case "btnResetMicSpeak":
                    {
                        string strUndoKey = vmSetting.strUndoMicSpeakHotkey;
                        if (string.IsNullOrEmpty(strUndoKey))
                        {
                            return;
                        }
                        vmSetting.strMicSpeak = strUndoKey;
                        regConfig.Write(strHotKeyKey, "MicSpeakHotkey", strUndoKey);
                        CRecMain.Singleton.SetHotkey(CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());
                        vmSetting.bHotKeyIsChanged = false;
                        vmSetting.strUndoMicSpeakHotkey = string.Empty;
                    }
                    return;

                // Unrecognised parameters are ignored.
                default:
                    return;
            }
        }
    }
}
