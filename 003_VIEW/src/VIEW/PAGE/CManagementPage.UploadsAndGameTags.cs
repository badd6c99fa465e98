/*
 * Helpers for the management page: they turn byte counts and remaining seconds into display text,
 * act on the upload task of the one selected file, and build and select nodes in the game-tag
 * tree. The three upload actions share the StateList field; GetUploadTaskStatus refills it for the
 * selected file's path before each search by file name. The tag tree is built from control-layer
 * database queries and handed to the management page view model on the UI thread.
 * UpdateSelectedGameTag then selects a node in tagTreeView by tag name and an optional date
 * sub-tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using MgrControllayer;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using VIEW.WINDOW;
using System.Collections.ObjectModel;
using AVerFileManager;

namespace VIEW.PAGE
{
    /// <summary>
    /// CManagementPage.xaml 的互動邏輯
    /// </summary>
    public partial class CManagementPage : Page
    {
        /// <summary>
        /// 檔案大小轉換 格式+單位  B , K, M, G
        /// </summary>
        /// <param name="_lFilesize"> bit(position before last one bit) change to go in unit</param>
        /// <returns>base on size to have different unit (TB)</returns>
        public string strFileSizeUnit(long _lFilesize)
        {
            string strFileSize = "";
            // The branches test strict "greater than", so exactly 1024 still yields "1024 KB". The
            // integer products fit in int, since 1024*1024*1024 is 1073741824.
            if (_lFilesize > (1024 * 1024 * 1024))
            {
                // Scaling by 100, casting to int and dividing by 100 truncates to two decimals
                // rather than rounding. For example, 1610612736 goes here and gives 1.5, shown as
                // "1.5 TB".
                double doubleFileFileSize = (int)((double)_lFilesize / 1073741824.0000 * 100) / 100.0000;
                strFileSize = doubleFileFileSize + " TB"; //Terabyte
            }
            else if (_lFilesize > (1024 * 1024))
            {
                double doubleFileFileSize = (int)((double)_lFilesize / 1048576.0000 * 100) / 100.0000;
                strFileSize = doubleFileFileSize + " GB"; //Gigabyte
            }
            else if (_lFilesize > 1024)
            {
                // For example, 1536 skips both larger thresholds and gives 1536/1024 = 1.5, shown
                // as "1.5 MB". 1025 gives 1.0009..., truncated to 1.
                double doubleFileFileSize = (int)((double)_lFilesize / 1024.0000 * 100) / 100.0000;
                strFileSize = doubleFileFileSize + " MB"; //Megabyte
            }
            else
            {
                // Values up to 1024 keep their raw count, including zero and negatives.
                strFileSize = _lFilesize + " KB"; //Kilobyte
            }

            return strFileSize;
        }

        /// <summary>
        /// 檔案剩餘時間 轉化為 時間
        /// </summary>
        /// <param name="_lRestTime"></param>
        /// <returns>base on rest time to have different unit (hr)</returns>
        public string strRestTimeUnit(long _lRestTime)
        {
            string strFileSize = "";
            // Exactly 3600 fails this test and falls to the minutes branch, which shows 60
            // minutes.
            if (_lRestTime > (3600))
            {
                string strTimeHour = "hrs";
                string strTimeMin = "mins";
                // Integer division truncates here. 3725 seconds gives 1 hour and (125 / 60) = 2
                // minutes, so the one-hour label is joined with the minutes label formatted with
                // 2. The leftover seconds are dropped.
                double doubleTimeHour = (int)(_lRestTime / 3600);
                double doubleTimeMinute = (int)((_lRestTime % 3600) / 60);
                // An hour or minute count of exactly 1 uses a separate singular resource instead
                // of the formatted plural string.
                if (1 != doubleTimeHour)
                {
                    strTimeHour = string.Format(TryFindResource("LAB_UPLOAD_HOURS") as string, doubleTimeHour);
                }
                else
                {
                    strTimeHour = TryFindResource("LAB_UPLOAD_ONE_HOUR") as string; ;
                }

                if (1 != doubleTimeMinute)
                {
                    strTimeMin = string.Format(TryFindResource("LAB_UPLOAD_MINUTES") as string, doubleTimeMinute);
                }
                else
                {
                    strTimeMin = TryFindResource("LAB_UPLOAD_ONE_MINUTE") as string; ;
                }
                strFileSize = strTimeHour + " " + strTimeMin;
            }
            else if (_lRestTime > (60))
            {
                string strTimeMin = "mins";
                double doubleTimeMinute = (int)(_lRestTime / 60);
                if (1 != doubleTimeMinute)
                {
                    strTimeMin = string.Format(TryFindResource("LAB_UPLOAD_MINUTES") as string, doubleTimeMinute);
                }
                else
                {
                    strTimeMin = TryFindResource("LAB_UPLOAD_ONE_MINUTE") as string; ;
                }
                strFileSize = strTimeMin;
            }
            else
            {
                string strTimeSec = "secs";
                // Zero and negative remaining times both clamp to 0 and are formatted with the
                // plural seconds resource.
                if (0 >= _lRestTime)
                {
                    _lRestTime = 0;
                }
                if (1 != _lRestTime)
                {
                    strTimeSec = string.Format(TryFindResource("LAB_UPLOAD_SECONDS") as string, _lRestTime);
                }
                else
                {
                    strTimeSec = TryFindResource("LAB_UPLOAD_ONE_SECOND") as string;
                }

                strFileSize = strTimeSec;
            }

            return strFileSize;
        }

        /// <summary>
        ///  重新上傳
        /// </summary>
        private void ReUpload()
        {
            // Acts only when exactly one row is selected, so the loop below runs at most once.
            if (1 == FileListView.SelectedItems.Count)
            {
                foreach (FileInfoViewModel selectItem in FileListView.SelectedItems)
                {
                    if (FileListView.SelectedItems.Contains(selectItem))
                    {

                        UploadWnd.GetUploadTaskStatus(selectItem.strFileFullPath, ref StateList);
                        foreach (UploadTask task in StateList)
                        {
                            if (task.FileName == selectItem.strFileFullPath)
                            {
                                // Only tasks that are stopped or have failed are restarted. Tasks
                                // in any other state for the same file are left alone, and break
                                // stops after the first restart.
                                if (((int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.STOP == task.UploadState) || ((int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADFAIL == task.UploadState))
                                {
                                    UploadWnd.ReUploadTask(task.SharedWeb, task.FileName);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        ///  刪除上傳
        /// </summary>
        private void DeleteUpload()
        {
            if (1 == FileListView.SelectedItems.Count)
            {
                foreach (FileInfoViewModel selectItem in FileListView.SelectedItems)
                {
                    UploadWnd.GetUploadTaskStatus(selectItem.strFileFullPath, ref StateList);
                    foreach (UploadTask task in StateList)
                    {
                        // Only a stopped or failed task can be removed. An upload still in
                        // progress is skipped.
                        if (task.FileName == selectItem.strFileFullPath && (((int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.STOP == task.UploadState) || ((int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADFAIL == task.UploadState)))
                        {
                            // The control layer receives the task as string pairs: the full file
                            // path, the REMOVE state as its integer text, and the share target as
                            // its integer text.
                            Dictionary<string, string> dicKey = new Dictionary<string, string>();
                            dicKey.Add("FileName", task.FileName);
                            dicKey.Add("State", Convert.ToString((int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.REMOVE));
                            int nWeb = (int)task.SharedWeb;
                            dicKey.Add("Web", nWeb.ToString());
                            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, dicKey);
                            // The removal command goes to the control layer first, and then the
                            // task's entry is dropped from the upload window.
                            UploadWnd.RemoveUploadTaskStatus(task.SharedWeb, task.FileName);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        ///  上傳停止
        /// </summary>
        private void StopUpload()
        {
            if (1 == FileListView.SelectedItems.Count)
            {
                foreach (FileInfoViewModel selectItem in FileListView.SelectedItems)
                {
                    UploadWnd.GetUploadTaskStatus(selectItem.strFileFullPath, ref StateList);
                    foreach (UploadTask task in StateList)
                    {
                        // Unlike re-upload and delete, stopping ignores the task's current state.
                        // The first task whose file name matches is stopped.
                        if ((task.FileName == selectItem.strFileFullPath) && (null != task))
                        {
                            UploadWnd.StopUploadTask(task.SharedWeb, task.FileName);
                            break;
                        }
                    }
                }
            }
        }

        private void OnUploadWndPreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            System.Windows.Input.MouseButtonEventArgs mouseArgs = e as System.Windows.Input.MouseButtonEventArgs;
            if (null != mouseArgs)
            {
                // The popup is placed near the click. The mouse position relative to the main
                // window is offset by +16 horizontally and -41 vertically, scaled by the main
                // window's zoom factor, and added to this page's top-left corner in screen
                // coordinates.
                System.Windows.Point ptMouse = mouseArgs.GetPosition(System.Windows.Application.Current.MainWindow);
                System.Windows.Point ptPage = this.PointToScreen(new System.Windows.Point(0, 0));
                UploadWnd.Left = ptPage.X + (ptMouse.X + 16) * RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize;
                UploadWnd.Top = ptPage.Y + (ptMouse.Y - 41) * RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize;
            }
            else
            {
                // Without mouse arguments, a fixed offset from the page's screen origin is used,
                // 242 to the right and 100 down, without zoom scaling.
                System.Windows.Point ptPage = this.PointToScreen(new System.Windows.Point(0, 0));
                UploadWnd.Left = ptPage.X + 210 - 32 + 64;
                UploadWnd.Top = ptPage.Y + 141 - 41;
            }

            // Each call toggles the window. Before it is shown again, its task selection is
            // cleared.
            if (UploadWnd.IsVisible)
            {
                UploadWnd.Hide();
            }
            else {
                UploadWnd.ClearTaskSelection();
                UploadWnd.Show();
            }
            
        }
        void UpdateSelectedGameTag(string strGameTag, string strSubTag = null)
        {
            try
            {
                // The tree's first item is taken as the "all games" root built by
                // UpdateGameTagList. Its direct children are level-1 game tags, and their children
                // are level-2 date sub-tags.
                GameTagItem root = tagTreeView.Items[0] as GameTagItem;
                bool bFound = false;
                foreach (GameTagItem gameTagItem in root.Items)
                {
                    if (gameTagItem.Level == 1 && gameTagItem.Name.Equals(strGameTag))
                    {
                        if (null != strSubTag && strSubTag.Length > 0)
                        {
                            foreach (GameTagItem gameTagItem2 in gameTagItem.Items)
                            {
                                if (gameTagItem2.Level == 2 && gameTagItem2.Name.Equals(strSubTag))
                                {
                                    bFound = true;
                                    gameTagItem2.IsSelected = true;
                                }
                            }

                        }
                        else
                        {
                            bFound = true;
                            gameTagItem.IsSelected = true;
                        }
                        // The search stops at the first level-1 tag whose name matches, even if
                        // the requested sub-tag was not found under it.
                        break;
                    }
                }
                // If no matching node was marked, the root is selected instead. An empty or null
                // sub-tag selects the level-1 tag itself.
                if (!bFound)
                {
                    root.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public bool UpdateGameTagList()
        {
            bool bRes = false;
            try
            {
                object obGameTags = new List<string>();
                // Fetches the list of game-tag names, then searches the files under the
                // uncategorized directory with an empty tag and the default search order. The file
                // list is later grouped into date sub-tags.
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_GAMETAG_LIST, ref obGameTags);
                object obDBFileInfo = new List<DorteRo.Database.DbFile>();
                string strDir = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.DIRECTORY, (int)FILE_TYPE.FILE_UNCATEGORIZE);
                string strTag = "";

                //Set Filter
                SetFilters();

                
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_SEARCH_FILES, ref obDBFileInfo, new object[]{
                        strDir,
                        strTag,
                        null,
                        null,
                        default(DorteRo.EnumSearchOrder),
                        true,
                });
                String strAllFiles = TryFindResource("LAB_ALL_GAMES") as String;
                // A new collection is built off to the side with a single root node. It replaces
                // the view model's tree only at the end, on the UI thread.
                GameTagItem root = new GameTagItem() { Name = strAllFiles, Parent = null, Level = 0 };
                ObservableCollection<VIEWMODELS.VIEWMODEL.GameTagItem> lsGameTagList = new ObservableCollection<VIEWMODELS.VIEWMODEL.GameTagItem>();
                lsGameTagList.Add(root);

                if (null != obGameTags)
                {

                    RECentral.CRecMain.Singleton.InvokeIfNecessary(true,
                       () =>
                        {
                            // The view model's current tree is cleared on the UI thread before the
                            // new one is assembled.
                            RECentral.CRecMain.Singleton.vmManagementPage.obcTreeViewTag.Clear();
                    });


                    foreach (object strGameTag in (obGameTags as System.Collections.IEnumerable))
                    {
                        string strGame = (string)strGameTag;

                        // Each tag name becomes a level-1 node. LastOrDefault below returns this
                        // node, so its date sub-tags are attached under it.
                        lsGameTagList[0].Items.Add(new GameTagItem() { Name = strGame, Parent = strAllFiles, Level = 1 });
                        // 遊戲標記的ID
                        object obGameTagIndex = 0;
                        MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_GAMETAG_ID, ref obGameTagIndex, strGame);
                        // A tag ID of 0 gets no sub-tags here, because 0 is the ID GetSubTag uses
                        // for uncategorized files.
                        if (0 != (int)obGameTagIndex)
                        {
                            List<string> lsSubTag = GetSubTag((int)obGameTagIndex, (obDBFileInfo as List<DorteRo.Database.DbFile>));
                            foreach (string strSubTag in lsSubTag)
                            {
                                lsGameTagList[0].Items.LastOrDefault().Items.Add(new GameTagItem() { Name = strSubTag, Parent = strGame, Level = 2 });
                            }
                        }
                    }
                }

                //處理未分類項目
                RECentral.CRecMain.Singleton.InvokeIfNecessary(true,
                   () =>
                   {

                       string strUncategory = TryFindResource("LAB_FILE_UNCATEGORY") as string;
                       // The uncategorized node is always added last, after every named tag. Its
                       // sub-tags come from the files whose tag index is 0.
                       lsGameTagList[0].Items.Add(new GameTagItem() { Name = strUncategory, Parent = strAllFiles, Level = 1 });
                       List<string> lsSubTag = GetSubTag(0, (obDBFileInfo as List<DorteRo.Database.DbFile>));
                       foreach (string strSubTag in lsSubTag)
                       {
                           lsGameTagList[0].Items.LastOrDefault().Items.Add(new GameTagItem() { Name = strSubTag, Parent = strUncategory, Level = 2 });
                       }
                       RECentral.CRecMain.Singleton.vmManagementPage.obcTreeViewTag = lsGameTagList;
                   });

                bRes = true;
                nFailTimes = 0;
            }
            catch
            {
                // On an exception the method calls itself again. Each failure raises nFailTimes,
                // and the counter goes back to 0 on success or when giving up. With the counter at
                // 0 on entry, the sixth consecutive failure returns false.
                nFailTimes++;
                if (nFailTimes > 5)
                {
                    nFailTimes = 0;
                    bRes = false;
                }
                else
                {
                    bRes = UpdateGameTagList();
                }
            }
            return bRes;
        }

        List<string> GetSubTag(int nGameTagID, List<DorteRo.Database.DbFile> lsDbFiles)
        {
            List<string> ls = new List<string>();
            // 影片檔案資訊 DB
            if (null != lsDbFiles)
            {
                foreach (DorteRo.Database.DbFile DbFileInfo in lsDbFiles)
                {
                    if (nGameTagID == DbFileInfo.GameTagIndex)
                    {
                        // The date key is the text of FileCreatedTime before its first space.
                        string[] words = DbFileInfo.FileCreatedTime.ToString().Split(' ');
                        string strDate = words[0];
                        // A date is added only when the last added entry does not already contain
                        // it as a substring. Dates A, A, B, A therefore give A, B, A, so only
                        // neighbouring repeats are merged. A null file list returns an empty list.
                        if (null == ls.LastOrDefault() || !ls.LastOrDefault().Contains(strDate))
                        {
                            ls.Add(strDate);
                        }
                    }
                }
            }
            return ls;
        }
    }

}
