/*
 * Prepares and maintains the file management page. It shows and closes a modeless loading window,
 * shows a one-button upload reminder dialog, fills in missing thumbnails for the listed files, and
 * clears the page's collections. At initialization it sets up the database from the path stored in
 * the registry and registers the file-system change and rename events. It then reloads game tags,
 * resumes upload tasks and restores the last selected game and sub-game tag. The file-system
 * events are registered only when the database command succeeds.
 */
using DorteRo.Database;
using MgrControllayer;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using VIEW.PAGE.GROUP;
using GroupDescription = VIEW.PAGE.GROUP.GroupDescription;
using VIEW.WINDOW;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.PAGE
{
    public partial class CManagementPage : Page
    {
        private void ShowWaitingWindow()
        {
            try
            {
                // The window is kept in oWaitingWindow so CloseWaitingWindow can close this same
                // instance later. Show, unlike ShowDialog, returns at once, so the caller keeps
                // working while the loading animation runs.
                this.oWaitingWindow = new MessageWindow(MessageWindow.MessageType.LOADING);
                this.oWaitingWindow.SetTitle(System.Windows.Application.Current.TryFindResource("LAB_CDN_BROWSER_TITLE") as string);
                this.oWaitingWindow.SetMessageContent(System.Windows.Application.Current.TryFindResource("LAB_CDN_BROWSER_DES") as string, "");
                this.oWaitingWindow.SetLoadingAnimation(true);
                this.oWaitingWindow.SetBtn(MessageWindow.ButtonNum.ONE, System.Windows.Application.Current.TryFindResource("LAB_MULTI_PROFILE_TITLE_CANCEL") as string, "", "");
                this.oWaitingWindow.Owner = System.Windows.Application.Current.MainWindow;
                this.oWaitingWindow.Topmost = true;
                this.oWaitingWindow.Show();
            }
            catch (Exception ex)
            {
            }
        }

        private void CloseWaitingWindow()
        {
            try
            {
                // If ShowWaitingWindow was never called, the field is null and the exception is
                // caught, so the call does nothing.
                this.oWaitingWindow.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// LAB_YOUTUBE_UPLOAD_DES01
        /// \n
        /// LAB_YOUTUBE_UPLOAD_DES02
        ///
        /// </summary>
        private static void ShowYoutubeUploadDialog()
        {
            try
            {
                MessageWindow dialogPopUp = new MessageWindow(MessageWindow.MessageType.SHARE_INFO);
                string strTitle = System.Windows.Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_UPLOAD") as string;
                dialogPopUp.SetTitle(strTitle);
                string content_01 = System.Windows.Application.Current.TryFindResource("LAB_YOUTUBE_UPLOAD_DES01") as string;
                string content_02 = System.Windows.Application.Current.TryFindResource("LAB_YOUTUBE_UPLOAD_DES02") as string;
                dialogPopUp.SetMessageContent(content_01, content_02);
                string strOk = System.Windows.Application.Current.FindResource("LAB_OK").ToString();
                string strCancel = System.Windows.Application.Current.FindResource("LAB_CANCEL").ToString();
                dialogPopUp.SetBtn(MessageWindow.ButtonNum.ONE, strOk, "", "");
                dialogPopUp.Owner = Application.Current.MainWindow;
                // ShowDialogEx blocks until the user answers. Any result other than LEFT opens
                // nothing.
                MessageWindow.Button dlgResult = dialogPopUp.ShowDialogEx();
                if (dlgResult == MessageWindow.Button.LEFT)
                {
                    //在Browser開啟Youtube頁面
                    Process.Start("https://www.youtube.com/upload");
                }
            }
            catch
            { }
        }

        private void GenerateMissingThumbnails()
        {
            try
            {
                // Iterating a ToList snapshot means changes to the live collection during the loop
                // cannot break the enumeration.
                List<FileInfoViewModel> VmFileInfos = this.vmFileInfoCollections.FileInfoCollection.ToList();
                foreach (FileInfoViewModel vmFile in VmFileInfos)
                {
                    try
                    {
                        // The cancel flag is read again for each file, so setting it stops the
                        // loop before the next file. Files already handled keep their new
                        // thumbnails.
                        bool bIsForeceToCancel = this.bIsForeceToCancelUpdateThumbnail;
                        if (bIsForeceToCancel)
                        {
                            break;
                        }
                        // A file needs work only if its group type is not Other and its stored
                        // thumbnail has length 0. For example, a file whose thumbnail already has
                        // any bytes is skipped.
                        bool bNeedThumbnail = GroupDescription.FileType.Other != vmFile.Group.TypeofFile && vmFile.dbFile.Thumbnail.Length == 0;
                        if (bNeedThumbnail)
                        {
                            dynamic dbFile = vmFile.dbFile;
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_THUMBNAIL, ref dbFile, new object[]
                            {
                                vmFile.strFileFullPath
                            });
                            vmFile.dbFile = dbFile;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        private void ClearFileInfoCollection()
        {
            this.vmFileInfoCollections.FileInfoCollection.Clear();
        }

        private static void ClearTreeViewTags()
        {
            CRecMain.Singleton.vmManagementPage.obcTreeViewTag.Clear();
        }

        private void OnInitlize(object sender, RoutedEventArgs e)
        {
            dynamic strPath = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.DATABASE);
            WaitCallback customAction = delegate (object o)
            {
                DbSchema.AdjustDb(strPath + "\\RECentral3.db");
                // Only a successful database creation saves the path back to the registry and
                // registers the file-system events. The tag update, upload resume and tag restore
                // that follow run either way.
                if (CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strPath))
                {
                    CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, strPath);
                    CMgrControllayer.Singleton.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, new EventHandler(this.OnFileSystemChanged));
                    CMgrControllayer.Singleton.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_RENAME, new EventHandler(this.OnFileSystemRenamed));
                }
                this.UpdateGameTagList();
                this.ResumeUploadTask();
                string RegSubKEY = "\\FileManagement";
                // The last selected game and sub-game tags come from the FileManagement registry
                // subkey and are reapplied after the tag list is rebuilt.
                string m_strLastGame = RegistryAdapter.Read<string>(RegSubKEY, "GameTag");
                string m_strLastSubGame = RegistryAdapter.Read<string>(RegSubKEY, "SubGameTag");
                Thread.Sleep(100);
                this.UpdateSelectedGameTag(m_strLastGame, m_strLastSubGame);
                // The sort-initialized flag is set only after every other step of initialization
                // has finished.
                this.m_bIsInitSort = true;
            };
            customAction(null);
        }
    }
}
