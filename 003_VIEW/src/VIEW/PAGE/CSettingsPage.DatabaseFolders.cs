/*
 * Handles the database-folder, stream-profile, update-check and privacy-link actions of the
 * settings page, keeping CRecMain.Singleton.vmSettingPage in step with commands sent through
 * CMgrControllayer. Choosing a folder is a loop between OpenFileDialog and ShowFolderStateMsgWin.
 * A folder that is missing or fails a write/read-back test raises a prompt, and confirming that
 * prompt reopens the picker. Add, copy, move and remove each send a manager command and then
 * change obcDatabase or lbSelectedDatabase only when that step is taken. Each Check method shows a
 * confirmation MessageWindow and passes the button pressed to its Handle method.
 */
using VelvaVan;
using InfoTracker;
using MgrControllayer;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO.Compression;
using System.Diagnostics;
using System.Reflection;
using VIEW.WINDOW;
using System.Threading;
using VIEWMODELS.VMPARAMETER;
using VIEWMODELS.VIEWMODEL;
using Controllayer;
using SETTINGPAGE.SELFDEFINE.ITEMS;

namespace VIEW.PAGE
{
    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Rebuilds the stream-profile combobox items from the given StreamProfileViewModel's
        /// obcProfile. The profile button is enabled only when the list is not empty and the
        /// selected profile is not "Default Profile". When the button ends up disabled,
        /// cbbxStreamProfile keeps whatever value it had before.
        /// </summary>
        private void RefreshStreamProfile(object objDeviceInfo)
        {
            CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Clear();
            foreach (var item in (objDeviceInfo as StreamProfileViewModel).obcProfile)
            {
                CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Add(item);
            }
			if (CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count != 0)
            {
                // The comparison ignores case, so a selection shown as "default profile" also
                // disables the button.
                string strGetData = (objDeviceInfo as StreamProfileViewModel).cbbxProfile.Content.ToString();
                if (String.Compare("Default Profile", strGetData, true) == 0)
                {
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                    return;
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;
                    CRecMain.Singleton.vmSettingPage.cbbxStreamProfile = (objDeviceInfo as StreamProfileViewModel).cbbxProfile;
                }
            }
            else
            {
                CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                return;
            }
        }
        /// <summary>
        /// Asks the user to confirm removal and passes the pressed button to HandleDBRemoveEvent,
        /// which does the actual removal.
        /// </summary>
        private void CheckRemove(string strPath)
        {
            MessageWindow win = new MessageWindow(MessageWindow.MessageType.INFO);
            win.SetTitle(TryFindResource("LAB_DATABASE_REMOVE_MEG_TITLE") as string);
            win.SetMessageContent(TryFindResource("LAB_DATABASE_REMOVE_MEG_CONTENT") as string,"");
            win.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_DATABASE_CANCEL") as string, TryFindResource("LAB_DATABASE_REMOVE") as string,"");
            win.Owner = Application.Current.MainWindow;
            win.Focus();
            MessageWindow.Button emBtn = win.ShowDialogEx();
            HandleDBRemoveEvent(emBtn, strPath);
        }

        /// <summary>
        /// Only CENTER removes the database; any other button, including NONE, leaves everything
        /// unchanged.
        /// </summary>
        private void HandleDBRemoveEvent(MessageWindow.Button emBtn, string strPath)
        {
            switch (emBtn)
            {
                case MessageWindow.Button.CENTER:
                    // The command's return value is not checked, so the list entry is removed and
                    // the done dialog shown whatever the manager reports.
                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_REMOVE_DATABASE, strPath,false);
					// Removes the current selection rather than an entry looked up by strPath, so
					// callers are expected to pass the selected database's path.
					CRecMain.Singleton.vmSettingPage.obcDatabase.Remove(CRecMain.Singleton.vmSettingPage.lbSelectedDatabase);		
                    MessageWindow win = new MessageWindow(MessageWindow.MessageType.DONE);
                    win.SetTitle(TryFindResource("LAB_DATABASE_REMOVE_COMPLETE_TITLE") as string);
                    win.SetMessageContent(strPath + " " + TryFindResource("LAB_DATABASE_REMOVE_COMPLETE_CONTENT"), "");
                    win.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as string, "","");
                    win.Owner = Application.Current.MainWindow;
                    win.Focus();
                    win.ShowDialog();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns the chosen folder once it exists and passes a write/read-back test, or "" when
        /// the user cancels. When a check fails, the result comes from ShowFolderStateMsgWin, which
        /// may reopen this picker. The returned path can therefore be a different, re-picked
        /// folder.
        /// </summary>
        private string OpenFileDialog()
        {
            string strselectedPath = "";
            using (OpenFolderDialog folderDlg = new OpenFolderDialog((TryFindResource("LAB_FOLDER_BROWSER_TITLE") as string)))
            {
                // The dialog result is compared by its string form, so only a result named "OK"
                // counts as a selection.
                if (folderDlg.ShowDialog().ToString().Equals("OK"))
                {
                    strselectedPath = folderDlg.Path;
                }
            }
            //Can't Find folder
            if (!String.IsNullOrEmpty(strselectedPath))
            {
                if (!Directory.Exists(strselectedPath))
                {
                    return ShowFolderStateMsgWin(FolderState.NOTEXIST);
                }
                //write RW permission test
                StreamReader sr = null;
                StreamWriter sw = null;
                try
                {
                    // Any leftover test file is deleted first so the write below starts from a
                    // missing file.
                    if (File.Exists(strselectedPath + "\\DorteRoTmp.txt"))
                    {
                        File.Delete(strselectedPath + "\\DorteRoTmp.txt");
                    }

                    // Writes the marker text, overwriting rather than appending. A failure at any
                    // point in this block is treated as a protected folder.
                    using (sw = new StreamWriter((strselectedPath + "\\DorteRoTmp.txt"), false)) 
                    {
                       sw.Write("test write");
                    }
                }      
                catch (Exception)
                {
                    // The caller receives whatever folder the user picks from the PROTECT prompt,
                    // or "" if they decline.
                    return ShowFolderStateMsgWin(FolderState.PROTECT);
                } 
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }

                try
                {
                    // Reads the test file back. Any line that differs from the marker also counts
                    // as a protected folder.
                    sr = File.OpenText(strselectedPath + "\\DorteRoTmp.txt");
                    string strChect = "";
                    while ((strChect = sr.ReadLine()) != null)
                    {
                        int nResult = String.Compare(strChect, "test write");
                        if (nResult != 0)
                        {
                            // Replaces the path being checked with the result of the re-prompt;
                            // reading continues over the remaining lines.
                            strselectedPath = ShowFolderStateMsgWin(FolderState.PROTECT);
                        }
                    }
                }
                catch
                {
                    //close readfile
                    if (sr != null)
                        sr.Close();
                    
                    if (File.Exists(strselectedPath + "\\DorteRoTmp.txt"))
                    {   //delete testfile
                        File.Delete(strselectedPath + "\\DorteRoTmp.txt");
                    }
                    // A read failure closes the reader and deletes the test file before prompting,
                    // the same as a content mismatch.
                    strselectedPath = ShowFolderStateMsgWin(FolderState.PROTECT);
                }
                finally
                {
                    // On the success path, closing and deleting here leaves the chosen folder
                    // without the test file.
                    if (sr != null)
                        sr.Close();

                    //delete testfile
                    if (File.Exists(strselectedPath + "\\DorteRoTmp.txt"))
                    {
                        File.Delete(strselectedPath + "\\DorteRoTmp.txt");
                    }
                }
            }
            return strselectedPath;
        }
        /// <summary>
        /// Shows the message for a not-found or write-protected folder. When the user presses
        /// CENTER (confirm), it reopens the folder picker and returns that result; otherwise it
        /// returns "". Each failed pick adds one more nested OpenFileDialog/ShowFolderStateMsgWin
        /// call until a folder passes or the user backs out.
        /// </summary>
        private string ShowFolderStateMsgWin(FolderState emState)
        {
            string strPath = "";
            // NONE stays in place for any state without a case, so an unknown state returns ""
            // without showing a dialog.
            MessageWindow.Button emBtn= MessageWindow.Button.NONE;
            switch (emState)
            {
                case FolderState.NOTEXIST:
                    MessageWindow win1 = new MessageWindow(MessageWindow.MessageType.INFO);
					win1.SetTitle(TryFindResource("LAB_DATABASE_FOLDER_NOTEXIST_TITLE") as string);
                    win1.SetMessageContent(TryFindResource("LAB_DATABASE_FOLDER_NOTEXIST_CONTENT") as string,"");
                    win1.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_DATABASE_CONFIRM") as string,"");
                    win1.Owner = Application.Current.MainWindow;
                    win1.Focus();
                    emBtn = win1.ShowDialogEx();
                    break;
                case FolderState.PROTECT:
                    MessageWindow win2 = new MessageWindow(MessageWindow.MessageType.INFO);
                    win2.SetTitle(TryFindResource("LAB_DATABASE_FOLDER_PROTECT_TITLE") as string);
                    win2.SetMessageContent(TryFindResource("LAB_DATABASE_FOLDER_PROTECT_CONTENT") as string,"");
                    win2.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_DATABASE_CONFIRM") as string,"");
                    win2.Owner = Application.Current.MainWindow;
                    win2.Focus();
                    emBtn = win2.ShowDialogEx();
                    break;
                default:
                    break;
            }

            if(MessageWindow.Button.CENTER == emBtn)
            {
                strPath = OpenFileDialog();
            }
            return strPath;
        }
        /// <summary>
        /// Sends the copy command and, only when it reports success, lists the destination as a new
        /// database entry, selects it and shows the completion dialog. A failed copy shows nothing
        /// and leaves the list unchanged.
        /// </summary>
        private void HandleDBCopyEvent(string strSrcPath , string strDestPath)
        {
			bool bSucc = CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_COPY_DATABASE, strSrcPath, strDestPath);
			if (bSucc)
			{
                var data = new DataBaseItem();
                data.strPath = strDestPath;
                // Relative icon path used for every database entry this page creates.
                data.Img = "\\RESOURCE\\IMAGE\\SETTING_PAGE\\setting_icon_database.png";
                CRecMain.Singleton.vmSettingPage.obcDatabase.Add(data);
                CRecMain.Singleton.vmSettingPage.lbSelectedDatabase = data;

                MessageWindow win = new MessageWindow(MessageWindow.MessageType.DONE);
                win.SetTitle(TryFindResource("LAB_DATABASE_COPY_COMPLETE_TITLE") as string);
                win.SetMessageContent(TryFindResource("LAB_DATABASE_COPY_COMPLETE_CONTENT") as string,"");
                win.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as string,"","");
				win.Owner = Application.Current.MainWindow;
                win.Focus();
                win.ShowDialog();
            }
        }
        /// <summary>
        /// Same flow as HandleDBCopyEvent, but with the create command for a single path. Here the
        /// new entry is selected before it is added to obcDatabase rather than after.
        /// </summary>
        private void HandleDBAddEvent(string strPath)
        {
            bool bSucc = CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strPath);
            if (bSucc)
            {
                var data = new DataBaseItem();
                data.strPath = strPath;
                data.Img = "\\RESOURCE\\IMAGE\\SETTING_PAGE\\setting_icon_database.png";
                CRecMain.Singleton.vmSettingPage.lbSelectedDatabase = data;
                CRecMain.Singleton.vmSettingPage.obcDatabase.Add(data);

                MessageWindow win = new MessageWindow(MessageWindow.MessageType.DONE);
                win.SetTitle(TryFindResource("LAB_DATABASE_ADD_COMPLETE_TITLE") as string);
                // The created path is appended to the localized message text so the user sees
                // which folder was added.
                win.SetMessageContent((TryFindResource("LAB_DATABASE_ADD_COMPLETE_CONTENT") as string) + " " + strPath,"");
                win.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as string,"","");
                win.Owner = Application.Current.MainWindow;
                win.Focus();
                win.ShowDialog();
            }
        }
        /// <summary>
        /// Offers three choices for moving the database; the pressed button goes to
        /// HandleDBMoveEvent.
        /// </summary>
        private void CheckDBMove(string strSrcePath ,string strDestPath)
        {
            MessageWindow win = new MessageWindow(MessageWindow.MessageType.INFO);
            win.SetTitle(TryFindResource("LAB_DATABASE_MOVE_MEG_TITLE") as string);
            win.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_MEG_CONTENT") as string,"");
            win.SetBtn(MessageWindow.ButtonNum.THREE, TryFindResource("LAB_DATABASE_CANCEL") as string, TryFindResource("LAB_DATABASE_MOVE_AND_DELETE") as string, TryFindResource("LAB_DATABASE_MOVE") as string);
            win.Owner = Application.Current.MainWindow;
            win.Focus();
            MessageWindow.Button emBtn = win.ShowDialogEx();
            HandleDBMoveEvent(emBtn ,strSrcePath , strDestPath);
        }
        /// <summary>
        /// LEFT moves the database and keeps the source (flag false). CENTER asks a second
        /// confirmation and moves with the flag true. Any other button does nothing. After a
        /// successful move, the selected entry's strPath is changed in place to the destination,
        /// not replaced by a new item.
        /// </summary>
        private void HandleDBMoveEvent(MessageWindow.Button emBtn , string strSrcePath, string strDestPath)
        {
            switch (emBtn)
            {
                case MessageWindow.Button.LEFT:
                    // This plain message box must be dismissed before the move command is sent.
                    MessageBox.Show("MOVE...");
					bool bMoveS = CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_MOVE_DATABASE, strSrcePath, strDestPath, false);
                    if (bMoveS)
                    {
                        CRecMain.Singleton.vmSettingPage.lbSelectedDatabase.strPath = strDestPath;
                        MessageWindow winTest = new MessageWindow(MessageWindow.MessageType.DONE);
                        winTest.SetTitle(TryFindResource("LAB_DATABASE_MOVE_COMPLETE_TITLE") as string);
                        winTest.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_COMPLETE_CONTENT") as string,"");
                        winTest.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as string,"","");
                        winTest.Owner = Application.Current.MainWindow;
                        winTest.Focus();
                        winTest.ShowDialog();
                    }
                    break;
                case MessageWindow.Button.CENTER:
                    MessageWindow winDel = new MessageWindow(MessageWindow.MessageType.INFO);
                    winDel.SetTitle(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_MEG_TITLE") as string);
                    winDel.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_MEG_CONTENT") as string,"");
                    winDel.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_DATABASE_CANCEL") as string, TryFindResource("LAB_DATABASE_CONFIRM") as string, "");
                    winDel.Owner = Application.Current.MainWindow;
                    winDel.Focus();
                    // In this second dialog, CENTER confirms the move-and-delete and LEFT goes
                    // back to the three-choice prompt; any other button ends the action.
                    MessageWindow.Button emBtnDel = winDel.ShowDialogEx();
                    if (MessageWindow.Button.CENTER == emBtnDel)
                    {
                        MessageBox.Show("DELETE...");
						// bMoveS was declared in the LEFT section; switch sections share one
						// scope, so it is assigned and reused here.
						bMoveS = CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_MOVE_DATABASE, strSrcePath, strDestPath, true);
                        if (bMoveS)
                        {
                            CRecMain.Singleton.vmSettingPage.lbSelectedDatabase.strPath = strDestPath;
                            MessageWindow winTest = new MessageWindow(MessageWindow.MessageType.DONE);
                            winTest.SetTitle(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_COMPLETE_TITLE") as string);
                            winTest.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_COMPLETE_CONTENT") as string,"");
                            winTest.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as string,"","");
                            winTest.Owner = Application.Current.MainWindow;
                            winTest.Focus();
                            winTest.ShowDialog();
                        }
                    }
                    else if(MessageWindow.Button.LEFT == emBtnDel)
                    {
                        // Reopens the three-choice prompt, which calls this handler again, so the
                        // user can go back and forth until they move or cancel.
                        CheckDBMove(strSrcePath ,strDestPath);
                    }     
                    break;
            }
        }
        /// <summary>
        /// True when the last backslash-separated segment is "RECentral", ignoring case.
        /// "D:\Data\recentral" gives true, while "D:\Data\RECentral\" ends in an empty segment and
        /// gives false.
        /// </summary>
        private bool RECentralFolderExist(string _strPath)
        {
            bool bExist = false;
            string[] TmpSplit = _strPath.Split('\\');
            if (String.Compare(TmpSplit[TmpSplit.Length - 1], @"RECentral", true) == 0)
                bExist = true;
            return bExist;
        }
        /// <summary>
        /// Asks the manager for the known database folders and reports whether _strPath matches one
        /// of them, ignoring case.
        /// </summary>
        private bool CheckDBExist(string _strPath)
        {
            bool bExist = false;
            object listDBPath = new List<string>();
            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_FOLDER_LIST, ref listDBPath);
            // The list comes back as object, so it is enumerated through dynamic. Each element
            // must convert to string, or the loop throws at run time.
            foreach (string strCheck in (dynamic)listDBPath)
            {
                if (String.Compare(strCheck, _strPath, true) == 0)
                    bExist = true;
            }
            return bExist;
        }
		/// <summary>
		/// Handles the update button. It first records an analytics event, and any error from that
		/// is swallowed so the update check always runs. The result is one of three states: no
		/// network, update found (the list has entries), or no update needed.
		/// </summary>
		private void OnClick_btnAPUpdate(object sender, RoutedEventArgs e)
		{
            #region --- Ga log ---
            try
            {
                CControllayer.Singleton.Ga4Controller.SendGaFunction(
                    Controllayer.USER_COLLECT_API.GA_FUNCTION_ACTION.GA_FUNCTION_ACTION_UTILIZATION,
                    Controllayer.USER_COLLECT_API.GA_FUNCTION_DETIAL.GA_FUNCTION_DETIAL_SETTING_ON);
            }
            catch
            {

            }
			#endregion

			UpdateError emStatus = UpdateError.UpdateNeedless;
            // The update list is emptied on every click, so entries from an earlier check never
            // carry over.
            CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Clear();

            if (!CRecMain.CheckInternetConnection())
                emStatus = UpdateError.NetworkUnresponsive;
            else
            {
                //for check update , it is must different language .
                String strCulture = "en-US";
                // The culture from the registry wins; the system's current culture is used only
                // when no culture is stored there.
                CREG_USER_CULTURE Regsetting = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo();
                if (Regsetting != null && Regsetting.strCulture != null)
                {
                    strCulture = Regsetting.strCulture;
                }
                else
                {
                    // A culture converts to its name, such as "zh-CN", which matches "zh-cn" below
                    // since that comparison ignores case.
                    strCulture = Convert.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }


                ReturnDetialInfo detailInfo = CRecMain.Singleton.UpdateChecker2.GetNewestApDetail();
                if (detailInfo != null)
                {
                    AVerUpdateInfoEx ApUpdateInfo = new AVerUpdateInfoEx();
                    // Uses the executing assembly's full display name, which includes its version,
                    // as the entry's name.
                    ApUpdateInfo.InfoName = System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString();
                    ApUpdateInfo.ReleaseDate = detailInfo.show_date;
                    ApUpdateInfo.NewVersion = detailInfo.version;
                    ApUpdateInfo.ReleaseNote = detailInfo.description;
                    // The culture only picks the link: "zh-cn" gets download_ftp, and every other
                    // culture gets download_global.
                    ApUpdateInfo.DownloadLink = String.Equals(strCulture, "zh-cn", StringComparison.InvariantCultureIgnoreCase) ? detailInfo.download_ftp : detailInfo.download_global;
                    ApUpdateInfo.IsNotify = true;
                    ApUpdateInfo.IsBeta = false;
                    ApUpdateInfo.InfoType = UpdateType.AP_CHECK;
                    ApUpdateInfo.UpdateLink = "https://www.vendor.example";
                    // An entry with the same name, link and version is not added a second time.
                    if (!CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Exists(x => x.InfoName == ApUpdateInfo.InfoName && x.DownloadLink == ApUpdateInfo.DownloadLink && x.NewVersion == ApUpdateInfo.NewVersion))
                        CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Add(ApUpdateInfo);
                }

                if (CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx != null && CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Count > 0)
                    emStatus = UpdateError.UpdateNotification;
            }

            // While bCheckUpdate is true, the click shows the update result in the app. Otherwise
            // it opens a web page and sets bCheckUpdate back to true.
            if (CRecMain.Singleton.vmSettingPage.bCheckUpdate)
			{
                if (UpdateError.UpdateNeedless != emStatus)
                {
                    // Covers both the no-network and update-found states.
                    CRecMain.Singleton.ShowUpdateMessage(emStatus);
                }
                else
                {
                    bool? bShowNotify = CRecMain.Singleton.ShowUpdateNotificationEx();
                    // The dialog's answer is stored in bCheckUpdate only when it returned a value
                    // and exactly one update entry exists.
                    if (bShowNotify != null && CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Count == 1)
                        CRecMain.Singleton.vmSettingPage.bCheckUpdate = bShowNotify.Value;
                }
			}
			else
            {
				try
				{
                    string strUpdateWeb = "";
                    // A network error or a found update opens the official website. When no update
                    // is needed but an entry exists, the first entry's download link is opened
                    // instead.
                    if (UpdateError.UpdateNeedless != emStatus)
                    {
                        strUpdateWeb = CRecMain.Singleton.GetOfficialWebsite();
                    }
                    else if (CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx != null && CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx.Count > 0)
                    {
                        strUpdateWeb = CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx[0].DownloadLink;
                    }
					if (!string.IsNullOrWhiteSpace(strUpdateWeb))
					{
						System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strUpdateWeb));
					}
				}
				catch (Exception ex)
                {
                    CAVerDebug.Log(ex.Message);
                }

                // Runs even if opening the page failed, so the next click goes back to the in-app
                // update check.
                CRecMain.Singleton.vmSettingPage.bCheckUpdate = true;
                ((CRecMainWindow)Application.Current.MainWindow).ShowHotNews(false);
            }
		}
		private void OntbLearnMoreClick(object sender, RoutedEventArgs e)
		{
			try
			{
                // Opens the privacy page through the shell; a failure is only logged.
                System.Diagnostics.Process.Start("https://www.vendor.example/software_privacy");
			}
			catch (Exception ex)
			{
                CAVerDebug.Log(ex.Message);
			}
		}
		private void OnTabLoaded(object sender, RoutedEventArgs e)
		{
			// GetDeviceInfo runs off the UI thread so loading the tab does not wait for it. As a
			// background thread, it does not keep the process alive at exit. Start() passes null
			// as the unused lambda argument.
			System.Threading.Thread T = new System.Threading.Thread((object o) => GetDeviceInfo()) { IsBackground = true, Name = "OnTabLoaded" };
			T.IsBackground = true;
			T.Name = "OnTabLoaded";
			T.Start();
		}
	}
}
