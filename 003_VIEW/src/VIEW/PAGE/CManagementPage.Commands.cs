/*
 * Handles the management page's routed commands. Button clicks arrive in OnButtonClickCommand and
 * context-menu choices arrive in OnPopupCommand, and each dispatches on the string form of the
 * command parameter. Both read the current selection from FileListView and open modal windows
 * owned by the application's main window. They push changes to the database through
 * CMgrControllayer commands, or to the page view model reached through CRecMain.Singleton. The
 * popup handler forwards its sharing cases to the button handler, so both menus share one path for
 * authorization and share dialogs, while rename and delete first ask UploadWnd about upload tasks
 * for the selected paths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;
using MgrControllayer;
using MgrControllayer.SharedSDKParam;
using HCControlLibrary;
using InfoTracker;
using DorteRo;
using RECentral;
using Controllayer.USER_COLLECT_API;
using Controllayer;

namespace VIEW.PAGE
{
    /// <summary>
    /// CManagementPage.xaml 的互動邏輯
    /// </summary>
    public partial class CManagementPage : Page
    {
        /// <summary>
        /// Button command handler. A null argument or a null parameter ends it at once. The
        /// parameter's ToString value chooses the case, so an unmatched string falls through the
        /// switch and does nothing. Every case returns on its own, so no case runs into another.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (null == e)
            {
                return;
            }

            if (null == e.Parameter)
            {
                return;
            }

            // btn is null whenever the command did not originate from a Button. Only the Edit case
            // depends on it, and in that situation Edit silently does nothing.
            Button btn = e.OriginalSource as Button;
            string param = e.Parameter.ToString();

            switch (param)
            {
                case "Filter":
                    {
                        // Opens the filter dialog modally, owned by the main window. The handler
                        // waits here until the dialog closes.
                        new FileFilterWindow() { Owner = System.Windows.Application.Current.MainWindow }.ShowDialog();
                    }
                    return;
                // Opens a media profile window for every selected item that has a database record,
                // one after another in selection order. For example, three selected files give
                // three modal dialogs in a row. Items without a dbFile are skipped. The item's own
                // view model goes into each window along with its profile name.
                case "Edit":
                    if (null != btn)
                    {
                        foreach (FileInfoViewModel item in FileListView.SelectedItems)
                        {
                            if (null != item)
                            {
                                if(null != item.dbFile)
                                {
                                    new MediaProfileWindow(item.dbFile.MediaProfileName, item) { Owner = System.Windows.Application.Current.MainWindow }.ShowDialog();
                                }
                            }
                        }
                    }
                    return;
                case "Folder":
                    // Folder creation is delegated entirely to CreateNewFolder.
                    CreateNewFolder();
                    return;
                // Back is accepted but returns without any action.
                case "Back":
                    return;
                case "Share":
                    {
                        // Sharing needs a command source. It then needs exactly one selected file:
                        // zero or several selections return silently and leave the share selection
                        // hidden.
                        if(null == e.OriginalSource)
                        {
                            return;
                        }
                        int index = FileListView.SelectedItems.Count;
                        if (1 != index)
                        {
                            return;
                        }
                        foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                        {
                            if (null != fileItem)
                            {
                                // The extension test ignores case, so ".JPG" and ".Png" count as
                                // images. Images get the Twitter label in the first slot and a
                                // collapsed third button. Any other extension turns the third
                                // button into a visible YouTube entry instead.
                                if ((String.Compare(fileItem.strExtension, ".jpg", true) == 0) || (String.Compare(fileItem.strExtension, ".jpeg", true) == 0) || (String.Compare(fileItem.strExtension, ".png", true) == 0))
                                {
                                    CRecMain.Singleton.vmManagementPage.strShareWeb1 = this.TryFindResource("LAB_TWITTER") as string;
                                    btnShareWeb3.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    btnShareWeb3.ShareWebIconType = MSShareWebButton.SHARE_WEB_ICON_TYPE.YOUTUBE;
                                    CRecMain.Singleton.vmManagementPage.strShareWeb3 = this.TryFindResource("LAB_YOUTUBE") as string;
                                    btnShareWeb3.Visibility = Visibility.Visible;
                                }

                                // The Facebook label always fills the second slot, whatever the
                                // file type.
                                CRecMain.Singleton.vmManagementPage.strShareWeb2 = this.TryFindResource("LAB_FACEBOOK") as string;

                                // Setting this view-model flag shows the share selection. The loop
                                // breaks after the first non-null item, which is the only one
                                // because the count was checked above.
                                CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = true;
                                break;
                            }
                        }

                        // Reports a share-option usage event through Ga4Controller. A failure is
                        // only logged, and the case still returns normally.
                        try
                        {
                            CControllayer.Singleton.Ga4Controller.SendGaFunction(GA_FUNCTION_ACTION.GA_ACTION_USR_LIB, GA_FUNCTION_DETIAL.GA_USR_LIB_SHARE_OPTIONC, -1, -1, "", "", -1);
                        }
                        catch (Exception ex)
                        {
                            DorviTecDebug.Log(ex.Message);
                        }
                    }
                    return;
                case "Stop":
                    {
                        // Stop, ReStart and Cancel follow the same pattern: run one upload
                        // operation, then refresh the total progress. If the operation throws, the
                        // refresh is skipped and the case returns quietly.
                        try
                        {
                            StopUpload();
                            OnUpdateTotalProcess();
                        }
                        catch(Exception ex)
                        {
                        }
                    }
                    return;
                case "ReStart":
                    {
                        try
                        {
                            ReUpload();
                            OnUpdateTotalProcess();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    return;
                case "Cancel":
                    {
                        try
                        {
                            DeleteUpload();
                            OnUpdateTotalProcess();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    return;
                case "Facebook":
                    {
                        // When the view model has Facebook disabled, a warning explains why
                        // instead of sharing. Duration is in seconds and is compared with 20
                        // minutes (1200 s). A 1500 s clip picks the too-long texts; a 900 s clip
                        // picks the too-large texts. With no selected file view model or record,
                        // title and content stay empty, but the dialog is still shown.
                        if (!CRecMain.Singleton.vmManagementPage.bEnableBtnFB)
                        {
                            String title = "";
                            String content = "";
                            if ((null != CRecMain.Singleton.vmManagementPage.vmSelectedFileInfoVM) && (null != CRecMain.Singleton.vmManagementPage.vmSelectedFileInfoVM.dbFile))
                            {
                                if (TimeSpan.FromSeconds(CRecMain.Singleton.vmManagementPage.vmSelectedFileInfoVM.dbFile.Duration) > TimeSpan.FromMinutes(20))
                                {
                                    content = this.TryFindResource("LAB_MSG_VIDEO_TOOLONG") as string; ;
                                    title = this.TryFindResource("LAB_TITLE_VIDEO_TOOLONG") as string; ;
                                }
                                else
                                {
                                    content = this.TryFindResource("LAB_MSG_VIDEO_TOOLARGE") as string; ;
                                    title = this.TryFindResource("LAB_TITLE_VIDEO_TOOLARGE") as string; ;
                                }
                            }

                            MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                            MsgWnd.SetTitle(title);
                            MsgWnd.SetMessageContent(content, "");
                            // A one-button dialog with the OK label. Its result is not inspected;
                            // the case returns after it closes.
                            MsgWnd.SetBtn(MessageWindow.ButtonNum.ONE, this.TryFindResource("LAB_OK") as string, "", "");
                            MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                            MsgWnd.ShowDialogEx();
                            return;
                        }
                        else
                        {
                            // Hides the share selection before any authorization or upload dialog
                            // appears.
                            CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = false;

                            if (null == e.OriginalSource)
                            {
                                return;
                            }

                            foreach (FileInfoViewModel item in FileListView.SelectedItems)
                            {
                                if (null != item)
                                {
                                    // Stored authorization from the registry is tried first. Only
                                    // when that fails is the user shown a reminder and sent
                                    // through web authorization. If both fail, the loop moves on
                                    // to the next selected item and tries again for it.
                                    bool outBool = GetOauthFromRegAndSetToSdk(GARVIDEX_SHARED_WEB.FACEBOOK);
                                    if (outBool == false)
                                    {
                                        MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.INFO);

                                        String title = this.TryFindResource("LAB_OAUTH_REMIND_TITLE") as string;
                                        String content = this.TryFindResource("LAB_OAUTH_REMIND_MSG") as string;

                                        MsgWnd.SetTitle(title);
                                        MsgWnd.SetMessageContent(content, "");
                                        MsgWnd.SetBtn(MessageWindow.ButtonNum.ONE, this.TryFindResource("LAB_OK") as string, "", "");
                                        MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                                        MsgWnd.ShowDialogEx();

                                        outBool = GetOauthFromWeb(GARVIDEX_SHARED_WEB.FACEBOOK);
                                    }
                                    if (outBool)
                                    {
                                        FacebookWindow facebook;
                                        // The same case-insensitive image test as in Share chooses
                                        // between the photo and the video upload layout of the
                                        // Facebook window.
                                        if ((String.Compare(item.strExtension, ".jpg", true) == 0) || (String.Compare(item.strExtension, ".jpeg", true) == 0) || (String.Compare(item.strExtension, ".png", true) == 0))
                                        {
                                            facebook = new FacebookWindow(item.strFileFullPath, FacebookWindow.GARVIDEX_FACEBOOK_UPLOAD_UI.PHOTO, item);
                                        }
                                        else
                                        {
                                            facebook = new FacebookWindow(item.strFileFullPath, FacebookWindow.GARVIDEX_FACEBOOK_UPLOAD_UI.VIDEO, item);
                                        }
                                        facebook.Owner = System.Windows.Application.Current.MainWindow;
                                        facebook.Focus();
                                        // ShowDialogEx blocks until the Facebook window closes and
                                        // returns which button ended it.
                                        FacebookWindow.Button resultButton = facebook.ShowDialogEx();
                                        switch (resultButton)
                                        {
                                            case FacebookWindow.Button.CANCEL:
                                                break;

                                            // Only a SHARE result refreshes the uploading list and
                                            // the total progress. Cancel or any other result
                                            // leaves them untouched.
                                            case FacebookWindow.Button.SHARE:
                                                OnUpdateUploading();
                                                OnUpdateTotalProcess();
                                                break;
                                            default:
                                                break;
                                        }
                                        // Once one item has had its dialog, the loop ends. So each
                                        // command shares at most one file, even when several are
                                        // selected.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    return;
                // Both spellings land here. The popup handler forwards "Youtube" to this case.
                case "YouTube":
                case "Youtube":
                    {
                        try
                        {
                            // The reminder dialog is built inside a delegate passed to
                            // InvokeIfNecessary. Exceptions inside the delegate are discarded,
                            // while an exception from the call itself is logged.
                            CRecMain.Singleton.InvokeIfNecessary(true, () =>
                            {
                                try
                                {
                                    MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.SHARE_INFO);

                                    String title = System.Windows.Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_UPLOAD") as string;
                                    MsgWnd.SetTitle(title);

                                    String content1 = System.Windows.Application.Current.TryFindResource("LAB_YOUTUBE_UPLOAD_DES01") as string;
                                    String content2 = System.Windows.Application.Current.TryFindResource("LAB_YOUTUBE_UPLOAD_DES02") as string;
                                    MsgWnd.SetMessageContent(content1, content2);

                                    // FindResource is used here, unlike the TryFindResource
                                    // lookups elsewhere. A missing key throws, and the empty catch
                                    // around the delegate absorbs that exception.
                                    String strOK = System.Windows.Application.Current.FindResource("LAB_OK").ToString();
                                    String strCancel = System.Windows.Application.Current.FindResource("LAB_CANCEL").ToString();

                                    MsgWnd.SetBtn(MessageWindow.ButtonNum.ONE, strOK, "", "");
                                    MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                                    MessageWindow.Button msgResult = MsgWnd.ShowDialogEx();
                                    // The dialog has one button. Only a LEFT result starts a
                                    // process with the upload page address; any other result
                                    // closes without opening anything.
                                    if (msgResult == MessageWindow.Button.LEFT)
                                    {
                                        Process.Start(@"https://www.youtube.com/upload");
                                    }
                                }
                                catch
                                {
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            CAVerDebug.Log(ex.Message);
                        }


                    }
                    return;
                case "Twitter":
                    {
                        // Twitter follows the Facebook path, but it has no enable check and no
                        // reminder dialog before web authorization.
                        CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = false;

                        if (null == e.OriginalSource)
                        {
                            return;
                        }

                        foreach (FileInfoViewModel item in FileListView.SelectedItems)
                        {
                            if (null != item)
                            {

                                // A stored token is tried first and web authorization second. When
                                // both fail for an item, the next selected item is tried.
                                bool outBool = GetOauthFromRegAndSetToSdk(GARVIDEX_SHARED_WEB.TWITTER);
                                if (outBool == false)
                                {
                                    outBool = GetOauthFromWeb(GARVIDEX_SHARED_WEB.TWITTER);
                                }

                                if (outBool)
                                {
                                    // The window receives both the full path and the view model of
                                    // the selected file.
                                    TwitterWindow twitter = new TwitterWindow(item.strFileFullPath,item);
                                    twitter.Owner = System.Windows.Application.Current.MainWindow;
                                    twitter.Focus();
                                    TwitterWindow.Button resultButton = twitter.ShowDialogEx();
                                    switch (resultButton)
                                    {
                                        case TwitterWindow.Button.CANCEL:
                                            break;

                                        // Only SHARE refreshes the uploading list and the total
                                        // progress. The break after the switch limits the command
                                        // to one shared file.
                                        case TwitterWindow.Button.SHARE:
                                            OnUpdateUploading();
                                            OnUpdateTotalProcess();
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                }
                            }
                        }

                    }
                    return;
            }
        }

        /// <summary>
        /// Context-menu command handler with the same null guards. The whole dispatch sits inside a
        /// try, so an exception in any case ends the command with no further steps.
        /// </summary>
        private void OnPopupCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (null == e)
            {
                return;
            }

            if (null == e.Parameter)
            {
                return;
            }

            try
            {
                String param = e.Parameter.ToString();

                // StateList is emptied before every command, so the upload-task lookups below
                // begin from an empty list.
                StateList.Clear();
                switch (param)
                {
                    case "Playback":
                        // Playback requires exactly one selection and a file that still exists on
                        // disk. A missing path ends silently, and a failure to start a process is
                        // logged.
                        if (this.FileListView.SelectedItems.Count == 1)
                        {
                            foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                            {
                                if (FileListView.SelectedItems.Contains(fileItem))
                                {
                                    if (!File.Exists(fileItem.strFileFullPath))
                                    {
                                        break;
                                    }

                                    try
                                    {
                                        // Starts a process with the file's full path.
                                        System.Diagnostics.Process.Start(fileItem.strFileFullPath);
                                        break;
                                    }
                                    catch (Exception ec)
                                    {
                                        CAVerDebug.Log(ec.Message);
                                        break;
                                    }
                                }

                            }
                        }
                        break;
                    case "FileRename":
                        {
                            // Before renaming, the upload tasks for the selected path are checked.
                            // Any task whose state is neither 3 nor 4 shows the rename error and
                            // blocks the rename. For example, states {3, 4} allow it, while {3, 1}
                            // block it.
                            bool isRenameError = false;
                            bool isBreak = false;
                            if (this.FileListView.SelectedItems.Count == 1)
                            {
                                foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                                {
                                    // GetUploadTaskStatus fills StateList through the ref
                                    // parameter for this file's path.
                                    UploadWnd.GetUploadTaskStatus(fileItem.strFileFullPath, ref StateList);
                                    if (0 < StateList.Count)
                                    {
                                        foreach (UploadTask uploadTask in StateList)
                                        {
                                            if ((3 != uploadTask.UploadState) && (4 != uploadTask.UploadState))
                                            {
                                                isRenameError = true;
                                                isBreak = true;
                                                MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                                                MsgWnd.SetTitle(this.TryFindResource("LAB_TITLE_RENAME_ERROR") as string);
                                                MsgWnd.SetMessageContent(this.TryFindResource("LAB_MSG_RENAME_ERROR") as string, "");
                                                MsgWnd.SetBtn(MessageWindow.ButtonNum.ONE, this.TryFindResource("LAB_OK") as string, "", "");
                                                MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                                                MsgWnd.ShowDialogEx();
                                                break;
                                            }
                                        }
                                        if (isBreak)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // Leaves the whole handler unless exactly one file is selected and no
                            // upload task blocked it.
                            if (true == isRenameError || 1 != this.FileListView.SelectedItems.Count)
                            {
                                return;
                            }
                        }
                        foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                        {
                            if (FileListView.SelectedItems.Contains(fileItem))
                            {
                                if (null != RenameWindow)
                                {
                                    RenameWindow.Close();
                                }
                                // An earlier rename window held in RenameWindow is closed and
                                // replaced, so the field refers to at most one window. The name
                                // field is passed a limit of 128.
                                RenameWindow = new RenameSettingWindow(RenameSettingWindow.RenameType.RENAME_FILE_NAME, fileItem.strFileFullPath, 128);
                                // Centres the dialog over the file grid, offset by 270 and 72 from
                                // the main window's corner. With Left 100, grid width 800 and
                                // dialog width 400: 100 + 270 + 400 - 200 = 570. Top uses heights
                                // the same way.
                                RenameWindow.Left = System.Windows.Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - RenameWindow.Width / 2;
                                RenameWindow.Top = System.Windows.Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - RenameWindow.Height / 2;
                                RenameWindow.Owner = System.Windows.Application.Current.MainWindow;
                                RenameWindow.Topmost = false;
                                RenameWindow.Focus();
                                string strName = RenameWindow.ShowDialogEx();
                                // An empty result means no new name was given. Otherwise the
                                // stored extension is appended, so "clip" with ".mp4" becomes
                                // "clip.mp4", and the record is sent to the database with
                                // SET_DB_UPDATE_DBFILE.
                                if ("" != strName)
                                {
                                    fileItem.dbFile.FileName = strName + fileItem.dbFile.Extension;
                                    MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, fileItem.dbFile);
                                }
                                break;
                            }
                        }

                        break;

                    case "EditGameType":
                        try
                        {
                            // Single selection: one tag dialog for that item. After OK, the tag
                            // list is rebuilt, the item's tag is selected in the tree, and a usage
                            // event is reported.
                            if (1 == FileListView.SelectedItems.Count) 
                            {
                                foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                                {
                                    if (FileListView.SelectedItems.Contains(fileItem))
                                    {
                                        if (null != ReNameGameTagWindow)
                                        {
                                            ReNameGameTagWindow.Close();
                                        }
                                        // Any earlier tag window is closed first, so
                                        // ReNameGameTagWindow holds only the latest one. The
                                        // file's view model is handed to the dialog.
                                        ReNameGameTagWindow = new GameTagSettingWindow(fileItem);
                                        ReNameGameTagWindow.Left = System.Windows.Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - ReNameGameTagWindow.Width / 2;
                                        ReNameGameTagWindow.Top = System.Windows.Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - ReNameGameTagWindow.Height / 2;
                                        ReNameGameTagWindow.Topmost = false;
                                        ReNameGameTagWindow.Focus();
                                        GameTagSettingWindow.Button resultButton = ReNameGameTagWindow.ShowDialogEx();
                                        switch (resultButton)
                                        {
                                            case GameTagSettingWindow.Button.OK:
                                                // The list must be rebuilt before the tag is
                                                // selected, so that the tree already contains the
                                                // new tag.
                                                UpdateGameTagList();

                                                {
                                                    int index = ReNameGameTagWindow.vmFileInfo.dbFile.GameTagIndex;
                                                    UpdateSelectedGameTag(fileItem.strTag);
                                                }

                                                try
                                                {
                                                    CControllayer.Singleton.Ga4Controller.SendGaFunction(GA_FUNCTION_ACTION.GA_ACTION_USR_LIB, GA_FUNCTION_DETIAL.GA_USR_LIB_EDIT_GAME, -1, -1, "", "", -1);
                                                }
                                                catch (Exception ex)
                                                {
                                                    DorviTecDebug.Log(ex.Message);
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    }
                                }
                            }
                            else if (1 < FileListView.SelectedItems.Count) 
                            {
                                // Multiple selection: only the first selected item gets the
                                // dialog. After OK, its resulting tag index and tag text are
                                // copied to every other selected item, and each copy is written to
                                // the database with SET_DB_UPDATE_DBFILE. Any other result ends
                                // the loop, and nothing else changes.
                                bool IsOkButton = false;
                                GameTagSettingWindow.Button resultButton = GameTagSettingWindow.Button.NONE;
                                int TempIndex = -1;
                                string TempTag = null;
                                foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                                {
                                    if (FileListView.SelectedItems.Contains(fileItem)&& !IsOkButton)
                                    {
                                        if (null != ReNameGameTagWindow)
                                        {
                                            ReNameGameTagWindow.Close();
                                        }
                                        ReNameGameTagWindow = new GameTagSettingWindow(fileItem);
                                        ReNameGameTagWindow.Left = System.Windows.Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - ReNameGameTagWindow.Width / 2;
                                        ReNameGameTagWindow.Top = System.Windows.Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - ReNameGameTagWindow.Height / 2;

                                        ReNameGameTagWindow.Topmost = false;
                                        ReNameGameTagWindow.Focus();
                                        resultButton = ReNameGameTagWindow.ShowDialogEx();
                                        // IsOkButton records that the dialog has been shown, not
                                        // that OK was pressed. Once it is set, every remaining
                                        // item takes the copying branch.
                                        IsOkButton = true;

                                        if (resultButton != GameTagSettingWindow.Button.OK)
                                            break;

                                        if (resultButton == GameTagSettingWindow.Button.OK)
                                        {
                                            // These are read after the dialog closes, so they hold
                                            // the values the dialog left on the first item.
                                            TempIndex = fileItem.dbFile.GameTagIndex;
                                            TempTag = fileItem.strTag;
                                        }
                                    }
                                    else if (IsOkButton)
                                    {
                                        // Each remaining item takes the first item's tag index and
                                        // text and is saved to the database one by one.
                                        fileItem.dbFile.GameTagIndex = TempIndex;
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, fileItem.dbFile);
                                        fileItem.strTag = TempTag;
                                    }
                                    
                                }

                                // The tag list and tree selection are refreshed once after all
                                // items, using the copied tag. The usage event is also sent only
                                // then.
                                if (resultButton == GameTagSettingWindow.Button.OK)
                                {
                                    UpdateGameTagList();
                                    UpdateSelectedGameTag(TempTag);
                                    try
                                    {

                                        CControllayer.Singleton.Ga4Controller.SendGaFunction(GA_FUNCTION_ACTION.GA_ACTION_USR_LIB, GA_FUNCTION_DETIAL.GA_USR_LIB_EDIT_GAME, -1, -1, "", "", -1);
                                    }
                                    catch (Exception ex)
                                    {
                                        DorviTecDebug.Log(ex.Message);
                                    }
                                }
                                
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                        break;
                    case "EditGroupGameType":
                        // Group tag editing applies only to tree items at Level 1. A tree item at
                        // any other level, or no selection, does nothing.
                        if (tagTreeView.SelectedItem != null)
                        {
                            GameTagItem grouptagtem = (tagTreeView.SelectedItem as GameTagItem);
                            if (grouptagtem.Level == 1)
                            {
                                // Unlike the single-file windows, this window is not closed first
                                // and gets no owner set here.
                                ReNameAllGameTagWindow = new GameTagSettingAllWindow(grouptagtem);
                                ReNameAllGameTagWindow.Left = System.Windows.Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - ReNameAllGameTagWindow.Width / 2;
                                ReNameAllGameTagWindow.Top = System.Windows.Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - ReNameAllGameTagWindow.Height / 2;

                                ReNameAllGameTagWindow.Topmost = false;
                                ReNameAllGameTagWindow.Focus();
                                string TagResult = ReNameAllGameTagWindow.ShowDialogEx();
                                // The literal "|None|" leaves the tree as it is. An empty result
                                // is replaced with the uncategorized label before the list is
                                // rebuilt and that tag is selected.
                                if (TagResult != "|None|") {

                                    if (TagResult == "")
                                    {
                                        TagResult = this.TryFindResource("LAB_FILE_UNCATEGORY") as string;
                                    }

                                    UpdateGameTagList();
                                    UpdateSelectedGameTag(TagResult);
                                }

                            }
                        }
                        break;
                    case "Delete":
                        // filePathList collects files that still have active uploads in a multiple
                        // selection. Those files are left out of the deletion loop below.
                        List<string> filePathList = new List<string>();
                        {
                            int index = FileListView.SelectedItems.Count;
                            int SameNameCount = 0;
                            filePathList.Clear();
                            bool isDelete = true;
                            bool isError = false;
                            if (0 < index)
                            {
                                // Single selection: an active upload shows the delete error and
                                // clears isDelete. isError is set but SameNameCount stays 0, so
                                // neither confirmation branch below matches, and the case ends at
                                // the isDelete check.
                                if (1 == index)
                                {
                                    foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                                    {
                                        UploadWnd.GetUploadTaskStatus(fileItem.strFileFullPath, ref StateList);
                                        if (0 < StateList.Count)
                                        {
                                            foreach (UploadTask uploadTask in StateList)
                                            {
                                                if ((3 != uploadTask.UploadState) && (4 != uploadTask.UploadState))
                                                {
                                                    isDelete = false;
                                                    isError = true;
                                                    MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                                                    MsgWnd.SetTitle(this.TryFindResource("LAB_TITLE_DELTE_ERROR") as string);
                                                    MsgWnd.SetMessageContent(this.TryFindResource("LAB_MSG_RENAME_ERROR") as string, "");
                                                    MsgWnd.SetBtn(MessageWindow.ButtonNum.ONE, this.TryFindResource("LAB_OK") as string, "", "");
                                                    MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                                                    MsgWnd.ShowDialogEx();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (1 < index)
                                {
                                    // Multiple selection: each file with at least one task whose
                                    // state is neither 3 nor 4 is added once (the inner break) and
                                    // counted. For example, 5 selected with 2 busy gives
                                    // SameNameCount 2.
                                    foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                                    {
                                        UploadWnd.GetUploadTaskStatus(fileItem.strFileFullPath, ref StateList);
                                        if (0 < StateList.Count)
                                        {
                                            foreach (UploadTask uploadTask in StateList)
                                            {
                                                if ((3 != uploadTask.UploadState) && (4 != uploadTask.UploadState))
                                                {
                                                    isError = true;
                                                    filePathList.Add(fileItem.strFileFullPath);
                                                    SameNameCount++;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (true == isError && 0 < SameNameCount)
                            {
                                // If every selected file is busy, a warning shows and nothing is
                                // deleted. If only some are busy, a two-button prompt appears.
                                // Only CENTER, which carries the OK label, continues, and then
                                // only the others are deleted: 3 of 5 in the example.
                                if (SameNameCount == FileListView.SelectedItems.Count)
                                {
                                    MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                                    MsgWnd.SetTitle(this.TryFindResource("LAB_TITLE_DELTE_ERROR") as string);
                                    MsgWnd.SetMessageContent(this.TryFindResource("LAB_MSG_DELETE_ALL_LIST_FILES") as string, "");
                                    MsgWnd.SetBtn(MessageWindow.ButtonNum.ONE, this.TryFindResource("LAB_OK") as string, "", "");
                                    MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                                    MsgWnd.ShowDialogEx();
                                    isDelete = false;
                                }
                                else
                                {
                                    MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                                    MsgWnd.SetTitle(this.TryFindResource("LAB_TITLE_DELTE_ERROR") as string);
                                    MsgWnd.SetMessageContent(this.TryFindResource("LAB_MSG_DELETE_SOME_LIST_FILES") as string, "");
                                    MsgWnd.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                                    MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                                    MessageWindow.Button eResult = MsgWnd.ShowDialogEx();
                                    if (MessageWindow.Button.CENTER != eResult)
                                    {
                                        isDelete = false;
                                    }
                                }
                            }
                            else
                            {
                                // With no busy file and one selection, a confirmation shows the
                                // file's name, type, size, duration and thumbnail. Deletion
                                // proceeds only on LEFT.
                                if ((false == isError) && (0 == SameNameCount) && (1 == FileListView.SelectedItems.Count))
                                {
                                    DeleteFileConfirmWindow mDeleteItemWindow = new DeleteFileConfirmWindow();
                                    FileInfoViewModel TempVM = null;
                                    if (1 == index)
                                    {
                                        // The primary SelectedItem of the list supplies the
                                        // details. It is the single selected item, because the
                                        // count was checked.
                                        TempVM = ((ListBox)FileListView).SelectedItem as FileInfoViewModel;
                                        string StrShowFileInfo = TempVM.strFileName + "\n" +
                                                                this.TryFindResource("LAB_CONTENT_TYPE") + " " + TempVM.strExtension + "\n" +
                                                                this.TryFindResource("LAB_FILE_SIZE") + " " + TempVM.strFileSize + "\n" +
                                                                this.TryFindResource("LAB_TIME_DURATION") + " " + TempVM.strDuration;
                                        mDeleteItemWindow.SetFileInfo(StrShowFileInfo);
                                        mDeleteItemWindow.SetThumbnail(TempVM.imgThumbnail);
                                        mDeleteItemWindow.Owner = System.Windows.Application.Current.MainWindow;
                                        if (DeleteFileConfirmWindow.Button.LEFT != mDeleteItemWindow.ShowDialogEx())
                                        {
                                            isDelete = false;
                                        }
                                    }
                                }
                                else if ((false == isError) && (0 == SameNameCount) && (1 < FileListView.SelectedItems.Count))
                                {
                                    MessageWindow MsgWnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                                    String LabelTitle = string.Format(this.TryFindResource("LAB_DELETE_FILES_TITLE") as string, FileListView.SelectedItems.Count);
                                    String LabelMsg = string.Format(this.TryFindResource("LAB_DELETE_FILES_MSG") as string, FileListView.SelectedItems.Count);
                                    MsgWnd.SetTitle(LabelTitle);
                                    MsgWnd.SetMessageContent(LabelMsg, "");
                                    MsgWnd.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                                    MsgWnd.Owner = System.Windows.Application.Current.MainWindow;
                                    if (MessageWindow.Button.CENTER != MsgWnd.ShowDialogEx())
                                    {
                                        isDelete = false;
                                    }
                                }

                            }

                            if (false == isDelete)
                            {
                                // This break leaves the switch, skipping both the deletion loop
                                // and the usage report.
                                break;
                            }
                        }
                        // Issues SET_DB_DELETE_FILE for each selected path that is not in
                        // filePathList. Both file-group branches send the same command.
                        foreach (FileInfoViewModel fileItem in FileListView.SelectedItems)
                        {
                            if (null != fileItem)
                            {
                                if (!filePathList.Contains(fileItem.strFileFullPath))
                                {
                                    if (VIEW.PAGE.GROUP.GroupDescription.FileType.Other == fileItem.Group.TypeofFile)
                                    {
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_DELETE_FILE, fileItem.strFileFullPath);
                                    }
                                    else
                                    {
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_DELETE_FILE, fileItem.strFileFullPath);
                                    }
                                }
                            }
                        }

                        // The usage event is sent only after deletion commands have been issued. A
                        // failure is logged and does not undo anything.
                        try
                        {
                            CControllayer.Singleton.Ga4Controller.SendGaFunction(GA_FUNCTION_ACTION.GA_ACTION_USR_LIB, GA_FUNCTION_DETIAL.GA_USR_LIB_DELETE_FILE, -1, -1, "", "", -1);
                        }
                        catch (Exception ex)
                        {
                            DorviTecDebug.Log(ex.Message);
                        }
                        break;
                    // Forwarded with the same arguments, so the parameter string reaches the
                    // matching case of the button handler, including its authorization and
                    // single-item limits.
                    case "Facebook":
                        OnButtonClickCommand(sender, e);
                        break;
                    case "Youtube":
                        OnButtonClickCommand(sender, e);
                        break;
                    case "Twitter":
                        OnButtonClickCommand(sender, e);
                        break;
                    // ReUpload and StopUpload here run the upload operation only. Unlike Stop and
                    // ReStart in the button handler, they do not refresh the total progress.
                    case "ReUpload":
                        {
                            ReUpload();
                        }
                        break;
                    case "StopUpload":
                        {
                            StopUpload();
                        }
                        break;
                    case "CutVideo":
                        {
                            FileInfoViewModel EditFileItem = null;
                            VideoEditor videoEditor = null;
                            // Uses the list's primary SelectedItem, so with several files selected
                            // only that one is edited. With nothing selected, no editor opens.
                            EditFileItem = ((ListBox)FileListView).SelectedItem as FileInfoViewModel;
                            if (EditFileItem != null)
                            {
                                videoEditor = new VideoEditor(EditFileItem.strFileFullPath);
                                // The editor opens modally with the file's full path. No owner is
                                // set, and the result is not read.
                                videoEditor.ShowDialog();
                            }
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {

            }
        }
    }
}
