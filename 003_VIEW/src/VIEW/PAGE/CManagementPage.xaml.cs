/*
 * Sets up the file-management database for this page and re-registers stored social-media uploads
 * with the control layer. InitializeFileManagementDb reads the view type and media directory from
 * the registry, falling back to a default directory, and then queues one background task. That
 * task adjusts the schema, creates the database, subscribes to file-system events, starts
 * auto-sync and waits for it. It then refreshes the game tags, resumes uploads, restores the saved
 * game-tag selection and finally sets m_bIsInitSort. AddPreUploadTask turns stored upload records
 * into per-site option dictionaries and normalises their upload state on the way.
 */
using CefSharp;
using Controllayer;
using HCControlLibrary;
using InfoTracker;
using MgrControllayer;
using MgrControllayer.SharedSDKParam;
using Newtonsoft.Json;
using RECentral;
using RECentral.REGISTRY;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;
using DorteRo.Database;
using System.IO;
using System.Windows.Threading;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ListView;
using Microsoft.WindowsAPICodePack.Shell;

namespace VIEW.PAGE
{
    /// <summary>
    /// CManagementPage.xaml 的互動邏輯
    /// </summary>
    public partial class CManagementPage : Page
    {
        /// <summary>
        /// Looks up the page resource on every access; the "as" cast yields null if the resource is
        /// missing or of another type.
        /// </summary>
        internal VIEWMODELS.VIEWMODEL.FileInfoCollectionViewModel vmFileInfoCollections
        {
            get { return this.Resources["FileInfoCollectionViewModelDataSource"] as VIEWMODELS.VIEWMODEL.FileInfoCollectionViewModel; }
        }
        private Thread m_tdSearch = null;
        private Thread m_tdUpdateInfo = null;
        private Thread m_tdStateInfo = null;
        private Thread m_tdUpdateTotalProcess = null;
        private object m_objSync = new object();
        /// <summary>
        /// Becomes true only as the last step of the queued initialization task, so it signals that
        /// database setup and tag restoration have finished.
        /// </summary>
        private bool m_bIsInitSort = false;
        private VIEW.WINDOW.FileUploadManagementWindow UploadWnd = null;
        private VIEW.WINDOW.RenameSettingWindow RenameWindow = null;
        private VIEW.WINDOW.GameTagSettingWindow ReNameGameTagWindow = null;
        private VIEW.WINDOW.GameTagSettingAllWindow ReNameAllGameTagWindow = null;
        private List<VIEWMODELS.VIEWMODEL.UploadTask> StateList = new List<VIEWMODELS.VIEWMODEL.UploadTask>();
        /// <summary>
        /// The database initialization work in InitializeFileManagementDb is queued here instead of
        /// running on the caller's thread.
        /// </summary>
        private DorteRo.UTIL.TaskQueue m_TaskQueue = new DorteRo.UTIL.TaskQueue(false);
        private System.Windows.Controls.Primitives.DragDeltaEventHandler ThumbEventHandler;
        private MessageWindow oWaitingWindow = null;
        private Point mouseLocate;
        private bool bIsForeceToCancelUpdateThumbnail = false;
        /// <summary>
        /// Static, so the count is shared by every instance of this page rather than kept per page.
        /// </summary>
        private static int nFailTimes = 0;

        public CManagementPage()
        {
            InitializeComponent();
        }

        private void InitializeFileManagementDb()
        {
            // The stored view type goes both to the shared view model and to this page's layout,
            // keeping the two in step.
            bool bIsToViewType = (bool)CRegistryConfig.Singleton.Read<bool>(REG_CONFIG.VIEW_TYPE, REG_ROOT.USER);
            CRecMain.Singleton.vmManagementPage.bIsGridViewType = bIsToViewType;
            SetViewType(bIsToViewType);
            ThumbEventHandler = new System.Windows.Controls.Primitives.DragDeltaEventHandler(this.Thumb_DragDelta);
            // Passing true for handledEventsToo lets Thumb_DragDelta receive drag events from
            // thumbs inside the list view even after another handler marked them handled.
            this.FileListView.AddHandler(System.Windows.Controls.Primitives.Thumb.DragDeltaEvent, ThumbEventHandler, true);

            // If no directory is stored, or the stored one no longer exists, the control layer
            // supplies a default through the ref argument, and it is written back so the next
            // start finds a valid path.
            dynamic strPath = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.DIRECTORY, REG_ROOT.USER);
            if (strPath == null || !System.IO.Directory.Exists(strPath))
            {
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_DEFAULT_DIR, ref strPath);
                CRegistryConfig.Singleton.Write(REG_CONFIG.DIRECTORY, strPath);
            }

            // The delegate captures strPath as resolved above, so any later change to the registry
            // value does not affect this run.
            m_TaskQueue.AddTask(delegate (object o)
            {
                // The schema is adjusted on the database file before the create command opens it.
                DbSchema.AdjustDb(strPath + "\\RECentral3.db");

                // Event subscription and auto-sync happen only when database creation succeeds;
                // the game-tag refresh and upload resume below run either way.
                if (MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_CREATE_DATABASE, strPath))
                {
                    CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, strPath);

                    CMgrControllayer.Singleton.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED, OnFileSystemChanged);
                    CMgrControllayer.Singleton.RegEvent(MGR_CTRL_EVENT_ID.FILE_SYSTEM_RENAME, OnFileSystemRenamed);
                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_AUTO_SYNC, strPath);
                    // Blocks the queued task until the watcher's sync completes, so the tag
                    // refresh and selection restore that follow run against the synced database.
                    CDatabaseController.Singleton.Watcher.WaitSyncFinish();
                }
                UpdateGameTagList();
                ResumeUploadTask();

                // The last selected game tag and sub-tag are kept under this registry subkey and
                // reapplied to the page.
                string strRegPath = "\\FileManagement";
                string strGameTag = RegistryAdapter.Read<string>(strRegPath, "GameTag");
                string strSubGameTag = RegistryAdapter.Read<string>(strRegPath, "SubGameTag");
                Thread.Sleep(100);
                UpdateSelectedGameTag(strGameTag, strSubGameTag);

                // Set last, after the selection has been restored.
                m_bIsInitSort = true;
            });
        }

        /// <summary>
        /// Each record's FileState is changed in place before being sent. With _bUploadNow true,
        /// only UPLOADING becomes PREPARE, so an interrupted upload is queued to start again. With
        /// false, UPLOADING or PREPARE becomes STOP. Records whose UploadWeb matches none of the
        /// three cases are skipped without a command.
        /// </summary>
        private void AddPreUploadTask(List<DorteRo.Database.UploadTask> _preList, bool _bUploadNow)
        {
            foreach (DorteRo.Database.UploadTask item in _preList)
            {
                switch ((GARVIDEX_SHARED_WEB)item.UploadWeb)
                {
                    case GARVIDEX_SHARED_WEB.FACEBOOK:

                        // The OAuth data for the target site is loaded into the SDK before its
                        // upload command is issued.
                        GetOauthFromRegAndSetToSdk(GARVIDEX_SHARED_WEB.FACEBOOK);

                        Dictionary<string, string> optionsYT = new Dictionary<string, string>();

                        optionsYT.Add("FileName", item.FileName);
                        optionsYT.Add("Description", item.Description);
                        optionsYT.Add("Title", item.Title);
                        // Facebook privacy codes map as 0 EVERYONE, 1 ALL_FRIENDS, 2
                        // FRIENDS_OF_FRIENDS, 3 CUSTOM, 4 SELF; any other value adds no Privacy
                        // key.
                        if (1 == item.Privacy)
                        {
                            optionsYT.Add("Privacy", "ALL_FRIENDS");
                        }
                        else if (3 == item.Privacy)
                        {
                            optionsYT.Add("Privacy", "CUSTOM");
                        }
                        else if (item.Privacy == 0)
                        {
                            optionsYT.Add("Privacy", "EVERYONE");
                        }
                        else if (2 == item.Privacy)
                        {
                            optionsYT.Add("Privacy", "FRIENDS_OF_FRIENDS");
                        }
                        else if (4 == item.Privacy)
                        {
                            optionsYT.Add("Privacy", "SELF");
                        }
                        if (_bUploadNow)
                        {
                            // For example, a record saved as UPLOADING is re-sent as PREPARE,
                            // while a STOP or finished record keeps its state.
                            if (item.FileState == (int)FILE_UPLOAD_STATE.UPLOADING) item.FileState = (int)FILE_UPLOAD_STATE.PREPARE;

                        }
                        else
                        {
                            if (item.FileState == (int)FILE_UPLOAD_STATE.UPLOADING || item.FileState == (int)FILE_UPLOAD_STATE.PREPARE) item.FileState = (int)FILE_UPLOAD_STATE.STOP;

                        }
                        // State, ignore flag and error code are sent as strings, as the dictionary
                        // type requires.
                        optionsYT.Add("FileState", item.FileState.ToString());
                        optionsYT.Add("Ingore", item.Ingore.ToString());
                        optionsYT.Add("ErrorCode", item.ErrorCode.ToString());
                        // ShareType 1 selects the photo upload command; every other value is sent
                        // as a video.
                        if (1 == item.ShareType)
                        {
                            MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_PHOTO, optionsYT);
                        }
                        else
                        {
                            MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_VIDEO, optionsYT);
                        }
                        break;
                    case GARVIDEX_SHARED_WEB.YOUTUBE:
                        GetOauthFromRegAndSetToSdk(GARVIDEX_SHARED_WEB.YOUTUBE);

                        Dictionary<string, string> optionsVM = new Dictionary<string, string>();

                        optionsVM.Add("FileName", item.FileName);
                        optionsVM.Add("Title", item.Title);
                        optionsVM.Add("Description", item.Description);
                        // Tags are passed unchanged and the numeric category is sent as a string
                        // under CategoryId.
                        optionsVM.Add("Tags", item.Tags);
                        optionsVM.Add("CategoryId", item.Category.ToString());
                        // YouTube uses its own numbering: 0 unlisted, 1 private, 2 public, so the
                        // same code means something different than for Facebook (1 is private here
                        // but ALL_FRIENDS there). Other values add no Privacy key.
                        if (item.Privacy == 0)
                        {
                            optionsVM.Add("Privacy", "unlisted");
                        }
                        else if (1 == item.Privacy)
                        {
                            optionsVM.Add("Privacy", "private");
                        }
                        else if (2 == item.Privacy)
                        {
                            optionsVM.Add("Privacy", "public");
                        }
                        if (_bUploadNow)
                        {
                            if (item.FileState == (int)FILE_UPLOAD_STATE.UPLOADING) item.FileState = (int)FILE_UPLOAD_STATE.PREPARE;

                        }
                        else
                        {
                            if (item.FileState == (int)FILE_UPLOAD_STATE.UPLOADING || item.FileState == (int)FILE_UPLOAD_STATE.PREPARE) item.FileState = (int)FILE_UPLOAD_STATE.STOP;
                        }
                        optionsVM.Add("FileState", item.FileState.ToString());
                        optionsVM.Add("Ingore", item.Ingore.ToString());
                        optionsVM.Add("ErrorCode", item.ErrorCode.ToString());

                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_YOUTUBE_UPLOAD_VIDEO, optionsVM);
                        break;
                    case GARVIDEX_SHARED_WEB.TWITTER:
                        GetOauthFromRegAndSetToSdk(GARVIDEX_SHARED_WEB.TWITTER);

                        Dictionary<string, string> optionsFB = new Dictionary<string, string>();

                        // Twitter also needs the file path, takes the description as Message and
                        // has no privacy option.
                        optionsFB.Add("FileName", item.FileName);
                        optionsFB.Add("FilePath", item.FilePath);
                        optionsFB.Add("Message", item.Description);
                        if (_bUploadNow)
                        {
                            if (item.FileState == (int)FILE_UPLOAD_STATE.UPLOADING) item.FileState = (int)FILE_UPLOAD_STATE.PREPARE;

                        }
                        else
                        {
                            if (item.FileState == (int)FILE_UPLOAD_STATE.UPLOADING || item.FileState == (int)FILE_UPLOAD_STATE.PREPARE) item.FileState = (int)FILE_UPLOAD_STATE.STOP;
                        }
                        optionsFB.Add("FileState", item.FileState.ToString());
                        optionsFB.Add("Ingore", item.Ingore.ToString());
                        optionsFB.Add("ErrorCode", item.ErrorCode.ToString());

                        // Twitter records always use the photo upload command, whatever their
                        // share type.
                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TWITTER_UPLOAD_PHOTO, optionsFB);
                        break;
                }
            }
        }
    }
}
