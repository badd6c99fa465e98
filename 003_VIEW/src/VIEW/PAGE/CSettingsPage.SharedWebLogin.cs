/*
 * Signs the settings page in to and out of Facebook, YouTube and Twitter upload accounts, and
 * stops a site's pending uploads when the user confirms a logout while uploads are still running.
 * A login calls GetOauthFromWeb and, on success, copies the ScreenName registry value for that
 * site into the settings view model. A logout asks the control layer how many unfinished upload
 * tasks the site has and picks the dialog wording from that count. On confirmation it clears the
 * OAuth state in the control layer, then the registry entry, and when tasks are pending
 * RemoveUploadingFile stops them before either is cleared. RemoveUploadingFile works through the
 * page's shared m_listUploadTaskState list, filled by m_UploadWnd.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MgrControllayer;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using VIEW.WINDOW;
using MgrControllayer.SharedSDKParam;
using System.Net.Sockets;
using System.Media;
using System.Windows.Interop;
using AverSystemInformation;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VIEW.PAGE
{
    /// <summary>
    /// CSettingsPage.xaml 的互動邏輯
    /// </summary>
    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Returns true only when a login succeeded or the user confirmed a logout; a cancelled or
        /// closed dialog, a failed OAuth or an action value not listed in the switch all return
        /// false.
        /// </summary>
        private bool LoginSharedWeb(GARVIDEX_WEB_ACTION _emAct)
        {
            // Starts false so that every path that does not explicitly succeed, including
            // unmatched actions, reports no change.
            bool bStatus = false;
            switch (_emAct)
            {
                case GARVIDEX_WEB_ACTION.FACEBOOKLOGIN:
                    // Only the Facebook login shows this reminder, and it is modal, so
                    // GetOauthFromWeb starts only after the dialog is dismissed.
                    MessageWindow mWin = new MessageWindow(MessageWindow.MessageType.INFO);
                    mWin.SetTitle(this.TryFindResource("LAB_OAUTH_REMIND_TITLE") as string);
                    mWin.SetMessageContent(this.TryFindResource("LAB_OAUTH_REMIND_MSG") as string);
                    mWin.SetBtn(MessageWindow.ButtonNum.ONE, this.TryFindResource("LAB_OK") as string);
                    mWin.Owner = System.Windows.Application.Current.MainWindow;
                    mWin.ShowDialogEx();

                    bStatus = GetOauthFromWeb(GARVIDEX_SHARED_WEB.FACEBOOK);
                    // The view model's user id is refreshed from the registry only on success;
                    // after a failed OAuth it keeps its previous value.
                    if(bStatus)
                        CRecMain.Singleton.vmSettingPage.strFBUserId = RegistryAdapter.Read<string>(@"\UploadFileProfile\Facebook", "ScreenName");
                    break;
                case GARVIDEX_WEB_ACTION.FACEBOOKLOGOUT:
                    // Starts as a boxed 0, so if GetCommand leaves it untouched the count compares
                    // as zero and the plain logout dialog is shown.
                    object cmdGetValue = 0;
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM, ref cmdGetValue, (int)GARVIDEX_SHARED_WEB.FACEBOOK);
                    // The dynamic cast lets the comparison with 0 bind at runtime to whatever
                    // numeric type GetCommand stored in the object, for example a boxed int 2
                    // gives 2 > 0 and takes the pending-uploads branch.
                    if ((dynamic)cmdGetValue > 0)
                    {
                        MessageWindow mWin2 = new MessageWindow(MessageWindow.MessageType.WARNING);
                        // The title resource is a format string whose placeholder receives the
                        // localized site name, so one resource serves all three sites.
                        string strTitle = string.Format(this.TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, this.TryFindResource("LAB_FACEBOOK") as string);
                        mWin2.SetTitle(strTitle);
                        mWin2.SetMessageContent(this.TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string);
                        mWin2.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string);
                        mWin2.Owner = System.Windows.Application.Current.MainWindow;
                        // ShowDialogEx blocks until the user picks a button; only Button.CENTER
                        // goes on to log out, and any other result leaves bStatus false with
                        // nothing cleared.
                        MessageWindow.Button msgBtn = mWin2.ShowDialogEx();
                        switch (msgBtn)
                        {
                            case MessageWindow.Button.CENTER:
                                {
                                    // Order of the confirmed logout: the site's upload tasks are
                                    // stopped first, then the OAuth state is cleared in the
                                    // control layer, then the registry entry is removed.
                                    RemoveUploadingFile(GARVIDEX_SHARED_WEB.FACEBOOK);
                                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_OAUTH_CLEAR);
                                    CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.FACEBOOK);
                                    bStatus = true;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // With no unfinished uploads the same confirm flow runs with the plain
                        // logout wording and without stopping any tasks.
                        MessageWindow mWin2 = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(this.TryFindResource("LAB_LOGOUT_TITLE") as string, this.TryFindResource("LAB_FACEBOOK") as string);
                        mWin2.SetTitle(strTitle);
                        mWin2.SetMessageContent(this.TryFindResource("LAB_LOGOUT_MSG") as string);
                        mWin2.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string);
                        mWin2.Owner = System.Windows.Application.Current.MainWindow;
                        MessageWindow.Button msgBtn = mWin2.ShowDialogEx();
                        switch (msgBtn)
                        {
                            case MessageWindow.Button.CENTER:
                                {
                                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_OAUTH_CLEAR);
                                    CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.FACEBOOK);
                                    bStatus = true;
                                }
                                break;
                        }
                    }
                    break;
                // Same as the Facebook login but without the reminder dialog; on success the
                // YouTube ScreenName is copied into the view model.
                case GARVIDEX_WEB_ACTION.YOUTUBELOGOIN:
                    bStatus = GetOauthFromWeb(GARVIDEX_SHARED_WEB.YOUTUBE);
                    if (bStatus)
                        CRecMain.Singleton.vmSettingPage.strYoutubeUserId = RegistryAdapter.Read<string>(@"\UploadFileProfile\Youtube", "ScreenName");
                    break;
                // Mirrors the Facebook logout, with YouTube values for the task count query, the
                // title's site name, the clear command and the registry key.
                case GARVIDEX_WEB_ACTION.YOUTUBELOGOUT:
                    object cmdGetValue2 = 0;
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM, ref cmdGetValue2, (int)GARVIDEX_SHARED_WEB.YOUTUBE);
                    // A positive count selects the warning that pending YouTube uploads will be
                    // stopped.
                    if ((dynamic)cmdGetValue2 > 0)
                    {
                        MessageWindow mWin2 = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(this.TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, this.TryFindResource("LAB_YOUTUBE") as string);
                        mWin2.SetTitle(strTitle);
                        mWin2.SetMessageContent(this.TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string);
                        mWin2.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string);
                        mWin2.Owner = System.Windows.Application.Current.MainWindow;
                        MessageWindow.Button msgBtn = mWin2.ShowDialogEx();
                        switch (msgBtn)
                        {
                            case MessageWindow.Button.CENTER:
                                {
                                    // Pending YouTube uploads are stopped before the YouTube OAuth
                                    // is cleared, as in the Facebook branch.
                                    RemoveUploadingFile(GARVIDEX_SHARED_WEB.YOUTUBE);
                                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_OAUTH_CLEAR);
                                    CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.YOUTUBE);
                                    bStatus = true;
                                }
                                break;
                        }
                    }
                    else
                    {
                        MessageWindow mWin2 = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(this.TryFindResource("LAB_LOGOUT_TITLE") as string, this.TryFindResource("LAB_YOUTUBE") as string);
                        mWin2.SetTitle(strTitle);
                        mWin2.SetMessageContent(this.TryFindResource("LAB_LOGOUT_MSG") as string);
                        mWin2.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string);
                        mWin2.Owner = System.Windows.Application.Current.MainWindow;
                        MessageWindow.Button msgBtn = mWin2.ShowDialogEx();
                        switch (msgBtn)
                        {
                            case MessageWindow.Button.CENTER:
                                {
                                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_OAUTH_CLEAR);
                                    CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.YOUTUBE);
                                    bStatus = true;
                                }
                                break;
                        }
                    }
                    break;
                // Same as the YouTube login, using the Twitter registry key and view model field.
                case GARVIDEX_WEB_ACTION.TWITTERLOGIN:
                    bStatus = GetOauthFromWeb(GARVIDEX_SHARED_WEB.TWITTER);
                    if (bStatus)
                        CRecMain.Singleton.vmSettingPage.strTwitterUserId = RegistryAdapter.Read<string>(@"\UploadFileProfile\Twitter", "ScreenName");
                    break;
                // Mirrors the other logouts with Twitter values for the count query, dialog title,
                // clear command and registry key.
                case GARVIDEX_WEB_ACTION.TWITTERLOGOUT:
                    object cmdGetValue3 = 0;
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM, ref cmdGetValue3, (int)GARVIDEX_SHARED_WEB.TWITTER);
                    if ((dynamic)cmdGetValue3 > 0)
                    {
                        MessageWindow mWin2 = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(this.TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, this.TryFindResource("LAB_TWITTER") as string);
                        mWin2.SetTitle(strTitle);
                        mWin2.SetMessageContent(this.TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string);
                        mWin2.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string);
                        mWin2.Owner = System.Windows.Application.Current.MainWindow;
                        MessageWindow.Button msgBtn = mWin2.ShowDialogEx();
                        switch (msgBtn)
                        {
                            case MessageWindow.Button.CENTER:
                                {
                                    // Pending Twitter uploads are stopped before the Twitter OAuth
                                    // is cleared in the control layer and registry.
                                    RemoveUploadingFile(GARVIDEX_SHARED_WEB.TWITTER);
                                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TWITTER_OAUTH_CLEAR);
                                    CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.TWITTER);
                                    bStatus = true;
                                }
                                break;
                        }
                    }
                    else
                    {
                        MessageWindow mWin2 = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(this.TryFindResource("LAB_LOGOUT_TITLE") as string, this.TryFindResource("LAB_TWITTER") as string);
                        mWin2.SetTitle(strTitle);
                        mWin2.SetMessageContent(this.TryFindResource("LAB_LOGOUT_MSG") as string);
                        mWin2.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string);
                        mWin2.Owner = System.Windows.Application.Current.MainWindow;
                        MessageWindow.Button msgBtn = mWin2.ShowDialogEx();
                        switch (msgBtn)
                        {
                            case MessageWindow.Button.CENTER:
                                {
                                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TWITTER_OAUTH_CLEAR);
                                    CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.TWITTER);
                                    bStatus = true;
                                }
                                break;
                        }
                    }
                    break;
            }
            // A single exit point, so every case reports through bStatus.
            return bStatus;
        }
        /// <summary>
        /// Fetches the upload tasks that m_UploadWnd reports for the given site and asks it to stop
        /// each one by site and file name.
        /// </summary>
        private void RemoveUploadingFile(GARVIDEX_SHARED_WEB _SharedWeb)
        {
            // The list is a page field reused across calls; clearing it first keeps entries from
            // an earlier call from being stopped again if the fill adds to the list.
            m_listUploadTaskState.Clear();
            m_UploadWnd.GetUploadTaskStatusBySharedWeb(_SharedWeb, ref m_listUploadTaskState);
            // This is the same list object as m_listUploadTaskState, not a copy.
            List<UploadTask> tmpUploadTask = m_listUploadTaskState;

            foreach (var uploadTask in tmpUploadTask)
            {
                // Any exception from stopping one task is caught and discarded, so the remaining
                // tasks are still stopped.
                try
                {
                    // Null entries are skipped rather than dereferenced.
                    if (uploadTask != null)
                    {
                        m_UploadWnd.StopUploadTask(uploadTask.SharedWeb, uploadTask.FileName);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
