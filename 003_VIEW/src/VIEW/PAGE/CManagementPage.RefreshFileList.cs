/*
 * Builds the management page's file list and tag tree from database records. RefreshFileList asks
 * the controller layer for the records of a selected directory item, wraps each one in a
 * FileInfoViewModel and publishes them through vmFileInfoCollections. GetGameTagDatabaseList later
 * reads the records held by that collection to build the tag tree. GetFileGameTag fills the record
 * of a single view model. A GUID kept in strFileUpdater marks the current refresh, so an older
 * loading loop stops once a newer refresh replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using VIEW.PAGE.GROUP;
using InterfaceControl;
using VIEWMODELS.VIEWMODEL;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Collections.Concurrent;
using Microsoft.WindowsAPICodePack.Shell;
using MgrControllayer;
using System.Security.Permissions;
using InfoTracker;
using AverSystemInformation;
using System.Management;
using AVerFileManager;
using System.Web;
using System.Diagnostics.CodeAnalysis;
using static InterfaceControl.CInterfaceControlClass;
using RECentral;
using RECentral.REGISTRY;
using DorteRo.Database;
using Controllayer;

namespace VIEW.PAGE
{
    /// <summary>
    /// ManagementPage.xaml 的互動邏輯
    /// </summary>
    public partial class CManagementPage : Page
    {
        private void GetFileGameTag(dynamic vmFile)
        {
            // Group entries are skipped and keep whatever dbFile they already hold; only file
            // entries are looked up by their full path.
            if (vmFile.Group.TypeofFile != GROUP.GroupDescription.FileType.Group)
            {
                // The value is copied to a local because a property of a dynamic object cannot be
                // passed by ref. The command's result is then written back.
                object dbFile = vmFile.dbFile;
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref dbFile, vmFile.strFileFullPath);
                vmFile.dbFile = dbFile;
            }
        }

        private void GetGameTagDatabaseList()
        {
            // Entries without a database record are dropped, so GetSubTag only sees loaded
            // records.
            dynamic lsDbFiles = (from file in vmFileInfoCollections.FileInfoCollection select file.dbFile).Where(x => x != null).ToList();
            string strAllFiles = FindResource(CUtility.LAB_TEXT_FILE_ALL) as string;
            // The single root is the "all files" node at level 0, shown expanded. FindResource
            // throws if the key is missing, while TryFindResource on the next line returns null
            // instead.
            ObservableCollection<GameTagItem> lsGameTagList = new ObservableCollection<GameTagItem>(new[] { new GameTagItem() { Name = strAllFiles, Parent = "./", Level = 0, IsExpanded = true } });
            string strUncategory = TryFindResource("LAB_FILE_UNCATEGORY") as string;
            lsGameTagList[0].Items.Add(new GameTagItem() { Name = strUncategory, Parent = strAllFiles, Level = 1 });
            // Every sub-tag becomes a level 2 child of the uncategorized node. LastOrDefault picks
            // that node because it is the only child the root has.
            List<string> lsSubTag = GetSubTag(0, lsDbFiles);
            foreach (string str in lsSubTag)
                lsGameTagList[0].Items.LastOrDefault().Items.Add(new GameTagItem() { Name = str, Parent = strUncategory, Level = 2 });
            CRecMain.Singleton.vmManagementPage.obcTreeViewTag = lsGameTagList;
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        private async void RefreshFileList(object sender = null, bool status = true)
        {
            var trashItem = sender as DirectoryItem;
            // The state flips when the trash selection changes in either direction. With a null
            // sender the name comparison is false, so a page in trash mode only resets the flag
            // and loads nothing.
            if (IsTrash != (trashItem?.Name == CUtility.LAB_TEXT_DIRECTORY_TRASH))
            {
                IsTrash = !IsTrash;
                if (status && trashItem != null)
                {
                    // A fresh token invalidates any loop still running from an earlier refresh.
                    // The local copy is what this run compares against.
                    vmFileInfoCollections.strFileUpdater = Guid.NewGuid().ToString();
                    string strFileUpdater = vmFileInfoCollections.strFileUpdater;
                    /* Reset TreeView */
                    vmFileInfoCollections.strDirectoryPath = trashItem.NavPath;
                    /* Reset thumbnail */
                    krd_MediaInformation.Source = new Uri("Media/Thumbnails/Default_File.png", UriKind.Relative);
                    /* Cursor Busy */
                    CPage.Singleton.Cursor = System.Windows.Input.Cursors.Wait;
                    /* Start background work */
                    string strDirectory = CPage.mainPage.lab_DirectoryPath_Value.Content as string;
                    dynamic DbFiles = null;
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_FILES, ref DbFiles, trashItem.NavPath);
                    ObservableCollection<FileInfoViewModel> listViewModel = new ObservableCollection<FileInfoViewModel>();
                    await Dispatcher.InvokeAsync(() =>
                    {
                        int count = 0;
                        // The list is swapped for the new empty collection before the loop, so old
                        // entries vanish even if no record gets added.
                        vmFileInfoCollections.FileInfoCollection = listViewModel;
                        if (DbFiles != null)
                        {
                            foreach (DbFile dbFile in DbFiles)
                            {
                                // Stop if strFileUpdater has been updated
                                if (!vmFileInfoCollections.strFileUpdater.Equals(strFileUpdater))
                                    break;
                                // The path is the main page's directory label plus the record's
                                // directory and file name. If a later part is rooted, Path.Combine
                                // discards the parts before it.
                                var vm = new FileInfoViewModel()
                                {
                                    dbFile = dbFile,
                                    Group = new GROUP.GroupDescription(dbFile),
                                    strFileFullPath = System.IO.Path.Combine(strDirectory, dbFile.DbDirectory.DirectoryPath, dbFile.FileName)
                                };
                                CRecMain.Singleton.InvokeIfNecessary(true, delegate
                                {
                                    // Records whose file is gone from disk are not shown, but they
                                    // still count toward the pause below.
                                    if (File.Exists(vm.strFileFullPath))
                                    {
                                        listViewModel.Add(vm);
                                        vmFileInfoCollections.FileInfoCollection = listViewModel;
                                    }
                                });

                                // After every 20th record the thread sleeps for 10 ms. For 45
                                // records that means pauses after records 20 and 40.
                                count++;
                                if (count % 20 == 0)
                                    System.Threading.Thread.Sleep(10);
                            }
                        }

                        /* Reset thumbnail */
                        UpdateThumbnail(null);
                        /* Cursor Default */
                        CPage.Singleton.Cursor = System.Windows.Input.Cursors.Arrow;
                        /* Enable Delete Button */
                        CRecMain.Singleton.EnableDeletebtn(true);
                    });
                    // The count covers only files that exist on disk, so it is 0 when no records
                    // came back or none of the files were found. In that case the directory group
                    // view is refreshed for the same item.
                    if (vmFileInfoCollections.FileInfoCollection.Count == 0)
                        RefreshDirectoryGroup(trashItem);
                }
            }
        }
    }
}
