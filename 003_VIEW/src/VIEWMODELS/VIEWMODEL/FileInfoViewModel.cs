/*
 * Wraps one database file record, or a directory record, as a bindable entry for the file
 * management list. Setting dbFile decodes the record's shared-platform bit mask into three flags,
 * loads the thumbnail and raises notifications for the properties derived from the record. Most
 * other properties are computed on each get, either from the record or from the file on disk at
 * strFileFullPath. That path must be set for size, duration, extension and resolution to give real
 * values. strResolution reads Windows Shell detail columns and caches the column indexes it finds
 * in vmManagementPage, which every entry shares.
 */
using DorteRo.Database;
using MgrControllayer;
using Microsoft.WindowsAPICodePack.Shell;
using Shell32;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using VIEW.PAGE.GROUP;
using Type = System.Type;

namespace VIEWMODELS.VIEWMODEL
{
    public class FileInfoViewModel: ViewModel
    {
        /// <summary>
        /// Stored upload permission; bCanUpload reports it only while the management page pop-up
        /// menu is visible.
        /// </summary>
        bool m_bCanUpload = true;

        DbFile m_dbFile;

        long m_nFileSize;

        /// <summary>
        /// Bits 1, 2 and 4 of SharedPlatform feed nisUploadFacebook, nisUploadYoutube and
        /// nisUploadTwitter. Each keeps the masked bit value, not 0 or 1: SharedPlatform = 5 gives
        /// 1, 0 and 4. When the mask is 0, the three flags and VisUpload keep whatever values they
        /// had before.
        /// </summary>
        public DbFile dbFile
        {
            get => m_dbFile;
            set
            {
                m_dbFile = value;
                if (m_dbFile.SharedPlatform != 0)
                {
                    VisUpload = Visibility.Visible;
                    nisUploadFacebook = (m_dbFile).SharedPlatform & 1;
                    nisUploadYoutube = (m_dbFile).SharedPlatform & 2;
                    nisUploadTwitter = (m_dbFile).SharedPlatform & 4;
                }
                // Runs on every assignment, so replacing the record, as RenameItem does, also
                // refreshes the thumbnail.
                imgThumbnail = LoadImage(m_dbFile.Thumbnail);
                OnPropertyChanged("dbFile");
                // strFileName, strTag and bCanSetProfile have no backing state of their own and
                // read the record, so their notifications have to be raised here.
                OnPropertyChanged("strFileName");
                OnPropertyChanged("strTag");
                OnPropertyChanged("bCanSetProfile");
            }
        }
        public bool bCanUpload
        {
            get
            {
                // Reads shared page state, so the result can change without any notification from
                // this entry.
                if (!RECentral.CRecMain.Singleton.vmManagementPage.bIsPopUpMenuVisible)
                    return false;
                return m_bCanUpload;
            }
            set 
            {
                m_bCanUpload = value;
                OnPropertyChanged("bCanUpload");
            }
        }
        Visibility m_VIsUploadStop = Visibility.Collapsed;
        public Visibility VIsUploadStop
        {
            get => m_VIsUploadStop;
            set
            {
                m_VIsUploadStop = value;
                OnPropertyChanged("VIsUploadStop");
            }
        }
        Visibility m_VCanReupload = Visibility.Collapsed;
        public Visibility VCanReupload
        {
            get => m_VCanReupload;
            set
            {
                m_VCanReupload = value;
                OnPropertyChanged("VCanReupload");
            }
        }

        Boolean m_bisAnyUploading;
        /// <summary>
        /// The setter stores the value without raising a change notification.
        /// </summary>
        public bool bisAnyUploading
        {
            get => m_bisAnyUploading;
            set 
            {
                m_bisAnyUploading = value;
                
            }
        }

        GroupDescription m_objGroup;
        /// <summary>
        /// Chooses the branch strFileName takes. It is set without a notification, so the
        /// collection view model assigns it before adding the entry to the list.
        /// </summary>
        public GroupDescription Group
        {
            get => m_objGroup;
            set
            {
                m_objGroup = value;
            }
        }


        string m_strFileFullPath = "";
        public string strFileFullPath
        {
            get => m_strFileFullPath;
            set
            {
                m_strFileFullPath = value;
                OnPropertyChanged("strFileFullPath");
            }
        }

        public DorteRo.Database.GameTag objCategory
        {
            get
            {
                if(m_dbFile != null )
                {
                    return m_dbFile.GameTag;
                }
                return null;
            }
        }

        public int? nCategoryIndex
        {
            get {
                if (m_dbFile != null)
                {
                    return m_dbFile.GameTagIndex;
                }
                return null;
            }
        }
        /// <summary>
        /// The setter writes straight into the record, so dbFile must be set before assigning.
        /// </summary>
        public string strDescription
        {
            get
            {
                if (m_dbFile != null)
                {
                    return m_dbFile.Description;
                }
                return null;
            }
            set 
            { 
                m_dbFile.Description = value;
                OnPropertyChanged("strDescription");
            }
        }

        DbDirectory m_objDirectory = null;
        /// <summary>
        /// An explicitly set directory takes precedence. Otherwise the file record's directory is
        /// returned, which needs dbFile when no directory was set.
        /// </summary>
        public DbDirectory dbDirectory
        {
            get
            {
                if (m_objDirectory != null)
                {
                    return m_objDirectory;
                }
                return m_dbFile.DbDirectory;
            }
            set 
            { 
                m_objDirectory = value;
                OnPropertyChanged("dbDirectory");
            }
        }

        /// <summary>
        /// -1 stands for no record.
        /// </summary>
        public Int32 nDirectoryIndex
        {
            get 
            {
                if (m_dbFile != null)
                {
                    return m_dbFile.DirectoryIndex;
                }
                return -1;
            }

        }
        /// <summary>
        /// Only the listed extensions, written all upper case or all lower case, use the stored
        /// Duration in seconds: 3725 gives "01:02:05". Any other extension gives null. A stored
        /// duration that formats as zero falls back to the Shell media duration. Any failure
        /// returns the value found so far. The setter ignores its value.
        /// </summary>
        public string strDuration
        {
            get {
                string result = null;
                try
                {
                    if (m_dbFile != null)
                    {
                        FileInfo fileInfo = new FileInfo(m_strFileFullPath);
                        string kindOfData = fileInfo.Extension.ToString();
                        string[] getVideoInfo = { ".AVI", ".MP4", ".TS", ".WMV", ".avi", ".mp4", ".ts", ".wmv" };
                        if (getVideoInfo.Contains(kindOfData))
                        {
                            var timeSpan = TimeSpan.FromSeconds(m_dbFile.Duration);
                            result = timeSpan.ToString(@"hh\:mm\:ss");
                        }
                        if (result == "00:00:00")
                        {
                            long videoLong = 0;
                            try
                            {
                                ShellFile shellFile = ShellFile.FromFilePath(strFileFullPath);
                                // Duration.Value is nullable. A missing value formats as an empty
                                // string, fails to parse and counts as 0, so the result stays
                                // "00:00:00".
                                Double.TryParse(shellFile.Properties.System.Media.Duration.Value.ToString(), out double nanoseconds);
                                //office提供的是100奈秒單位(x10^-7)    
                                videoLong = (long)(nanoseconds * 0.0000001);
                                result = TimeSpan.FromSeconds(videoLong).ToString(@"hh\:mm\:ss");
                                return result;
                            }
                            catch (Exception ex)
                            {
                                DorteRo.DorviTecDebug.Log("error: {0}", ex);
                                videoLong = 0;
                            }
                        }
                        return result;
                    }
                }
                catch (Exception)
                {
                    return result;
                }
                return null;
            }
            set { }
        }
        /// <summary>
        /// Lower-cased extension including the dot, such as ".mp4". It gives "error" if the path
        /// cannot be read into a FileInfo, and null when there is no record.
        /// </summary>
        public string strExtension
        {
            get 
            {
                if (m_dbFile != null)
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(m_strFileFullPath);
                        return fileInfo.Extension.ToLower();
                    }
                    catch (Exception)
                    {
                        return "error";
                    }

                }
                return null;
            }

        }

        public Visibility m_VisUpload =  Visibility.Collapsed;

        public Visibility VisUpload
        { 
            get => m_VisUpload; 
            set 
            {
                m_VisUpload = value;
                OnPropertyChanged("VisUpload");

            }
        }





        public int m_nisUploadFacebook = -1;
        /// <summary>
        /// -1 when there is no record; after a nonzero mask is set it holds the masked bit, here 1
        /// or 0.
        /// </summary>
        public int nisUploadFacebook
        {
            get
            {
                if (m_dbFile != null){
                    return m_nisUploadFacebook;
                }
                return -1;
            }
            set 
            { 
                m_nisUploadFacebook = value;
                OnPropertyChanged("nisUploadFacebook");

            }
        }
        public int m_nisUploadYoutube = -1;
        /// <summary>
        /// Same pattern as nisUploadFacebook; the masked bit here is 2 or 0.
        /// </summary>
        public int nisUploadYoutube
        {
            get
            {
                if (m_dbFile != null){
                    return m_nisUploadYoutube;
                }
                return -1;
            }
            set 
            { 
                m_nisUploadYoutube = value;
                OnPropertyChanged("nisUploadYoutube");
         }
        }
        public int m_nisUploadTwitter = -1;
        /// <summary>
        /// Same pattern; the masked bit here is 4 or 0.
        /// </summary>
        public int nisUploadTwitter
        {
            get
            {
                if (m_dbFile != null){
                    return m_nisUploadTwitter;
                }
                return -1;
            }
            set 
            { 
                m_nisUploadTwitter = value;
                OnPropertyChanged("nisUploadTwitter");

            }
        }
        /// <summary>
        /// "/" in a .NET date format is replaced by the current culture's date separator, so the
        /// text can differ by locale. Any exception returns "error".
        /// </summary>
        public string dtFileCreatedTime
        {
            get 
            {
                try
                {
                    if (m_dbFile != null)
                    {
                        return m_dbFile.FileCreatedTime.ToString("yyyy/MM/dd");
                    }
                    return null;
                }
                catch (Exception)
                {
                    return "error";
                }

            }
        }

        public int nFileIndex { 
            get
            {
                if (m_dbFile != null)
                {
                    return m_dbFile.FileIndex;
                }
                return -1;
            }
        }
        /// <summary>
        /// Same culture-dependent format as dtFileCreatedTime, but without the exception fallback.
        /// </summary>
        public string dtFileLastModifyTime
        {
            get
            {
                if (m_dbFile != null)
                {
                    return m_dbFile.FileLastModifyTime.ToString("yyyy/MM/dd");
                }
                return null;
            }
        }
        /// <summary>
        /// Video and Image entries show the record's file name. Other entries are directory rows:
        /// the parent path plus a backslash is removed, so "A\B" under parent "A" gives "B". With
        /// no parent, every ".\" is removed. Any other type gives an empty string. The setter only
        /// raises the notification.
        /// </summary>
        public string strFileName
        {
            get 
            {
                switch(Group.TypeofFile)
                {

                    case GroupDescription.FileType.Video:
                    case GroupDescription.FileType.Image:
                        {
                            return m_dbFile.FileName;
                        }
                    case GroupDescription.FileType.Other:
                        {
                            if (m_objDirectory.ParentPath != null && m_objDirectory.ParentPath != "")
                            {
                                return m_objDirectory.DirectoryPath.Replace(m_objDirectory.ParentPath + "\\","");
                            }
                            return m_objDirectory.DirectoryPath.Replace(".\\", "");
                        }
                    default: 
                        {
                            return "";
                        }
                }

            }
            set {
                OnPropertyChanged("strFileName");
            }
        }

        /// <summary>
        /// Size in KB, read from the file on disk and rounded half up: 1536 bytes is 1.5 and gives
        /// 2, while 511 bytes gives 0. A missing or unreadable file gives 0. The setter discards
        /// its value, so the size always comes from disk.
        /// </summary>
        public long nFileSize
        {
            get
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(m_strFileFullPath);
                    double dbSizeTmp = (fileInfo.Length / 1024.0);
                    return (long)(dbSizeTmp + 0.5);

                }
                catch (Exception)
                {
                    return 0;
                }
            }
            set { }
        }


        /// <summary>
        /// Passes the KB value from nFileSize to Utility.strFileSizeUnit for display. nFileSize
        /// already catches its own errors.
        /// </summary>
        public string strFileSize
        {
            get
            {
                Utility Utilit = new Utility();
                long nSize = -1;
                try
                {
                    nSize = nFileSize;
                }
                catch (Exception)
                {
                    return "";
                }
                return Utilit.strFileSizeUnit(nSize);
            }
        }
        /// <summary>
        /// With no record, the setter still raises the notification but stores nothing.
        /// </summary>
        public string strHeader
        {
            get
            {
                if (m_dbFile != null)
                {
                    return m_dbFile.Header;
                }
                return null;
            }
            set
            {
                if (m_dbFile != null)
                {
                    m_dbFile.Header = value;
                }
                OnPropertyChanged("strHeader");
            }
        }

        /// <summary>
        /// Queries the Shell on every get. Column indexes are found by scanning columns 0 to 499,
        /// then cached in vmManagementPage: nShell_I[0] for the video list, nShell_I[1] for other
        /// files and nBitrate_I for the bitrate. A cached 0 means not found yet, so a match at
        /// column 0 is scanned for again on the next call.
        /// </summary>
        public string strResolution
        {
            get 
            {
                string Vertical = null;
                string Horizontal = null;
                string Bitrate = null;
                string FrameRate = null;
                if (string.IsNullOrEmpty(m_strFileFullPath))
                {
                    return "Path error";
                }
                FileInfo fileInfo = new FileInfo(m_strFileFullPath);

                // Creates the Shell COM object from its CLSID, then resolves the file's folder and
                // item for GetDetailsOf.
                Shell32.Shell shl = (Shell32.Shell)Activator.CreateInstance(
                                       Type.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000"))
                                    );
                Shell32.Folder folder = shl.NameSpace(Path.GetDirectoryName(m_strFileFullPath));
                if (folder == null)
                {
                    return "Path error";
                }
                FolderItem folderItem = folder.ParseName(Path.GetFileName(m_strFileFullPath));

                string getFileIndex = fileInfo.Extension.ToString();
                string[] getVideoInfo = { ".AVI", ".MP4", ".TS", ".avi", ".mp4", ".ts" };
                int nWinversion = DorteRo.UTIL.WindowInfo.WindowVersion;
                // The extension is lower-cased first, so only the lower-case entries can match.
                if (getVideoInfo.Contains(getFileIndex.ToLower()))
                {
                    string resolution = null;
                    int nTmpVerticalIndex = 0;
                    int nTmpHorizontalIndex = 0;
                    if (RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[0] == 0)
                    {
                        // Takes the first column i where both column i and column i+2 parse as
                        // integers, and reads the frame rate from column i+1. Any column holding
                        // "kbps" seen before that match sets Bitrate, and the last such column
                        // wins. An exception skips the column.
                        for (int nTmpIndex = 0; nTmpIndex < 500; nTmpIndex++)
                        {

                            try
                            {
                                if (int.TryParse(folder.GetDetailsOf(folderItem, nTmpIndex), out nTmpVerticalIndex) &&
                                    int.TryParse(folder.GetDetailsOf(folderItem, nTmpIndex + 2), out nTmpHorizontalIndex))
                                {
                                    // Column i+2 goes to Vertical and column i to Horizontal: if
                                    // column i reads 30 and column i+2 reads 40, the resolution is
                                    // "40 x 30".
                                    Vertical = nTmpHorizontalIndex.ToString();
                                    Horizontal = nTmpVerticalIndex.ToString();
                                    FrameRate = folder.GetDetailsOf(folderItem, nTmpIndex + 1);
                                    RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[0] = nTmpIndex;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            if (folder.GetDetailsOf(folderItem, nTmpIndex).Contains("kbps"))
                            {
                                Bitrate = folder.GetDetailsOf(folderItem, nTmpIndex);
                                RECentral.CRecMain.Singleton.vmManagementPage.nBitrate_I = nTmpIndex;
                            }

                        }


                    }
                    else
                    {
                        // The cached path reads the stored indexes directly, using the same i,
                        // i+1, i+2 layout plus the bitrate column.
                        Vertical = folder.GetDetailsOf(folderItem, RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[0] + 2);
                        Horizontal = folder.GetDetailsOf(folderItem, RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[0]);
                        Bitrate = folder.GetDetailsOf(folderItem, RECentral.CRecMain.Singleton.vmManagementPage.nBitrate_I);
                        FrameRate = folder.GetDetailsOf(folderItem, RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[0] + 1);
                    }

                    if (Vertical != null && Horizontal != null && Vertical.Length > 0 && Horizontal.Length > 0)
                    {
                        resolution = Vertical + " x " + Horizontal;
                    }
                    else
                    {
                        Vertical = "error";
                    }
                    // All three parts must be present, and only the first space-separated token of
                    // the frame rate is kept. For example, "40 x 30", "25 fps" and "900 kbps" give
                    // "40 x 30@ 25p, 900 kbps".
                    if (resolution != null && resolution.Length > 0 && FrameRate != null && FrameRate.Length > 0 && Bitrate != null && Bitrate.Length > 0)
                    {
                        var Remove_another_frameratefomat = FrameRate.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)[0];
                        return resolution + "@ " + Remove_another_frameratefomat + "p, " + Bitrate;
                    }
                    else
                    {
                        return "error";
                    }
                }
                else
                {
                    if (RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[1] == 0)
                    {
                        // Unlike the video scan, this one never breaks, so the last column pair
                        // that parses wins. Each value is the column's first space-separated token
                        // with its first character dropped: a token "x640" gives 640. Exceptions
                        // are ignored.
                        for (int nTmpIndex = 0; nTmpIndex < 500; nTmpIndex++)
                        {
                            int nVertical = 0;
                            int nHorizontal = 0;

                            try
                            {
                                string strVerticalDetail = folder.GetDetailsOf(folderItem, nTmpIndex).Split(' ')[0];
                                if (strVerticalDetail != "" && int.TryParse(strVerticalDetail.Substring(1, strVerticalDetail.Length - 1), out nVertical))
                                {
                                    string strHorizontalDetail = folder.GetDetailsOf(folderItem, nTmpIndex + 2).Split(' ')[0];
                                    if (strHorizontalDetail != "" && int.TryParse(strHorizontalDetail.Substring(1, strHorizontalDetail.Length - 1), out nHorizontal))
                                    {
                                        Horizontal = nHorizontal.ToString();
                                        Vertical = nVertical.ToString();
                                        RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[1] = nTmpIndex;
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }

                        }
                    }
                    else
                    {
                        // The cached path keeps the whole first token, leading character included,
                        // and does not parse it.
                        Horizontal = folder.GetDetailsOf(folderItem, RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[1] + 2).Split(' ')[0];
                        Vertical = folder.GetDetailsOf(folderItem, RECentral.CRecMain.Singleton.vmManagementPage.nShell_I[1]).Split(' ')[0];

                    }
                    // Non-video entries show only "V x H", with no frame rate or bitrate.
                    if (Vertical != null && Horizontal != null && Vertical.Length > 0 && Horizontal.Length > 0)
                    {
                        return Vertical + " x " + Horizontal;
                    }
                    else
                    {
                        return "error";
                    }

                }


            }
                        
        }


        string m_strTag = "";

        /// <summary>
        /// Looked up from the database by GameTagIndex on every get. A null or empty name falls
        /// back to the LAB_FILE_UNCATEGORY resource. A value set through the setter is overwritten
        /// on the next get.
        /// </summary>
        public string strTag
        {
            get
            { 
                m_strTag = CDatabaseController.Singleton.GetGameTagName(dbFile.GameTagIndex);
                if (m_strTag == null || m_strTag == "")            
                    m_strTag = Application.Current.TryFindResource("LAB_FILE_UNCATEGORY") as string;
                return m_strTag; 

            }
            set 
            { 
                m_strTag = value;
                OnPropertyChanged("strTag");
            }
        }
        public int nStatus
        {
            get
            {
               return m_dbFile.Status;
            }
        }


        System.Windows.Media.Imaging.BitmapImage m_imgThumbnail = null;

        public System.Windows.Media.Imaging.BitmapImage imgThumbnail
        {
            get { return m_imgThumbnail; }
            set
            {
                m_imgThumbnail = value;
                OnPropertyChanged("imgThumbnail");
            }
        }

        /// <summary>
        /// OnLoad decodes the whole stream during EndInit, which lets the MemoryStream be disposed
        /// right after. Freeze makes the image read-only, so it can be used from threads other than
        /// the one that built it. Null or empty data gives null.
        /// </summary>
        static BitmapImage LoadImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0) return null;
            var image = new BitmapImage();
            using (var mem = new MemoryStream(imageData))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        /// <summary>
        /// True only for entries that have a file record; directory entries added without one give
        /// false.
        /// </summary>
        public bool bCanSetProfile
        {
            get
            {
                if(m_dbFile != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        bool m_bEnableBtnFB = true;
        public bool bEnableBtnFB
        {
            get
            {
                return m_bEnableBtnFB;
            }
            set
            {
                // Raises the notification only when the value actually changes.
                if (value != m_bEnableBtnFB)
                {
                    m_bEnableBtnFB = value;
                    OnPropertyChanged("bEnableBtnFB");
                }
            }
        }
        public FileInfoViewModel()
        {

        }

    }
}
