using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DorteRo.Database;
using MgrControllayer;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The management page (CRecMain.vmManagementPage): its commands, view type and sort, the game-tag tree and the
    /// tag being shown, the selected files, the share buttons, and the upload thread's stop flag; Shell column
    /// indexes found once for file details (nShell_I: height, width; nBitrate_I; timeduration).
    /// </summary>
    public class ManagementPageViewModel : ViewModel
    {
        private RoutedCommand m_ClickButtonCommand;
        public RoutedCommand ClickButtonCommand
        {
            get { return m_ClickButtonCommand; }
            set { m_ClickButtonCommand = value; OnPropertyChanged("ClickButtonCommand"); }
        }

        private RoutedCommand m_MgmtViewTypeCommand;
        public RoutedCommand MgmtViewTypeCommand
        {
            get { return m_MgmtViewTypeCommand; }
            set { m_MgmtViewTypeCommand = value; OnPropertyChanged("MgmtViewTypeCommand"); }
        }

        private RoutedCommand m_SearchCommand;
        public RoutedCommand SearchCommand
        {
            get { return m_SearchCommand; }
            set { m_SearchCommand = value; OnPropertyChanged("SearchCommand"); }
        }

        private RoutedCommand m_PopupCommand;
        public RoutedCommand PopupCommand
        {
            get { return m_PopupCommand; }
            set { m_PopupCommand = value; OnPropertyChanged("PopupCommand"); }
        }

        private bool m_PageLoaded;
        public bool PageLoaded
        {
            get { return m_PageLoaded; }
            set { m_PageLoaded = value; OnPropertyChanged("PageLoaded"); }
        }

        private bool m_bIsManagementPage;
        public bool bIsManagementPage
        {
            get { return m_bIsManagementPage; }
            set { m_bIsManagementPage = value; OnPropertyChanged("bIsManagementPage"); }
        }

        private bool m_bIsGridViewType;
        public bool bIsGridViewType
        {
            get { return m_bIsGridViewType; }
            set { m_bIsGridViewType = value; OnPropertyChanged("bIsGridViewType"); }
        }

        private bool m_bIsPopUpMenuVisible = true;
        public bool bIsPopUpMenuVisible
        {
            get { return m_bIsPopUpMenuVisible; }
            set { m_bIsPopUpMenuVisible = value; OnPropertyChanged("bIsPopUpMenuVisible"); }
        }

        private bool m_bIsGameTagEnable = true;
        public bool bIsGameTagEnable
        {
            get { return m_bIsGameTagEnable; }
            set { m_bIsGameTagEnable = value; OnPropertyChanged("bIsGameTagEnable"); }
        }

        private bool m_bTileFileMouseLeftButtonDown;
        public bool bTileFileMouseLeftButtonDown
        {
            get { return m_bTileFileMouseLeftButtonDown; }
            set { m_bTileFileMouseLeftButtonDown = value; OnPropertyChanged("bTileFileMouseLeftButtonDown"); }
        }

        private bool m_bShowShareWebSeletion;
        public bool bShowShareWebSeletion
        {
            get { return m_bShowShareWebSeletion; }
            set { m_bShowShareWebSeletion = value; OnPropertyChanged("bShowShareWebSeletion"); }
        }

        private bool m_bLockShareWebSelection;
        public bool bLockShareWebSelection
        {
            get { return m_bLockShareWebSelection; }
            set { m_bLockShareWebSelection = value; OnPropertyChanged("bLockShareWebSelection"); }
        }

        private bool m_bEnableBtnFB = true;
        public bool bEnableBtnFB
        {
            get { return m_bEnableBtnFB; }
            set { m_bEnableBtnFB = value; OnPropertyChanged("bEnableBtnFB"); }
        }

        private bool m_bSortIncrease;
        public bool bSortIncrease
        {
            get { return m_bSortIncrease; }
            set { m_bSortIncrease = value; OnPropertyChanged("bSortIncrease"); }
        }

        private bool m_bTermintateUpload;
        public bool bTermintateUpload
        {
            get { return m_bTermintateUpload; }
            set { m_bTermintateUpload = value; OnPropertyChanged("bTermintateUpload"); }
        }

        private string m_strSortType;
        public string strSortType
        {
            get { return m_strSortType; }
            set { m_strSortType = value; OnPropertyChanged("strSortType"); }
        }

        private string m_strGameTag;
        public string strGameTag
        {
            get { return m_strGameTag; }
            set { m_strGameTag = value; OnPropertyChanged("strGameTag"); }
        }

        private string m_strSubTag;
        public string strSubTag
        {
            get { return m_strSubTag; }
            set { m_strSubTag = value; OnPropertyChanged("strSubTag"); }
        }

        private string m_strTitleBarContent;
        public string strTitleBarContent
        {
            get { return m_strTitleBarContent; }
            set { m_strTitleBarContent = value; OnPropertyChanged("strTitleBarContent"); }
        }

        private string m_strSelectedFileTotalSize;
        public string strSelectedFileTotalSize
        {
            get { return m_strSelectedFileTotalSize; }
            set { m_strSelectedFileTotalSize = value; OnPropertyChanged("strSelectedFileTotalSize"); }
        }

        private string m_strShareWeb1;
        public string strShareWeb1
        {
            get { return m_strShareWeb1; }
            set { m_strShareWeb1 = value; OnPropertyChanged("strShareWeb1"); }
        }

        private string m_strShareWeb2;
        public string strShareWeb2
        {
            get { return m_strShareWeb2; }
            set { m_strShareWeb2 = value; OnPropertyChanged("strShareWeb2"); }
        }

        private string m_strShareWeb3;
        public string strShareWeb3
        {
            get { return m_strShareWeb3; }
            set { m_strShareWeb3 = value; OnPropertyChanged("strShareWeb3"); }
        }

        private int m_nSelectedFileCount;
        public int nSelectedFileCount
        {
            get { return m_nSelectedFileCount; }
            set { m_nSelectedFileCount = value; OnPropertyChanged("nSelectedFileCount"); }
        }

        private int m_nUploadState;
        public int nUploadState
        {
            get { return m_nUploadState; }
            set { m_nUploadState = value; OnPropertyChanged("nUploadState"); }
        }

        private int m_nIsInArea;
        public int nIsInArea
        {
            get { return m_nIsInArea; }
            set { m_nIsInArea = value; OnPropertyChanged("nIsInArea"); }
        }

        private int m_nBitrate_I;
        public int nBitrate_I
        {
            get { return m_nBitrate_I; }
            set { m_nBitrate_I = value; OnPropertyChanged("nBitrate_I"); }
        }

        private int m_timeduration;
        public int timeduration
        {
            get { return m_timeduration; }
            set { m_timeduration = value; OnPropertyChanged("timeduration"); }
        }

        private FileInfoViewModel m_vmSelectedFileInfoVM;
        public FileInfoViewModel vmSelectedFileInfoVM
        {
            get { return m_vmSelectedFileInfoVM; }
            set { m_vmSelectedFileInfoVM = value; OnPropertyChanged("vmSelectedFileInfoVM"); }
        }

        private ObservableCollection<GameTagItem> m_obcTreeViewTag = new ObservableCollection<GameTagItem>();
        public ObservableCollection<GameTagItem> obcTreeViewTag
        {
            get { return m_obcTreeViewTag; }
            set { m_obcTreeViewTag = value; OnPropertyChanged("obcTreeViewTag"); }
        }

        public int[] nShell_I = new int[2];

        /// <summary>
        /// where the live-editing thumbnail of a moment is kept: one image a second, named after its time
        /// </summary>
        public static string GetLiveEditingThumbnailPath(DateTime dtTime)
        {
            return Path.Combine(Path.GetTempPath(), "RECentral", "LiveEditThumbnail", dtTime.ToString("yyyyMMddHHmmss") + ".jpg");
        }

        /// <summary>
        /// the live-editing thumbnail of that second, or null while there is none
        /// </summary>
        public BitmapImage GetLiveEditingThumbnail(DateTime dtTime)
        {
            string strPath = GetLiveEditingThumbnailPath(dtTime);
            if (!File.Exists(strPath))
            {
                return null;
            }
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(strPath);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// gives the file of the library with that name the game tag of that text; false while the file is not in the library yet
        /// </summary>
        public bool SetGameTagbyFileName(string strFileName, string strTagName)
        {
            object objFile = null;
            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref objFile, strFileName);
            DbFile dbFile = objFile as DbFile;
            if (dbFile == null)
            {
                return false;
            }
            object objTagId = 0;
            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_GAMETAG_ID, ref objTagId, new object[] { strTagName });
            dbFile.GameTagIndex = Convert.ToInt32(objTagId);
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, dbFile);
            return true;
        }
    }
}
