/*
 * Handles the management page's file list interactions: enabling popup menu commands, the sort
 * combo box, search, tile tooltips, opening files, selection tracking, column width clamping, drag
 * cursor feedback, and switching between grid and tile layouts. Most handlers write their results
 * into CRecMain.Singleton.vmManagementPage, which acts as the state these methods share. Selection
 * changes drive the popup menu, game-tag enabling and the multi-select count and size summary.
 * Sort, view and combo changes all reapply the sort through SetSortType, but only once
 * m_bIsInitSort is set. Upload-state warnings are counted per selected file from UploadWnd task
 * status and turned into text by stateWaringString.
 */
#region Namespace

using DorteRo.UTIL;
using InfoTracker;
using MgrControllayer;
using Newtonsoft.Json;
using RECentral;
using RECentral.REGISTRY;
using Shell32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VIEW.WINDOW;

#endregion Namespace

namespace VIEW.PAGE
{
    /// <summary>
    /// CManagementPage.xaml 的互動邏輯
    /// </summary>
    public partial class CManagementPage : Page
    {
        #region Private Member
        /// <summary>
        /// Builds a warning for a multi-file Rename, Delete or Retag by counting the upload tasks
        /// of every selected file by state. It then reports only the highest-ranked non-zero group,
        /// in the order fail, stop, uploading, prepare. For example, 2 failed and 3 stopped tasks
        /// return the failed count with message code 6. An empty string means no selected file has
        /// a task in any of these four states.
        /// </summary>
        private string MultiSelectedStateWaring(string _strType)
        {
            // Counter slots are 0 prepare, 1 uploading, 2 stop and 3 upload fail; tasks in any
            // other state are not counted.
            int[] cnt = new int[4] { 0, 0, 0, 0 };
            foreach (VIEWMODELS.VIEWMODEL.FileInfoViewModel fivm in FileListView.SelectedItems)
            {
                // Loads the upload tasks for this path into the shared StateList field by ref, and
                // the list is read right after each call.
                UploadWnd.GetUploadTaskStatus(fivm.strFileFullPath, ref StateList);
                if (StateList.Count > 0)
                {
                    foreach (VIEWMODELS.VIEWMODEL.UploadTask tk in StateList)
                    {
                        // UploadState is an int, so each enum member is cast before comparison.
                        switch (tk.UploadState)
                        {
                            case (int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.PREPARE:
                                cnt[0] += 1;
                                break;
                            case (int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING:
                                cnt[1] += 1;
                                break;
                            case (int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.STOP:
                                cnt[2] += 1;
                                break;
                            case (int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOADFAIL:
                                cnt[3] += 1;
                                break;
                        }
                    }
                }
            }
            // Checked in a fixed order so only one group is reported; the counts for fail, stop,
            // uploading and prepare map to message codes 6, 5, 1 and 2 respectively.
            if (cnt[3] != 0)
            {
                return "有" + cnt[3] + "個檔案" + stateWaringString(6, _strType);
            }
            else if (cnt[2] != 0)
            {
                return "有" + cnt[2] + "個檔案" + stateWaringString(5, _strType);
            }
            else if (cnt[1] != 0)
            {
                return "有" + cnt[1] + "個檔案" + stateWaringString(1, _strType);
            }
            else if (cnt[0] != 0)
            {
                return "有" + cnt[0] + "個檔案" + stateWaringString(2, _strType);
            }
            // No counted tasks gives an empty warning.
            return "";
        }

        /// <summary>
        /// Returns the warning text for an action type and a message code. Codes 1, 2, 5 and 6
        /// carry an instruction to stop the upload or remove the file from the list first, and code
        /// 3 is a completed notice. Any other code, or an action type other than the exact strings
        /// Rename, Delete or Retag, yields an empty string. The three action blocks differ only in
        /// the action named in the instruction.
        /// </summary>
        private string stateWaringString(int _nstate, string _strType)
        {
            switch (_strType)
            {
                case "Rename":
                    switch (_nstate)
                    {
                        case 3:
                            return "上傳已完成";
                        case 1:
                            return "等待上傳中。\r\n若欲重新命名，請先中止上傳。";
                        case 2:
                            return "上傳中。\r\n若欲重新命名，請先中止上傳。";
                        case 5:
                            return "上傳已停止。\r\n若欲重新命名，請先將檔案從清單中移除。";
                        case 6:
                            return "上傳失敗。\r\n若欲重新命名，請先將檔案從清單中移除。";
                        default:
                            return "";
                    }
                case "Delete":
                    switch (_nstate)
                    {
                        case 3:
                            return "上傳已完成";
                        case 1:
                            return "等待上傳中。\r\n若欲刪除檔案，請先中止上傳。";
                        case 2:
                            return "上傳中。\r\n若欲刪除檔案，請先中止上傳。";
                        case 5:
                            return "上傳已停止。\r\n若欲刪除檔案，請先將檔案從清單中移除。";
                        case 6:
                            return "上傳失敗。\r\n若欲刪除檔案，請先將檔案從清單中移除。";
                        default:
                            return "";
                    }
                case "Retag":
                    switch (_nstate)
                    {
                        case 3:
                            return "上傳已完成";
                        case 1:
                            return "等待上傳中。\r\n若欲編輯檔案的遊戲分類，請先中止上傳。";
                        case 2:
                            return "上傳中。\r\n若欲編輯檔案的遊戲分類，請先中止上傳。";
                        case 5:
                            return "上傳已停止。\r\n若欲編輯檔案的遊戲分類，請先將檔案從清單中移除。";
                        case 6:
                            return "上傳失敗。\r\n若欲編輯檔案的遊戲分類，請先將檔案從清單中移除。";
                        default:
                            return "";
                    }
                default:
                    return "";
            }
        }
        #endregion Private Member

        #region Event Handler

        //-------------Popup Menu Event-------------
        private void CanExecutePopupCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null args object leaves the command state untouched.
            if (e == null)
                return;

            // Commands with no parameter are always enabled, regardless of selection.
            if (e.Parameter == null)
            {
                e.CanExecute = true;
                return;
            }

            var strName = e.Parameter.ToString();

            // With nothing selected, CanExecute is never set, so it keeps its default of false and
            // the command is disabled.
            if (FileListView.SelectedItems.Count > 0)
            {
                if (FileListView.SelectedItems.Count == 1)
                {
                    e.CanExecute = true;
                }
                else
                {
                    // With several items selected, only Delete and EditGameType are enabled; any
                    // other parameter stays disabled.
                    if (strName == "Delete" || strName == "EditGameType")
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }
        #region Combo box
        /// <summary>
        /// Each combo item's Tag holds either a sort key or a sort direction. A selection therefore
        /// updates just one of strSortType or bSortIncrease and keeps the other from earlier
        /// choices.
        /// </summary>
        private void OnComboBoxSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            object item = null;
            if (e != null)
            {
                if (e.AddedItems.Count > 0)
                    item = e.AddedItems[0];
            }
            var cbiTag = item as ComboBoxItem;
            if (cbiTag != null)
            {
                // Tags matching neither switch change no setting, but the current sort is still
                // reapplied below.
                var strTag = cbiTag.Tag.ToString();
                switch (strTag)
                {
                    case "Sort.Date":
                        CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Name":
                        CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Size":
                        CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Type":
                        CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Length":
                        CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.LastModifyTime":
                        CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                }
                switch (strTag)
                {
                    case "Increase":
                        CRecMain.Singleton.vmManagementPage.bSortIncrease = true;
                        break;
                    case "Decrease":
                        CRecMain.Singleton.vmManagementPage.bSortIncrease = false;
                        break;
                }

                // Before sorting is initialized, the new values are only stored in the view-model.
                if (m_bIsInitSort)
                {
                    SetSortType(CRecMain.Singleton.vmManagementPage.strSortType,
                        CRecMain.Singleton.vmManagementPage.bSortIncrease,
                        CRecMain.Singleton.vmManagementPage.strGameTag,
                        CRecMain.Singleton.vmManagementPage.strSubTag);
                }
            }
        }
        #endregion Combo box

        #region Search
        /// <summary>
        /// Pressing Enter searches the configured directory for the text box contents.
        /// </summary>
        private void OnSearchKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                TextBox tbSearch = sender as TextBox;
                var strSearch = tbSearch.Text;
                // The root directory is read from the registry configuration on every search.
                var strDirPath = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.DIRECTORY, REG_ACCESS_RIGHT.INDEPENDENT);
                // A new search starts only if no search thread exists or the previous one has
                // stopped, so pressing Enter while a search is running does nothing.
                if ((null == m_tdSearch) || (System.Threading.ThreadState.Stopped == m_tdSearch.ThreadState))
                {
                    CreateSearchFileInfoCollections(strDirPath, strSearch);
                }
            }
        }
        #endregion Search

        #region FileTile
        private void OnTileFolderMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Sets the flag OnSelectChangedEvent checks, so that an emptied selection keeps the
        /// current selected file view-model instead of clearing it.
        /// </summary>
        private void OnTileFileMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            CRecMain.Singleton.vmManagementPage.bTileFileMouseLeftButtonDown = true;
        }

        /// <summary>
        /// Builds the tile tooltip from Windows Shell detail columns: resolution, frame rate, bit
        /// rate and duration for videos, resolution only for images, each with a readable size.
        /// Column positions are found by a one-time scan, cached in vmManagementPage, and reused
        /// for later files.
        /// </summary>
        private void OnTileFileMouseMoveEvent(object sender, MouseEventArgs e)
        {
            // Skipped while the left button is held, for example during a drag.
            if (MouseButtonState.Pressed == e.LeftButton)
                return;

            Grid currentTile = sender as Grid;
            if (null != currentTile)
            {
                try
                {
                    // The tile's Tag holds the file's full path; a missing file gets no tooltip.
                    if (File.Exists(currentTile.Tag.ToString()))
                    {
                        FileInfo file = new FileInfo(currentTile.Tag.ToString());
                        // Shell32 exposes Explorer's detail columns, and GetDetailsOf(item, i)
                        // returns column i's value as text.
                        var shell = new Shell();
                        var folder = shell.NameSpace(Path.GetDirectoryName(currentTile.Tag.ToString()));
                        var folderItem = folder.ParseName(Path.GetFileName(currentTile.Tag.ToString()));
                        var extension = file.Extension.ToString();
                        // The video check lower-cases the extension before lookup, while the image
                        // list below is matched against the extension exactly as written.
                        var videolistA = new string[] { ".MP4", ".TS", ".mp4", ".ts", ".AVI", ".avi" };
                        var imglistA = new string[] { ".JPEG", ".JPG", ".jpeg", ".jpg", ".png" };
                        string strWidth = null;
                        string strHeight = null;
                        var WIN8_OR_UNDERWIN8 = WindowInfo.WindowVersion;

                        //handle for video tooltip
                        if (videolistA.Contains(extension.ToLower()))
                        {
                            string name = file.Name, nameextension = file.Extension, size = "";

                            // Integer division by 1024 happens first, so the size is whole
                            // kilobytes, and each larger unit is truncated to two decimals. For
                            // example, 5,000,000 bytes gives 4882 KB; 4882 / 1024 = 4.767, which
                            // truncates to 476 hundredths and shows as 4.76 MB.
                            double bytes = file.Length / 1024;
                            if (bytes > (1024 * 1024 * 1024))
                                size = ((((int)((bytes / (1024 * 1024 * 1024)) * 100))) / 100.0) + " TB";
                            else if (bytes > (1024 * 1024))
                                size = ((((int)((bytes / (1024 * 1024)) * 100))) / 100.0) + " GB";
                            else if (bytes > 1024)
                                size = ((((int)((bytes / 1024) * 100))) / 100.0) + " MB";
                            else
                                size = ((bytes) + " KB");

                            string bit_rate = null, frame_rate = null, resolution = null, duration = null;
                            // A value of 0 in nShell_I[0] means the video columns have not been
                            // located yet, so all 500 detail columns are scanned; later files
                            // reuse the cached indexes.
                            if (CRecMain.Singleton.vmManagementPage.nShell_I[0] == 0)
                            {
                                for (int i = 0; i < 500; i++)
                                {
                                    if ((folder.GetDetailsOf(folderItem, i)) != "")
                                    {
                                        var numh = 0;
                                        var numw = 0;
                                        try
                                        {
                                            // A column whose value, and the value two columns
                                            // later, both parse as integers is taken as height,
                                            // with width at i+2 and frame rate at i+1. The loop
                                            // does not stop at a match, so the last matching
                                            // position is the one cached.
                                            if (int.TryParse(folder.GetDetailsOf(folderItem, i), out numh) && int.TryParse(folder.GetDetailsOf(folderItem, (i + 2)), out numw))
                                            {
                                                strWidth = numw.ToString();
                                                strHeight = numh.ToString();
                                                frame_rate = folder.GetDetailsOf(folderItem, i + 1);
                                                resolution = strWidth + " x " + strHeight;
                                                CRecMain.Singleton.vmManagementPage.nShell_I[0] = i;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failed read skips the duration and bit-rate checks
                                            // for this column.
                                            continue;
                                        }
                                        //時間長度格式
                                        if (folder.GetDetailsOf(folderItem, i).Split(':').Length == 3)
                                        {
                                            // A value with exactly two colons (hh:mm:ss form) is
                                            // taken as the duration, and its column is cached.
                                            duration = folder.GetDetailsOf(folderItem, i);
                                            CRecMain.Singleton.vmManagementPage.timeduration = i;
                                        }
                                        if (folder.GetDetailsOf(folderItem, i).Contains("kbps"))
                                        {
                                            // Any column whose text contains kbps is taken as the
                                            // bit rate.
                                            bit_rate = folder.GetDetailsOf(folderItem, i);
                                            CRecMain.Singleton.vmManagementPage.nBitrate_I = i;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The cached path reads columns by position without checking them,
                                // so it relies on each video exposing the same column layout as
                                // the first one scanned.
                                strWidth = folder.GetDetailsOf(folderItem, CRecMain.Singleton.vmManagementPage.nShell_I[0] + 2);
                                strHeight = folder.GetDetailsOf(folderItem, CRecMain.Singleton.vmManagementPage.nShell_I[0]);
                                bit_rate = folder.GetDetailsOf(folderItem, CRecMain.Singleton.vmManagementPage.nBitrate_I);
                                frame_rate = folder.GetDetailsOf(folderItem, CRecMain.Singleton.vmManagementPage.nShell_I[0] + 1);
                                duration = folder.GetDetailsOf(folderItem, CRecMain.Singleton.vmManagementPage.timeduration);
                                resolution = strWidth + " x " + strHeight;
                            }


                            // Only the frame rate text before its first space is shown, followed
                            // by p, giving a line like 1920 x 1080@60p. An exception anywhere in
                            // this block is swallowed by the outer catch and leaves the tooltip
                            // unchanged.
                            currentTile.ToolTip =
                                            name + "\n" +
                                            this.TryFindResource("LAB_GROUP_TYPE_VIDEO") + " " + resolution + "@" + frame_rate.Split(' ')[0] + "p," + bit_rate + " " + "\n" +
                                            this.TryFindResource("LAB_SIZE") + " " + size + "\n" +
                                            this.TryFindResource("LAB_TIME_DURATION") + " " + duration;
                        }
                        else

                        //handle for image tooltip
                        if (imglistA.Contains(extension))
                        {
                            string name = file.Name, nameextension = file.Extension, size = "";
                            double bytes = file.Length / 1024;
                            string resolution = null;
                            if (bytes > (1024 * 1024 * 1024))
                                size = ((((int)((bytes / (1024 * 1024 * 1024)) * 100))) / 100.0) + " TB";
                            else if (bytes > (1024 * 1024))
                                size = ((((int)((bytes / (1024 * 1024)) * 100))) / 100.0) + " GB";
                            else if (bytes > 1024)
                                size = ((((int)((bytes / 1024) * 100))) / 100.0) + " MB";
                            else
                                size = ((bytes) + " KB");

                            // Images use the same caching scheme through nShell_I[1]. The first
                            // space-separated token of each column has its first character dropped
                            // before parsing, with width at column i and height at i+2.
                            if (CRecMain.Singleton.vmManagementPage.nShell_I[1] == 0)
                            {
                                for (int i = 0; i < 500; i++)
                                {
                                    int numh = 0, numw = 0;
                                    try
                                    {
                                        var width = folder.GetDetailsOf(folderItem, i).Split(' ')[0];
                                        // The empty check avoids calling Substring on an empty
                                        // token; any other parse or index error for a column is
                                        // ignored and the scan continues.
                                        if (width != "" && int.TryParse(width.Substring(1, width.Length - 1), out numw))
                                        {
                                            var height = folder.GetDetailsOf(folderItem, (i + 2)).Split(' ')[0];
                                            if (height != "" && int.TryParse(height.Substring(1, height.Length - 1), out numh))
                                            {
                                                strWidth = numw.ToString();
                                                strHeight = numh.ToString();
                                                resolution = (strWidth + " x " + strHeight);
                                                CRecMain.Singleton.vmManagementPage.nShell_I[1] = i;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            else
                            {
                                // The cached path takes the first token of each column as is,
                                // without dropping a leading character.
                                strHeight = folder.GetDetailsOf(folderItem, CRecMain.Singleton.vmManagementPage.nShell_I[1] + 2).Split(' ')[0];
                                strWidth = folder.GetDetailsOf(folderItem, CRecMain.Singleton.vmManagementPage.nShell_I[1]).Split(' ')[0];
                                resolution = (strWidth + " x " + strHeight);
                            }

                            // The image tooltip reuses the video type label resource for its
                            // resolution line and has no duration line.
                            currentTile.ToolTip =
                                            name + "\n" +
                                            this.TryFindResource("LAB_GROUP_TYPE_VIDEO") + " " + resolution + "\n" +
                                            this.TryFindResource("LAB_SIZE") + " " + size;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion FileTile
        #region FileListView Event
        // 連點兩下開啟檔案
        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The check passes for any left-button press with a ClickCount of 1 or more, and a
            // file is opened only when exactly one item is selected.
            if (e.ClickCount >= 1 && e.ChangedButton == MouseButton.Left && e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    if (FileListView.SelectedItems.Count == 1)
                    {
                        // The loop only serves to reach the single selected item and breaks after
                        // the first one.
                        foreach (VIEWMODELS.VIEWMODEL.FileInfoViewModel FileInfoVM in FileListView.SelectedItems)
                        {
                            if (FileListView.SelectedItems.Contains(FileInfoVM))
                            {
                                // A path that no longer exists on disk is ignored.
                                if (!File.Exists(FileInfoVM.strFileFullPath))
                                    break;

                                try
                                {
                                    // Opens the file with its shell-associated application; a
                                    // failure is logged, not shown.
                                    Process.Start(FileInfoVM.strFileFullPath);
                                }
                                catch (Exception ex)
                                {
                                    CAVerDebug.Log(ex.Message);
                                }
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Keeps the page view-model in step with the list selection. Zero items resets the upload
        /// state and hides the popup menu, one item becomes the selected file, and several items
        /// switch to a multi-select summary of count and total size. Any exception is swallowed,
        /// which can leave the view-model only partly updated.
        /// </summary>
        private void OnSelectChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (FileListView.SelectedItems.Count <= 1)
                {
                    if (FileListView.SelectedItems.Count == 0)
                    {
                        CRecMain.Singleton.vmManagementPage.nSelectedFileCount = FileListView.SelectedItems.Count;
                        CRecMain.Singleton.vmManagementPage.bIsPopUpMenuVisible = false;
                        CRecMain.Singleton.vmManagementPage.bIsGameTagEnable = false;
                        CRecMain.Singleton.vmManagementPage.nUploadState = (int)MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.NONE;

                        // A live state-info thread is aborted once the selection is empty.
                        if (null != m_tdStateInfo)
                        {
                            if (m_tdStateInfo.IsAlive)
                            {
                                m_tdStateInfo.Abort();
                            }
                        }

                        // A tile mouse-down sets this flag, which keeps the current selected file
                        // view-model instead of clearing it.
                        if (CRecMain.Singleton.vmManagementPage.bTileFileMouseLeftButtonDown == false)
                        {
                            CRecMain.Singleton.vmManagementPage.vmSelectedFileInfoVM = null;
                        }
                    }
                    else if (FileListView.SelectedItems.Count == 1)
                    {
                        CRecMain.Singleton.vmManagementPage.nSelectedFileCount = FileListView.SelectedItems.Count;
                        CRecMain.Singleton.vmManagementPage.vmSelectedFileInfoVM = FileListView.SelectedItem as VIEWMODELS.VIEWMODEL.FileInfoViewModel;
                        CRecMain.Singleton.vmManagementPage.bIsPopUpMenuVisible = true;
                        CRecMain.Singleton.vmManagementPage.bIsGameTagEnable = true;

                        OnUpdateUploading();
                        OnUpdateTotalProcess();
                    }
                }
                else
                {
                    // In multi-select, every selected item hides its upload, re-upload and stop
                    // controls.
                    foreach (VIEWMODELS.VIEWMODEL.FileInfoViewModel vm in FileListView.SelectedItems)
                    {
                        vm.bCanUpload = false;
                        vm.VCanReupload = System.Windows.Visibility.Collapsed;
                        vm.VIsUploadStop = System.Windows.Visibility.Collapsed;
                    }

                    CRecMain.Singleton.vmManagementPage.bIsPopUpMenuVisible = false;
                    // Game tags stay editable for multiple files, matching CanExecutePopupCommand,
                    // which allows EditGameType with more than one item selected.
                    CRecMain.Singleton.vmManagementPage.bIsGameTagEnable = true;
                    if (m_tdStateInfo != null)
                    {
                        if (m_tdStateInfo.IsAlive)
                        {
                            m_tdStateInfo.Abort();
                        }

                    }
                    // The MultiSelected state is set after any live state-info thread has been
                    // aborted, as with an empty selection.
                    CRecMain.Singleton.vmManagementPage.nUploadState = (int)EnumUploadstate.MultiSelected;
                    long lFileSizes = 0;
                    // ListBoxSelector holds the containers picked by drag selection. When it
                    // covers at least as many items as the ListBox selection and neither is empty,
                    // its items' sizes are summed and its count is used.
                    List<FrameworkElement> qlist = QuickZip.Windows.Controls.ListBoxSelector.SelectedItem;
                    ListBox itemList = sender as ListBox;
                    if ((qlist.Count >= itemList.SelectedItems.Count) && (qlist.Count != 0 && itemList.SelectedItems.Count != 0))
                    {
                        foreach (ListViewItem qt in qlist)
                        {
                            VIEWMODELS.VIEWMODEL.FileInfoViewModel qucik = qt.Content as VIEWMODELS.VIEWMODEL.FileInfoViewModel;
                            if (qucik != null)
                                lFileSizes += qucik.nFileSize;
                        }
                        CRecMain.Singleton.vmManagementPage.nSelectedFileCount = qlist.Count;
                    }
                    else
                    {
                        // Otherwise, sizes are summed over the full collection for items present
                        // in the ListBox selection.
                        foreach (VIEWMODELS.VIEWMODEL.FileInfoViewModel fivm in vmFileInfoCollections.FileInfoCollection.ToList())
                        {
                            if (itemList.SelectedItems.Contains(fivm))
                                lFileSizes += fivm.nFileSize;
                        }
                        CRecMain.Singleton.vmManagementPage.nSelectedFileCount = itemList.SelectedItems.Count;
                    }
                    // The total size text, the count and a null selected view-model together make
                    // up the multi-select summary.
                    CRecMain.Singleton.vmManagementPage.strSelectedFileTotalSize = strFileSizeUnit(lFileSizes);
                    CRecMain.Singleton.vmManagementPage.vmSelectedFileInfoVM = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs while a column header's resize thumb is dragged, and snaps the column back to 60
        /// whenever the drag makes it narrower.
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var minColumnWidth = 60; // Never let a column be narrower than 60
            var thumb = e.OriginalSource as System.Windows.Controls.Primitives.Thumb;
            var column = thumb.TemplatedParent as System.Windows.Controls.GridViewColumnHeader;

            if (column != null)
            {
                if (column.Column.ActualWidth < minColumnWidth)
                    column.Column.Width = minColumnWidth;
            }
        }
        #endregion FileListView Event
        #endregion Event Handler

        #region Public Function
        /// <summary>
        /// update the Total Process:progress bar
        /// </summary>
        private void OnUpdateTotalProcess()
        {
        }


        /// <summary>
        /// update the Uploading File:progress bar
        /// </summary>
        private void OnUpdateUploading()
        {
        }
        #endregion Public function

        #region Mouse Drag
        private void OnFileListViewMouseDownEvent(object sender, MouseEventArgs e)
        {
            // Records the press point in main-window coordinates as the origin for the distance
            // test in OnMouseMoveEvent.
            mouseLocate = e.GetPosition(System.Windows.Application.Current.MainWindow);
        }

        /// <summary>
        /// While nIsInArea is 0 and the left button is held, moving more than 3 units from the
        /// press point shows the No cursor; every other case restores Arrow. For example, moving
        /// from (10,10) to (13,14) is a distance of 5, so No is shown.
        /// </summary>
        private void OnMouseMoveEvent(object sender, MouseEventArgs e)
        {
            if (0 == CRecMain.Singleton.vmManagementPage.nIsInArea)
            {
                if (MouseButtonState.Pressed == e.LeftButton)
                {
                    var mouseLocate1 = e.GetPosition(System.Windows.Application.Current.MainWindow);
                    if (distance(mouseLocate, mouseLocate1) > 3 && mouseLocate != mouseLocate1)
                    {
                        this.Cursor = System.Windows.Input.Cursors.No;
                    }
                    else
                    {
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                }
                else
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
            else
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Returns the Euclidean distance between the two points.
        /// </summary>
        private double distance(Point P0, Point P1)
        {
            return Math.Sqrt(Math.Abs((P0.X - P1.X) * (P0.X - P1.X) + (P0.Y - P1.Y) * (P0.Y - P1.Y)));
        }
        #endregion Mouse Drag

        #region Private function
        /// <summary>
        /// Switches the list between the GridView and TileView resources and records the choice in
        /// the view-model. It then reassigns the item container style selector for the new layout,
        /// and reapplies the current sort once sorting has been initialized.
        /// </summary>
        private void SetViewType(bool bIsGridView)
        {
            if (FileListView.Equals(null))
            {
                return;
            }
            if (bIsGridView == true)
            {
                FileListView.View = FileListView.FindResource("GridView") as ViewBase;
            }
            else
            {
                FileListView.View = FileListView.FindResource("TileView") as ViewBase;
            }
            CRecMain.Singleton.vmManagementPage.bIsGridViewType = bIsGridView;
            FileListView.ItemContainerStyleSelector = FileListView.FindResource("ListViewItemStyleSelector") as StyleSelector;

            if (m_bIsInitSort)
            {
                SetSortType(CRecMain.Singleton.vmManagementPage.strSortType,
                        CRecMain.Singleton.vmManagementPage.bSortIncrease,
                        CRecMain.Singleton.vmManagementPage.strGameTag,
                        CRecMain.Singleton.vmManagementPage.strSubTag);
            }
        }


        /// <summary>
        /// Replaces any existing grouping on the list's default collection view with a single group
        /// on the named property.
        /// </summary>
        private void SetGroupType(string strGroup, bool bIncrease = true)
        {
            if (FileListView.Equals(null))
            {
                return;
            }
            // WPF returns one shared default view per source, so this grouping applies to every
            // control bound to the same ItemsSource.
            System.Windows.Data.CollectionView cv = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(FileListView.ItemsSource);
            if (cv != null)
            {
                cv.GroupDescriptions.Clear();
                System.Windows.Data.PropertyGroupDescription pg1 = new System.Windows.Data.PropertyGroupDescription(strGroup);
                cv.GroupDescriptions.Add(pg1);
            }
        }
        #endregion Private function
    }
}
