using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorteRo;
using DorteRo.Database;
using Xunit;

namespace Tests
{
    public class DorteRoTests : IDisposable
    {
        readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "DorteRoTests-" + Guid.NewGuid().ToString("N"));
        readonly string m_strDbPath;
        readonly DorviTecFileSystemDatabase m_db;

        public DorteRoTests()
        {
            Directory.CreateDirectory(m_strFolder);
            m_strDbPath = Path.Combine(m_strFolder, "RECentral3.db");
            DbSchema.AdjustDb(m_strDbPath);
            m_db = new DorviTecFileSystemDatabase(m_strDbPath);
        }

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        string MakeFile(string strName, int nSize)
        {
            string strPath = Path.Combine(m_strFolder, strName);
            File.WriteAllBytes(strPath, new byte[nSize]);
            return strPath;
        }

        /// <summary>
        /// A WAV file of silence (8 kHz, 8 bit, mono), nSeconds long.
        /// </summary>
        internal static void MakeWav(string strPath, int nSeconds)
        {
            int nData = 8000 * nSeconds;
            using (var writer = new BinaryWriter(File.Create(strPath)))
            {
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + nData); writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(8000);
                writer.Write((short)1); writer.Write((short)8); writer.Write("data".ToCharArray()); writer.Write(nData);
                writer.Write(Enumerable.Repeat((byte)128, nData).ToArray());
            }
        }

        [Fact]
        public void RefreshDirectory_AddsFilesWithTheirDetailsAndDropsGoneOnes()
        {
            MakeWav(Path.Combine(m_strFolder, "clip.wav"), 2);
            string strNote = MakeFile("note.txt", 5);

            Assert.True(m_db.RefreshDirectory(m_strFolder));
            var files = m_db.GetFiles(m_strFolder).ToDictionary(f => f.FileName);
            Assert.Equal(new[] { "RECentral3.db", "clip.wav", "note.txt" }, files.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Equal(2, files["clip.wav"].Duration);
            Assert.Equal(".wav", files["clip.wav"].Extension);
            Assert.Equal(16044, files["clip.wav"].FileSize);
            Assert.Equal(0, files["note.txt"].Duration);
            Assert.Equal(File.GetLastWriteTimeUtc(strNote), files["note.txt"].FileLastModifyTime);

            File.Delete(strNote);
            Assert.True(m_db.RefreshDirectory(m_strFolder));
            Assert.DoesNotContain(m_db.GetFiles(m_strFolder), f => f.FileName == "note.txt");
        }

        [Fact]
        public void Search_FiltersByKeywordTagStatusAndExtensionAndSorts()
        {
            MakeFile("race1.mp4", 30);
            MakeFile("race2.avi", 10);
            MakeFile("boss.mp4", 20);
            Directory.CreateDirectory(Path.Combine(m_strFolder, "sub"));
            m_db.RefreshDirectory(m_strFolder);
            m_db.RefreshDirectory(Path.Combine(m_strFolder, "sub"));

            DbFile boss = m_db.GetDbFile(Path.Combine(m_strFolder, "boss.mp4"));
            boss.Header = "Final race";
            boss.Status = (int)(EnumStatusFlags.READ | EnumStatusFlags.EDITED);
            boss.GameTagIndex = m_db.GetGameTagID("Racing");
            m_db.UpdateFileInfo(boss);

            Func<List<DbFile>, string[]> names = list => list.Select(f => f.FileName).ToArray();
            Assert.Equal(new[] { "race2.avi", "boss.mp4", "race1.mp4" }, names(m_db.Search(null, "race", order: EnumSearchOrder.Size)));
            Assert.Equal(new[] { "boss.mp4", "race1.mp4" }, names(m_db.Search(null, "race", strExtensions: new List<string> { "MP4" }, order: EnumSearchOrder.Name)));
            Assert.Equal(new[] { "boss.mp4" }, names(m_db.Search(null, "", "Racing")));
            Assert.Equal(new[] { "boss.mp4" }, names(m_db.Search(null, "", bRead: true, bEdited: true, bShared: false)));
            Assert.Equal(3, m_db.Search(null, "", "", order: EnumSearchOrder.Extension).Count); // untagged: the three others

            DbDirectory root = m_db.GetDbDirectory(m_strFolder);
            Assert.Contains(root.DbFile, f => f.FileName == "boss.mp4");
            Assert.Equal(4, m_db.GetFiles(root).Count);
            var sub = Assert.Single(m_db.GetSubDirectories(m_strFolder));
            Assert.Equal(root.DirectoryPath, sub.ParentPath);

            // a folder's search finds what is in that folder, the library's search what is in all of them
            File.WriteAllBytes(Path.Combine(m_strFolder, "sub", "lap.mp4"), new byte[5]);
            m_db.RefreshDirectory(Path.Combine(m_strFolder, "sub"));
            Assert.Equal(new[] { "lap.mp4" }, names(m_db.Search(sub, "")));
            Assert.Contains(m_db.Search(root, ""), f => f.FileName == "lap.mp4");
        }

        [Fact]
        public void Search_LimitTakesTheFirstOfTheSortedFiles()
        {
            MakeFile("small.mp4", 1);
            m_db.RefreshDirectory(m_strFolder);
            MakeFile("large.mp4", 300);
            MakeFile("medium.mp4", 20);
            m_db.RefreshDirectory(m_strFolder);

            var found = m_db.Search(null, ".mp4", order: EnumSearchOrder.Size, bAscendant: false, nLimit: 2);
            Assert.Equal(new[] { "large.mp4", "medium.mp4" }, found.Select(f => f.FileName));
        }

        [Fact]
        public void GameTags_AreCreatedNamedRenamedAndDroppedWhenUnused()
        {
            MakeFile("a.mp4", 1);
            m_db.RefreshDirectory(m_strFolder);
            int nRacing = m_db.GetGameTagID("Racing");
            Assert.NotEqual(0, nRacing);
            Assert.Equal(nRacing, m_db.GetGameTagID("Racing"));
            Assert.NotEqual(nRacing, m_db.GetGameTagID("Puzzle"));

            DbFile file = m_db.GetDbFile(Path.Combine(m_strFolder, "a.mp4"));
            file.GameTagIndex = nRacing;
            Assert.True(m_db.UpdateFileInfo(file));

            Assert.Equal(new[] { "Racing" }, m_db.GetGameTagList());
            Assert.True(m_db.UpdateGameTagInfo("Racing", "Sports"));
            Assert.Equal("Sports", m_db.GetGameTagName(nRacing));
            Assert.Equal("", m_db.GetGameTagName(0));

            // Renaming onto an existing tag moves its files there
            int nOther = m_db.GetGameTagID("Other");
            Assert.True(m_db.UpdateGameTagInfo("Sports", "Other"));
            Assert.Equal(nOther, m_db.GetDbFile(Path.Combine(m_strFolder, "a.mp4")).GameTagIndex);
            Assert.Equal(new[] { "Other" }, m_db.GetGameTagList());
            Assert.False(m_db.UpdateGameTagInfo("Missing", "Any"));
        }

        [Fact]
        public void Records_UpdateFileThumbnailAndDirectory()
        {
            MakeFile("a.mp4", 1);
            Directory.CreateDirectory(Path.Combine(m_strFolder, "old"));
            m_db.RefreshDirectory(m_strFolder);
            m_db.RefreshDirectory(Path.Combine(m_strFolder, "old"));

            DbFile file = m_db.GetDbFile(Path.Combine(m_strFolder, "a.mp4"));
            file.Description = "first lap";
            file.SharedPlatform = 2;
            Assert.True(m_db.UpdateFileInfo(file));
            Assert.True(m_db.SaveFileThumbnail(file, new byte[] { 1, 2, 3 }));

            DbFile saved = m_db.GetDbFile(Path.Combine(m_strFolder, "a.mp4"));
            Assert.Equal("first lap", saved.Description);
            Assert.Equal(2, saved.SharedPlatform);
            Assert.Equal(new byte[] { 1, 2, 3 }, saved.Thumbnail);
            Assert.False(m_db.SaveFileThumbnail(new DbFile { FileIndex = 999 }, new byte[1]));

            DbDirectory directory = m_db.GetDbDirectory(Path.Combine(m_strFolder, "old"));
            directory.DirectoryPath = Path.Combine(m_strFolder, "new");
            Assert.True(m_db.UpdateDirectoryInfo(directory));
            Assert.Null(m_db.GetDbDirectory(Path.Combine(m_strFolder, "old")));
            Assert.Equal(directory.DirectoryIndex, m_db.GetDbDirectory(Path.Combine(m_strFolder, "new")).DirectoryIndex);
        }

        [Fact]
        public void Files_AreMovedCopiedAndDeletedToTheTrash()
        {
            string strTrashHome = Path.Combine(m_strFolder, "data");
            string strOldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", strTrashHome);
            try
            {
                string strClip = MakeFile("clip.mp4", 7);
                string strOther = MakeFile("other.mp4", 2);
                Directory.CreateDirectory(Path.Combine(m_strFolder, "sub", "deep"));
                MakeFile(Path.Combine("sub", "deep", "x.mp4"), 3);
                m_db.RefreshDirectory(m_strFolder);
                m_db.RefreshDirectory(Path.Combine(m_strFolder, "sub"));

                Assert.True(m_db.CopyFile(strClip, Path.Combine(m_strFolder, "copy.mp4")));
                Assert.False(m_db.CopyFile(strClip, Path.Combine(m_strFolder, "copy.mp4")));
                Assert.True(m_db.CopyDirectory(Path.Combine(m_strFolder, "sub"), Path.Combine(m_strFolder, "sub2")));
                Assert.True(File.Exists(Path.Combine(m_strFolder, "sub2", "deep", "x.mp4")));
                Assert.False(m_db.CopyDirectory(Path.Combine(m_strFolder, "sub"), Path.Combine(m_strFolder, "sub2")));
                Assert.False(m_db.CopyDirectory(Path.Combine(m_strFolder, "none"), Path.Combine(m_strFolder, "none2")));

                Assert.True(m_db.Move(m_db.GetDbFile(strOther), Path.Combine(m_strFolder, "moved.mp4")));
                Assert.False(File.Exists(strOther));
                Assert.True(File.Exists(Path.Combine(m_strFolder, "moved.mp4")));

                Assert.True(m_db.DeleteFile(strClip));
                Assert.False(File.Exists(strClip));
                Assert.Equal(new byte[7], File.ReadAllBytes(Path.Combine(strTrashHome, "Trash", "files", "clip.mp4")));
                Assert.Null(m_db.GetDbFile(strClip));

                Directory.Delete(Path.Combine(m_strFolder, "sub", "deep"), true);
                Assert.True(m_db.DeleteDirectory(Path.Combine(m_strFolder, "sub")));
                Assert.False(Directory.Exists(Path.Combine(m_strFolder, "sub")));
                Assert.Null(m_db.GetDbDirectory(Path.Combine(m_strFolder, "sub")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", strOldDataHome);
            }
        }

        [Fact]
        public void UploadTasks_AreQueuedListedAndRemoved()
        {
            m_db.AddUploadTaskListToDB(new UploadTask { FileName = "a.mp4", UploadWeb = 2, Title = "A", Privacy = 1, FileState = 2, Ingore = true });
            m_db.AddUploadTaskListToDB(new UploadTask { FileName = "b.mp4", UploadWeb = 4, Tags = "x,y", Category = 17 });

            var tasks = m_db.GetPreUploadTaskListFromDB();
            Assert.Equal(new[] { "a.mp4", "b.mp4" }, tasks.Select(t => t.FileName));
            Assert.Equal(new object[] { 2, "A", 1, 2, true }, new object[] { tasks[0].UploadWeb, tasks[0].Title, tasks[0].Privacy, tasks[0].FileState, tasks[0].Ingore });
            Assert.Equal(17, tasks[1].Category);

            m_db.DeleteUploadTaskListInDB(tasks[0]);
            Assert.Equal("b.mp4", Assert.Single(m_db.GetPreUploadTaskListFromDB()).FileName);
            m_db.ClearUploadTaskListInDB();
            Assert.Empty(m_db.GetPreUploadTaskListFromDB());
        }

        [Fact]
        public void LiveEditingThumbnails_AreSavedFoundByTimeAndPruned()
        {
            string strPath = Path.Combine(m_strFolder, "thumbnails.db");
            ThumbnailDBSchema.AdjustDb(strPath);
            var thumbnails = new DorviTecThumbnailDatabase(strPath);

            var times = new List<DateTime>();
            for (byte i = 1; i <= 3; i++)
            {
                times.Add(DateTime.Now);
                Thread.Sleep(30);
                Assert.True(thumbnails.SaveLiveEditingThumbnail(new[] { i }));
            }

            Assert.Equal(new byte[] { 2 }, thumbnails.GetLiveEditingThumbnail(times[1]).Thumbnail);
            Assert.Null(thumbnails.GetLiveEditingThumbnail(DateTime.Now.AddSeconds(1)));

            thumbnails.DeleteLiveEditingThumbnails(times[2]);
            Assert.Equal(new byte[] { 3 }, thumbnails.GetLiveEditingThumbnail(DateTime.MinValue).Thumbnail);
        }

        [Fact]
        public void Watcher_SyncsAndAppliesDeletesAndDirectoryRenamesToTheDatabase()
        {
            MakeFile("a.mp4", 1);
            MakeFile("notes.txt", 1);
            Directory.CreateDirectory(Path.Combine(m_strFolder, "sub"));

            var renamed = new List<DorviTecFileSystemRenamedEventArgs>();
            var changed = new List<DorviTecFileSystemEventArgs>();
            var watcher = new DorviTecFileSystemWatcher { Database = m_db, strFileFilters = new List<string> { "mp4" } };
            watcher.OnRenamed += (s, e) => { lock (renamed) renamed.Add((DorviTecFileSystemRenamedEventArgs)e); };
            watcher.OnChanged += (s, e) => { lock (changed) changed.Add((DorviTecFileSystemEventArgs)e); };
            watcher.strDirectory = m_strFolder;
            try
            {
                Assert.True(watcher.StartAutoSync());
                Assert.True(watcher.WaitSyncFinish(10000));
                Assert.NotNull(m_db.GetDbFile(Path.Combine(m_strFolder, "a.mp4")));
                m_db.RefreshDirectory(Path.Combine(m_strFolder, "sub"));

                // (Mono reports a file's rename as a delete and a create; a folder's comes as a rename.)
                Directory.Move(Path.Combine(m_strFolder, "sub"), Path.Combine(m_strFolder, "sub2"));
                // the database is updated before the event is raised: wait for both
                Wait(() => m_db.GetDbDirectory(Path.Combine(m_strFolder, "sub2")) != null);
                Wait(() => { lock (renamed) return renamed.Exists(e => !e.bFile && e.OldName == "sub" && e.Name == "sub2"); });

                File.Delete(Path.Combine(m_strFolder, "notes.txt"));
                File.Delete(Path.Combine(m_strFolder, "a.mp4"));
                Directory.Delete(Path.Combine(m_strFolder, "sub2"));
                Wait(() => m_db.GetDbFile(Path.Combine(m_strFolder, "a.mp4")) == null && m_db.GetDbDirectory(Path.Combine(m_strFolder, "sub2")) == null);
                Wait(() => { lock (changed) return changed.Exists(e => e.bFile && e.Name == "a.mp4" && e.ChangeType == WatcherChangeTypes.Deleted); });
                lock (changed) Assert.DoesNotContain(changed, e => e.bFile && e.Name == "notes.txt");
                Assert.NotNull(m_db.GetDbFile(Path.Combine(m_strFolder, "notes.txt")));
            }
            finally
            {
                ((IDisposable)watcher).Dispose();
            }
        }

        static void Wait(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void MissingDatabaseFile_FailsWithoutThrowing()
        {
            var db = new DorviTecFileSystemDatabase(Path.Combine(m_strFolder, "missing.db"));
            Assert.False(db.RefreshDirectory(m_strFolder));
            Assert.Null(db.GetDbDirectory(m_strFolder));
            Assert.Null(db.GetSubDirectories(m_strFolder));
            db.ClearUploadTaskListInDB();

            var thumbnails = new DorviTecThumbnailDatabase(Path.Combine(m_strFolder, "missing-thumbnails.db"));
            Assert.False(thumbnails.SaveLiveEditingThumbnail(new byte[1]));
            Assert.False(File.Exists(Path.Combine(m_strFolder, "missing.db")));
        }
    }
}
