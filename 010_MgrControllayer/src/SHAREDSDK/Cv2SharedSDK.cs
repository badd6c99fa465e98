/*
 * Keeps one shared queue of file-upload tasks for Facebook, YouTube and Twitter, keyed by a (file
 * name, web) tuple, and sends each per-task operation to the matching Oauth2_0 helper class
 * through an IntPtr uploader handle stored with the task. The Add*UploadTask methods create the
 * handle and append the key to an ordered list and to a dictionary of UploadFileInfo.
 * StartUploadFile picks the first task in the UPLOADING state and starts it, and the progress,
 * stop, state and removal methods look the same handle up again by key or list index. The list and
 * dictionary are shared state guarded by a static Mutex, with adds and removals also taking a lock
 * object; a caller of GetUploadTaskList must call ReleaseUploadTaskList afterwards to free that
 * mutex. Access tokens live in the m_fb, m_youtube and m_twitter objects: the Get*AccessToken
 * methods fill them and the upload starters read them, and task additions and state changes are
 * reported through the callback given to SetTaskListStatusCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MgrControllayer;
using SharedSDKParam = MgrControllayer.SharedSDKParam;
using System.Threading;
using System.Windows;
using System.Security.AccessControl;

namespace SHAREDSDK
{
    /// <summary>
    /// Used as a single instance: the constructor is private and every caller reaches the shared
    /// task queue and token state through the Singleton property.
    /// </summary>
    class Cv2SharedSDK
    {
        /// <summary>
        /// A Mutex belongs to the thread that acquires it, so each WaitOne must be matched by
        /// ReleaseMutex on that same thread; this matters for the GetUploadTaskList and
        /// ReleaseUploadTaskList pair, which split the acquire and the release across two calls.
        /// </summary>
        static Mutex listMutex = new Mutex();
        /// <summary>
        /// Created once when the type is initialised, so every caller of Singleton shares the same
        /// queue, service objects and callback.
        /// </summary>
        private static Cv2SharedSDK m_Instance = new Cv2SharedSDK();
        /// <summary>
        /// Task details keyed by (file name, web). Tuple compares by value, so a newly built tuple
        /// with the same string and web finds the stored entry; this is why the methods below build
        /// fresh keys instead of keeping the originals. Each key here is expected to appear in
        /// m_listUploadTasks as well.
        /// </summary>
        private Dictionary<Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>, SharedSDKParam.UploadFileInfo> m_dicUploadFiles = new Dictionary<Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>, SharedSDKParam.UploadFileInfo>();
        /// <summary>
        /// Holds the same keys as m_dicUploadFiles in insertion order. The order decides which task
        /// counts as "first" in the GetFirst* helpers, and the public methods that take an int
        /// index address tasks by their position in this list.
        /// </summary>
        private List<Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>> m_listUploadTasks = new List<Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>>();
        /// <summary>
        /// Null until SetTaskListStatusCallback is called; every notification site checks for null
        /// first, so with no callback the queue still works but raises no events.
        /// </summary>
        private SharedSDKParam.TASK_LIST_STATUS_CALLBACK_FUNC m_cbTaskList;

        /// <summary>
        /// Taken around adds and removals together with listMutex, so that the list insert and the
        /// dictionary insert, or the two removals, happen as one step for threads using this lock.
        /// </summary>
        private object m_lockTaskList = new object();

        /// <summary>
        /// Holds Facebook client id, secret and the short- and long-lived tokens;
        /// GetFacebookAccessToken recreates it if it is null.
        /// </summary>
        private Oauth2_0.CFacebook m_fb = new Oauth2_0.CFacebook();

        /// <summary>
        /// Holds the YouTube client id, secret, access token (LongLivedToken) and refresh token;
        /// GetYoutubeAccessToken recreates it if it is null.
        /// </summary>
        private Oauth2_0.CYoutube m_youtube = new Oauth2_0.CYoutube();

        /// <summary>
        /// Holds the Twitter API key and secret, the OAuth token and verifier, and the access token
        /// pair with user id and screen name; GetTwitterAccessToken recreates it if it is null.
        /// </summary>
        private Oauth2_0.CTwitter m_twitter = new Oauth2_0.CTwitter();

        /// <summary>
        /// Several scopes joined by an encoded space, passed as the scope argument to
        /// StartYoutubeOaith in GetYoutubeAccessToken.
        /// </summary>
        public static string YOUTUBE_API_SCPOE = "https://www.googleapis.com/auth/youtube%20https://www.googleapis.com/auth/userinfo.email%20https://www.googleapis.com/auth/userinfo.profile";
        /// <summary>
        /// Format template with six placeholders, in order client id, scope, state, code challenge,
        /// challenge method and redirect target; it is handed unformatted to StartYoutubeOaith,
        /// which fills it in.
        /// </summary>
        public static string YOUTUBE_API_GET_TOKEN_URL = "https://accounts.google.com/o/oauth2/auth?client_id={0}&scope={1}&response_type=code&access_type=offline&state={2}&code_challenge={3}&code_challenge_method={4}&redirect_uri={5}";

        /// <summary>
        /// 建構子
        /// </summary>
        private  Cv2SharedSDK() { }

        public static  Cv2SharedSDK Singleton
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Counts every queued key, whatever its state or Ignore flag, so finished or failed tasks
        /// still in the list are included.
        /// </summary>
        public int nUploadTasksNum {
            get { return m_listUploadTasks.Count(); } 
        }

        /// <summary>
        /// 檢測AccessToken是否有效
        /// </summary>
        public Boolean CheckAccessTokenIsValid(SharedSDKParam.GARVIDEX_SHARED_WEB _web)
        {
            // Starts false, so an unsupported web value or a null service object returns false.
            Boolean bValid = false;

            if (SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK == _web && m_fb != null) { //facebook
                int valid = 0;
                int ret = -1;
                // The remote check runs only when a long-lived token is present; with an empty
                // token ret stays -1 and the result stays false.
                if (string.Compare(m_fb.LongLivedToken, "") != 0)
                {
                    ret = Oauth2_0.CFacebook.CheckFacebookAccessTokenValid(m_fb.ClientID, m_fb.LongLivedToken, ref valid);
                }
                // Both conditions must hold: the helper call must return 0 and it must report
                // valid as 1; any other pair counts as invalid.
                if (ret == 0 && 1 == valid)
                {
                    bValid = true;
                }
            }
            else if (SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE == _web && m_youtube != null) { //youtube
                // For YouTube no remote check is made here; any non-empty access token is treated
                // as valid.
                if (string.Compare(m_youtube.LongLivedToken, "") != 0)
                {
                    bValid = true;
                }
            }
            else if (SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER == _web && m_twitter != null)
            {
                // All four Twitter values must be non-empty; a missing user id or screen name
                // alone makes the token count as invalid.
                if (string.Compare(m_twitter.strAccessToken, "") != 0 && 
                    string.Compare(m_twitter.strAccessTokenSecret, "") != 0 &&
                    string.Compare(m_twitter.strUserId, "") != 0 && 
                    string.Compare(m_twitter.strScreenName, "") != 0)
                {
                    bValid = true;
                }
            }

            return bValid;
        }

        /// <summary>
        /// 讀取檔案任務列表中 key為_strFileName 的上傳物件。
        /// </summary>
        /// <param name="_strFileName"></param>
        /// <param name="_web"></param>
        /// <param name="_intPtr"></param>
        /// <returns></returns>
        public Boolean GetUploader(string _strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB _web, ref IntPtr _intPtr)
        {
            // Returns true and writes the handle only when the key exists; otherwise _intPtr keeps
            // the value the caller passed in.
            Boolean bIsSuc = false;
            Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, _web);
            if (m_dicUploadFiles.ContainsKey(pairFileTask))
            {
                bIsSuc = true;
                _intPtr = m_dicUploadFiles[pairFileTask].Uploader;
            }

            return bIsSuc;
        }

        ///<summary>
        ///建立一個檔案上傳物件
        ///</summary>
        private Boolean InitFileUploder(string _strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB _web, ref IntPtr _pUploader)
        {
            // Creates a new uploader handle through the service helper for the given web and
            // reports whether it is non-zero. The handle is only returned; the caller stores it in
            // the task entry.
            Boolean bIsSuc = false;
            // Reset first so a failed init or an unsupported web leaves the caller holding
            // IntPtr.Zero rather than an old handle.
            _pUploader = IntPtr.Zero;

            switch (_web)
            {
                case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                    Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> fileTaskFB = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK);
                    //Create FileUploader
                    _pUploader = Oauth2_0.CFacebook.InitFacebookFileUploder();
                    if (IntPtr.Zero != _pUploader)
                    {
                        bIsSuc = true;
                    }
                    break;

                case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                    Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> fileTaskYoutube = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE);
                    //Create FileUploader
                    _pUploader = Oauth2_0.CYoutube.InitYoutubeFileUploder();
                    if (IntPtr.Zero != _pUploader)
                    {
                        bIsSuc = true;
                    }
                    break;

                case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                    Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> fileTaskTwitter = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER);
                    //Create FileUploader
                    _pUploader = Oauth2_0.CTwitter.InitTwitterFileUploder();
                    if (IntPtr.Zero != _pUploader)
                    {
                        bIsSuc = true;
                    }
                    break;

                // Any other web creates nothing and returns false with a zero handle.
                default:
                    break;
            }

            return bIsSuc;
        }

        ///<summary>
        ///中斷並清除檔案上傳物件
        ///先移除dictionary內容再移除任務list
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR UninitFileUploder(int nIndex)
        {
            // nIndex must be a valid position in m_listUploadTasks; an out-of-range index throws
            // from the list indexer. If the key has no dictionary entry the method returns UNKNOWN
            // and changes nothing.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            if (null == m_listUploadTasks || null == m_dicUploadFiles)
                return error;

            // A value copy of the list key; because Tuple compares by value it matches both the
            // dictionary key and the list entry for the removals below.
            Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask =
                new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(m_listUploadTasks[nIndex].Item1,
                    m_listUploadTasks[nIndex].Item2);
            IntPtr pUploader = new IntPtr();

            switch (m_listUploadTasks[nIndex].Item2)
            {
                case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                    if (m_dicUploadFiles.ContainsKey(pairFileTask))
                    {
                        //已上傳中刪除時會出錯
                        pUploader = m_dicUploadFiles[pairFileTask].Uploader;
                        // The helper's integer result is cast straight to the upload error enum,
                        // so its codes must line up with GARVIDEX_FILE_UPLOAD_ERROR.
                        error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.UninitFacebookFileUploder(pUploader);

                        // The task leaves the queue only when the uploader was released or reports
                        // NEED_TO_CANCEL; any other code keeps it in both collections, so the
                        // caller can cancel the upload and call this method again.
                        if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_IPLOAD_ERROR_FILE_UPLOAD_NEED_TO_CANCEL || error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS )
                        {
                            // The lock and the mutex are both held so the dictionary and list
                            // removals happen together for both kinds of waiter; the dictionary
                            // entry goes first, as the summary above requires.
                            lock (m_lockTaskList)
                            {
                                listMutex.WaitOne();
                                m_dicUploadFiles.Remove(pairFileTask);
                                m_listUploadTasks.Remove(pairFileTask);
                                listMutex.ReleaseMutex();
                            }
                        }
                    }
                    break;

                case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                    if (m_dicUploadFiles.ContainsKey(pairFileTask))
                    {
                        //已上傳中刪除時會出錯
                        pUploader = m_dicUploadFiles[pairFileTask].Uploader;
                        error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CYoutube.UninitYoutubeFileUploder(pUploader);
                        if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_IPLOAD_ERROR_FILE_UPLOAD_NEED_TO_CANCEL || error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
                        {
                            lock (m_lockTaskList)
                            {
                                listMutex.WaitOne();
                                m_dicUploadFiles.Remove(pairFileTask);
                                m_listUploadTasks.Remove(pairFileTask);
                                listMutex.ReleaseMutex();
                                
                            }
                        }
                    }
                    break;

                case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                    if (m_dicUploadFiles.ContainsKey(pairFileTask))
                    {
                        //已上傳中刪除時會出錯
                        pUploader = m_dicUploadFiles[pairFileTask].Uploader;
                        error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CTwitter.UninitTwitterFileUploder(pUploader);
                        if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_IPLOAD_ERROR_FILE_UPLOAD_NEED_TO_CANCEL || error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
                        {
                            lock (m_lockTaskList)
                            {
                                listMutex.WaitOne();
                                m_dicUploadFiles.Remove(pairFileTask);
                                m_listUploadTasks.Remove(pairFileTask);
                                listMutex.ReleaseMutex();
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            return error;
        }

        /// <summary>
        /// Finds the first dictionary entry in FINISHUPLOAD or REMOVE state and returns its
        /// position in the list, or -1 when no such entry exists. The search walks the dictionary,
        /// so "first" follows dictionary enumeration order, which may differ from list order.
        /// </summary>
        private int GetFinishOrRemoveTaskIndex()
        {
            int nIndex =-1;
            Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = null;
            foreach(var fileTask in m_dicUploadFiles)
            {
                if(SharedSDKParam.FILE_UPLOAD_STATE.FINISHUPLOAD == fileTask.Value.FileState	
                    || SharedSDKParam.FILE_UPLOAD_STATE.REMOVE == fileTask.Value.FileState)
                {
                    pairFileTask = fileTask.Key;
                    break;
                }
            }
            //在List中尋找索引
            if (null != pairFileTask)
            {
                foreach (var pairFileAndWeb in m_listUploadTasks)
                {
                    // string == compares contents, so this matches any list key with the same file
                    // name and web, not just the same tuple object.
                    if(pairFileAndWeb.Item1 == pairFileTask.Item1 && pairFileAndWeb.Item2 == pairFileTask.Item2)
                    {
                        // IndexOf searches again using Tuple value equality and returns the
                        // position of the first matching entry.
                        nIndex = m_listUploadTasks.IndexOf(pairFileAndWeb);
                        break;
                    }
                }
            }
            
            return nIndex;
        }

        ///<summary>
        ///讀取檔案任務列表中 key為_strFileName 的上傳進度。
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetUploadFileProgress(string _strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB _emWeb, ref double _dNow, ref double _dTotal)
        {
            // Stays UNKNOWN, and _dNow and _dTotal keep the caller's values, when the key is
            // absent or the web is not one of the three handled ones.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            switch (_emWeb)
            {
                case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                    Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTaskFacebook = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK);
                    if (m_dicUploadFiles.ContainsKey(pairFileTaskFacebook))
                    {
                        IntPtr pUploader = m_dicUploadFiles[pairFileTaskFacebook].Uploader;
                        // The values in _dNow and _dTotal come straight from the helper; this
                        // class does not scale or check them.
                        error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.GetFacebookUploadFileProgress(pUploader, ref _dNow, ref _dTotal);
                    }
                    break;
                case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                    Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTaskYoutube = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE);
                    if (m_dicUploadFiles.ContainsKey(pairFileTaskYoutube))
                    {
                        IntPtr pUploader = m_dicUploadFiles[pairFileTaskYoutube].Uploader;
                        error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CYoutube.GetYoutubeUploadFileProgress(pUploader, ref _dNow, ref _dTotal);
                    }
                    break;
                case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                    Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTaskTwitter = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER);
                    if (m_dicUploadFiles.ContainsKey(pairFileTaskTwitter))
                    {
                        IntPtr pUploader = m_dicUploadFiles[pairFileTaskTwitter].Uploader;
                        error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CTwitter.GetTwitterUploadFileProgress(pUploader, ref _dNow, ref _dTotal);
                    }
                    break;
                default:
                    break;
            }

            return error;
        }


        ///<summary>
        ///中止檔案上傳。
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StopUploadFile(Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> _Task)
        {
            // Cancels the upload through the service helper but does not change the task's state
            // or remove it; SetUploadTaskFileState relies on this and does the cleanup itself.
            // Returns UNKNOWN when the task is not in the list or not in the dictionary.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            //檢查檔案任務是否存在。
            int index = FindIndex(_Task);
            if (-1 != index)
            {
                // Rebuilt from the list entry rather than reusing _Task; the two are equal by
                // value, so either finds the same dictionary entry.
                Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = 
                    new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(m_listUploadTasks[index].Item1,
                    m_listUploadTasks[index].Item2);

                switch (m_listUploadTasks[index].Item2)
                {
                    case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                        if (m_dicUploadFiles.ContainsKey(pairFileTask))
                        {
                            IntPtr pUploader = m_dicUploadFiles[pairFileTask].Uploader;
                            error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.CancelFacebookUploadFile(pUploader);
                        }
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                        if (m_dicUploadFiles.ContainsKey(pairFileTask))
                        {
                            IntPtr pUploader = m_dicUploadFiles[pairFileTask].Uploader;
                            error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CYoutube.CancelYoutubeUploadFile(pUploader);
                        }
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                        if (m_dicUploadFiles.ContainsKey(pairFileTask))
                        {
                            IntPtr pUploader = m_dicUploadFiles[pairFileTask].Uploader;
                            error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CTwitter.CancelTwitterUploadFile(pUploader);
                        }
                        break;
                    default:
                        break;
                }
            }

            return error;
        }

        /// <summary>
        /// Linear search by file name and web; returns -1 when absent. _Task must not be null,
        /// since its items are read for each comparison.
        /// </summary>
        private int FindIndex(Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> _Task)
        {
            int nIndex=-1;
            foreach (var pairFileAndWeb in m_listUploadTasks)
            {
                if (pairFileAndWeb.Item1 == _Task.Item1 && pairFileAndWeb.Item2 == _Task.Item2)
                {
                    nIndex = m_listUploadTasks.IndexOf(pairFileAndWeb);
                    break;
                }
            }

            return nIndex;
        }

        ///<summary>
        ///開始上傳。
        ///**設定上傳檔訊息
        ///**進行上傳動作
        ///**若上傳失敗更新任務狀態
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartUploadFile()
        {
            // Starts only the first task in list order whose state is UPLOADING; tasks in PREPARE
            // or other states wait until a state change makes them UPLOADING. Example: list [A
            // PREPARE, B UPLOADING] gives index 1, so B starts. With no UPLOADING task the index
            // is -1, no upload starts, and UNKNOWN is returned without touching any task.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            // With either collection null the method returns UNKNOWN before
            // GetFirstUploadTaskIndex can dereference them.
            if (null == m_listUploadTasks || null == m_dicUploadFiles)
                return error;

            int index = GetFirstUploadTaskIndex();
            if (-1 != index)
            {
                // The web in the key decides which start helper runs; an unsupported web leaves
                // error as UNKNOWN, which the block below then records as an upload failure.
                var emWeb = m_listUploadTasks[index].Item2;
                switch (emWeb)
                {
                    case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                        error = StartFacebookUploadFile(m_listUploadTasks[index]);
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                        error = StartYoutubeUploadFile(m_listUploadTasks[index]);
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                        error = StartTwitterUploadPhoto(m_listUploadTasks[index]);
                        break;

                    default:
                        break;
                }
            }

            //若有出現例外的狀況就顯示該訊息
            if ((error != SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS) &&
                m_listUploadTasks.Count != 0 &&
                m_dicUploadFiles.Count != 0 &&
                index < m_listUploadTasks.Count &&
                index != -1)
            {
                m_dicUploadFiles[m_listUploadTasks[index]].ErrorCode = error;
                // A cancel result turns into STOP, so a stopped task can be told apart from one
                // that failed; every other non-success code becomes UPLOADFAIL. The error code is
                // saved first so the UI can show why.
                if(SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_FILE_UPLOAD_CANCEL == error)
                {
                    m_dicUploadFiles[m_listUploadTasks[index]].FileState = SharedSDKParam.FILE_UPLOAD_STATE.STOP;
                }
                else
                {
                    m_dicUploadFiles[m_listUploadTasks[index]].FileState = SharedSDKParam.FILE_UPLOAD_STATE.UPLOADFAIL;
                }
                
                if (null != m_cbTaskList)
                {
                    m_cbTaskList(SharedSDKParam.TASK_LIST_EVENT.TASK_STATE_CHANGE,
                                 m_dicUploadFiles[m_listUploadTasks[index]].Web,
                                 m_listUploadTasks[index].Item1,
                                 m_dicUploadFiles[m_listUploadTasks[index]].FileState, error);
                }
            }

            return error;
        }

        /// <summary>
        /// 取得上傳中得任務id
        /// </summary>
        private int GetFirstUploadTaskIndex()
        {
            // Returns the list position of the first task whose state is UPLOADING, or -1. Each
            // list key must also be in the dictionary; a key missing from it would throw
            // KeyNotFoundException here.
            int nIndex = -1;
            foreach (var pairFileAndWeb in m_listUploadTasks)
            {
                if (SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING == m_dicUploadFiles[pairFileAndWeb].FileState)
                {
                    nIndex = m_listUploadTasks.IndexOf(pairFileAndWeb);
                    break;
                }
            }

            return nIndex;
        }

        /// <summary>
		/// 取得第一個未被忽略任務的檔案上傳狀態
        /// </summary>
        public void GetFirstUploadTaskFileState(ref object _emState)
        {
            // Writes the boxed FILE_UPLOAD_STATE of the first task not marked Ignore; when every
            // task is ignored, or the list is empty, _emState keeps the caller's value.
            if (null == m_listUploadTasks || null == m_dicUploadFiles)
                return;

            int nIndex = GetFirstNotIngoreTaskIndex();
            if (-1 != nIndex)
            {
                Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(m_listUploadTasks[nIndex].Item1, m_listUploadTasks[nIndex].Item2);
                _emState = m_dicUploadFiles[pairFileTask].FileState;
            }
        }

        /// <summary>
		/// 忽略掉該檔案上傳
        /// </summary>
        public void SetUploadTaskIngore(int _nIndex)
        {
            // Marks the task at list position _nIndex as ignored so the GetFirstNotIngore search
            // skips it; the index must be in range. No callback is raised for this change.
            if (null == m_listUploadTasks || null == m_dicUploadFiles)
                return;


            Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask =
                new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(m_listUploadTasks[_nIndex].Item1, m_listUploadTasks[_nIndex].Item2);

            m_dicUploadFiles[pairFileTask].Ingore = true;
        }

        /// <summary>
        /// First task in list order whose Ignore flag is false, whatever its state; -1 when every
        /// task is ignored or the list is empty.
        /// </summary>
        private int GetFirstNotIngoreTaskIndex()
        {
            int nIndex = -1;
            foreach (var pairFileAndWeb in m_listUploadTasks)
            {
                if (!m_dicUploadFiles[pairFileAndWeb].Ingore)
                {
                    nIndex = m_listUploadTasks.IndexOf(pairFileAndWeb);
                    break;
                }
            }

            return nIndex;
        }

		/// <summary>
		/// 確認第一個檔案上傳任務完成
        /// </summary>
        public void CheckFirstUploadTaskFinish(ref object _bIsUploadFinish)
        {
            // Polls the first UPLOADING task's progress and writes true when it is complete. With
            // no UPLOADING task, or an unsupported web, _bIsUploadFinish keeps the caller's value.
            if (null == m_listUploadTasks || null == m_dicUploadFiles)
                return;
            
            int nIndex = GetFirstUploadTaskIndex();
            if (-1 != nIndex)
            {
                Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(m_listUploadTasks[nIndex].Item1, m_listUploadTasks[nIndex].Item2);
                switch(m_listUploadTasks[nIndex].Item2)
                {
                    case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                        {
                            var now = 0.0;
                            var total = 0.0;
                            Oauth2_0.CFacebook.GetFacebookUploadFileProgress(m_dicUploadFiles[pairFileTask].Uploader, ref now, ref total);
                            // Complete means now has reached total and is not zero. Example: 100
                            // of 100 gives true; 50 of 100 gives false; 0 of 0, as before any
                            // bytes are reported, gives false rather than a false finish. The
                            // helper's return code is not checked, so a failed call is read as 0
                            // of 0.
                            if (now >= total && now != 0.0)
                            {
                                _bIsUploadFinish = true;
                            }
                            else
                            {
                                _bIsUploadFinish = false;
                            }
                        }
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                        {
                            var now = 0.0;
                            var total = 0.0;
                            Oauth2_0.CYoutube.GetYoutubeUploadFileProgress(m_dicUploadFiles[pairFileTask].Uploader, ref now, ref total);
                            if (now >= total && now != 0.0)
                            {
                                _bIsUploadFinish = true;
                            }
                            else
                            {
                                _bIsUploadFinish = false;
                            }
                        }
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                        {
                            var now = 0.0;
                            var total = 0.0;
                            Oauth2_0.CTwitter.GetTwitterUploadFileProgress(m_dicUploadFiles[pairFileTask].Uploader, ref now, ref total);
                            if (now >= total && now != 0.0)
                            {
                                _bIsUploadFinish = true;
                            }
                            else
                            {
                                _bIsUploadFinish = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a state to the "current" task, which is chosen by the requested state (see the
        /// branch comments). The write is made under listMutex and is followed by a
        /// TASK_STATE_CHANGE callback carrying UNKNOWN as the error code.
        /// </summary>
        public void SetFirstUploadTaskFileState(int _nState)
        {
            if (null == m_listUploadTasks || null == m_dicUploadFiles)
                return;

            int nIndex;
            // Example: passing UPLOADING promotes the first non-ignored task, even one still in
            // PREPARE, so StartUploadFile will pick it up next; passing FINISHUPLOAD instead
            // updates the task that is already UPLOADING.
            if (_nState == (int)SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING) // 挑下一個沒有被ignore文件的工作項
            {
                nIndex = GetFirstNotIngoreTaskIndex();
            }
            else  // 挑第一個上傳中的工作項
            {
                nIndex = GetFirstUploadTaskIndex();
            }
             
            if (-1 != nIndex)
            {
                Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(m_listUploadTasks[nIndex].Item1, m_listUploadTasks[nIndex].Item2);
				
                listMutex.WaitOne();
                m_dicUploadFiles[pairFileTask].FileState = (SharedSDKParam.FILE_UPLOAD_STATE)_nState;
                listMutex.ReleaseMutex();

				if (null != m_cbTaskList)
                {
                    m_cbTaskList(SharedSDKParam.TASK_LIST_EVENT.TASK_STATE_CHANGE, 
                                 m_dicUploadFiles[pairFileTask].Web, 
                                 m_listUploadTasks[nIndex].Item1, 
                                 m_dicUploadFiles[pairFileTask].FileState, SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN);
                }
            }
        }

        ///<summary>
        ///設定檔案任務列表中 key為_strFileName 的檔案狀態。
        ///</summary>

        public void SetUploadTaskFileState(int _nState, Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> _Task)
        {
            // STOP takes a longer path: cancel, release the uploader, then create a fresh one so
            // the same task can be started again later. Any other state is written directly. If
            // the key is absent nothing changes, since StopUploadFile then returns UNKNOWN and the
            // else branch checks ContainsKey.
            if (null == m_listUploadTasks || null == m_dicUploadFiles)
                return;

            if (_nState == (int)SharedSDKParam.FILE_UPLOAD_STATE.STOP)
            {
                //先中止上傳，再砍掉目前的上傳物件。
                SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = StopUploadFile(_Task);

                // NOT_START is accepted along with SUCCESS, so a task that was queued but never
                // started can still be stopped and reset.
                if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS ||
                    error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_IPLOAD_ERROR_FILE_UPLOAD_NOT_START)
                {
                    IntPtr pUploader = m_dicUploadFiles[_Task].Uploader;
                    // Picks the release helper by web: YouTube, then Twitter, and any other value
                    // falls back to the Facebook helper.
                    error = SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE == _Task.Item2 ? (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CYoutube.UninitYoutubeFileUploder(pUploader)
                        : SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER == _Task.Item2 ? (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CTwitter.UninitTwitterFileUploder(pUploader)
                        : (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.UninitFacebookFileUploder(pUploader);

                    // The task's state becomes STOP only if the release and the new uploader
                    // creation both succeed; otherwise it keeps its old state and still holds the
                    // old handle value.
                    if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS ||
                        error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_IPLOAD_ERROR_FILE_UPLOAD_NEED_TO_CANCEL)
                    {
                        //重新建立上傳物件
                        pUploader = IntPtr.Zero;
                        Boolean bIsSuc = InitFileUploder(_Task.Item1, _Task.Item2, ref pUploader);
                        if (bIsSuc)
                        {
                            listMutex.WaitOne();
                            m_dicUploadFiles[_Task].Uploader = pUploader;
                            m_dicUploadFiles[_Task].FileState = (SharedSDKParam.FILE_UPLOAD_STATE)_nState;
                            listMutex.ReleaseMutex();

                            if (null != m_cbTaskList)
                            {
                                m_cbTaskList(SharedSDKParam.TASK_LIST_EVENT.TASK_STATE_CHANGE, _Task.Item2, _Task.Item1, m_dicUploadFiles[_Task].FileState, SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN);
                            }
                        }
                    }
                }
            }
            else
            {
                if (true == m_dicUploadFiles.ContainsKey(_Task))
                {
                    // Set without listMutex, unlike the STOP path and SetFirstUploadTaskFileState.
                    m_dicUploadFiles[_Task].FileState = (SharedSDKParam.FILE_UPLOAD_STATE)_nState;

                    //手動啟/重啟/中止 檔案上傳視為不被忽略以讓第一上傳變為此任務
                    if ((int)SharedSDKParam.FILE_UPLOAD_STATE.PREPARE == _nState ||
                        (int)SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING == _nState ||
                        (int)SharedSDKParam.FILE_UPLOAD_STATE.REMOVE == _nState)
                    {
                        // Clearing Ignore lets GetFirstNotIngoreTaskIndex and
                        // GetFirstUploadTaskFileState see this task again after a manual start,
                        // restart or stop.
                        m_dicUploadFiles[_Task].Ingore = false;
                    }

                    if (null != m_cbTaskList)
                    {
                        m_cbTaskList(SharedSDKParam.TASK_LIST_EVENT.TASK_STATE_CHANGE, _Task.Item2, _Task.Item1, m_dicUploadFiles[_Task].FileState, SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN);
                    }
                }
            }
        }

        ///<summary>
        ///取得檔案任務列表的詳細數值。
        ///</summary>
        public void GetUploadTaskList(ref dynamic _List)
        {
            // Fills the caller's collection with the queued UploadFileInfo objects in list order
            // and returns while still holding listMutex, so the list cannot change while the
            // caller reads it. The caller must then call ReleaseUploadTaskList on the same thread.
            try
            {
                listMutex.WaitOne();

                // _List is dynamic, so Clear and Add are bound at run time; the object must offer
                // both, and any binding or other exception is swallowed by the empty catch.
                _List.Clear();

                if (null == m_listUploadTasks || null == m_dicUploadFiles)
                    return;

                foreach (var pairFileAndWeb in m_listUploadTasks)
                {
                    // The dictionary values are assigned through the indexer elsewhere, so
                    // UploadFileInfo is a class; the caller receives the live task objects, not
                    // copies.
                    _List.Add(m_dicUploadFiles[pairFileAndWeb]);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Only releases listMutex taken by GetUploadTaskList; _List is not read. ReleaseMutex
        /// throws if the calling thread does not own the mutex, so the two calls must be paired on
        /// one thread.
        /// </summary>
        public void ReleaseUploadTaskList(ref object _List)
        {
            listMutex.ReleaseMutex();
        }

        ///<summary>
        ///取得該服務商的等待上傳和上傳中的任務數量
        ///</summary>
        public int GetWebUnfinishedUploadTask(SharedSDKParam.GARVIDEX_SHARED_WEB _emWeb) //取得該服務商的等待上傳和上傳中的任務數量
        {
            // Counts the queued tasks for one web regardless of state, so finished or failed tasks
            // still in the list are counted too; an empty queue or an unsupported web returns 0.
            int nUploadTasks = 0;
            if (nUploadTasksNum != 0)
            {
                switch (_emWeb)
                {
                    case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                        foreach (var pairFileAndWeb in m_listUploadTasks)
                        {
                            // Compared as int here and as enum values in the other cases; both
                            // give the same result.
                            if ((int)pairFileAndWeb.Item2 == (int)SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK)
                            {
                                nUploadTasks++;
                            }
                        }
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                        foreach (var pairFileAndWeb in m_listUploadTasks)
                        {
                            if (SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER == pairFileAndWeb.Item2)
                            {
                                nUploadTasks++;
                            }
                        }
                        break;

                    case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                        foreach (var pairFileAndWeb in m_listUploadTasks)
                        {
                            if (SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE == pairFileAndWeb.Item2)
                            {
                                nUploadTasks++;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }

            return nUploadTasks;
        }

        ///<summary>
        ///設定HTTP Proxy
        ///</summary>
        public void SetAuthProxy(SharedSDKParam.GARVIDEX_SHARED_WEB eWeb)
        {
            // Reads the default proxy through the helper; with no proxy configured the method
            // returns and sets nothing.
            Uri httproxy = Oauth2_0.COauth.GetDefaultProxy();
            if (null == httproxy)
                return;

            // The builder starts with 256 characters of capacity but grows as needed, so a longer
            // proxy address is not cut.
            var strproxy = new StringBuilder(256);
            strproxy.Append(httproxy.ToString());

            switch (eWeb)
            {
                // Facebook and Twitter share the upload proxy setter, while YouTube goes to the
                // stream auth setter.
                case SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                    Oauth2_0.COauth.SetLibAVerUploadProxy(strproxy);
                    break;
                case SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                    Oauth2_0.COauth.SetLibAVerUploadProxy(strproxy);
                    break;
                case SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                    Oauth2_0.COauth.SetLibStreamAuthProxy(strproxy);
                    break;
                default:
                    break;
            }
        }

        ///<summary>
        ///讀取 FACEBOOK 授權碼：若無或失效則開啟授權視窗更新授權碼。
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetFacebookAccessToken(ref object _strAccessToken)
        {
            // Returns the Facebook long-lived token, asking for a new one when the current one
            // fails CheckAccessTokenIsValid: the user authorises in an OauthWnd, and the
            // short-lived token from it is exchanged for a long-lived one. _strAccessToken is
            // assigned on every path, possibly an empty token.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

			Boolean bShortLivedToken = false;

            if (null == m_fb)
            {
                m_fb = new Oauth2_0.CFacebook();
            }

            //AccessToken已過期
            if (!CheckAccessTokenIsValid(SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK))
            {
                // The window must be created on the UI thread, so the work is sent through the
                // application dispatcher; Invoke waits for the delegate, so bShortLivedToken is
                // set before the exchange below reads it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MgrControllayer.SharedSDK.OauthWnd oauth = new MgrControllayer.SharedSDK.OauthWnd(SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK);
                    oauth.Owner = Application.Current.MainWindow;

                    oauth.RequrestOauth(m_fb.URL);
					
					// The short-lived token is read back after RequrestOauth returns; an empty
					// value means authorisation did not complete, and then no exchange is tried
					// and error stays UNKNOWN.
					m_fb.ShortLivedToken = oauth.OauthAccessToken;

                    if(string.Compare(m_fb.ShortLivedToken, "") != 0)
                    {
														bShortLivedToken = true;
                    }

                    oauth.Close();
                    oauth = null;
                }));

                // 使用 ShortLivedToken 交換 LongLivedToken

                if(bShortLivedToken)
                {
                    // string_length passes the buffer capacity in, and the helper can update it
                    // along with expire_time.
                    byte[] out_string = new byte[1024]; //回傳 LongLivedToken 字串
                    int string_length = 1024; //回傳 LongLivedToken 字串 的 實際長度
                    int expire_time = 0; //到期時間，以秒為單位。

                    error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR) Oauth2_0.CFacebook.ExangeFacebookAccessToken(
                        m_fb.ClientID,
                        m_fb.ClientSecret,
                        m_fb.ShortLivedToken,
                        out_string,
                        ref string_length,
                        ref expire_time);
                        
                    // On success the long-lived token replaces the old one; on any failure
                    // InitOauthData resets the Facebook data, so a half-finished exchange is not
                    // kept.
                    if(error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
                    {
                        m_fb.LongLivedToken = System.Text.Encoding.ASCII.GetString(out_string);
                    }
                    else
                    {
                        m_fb.InitOauthData();
                    }
                }
            }
            else
            {
                // When the token is already valid, SUCCESS is returned only if it is non-empty;
                // otherwise error stays UNKNOWN.
                if (string.Compare("", m_fb.LongLivedToken) != 0)
                {
                    error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
                }
            }

            _strAccessToken = m_fb.LongLivedToken;

            return error;
        }

        ///<summary>
        ///新增單一筆 FACEBOOK 檔案上傳任務至任務列表 key 為 _strFileName。
        ///</summary>
        public Boolean AddFacebookUploadTask(SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE  _sharedType, string _strFileName, string _strTitle, string _strDescription, string _strPrivacy, string _strUrlLink, SharedSDKParam.FILE_UPLOAD_STATE _FileState = SharedSDKParam.FILE_UPLOAD_STATE.PREPARE, SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR _Error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS, bool _bIngore = false)
        {
            // Adds a Facebook task keyed by (_strFileName, FACEBOOK). A key already queued returns
            // false with no change, and so does a failed uploader creation, so a task never enters
            // the queue without a handle. The new key goes to the end of the list, and a
            // TASK_LIST_ADD callback follows.
            Boolean bIsSuc = false;

            Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK);
            if (m_dicUploadFiles.ContainsKey(pairFileTask))
                return bIsSuc;

            IntPtr pUploader = IntPtr.Zero;
            Boolean bIsInitSuc = InitFileUploder(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK, ref pUploader);
            if (bIsInitSuc)
            {
                SharedSDKParam.UploadFileInfo uplInfo = new SharedSDKParam.UploadFileInfo(SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK, pUploader);
                SharedSDKParam.UploadFileInfo._FacebookFileInfo fbFileInfo = new SharedSDKParam.UploadFileInfo._FacebookFileInfo();

                fbFileInfo.SharedType = _sharedType;
                fbFileInfo.FileName = _strFileName;
                fbFileInfo.Title = _strTitle;
                fbFileInfo.Description = _strDescription;
                fbFileInfo.Privacy = _strPrivacy;
                fbFileInfo.UrlLink = _strUrlLink;
                uplInfo.FacebookFileInfo = fbFileInfo;
                uplInfo.FileState = _FileState;
                uplInfo.Ingore = _bIngore;
                uplInfo.ErrorCode = _Error;

                // List and dictionary inserts are made together under both guards; the callback
                // runs inside the lock, so it must not call methods that take m_lockTaskList from
                // another thread and wait on it.
                lock (m_lockTaskList)
                {
                    listMutex.WaitOne();
                    m_listUploadTasks.Add(pairFileTask);
                    m_dicUploadFiles.Add(pairFileTask, uplInfo);
                    listMutex.ReleaseMutex();

					if (null != m_cbTaskList)
                    {
                        m_cbTaskList(SharedSDKParam.TASK_LIST_EVENT.TASK_LIST_ADD, SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK, _strFileName, uplInfo.FileState, uplInfo.ErrorCode);
                    }
                }

                bIsSuc = true;
            }

            return bIsSuc;
        }

        ///<summary>
        ///清除FACEBOOK授權碼。
        ///</summary>
        public void ClearFacebookOauth()
        {
            if (null != m_fb)
            {
                // InitOauthData on the Facebook object clears its stored OAuth data; later
                // validity checks then fail and the next GetFacebookAccessToken opens the
                // authorisation window.
                m_fb.InitOauthData();
            }
        }

        ///<summary>
        ///設定FACEBOOK授權碼。
        ///</summary>
        public void SetFacebookOauth(string _strAccessToken)
        {
            // Stores the token without checking it; CheckAccessTokenIsValid or
            // StartFacebookUploadFile checks it with the service later.
            m_fb.LongLivedToken = _strAccessToken;
        }

        ///<summary>
        ///取得FB帳戶EMail
        ///</summary>
        public Boolean GetFacebookUserInfo(ref dynamic _UserEmail)
        {
            // Returns false and leaves _UserEmail unchanged when there is no token or the lookup
            // fails. Each buffer holds 256 bytes, and its length is passed by ref so the helper
            // can update it.
            Boolean IsSuccess = false;
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            byte[] userName = new byte[256];
            int userNameLen = 256;
            byte[] userEmail = new byte[256];
            int userEmailLen = 256;
            if (!string.IsNullOrEmpty(m_fb.LongLivedToken))
            {
                error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.GetFacebookUserNameEmail(m_fb.LongLivedToken, userName, ref userNameLen, userEmail, ref userEmailLen);
                if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
                {
                    // Decodes UTF-8, strips trailing NULs left in the fixed buffer, then runs the
                    // helper's conversion; a blank email falls back to the user name.
                    _UserEmail = Oauth2_0.CFacebook.ConverUnicodeToString(Encoding.UTF8.GetString(userEmail).Trim('\0'));
                    if (string.IsNullOrWhiteSpace(_UserEmail))
                    {
                        _UserEmail = Oauth2_0.CFacebook.ConverUnicodeToString(Encoding.UTF8.GetString(userName).Trim('\0'));
                    }
                    IsSuccess = true;
                }
            }
            return IsSuccess;
        }
        ///<summary>
        ///開始上傳 FACEBOOK 檔案任務列表中 key 的檔案。
        ///</summary>
        private SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartFacebookUploadFile(Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> _Task)
        {
            // Checks the token with the service before uploading. It returns ACCESS_TOKEN_ERROR
            // only when the check call succeeded and reported the token invalid; if the check call
            // itself fails, the upload is still tried and its result replaces the check's code.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            //驗證 AccessToken 是否有效
            int valid = 0;
            error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.CheckFacebookAccessTokenValid(m_fb.ClientID, m_fb.LongLivedToken, ref valid);

            if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS && valid == 0)
            {
                //AccessToken 無效 - 已被取消授權或 AccessToken 已過期。
                return SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_ACCESS_TOKEN_ERROR;
            }

            if (m_dicUploadFiles.ContainsKey(_Task))
            {
                IntPtr pUploader = m_dicUploadFiles[_Task].Uploader;

                byte[] out_string_output = new byte[256];

                // Copies the stored title, description, path, privacy and type into the helper's
                // upload structure; the UrlLink saved by AddFacebookUploadTask is not passed on.
                Oauth2_0.CFacebook.CFacebookFileUpLoadInfo upinfo = new Oauth2_0.CFacebook.CFacebookFileUpLoadInfo();
                upinfo.SetType((int)m_dicUploadFiles[_Task].FacebookFileInfo.SharedType);
                upinfo.SetTitle(m_dicUploadFiles[_Task].FacebookFileInfo.Title);
                upinfo.SetDescription(m_dicUploadFiles[_Task].FacebookFileInfo.Description);
                upinfo.SetFileNameAndPath(m_dicUploadFiles[_Task].FacebookFileInfo.FileName);
                upinfo.SetPrivacy(m_dicUploadFiles[_Task].FacebookFileInfo.Privacy);

                // SharedType is read as an int: 1 starts a photo upload and 0 a video upload. Any
                // other value starts nothing and returns the code left by the token check.
                if (1 == (int)m_dicUploadFiles[_Task].FacebookFileInfo.SharedType)
                {
                    error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.StartFacebookUploadPhoto(pUploader, m_fb.LongLivedToken, upinfo, out_string_output);
                }
                else if (0 == (int)m_dicUploadFiles[_Task].FacebookFileInfo.SharedType)
                {
                    error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CFacebook.StartFacebookUploadVideo(pUploader, m_fb.LongLivedToken, upinfo, out_string_output);
                }
            }

            return error;
        }

        ///<summary>
        ///讀取 YOUTUBE 授權碼：若無或失效則開啟授權視窗更新授權碼。
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetYoutubeAccessToken(ref object _strAccessToken)
        {
            // Gets a YouTube token in a background thread when the current one is empty. The
            // thread starts the browser-based flow, then polls once a second for up to 60 seconds
            // for a non-empty token with nResult below 1, and finally copies the access and
            // refresh tokens into m_youtube.
            Thread idThread = null;
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;


            if (null == m_youtube)
            {
                m_youtube = new Oauth2_0.CYoutube();
            }

            //AccessToken已過期
            if (!CheckAccessTokenIsValid(SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE))
            {
                YouTubeOauth.YouTubeOauthFunction YouTubeAPI = new YouTubeOauth.YouTubeOauthFunction();
                idThread = new Thread(delegate (object o)
                {
                    try
                    {
                        int nWaitingTime_counter = 0;
                        YouTubeAPI.StartYoutubeOaith(m_youtube.ClientID, m_youtube.ClientSecret, YOUTUBE_API_GET_TOKEN_URL, YOUTUBE_API_SCPOE);
                        // The counter is tested before it increments, so the loop runs at most 60
                        // times, about 60 seconds of sleeping on top of the time StartYoutubeOaith
                        // takes.
                        while (60 > nWaitingTime_counter++)
                        {
                            if (YouTubeAPI.nResult < 1 &&
                                !string.IsNullOrWhiteSpace(YouTubeAPI.access_token))
                            {
                                break;
                            }
                            // 等待授權完成。
                            Thread.Sleep(1 * 1000);
                        }
                        // Written even when polling timed out, so an empty access token can
                        // overwrite a previous one.
                        m_youtube.LongLivedToken = YouTubeAPI.access_token;
                        m_youtube.RefreshToken = YouTubeAPI.refresh_token;
                    }
                    catch
                    {

                    }
                });
                // A background thread does not keep the process alive if the application exits
                // while waiting for authorisation.
                idThread.IsBackground = true;
                idThread.Start();
                // The caller waits at most 60 seconds. If the thread is still running, the token
                // read below may still be empty and the method returns UNKNOWN, while the thread
                // can still store a token afterwards.
                idThread.Join(60 * 1000);
                if (!string.IsNullOrEmpty(m_youtube.LongLivedToken))
                {
                    error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
                }
            }
            else
            {
                //AccessToken未過期
                if (string.Compare(m_youtube.LongLivedToken, "") != 0)
                {
                    error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
                }
            }

            _strAccessToken = m_youtube.LongLivedToken;

            return error;
        }

        ///<summary>
        ///讀取獲取YOUTUBE存取權杖/更新權杖。
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetYoutubeRefreshToken(ref object _strRefreshToken)
        {
            // Returns the stored refresh token with SUCCESS in every case, even when it is empty
            // or m_youtube has never been authorised.
            _strRefreshToken = m_youtube.RefreshToken;

            return SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
        }

        ///<summary>
        ///新增一筆 YOUTUBE 檔案上傳任務至任務列表 key 為 _strFileName。
        ///</summary>
        public Boolean AddYoutubeUploadTask(string _strFileName, string _strTitle, string _strDescription, string _strCategoryId, string _strTags, string _strPrivacy, SharedSDKParam.FILE_UPLOAD_STATE _FileState = SharedSDKParam.FILE_UPLOAD_STATE.PREPARE, SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR _Error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS, bool _bIngore = false)
        {
            // Same pattern as AddFacebookUploadTask, keyed by (_strFileName, YOUTUBE): duplicates
            // and failed uploader creation return false, and a successful add appends to the list
            // and raises TASK_LIST_ADD.
            Boolean bIsSuc = false;

            Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE);
            if (m_dicUploadFiles.ContainsKey(pairFileTask))
                return bIsSuc;

            IntPtr pUploader = IntPtr.Zero;
            Boolean bIsInitSuc = InitFileUploder(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE, ref pUploader);
            if (bIsInitSuc)
            {
                SharedSDKParam.UploadFileInfo uplInfo = new SharedSDKParam.UploadFileInfo(SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE, pUploader);
                SharedSDKParam.UploadFileInfo._YoutubeFileInfo ytFileInfo = new SharedSDKParam.UploadFileInfo._YoutubeFileInfo();

                ytFileInfo.FileName = _strFileName;
                ytFileInfo.Title = _strTitle;
                ytFileInfo.Description = _strDescription;
                ytFileInfo.CategoryId = _strCategoryId;
                ytFileInfo.Tags = _strTags;
                ytFileInfo.Privacy = _strPrivacy;
                uplInfo.YoutubeFileInfo = ytFileInfo;
                uplInfo.FileState = _FileState;
                uplInfo.Ingore = _bIngore;
                uplInfo.ErrorCode = _Error;

                lock (m_lockTaskList)
                {
                    listMutex.WaitOne();
                    m_listUploadTasks.Add(pairFileTask);
                    m_dicUploadFiles.Add(pairFileTask, uplInfo);
                    listMutex.ReleaseMutex();

					if (null != m_cbTaskList)
                    {
                        m_cbTaskList(SharedSDKParam.TASK_LIST_EVENT.TASK_LIST_ADD, SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE, _strFileName, uplInfo.FileState, uplInfo.ErrorCode);
                    }
                }

                bIsSuc = true;
            }

            return bIsSuc;
        }

        ///<summary>
        ///清除YOUTUBE存取權杖/更新權杖。
        ///</summary>
        public void ClearYoutubeOauth()
        {
            if (null != m_youtube)
            {
                // Clears the YouTube token data, so the next CheckAccessTokenIsValid sees an empty
                // token and GetYoutubeAccessToken runs the authorisation thread.
                m_youtube.InitOauthData();
            }
        }

        ///<summary>
        ///設定YOUTUBE存取權杖/更新權杖。
        ///</summary>
        public void SetYoutubeOauth(string _strRefreshToken)
        {
            // Exchanges a saved refresh token for a new access token using the app's client id and
            // secret. On a non-zero helper result the stored access token is left unchanged and no
            // error is reported to the caller.
            Oauth2_0.CYoutube.CGoogleDeveloperInfo GoogleDeveloperInfo = new Oauth2_0.CYoutube.CGoogleDeveloperInfo();
            GoogleDeveloperInfo.SetAppType(4);
            GoogleDeveloperInfo.SetClientId(m_youtube.ClientID);
            GoogleDeveloperInfo.SetClientSecret(m_youtube.ClientSecret);

            // size passes the 1024-byte capacity of accessToken in; size2 starts at 0 and is
            // passed by ref so the helper can fill it.
            int size = 1024;
            int size2 = 0;
            // The refresh token is encoded with Encoding.Default, the system's default code page,
            // and the returned token is decoded the same way, so both sides of the helper call use
            // one encoding.
            byte[] oauthInfo2 = Encoding.Default.GetBytes(_strRefreshToken);
            byte[] accessToken = new byte[1024];

            int nRet = Oauth2_0.CYoutube.RefreshYoutubeAccessToken(GoogleDeveloperInfo, oauthInfo2, accessToken, ref size, ref size2);
            if (0 == nRet)
            {
                m_youtube.LongLivedToken = Encoding.Default.GetString(accessToken);
            }
        }

        ///<summary>
        ///取得YOUTUBE使用者名稱。
        ///</summary>
        public Boolean GetYoutubeUserInfo(ref object _UserName)
        {
            // Uses the stream library's own error enum, not the upload enum, because
            // GetYoutubeUserName returns codes from that library. Returns false and leaves
            // _UserName unchanged when there is no token or the call fails.
            Boolean IsSuccess = false;
            GARVIDEX_LIB_STREAM_ERROR error = GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;
            byte[] userName = new byte[1024];
            int userLen = 1024;
            if (!string.IsNullOrEmpty(m_youtube.LongLivedToken))
            {
                error = (GARVIDEX_LIB_STREAM_ERROR)Oauth2_0.CYoutube.GetYoutubeUserName(m_youtube.LongLivedToken, userName, ref userLen);
                if (error == GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_SUCCESS)
                {
                    // Decodes UTF-8 and strips the trailing NULs left in the 1024-byte buffer.
                    _UserName = Encoding.GetEncoding("UTF-8").GetString(userName).Trim('\0');
                    IsSuccess = true;
                }
            }
            return IsSuccess;
        }

        ///<summary>
        ///開始上傳 YOUTUBE 檔案任務列表中 _strFileName 的檔案。
        ///</summary>
        private SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartYoutubeUploadFile(Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> _Task)
        {
            // Only checks that the access token is not the empty string; no remote validity check
            // is made before uploading.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            if ("" == m_youtube.LongLivedToken)
            {
                return SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_CONNECT_FAIL;
            }

            if (m_dicUploadFiles.ContainsKey(_Task))
            {
                IntPtr pUploader = m_dicUploadFiles[_Task].Uploader;

                byte[] out_string_output = new byte[256];
                // The category id and tags saved by AddYoutubeUploadTask are passed along with the
                // file name, title, description and privacy.
                Oauth2_0.CYoutube.CYoutubeFileUpLoadInfo upinfo = new Oauth2_0.CYoutube.CYoutubeFileUpLoadInfo();
                upinfo.SetFileName(m_dicUploadFiles[_Task].YoutubeFileInfo.FileName);
                upinfo.SetTitle(m_dicUploadFiles[_Task].YoutubeFileInfo.Title);
                upinfo.SetDescription(m_dicUploadFiles[_Task].YoutubeFileInfo.Description);
                upinfo.SetTags(m_dicUploadFiles[_Task].YoutubeFileInfo.Tags);
                upinfo.SetPrivacy(m_dicUploadFiles[_Task].YoutubeFileInfo.Privacy);
                upinfo.SetCategoryId(m_dicUploadFiles[_Task].YoutubeFileInfo.CategoryId);

                error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CYoutube.StartYoutubeUploadFile(pUploader, m_youtube.LongLivedToken, upinfo, out_string_output);
            }

            return error;
        }

        ///<summary>
        ///讀取 TWITTER 授權碼：若無或失效則開啟授權視窗更新授權碼。
        ///</summary>
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetTwitterAccessToken(ref object _OauthInfo)
        {
            // Gets Twitter access credentials when CheckAccessTokenIsValid fails: it asks the
            // helper for an authorisation URL, shows it in an OauthWnd, then exchanges the
            // returned OAuth token and verifier for an access token, secret, screen name and user
            // id. A snapshot of all six stored values is returned in _OauthInfo on every path.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

			Boolean bShortLivedToken = false;

			String strTwitterURL = "";

            if (null == m_twitter)
            {
                m_twitter = new Oauth2_0.CTwitter();
            }

            //AccessToken已過期
            if (!CheckAccessTokenIsValid(SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER))
            {
                byte[] strOauthData = new byte[1024];
                int nDataLen = 1024;
                // nDataLen passes the 1024-byte capacity in; the URL is decoded with the default
                // code page and trailing NULs are trimmed.
                error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CTwitter.GetTwitterOauthUrl(m_twitter.ClientID, m_twitter.ClientSecret, ref nDataLen, strOauthData);
                if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
                {
                    strTwitterURL = Encoding.Default.GetString(strOauthData).Trim('\0');
                }
                // Without a URL the window is not shown and CONNECT_FAIL is returned, replacing
                // any code from GetTwitterOauthUrl.
                if(!string.IsNullOrEmpty(strTwitterURL))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        MgrControllayer.SharedSDK.OauthWnd oauth = new MgrControllayer.SharedSDK.OauthWnd(SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER);
                        oauth.Owner = Application.Current.MainWindow;

                        oauth.RequrestOauth(strTwitterURL);

                        m_twitter.strOauthToken = oauth.OauthAccessToken;
                        m_twitter.strOauthVerifier = oauth.OauthVerifier;
                        // A non-empty verifier marks the user as having approved access; only then
                        // is the token exchange attempted.
                        if (string.Compare(m_twitter.strOauthVerifier, "") != 0)
                        {
                            bShortLivedToken = true;
                        }

                        oauth.Close();
                        oauth = null;
                    }));

                    if(bShortLivedToken)
                    {
                        Oauth2_0.CTwitter.CTwitterOauthInfo twInfo = new Oauth2_0.CTwitter.CTwitterOauthInfo();

                        twInfo.SetApiKey(m_twitter.ClientID);
                        twInfo.SetApiSecret(m_twitter.ClientSecret);
                        twInfo.SetOauthToken(m_twitter.strOauthToken);
                        twInfo.SetOauthVerifier(m_twitter.strOauthVerifier);

                        Oauth2_0.CTwitter.CTwitterAccessTokenInfo twAccessToken = new Oauth2_0.CTwitter.CTwitterAccessTokenInfo();

                        // On success the four returned fields replace the stored ones; on failure
                        // InitOauthData clears the Twitter data so CheckAccessTokenIsValid keeps
                        // failing until authorisation succeeds.
                        error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CTwitter.GetTwitterAccessToken(twInfo, ref twAccessToken);
							if (error == SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
							{
                            m_twitter.strAccessToken = Encoding.Default.GetString(twAccessToken.szAccessToken);
                            m_twitter.strAccessTokenSecret = Encoding.Default.GetString(twAccessToken.szAccessTokenSecret);
                            m_twitter.strScreenName = Encoding.Default.GetString(twAccessToken.szScreenName).Trim('\0');
                            m_twitter.strUserId = Encoding.Default.GetString(twAccessToken.szUserId);
								}
								else
								{
                            m_twitter.InitOauthData();
								}
						}
                }
                else
                {
                    error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_CONNECT_FAIL;
                }
            }
            else
            {
                //AccessToken未過期
                if (string.Compare(m_twitter.strOauthToken, "") != 0)
                {
                    error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
                }
            }

            SharedSDKParam.TwitterOauthInfo OauthInfo = new SharedSDKParam.TwitterOauthInfo();
            OauthInfo.strAccessToken = m_twitter.strAccessToken;
            OauthInfo.strAccessTokenSecret = m_twitter.strAccessTokenSecret;
            OauthInfo.strOauthToken = m_twitter.strOauthToken;
            OauthInfo.strOauthVerifier = m_twitter.strOauthVerifier;
            OauthInfo.strScreenName = m_twitter.strScreenName;
            OauthInfo.strUserId = m_twitter.strUserId;

            _OauthInfo = OauthInfo;

            return error;
        }


        ///<summary>
        ///新增一筆 TWITTER 檔案上傳任務至任務列表 key 為 _strFileName。
        /// Key(_strFileName) 使用完整路徑。
        ///</summary>
        public Boolean AddTwitterUploadTask(string _strFileName, string _strFilePath, string _strMessage, SharedSDKParam.FILE_UPLOAD_STATE _FileState = SharedSDKParam.FILE_UPLOAD_STATE.PREPARE, SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR _Error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS, bool _bIngore = false)
        {
            // The key is the folder path, a backslash, then the file name. Example: path "clips"
            // and name "a.jpg" give key "clips\a.jpg", and callers of StopUploadFile or
            // SetUploadTaskFileState must use that combined string. Duplicate keys and failed
            // uploader creation return false.
            Boolean bIsSuc = false;

            Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> pairFileTask = new Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB>(_strFilePath + "\\" + _strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER);
            if (m_dicUploadFiles.ContainsKey(pairFileTask))
                return bIsSuc;

            IntPtr pUploader = IntPtr.Zero;
            Boolean bIsInitSuc = InitFileUploder(_strFileName, SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER, ref pUploader);
            if (bIsInitSuc)
            {
                SharedSDKParam.UploadFileInfo uplInfo = new SharedSDKParam.UploadFileInfo(SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER, pUploader);
                SharedSDKParam.UploadFileInfo._TwitterFileInfo twFileInfo = new SharedSDKParam.UploadFileInfo._TwitterFileInfo();

                twFileInfo.FileName = _strFileName;
                twFileInfo.FilePath = _strFilePath;
                twFileInfo.Message = _strMessage;
                uplInfo.TwitterFileInfo = twFileInfo;
                uplInfo.FileState = _FileState;
                uplInfo.Ingore = _bIngore;
                uplInfo.ErrorCode = _Error;

                lock (m_lockTaskList)
                {
                    listMutex.WaitOne();
                    m_listUploadTasks.Add(pairFileTask);
                    m_dicUploadFiles.Add(pairFileTask, uplInfo);
                    listMutex.ReleaseMutex();

					if (null != m_cbTaskList)
                    {
                        // The callback gets the combined key, not the bare file name, so listeners
                        // can pass it straight back to the key-based methods.
                        m_cbTaskList(SharedSDKParam.TASK_LIST_EVENT.TASK_LIST_ADD, SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER, _strFilePath + "\\" + _strFileName, uplInfo.FileState, uplInfo.ErrorCode);
                    }
                }

                bIsSuc = true;
            }

            return bIsSuc;
        }

        ///<summary>
        ///清除TWITTER存取權杖/更新權杖。
        ///</summary>
        public void ClearTwitterOauth()
        {
            if (null != m_twitter)
            {
                // Clears the Twitter credentials, so the next CheckAccessTokenIsValid fails and
                // GetTwitterAccessToken runs the authorisation flow again.
                m_twitter.InitOauthData();
            }
        }

        ///<summary>
        ///設定TWITTER存取權杖/更新權杖。
        ///</summary>
        public void SetTwitterOauth(SharedSDKParam.TwitterOauthInfo _OauthInfo)
        {
            // Copies all six values as given, with no check; StartTwitterUploadPhoto later sends
            // them unchanged.
            m_twitter.strAccessToken = _OauthInfo.strAccessToken;
            m_twitter.strAccessTokenSecret = _OauthInfo.strAccessTokenSecret;
            m_twitter.strOauthToken = _OauthInfo.strOauthToken;
            m_twitter.strOauthVerifier = _OauthInfo.strOauthVerifier;
            m_twitter.strScreenName = _OauthInfo.strScreenName;
            m_twitter.strUserId = _OauthInfo.strUserId;
        }

        ///<summary>
        ///取得TWITTER使用者名稱。
        ///</summary>
        public Boolean GetTwitterUserInfo(ref object _UserScreenName)
        {
            // Reads only the locally stored screen name, with no service call; returns false and
            // leaves the argument unchanged when it is empty.
            Boolean IsSuccess = false;
            if (!string.IsNullOrEmpty(m_twitter.strScreenName))
            {
                _UserScreenName = m_twitter.strScreenName;
                IsSuccess = true;
            }

            return IsSuccess;
        }


        ///<summary>
        ///開始上傳 TWITTER 檔案任務列表中 _strFileName 的檔案。
        ///</summary>
        private SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartTwitterUploadPhoto(Tuple<string, SharedSDKParam.GARVIDEX_SHARED_WEB> _Task)
        {
            // Sends the app key and secret, the OAuth token and verifier, and the access token
            // pair with user id and screen name, together with the stored file name, path and
            // message. No token check is made here; a rejected token shows up in the helper's
            // result.
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR error = SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            if (m_dicUploadFiles.ContainsKey(_Task))
            {
                IntPtr pUploader = m_dicUploadFiles[_Task].Uploader;

                byte[] out_string_output = new byte[1024];
                // nStringLen passes the output buffer's 1024-byte capacity and is passed by ref so
                // the helper can update it; the output itself is not read afterwards.
                int nStringLen = 1024;

                Oauth2_0.CTwitter.CTwitterFileUpLoadInfo upinfo = new Oauth2_0.CTwitter.CTwitterFileUpLoadInfo();
                upinfo.SetFileName(m_dicUploadFiles[_Task].TwitterFileInfo.FileName);
                upinfo.SetFilePath(m_dicUploadFiles[_Task].TwitterFileInfo.FilePath);
                upinfo.SetMessage(m_dicUploadFiles[_Task].TwitterFileInfo.Message);

                Oauth2_0.CTwitter.CTwitterOauthInfo twInfo = new Oauth2_0.CTwitter.CTwitterOauthInfo();
                twInfo.SetApiKey(m_twitter.ClientID);
                twInfo.SetApiSecret(m_twitter.ClientSecret);
                twInfo.SetOauthToken(m_twitter.strOauthToken);
                twInfo.SetOauthVerifier(m_twitter.strOauthVerifier);

                Oauth2_0.CTwitter.CTwitterAccessTokenInfo2 twAccessToken2 = new Oauth2_0.CTwitter.CTwitterAccessTokenInfo2();
                twAccessToken2.SetAccessToken(m_twitter.strAccessToken);
                twAccessToken2.SetAccessTokenSecret(m_twitter.strAccessTokenSecret);
                twAccessToken2.SetUserId(m_twitter.strUserId);
                twAccessToken2.SetScreenName(m_twitter.strScreenName);

                error = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Oauth2_0.CTwitter.StartTwitterUploadPhoto(pUploader, twInfo, twAccessToken2, upinfo, out_string_output, ref nStringLen);
            }

            return error;
        }

        ///<summary>
        ///設定任務列表狀態回傳功能。
        ///</summary>
        public void SetTaskListStatusCallback(SharedSDKParam.TASK_LIST_STATUS_CALLBACK_FUNC _callback)
        {
            // Replaces any earlier callback; passing null stops all notifications, since each call
            // site checks for null.
            m_cbTaskList = _callback;
        }
    }
}
