/*
 * Holds the observable list of file and directory entries shown for a folder and edits it by full
 * path. Entries are built from database file or directory records. SearchItem finds an entry by
 * exact path so that DeleteItem and RenameItem can act on it. Adds and removals go through
 * CRecMain.Singleton.InvokeIfNecessary. Renames change the found entry in place and leave the list
 * as it is.
 */
using DorteRo.Database;
using RECentral;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VIEW.PAGE.GROUP;

namespace VIEWMODELS.VIEWMODEL
{
    class FileInfoCollectionViewModel : ViewModel
    {
        ObservableCollection<FileInfoViewModel> m_listFiles = new ObservableCollection<FileInfoViewModel>();
        public ObservableCollection<FileInfoViewModel> FileInfoCollection
        {
            get => m_listFiles;
            set
            {
                // ObservableCollection does not override Equals, so this returns early only when
                // the same instance is assigned again. Any other collection replaces the list and
                // raises the change.
                if (m_listFiles != null && m_listFiles.Equals(value))
                    return;
                m_listFiles = value;
                OnPropertyChanged("FileInfoCollection");
            }
        }

        string m_strFileUpdater;
        /// <summary>
        /// Plain stored value; unlike strDirectoryPath, it raises no change notification.
        /// </summary>
        public string strFileUpdater
        { 
            get=> m_strFileUpdater; 
            set=>m_strFileUpdater = value; 
        }
        string m_strDirectoryPath;
        public string strDirectoryPath
        {
            get => m_strDirectoryPath;
            set { m_strDirectoryPath = value; OnPropertyChanged("strDirectoryPath"); }
        }
        /// <summary>
        /// Linear scan with an exact, case-sensitive string comparison, and the first match wins.
        /// This matters because neither AddItem overload rejects a second entry with the same path.
        /// With no match, vm is left as passed and false is returned.
        /// </summary>
        public bool SearchItem(ref FileInfoViewModel vm, string strFullPath)
        {
            bool bRet = false;
            foreach (FileInfoViewModel item in FileInfoCollection)
            {
                if (item.strFileFullPath.Equals(strFullPath))
                {
                    vm = item;
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }
        /// <summary>
        /// Returns false when no entry has the path. Otherwise it returns what Remove reports
        /// inside the delegate.
        /// </summary>
        public bool DeleteItem(string strFullPath)
        {

            bool bRet = false;
            FileInfoViewModel vm = null;
            if (SearchItem(ref vm, strFullPath))
            {
                if(vm != null)
                {
                    CRecMain.Singleton.InvokeIfNecessary(true, 
                        () =>
                        {
                            bRet = FileInfoCollection.Remove(vm);
                        }
                    );
                }
            }
            return bRet;
        }
        /// <summary>
        /// Edits the matching entry in place without changing the list. Bindings learn of it
        /// through the entry's own notifications: the dbFile setter reloads the thumbnail and
        /// raises its derived properties, and strFileFullPath raises its own. Group is rebuilt from
        /// the new record.
        /// </summary>
        public bool RenameItem(string strFullPath, string strNewFullPath, DbFile file)
        {
            bool bRet = false;
            FileInfoViewModel vm = null;
            if (SearchItem(ref vm, strFullPath))
            {
                if(vm != null)
                {
                    vm.dbFile = file;
                    vm.Group = new GroupDescription(file);
                    vm.strFileFullPath = strNewFullPath;
                    bRet = true;
                }
            }
            return bRet;
        }
        /// <summary>
        /// The entry is fully filled in before it is added, so bindings never see a half-built
        /// item. A null record adds nothing and returns null.
        /// </summary>
        public FileInfoViewModel AddItem(string strFullPath, DbFile file)
        {
            if(file != null)
            {
                FileInfoViewModel fileInfoData = new FileInfoViewModel();
                fileInfoData.dbFile = file;
                fileInfoData.Group = new GroupDescription(file);
                fileInfoData.strFileFullPath = strFullPath;
                fileInfoData.nFileSize = fileInfoData.dbFile.FileSize;
                CRecMain.Singleton.InvokeIfNecessary(true,
                    () =>
                    {
                        FileInfoCollection.Add(fileInfoData);
                    }
                );
                return fileInfoData;
            }
            return null;
        }
        /// <summary>
        /// Directory entries get no dbFile, so file-backed getters such as nFileIndex or
        /// nDirectoryIndex return their null or -1 fallbacks.
        /// </summary>
        public FileInfoViewModel AddItem(string strFullPath, DbDirectory dir)
        {
            if (dir != null)
            {
                FileInfoViewModel fileInfoData = new FileInfoViewModel();
                fileInfoData.dbDirectory = dir;
                fileInfoData.strFileFullPath = strFullPath;
                fileInfoData.Group = new GroupDescription(dir);
                CRecMain.Singleton.InvokeIfNecessary(true,
                    () =>
                    {
                        FileInfoCollection.Add(fileInfoData);
                    }
                );
                return fileInfoData;
            }
            return null;
        }
    }
}
