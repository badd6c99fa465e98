using System;
using System.IO;
using System.Linq;
using DorteRo;
using DorteRo.Database;

// Syncs a recordings folder into its library database (RECentral3.db in that folder), searches it, tags a file
// and deletes one (to the trash), as 010's manager layer does through CDatabaseController.
//   mono DorteRoExample.exe [folder]       (without a folder: a new one in the temp folder, with three files)
class Program
{
    static void Main(string[] args)
    {
        string strFolder = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "DorteRoExample-" + Guid.NewGuid().ToString("N"));
        if (args.Length == 0)
        {
            Directory.CreateDirectory(strFolder);
            foreach (var file in new[] { Tuple.Create("race.mp4", 3000), Tuple.Create("boss.mp4", 1000), Tuple.Create("notes.txt", 10) })
                File.WriteAllBytes(Path.Combine(strFolder, file.Item1), new byte[file.Item2]);
        }

        string strDbPath = Path.Combine(strFolder, "RECentral3.db");
        DbSchema.AdjustDb(strDbPath);
        var db = new DorviTecFileSystemDatabase(strDbPath);

        Console.WriteLine("RefreshDirectory({0}): {1}", strFolder, db.RefreshDirectory(strFolder));
        foreach (DbFile file in db.GetFiles(strFolder))
            Console.WriteLine("  {0,-20} {1,10} bytes  {2,4} s  {3}", file.FileName, file.FileSize, file.Duration, file.FileLastModifyTime.ToLocalTime());

        Console.WriteLine("Search \".mp4\" by size, largest first, limit 1:");
        foreach (DbFile file in db.Search(null, ".mp4", order: EnumSearchOrder.Size, bAscendant: false, nLimit: 1))
            Console.WriteLine("  " + file.FileName);

        DbFile first = db.Search(null, "", order: EnumSearchOrder.Name).First(f => f.FileName != "RECentral3.db");
        first.GameTagIndex = db.GetGameTagID("Racing");
        Console.WriteLine("Tag {0} as Racing: {1}; tags now: {2}", first.FileName, db.UpdateFileInfo(first), String.Join(", ", db.GetGameTagList()));
        Console.WriteLine("Files tagged Racing: {0}", String.Join(", ", db.Search(null, "", "Racing").Select(f => f.FileName)));

        string strDelete = Path.Combine(strFolder, first.FileName);
        Console.WriteLine("DeleteFile({0}): {1}; on disk: {2}; in the database: {3}", first.FileName, db.DeleteFile(strDelete), File.Exists(strDelete), db.GetDbFile(strDelete) != null);
        Console.WriteLine("Files now: {0}", String.Join(", ", db.GetFiles(strFolder).Select(f => f.FileName)));
    }
}
