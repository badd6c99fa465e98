using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace DorteRo.Database
{
    /// <summary>
    /// The library databases as the manager layer (010's CMgrControllayer) sees them: one library database
    /// (RECentral3.db) in each library folder, the one the library page syncs being the default; the live-editing
    /// thumbnails database; and the watcher that keeps the default folder and its database in step.
    /// </summary>
    public sealed class CDatabaseController
    {
        public const String DB_FILE_NAME = "RECentral3.db";

        private static volatile CDatabaseController m_objInstance = null;
        private static object m_objInstanceLock = new object();

        public static CDatabaseController Singleton
        {
            get
            {
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {
                            m_objInstance = new CDatabaseController();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        /// <summary>library folder -> its database</summary>
        private readonly Dictionary<String, DorviTecFileSystemDatabase> m_dicDatabases = new Dictionary<String, DorviTecFileSystemDatabase>();
        private readonly object m_lockDatabases = new object();
        private DorviTecThumbnailDatabase m_thumbnailDatabase = null;
        private String m_strThumbnailDbPath = null;
        private List<String> m_listFileFilters = null;

        public DorviTecFileSystemWatcher Watcher { get; } = new DorviTecFileSystemWatcher();

        /// <summary>The default library folder: the one the watcher keeps in step; before one is made, the system's
        /// folder for recordings (My Videos\RECentral, made when it is not there), where RECentral saves by default.</summary>
        public String DefaultDirectory { get; private set; } = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "RECentral")).FullName;

        #region Library databases
        /// <summary>Makes (or brings up to date) the library database of a folder.</summary>
        public bool CreateDatabase(String strDirectory)
        {
            try
            {
                AddDatabase(strDirectory);
                return true;
            }
            catch (Exception ex)
            {
                DorviTecDebug.Log("error:{0}", ex);
                return false;
            }
        }

        private DorviTecFileSystemDatabase AddDatabase(String strDirectory)
        {
            strDirectory = Path.GetFullPath(strDirectory);
            Directory.CreateDirectory(strDirectory);
            String strDbPath = Path.Combine(strDirectory, DB_FILE_NAME);
            DbSchema.AdjustDb(strDbPath);

            DorviTecFileSystemDatabase database = new DorviTecFileSystemDatabase(strDbPath);
            lock (m_lockDatabases)
            {
                m_dicDatabases[strDirectory] = database;
            }
            return database;
        }

        /// <summary>Forgets a folder's library database; bDeleteDbFile also deletes its database file.</summary>
        public bool RemoveDatabase(String strDirectory, bool bDeleteDbFile)
        {
            strDirectory = Path.GetFullPath(strDirectory);
            lock (m_lockDatabases)
            {
                if (!m_dicDatabases.Remove(strDirectory))
                {
                    return false;
                }
            }

            if (strDirectory == DefaultDirectory)
            {
                Watcher.StopAutoSync();
                Watcher.strDirectory = null;
                Watcher.Database = null;
                DefaultDirectory = null;
            }

            try
            {
                String strDbPath = Path.Combine(strDirectory, DB_FILE_NAME);
                if (bDeleteDbFile && File.Exists(strDbPath))
                {
                    File.Delete(strDbPath);
                }
            }
            catch (Exception ex)
            {
                DorviTecDebug.Log("error:{0}", ex);
                return false;
            }
            return true;
        }

        /// <summary>Copies a library folder (its files and database) to another and adds the copy's database.</summary>
        public bool CopyDatabase(String strSrcDirectory, String strDestDirectory)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strSrcDirectory);
            if (database == null || !database.CopyDirectory(strSrcDirectory, strDestDirectory))
            {
                return false;
            }

            AddDatabase(strDestDirectory);
            return true;
        }

        /// <summary>Moves a library folder (its files and database) to another place.</summary>
        public bool MoveDatabase(String strSrcDirectory, String strDestDirectory)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strSrcDirectory);
            if (database == null)
            {
                return false;
            }

            bool bDefault = Path.GetFullPath(strSrcDirectory) == DefaultDirectory;
            if (bDefault)
            {
                Watcher.strDirectory = null;
            }

            // the settings page makes the destination folder before it asks for the move; Directory.Move wants none there
            if (Directory.Exists(strDestDirectory) && !Directory.EnumerateFileSystemEntries(strDestDirectory).Any())
            {
                Directory.Delete(strDestDirectory);
            }
            DbDirectory directory = new DbDirectory() { DirectoryPath = Path.GetFullPath(strSrcDirectory) };
            if (!database.Move(directory, strDestDirectory))
            {
                if (bDefault)
                {
                    Watcher.strDirectory = DefaultDirectory;
                }
                return false;
            }

            RemoveDatabase(strSrcDirectory, false);
            AddDatabase(strDestDirectory);
            return !bDefault || AutoSync(strDestDirectory);
        }

        /// <summary>The library folders that have a database.</summary>
        public List<String> GetDatabaseDirectories()
        {
            lock (m_lockDatabases)
            {
                return m_dicDatabases.Keys.ToList();
            }
        }

        /// <summary>The file types the watcher reports and the searches return, e.g. ["mp4", "avi"].</summary>
        public void SetFileFilters(List<String> listFilters)
        {
            m_listFileFilters = listFilters;
            Watcher.strFileFilters = listFilters;
        }

        /// <summary>Makes a library folder the default and syncs it into its database (on another thread;
        /// Watcher.WaitSyncFinish waits for it).</summary>
        public bool AutoSync(String strDirectory)
        {
            strDirectory = Path.GetFullPath(strDirectory);
            DorviTecFileSystemDatabase database;
            lock (m_lockDatabases)
            {
                if (!m_dicDatabases.TryGetValue(strDirectory, out database))
                {
                    return false;
                }
            }

            DefaultDirectory = strDirectory;
            Watcher.StopAutoSync();
            Watcher.Database = database;
            Watcher.strDirectory = DefaultDirectory;
            return Watcher.StartAutoSync();
        }

        /// <summary>The database of the library folder that holds strPath, else the default one.</summary>
        private DorviTecFileSystemDatabase DatabaseOf(String strPath)
        {
            lock (m_lockDatabases)
            {
                DorviTecFileSystemDatabase database = null;
                if (strPath != null)
                {
                    String strFullPath = Path.GetFullPath(strPath);
                    String strFolder = m_dicDatabases.Keys
                        .Where(d => strFullPath == d || strFullPath.StartsWith(d.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                        .OrderByDescending(d => d.Length).FirstOrDefault();
                    if (strFolder != null)
                    {
                        database = m_dicDatabases[strFolder];
                    }
                }
                if (database == null && DefaultDirectory != null)
                {
                    m_dicDatabases.TryGetValue(DefaultDirectory, out database);
                }
                return database;
            }
        }
        #endregion

        #region Files and folders
        public DbFile GetDbFile(String strPath)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strPath);
            return database == null ? null : database.GetDbFile(strPath);
        }

        /// <summary>Syncs a folder of a library (its new files and folders) into that library's database.</summary>
        public bool RefreshDirectory(String strPath)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strPath);
            return database != null && database.RefreshDirectory(strPath);
        }

        public DbDirectory GetDbDirectory(String strPath)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strPath);
            return database == null ? null : database.GetDbDirectory(strPath);
        }

        public List<DbDirectory> GetSubDirectories(String strPath)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strPath);
            return database == null ? null : database.GetSubDirectories(strPath);
        }

        public List<DbFile> GetDatabaseFiles(String strDirectory)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strDirectory);
            return database == null ? new List<DbFile>() : database.GetFiles(strDirectory);
        }

        public List<DbFile> SearchFiles(String strDirectory, String strKeyword, String strGameTag = null, String strSubTag = null,
            EnumSearchOrder order = EnumSearchOrder.CreatedDate, bool bAscendant = true)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strDirectory);
            if (database == null)
            {
                return new List<DbFile>();
            }

            DbDirectory directory = String.IsNullOrEmpty(strDirectory) ? null : database.GetDbDirectory(strDirectory);
            return database.Search(directory, strKeyword ?? "", strGameTag, strSubTag, order, bAscendant, 0, m_listFileFilters);
        }

        /// <summary>Updates a file's record in the library database that holds it (a record of the same index, folder and
        /// creation time; the default library first), else in the default one.</summary>
        public bool UpdateDbFile(DbFile file)
        {
            DorviTecFileSystemDatabase defaultDatabase = DatabaseOf(null), database;
            lock (m_lockDatabases)
            {
                database = m_dicDatabases.Values.OrderBy(d => d != defaultDatabase).FirstOrDefault(d => d.Search(null, "")?.Any(f =>
                    f.FileIndex == file.FileIndex && f.DirectoryIndex == file.DirectoryIndex && f.FileCreatedTime == file.FileCreatedTime) == true) ?? defaultDatabase;
            }
            return database != null && database.UpdateFileInfo(file);
        }

        public bool DeleteFile(String strPath)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strPath);
            return database != null && database.DeleteFile(strPath);
        }

        public bool DeleteDirectory(String strPath)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strPath);
            return database != null && database.DeleteDirectory(strPath);
        }

        /// <summary>
        /// Fills in a file's thumbnail: the one its database holds, else, for a picture, one made from it and saved.
        /// </summary>
        public bool GetUpdateThumbnail(DbFile file, String strFilePath)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(strFilePath);
            DbFile dbFile = database == null ? null : database.GetDbFile(strFilePath);
            if (dbFile == null)
            {
                return false;
            }

            if (dbFile.Thumbnail == null || dbFile.Thumbnail.Length == 0)
            {
                try
                {
                    using (Image image = Image.FromFile(strFilePath))
                    using (Image thumbnail = image.GetThumbnailImage(160, Math.Max(1, 160 * image.Height / image.Width), null, IntPtr.Zero))
                    using (MemoryStream stream = new MemoryStream())
                    {
                        thumbnail.Save(stream, ImageFormat.Jpeg);
                        dbFile.Thumbnail = stream.ToArray();
                    }
                }
                catch (Exception ex)
                {
                    DorviTecDebug.Log("no thumbnail for {0}: {1}", strFilePath, ex.Message);
                    return false;
                }
                database.SaveFileThumbnail(dbFile, dbFile.Thumbnail);
            }

            file.Thumbnail = dbFile.Thumbnail;
            return true;
        }
        #endregion

        #region Game tags and upload tasks (default database)
        public List<String> GetGameTagList()
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            return database == null ? new List<String>() : database.GetGameTagList();
        }

        public int GetGameTagID(String strGameTagName)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            return database == null ? 0 : database.GetGameTagID(strGameTagName);
        }

        public String GetGameTagName(int nGameTagID)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            return database == null ? null : database.GetGameTagName(nGameTagID);
        }

        public bool UpdateGameTagInfo(String strSrcGameTagName, String strDestGameTagName)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            return database != null && database.UpdateGameTagInfo(strSrcGameTagName, strDestGameTagName);
        }

        public List<UploadTask> GetPreUploadTaskListFromDB()
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            return database == null ? new List<UploadTask>() : database.GetPreUploadTaskListFromDB();
        }

        public void AddUploadTaskListToDB(UploadTask task)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            if (database != null)
            {
                database.AddUploadTaskListToDB(task);
            }
        }

        public void ClearUploadTaskListInDB()
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            if (database != null)
            {
                database.ClearUploadTaskListInDB();
            }
        }

        public void DeleteUploadTaskListInDB(UploadTask task)
        {
            DorviTecFileSystemDatabase database = DatabaseOf(null);
            if (database != null)
            {
                database.DeleteUploadTaskListInDB(task);
            }
        }
        #endregion

        #region Live-editing thumbnails
        /// <summary>Makes (or brings up to date) the live-editing thumbnails database at strDbPath.</summary>
        public bool CreateThumbnailDatabase(String strDbPath)
        {
            try
            {
                strDbPath = Path.GetFullPath(strDbPath);
                ThumbnailDBSchema.AdjustDb(strDbPath);
                m_strThumbnailDbPath = strDbPath;
                m_thumbnailDatabase = new DorviTecThumbnailDatabase(strDbPath);
                return true;
            }
            catch (Exception ex)
            {
                DorviTecDebug.Log("error:{0}", ex);
                return false;
            }
        }

        public bool RemoveThumbnailDatabase(String strDbPath)
        {
            try
            {
                strDbPath = Path.GetFullPath(strDbPath);
                if (strDbPath == m_strThumbnailDbPath)
                {
                    m_thumbnailDatabase = null;
                    m_strThumbnailDbPath = null;
                }
                if (File.Exists(strDbPath))
                {
                    File.Delete(strDbPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                DorviTecDebug.Log("error:{0}", ex);
                return false;
            }
        }

        public bool SaveLiveEditingThumbnail(byte[] imgBuffer)
        {
            return m_thumbnailDatabase != null && m_thumbnailDatabase.SaveLiveEditingThumbnail(imgBuffer);
        }

        public LiveEditingThumbnail GetLiveEditingThumbnail(DateTime tSavingTime)
        {
            return m_thumbnailDatabase == null ? null : m_thumbnailDatabase.GetLiveEditingThumbnail(tSavingTime);
        }

        public void DeleteLiveEditingThumbnails(DateTime tSavingTime)
        {
            if (m_thumbnailDatabase != null)
            {
                m_thumbnailDatabase.DeleteLiveEditingThumbnails(tSavingTime);
            }
        }
        #endregion
    }
}
