using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DorteRo;
using DorteRo.Database;
using MgrControllayer;
using MgrControllayer.SharedSDKParam;
using Xunit;

namespace Tests
{
    /// <summary>010's manager layer through CMgrControllayer.Singleton's commands and events, as RECentral drives it.</summary>
    public class MgrControllayerTests : IDisposable
    {
        readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "MgrTests-" + Guid.NewGuid().ToString("N"));
        readonly CMgrControllayer m_mgr = CMgrControllayer.Singleton;

        public MgrControllayerTests()
        {
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            try { Directory.Delete(m_strFolder, true); } catch (IOException) { }
        }

        /// <summary>ftyp, a movie header and an empty media box: the least that TagLib opens as an MP4.</summary>
        static void WriteMinimalMp4(string strPath)
        {
            int[] mvhd = { 0, 0, 0, 1000, 1000, 0x00010000, 0x01000000, 0, 0, 0x00010000, 0, 0, 0, 0x00010000, 0, 0, 0, 0x40000000, 0, 0, 0, 0, 0, 0, 1 };
            Func<string, byte[], byte[]> box = (strType, content) =>
                BigEndian(8 + content.Length).Concat(Encoding.ASCII.GetBytes(strType)).Concat(content).ToArray();
            File.WriteAllBytes(strPath, box("ftyp", Encoding.ASCII.GetBytes("isom\0\0\x02\0isommp41"))
                .Concat(box("moov", box("mvhd", mvhd.SelectMany(BigEndian).ToArray())))
                .Concat(box("mdat", new byte[0])).ToArray());
        }

        static byte[] BigEndian(int n)
        {
            return new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };
        }

        Dictionary<string, string> Task(string strFile, GARVIDEX_SHARED_WEB eWeb, FILE_UPLOAD_STATE? eState = null)
        {
            var task = new Dictionary<string, string> { { "FileName", strFile }, { "Web", ((int)eWeb).ToString() } };
            if (eState != null)
                task["State"] = ((int)eState).ToString();
            return task;
        }

        List<UploadFileInfo> UploadTasks()
        {
            dynamic list = new List<UploadFileInfo>();
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_UPLOAD_TASK_LIST, ref list);
            var copy = new List<UploadFileInfo>(list);
            m_mgr.GetCommand(MGR_CTRL_CMD.RELEASE_UPLOAD_TASK_LIST, ref list);
            return copy;
        }

        [Fact]
        public void FileMetadata_IsWrittenIntoTheMp4AndSurvivesARewriteAndReread()
        {
            string strMp4 = Path.Combine(m_strFolder, "clip.mp4");
            WriteMinimalMp4(strMp4);
            var metadata = new CMgrControllayer.MetadataOfFile { strFileType = ".MP4", strFilePath = strMp4,
                strFileName = "Lap record", strFileDescription = "Third lap", strFileComment = "RECentral" };

            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_FILE_METADATA, metadata));
            metadata.strFileName = "Lap record 2";
            metadata.strFileDescription = "Fourth lap, ünïcode";
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_FILE_METADATA, metadata));

            var reread = new CMgrControllayer.MetadataOfFile { strFileType = ".MP4", strFilePath = strMp4 };
            Assert.Equal("Lap record 2", MetadataEditor.GetFileName(reread));
            Assert.Equal(new[] { "Fourth lap, ünïcode" }, MetadataEditor.GetFileDescription(reread));
            Assert.Equal("RECentral", MetadataEditor.GetFileComment(reread));
            // only MP4s are edited
            Assert.Equal("", MetadataEditor.GetFileName(new CMgrControllayer.MetadataOfFile { strFileType = ".AVI", strFilePath = strMp4 }));
        }

        [Fact]
        public void UploadQueue_UploadsTheFirstUploadingTaskWithByteProgressAndReportsItsStates()
        {
            string strFile = Path.Combine(m_strFolder, "upload.mp4");
            File.WriteAllBytes(strFile, new byte[300000]);
            var events = new List<Tuple<TASK_LIST_EVENT, FILE_UPLOAD_STATE>>();
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_TASK_LIST_STATUS_CALLBACK, new TASK_LIST_STATUS_CALLBACK_FUNC(
                (e, web, file, state, error) => { if (file == strFile) events.Add(Tuple.Create(e, state)); }));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_OAUTH, "refresh-token");
            int nBefore = (int)(dynamic)YoutubeTasks();

            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_UPLOAD_VIDEO, new Dictionary<string, string> {
                { "FileName", strFile }, { "Title", "t" }, { "Description", "d" }, { "CategoryId", "20" }, { "Tags", "x" }, { "Privacy", "unlisted" } }));
            Assert.Equal(nBefore + 1, (int)(dynamic)YoutubeTasks());
            dynamic progress = Task(strFile, GARVIDEX_SHARED_WEB.YOUTUBE);
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_TASK_UPLOAD_PROGRESS, ref progress));
            Assert.Equal("0", progress["dTotal"]);

            m_mgr.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, Task(strFile, GARVIDEX_SHARED_WEB.YOUTUBE, FILE_UPLOAD_STATE.UPLOADING));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_START_UPLOAD, null);

            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_TASK_UPLOAD_PROGRESS, ref progress));
            Assert.Equal("300000", progress["dNow"]);
            Assert.Equal("300000", progress["dTotal"]);
            dynamic bFinish = false;
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_CHECK_FIRST_UPLOAD_TASK_FINISH, ref bFinish);
            Assert.True(bFinish);
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_FIRST_UPLOAD_TASK_FILE_STATE, (int)FILE_UPLOAD_STATE.FINISHUPLOAD);

            UploadFileInfo task = UploadTasks().Single(t => t.YoutubeFileInfo != null && t.YoutubeFileInfo.FileName == strFile);
            Assert.Equal(FILE_UPLOAD_STATE.FINISHUPLOAD, task.FileState);
            Assert.Equal(GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS, task.ErrorCode);
            Assert.Equal("(TASK_LIST_ADD, PREPARE) (TASK_STATE_CHANGE, UPLOADING) (TASK_STATE_CHANGE, FINISHUPLOAD)", String.Join(" ", events));
            // the same file is queued once per site
            Assert.False(m_mgr.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_UPLOAD_VIDEO, new Dictionary<string, string> {
                { "FileName", strFile }, { "Title", "t" }, { "Description", "d" }, { "CategoryId", "20" }, { "Tags", "x" }, { "Privacy", "unlisted" } }));
        }

        object YoutubeTasks()
        {
            dynamic nCount = 0;
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM, ref nCount, (int)GARVIDEX_SHARED_WEB.YOUTUBE);
            return nCount;
        }

        [Fact]
        public void UploadQueue_AMissingFileFailsItsTaskWithFileNotExist()
        {
            string strFile = Path.Combine(m_strFolder, "gone.mp4");
            GARVIDEX_FILE_UPLOAD_ERROR eReported = GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_TASK_LIST_STATUS_CALLBACK, new TASK_LIST_STATUS_CALLBACK_FUNC(
                (e, web, file, state, error) => { if (file == strFile) eReported = error; }));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_OAUTH, "facebook-token");

            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_VIDEO, new Dictionary<string, string> {
                { "FileName", strFile }, { "Title", "t" }, { "Description", "d" }, { "Privacy", "SELF" } }));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, Task(strFile, GARVIDEX_SHARED_WEB.FACEBOOK, FILE_UPLOAD_STATE.UPLOADING));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_START_UPLOAD, null);

            UploadFileInfo task = UploadTasks().Single(t => t.FacebookFileInfo != null && t.FacebookFileInfo.FileName == strFile);
            Assert.Equal(FILE_UPLOAD_STATE.UPLOADFAIL, task.FileState);
            Assert.Equal(GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_FILE_NOT_EXIST, task.ErrorCode);
            Assert.Equal(GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_FILE_NOT_EXIST, eReported);
        }

        [Fact]
        public void UploadQueue_StoppingAYoutubeTaskGivesItAFreshUploader()
        {
            string strFile = Path.Combine(m_strFolder, "stop.mp4");
            File.WriteAllBytes(strFile, new byte[10]);
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_UPLOAD_VIDEO, new Dictionary<string, string> {
                { "FileName", strFile }, { "Title", "t" }, { "Description", "d" }, { "CategoryId", "20" }, { "Tags", "x" }, { "Privacy", "unlisted" } }));
            Func<UploadFileInfo> task = () => UploadTasks().Single(t => t.YoutubeFileInfo != null && t.YoutubeFileInfo.FileName == strFile);
            IntPtr pFirst = task().Uploader;

            m_mgr.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, Task(strFile, GARVIDEX_SHARED_WEB.YOUTUBE, FILE_UPLOAD_STATE.STOP));

            Assert.Equal(FILE_UPLOAD_STATE.STOP, task().FileState);
            Assert.NotEqual(pFirst, task().Uploader);
        }

        [Fact]
        public void SignIn_SavedTokensAreTakenBackAndClearedPerSite()
        {
            var twitter = new TwitterOauthInfo { strAccessToken = "at", strAccessTokenSecret = "ats", strOauthToken = "ot",
                strOauthVerifier = "ov", strScreenName = "racer", strUserId = "42" };
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_TWITTER_OAUTH, twitter);
            dynamic name = "";
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_TWITTER_USERINFO, ref name));
            Assert.Equal("racer", name);

            m_mgr.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_OAUTH, "saved-refresh-token");
            dynamic token = "";
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_OAUTH, ref token));
            Assert.Equal("saved-refresh-token", ((string)token).TrimEnd('\0'));

            m_mgr.SetCommand(MGR_CTRL_CMD.SET_TWITTER_OAUTH_CLEAR, null);
            name = "";
            Assert.False(m_mgr.GetCommand(MGR_CTRL_CMD.GET_TWITTER_USERINFO, ref name));
        }

        [Fact]
        public void LibraryDatabase_SyncsAFolderAndAnswersThroughTheDbCommands()
        {
            File.WriteAllBytes(Path.Combine(m_strFolder, "a.mp4"), new byte[10]);
            File.WriteAllBytes(Path.Combine(m_strFolder, "b.txt"), new byte[10]);

            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, m_strFolder));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_FILTERS, new List<string> { "mp4" });
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_AUTO_SYNC, m_strFolder));
            Assert.True(CDatabaseController.Singleton.Watcher.WaitSyncFinish(10000));

            dynamic dir = null;
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_DEFAULT_DIR, ref dir));
            Assert.Equal(m_strFolder, dir);
            dynamic folders = new List<string>();
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FOLDER_LIST, ref folders));
            Assert.Contains(m_strFolder, (List<string>)folders);

            dynamic files = null;
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FILES, ref files, m_strFolder));
            Assert.Contains(((List<DbFile>)files), f => f.FileName == "b.txt");
            dynamic found = null;
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_SEARCH_FILES, ref found, m_strFolder, ""));
            Assert.Equal(new[] { "a.mp4" }, ((List<DbFile>)found).Select(f => f.FileName));

            dynamic nTag = 0;
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_GAMETAG_ID, ref nTag, "Racing");
            dynamic file = null;
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref file, Path.Combine(m_strFolder, "a.mp4"));
            file.GameTagIndex = nTag;
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, file));
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_SEARCH_FILES, ref found, m_strFolder, "", "Racing", null, EnumSearchOrder.Name, true));
            Assert.Equal(new[] { "a.mp4" }, ((List<DbFile>)found).Select(f => f.FileName));
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref file, Path.Combine(m_strFolder, "a.mp4"));
            Assert.Equal("Racing", ((DbFile)file).GameTag.GameTagName);

            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_DELETE_FILE, Path.Combine(m_strFolder, "b.txt")));
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref file, Path.Combine(m_strFolder, "b.txt"));
            Assert.Null(file);

            // the page moves to another library folder before an upload of a file of this one ends: the file's own record is updated
            string strOther = m_strFolder + "-other";
            Directory.CreateDirectory(strOther);
            File.WriteAllBytes(Path.Combine(strOther, "c.mp4"), new byte[10]);
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref file, Path.Combine(m_strFolder, "a.mp4"));
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strOther));
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_AUTO_SYNC, strOther));
            Assert.True(CDatabaseController.Singleton.Watcher.WaitSyncFinish(10000));
            file.SharedPlatform = 2;
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, file));
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref file, Path.Combine(m_strFolder, "a.mp4"));
            Assert.Equal(2, ((DbFile)file).SharedPlatform);
            Assert.True(File.Exists(Path.Combine(strOther, "c.mp4")));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_REMOVE_DATABASE, strOther, false);
            Directory.Delete(strOther, true);
        }

        [Fact]
        public void UploadTasksSavedAtTheClose_StayInTheLibraryThePageOpened_WhateverSettingsAddedOrRemoved()
        {
            string strLibrary = Path.Combine(m_strFolder, "library"), strAdded = Path.Combine(m_strFolder, "added");
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strLibrary));
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_AUTO_SYNC, strLibrary));
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strAdded));
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_REMOVE_DATABASE, strAdded, false));
            Assert.Equal(strLibrary, CDatabaseController.Singleton.Watcher.strDirectory);

            m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CLEAR_UPLOAD_TASK_LIST, null);
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_ADD_UPLOAD_TASK, new UploadTask() { FileName = "race.mp4", UploadWeb = (int)GARVIDEX_SHARED_WEB.YOUTUBE });

            dynamic tasks = null;
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_UPLOAD_TASK_LIST, ref tasks));
            Assert.Equal(new[] { "race.mp4" }, ((List<UploadTask>)tasks).Select(t => t.FileName));
        }

        [Fact]
        public void FolderWatcherQuestions_ANewFileOfTheLibrarysTypesOrANewFolderIsSyncedAndAnswered()
        {
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, m_strFolder));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_FILTERS, new List<string> { "mp4" });
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.GET_SUPPORT_FORMAT, null));

            string strFile = Path.Combine(m_strFolder, "new.mp4");
            File.WriteAllBytes(strFile, new byte[10]);
            File.WriteAllBytes(Path.Combine(m_strFolder, "notes.txt"), new byte[10]);
            dynamic file = null;
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.FORMAT_COMPARED, ref file, strFile));
            Assert.Equal("new.mp4", ((DbFile)file).FileName);
            dynamic other = null;
            Assert.False(m_mgr.GetCommand(MGR_CTRL_CMD.FORMAT_COMPARED, ref other, Path.Combine(m_strFolder, "notes.txt")));

            string strSub = Path.Combine(m_strFolder, "sub");
            Directory.CreateDirectory(strSub);
            File.WriteAllBytes(Path.Combine(strSub, "c.mp4"), new byte[10]);
            dynamic dir = new DbDirectory();
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.UPDATE_DIRTREE, ref dir, strSub));
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref file, Path.Combine(strSub, "c.mp4"));
            Assert.Equal(((DbDirectory)dir).DirectoryIndex, ((DbFile)file).DirectoryIndex);
        }

        [Fact]
        public void LiveEditingThumbnails_AreKeptByTimeAndDeletedBeforeIt()
        {
            string strDb = Path.Combine(m_strFolder, "thumbnails.db");
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_THUMBNAIL_DATABASE, strDb));
            DateTime tBefore = DateTime.Now.AddSeconds(-1);
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_LIVE_EDITING_THUMBNAIL, new byte[] { 1, 2, 3 });

            dynamic thumbnail = null;
            Assert.True(m_mgr.GetCommand(MGR_CTRL_CMD.GET_LIVE_EDITING_THUMBNAIL, ref thumbnail, tBefore));
            Assert.Equal(new byte[] { 1, 2, 3 }, ((LiveEditingThumbnail)thumbnail).Thumbnail);

            m_mgr.SetCommand(MGR_CTRL_CMD.DELETE_LIVE_EDITING_THUMBNAILS, DateTime.Now.AddSeconds(1));
            m_mgr.GetCommand(MGR_CTRL_CMD.GET_LIVE_EDITING_THUMBNAIL, ref thumbnail, tBefore);
            Assert.Null(thumbnail);
        }

        [Fact]
        public void FileEvents_ReachTheRegisteredHandlerUntilItIsUnregistered()
        {
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, m_strFolder));
            m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_FILTERS, new List<string> { "mp4" });
            Assert.True(m_mgr.SetCommand(MGR_CTRL_CMD.SET_DB_AUTO_SYNC, m_strFolder));
            var names = new List<string>();
            var evChanged = new ManualResetEvent(false);
            EventHandler onChanged = (s, e) => { lock (names) names.Add(((DorviTecFileSystemEventArgs)e).Name); evChanged.Set(); };

            m_mgr.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, onChanged);
            File.WriteAllBytes(Path.Combine(m_strFolder, "new.mp4"), new byte[10]);
            Assert.True(evChanged.WaitOne(10000));
            m_mgr.UnRegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, onChanged);
            Thread.Sleep(300);

            lock (names)
                names.Clear();
            File.WriteAllBytes(Path.Combine(m_strFolder, "later.mp4"), new byte[10]);
            Thread.Sleep(500);
            lock (names)
                Assert.Empty(names);
        }
    }
}
