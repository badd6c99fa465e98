/*
 * Resumes file uploads left over from a previous run and prepares the management page when it
 * loads. OnPageLoadedEvent binds routed commands to handlers, sets the shared page view model as
 * DataContext, starts the upload thread and subscribes to file-info and upload-window events.
 * ResumeUploadTask reads saved upload tasks through the controller layer and deletes those whose
 * file is gone. If a task is still pending and the page-loaded flag is unset, it asks the user
 * whether to upload now, then passes the reread list and that choice to AddPreUploadTask.
 * GetOauthFromRegAndSetToSdk selects a sharing site on the controller, then hands it the tokens
 * saved in the registry.
 */
using DorteRo;
using DorteRo.Database;
using MgrControllayer;
using MgrControllayer.SharedSDKParam;
using SharedSDKParam = MgrControllayer.SharedSDKParam;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using VIEW.WINDOW;
using Visibility = System.Windows.Visibility;

namespace VIEW.PAGE
{
	/// <summary>
	/// ManagementPage.xaml 的互動邏輯
	/// </summary>
	public partial class CManagementPage : Page
	{
        private void ResumeUploadTask()
        {
            // GetCommand fills this list through the ref argument; nothing below runs when it
            // comes back empty.
            dynamic lstUploadTask = new List<UploadTask>();
            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_UPLOAD_TASK_LIST, ref lstUploadTask);

            if (0 != lstUploadTask.Count)
            {
                bool bUploading = false;
                foreach (dynamic dTask in lstUploadTask)
                {
                    UploadTask stUploadTask = dTask;
                    // FileState is an int, so it is compared with the enum values cast to int.
                    switch (stUploadTask.FileState)
                    {
                        case (int)SharedSDKParam.FILE_UPLOAD_STATE.PREPARE:
                        case (int)SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING:
                            bUploading = true;
                            break;

                        default:
                            break;
                    }
                    //Check File exist
                    if (!File.Exists(stUploadTask.FileName))
                    {
                        // This reset can cancel a pending flag set just above or earlier: tasks
                        // [UPLOADING existing, PREPARE missing] end with false, while [UPLOADING
                        // missing, UPLOADING existing] end with true.
                        bUploading = false;
                        CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_Delete_UPLOAD_TASK_LIST, stUploadTask);
                    }
                }

                bool bUploadPreTask = false;
                if (bUploading)
                {
                    // PageLoaded is set before the prompt is shown, so the prompt appears at most
                    // once while the flag stays true.
                    if (false == CRecMain.Singleton.vmManagementPage.PageLoaded)
                    {
                        CRecMain.Singleton.vmManagementPage.PageLoaded = true;
                        // bUploadPreTask is read after this call, so the dialog must close before
                        // InvokeIfNecessary returns for the choice to take effect.
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            MessageWindow dlgMessageWnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                            dlgMessageWnd.SetTitle(TryFindResource("LAB_TITLE_FILE_UNUPLOAD") as string);
                            dlgMessageWnd.SetMessageContent(TryFindResource("LAB_MSG_FILE_UNUPLOAD") as string, "");
                            dlgMessageWnd.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_UPLOAD_LATER") as string, TryFindResource("LAB_UPLOAD_NOW") as string, "");
                            dlgMessageWnd.Owner = Application.Current.MainWindow;
                            // Only a CENTER result sets bUploadPreTask; closing the dialog any
                            // other way leaves it false.
                            if (MessageWindow.Button.CENTER == dlgMessageWnd.ShowDialogEx())
                            {
                                bUploadPreTask = true;
                            }
                        });
                    }
                }
                //Reset Upload Table
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_UPLOAD_TASK_LIST, ref lstUploadTask);
                // The list is read again so that tasks deleted for missing files are not passed
                // on.
                AddPreUploadTask(lstUploadTask, bUploadPreTask);
            }
        }

        private void OnPageLoadedEvent(object sender, RoutedEventArgs e)
        {
            //Initialization
            InitUIBinding();
            // InitUIBinding runs before DataContext is set, so the view model's commands already
            // exist when the page binds to them.
            InitializeFileManagementDb();
            //Initialize Page
            DataContext = CRecMain.Singleton.vmManagementPage;

            CRecMain.Singleton.vmManagementPage.bIsManagementPage = true;
            //Start Upload Thread
            CRecMain.Singleton.StartUploadFileThread = true;
            CRecMain.Singleton.OnUpdateFileInfo += new CRecMain.UpdateFileInfo(UpdateFileInfo);
            //Set Event
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SHOW_UPLOAD_TASK_WINDOW, OnUploadWndPreviewMouseLeftButtonDown);
            // The total progress is refreshed before the upload window and main panel become
            // visible.
            OnUpdateTotalProcess();
            CRecMain.Singleton.vmRecMainWindow.eUploadTaskWindowVisibility = Visibility.Visible;
            gridMainPanel.Visibility = Visibility.Visible;
        }
        private void InitUIBinding()
        {
            // A new upload window is created on every call, replacing any earlier instance held in
            // UploadWnd.
            UploadWnd = new FileUploadManagementWindow();
            // Command add command bindingds
            CRecMain.Singleton.vmManagementPage.MgmtViewTypeCommand = new RoutedCommand();
            // Each command is a new RoutedCommand stored on the shared view model and bound here
            // to its handler, so controls that use the view model's command reach this page's
            // methods.
            CommandBindings.Add(new CommandBinding(
                CRecMain.Singleton.vmManagementPage.MgmtViewTypeCommand, OnChangeViewTypeCommand));
            CRecMain.Singleton.vmManagementPage.SearchCommand = new RoutedCommand();
            CommandBindings.Add(new CommandBinding(
                CRecMain.Singleton.vmManagementPage.SearchCommand, OnSearchFileCommand));
            CRecMain.Singleton.vmManagementPage.ClickButtonCommand = new RoutedCommand();
            CommandBindings.Add(new CommandBinding(
                CRecMain.Singleton.vmManagementPage.ClickButtonCommand, OnButtonClickCommand));
            CRecMain.Singleton.vmManagementPage.PopupCommand = new RoutedCommand();
            // Only the popup command has a CanExecute check; the others can always run.
            CommandBindings.Add(new CommandBinding(
                CRecMain.Singleton.vmManagementPage.PopupCommand, OnPopupCommand, CanExecutePopupCommand));


            // Simple-mode and pin-topmost controls are hidden while this page is shown.
            CRecMain.Singleton.vmRecMainWindow.eSimplyModeVisibility = Visibility.Hidden;
            CRecMain.Singleton.vmRecMainWindow.ePinTopmostVisibility = Visibility.Hidden;

            CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = false;
        }

        //Get Profile from registry and set to SDK for refresh oauth
        private bool GetOauthFromRegAndSetToSdk(SharedSDKParam.GARVIDEX_SHARED_WEB _emWeb)
        {
            //Set this web uplaod setting
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_AUTH_PROXY, _emWeb);

            // Stays false when the site is not one of the three cases or its saved access token is
            // empty.
            bool bResult = false;

            //Check token string not empty
            switch (_emWeb)
            {
                case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                    CREG_FACEBOOK_PROFILE stFacebookInfo = CRegistryManager.Singleton.RegUploadFileProfileInfo.GetFacebookProfile();
                    if (!string.IsNullOrEmpty(stFacebookInfo.strAccessToken))
                    {
                        CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_OAUTH, stFacebookInfo.strAccessToken);
                        bResult = true;
                    }
                    break;

                case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                    CREG_YOUTUBE_PROFILE stYoutubeInfo = CRegistryManager.Singleton.RegUploadFileProfileInfo.GetYoutubeProfile();
                    // The access token decides whether a profile exists, but the refresh token is
                    // what is sent.
                    if (!string.IsNullOrEmpty(stYoutubeInfo.strAccessToken))
                    {   //Only set refresh token, cross platform reuse
                        CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_OAUTH, stYoutubeInfo.strRefreshToken);
                        bResult = true;
                    }
                    break;

                case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                    CREG_TWITTER_PROFILE stTwitterInfo = CRegistryManager.Singleton.RegUploadFileProfileInfo.GetTwitterProfile();
                    if (!string.IsNullOrEmpty(stTwitterInfo.strAccessToken))
                    {
                        // All six saved Twitter fields are copied into the structure the
                        // controller expects.
                        TwitterOauthInfo stOauthInfo = new TwitterOauthInfo();
                        stOauthInfo.strAccessToken = stTwitterInfo.strAccessToken;
                        stOauthInfo.strAccessTokenSecret = stTwitterInfo.strAccessTokenSecret;
                        stOauthInfo.strOauthToken = stTwitterInfo.strOauthToken;
                        stOauthInfo.strOauthVerifier = stTwitterInfo.strOauthVerifier;
                        stOauthInfo.strScreenName = stTwitterInfo.strScreenName;
                        stOauthInfo.strUserId = stTwitterInfo.strUserId;

                        CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TWITTER_OAUTH, stOauthInfo);
                        bResult = true;
                    }
                    break;
            }
            return bResult;
        }
    }
}
