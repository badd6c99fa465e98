using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using DorteRo;
using DorteRo.Database;
using MgrControllayer;
using MgrControllayer.SharedSDKParam;

// Drives 010's manager layer as RECentral does, through CMgrControllayer.Singleton's commands and events:
//   mono MgrControllayerExample.exe [folder]   (without a folder: a new one in the temp folder)
// 1. writes a title, long description and comment into an MP4 made here and reads them back;
// 2. queues a YouTube upload of a file, starts it and polls its byte progress to the end (stand-in uploader);
// 3. makes the folder's library database, syncs it and lists it through the SET_DB_/GET_DB_ commands;
// 4. receives the watcher's file event for a file written into the folder.
class Program
{
    static void Main(string[] args)
    {
        string strFolder = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "MgrExample-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(strFolder);
        var mgr = CMgrControllayer.Singleton;

        // 1. metadata
        string strMp4 = Path.Combine(strFolder, "race.mp4");
        WriteMinimalMp4(strMp4);
        var metadata = new CMgrControllayer.MetadataOfFile
        {
            strFileType = ".MP4", strFilePath = strMp4,
            strFileName = "Lap record", strFileDescription = "Third lap, no pit stop", strFileComment = "recorded with RECentral"
        };
        Console.WriteLine("SET_FILE_METADATA: {0}", mgr.SetCommand(MGR_CTRL_CMD.SET_FILE_METADATA, metadata));
        Console.WriteLine("  title={0} | description={1} | comment={2}", MetadataEditor.GetFileName(metadata),
            String.Join(" / ", MetadataEditor.GetFileDescription(metadata)), MetadataEditor.GetFileComment(metadata));

        // 2. upload queue
        string strVideo = Path.Combine(strFolder, "upload.mp4");
        File.WriteAllBytes(strVideo, new byte[16 * 1024 * 1024]);
        mgr.SetCommand(MGR_CTRL_CMD.SET_TASK_LIST_STATUS_CALLBACK, new TASK_LIST_STATUS_CALLBACK_FUNC(
            (e, web, file, state, error) => Console.WriteLine("  task event: {0} {1} {2} {3} {4}", e, web, Path.GetFileName(file), state, error)));
        mgr.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_OAUTH, "refresh-token-saved-at-sign-in");
        mgr.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_UPLOAD_VIDEO, new Dictionary<string, string> {
            { "FileName", strVideo }, { "Title", "Lap record" }, { "Description", "Third lap" },
            { "CategoryId", "20" }, { "Tags", "racing" }, { "Privacy", "unlisted" } });
        mgr.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, new Dictionary<string, string> {
            { "FileName", strVideo }, { "Web", ((int)GARVIDEX_SHARED_WEB.YOUTUBE).ToString() }, { "State", ((int)FILE_UPLOAD_STATE.UPLOADING).ToString() } });

        var upload = new Thread(() => mgr.SetCommand(MGR_CTRL_CMD.SET_START_UPLOAD, null));
        upload.Start();
        string strLast = "";
        bool bUploading;
        do
        {
            bUploading = upload.IsAlive;
            dynamic progress = new Dictionary<string, string> { { "FileName", strVideo }, { "Web", ((int)GARVIDEX_SHARED_WEB.YOUTUBE).ToString() } };
            mgr.GetCommand(MGR_CTRL_CMD.GET_TASK_UPLOAD_PROGRESS, ref progress);
            string strNow = progress["dNow"] + " / " + progress["dTotal"] + " bytes";
            if (strNow != strLast)
                Console.WriteLine("  progress {0}", strLast = strNow);
            Thread.Sleep(1);
        } while (bUploading);
        dynamic bFinish = false;
        mgr.GetCommand(MGR_CTRL_CMD.GET_CHECK_FIRST_UPLOAD_TASK_FINISH, ref bFinish);
        Console.WriteLine("GET_CHECK_FIRST_UPLOAD_TASK_FINISH: {0}", bFinish);
        mgr.SetCommand(MGR_CTRL_CMD.SET_FIRST_UPLOAD_TASK_FILE_STATE, (int)FILE_UPLOAD_STATE.FINISHUPLOAD);
        dynamic tasks = new List<UploadFileInfo>();
        mgr.GetCommand(MGR_CTRL_CMD.GET_UPLOAD_TASK_LIST, ref tasks);
        foreach (UploadFileInfo task in tasks)
            Console.WriteLine("  task {0} {1} {2} {3}", task.Web, Path.GetFileName(task.YoutubeFileInfo.FileName), task.FileState, task.ErrorCode);
        mgr.GetCommand(MGR_CTRL_CMD.RELEASE_UPLOAD_TASK_LIST, ref tasks);

        // 3. library database
        Console.WriteLine("SET_DB_CREATE_DATABASE: {0}", mgr.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strFolder));
        mgr.SetCommand(MGR_CTRL_CMD.SET_DB_FILTERS, new List<string> { "mp4" });
        Console.WriteLine("SET_DB_AUTO_SYNC: {0}", mgr.SetCommand(MGR_CTRL_CMD.SET_DB_AUTO_SYNC, strFolder));
        CDatabaseController.Singleton.Watcher.WaitSyncFinish(10000);
        dynamic files = null;
        mgr.GetCommand(MGR_CTRL_CMD.GET_DB_SEARCH_FILES, ref files, strFolder, "");
        foreach (DbFile file in files)
            Console.WriteLine("  {0,-12} {1,10} bytes", file.FileName, file.FileSize);

        // 4. file event
        var evChanged = new ManualResetEvent(false);
        EventHandler onChanged = (s, e) =>
        {
            var change = (DorviTecFileSystemEventArgs)e;
            Console.WriteLine("  FILE_SYSTEM_CHANGED: {0} {1}", change.ChangeType, change.Name);
            evChanged.Set();
        };
        mgr.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, onChanged);
        File.WriteAllBytes(Path.Combine(strFolder, "new.mp4"), new byte[100]);
        Console.WriteLine("file event received: {0}", evChanged.WaitOne(5000));
        mgr.UnRegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, onChanged);
    }

    /// <summary>The smallest MP4 that players and tag editors open: ftyp, a movie header (1 s) and an empty media box.</summary>
    static void WriteMinimalMp4(string strPath)
    {
        var mvhd = new List<byte>();
        mvhd.AddRange(new byte[12]);                          // version, flags, creation and modification times
        mvhd.AddRange(BigEndian(1000)); mvhd.AddRange(BigEndian(1000));  // time scale, duration
        mvhd.AddRange(BigEndian(0x00010000)); mvhd.Add(1); mvhd.Add(0);  // rate 1.0, volume 1.0
        mvhd.AddRange(new byte[10]);
        foreach (int n in new[] { 0x00010000, 0, 0, 0, 0x00010000, 0, 0, 0, 0x40000000 })
            mvhd.AddRange(BigEndian(n));                      // unity matrix
        mvhd.AddRange(new byte[24]);
        mvhd.AddRange(BigEndian(1));                          // next track id

        using (var stream = File.Create(strPath))
        {
            foreach (byte[] box in new[] {
                Box("ftyp", Encoding.ASCII.GetBytes("isom\0\0\x02\0isommp41")),
                Box("moov", Box("mvhd", mvhd.ToArray())),
                Box("mdat", new byte[0]) })
                stream.Write(box, 0, box.Length);
        }
    }

    static byte[] Box(string strType, byte[] content)
    {
        var box = new List<byte>(BigEndian(8 + content.Length));
        box.AddRange(Encoding.ASCII.GetBytes(strType));
        box.AddRange(content);
        return box.ToArray();
    }

    static byte[] BigEndian(int n)
    {
        return new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };
    }
}
