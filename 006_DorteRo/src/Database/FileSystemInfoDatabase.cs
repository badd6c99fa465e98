using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DorteRo.Database
{
    /// <summary>
    /// The recordings library database (RECentral3.db in the library folder): folders, files, game tags and the
    /// upload tasks waiting to be sent.
    /// </summary>
    internal sealed class FileSystemInfoDatabase : FileDataContext
    {
        internal static readonly String[] s_strTables = { "DbFile", "DbDirectory", "GameTag", "UploadTask" };

        internal FileSystemInfoDatabase(String strDbPath) : base(strDbPath)
        {
            DbFile = AddTable<DbFile>("FileIndex");
            DbDirectory = AddTable<DbDirectory>("DirectoryIndex");
            GameTag = AddTable<GameTag>("GameTagIndex");
            UploadTask = AddTable<UploadTask>("UploadTaskIndex");
        }

        public Table<DbFile> DbFile { get; private set; }
        public Table<DbDirectory> DbDirectory { get; private set; }
        public Table<GameTag> GameTag { get; private set; }
        public Table<UploadTask> UploadTask { get; private set; }

        protected override void OnLoaded()
        {
            var directories = DbDirectory.Rows.ToDictionary(d => d.DirectoryIndex);
            var files = DbFile.Rows.ToLookup(f => f.DirectoryIndex);
            var gameTags = GameTag.Rows.ToDictionary(t => t.GameTagIndex);

            foreach (DbDirectory directory in directories.Values)
                directory.DbFile = files[directory.DirectoryIndex].ToList();

            foreach (DbFile file in DbFile.Rows)
            {
                DbDirectory directory;
                directories.TryGetValue(file.DirectoryIndex, out directory);
                file.DbDirectory = directory;

                GameTag gameTag;
                gameTags.TryGetValue(file.GameTagIndex, out gameTag);
                file.GameTag = gameTag;
            }
        }
    }

    public static class DbSchema
    {
        internal static FileSystemInfoDatabase CreateInstance(String strDbPath)
        {
            return new FileSystemInfoDatabase(strDbPath);
        }

        /// <summary>
        /// Creates the library database file, or adds to an existing one the tables it lacks.
        /// </summary>
        public static void AdjustDb(String strDbPath)
        {
            FileDataContext.AdjustDb(strDbPath, FileSystemInfoDatabase.s_strTables);
        }
    }

    [Flags]
    public enum EnumStatusFlags
    {
        READ = 1,
        EDITED = 2,
        SHARED = 4
    }

    public class DbFile
    {
        public int FileIndex { get; set; }
        public int DirectoryIndex { get; set; }
        public String FileName { get; set; }
        public String Extension { get; set; }
        public long FileSize { get; set; }
        public DateTime FileCreatedTime { get; set; }
        public DateTime FileLastModifyTime { get; set; }

        /// <summary>
        /// Length of the recording in seconds
        /// </summary>
        public long Duration { get; set; }

        public String Header { get; set; } = "";
        public String Description { get; set; } = "";

        /// <summary>
        /// EnumStatusFlags
        /// </summary>
        public int Status { get; set; }

        public byte[] Thumbnail { get; set; } = new byte[0];
        public String MediaProfileName { get; set; }
        public int GameTagIndex { get; set; }

        /// <summary>
        /// Sites the file was shared to: 1 Facebook, 2 YouTube, 4 Twitter
        /// </summary>
        public int SharedPlatform { get; set; }

        [JsonIgnore]
        public DbDirectory DbDirectory { get; set; }

        [JsonIgnore]
        public GameTag GameTag { get; set; }
    }

    public class DbDirectory
    {
        public int DirectoryIndex { get; set; }
        public String DirectoryPath { get; set; }
        public String ParentPath { get; set; }
        public DateTime DirectoryLastModifyTime { get; set; }

        [JsonIgnore]
        public List<DbFile> DbFile { get; set; } = new List<DbFile>();
    }

    public class GameTag
    {
        public int GameTagIndex { get; set; }
        public String GameTagName { get; set; }
    }

    public class Category
    {
    }

    public class UploadTask
    {
        public int UploadTaskIndex { get; set; }
        public String FileName { get; set; }
        public String FilePath { get; set; }
        public int UploadWeb { get; set; }
        public String Title { get; set; }
        public String Description { get; set; }
        public String Tags { get; set; }
        public int Category { get; set; }
        public int Privacy { get; set; }
        public int ShareType { get; set; }
        public int FileState { get; set; }
        public int ErrorCode { get; set; }
        public bool Ingore { get; set; }
    }
}
