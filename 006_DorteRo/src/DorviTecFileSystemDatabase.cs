/*
 * Keeps a LINQ to SQL database of directories, files, game tags and upload tasks in step with a
 * folder tree on disk, and runs searches and edits against it. Paths are stored relative to the
 * folder that holds the database file, using the private GetRelatedPath. RefreshDirectory scans
 * one folder and inserts, updates or deletes file rows to match it, and the query methods read
 * those rows back. Each method that touches the database opens its own context through
 * DbSchema.CreateInstance and disposes it before returning. Game tags are rows referenced by
 * DbFile.GameTagIndex, where 0 means no tag. Most methods log exceptions and return false, null or
 * 0 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell;
using System.Management;
using Microsoft.VisualBasic.FileIO;

using DorteRo.Database;

namespace DorteRo
{
    /// <summary>
    /// Holds only the two paths fixed at construction. All other state lives in the database file,
    /// so instances share nothing in memory and each operation stands on its own.
    /// </summary>
    internal sealed class DorviTecFileSystemDatabase : IAVerFileSystemDatabase
    {
        /// <summary>
        /// Full path of the database file. Every context is opened from it, and some methods first
        /// check that this file exists.
        /// </summary>
        private readonly string m_strDbPath;
        /// <summary>
        /// Folder holding the database file. GetRelatedPath measures every stored path from here,
        /// and Move, CopyDirectory and UpdateFileInfo join stored relative paths back onto it.
        /// </summary>
        private readonly string m_strDbDirectory;

        internal DorviTecFileSystemDatabase(string strDbPath)
        {
            // FileInfo resolves a relative strDbPath against the process working directory when it
            // is built, so later changes of working directory don't change either field.
            FileInfo fileInfo = new FileInfo(strDbPath);
            m_strDbPath = fileInfo.FullName;
            m_strDbDirectory = fileInfo.DirectoryName;
        }

        /// <summary>
        /// Builds one database query for the text, directory, game tag and status filters, the
        /// ordering and the limit. It then applies the extension and sub-tag filters in memory on
        /// the materialised list. A null optional filter skips that filter, while an empty
        /// strGameTag selects untagged files. Returns null if the query fails to run.
        /// </summary>
        public List<DbFile> Search(DbDirectory directory, string strSearchingKey, string strGameTag = null, string strSubTag = null, 
            EnumSearchOrder order = EnumSearchOrder.CreatedDate, bool bAscendant = true, int nLimit = 0, 
            List<string> strExtensions = null, bool? bRead = null, bool? bEdited = null, bool? bShared = null, List<Category> categories = null)
        {
            FileSystemInfoDatabase dbfileSystemDb = null;

            try
            {
                // The finally block disposes this context on every path out of the method,
                // including exceptions thrown by GetGameTagID's own context.
                dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath);

                // A file is kept when the key occurs in its name, header or description. Its
                // directory must also equal the given relative path or lie below it: for .\Videos
                // the test accepts .\Videos and .\Videos\Clips but not .\VideosOld, because the
                // prefix must be followed by a separator. A null directory, or an empty
                // DirectoryPath (how the database folder itself is stored), lifts the directory
                // limit.
                IQueryable<DbFile> fileList;

                // Select files
                fileList = from f in dbfileSystemDb.DbFile
                           join d in dbfileSystemDb.DbDirectory on f.DirectoryIndex equals d.DirectoryIndex
                           where (f.FileName.Contains(strSearchingKey) || f.Header.Contains(strSearchingKey) || f.Description.Contains(strSearchingKey))
                              && (directory == null || directory.DirectoryPath == "" || d.DirectoryPath == directory.DirectoryPath || d.DirectoryPath.StartsWith(directory.DirectoryPath + Path.DirectorySeparatorChar))
                           select f;

                // Filter files by game tag
                if (strGameTag != null && strGameTag.Length > 0)
                {
                    // GetGameTagID inserts a tag row when the name is unknown, so filtering by a
                    // new name adds a tag row as a side effect. If that lookup fails it returns 0,
                    // and the filter then selects untagged files.
                    int nGameTagID = GetGameTagID(strGameTag);

                    fileList = from f in fileList
                               where (f.GameTagIndex == nGameTagID)
                               select f;
                }
                else if (strGameTag != null && strGameTag.Length == 0)      // strGameTag.Length == 0, means File.GameTagIndex == 0
                {
                    // Index 0 is the untagged value. This matches GetGameTagName, which maps 0
                    // back to an empty name.
                    fileList = from f in fileList
                               where (f.GameTagIndex == 0)
                               select f;
                }

                // Filter files by file status
                if (bRead != null)
                {
                    // Each status filter is a bit test on the Status mask. True keeps rows with
                    // the flag set, false keeps rows with it clear, and each where narrows the
                    // previous query, so combined filters must all hold.
                    if ((bool)bRead)
                    {
                        fileList = from f in fileList
                                   where (f.Status & (int)EnumStatusFlags.READ) != 0
                                   select f;
                    }
                    else
                    {
                        fileList = from f in fileList
                                   where ((f.Status & (int)EnumStatusFlags.READ) == 0)
                                   select f;
                    }
                }

                // Same bit test as for READ, here on the EDITED flag.
                if (bEdited != null)
                {
                    if ((bool)bEdited)
                    {
                        fileList = from f in fileList
                                   where (f.Status & (int)EnumStatusFlags.EDITED) != 0
                                   select f;
                    }
                    else
                    {
                        fileList = from f in fileList
                                   where ((f.Status & (int)EnumStatusFlags.EDITED) == 0)
                                   select f;
                    }
                }

                // Same bit test again, on the SHARED flag.
                if (bShared != null)
                {
                    if ((bool)bShared)
                    {
                        fileList = from f in fileList
                                   where (f.Status & (int)EnumStatusFlags.SHARED) != 0
                                   select f;
                    }
                    else
                    {
                        fileList = from f in fileList
                                   where ((f.Status & (int)EnumStatusFlags.SHARED) == 0)
                                   select f;
                    }
                }

                // Order Files By ...
                switch (order)
                {
                    // Each case sorts ascending or descending on one column. An order value with
                    // no case below leaves the query unsorted, so Take would keep whichever rows
                    // the database returns first.
                    case EnumSearchOrder.CreatedDate:
                        if (bAscendant)
                        {
                            fileList = from f in fileList
                                       orderby f.FileCreatedTime
                                       select f;
                        }
                        else
                        {
                            fileList = from f in fileList
                                       orderby f.FileCreatedTime descending
                                       select f;
                        }
                        break;
                    case EnumSearchOrder.FileLastModifyTime:
                        if (bAscendant)
                        {
                            fileList = from f in fileList
                                       orderby f.FileLastModifyTime
                                       select f;
                        }
                        else
                        {
                            fileList = from f in fileList
                                       orderby f.FileLastModifyTime descending
                                       select f;
                        }
                        break;
                    case EnumSearchOrder.Duration:
                        if (bAscendant)
                        {
                            fileList = from f in fileList
                                       orderby f.Duration
                                       select f;
                        }
                        else
                        {
                            fileList = from f in fileList
                                       orderby f.Duration descending
                                       select f;
                        }
                        break;
                    // Extension is lowered before sorting so .MP4 and .mp4 sort together. FileName
                    // in the Name case is sorted as the database compares it.
                    case EnumSearchOrder.Extension:
                        if (bAscendant)
                        {
                            fileList = from f in fileList
                                       orderby f.Extension.ToLower()
                                       select f;
                        }
                        else
                        {
                            fileList = from f in fileList
                                       orderby f.Extension.ToLower() descending
                                       select f;
                        }
                        break;
                    case EnumSearchOrder.Name:
                        if (bAscendant)
                        {
                            fileList = from f in fileList
                                       orderby f.FileName
                                       select f;
                        }
                        else
                        {
                            fileList = from f in fileList
                                       orderby f.FileName descending
                                       select f;
                        }
                        break;
                    case EnumSearchOrder.Size:
                        if (bAscendant)
                        {
                            fileList = from f in fileList
                                orderby f.FileSize
                                       select f;
                        }
                        else
                        {
                            fileList = from f in fileList
                                       orderby f.FileSize descending
                                       select f;
                        }
                        break;
                }

                // Limit the number of results
                if (nLimit > 0)
                {
                    // Take runs after the ordering, so it keeps the first nLimit rows in the
                    // chosen order. The extension and sub-tag filters run later in memory and can
                    // leave fewer than nLimit.
                    fileList = fileList.Take(nLimit);
                }

                // Convert to a list
                List < DbFile> fileArrayList = null;

                // A failure while running the query is swallowed here, leaving fileArrayList null.
                // The in-memory filters then skip, and the method returns null.
                try
                {
                    fileArrayList = fileList.ToList();
                }
                catch (Exception)
                { 
                }

                // Filter by extension
                if (fileArrayList != null && strExtensions != null)
                {
                    // Removing from a List while foreach walks it throws. So each pass removes at
                    // most one non-matching file, breaks out and starts the scan again. The loop
                    // ends on a pass where every file matched or the list is empty.
                    bool filtered;

                    do
                    {
                        filtered = true;

                        foreach (DbFile i in fileArrayList)
                        {
                            filtered = false;
                            foreach (String strDestExt in strExtensions)
                            {
                                // Matching is a case-insensitive substring test. An extension of
                                // .MP4 passes for mp4 or .mp4, and also for p4. An empty
                                // strExtensions list removes every file, because no inner match
                                // ever sets filtered.
                                if (i.Extension.ToLower().Contains(strDestExt.ToLower()))
                                {
                                    filtered = true;
                                    break;
                                }
                            }

                            if (!filtered)
                            {
                                fileArrayList.Remove(i);
                                break;
                            }
                        }
                    }
                    while (!filtered);
                }
                
                // Filter by Sub Tag
                if (fileArrayList != null && strSubTag != null && strSubTag.Length > 0)
                {
                    // Same remove-and-restart scheme as the extension filter. A pass that finds a
                    // file to drop removes it, sets bNeedFilter false and breaks, so the next pass
                    // starts from the beginning.
                    bool bNeedFilter;

                    do
                    {
                        bNeedFilter = true;

                        foreach (DbFile i in fileArrayList)
                        {
                            // The sub-tag is matched as a substring of FileCreatedTime.ToString(),
                            // whose text follows the current culture. So the same sub-tag can
                            // select different files under different date formats.
                            if (!i.FileCreatedTime.ToString().Contains(strSubTag))
                            {
                                fileArrayList.Remove(i);
                                bNeedFilter = false;
                                break;
                            }
                        }
                    }
                    while (!bNeedFilter);
                }

                // Null here means the query itself failed. An empty list means nothing matched.
                return fileArrayList;
            }
            finally
            {
                if (dbfileSystemDb != null)
                {
                    dbfileSystemDb.Dispose();
                }
            }
        }

        // Get all directories in the specified directory
        public List<DbDirectory> GetSubDirectories(string strPath)
        {
            FileSystemInfoDatabase dbfileSystemDb;
            // Child rows store their parent's relative path in ParentPath. GetRelatedPath maps the
            // database folder itself to an empty string, so the top-level folders are listed by
            // passing that folder's full path.
            string strRelatedPath = GetRelatedPath(strPath);

            dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath);

            try
            {
                var dirList = from d in dbfileSystemDb.DbDirectory
                              where d.ParentPath == strRelatedPath
                              select d;

                return dirList.ToList();
            }
            catch (System.Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
                // Null on failure, unlike an empty list for a directory that has no child rows.
                return null;
            }
            finally
            {
                dbfileSystemDb.Dispose();
            }
        }

        /// <summary>
        /// Get all files which under the the specific path
        /// </summary>
        public List<DbFile> GetFiles(string strDirectoryPath)
        {
            FileSystemInfoDatabase dbfileSystemDb;

            // The path is converted to the same relative form RefreshDirectory stores, then
            // matched exactly against DirectoryPath.
            string strRelatedPath = GetRelatedPath(strDirectoryPath);
            
            dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath);

            try
            { 
                var dirList = from d in dbfileSystemDb.DbDirectory
                              where d.DirectoryPath == strRelatedPath
                              select d;

                // With no matching row d1 is null, and the call below then returns null from its
                // own catch. A path never passed to RefreshDirectory therefore yields null.
                var d1 = dirList.FirstOrDefault();

                // The overload opens a second context, so two are open until it returns.
                return GetFiles(d1);
            }
            catch (System.Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
                return null;
            }
            finally
            {
                dbfileSystemDb.Dispose();
            }
        }

        /// <summary>
        /// Returns the stored file rows whose DirectoryIndex equals the given directory's. The disk
        /// is not read, and null is returned if the query throws.
        /// </summary>
        public List<DbFile> GetFiles(DbDirectory directory)
        {
            var dbFileSystemDb = DbSchema.CreateInstance(m_strDbPath);

            try
            {

                var fileList = from f in dbFileSystemDb.DbFile
                                where f.DirectoryIndex == directory.DirectoryIndex
                                select f;

                return fileList.ToList();
            }
            catch (System.Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
                return null;
            }
            finally
            {
                dbFileSystemDb.Dispose();
            }
        }

        /// <summary>
        /// Get All GameTags in the Database
        /// </summary>
        /// <returns>A list of GameTag names</returns>
        public List<string> GetGameTagList()
        {
            List<string> gameTagList = new List<string>();

            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                List<GameTag> tagList =new List<GameTag>();

                // This first read only supplies the indexes to check. RefreshGameTag commits
                // through its own contexts, so tags it deletes can still be in this list.
                tagList = dbfileSystemDb.GameTag.ToList();

                for (int i = 0; i < tagList.Count(); i++)
                {
                    // Each call counts the files that use one tag and deletes the tag at once when
                    // the count is zero. Calling GetGameTagList therefore also prunes unused tags.
                    RefreshGameTag(tagList.ElementAt(i).GameTagIndex);
                }

                // Need to refresh again to make sure all unwanted game tags are removed.
                tagList = dbfileSystemDb.GameTag.ToList();

                for (int i = 0; i < tagList.Count(); i++)
                {
                    // Names are returned in the order the database yields the rows.
                    gameTagList.Add(tagList.ElementAt(i).GameTagName);
                }
            }

            return gameTagList;
        }

        /// <summary>
        /// Remove all game tags which have no files mapped to
        /// </summary>
        /// <param name="nGameTagIndex"></param>
        private void RefreshGameTag(int nGameTagIndex)
        {
            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                // The count runs in the database. A tag with even one referencing file is kept.
                int nFilesRef = (from file in dbfileSystemDb.DbFile
                               where file.GameTagIndex == nGameTagIndex
                               select file).Count();

                if (nFilesRef == 0)
                {
                    try
                    {
                        GameTag gameTag = (from t in dbfileSystemDb.GameTag
                                           where t.GameTagIndex == nGameTagIndex
                                           select t).FirstOrDefault<GameTag>();

                        // A tag row that is already gone still leads to SubmitChanges, which then
                        // has nothing to write.
                        if (gameTag != null)
                        {
                            dbfileSystemDb.GameTag.DeleteOnSubmit(gameTag);
                        }

                        dbfileSystemDb.SubmitChanges();
                    }
                    catch (System.Exception exp)
                    {
                        // Failures are only logged, so GetGameTagList goes on with the next tag.
                        DorviTecDebug.Log("error:{0}", exp);
                    }
                }        
            }
        }

        /// <summary>
        /// Get Game Tag ID by Name
        /// </summary>
        /// <param name="strGameTagName"></param>
        /// <returns></returns>
        public int GetGameTagID(string strGameTagName)
        {
            // Stays 0 when the lookup or the insert fails. Callers such as Search then treat the
            // result as no tag.
            int nId = 0;

            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                try
                {
                    var tagList = from t in dbfileSystemDb.GameTag
                                  where t.GameTagName == strGameTagName
                                  select t;

                    GameTag tag = tagList.FirstOrDefault();

                    if (tag == null)  // No such game tag, insert one
                    {
                        // Add into the database
                        GameTag gameTag = new GameTag();
                        gameTag.GameTagName = strGameTagName;
                        dbfileSystemDb.GameTag.InsertOnSubmit(gameTag);
                        // Writing the row makes the database assign its GameTagIndex. The query
                        // below reads that index back by name.
                        dbfileSystemDb.SubmitChanges();

                        // Requery, to get the ID
                        tagList = from t in dbfileSystemDb.GameTag
                                      where t.GameTagName == strGameTagName
                                      select t;

                        tag = tagList.FirstOrDefault();
                    }

                    if (tag != null)
                    {
                        nId = tag.GameTagIndex;
                    }
                }
                catch (Exception exp)
                {
                    DorviTecDebug.Log("error:{0}", exp);

                }
            }

            return nId;
        }

        /// <summary>
        /// Get Game Tag Name by ID
        /// </summary>
        /// <param name="nGameTagID"></param>
        /// <returns></returns>
        public string GetGameTagName(int nGameTagID)
        {
            // Index 0 maps to an empty name without opening the database. An index with no row
            // leaves this null, so the two cases come back as different values.
            string strName = null;

            if (nGameTagID == 0)
            {
                strName = "";
                return strName;
            }

            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                try
                {
                    var tagList = from t in dbfileSystemDb.GameTag
                                  where t.GameTagIndex == nGameTagID
                                  select t;

                    GameTag tag = tagList.FirstOrDefault();

                    if (tag != null)
                    {
                        strName = tag.GameTagName;
                    }
                }
                catch (Exception exp)
                {
                    DorviTecDebug.Log("error:{0}", exp);
                }
            }

            return strName;
        }

        /// <summary>
        /// Update the name of a specific GameTag
        /// </summary>
        /// <param name="strSrcGameTagName"></param>
        /// <param name="strDestGameTagName"></param>
        /// <returns></returns>
        public bool UpdateGameTagInfo(string strSrcGameTagName, string strDestGameTagName)
        {
            // There are three outcomes. If the new name is unused, the source tag is renamed. If
            // the new name exists, the source is merged into it by moving its files there. If the
            // new name is null or empty, the source is cleared. Returns false when the source name
            // is unknown, the names are equal, or an exception is thrown.
            bool bRet = false;

            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                try
                {
                    // Check whether strSrcGameTagName exists or not.
                    // If not, return false
                    IQueryable<GameTag> gameTagSrcList =    
                                        from t in dbfileSystemDb.GameTag
                                        where t.GameTagName == strSrcGameTagName
                                        select t;

                    GameTag gameTagSrc = gameTagSrcList.FirstOrDefault<GameTag>();

                    if (gameTagSrc != null && strSrcGameTagName != strDestGameTagName)
                    {
                        // Check whether strDestGameTagName exists or not.
                        if (strDestGameTagName != null && strDestGameTagName.Count() > 0)
                        {
                            IQueryable<GameTag> gameTagDestList =
                                                from t in dbfileSystemDb.GameTag
                                                where t.GameTagName == strDestGameTagName
                                                select t;

                            GameTag gameTagDest = gameTagDestList.FirstOrDefault<GameTag>();

                            if (gameTagDest == null) // No such game tag named strDestGameTagName
                            {
                                // Update src GameTag data
                                gameTagSrc.GameTagName = strDestGameTagName;
                            }
                            else        // There is a game tag named strDestGameTagName
                            {
                                // Delete src GameTag, only keep dest GameTag.
                                // Update all src GameTag's refs files to be dest GameTag
                                int nGameTagIDSrc = gameTagSrc.GameTagIndex;
                                // Both indexes are read before the delete is queued. The source
                                // row is only removed from the database at the final
                                // SubmitChanges.
                                int nGameTagIDDest = gameTagDest.GameTagIndex;

                                dbfileSystemDb.GameTag.DeleteOnSubmit(gameTagSrc);

                                // Each pass takes one file still carrying the source index and
                                // hands it to UpdateFileInfo, which commits it through its own
                                // context. The next query here reads the database again and finds
                                // one file fewer, until none is left.
                                while (  null != ( from f in dbfileSystemDb.DbFile
                                                    where f.GameTagIndex == nGameTagIDSrc
                                                    select f ).FirstOrDefault<DbFile>()
                                )
                                {
                                    DbFile fileDb = ( from f in dbfileSystemDb.DbFile
                                                        where f.GameTagIndex == nGameTagIDSrc
                                                        select f ).FirstOrDefault<DbFile>();

                                    if (fileDb != null)
                                    {
                                        fileDb.GameTagIndex = nGameTagIDDest;
                                        UpdateFileInfo(fileDb);
                                    }
                                }
                            }
                        }
                        else if (strDestGameTagName == null || strDestGameTagName.Length == 0)
                        {
                            // Delete src GameTag
                            // Update all src GameTag's refs files to be none
                            dbfileSystemDb.GameTag.DeleteOnSubmit(gameTagSrc);

                            // The delete above is only queued, so this lookup in a separate
                            // context still finds the source tag. It returns the existing index
                            // rather than inserting a new tag.
                            int nSrcGameTagID = GetGameTagID(strSrcGameTagName);

                            var fileList = from f in dbfileSystemDb.DbFile
                                            where f.GameTagIndex == nSrcGameTagID
                                            select f;

                            // The matches are copied into a list first, so the loop below is not
                            // enumerating a live query while UpdateFileInfo commits changes to the
                            // same rows.
                            List<DbFile> l = fileList.ToList<DbFile>();

                            foreach (DbFile i in l)
                            {
                                // 0 marks the file as untagged.
                                i.GameTagIndex = 0;
                                UpdateFileInfo(i);
                            }
                        }

                        // Commits the queued tag delete or the changed GameTagName. The file rows
                        // were already committed one by one through UpdateFileInfo.
                        dbfileSystemDb.SubmitChanges();

                        bRet = true;
                    }
                    else
                    {
                        bRet = false;
                    }
                }
                catch (Exception exp)
                {
                    DorviTecDebug.Log("error:{0}", exp);

                    return false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Update a file's status
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool UpdateFileInfo(DbFile file)
        {
            // Finds the stored row by FileIndex and renames the file on disk if FileName changed.
            // It then copies the caller's editable fields onto that row and commits. False means
            // no row with that index, or an exception.
            try
            { 
                DorviTecDebug.Log("Update DbFile: Name={0}, Header={1}", file.FileName, file.Header);

                string strOldFileNmae = "";
                using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
                {
                    try
                    {
                        IQueryable<DbFile> fileQuery = from f in dbfileSystemDb.DbFile
                                                       where f.FileIndex == file.FileIndex
                                                       select f;

                        DbFile fileTodo = fileQuery.FirstOrDefault<DbFile>();
                        strOldFileNmae = fileTodo.FileName;

                        if (fileTodo != null)
                        {
                            // The disk rename happens only when a non-null FileName differs from
                            // the stored one.
                            if (file.FileName != null && fileTodo.FileName != file.FileName)
                            {
                                //File Exists
                                String strDir = Path.GetFullPath(Path.Combine(m_strDbDirectory, fileTodo.DbDirectory.DirectoryPath));
                                // The file's folder is rebuilt from the database folder and the
                                // row's relative DirectoryPath. If no file exists there under the
                                // old name, only the row is renamed.
                                if (File.Exists(strDir + "\\\\" + strOldFileNmae))
                                {
                                    File.Move(strDir + "\\\\" + strOldFileNmae, strDir + "\\\\" + file.FileName);
                                }
                            }
                            // Every field assigned here comes from the argument. FileCreatedTime,
                            // FileSize and Extension keep the values RefreshDirectory stored.
                            // Changing DirectoryIndex only re-points the row, and nothing is moved
                            // on disk.
                            fileTodo.DirectoryIndex = file.DirectoryIndex;
                            fileTodo.FileLastModifyTime = file.FileLastModifyTime;
                            fileTodo.Header = file.Header;
                            fileTodo.Description = file.Description;
                            fileTodo.Duration = file.Duration;
                            fileTodo.FileName = file.FileName;
                            fileTodo.Status = file.Status;
                            fileTodo.Thumbnail = file.Thumbnail;
                            fileTodo.MediaProfileName = file.MediaProfileName;
                            fileTodo.GameTagIndex = file.GameTagIndex;
                            fileTodo.SharedPlatform = file.SharedPlatform;

                        }
                        else
                        {
                            DorviTecDebug.Log("warning: no this file, FileIndex={0}", file.FileIndex);
                            return false;
                        }
                        dbfileSystemDb.SubmitChanges();
                    }
                    catch (Exception exp)
                    {
                        DorviTecDebug.Log("error:{0}", exp);

                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // A null file argument fails in the first log call and ends here with false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Save file thumbnail
        /// </summary>
        /// <param name="file"></param>
        /// <param name="imageData"></param>
        /// <returns>True if success else retrun false</returns>
        public bool SaveFileThumbnail(DbFile file, byte[] imageData)
        {
            // Only the Thumbnail column is written. The caller's object supplies just its
            // FileIndex, and the row is read fresh in this context.
            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                try
                {
                    IQueryable<DbFile> fileQuery = from f in dbfileSystemDb.DbFile
                                                   where f.FileIndex == file.FileIndex
                                                   select f;

                    var fileDb = fileQuery.FirstOrDefault<DbFile>();
                    if (fileDb == null)
                    {
                        DorviTecDebug.Log("warning: no this file, fileIndex={0}", file.FileIndex);
                        return false;
                    }

                    fileDb.Thumbnail = imageData;
                    dbfileSystemDb.SubmitChanges();
                }
                catch (Exception exp)
                {
                    DorviTecDebug.Log("error:{0}", exp);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Move file to another path
        /// </summary>
        /// <param name="file">DbFile data</param>
        /// <param name="strNewFilePath">file path</param>
        public bool Move(DbFile file, string strNewFilePath)
        {
            try
            {
                // The current location is the database folder joined with the stored relative
                // DirectoryPath and FileName. No database row is updated. File.Move throws if
                // strNewFilePath already exists, and that gives false.
                String strDstFullPath = Path.Combine(m_strDbDirectory, file.DbDirectory.DirectoryPath, file.FileName);
                File.Move(strDstFullPath, strNewFilePath);
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Move Directory 
        /// Refer from http://msdn.microsoft.com/en-us/library/system.io.directory.move.aspx
        /// </summary>
        /// <param name="directory">DbDirectory data</param>
        /// <param name="strNewDirectoryPath">destination directory path</param>
        public bool Move(DbDirectory directory, string strNewDirectoryPath)
        {
            try
            {
                // Only the folder on disk moves; the directory and file rows keep their old paths.
                // Directory.Move fails if the destination already exists, which returns false.
                String strDstFullPath = Path.Combine(m_strDbDirectory, directory.DirectoryPath);
                Directory.Move(strDstFullPath, strNewDirectoryPath);
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copy Directory by using DbDirectory
        /// </summary>
        /// <param name="directory">DbDirectory data</param>
        /// <param name="destDirName">destination directory path</param>
        public bool CopyDirectory(DbDirectory directory, string destDirName)
        {
            try
            {
                // Resolves the stored relative path against the database folder and hands off to
                // the path-based overload. That overload already logs its own errors and returns
                // false.
                String strDstFullPath = Path.Combine(m_strDbDirectory, directory.DirectoryPath);
                
                // Copy Directory
                return CopyDirectory(strDstFullPath, destDirName);
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
            }
            return false;
        }

        /// <summary>
        /// Copies the top-level files of sourceDirName, then recurses into each subdirectory,
        /// creating destination folders as needed. It returns false at the first failure, and
        /// whatever was copied so far stays in place.
        /// </summary>
        public bool CopyDirectory(String sourceDirName, String destDirName)
        {
            try
            { 
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                DirectoryInfo[]    dirs = dir.GetDirectories();

                // If the source directory does not exist, throw an exception.
                if (!dir.Exists)
                {
                    throw new DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: "
                        + sourceDirName);
                }

                // If the destination directory does not exist, create it.
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                // Get the file contents of the directory to copy.
                FileInfo[] files = dir.GetFiles();

                // CopyTo with overwrite false throws when a file of the same name is already in
                // the destination. That ends the whole copy with false.
                foreach (FileInfo file in files)
                {
                    // Create the path to the new copy of the file.
                    String temppath = Path.Combine(destDirName, file.Name);

                    // Copy the file.
                    file.CopyTo(temppath, false);
                }

                // Copy the subdirectories.
                foreach (DirectoryInfo subdir in dirs)
                {
                    // Create the subdirectory.
                    String temppath = Path.Combine(destDirName, subdir.Name);

                    // Copy the subdirectories.
                    if (!CopyDirectory(subdir.FullName, temppath))
                    {
                        // A failed subdirectory stops the copy of the remaining siblings as well.
                        return false;
                    }
                }
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copy file from the strSource to strDest
        /// </summary>
        /// <param name="strSource">source filepath</param>
        /// <param name="strDest">destination path</param>
        public bool CopyFile(string strSource, string strDest)
        {
            try
            {
                // File.Copy without the overwrite flag fails if strDest exists. The failure is
                // logged and reported as false.
                File.Copy(strSource, strDest);
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
                return false;
            }

            return true;
        }

        private long GetFileDuration(string strFileFullPath)
        {
            // Reads the shell property System.Media.Duration, which counts 100-nanosecond units,
            // and converts it to whole seconds. For example, 1,234,567,890 units times 1e-7 is
            // 123.456789 seconds, truncated to 123.
            long duration = 0;
            try
            {
                ShellFile shellFile = ShellFile.FromFilePath(strFileFullPath);

                double dDuration;
                // A missing value formats as an empty string, so TryParse fails and dDuration
                // stays 0. A file the shell can't open throws into the catch, which also yields 0.
                Double.TryParse(shellFile.Properties.System.Media.Duration.Value.ToString(), out dDuration);

                duration = (long)(dDuration * 1e-7);
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error: {0}", exp);
                duration = 0;
            }

            return duration;
        }

        /// <summary>
        /// Sync the specifed path with database
        /// </summary>
        /// <param name="strPath"></param>
        public bool RefreshDirectory(string strPath)
        {
            // Brings the rows for one folder in line with the disk. The folder's own row is
            // inserted if absent, each file present is inserted or refreshed, and rows for files
            // no longer present are deleted. Subfolders are not scanned. Returns true when nothing
            // needed changing or all changes were saved, and false on any exception.
            DorviTecDebug.Log("strPath={0}", strPath);
            DirectoryInfo di;
            try
            {
                int nDirectoryIndex;

                di = new DirectoryInfo(strPath);
                di.Refresh();

                di = new DirectoryInfo(strPath);

                nDirectoryIndex = -1;

                bool bDirectoryUpdated = false;
                using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
                {
                    // Relative form of strPath. For example, C:\Data\Videos becomes .\Videos when
                    // the database sits in C:\Data.
                    string strRelatedPath = GetRelatedPath(strPath);

                    DorviTecDebug.Log("strRelatedPath = {0}", strRelatedPath);
                    
                    var dirList = from d in dbfileSystemDb.DbDirectory
                                where d.DirectoryPath == strRelatedPath
                                select d;

                    var d1 = dirList.FirstOrDefault();

                    if (d1 == null)
                    {
                        // Need to insert a new directory record
                        DorviTecDebug.Log("Insert directory {0}", strRelatedPath);

                        // Set the DirectoryLastModifyTime to DateTime.UtcNow.That is DateTime.now.toUniversalTime()
                        // Since All FileDateTime in Database are all save toNativeTime
                        // If not do the Compare work will fail, That's why refresh every time
                        DirectoryInfo parent = di.Parent;
                        // The parent is stored in the same relative form, so GetSubDirectories can
                        // list this row under its parent. A drive root has no Parent, which ends
                        // in the catch with false.
                        String parentPath = GetRelatedPath(parent.FullName);

                        d1 = new DbDirectory { DirectoryPath = strRelatedPath, DirectoryLastModifyTime = DateTime.UtcNow , ParentPath=parentPath};
                        dbfileSystemDb.DbDirectory.InsertOnSubmit(d1);

                        // Submitting here lets the database assign DirectoryIndex. The new file
                        // rows below need that index before they are inserted.
                        dbfileSystemDb.SubmitChanges();

                    }
                    else
                    {
                        // Check the directory LastWriteTime
                        if (di.LastWriteTime == d1.DirectoryLastModifyTime)
                        {
                            DorviTecDebug.Log("This directory is up to date");
                            // An unchanged folder time returns early and skips the file scan
                            // entirely.
                            return true;
                        }

                        // Only an existing row gets its timestamp updated at the end. A newly
                        // inserted row keeps the time set at insert.
                        bDirectoryUpdated = true;
                    }

                    nDirectoryIndex = d1.DirectoryIndex;

                    // Checks this directory need to be updated?
                    FileInfo[] fileList = di.GetFiles();
                    Dictionary<string, DbFile> fileSystemInfoList;
                   
                    // Keyed by FileName so each disk file is matched in one lookup. Two rows with
                    // the same name in one directory make ToDictionary throw, ending in false.
                    // Entries still left after the loop below are rows with no file on disk.
                    fileSystemInfoList = ((from f in dbfileSystemDb.DbFile
                                            where f.DirectoryIndex == nDirectoryIndex
                                            select f)).ToDictionary(f => f.FileName);

                    foreach (FileInfo fileInfo in fileList)
                    {
                        DbFile fileDb = null;

                        // The dictionary lookup is case-sensitive. A file renamed only in letter
                        // case is inserted as new, and its old row is deleted after the loop.
                        if (!fileSystemInfoList.ContainsKey(fileInfo.Name))
                        {
                            DorviTecDebug.Log("New file, insert: {0}", fileInfo.Name);
                            
                            // New File just insert in database
                            fileDb = new DbFile();
                            fileDb.DirectoryIndex = nDirectoryIndex;
                            fileDb.FileName = fileInfo.Name;
                            fileDb.FileCreatedTime = fileInfo.CreationTimeUtc;
                            fileDb.FileLastModifyTime = fileInfo.LastWriteTimeUtc;
                            fileDb.FileSize = fileInfo.Length;
                            fileDb.Extension = fileInfo.Extension;

                            // Duration comes from the shell property. Any failure there stores 0.
                            fileDb.Duration = GetFileDuration(fileInfo.FullName);

                            dbfileSystemDb.DbFile.InsertOnSubmit(fileDb);
                        }
                        else
                        {
                            // File is in databse. Remove this record from database to avoid it is deleted from database
                            fileDb = fileSystemInfoList[fileInfo.Name];
                            fileSystemInfoList.Remove(fileInfo.Name);

                            // Check whether this file is up to date
                            if (fileInfo.LastWriteTime == fileDb.FileLastModifyTime && fileDb.Extension != "0" && fileDb.FileSize != 0)
                            {
                                DorviTecDebug.Log("File is up to date.");
                                continue;
                            }

                            // A row is re-read when its write time differs, when Extension is "0",
                            // or when FileSize is 0. So an empty file is refreshed on every scan
                            // that reaches it.
                            DorviTecDebug.Log("File needs to be updated.");

                            // Only disk-derived fields are refreshed. Header, Description, Status,
                            // GameTagIndex and the other user fields keep their stored values.
                            fileDb.FileCreatedTime = fileInfo.CreationTimeUtc;
                            fileDb.FileLastModifyTime = fileInfo.LastWriteTimeUtc;
                            fileDb.FileSize = fileInfo.Length;
                            fileDb.Extension = fileInfo.Extension;

                            fileDb.Duration = GetFileDuration(fileInfo.FullName);
                        }
                    }

                    foreach (DbFile fileDb in fileSystemInfoList.Values)
                    {
                        // Delete the file not exist anymore
                        DorviTecDebug.Log("Detect file deleted: {0}", fileDb.FileName);
                        // The deletes are only queued here. They, the inserts and the updates all
                        // reach the database in the single SubmitChanges below.
                        dbfileSystemDb.DbFile.DeleteOnSubmit(fileDb);
                    }

                    DorviTecDebug.Log("Before SubmitChanges");

                    // Save all changes to database
                    dbfileSystemDb.SubmitChanges();

                    DorviTecDebug.Log("After SubmitChanges");

                    // Update directory last modified time
                    if (bDirectoryUpdated)
                    {
                        // The directory row is read again by index, then its time is saved with a
                        // second SubmitChanges.
                        dirList = from d in dbfileSystemDb.DbDirectory
                                    where d.DirectoryIndex == nDirectoryIndex
                                    select d;

                        d1 = dirList.FirstOrDefault();

                        if (d1 == null)
                        {
                            DorviTecDebug.Log("warning: can't found the directory, nDirectoryIndex={0}", nDirectoryIndex);
                            return false;
                        }

                        // Stores the folder's write time in UTC, which the comparison at the start
                        // of the next call reads.
                        d1.DirectoryLastModifyTime = di.LastWriteTimeUtc;
                        dbfileSystemDb.SubmitChanges();
                    }
                }
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error: {0}", exp);

                return false;
            }

            return true;
        }

        private string GetRelatedPath(string strPath)
        {
            // Every stored path is relative to the folder that holds the database file.
            return GetRelatedPath(strPath, m_strDbDirectory);
        }

        /// <summary>
        /// Get Db File data
        /// </summary>
        /// <param name="strPath">The path of a file</param>
        /// <returns>DbFile if found else return null</returns>
        public DbFile GetDbFile(string strPath)
        {
            try
            {
                // Only the parent folder and the file name are used. The folder's row is found by
                // its relative path, and the file is picked by exact name among that row's files.
                // Any exception, including a malformed path, gives null.
                FileInfo fileInfo = new FileInfo(strPath);
                DbDirectory directoryDb = GetDbDirectory(fileInfo.Directory.FullName);
                if (directoryDb == null)
                {
                    return null;
                }

                return directoryDb.DbFile.Where(f => f.FileName == fileInfo.Name).FirstOrDefault<DbFile>();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get Db Directory by Path
        /// </summary>
        /// <param name="strPath">The path of a directory</param>
        /// <returns>DbDirectory if found else return null</returns>
        public DbDirectory GetDbDirectory(string strPath)
        {
            try
            {
                string strRelatedPath = GetRelatedPath(strPath);

                // If the database file is absent, the method returns null without opening a
                // context.
                if (File.Exists(m_strDbPath))
                {
                    using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
                    {
                        // Open database
                        var dirList = from d in dbfileSystemDb.DbDirectory
                                      where d.DirectoryPath == strRelatedPath
                                      select d;

                        // Exact match on the relative path. If several rows match, the first one
                        // the database returns is used.
                        return dirList.FirstOrDefault();
                    }
                }
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error:{0}", exp);
            }

            return null;
        }

        /// <summary>
        /// Delete a file and remove its database record
        /// </summary>
        /// <param name="strPath">The filepath which you want to delete.</param>
        /// <returns>Retrun True if the strPath is null or success</returns>
        public bool DeleteFile(string strPath)
        {
            // A file with no database row is left untouched on disk and reported as true. For a
            // known file, the disk copy goes to the recycle bin first and the row is deleted
            // after, showing dialogs only for errors. The method returns true on every path,
            // including when an exception is logged.
            try
            {
                // Check database existing or not.
                DbFile dbFile = GetDbFile(strPath);
                if (dbFile == null)
                {
                    return true;
                }

                // Send the file to the recycle bin.
                if (File.Exists(strPath))
                    FileSystem.DeleteFile(strPath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                // Remove database record
                using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
                {
                    dbfileSystemDb.DbFile.DeleteOnSubmit(dbFile);
                    dbfileSystemDb.SubmitChanges();
                }
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error: {0}", exp);
            }

            return true;
        }

        /// <summary>
        /// Delete a directory
        /// </summary>
        /// <param name="strPath">The filepath which you want to delete.</param>
        /// <returns></returns>
        public bool DeleteDirectory(string strPath)
        {
            // The directory row is deleted before the folder. Directory.Delete without the
            // recursive flag throws on a non-empty folder, and that error is only logged. The
            // method returns true on every path.
            try
            {
                // Check database existing or not.
                DbDirectory dbDirectroy = GetDbDirectory(strPath);
                if (dbDirectroy == null)
                {
                    return true;
                }
               
                using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
                {
                    // Delete the directory record in database.
                    dbfileSystemDb.DbDirectory.DeleteOnSubmit(dbDirectroy);
                    dbfileSystemDb.SubmitChanges();
                }
                // Delete the DirectoryPath in System.
                if (System.IO.Directory.Exists(strPath))
                    System.IO.Directory.Delete(strPath);
            }
            catch (Exception exp)
            {
                DorviTecDebug.Log("error: {0}", exp);
            }
            return true;
        }

        /// <summary>
        /// Update directory info
        /// </summary>
        /// <param name="dbNewDirectory">DbDirectory data</param>
        public bool UpdateDirectoryInfo(DbDirectory dbNewDirectory)
        {
            // Only DirectoryPath changes. The caller's value goes through GetRelatedPath, so a
            // full path under the database folder is stored in relative form. A relative value is
            // first resolved against the process working directory by Path.GetFullPath. ParentPath
            // is left as it was, and exceptions are not caught here.
            DorviTecDebug.Log("Update DbDirectory: Path={0}", dbNewDirectory.DirectoryPath);

            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                IQueryable<DbDirectory> dirQuery = from d in dbfileSystemDb.DbDirectory
                                                   where d.DirectoryIndex == dbNewDirectory.DirectoryIndex
                                                   select d;

                DbDirectory dirTodo = dirQuery.FirstOrDefault<DbDirectory>();

                if (dirTodo != null)
                {
                    dirTodo.DirectoryPath = GetRelatedPath(dbNewDirectory.DirectoryPath);
                }
                else
                {
                    DorviTecDebug.Log("warning: no this directory, DirectoryIndex={0}", dbNewDirectory.DirectoryIndex);
                    return false;
                }
                dbfileSystemDb.SubmitChanges();
            }

            return true;
        }

        #region Upload Task

        public List<UploadTask> GetPreUploadTaskListFromDB()
        {
            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                // Starts as an empty list, so a failed read returns an empty list instead of null.
                List<UploadTask> task = new List<UploadTask>();
                try
                {
                    task = dbfileSystemDb.UploadTask.ToList();
                }
                catch
                {
                }

                return task;
            }
        }

        public void AddUploadTaskListToDB(UploadTask _task)
        {
            DorviTecDebug.Log("AddUploadTaskListToDB: Name={0}, Web={1}", _task.FileName, _task.UploadWeb);

            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                // A new entity is filled from the listed fields and inserted. The argument itself
                // is not attached, and fields not copied keep their defaults. Exceptions reach the
                // caller.
                UploadTask task = new UploadTask();

                task.FileName = _task.FileName;
                task.UploadWeb = _task.UploadWeb;
                task.Title = _task.Title;
                task.Description = _task.Description;
                task.Tags = _task.Tags;
                task.Category = _task.Category;
                task.Privacy = _task.Privacy;
                task.ShareType = _task.ShareType;
                task.FilePath = _task.FilePath;

                task.FileState = _task.FileState;
                task.ErrorCode = _task.ErrorCode;
                task.Ingore = _task.Ingore;

                dbfileSystemDb.UploadTask.InsertOnSubmit(task);
                dbfileSystemDb.SubmitChanges();
            }
        }

        public void ClearUploadTaskListInDB()
        {
            // With no database file there is nothing to clear, and the method returns before
            // opening a context.
            if (!File.Exists(m_strDbPath))
                return;

            using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
            {
                try
                {
                    // Every row is queued for delete and committed together. A failed commit is
                    // written to the console and not rethrown.
                    List<UploadTask> tasks = dbfileSystemDb.UploadTask.ToList();
                    if (tasks != null)
                    { 
                        foreach (UploadTask _task in tasks)
                        {
                            dbfileSystemDb.UploadTask.DeleteOnSubmit(_task);
                        }
                        
                        try
                        {
                            dbfileSystemDb.SubmitChanges();
                        }
                        catch (System.Exception exp)
                        {
                            Console.WriteLine(exp);
                        }
                    }
                }
                catch (System.Exception)
                { 
                    return;
                }
            }
        }

        public void DeleteUploadTaskListInDB(UploadTask _task)
        {
            if (!File.Exists(m_strDbPath))
                return;

            try
            {
                using (FileSystemInfoDatabase dbfileSystemDb = DbSchema.CreateInstance(m_strDbPath))
                {
                    // The task passed in is deleted through a fresh context. Errors are written to
                    // the console and not rethrown.
                    dbfileSystemDb.UploadTask.DeleteOnSubmit(_task);
                    dbfileSystemDb.SubmitChanges();
                }
            }
            catch (System.Exception exp)
            {
                Console.WriteLine(exp);
            }
        }
        #endregion

        /// <summary>
        /// Get the related path of the parent path
        /// </summary>
        /// <param name="p_fullDestinationPath"></param>
        /// <param name="p_startPath"></param>
        /// <returns></returns>
        private string GetRelatedPath(string p_fullDestinationPath, string p_startPath)
        {
            // Compares both full paths segment by segment, ignoring case. The result has one ..
            // for each start segment past the common prefix, then the remaining destination
            // segments. With start C:\Data\Db: C:\Data\Db\Videos gives .\Videos, C:\Data\Other
            // gives ..\Other, and C:\Data\Db itself gives an empty string.
            string p = Path.GetFullPath(p_startPath);
            // Trimming separators keeps a trailing backslash on the start path from adding an
            // empty segment, which would cost one extra .. in the result. The destination is not
            // trimmed, so C:\Data\Db\Videos\ comes back as .\Videos\.
            p = p.Trim(Path.DirectorySeparatorChar);
            string[] pathA = p.Split(Path.DirectorySeparatorChar);
            string[] pathB = Path.GetFullPath(p_fullDestinationPath).Split(Path.DirectorySeparatorChar);

            // Count the common leading directories.
            // If there are none, no related path can be built
            int pL = 0;
            for (
                ;
                pL < pathA.Length
                && pL < pathB.Length
                && pathA[pL].Equals(pathB[pL], StringComparison.InvariantCultureIgnoreCase);
                pL++
                )
            { }

            // No shared first segment, as with a path on another drive, returns the destination
            // unchanged and still absolute.
            if (pL == 0)
            {
                return p_fullDestinationPath;
            }


            StringBuilder sb = new StringBuilder();

            for (int i = pL; i < pathA.Length; i++)
            {
                sb.Append(".." + Path.DirectorySeparatorChar);
            }
            for (int i = pL; i < pathB.Length; i++)
            {
                sb.Append(pathB[i] + Path.DirectorySeparatorChar);
            }

            if (sb.Length > 0)
            {
                // Drops the separator appended after the last segment.
                sb.Length -= 1;

                // Results that don't climb with .. get a .\ prefix, so every non-empty relative
                // result starts with a dot. This prefix always uses a backslash.
                if (sb[0] != '.')
                    sb.Insert(0, @".\");
            }

            return sb.ToString();

        }
    }
}
