/*
 * Keeps the management page's file list in step with the file system and tears the page down when
 * it unloads. A root change unregisters the change and rename handlers and asks the control layer
 * to create a database for the new path. Only if that succeeds does it store the path, turn on
 * auto sync and register the handlers again. Those handlers turn created, deleted and renamed
 * entries into additions, removals and renames on vmFileInfoCollections. The unload handler clears
 * that collection after stopping the task queue, the worker threads and the event registrations.
 * The view type and search commands read their command parameter and hand off to SetViewType or to
 * a search started only when no earlier search thread is still running.
 */
using DorteRo;
using DorteRo.Database;
using DorteRo.UTIL;
using MgrControllayer;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.PAGE
{
    public partial class CManagementPage : Page
    {
        #region Declaration

        private void OnPageUnloadedEvent(object sender, RoutedEventArgs e)
        {
            // Queued work is stopped before the collections and bindings are cleared further down.
            m_TaskQueue.Stop();

            // Detaches the drag-delta handler that was added to the list, so the page's thumb
            // handler is no longer reached after unload.
            FileListView.RemoveHandler(Thumb.DragDeltaEvent, ThumbEventHandler);

            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SHOW_UPLOAD_TASK_WINDOW, OnUploadWndPreviewMouseLeftButtonDown);

            CRecMain.Singleton.vmRecMainWindow.eUploadTaskWindowVisibility = Visibility.Collapsed;

            CMgrControllayer.Singleton.UnRegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, OnFileSystemChanged);
            CMgrControllayer.Singleton.UnRegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_RENAME, OnFileSystemRenamed);

            // Saves the current grouping and the grid-or-list choice to the registry under the
            // DATABASE type before the view model state is dropped.
            CRegistryConfig.Singleton.Write(REG_CONFIG.GROUP_TYPE, CRecMain.Singleton.vmManagementPage.strSortType, REG_TYPE.DATABASE);
            CRegistryConfig.Singleton.Write(REG_CONFIG.VIEW_TYPE, CRecMain.Singleton.vmManagementPage.bIsGridViewType, REG_TYPE.DATABASE);

            if (m_tdSearch != null)
            {
                m_tdSearch.Abort();
                m_tdSearch = null;
            }

            // The update thread is first asked to stop through the cancel flag and given up to one
            // second to finish on its own. Only after that wait is it aborted.
            if (m_tdUpdateInfo != null && m_tdUpdateInfo.IsAlive == true)
            {
                bIsForeceToCancelUpdateThumbnail = true;
                m_tdUpdateInfo.Join(1000);
                m_tdUpdateInfo.Abort();
            }

            if (m_tdUpdateTotalProcess != null)
            {
                m_tdUpdateTotalProcess.Abort();
                m_tdUpdateTotalProcess = null;
            }

            if (UploadWnd != null)
            {
                UploadWnd.Close();
                UploadWnd = null;
            }

            // StateList may be null here, so it is cleared only when it exists.
            if (StateList != null)
            {
                StateList.Clear();
            }

            CommandBindings.Clear();

            vmFileInfoCollections.FileInfoCollection.Clear();

            // Unsubscribing and clearing the page flag stop the main object from calling into this
            // page or treating it as the active one.
            CRecMain.Singleton.OnUpdateFileInfo -= UpdateFileInfo;
            CRecMain.Singleton.vmManagementPage.bIsManagementPage = false;

            // Dropping the DataContext detaches the page's bindings from the view models.
            DataContext = null;

            gridMainPanel.Visibility = Visibility.Hidden;

            // Requests a one-time large object heap compaction, which takes effect on the next
            // blocking full collection, the first GC.Collect below.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;

            try
            {
                // Collect, wait for finalizers, then collect again, so objects released by
                // finalizers are reclaimed in the second pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch
            {

            }
        }

        private void OnChangeDirectoryEvent(object sender, DirectoryArgs e)
        {

        }

        private void OnChangeRootEvent(object sender, DirectoryArgs e)
        {
            if (e != null)
            {
                // Unregistered before switching, so the change and rename handlers are not reached
                // while the database is created for the new path.
                CMgrControllayer.Singleton.UnRegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, OnFileSystemChanged);
                CMgrControllayer.Singleton.UnRegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_RENAME, OnFileSystemRenamed);

                string strPath = e.Info.FullName;

                // If creation fails, the handlers stay unregistered and neither the registry nor
                // auto sync is touched.
                if (CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strPath))
                {
                    CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, strPath, REG_TYPE.DATABASE);
                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_AUTO_SYNC, strPath);

                    CMgrControllayer.Singleton.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, OnFileSystemChanged);
                    CMgrControllayer.Singleton.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_RENAME, OnFileSystemRenamed);

                }
            }
        }
        #endregion

        #region File Watcher

        private void OnFileSystemChanged(object sender, EventArgs e)
        {
            if (e != null)
            {
                switch ((e as DorviTecFileSystemEventArgs).ChangeType)
                {
                    case WatcherChangeTypes.Created:

                        // A created file is added only after the supported formats are loaded and
                        // FORMAT_COMPARED succeeds for its path. In that case objExtension carries
                        // the DbFile for the new item.
                        if ((e as DorviTecFileSystemEventArgs).bFile == true)
                        {
                            if (CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.GET_SUPPORT_FORMAT, null))
                            {
                                object objExtension = null;

                                if (CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.FORMAT_COMPARED, ref objExtension, (e as DorviTecFileSystemEventArgs).FullPath) == true && objExtension != null)
                                {
                                    FileInfoViewModel vmFileInfo = vmFileInfoCollections.AddItem((e as DorviTecFileSystemEventArgs).FullPath, objExtension as DbFile);//20180306 don't use null

                                    if (vmFileInfo != null)
                                    {
                                        // A thumbnail is requested only for an item that AddItem
                                        // actually returned.
                                        UpdateThumbnail(vmFileInfo);
                                    }
                                }


                            }
                        }

                        else
                        {
                            if (CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.GET_SUPPORT_FORMAT, null))
                            {
                                // objResult starts as an empty DbDirectory and is passed by ref to
                                // UPDATE_DIRTREE for the created path. The item is added only when
                                // that call succeeds and leaves a non-null result.
                                dynamic objResult = new DbDirectory();

                                if (CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.UPDATE_DIRTREE, ref objResult, (e as DorviTecFileSystemEventArgs).FullPath) == true && objResult != null)
                                {
                                    FileInfoViewModel vmFileInfo = vmFileInfoCollections.AddItem((e as DorviTecFileSystemEventArgs).FullPath, objResult); //20180306 don't use null

                                }

                            }
                        }

                        // Runs after every creation, whether or not an item was added.
                        UpdateGameTagList();
                        break;

                    // Content changes leave the list as it is. Only creation, deletion and renames
                    // alter it.
                    case WatcherChangeTypes.Changed:

                        break;

                    case WatcherChangeTypes.Deleted:

                        // Removal is by full path alone, the same for files and directories.
                        vmFileInfoCollections.DeleteItem((e as DorviTecFileSystemEventArgs).FullPath);

                        UpdateGameTagList();
                        break;
                }
            }
        }

        private void OnFileSystemRenamed(object sender, EventArgs e)
        {
            if (e != null)
            {
                switch ((e as DorviTecFileSystemRenamedEventArgs).ChangeType)
                {
                    case WatcherChangeTypes.Renamed:

                        // Only renames of files whose new path has a supported format are applied.
                        // OldFullPath locates the existing item, and FullPath plus the DbFile give
                        // its new state. Directory renames leave the list unchanged.
                        if ((e as DorviTecFileSystemRenamedEventArgs).bFile == true)
                        {
                            if (CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.GET_SUPPORT_FORMAT, null))
                            {
                                object objExtension = null;

                                if (CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.FORMAT_COMPARED, ref objExtension, (e as DorviTecFileSystemRenamedEventArgs).FullPath) == true && objExtension != null)
                                {
                                    vmFileInfoCollections.RenameItem((e as DorviTecFileSystemRenamedEventArgs).OldFullPath, (e as DorviTecFileSystemRenamedEventArgs).FullPath, objExtension as DbFile);  //20180306 don't use null
                                }
                            }
                        }
                        break;

                }
            }
        }
        #endregion

        #region Change ViewType
        private void OnChangeViewTypeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // A missing event or parameter leaves the current view type unchanged.
            if (e == null)
            {
                return;
            }
            else if (e.Parameter == null)
            {
                return;
            }

            // Convert.ToBoolean accepts a bool or the strings "True" and "False" in any case. True
            // selects the grid view.
            bool bGridView = Convert.ToBoolean(e.Parameter);


            SetViewType(bGridView);
        }
        #endregion

        #region Search File

        private void OnSearchFileCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            else if (e.Parameter == null)
            {
                return;
            }

            // A new search starts only if none has run yet or the previous search thread has fully
            // stopped. A request made while a search is still running is ignored.
            if (m_tdSearch == null || m_tdSearch.ThreadState == ThreadState.Stopped)
            {
                // The search root comes from the registry's DIRECTORY value under the DATABASE
                // type and is passed along with the parameter's text.
                string strDatabasePath = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.DIRECTORY, REG_TYPE.DATABASE);

                CreateSearchFileInfoCollections(strDatabasePath, e.Parameter.ToString());

            }
        }

      

        #endregion
    }
}
