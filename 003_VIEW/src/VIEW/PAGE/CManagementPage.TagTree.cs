/*
 * Drives the management page's tag tree, file list, sort headers and item events. Selecting a tag
 * sets the title bar, resolves a main and sub tag, asks the control layer for matching database
 * files, and queues a background task that turns them into view models, keeping only files that
 * still exist on disk. The chosen tag is then written to the registry. The singleton
 * vmManagementPage holds sort key, sort direction and current tags shared by these handlers. A
 * GUID in strFileUpdater marks the latest selection, so a newer selection makes an older
 * population loop stop.
 */
#region

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using DorteRo;
using DorteRo.Database;
using VIEWMODELS.VIEWMODEL;
using DbFile = DorteRo.Database.DbFile;

#endregion

namespace VIEW.PAGE
{
    /// <summary>
    ///     ManagementPage.xaml 的互動邏輯
    /// </summary>
    public partial class CManagementPage
    {
        /// <summary>
        /// Tree levels decide the tags: Level 0 means all games and leaves both tags null, Level 1
        /// uses the item name as main tag, and Level 2 uses Parent as main tag and Name as sub tag.
        /// An empty main tag is shown with the uncategorized label in the title.
        /// </summary>
        private void OnTagTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (tagTreeView.SelectedItem != null)
            {
                var tag = tagTreeView.SelectedItem as GameTagItem;
                string maintag = null, sub = null;
                if (tag.Level == 0)
                {
                    RECentral.CRecMain.Singleton.vmManagementPage.strTitleBarContent =
                        TryFindResource("LAB_ALL_GAMES") + (string) TryFindResource("LAB_AV_FILE");
                }
                else if (tag.Level == 1)
                {
                    maintag = tag.Name;
                    if (maintag == "")
                        RECentral.CRecMain.Singleton.vmManagementPage.strTitleBarContent =
                            TryFindResource("LAB_FILE_UNCATEGORY") + (string) TryFindResource("LAB_AV_FILE");
                    else
                        RECentral.CRecMain.Singleton.vmManagementPage.strTitleBarContent =
                            maintag + TryFindResource("LAB_AV_FILE");
                }
                else if (tag.Level == 2)
                {
                    maintag = tag.Parent;
                    sub = tag.Name;
                    if (maintag == "")
                        RECentral.CRecMain.Singleton.vmManagementPage.strTitleBarContent =
                            TryFindResource("LAB_FILE_UNCATEGORY") + (string) TryFindResource("LAB_AV_FILE");
                    else
                        RECentral.CRecMain.Singleton.vmManagementPage.strTitleBarContent =
                            maintag + TryFindResource("LAB_AV_FILE");
                }

                // Scrolls the current list back to its first row before it is replaced by the new
                // search results.
                if (FileListView.Items.Count != 0)
                    FileListView.ScrollIntoView(FileListView.Items[0]);

                // The tree can carry the localized uncategorized label as a tag name; it is mapped
                // back to the empty string that the search uses for untagged files.
                string tag1 = (string) TryFindResource("LAB_FILE_UNCATEGORY");
                if (maintag != null && maintag.Equals(tag1))
                    maintag = "";

                // Base recording directory from the registry config; it is used both as a search
                // argument and as the root of each file's full path.
                var strDirectory =
                    RECentral.REGISTRY.CRegistryConfig.Singleton.Read<string>(RECentral.REGISTRY.REG_CONFIG.DIRECTORY,
                        RECentral.REGISTRY.CRegistryConfig.Singleton.CONFIG);
                var strDirectoryPath = "";
                // Declared as object because GetCommand fills it through a ref object parameter;
                // it is later enumerated as a plain IEnumerable of DbFile.
                object listDbFile = new System.Collections.Generic.List<DbFile>();
                SetFilters();
                EnumSearchOrder sortType;
                // Maps the sort key string kept by the header-click handler to the search order;
                // an unknown or unset key falls back to Name.
                switch (RECentral.CRecMain.Singleton.vmManagementPage.strSortType)
                {
                    case "Sort.Date":
                        sortType = EnumSearchOrder.CreatedDate;
                        break;
                    case "Sort.Name":
                        sortType = EnumSearchOrder.Name;
                        break;
                    case "Sort.Size":
                        sortType = EnumSearchOrder.Size;
                        break;
                    case "Sort.Type":
                        sortType = EnumSearchOrder.Extension;
                        break;
                    case "Sort.Length":
                        sortType = EnumSearchOrder.Duration;
                        break;
                    default:
                        sortType = EnumSearchOrder.Name;
                        break;
                }

                // Tags are stored in the shared view model so later header clicks can repeat the
                // search through SetSortType with the same tags.
                RECentral.CRecMain.Singleton.vmManagementPage.strGameTag = maintag;
                RECentral.CRecMain.Singleton.vmManagementPage.strSubTag = sub;
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.GET_DB_SEARCH_FILES,
                    ref listDbFile, strDirectory, strDirectoryPath,
                    RECentral.CRecMain.Singleton.vmManagementPage.strGameTag,
                    RECentral.CRecMain.Singleton.vmManagementPage.strSubTag, sortType,
                    RECentral.CRecMain.Singleton.vmManagementPage.bSortIncrease);

                // A fresh GUID per selection; the queued task checks it before each item and
                // breaks once a later selection has replaced it.
                var strUuid = Guid.NewGuid().ToString();
                vmFileInfoCollections.strFileUpdater = strUuid;

                // Built here but assigned inside the task, so the list shown switches to this
                // empty collection only when the task starts running.
                var listViewModel = new System.Collections.ObjectModel.ObservableCollection<FileInfoViewModel>();
                // 把 DB FILE，轉成 ViewModel
                m_TaskQueue.AddTask(o =>
                {
                    var iCount = 0;

                    //更新傳上來的資料
                    vmFileInfoCollections.FileInfoCollection = listViewModel;
                    if (listDbFile != null)
                        foreach (DbFile dbFile in (System.Collections.IEnumerable) listDbFile)
                        {
                            // Stops filling this collection as soon as a newer selection has
                            // written a different GUID.
                            if (!vmFileInfoCollections.strFileUpdater.Equals(strUuid))
                                break;

                            var vm = new FileInfoViewModel();
                            vm.dbFile = dbFile;
                            vm.Group = new GROUP.GroupDescription(dbFile);
                            // Full path is base directory, the record's directory path and file
                            // name; for example "D:\Rec", "Game" and "a.mp4" give
                            // "D:\Rec\Game\a.mp4".
                            vm.strFileFullPath = Path.Combine(strDirectory, dbFile.DbDirectory.DirectoryPath,
                                dbFile.FileName);

                            // The add runs through InvokeIfNecessary because listViewModel is
                            // bound to the view; the existence check also runs there, so records
                            // whose file was deleted are skipped.
                            RECentral.CRecMain.Singleton.InvokeIfNecessary(true,
                                () =>
                                {
                                    if (File.Exists(vm.strFileFullPath))
                                    {
                                        listViewModel.Add(vm);
                                        vmFileInfoCollections.FileInfoCollection = listViewModel;
                                    }
                                });

                            iCount++;
                            // Pauses 10 ms after every 20 items, e.g. 100 files give 5 pauses,
                            // about 50 ms, giving the queued UI adds time to run.
                            if (iCount%20 == 0)
                                System.Threading.Thread.Sleep(10);
                        }
                    // Runs after the loop ends, including when it broke out early for a newer
                    // selection.
                    UpdateThumbnail(null);
                });

                // Persists the selection as display strings: Level 0 stores the all-games label, a
                // null or empty main tag stores the uncategorized label, and a null sub tag is
                // stored as "".
                var strPath = @"\FileManagement";
                if (tag.Level == 0)
                    maintag = TryFindResource("LAB_ALL_GAMES") as string;
                if (maintag == null || maintag.Length == 0)
                    maintag = TryFindResource("LAB_FILE_UNCATEGORY") as string;
                if (sub == null)
                    sub = "";
                RECentral.REGISTRY.RegistryAdapter.Write(strPath, "GameTag", maintag);
                RECentral.REGISTRY.RegistryAdapter.Write(strPath, "SubGameTag", sub);
            }
        }

        /// <summary>
        /// Focuses the tree item under the pointer so it becomes the selection before the context
        /// menu is evaluated.
        /// </summary>
        private void tagTreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //=== Change treeviewItem to the current item when mouse right click
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
            }
            // The context menu is hidden through opacity 0 for anything except a Level 1 tag that
            // is not the uncategorized label.
            tagTreeView = sender as TreeView;
            var gametag = tagTreeView.SelectedItem as GameTagItem;
            if (gametag == null || gametag.Level != 1 ||
                gametag.Name == TryFindResource("LAB_FILE_UNCATEGORY") as string)
            {
                tagTreeView.ContextMenu.Opacity = 0;
            }
            else
            {
                if (gametag.Level == 1)
                {
                    tagTreeView.ContextMenu.Opacity = 100;
                }
            }

        }


        /// <summary>
        /// Walks up the visual tree from the hit element until it reaches a TreeViewItem; returns
        /// null when none is found, such as a click on empty tree space.
        /// </summary>
        public TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
            {
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);
            }

            return source as TreeViewItem;
        }

        private void tagTreeView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) 
        {
        }

        /// <summary>
        /// Header Tag must be one of the five sort keys to change strSortType; any other Tag keeps
        /// the previous key.
        /// </summary>
        private void OnGridViewColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            var header = sender as GridViewColumnHeader;
            if (header != null)
            {
                var strTag = header.Tag.ToString();
                switch (strTag)
                {
                    case "Sort.Date":
                        RECentral.CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Name":
                        RECentral.CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Size":
                        RECentral.CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Type":
                        RECentral.CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                    case "Sort.Length":
                        RECentral.CRecMain.Singleton.vmManagementPage.strSortType = strTag;
                        break;
                }

                // Every click flips the direction, whether it hits the same column or a different
                // one, so two clicks on one column restore the first order.
                if (RECentral.CRecMain.Singleton.vmManagementPage.bSortIncrease)
                {
                    RECentral.CRecMain.Singleton.vmManagementPage.bSortIncrease = false;
                }
                else
                {
                    RECentral.CRecMain.Singleton.vmManagementPage.bSortIncrease = true;
                }
                // Repeats the search with the stored key, direction and the tags saved by the last
                // tree selection.
                SetSortType(RECentral.CRecMain.Singleton.vmManagementPage.strSortType,
                    RECentral.CRecMain.Singleton.vmManagementPage.bSortIncrease,
                    RECentral.CRecMain.Singleton.vmManagementPage.strGameTag,
                    RECentral.CRecMain.Singleton.vmManagementPage.strSubTag);
            }
        }

        private void OnPagePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left press on the page clears the share selection flag.
            RECentral.CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = false;
        }


        /// <summary>
        /// Reloads one file's record by name and updates the matching list entry's share icons.
        /// SharedPlatform is a bit set: 1 Facebook, 2 YouTube, 4 Twitter. For example 5 gives
        /// nisUploadFacebook 1, nisUploadYoutube 0, nisUploadTwitter 4, and VisUpload Visible. The
        /// flags hold the masked values, not 0 or 1.
        /// </summary>
        private void UpdateFileInfo(string _filename)
        {
            object dbfile = null;
            MgrControllayer.CMgrControllayer.Singleton.GetCommand(
                MgrControllayer.MGR_CTRL_CMD.GET_DB_FILE, ref dbfile, _filename);
            if (dbfile != null)
            {
                FileInfoViewModel vifileinfo = null;
                vmFileInfoCollections.SearchItem(ref vifileinfo, _filename);
                if (vifileinfo != null)
                {
                    // Icons are recalculated only when the stored value differs from the database
                    // value.
                    if (vifileinfo.dbFile.SharedPlatform != (dbfile as DbFile).SharedPlatform)
                    {
                        vifileinfo.nisUploadFacebook = (dbfile as DbFile).SharedPlatform & 1;
                        vifileinfo.nisUploadYoutube = (dbfile as DbFile).SharedPlatform & 2;
                        vifileinfo.nisUploadTwitter = (dbfile as DbFile).SharedPlatform & 4;
                        if ((dbfile as DbFile).SharedPlatform != 0)
                            vifileinfo.VisUpload = Visibility.Visible;
                        else
                            vifileinfo.VisUpload = Visibility.Collapsed;
                    }
                    // Always copied, so the next comparison starts from the latest database value.
                    vifileinfo.dbFile.SharedPlatform = (dbfile as DbFile).SharedPlatform;
                }
            }
        }
        /// <summary>
        /// 在下拉按鈕上點擊滑鼠後的響應
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIN_DE_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the drop-down on each press instead of relying on the default open
            // behaviour.
            if (IN_DE.IsDropDownOpen)
                IN_DE.IsDropDownOpen = false;
            else
                IN_DE.IsDropDownOpen = true;
        }
        private void OnTypeSoft_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same toggle as IN_DE, for the TypeSoft drop-down.
            if (TypeSoft.IsDropDownOpen)
                TypeSoft.IsDropDownOpen = false;
            else
                TypeSoft.IsDropDownOpen = true;
        }

        /// <summary>
        /// Only Level 1 tags can be edited. The dialog is centred over the file list, offset 270
        /// from the main window's left edge and 72 from its top.
        /// </summary>
        private void OnMenuItemEditGroupGameTypeClick(object sender, RoutedEventArgs e)
        {
            if (tagTreeView.SelectedItem != null)
            {
                var selectItem = tagTreeView.SelectedItem as GameTagItem;
                if (selectItem.Level != 1)
                    return;
                ReNameAllGameTagWindow = new WINDOW.GameTagSettingAllWindow(selectItem);

                ReNameAllGameTagWindow.Left = Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth/2 -
                                              ReNameAllGameTagWindow.Width/2;
                ReNameAllGameTagWindow.Top = Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight/2 -
                                             ReNameAllGameTagWindow.Height/2;
                ReNameAllGameTagWindow.Topmost = false;
                ReNameAllGameTagWindow.Focus();
                var result = ReNameAllGameTagWindow.ShowDialogEx();

                // "|None|" skips the refresh; an empty result is shown as the uncategorized label
                // so the tree can reselect it after the tag list is rebuilt.
                if (result != "|None|")
                {
                    if (result == "")
                        result = TryFindResource("LAB_FILE_UNCATEGORY") as string;
                    UpdateGameTagList();
                    UpdateSelectedGameTag(result);
                    // Failures of the analytics call are logged and do not affect the edit.
                    try
                        {
                            Controllayer.CControllayer.Singleton.Ga4Controller.SendGaFunction(Controllayer.USER_COLLECT_API.GA_FUNCTION_ACTION.STORAGE, Controllayer.USER_COLLECT_API.GA_FUNCTION_DETIAL.STORAGE_TAG_EDIT, -1, -1, "", "", -1, true);
                        }catch (Exception ex) { DorviTecDebug.Log(ex.Message); }
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one file is selected; the file is opened through Process.Start
        /// with its shell association, start errors are logged, and a missing file does nothing.
        /// </summary>
        private void OnMenuItemPlaybackClick(object sender, RoutedEventArgs e)
        {
            if (FileListView.SelectedItems.Count == 1)
            {
                foreach (FileInfoViewModel dbFileInfo in FileListView.SelectedItems)
                {
                    if (FileListView.SelectedItems.Contains(dbFileInfo))
                    {
                        if (File.Exists(dbFileInfo.strFileFullPath))
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(dbFileInfo.strFileFullPath);
                            }
                            catch (Exception ex)
                            {
                                InfoTracker.CAVerDebug.Log(ex.Message);
                            }
                            return;
                        }
                        return;
                    }
                }
            }
        }

        private void OnGridShareWebMouseEnter(object sender, MouseEventArgs e)
        {
            // Set while the pointer is over the share grid and cleared on leave.
            RECentral.CRecMain.Singleton.vmManagementPage.bLockShareWebSelection = true;
        }

        private void OnGridShareWebMouseLeave(object sender, MouseEventArgs e)
        {
            RECentral.CRecMain.Singleton.vmManagementPage.bLockShareWebSelection = false;
        }

        /// <summary>
        /// Pressing an item's panel selects its view model in the list before the regular
        /// mouse-down handling; any exception is swallowed.
        /// </summary>
        private void OnItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var grid = sender as StackPanel;
                if (grid != null)
                {
                    if (grid.DataContext is FileInfoViewModel)
                    {
                        var fileinfo = (grid.DataContext as FileInfoViewModel);
                        FileListView.SelectedItem = fileinfo;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a file drag of the item's full path as FileDrop, with a drop shadow on the panel;
        /// DoDragDrop returns only when the drag ends, and exceptions are swallowed.
        /// </summary>
        private void OnItemMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var grid = sender as StackPanel;
                if (grid != null)
                {
                    if (grid.DataContext is FileInfoViewModel)
                    {
                        var fileinfo = (grid.DataContext as FileInfoViewModel);
                        string[] fileArray = {fileinfo.strFileFullPath};
                        grid.Effect = new DropShadowEffect() {Opacity = 0.75};
                        DragDrop.DoDragDrop(grid, new DataObject(DataFormats.FileDrop, fileArray), DragDropEffects.All);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
