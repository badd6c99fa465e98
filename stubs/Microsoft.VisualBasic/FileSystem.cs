// Stand-in for Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile (.NET Framework's Microsoft.VisualBasic.dll),
// which Mono here does not ship at run time. Only what DorteRo calls: DeleteFile(file, OnlyErrorDialogs,
// SendToRecycleBin) moves the file into the user's trash folder (~/.local/share/Trash/files), where it can be
// taken back, instead of the Windows recycle bin.
using System;
using System.IO;

namespace Microsoft.VisualBasic.FileIO
{
    public enum UIOption
    {
        OnlyErrorDialogs = 2
    }

    public enum RecycleOption
    {
        SendToRecycleBin = 3
    }

    public static class FileSystem
    {
        public static void DeleteFile(String file, UIOption showUI, RecycleOption recycle)
        {
            FileInfo fileInfo = new FileInfo(file);
            if (!fileInfo.Exists)
                throw new FileNotFoundException("Could not find file '" + file + "'.", file);

            String strTrash = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trash", "files");
            Directory.CreateDirectory(strTrash);

            String strTarget = Path.Combine(strTrash, fileInfo.Name);
            for (int i = 2; File.Exists(strTarget) || Directory.Exists(strTarget); i++)
                strTarget = Path.Combine(strTrash, String.Format("{0}.{1}{2}", Path.GetFileNameWithoutExtension(fileInfo.Name), i, fileInfo.Extension));

            fileInfo.MoveTo(strTarget);
        }
    }
}
