/*
 * Watches one folder, not its subfolders, with two FileSystemWatchers: one for file names, writes
 * and creation times, one for subfolder names. Their events become OnChanged and OnRenamed, with a
 * flag telling file from folder. File events pass only if the name matches the extension filter
 * built from strFileFilters. When Database is set, deletions remove the matching record and
 * renames rewrite the stored name or path before the event fires. strDirectory must be set first;
 * StartAutoSync needs it to run the database refresh on a separate thread, which StopAutoSync
 * aborts and WaitSyncFinish joins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Threading;

namespace DorteRo
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class DorviTecFileSystemWatcher : IDisposable
    {
        #region Public Memers
        public DorviTecFileSystemWatcher()
        {
            DorviTecDebug.Log();
        }
        /// <summary>
        /// Runs Dispose(false), which leaves the watchers alone and only stops the sync thread.
        /// </summary>
        ~DorviTecFileSystemWatcher()
        {
            DorviTecDebug.Log();

            Dispose(false);
        }

        /// <summary>
        /// 指定要監看的檔案類型 ex: strFileFilters = ["mp4", "avi"];表示只回報 .mp4 跟 .avi 檔案的變動訊息
        /// </summary>
        public List<string> strFileFilters
        {
            get
            {
                return m_strFileFilters;
            }
            // Builds one case-insensitive alternation, e.g. ["mp4", "avi"] gives
            // "(.*\.mp4$)|(.*\.avi$)", so "Clip.MP4" matches but "clip.mp4.tmp" does not; entries
            // go in as regex text without the leading dot.
            set
            {
                m_strFileFilters = value;

                // A null or empty list removes the filter, and IsTargetFile then accepts every
                // name.
                if (value == null || value.Count <= 0)
                {
                    lock (m_watchingRegexLock)
                        m_watchingRegex = null;
                }
                else
                {
                    //Create regular expression.
                    String strPatten = String.Format(@"(.*\.{0}$)", value[0]);
                    for (int i = 1; i < value.Count; ++i)
                        strPatten += String.Format(@"|(.*\.{0}$)", value[i]);

                    m_watchingRegex = new Regex(strPatten, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
            }
        }

        /// <summary>
        /// 指定要監看的資料夾完整路徑
        /// </summary>
        public String strDirectory
        {
            // Returns null only until a directory has been set once; setting null later stops
            // events but leaves the previous Path in place.
            get
            {
                if (m_FileWatcher == null)
                    return null;

                return m_FileWatcher.Path;
            }
            // Both watchers are disabled first so no events arrive while the path changes. Null
            // just stops watching, and a missing folder is created before watching starts.
            set
            {
                if (m_FileWatcher != null)
                    m_FileWatcher.EnableRaisingEvents = false;

                if (m_DirectoryWatcher != null)
                    m_DirectoryWatcher.EnableRaisingEvents = false;

                if (value == null)
                    return;

                DirectoryInfo di = new DirectoryInfo(value);
                if (!di.Exists)
                    di.Create();

                // Each watcher is created and subscribed only once, so setting a new directory
                // reuses it without adding duplicate handlers.
                if (m_FileWatcher == null)
                {
                    m_FileWatcher = new FileSystemWatcher();
                    // LastWrite makes content writes raise Changed, which FileSystemWatcher may
                    // raise more than once for a single save.
                    m_FileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
                    m_FileWatcher.IncludeSubdirectories = false;

                    m_FileWatcher.Changed += new FileSystemEventHandler(File_Changed);
                    m_FileWatcher.Created += new FileSystemEventHandler(File_Created);
                    m_FileWatcher.Deleted += new FileSystemEventHandler(File_Deleted);
                    m_FileWatcher.Error += new ErrorEventHandler(File_Error);
                    m_FileWatcher.Renamed += new RenamedEventHandler(File_Renamed);
                }

                if (m_DirectoryWatcher == null)
                {
                    m_DirectoryWatcher = new FileSystemWatcher();
                    // With only DirectoryName, this watcher reports creation, deletion and
                    // renaming of direct subfolders and ignores files.
                    m_DirectoryWatcher.NotifyFilter = NotifyFilters.DirectoryName;
                    m_DirectoryWatcher.IncludeSubdirectories = false;

                    m_DirectoryWatcher.Changed += new FileSystemEventHandler(Directory_Changed);
                    m_DirectoryWatcher.Created += new FileSystemEventHandler(Directory_Created);
                    m_DirectoryWatcher.Deleted += new FileSystemEventHandler(Directory_Deleted);
                    m_DirectoryWatcher.Error += new ErrorEventHandler(Directory_Error);
                    m_DirectoryWatcher.Renamed += new RenamedEventHandler(Directory_Renamed);
                }

                // Path is assigned before EnableRaisingEvents so watching starts on the new folder
                // only.
                m_FileWatcher.Path = value;
                m_FileWatcher.EnableRaisingEvents = true;

                m_DirectoryWatcher.Path = value;
                m_DirectoryWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// 提示資料夾中的檔案異動，目前僅提供 檔案 是否改變
        /// </summary>
        public event EventHandler OnChanged;
        
        /// <summary>
        /// 提示資料夾中的檔案改名異動
        /// </summary>
        public event EventHandler OnRenamed;
        
        /// <summary>
        /// Optional; while null the events are still raised but no records are updated.
        /// </summary>
        public IAVerFileSystemDatabase Database { get; set; }

        /// <summary>
        /// StartAutoSync 在另一條 thread 啟動，檢查資料夾中的檔案，與 資料庫的內容比較
        /// </summary>
        /// <returns></returns>
        public bool StartAutoSync()
        {
            // Fails without starting anything when Database or the watched folder is missing.
            if (this.Database == null)
                return false;

            if (strDirectory == null)
                return false;

            // Each call starts a fresh thread and replaces the stored reference, so StopAutoSync
            // and WaitSyncFinish act only on the latest one. Exceptions from the refresh are
            // swallowed.
            m_syncThread = new Thread((() =>
            {
                try
                {
                    DorviTecDebug.Log("Refresh directory {0}", strDirectory);
                    this.Database.RefreshDirectory(strDirectory);
                }
                catch
                {
                }
            }));
            m_syncThread.Start();
            return true;
        }

        /// <summary>
        /// 呼叫 StopAutoSync 來中止 StartAutoSync 啟動在另一條 thread 的檢查流程
        /// </summary>
        /// <returns></returns>
        public bool StopAutoSync()
        {
            // Thread.Abort throws on runtimes that do not support it, in which case this logs and
            // returns false. The reference is cleared in either case, so a later WaitSyncFinish
            // returns true at once.
            if (m_syncThread != null)
            {
                try
                {
                    m_syncThread.Abort();
                }
                catch (Exception ex)
                {
                    DorviTecDebug.Log("error: {0}", ex);

                    return false;
                }
                finally
                {
                    m_syncThread = null;
                }
            }
            return true;
        }

        /// <summary>
        /// A timeout of -1 waits without limit; returns false only when the thread is still running
        /// after nTimeout milliseconds. A thread that already ended joins immediately with true.
        /// </summary>
        public bool WaitSyncFinish(int nTimeout = -1)
        {
            if (m_syncThread == null)
                return true;

            return m_syncThread.Join(nTimeout);
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Guards reads of m_watchingRegex in IsTargetFile against the filter setter clearing it.
        /// </summary>
        readonly Object m_watchingRegexLock = new Object();
        private List<string> m_strFileFilters = null;

        /// <summary>
        /// 內部檢查檔案上的 Regular Expression
        /// </summary>
        private Regex m_watchingRegex = null;

        /// <summary>
        /// 偵查檔案變動的內部物件，看該資料夾底下有無新增/刪除/異動/檔名異動
        /// </summary>
        private FileSystemWatcher m_FileWatcher = null;

        /// <summary>
        /// 偵查子資料夾變動的內部物件，看該資料夾底下有無新增/刪除/檔名異動
        /// </summary>
        private FileSystemWatcher m_DirectoryWatcher = null;

        /// <summary>
        /// 執行 StartAutoSync 啟動的另一條 Thread
        /// </summary>
        private Thread m_syncThread = null;

        /// <summary>
        /// 檢查此檔名是否符合檔案類型 ex: strFileFilters = ["mp4", "avi"];就會檢查該檔名是否屬於 mp4 或 avi 檔名
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns>是說明檔名合法</returns>
        public bool IsTargetFile(string strFileName)
        {
            // With no filter set every name counts as a target; otherwise the regex decides on the
            // name as given, which for watcher events is the path relative to the watched folder.
            lock (m_watchingRegexLock)
            {
                if (m_watchingRegex != null)
                    return m_watchingRegex.IsMatch(strFileName);
            }
            return true;
        }

        #endregion

        #region Events

        /// <summary>
        /// File watcher events are passed on with bFile true, folder watcher events with false.
        /// FileSystemWatcher raises these on thread-pool threads, so OnChanged and OnRenamed
        /// subscribers run off the caller's thread.
        /// </summary>
        private void File_Renamed(object sender, RenamedEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}", e.ChangeType, e.Name, e.FullPath);

            FireRenamed(e, true);
        }

        /// <summary>
        /// Watcher errors are only logged and nothing is raised to subscribers.
        /// </summary>
        private void File_Error(object sender, ErrorEventArgs e)
        {
            DorviTecDebug.Log("error: {0}", e.GetException());
        }

        private void File_Deleted(object sender, FileSystemEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}", e.ChangeType, e.Name, e.FullPath);

            FireChanged(e, true);
        }

        private void File_Created(object sender, FileSystemEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}", e.ChangeType, e.Name, e.FullPath);

            FireChanged(e, true);
        }

        private void File_Changed(object sender, FileSystemEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}", e.ChangeType, e.Name, e.FullPath);

            FireChanged(e, true);
        }

        private void Directory_Renamed(object sender, RenamedEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}, e.OldName={3}, e.OldFullPath={4}",
                e.ChangeType, e.Name, e.FullPath, e.OldName, e.OldFullPath);

            FireRenamed(e, false);
        }

        private void Directory_Error(object sender, ErrorEventArgs e)
        {
            DorviTecDebug.Log("error: {0}", e.GetException());
        }

        private void Directory_Deleted(object sender, FileSystemEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}", e.ChangeType, e.Name, e.FullPath);

            FireChanged(e, false);
        }

        private void Directory_Created(object sender, FileSystemEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}", e.ChangeType, e.Name, e.FullPath);

            FireChanged(e, false);
        }

        private void Directory_Changed(object sender, FileSystemEventArgs e)
        {
            DorviTecDebug.Log("e.ChangeType={0},  e.Name={1}, e.FullPath={2}", e.ChangeType, e.Name, e.FullPath);

            FireChanged(e, false);
        }

        /// <summary>
        /// A file rename is dropped only when neither the old nor the new name matches, so "a.tmp"
        /// renamed to "a.mp4" still passes. Folder renames are never filtered.
        /// </summary>
        private void FireRenamed(RenamedEventArgs e, bool bFile)
        {
            DorviTecDebug.Log("Renaming, bFile={0}, FullPath={1} ", bFile, e.FullPath);

            if (bFile && !IsTargetFile(e.OldName) && !IsTargetFile(e.Name))
                return;

            if (Database != null)
            {
                if (bFile)
                {
                    // The record is found by the old path and, if present, gets the new name,
                    // lower-cased extension, the index of the new parent folder's record and the
                    // UTC last-write time.
                    var oFile = Database.GetDbFile(e.OldFullPath);
                    if (oFile != null)
                    {
                        var di = new FileInfo(e.FullPath);
                        var oDirectory = Database.GetDbDirectory(di.Directory.FullName);

                        oFile.FileName = di.Name;
                        oFile.Extension = di.Extension.ToLower();
                        oFile.DirectoryIndex = oDirectory.DirectoryIndex;
                        oFile.FileLastModifyTime = di.LastWriteTimeUtc;

                        Database.UpdateFileInfo(oFile);
                    }
                }
                else
                {
                    // A folder rename rewrites only the stored path of that folder's record.
                    var oDirectory = Database.GetDbDirectory(e.OldFullPath);
                    oDirectory.DirectoryPath = e.FullPath;

                    Database.UpdateDirectoryInfo(oDirectory);
                }
            }

            if (OnRenamed != null)
            {
                var args = new DorviTecFileSystemRenamedEventArgs(e, bFile);
                OnRenamed(this, args);
            }
        }

        /// <summary>
        /// Folder events skip the extension filter. Only Deleted changes touch the database;
        /// Created and Changed are just passed to OnChanged.
        /// </summary>
        private void FireChanged(FileSystemEventArgs e, bool bFile)
        {
            if (bFile && !IsTargetFile(e.Name))
                return;

            if (Database != null && e.ChangeType == WatcherChangeTypes.Deleted)
            {
                if (bFile)
                    Database.DeleteFile(e.FullPath);
                else
                    Database.DeleteDirectory(e.FullPath);
            }

            if (OnChanged != null)
            {
                var args = new DorviTecFileSystemEventArgs(e, bFile);
                OnChanged(this, args);
            }
        }
        #endregion


        #region Dispose

        /// <summary>
        /// Explicit implementation, so it is reachable only through IDisposable, e.g. by a using
        /// block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With true, setting strDirectory to null disables both watchers, then the sync thread is
        /// stopped and finalization is suppressed so the finalizer does not repeat this.
        /// </summary>
        private void Dispose(bool bSuppressFinalize)
        {
            DorviTecDebug.Log("bSuppressFinalize={0}", bSuppressFinalize);

            // from the finalizer the inner watchers may be finalized already: they stop on their own
            if (bSuppressFinalize)
                this.strDirectory = null;
            StopAutoSync();

            if (bSuppressFinalize)
                GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Exposes the type, full path and name of a watcher event, plus bFile: true when the file
    /// watcher raised it, false for the folder watcher.
    /// </summary>
    public class DorviTecFileSystemEventArgs : EventArgs
    {
        readonly FileSystemEventArgs m_args;

        public DorviTecFileSystemEventArgs(FileSystemEventArgs args, bool bFile)
        {
            m_args = args;
            this.bFile = bFile;
        }

        public bool bFile { get; private set; }

        public WatcherChangeTypes ChangeType
        {
            get
            {
                return m_args.ChangeType;
            }
        }

        public String FullPath
        {
            get
            {
                return m_args.FullPath;
            }
        }

        public String Name
        {
            get
            {
                return m_args.Name;
            }
        }
    }

    /// <summary>
    /// Same as DorviTecFileSystemEventArgs but for renames, adding the old name and old full path.
    /// </summary>
    public class DorviTecFileSystemRenamedEventArgs : EventArgs
    {
        readonly RenamedEventArgs m_args;

        public DorviTecFileSystemRenamedEventArgs(RenamedEventArgs args, bool bFile)
        {
            m_args = args;
            this.bFile = bFile;
        }

        public bool bFile { get; private set; }

        public WatcherChangeTypes ChangeType
        {
            get
            {
                return m_args.ChangeType;
            }
        }

        public String FullPath
        {
            get
            {
                return m_args.FullPath;
            }
        }

        public String Name
        {
            get
            {
                return m_args.Name;
            }
        }

        public String OldFullPath
        {
            get
            {
                return m_args.OldFullPath;
            }
        }

        public String OldName
        {
            get
            {
                return m_args.OldName;
            }
        }
    }
}
