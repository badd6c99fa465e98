using System;
using System.Collections.Generic;
using DorteRo.Database;

namespace DorteRo
{
    public interface IAVerFileSystemDatabase
    {
        List<DbFile> Search(DbDirectory directory, string strSearchingKey, string strGameTag = null, string strSubTag = null,
            EnumSearchOrder order = EnumSearchOrder.CreatedDate, bool bAscendant = true, int nLimit = 0,
            List<string> strExtensions = null, bool? bRead = null, bool? bEdited = null, bool? bShared = null, List<Category> categories = null);
        List<DbDirectory> GetSubDirectories(string strPath);
        List<DbFile> GetFiles(string strDirectoryPath);
        List<DbFile> GetFiles(DbDirectory directory);
        DbFile GetDbFile(string strPath);
        DbDirectory GetDbDirectory(string strPath);
        bool RefreshDirectory(string strPath);

        List<string> GetGameTagList();
        int GetGameTagID(string strGameTagName);
        string GetGameTagName(int nGameTagID);
        bool UpdateGameTagInfo(string strSrcGameTagName, string strDestGameTagName);

        bool UpdateFileInfo(DbFile file);
        bool SaveFileThumbnail(DbFile file, byte[] imageData);
        bool UpdateDirectoryInfo(DbDirectory dbNewDirectory);
        bool Move(DbFile file, string strNewFilePath);
        bool Move(DbDirectory directory, string strNewDirectoryPath);
        bool CopyDirectory(DbDirectory directory, string destDirName);
        bool CopyDirectory(String sourceDirName, String destDirName);
        bool CopyFile(string strSource, string strDest);
        bool DeleteFile(string strPath);
        bool DeleteDirectory(string strPath);

        List<UploadTask> GetPreUploadTaskListFromDB();
        void AddUploadTaskListToDB(UploadTask _task);
        void ClearUploadTaskListInDB();
        void DeleteUploadTaskListInDB(UploadTask _task);
    }

    public enum EnumSearchOrder
    {
        CreatedDate,
        FileLastModifyTime,
        Duration,
        Extension,
        Name,
        Size
    }
}
