/*
 * Keeps an observable list of file uploads to web platforms, where a task is found by file name
 * plus platform, and exposes it to the UI. Tasks are added, moved through a fixed set of allowed
 * upload states, given progress figures, and removed one at a time or in bulk once finished. The
 * methods that enumerate or change the list lock one shared object. Adding and removing by name
 * pass the collection change through CRecMain.Singleton.InvokeIfNecessary, while the other methods
 * change the list on the calling thread. After state updates and bulk removal, CheckTaskList
 * recomputes whether the clear button is enabled, and HasNoUploadTask records when the list has
 * emptied.
 */
#region References
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using MgrControllayer;
using SharedSDKParam = MgrControllayer.SharedSDKParam;
using RECentral;
#endregion


namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    ///Connect to upload task list. Extract from CRecMain
    /// </summary>
    public class FileUploadManagementViewModel : ViewModel
    {       
        /// <summary>
        /// The four error flags below are plain stored values with no change notification, and
        /// nothing in this class reads them.
        /// </summary>
        private bool m_bNetworkError = false;
        private bool m_bFacebookbAuthError = false;
        private bool m_bYoutubebAuthError = false;
        private bool m_bTwitterAuthError = false;
        /// <summary>
        /// Starts false to match the empty list; CheckTaskList keeps it in step with finished
        /// tasks.
        /// </summary>
        private bool m_bEnableClearBtn = false;

        /// <summary>
        /// Guards m_taskList and the task fields read and written below, so that an enumeration
        /// here is not broken by a concurrent add or remove made through these methods.
        /// </summary>
        private object lockUploadList = new object();
        private ObservableCollection<UploadTask> m_taskList = new ObservableCollection<UploadTask>();
        public ObservableCollection<UploadTask> taskList
        {
            get { return m_taskList; }
        }

        /// <summary>
        /// Starts true because the list starts empty; each add sets it false, and it goes back to
        /// true only when a removal leaves the list empty.
        /// </summary>
        private bool m_bNoUploadTask = true;

        public FileUploadManagementViewModel()
        {

        }

        /// <summary>
        /// Add upload task to upload list
        /// </summary>
        public void AddUploadTask(SharedSDKParam.GARVIDEX_SHARED_WEB _platform, string _filename, long _filesize, SharedSDKParam.FILE_UPLOAD_STATE _nState,
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR _error)
        {
            // No check is made for an existing task with the same file name and platform, so
            // duplicates can exist and the name-based methods then act on the first match.
            lock (lockUploadList)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    // The state is stored as an int, so every later comparison casts the enum to
                    // int.
                    m_taskList.Add(new UploadTask { FileName = _filename, Progress = 0, SharedWeb = _platform, Error = _error, UploadState = (int)_nState, Bitrate = 0, TotalSize = _filesize });
                });
                this.HasNoUploadTask = false;
            }
        }

        ///<summary>
        /// Remove specify upload task from upload list by _filename and platform
        ///</summary>
        public void RemoveUploadTask(SharedSDKParam.GARVIDEX_SHARED_WEB _platform, string _filename)
        {
            lock (lockUploadList)
            {
                // If no task matches both name and platform, nothing is removed, but the
                // empty-list check below still runs.
                foreach (UploadTask task in m_taskList)
                {
                    if (_filename == task.FileName && _platform == task.SharedWeb)
                    {
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            // The state is set to REMOVE before removal so any holder of this task
                            // object can see it was removed.
                            task.UploadState = (Int32)SharedSDKParam.FILE_UPLOAD_STATE.REMOVE;
                            m_taskList.Remove(task);
                        });
                        // Leaving the loop at once means the enumerator is not advanced after the
                        // collection may have changed, which would throw.
                        break;
                    }
                }
                if (m_taskList.Count == 0)
                {
                    this.HasNoUploadTask = true;
                }
            }
        }

        ///<summary>
        /// Remove the specify upload task from upload list
        ///</summary>
        public void RemoveUploadTask(UploadTask task)
        {
            lock (lockUploadList)
            {
                // Unlike the name-based overload, this one changes the collection directly on the
                // calling thread.
                task.UploadState = (Int32)SharedSDKParam.FILE_UPLOAD_STATE.REMOVE;
                m_taskList.Remove(task);
                if (m_taskList.Count == 0)
                {
                    this.HasNoUploadTask = true;
                }
            }
        }

        ///<summary>
        /// Check whether it is valid state change. To prevent the bug from the status state
        ///</summary>
        bool IsValidStateChange(SharedSDKParam.FILE_UPLOAD_STATE _nOldState, SharedSDKParam.FILE_UPLOAD_STATE _nNewState)
        {
            // Allowed moves are PREPARE to UPLOADING or STOP, UPLOADING to UPLOADFAIL,
            // FINISHUPLOAD or STOP, and STOP or UPLOADFAIL back to PREPARE. Every other pair is
            // rejected, including a state to itself and anything out of FINISHUPLOAD, so UPLOADING
            // to PREPARE returns false.
            bool bValid = false;
            switch (_nOldState)
            {
                case SharedSDKParam.FILE_UPLOAD_STATE.PREPARE:
                    if (SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING == _nNewState ||
                        SharedSDKParam.FILE_UPLOAD_STATE.STOP == _nNewState)
                    {
                        bValid = true;
                    }
                    break;
                case SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING:
                    if (SharedSDKParam.FILE_UPLOAD_STATE.UPLOADFAIL == _nNewState ||
                        SharedSDKParam.FILE_UPLOAD_STATE.FINISHUPLOAD == _nNewState ||
                        SharedSDKParam.FILE_UPLOAD_STATE.STOP == _nNewState)
                    {
                        bValid = true;
                    }
                    break;
                case SharedSDKParam.FILE_UPLOAD_STATE.STOP:
                case SharedSDKParam.FILE_UPLOAD_STATE.UPLOADFAIL:
                    if (SharedSDKParam.FILE_UPLOAD_STATE.PREPARE == _nNewState)
                    {
                        bValid = true;
                    }
                    break;
            }
            return bValid;
        }

        ///<summary>
        /// Tell UI (viewmodel does not know), the state of uploading
        ///</summary>
        public bool HasNoUploadTask
        {
            get { return m_bNoUploadTask; }
            set
            {
                m_bNoUploadTask = value;
                // Unlike bEnableClearBtn, this raises the notification even when the value is
                // unchanged.
                OnPropertyChanged("HasNoUploadTask");
            }
        }

        ///<summary>
        /// Use this function to update upload task state.
        ///</summary>
        public void UpdateUploadTaskState(SharedSDKParam.GARVIDEX_SHARED_WEB _platform, string _filename, SharedSDKParam.FILE_UPLOAD_STATE _nState,
            SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR emError = (SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)(-1))
        {
            // The default error is -1 cast to the enum; it still overwrites the task's Error when
            // the change is accepted.
            lock (lockUploadList)
            {
                foreach (UploadTask task in m_taskList)
                {
                    if (_filename == task.FileName && _platform == task.SharedWeb)
                    {
                        // A rejected change does not end the loop, so the search goes on to any
                        // later task with the same name and platform.
                        if ((IsValidStateChange((SharedSDKParam.FILE_UPLOAD_STATE)task.UploadState, _nState)))
                        {
                            task.Error = emError;
                            task.UploadState = (Int32)_nState;
                            break;
                        }
                    }
                }
                // Runs whether or not any task changed.
                this.CheckTaskList();
            }

        }

        /// <summary>
        /// Remove the task with the uploaded complete state
        /// </summary>
        public void RemoveUploadedTask()
        {
            lock (lockUploadList)
            {
                // Iterating over an array copy lets tasks be removed from the list inside the
                // loop. Only FINISHUPLOAD tasks are removed, and their state is not set to REMOVE.
                foreach (UploadTask task in m_taskList.ToArray())
                {
                    if (task.UploadState == (int)SharedSDKParam.FILE_UPLOAD_STATE.FINISHUPLOAD)
                    {
                        m_taskList.Remove(task);
                    }
                }
                if (m_taskList.Count == 0)
                {
                    this.HasNoUploadTask = true;
                }
                this.CheckTaskList();
            }
        }

        /// <summary>
        /// Get whole process of uploading task.
        /// </summary>
        public bool GetUploadTotalProcess(ref int refTotalProcess)
        {
            // Returns false only for an empty list; otherwise true, even when refTotalProcess is
            // left as it was.
            bool bRet = false;

            lock (lockUploadList)
            {
                if (null != taskList && 0 != taskList.Count)
                {
                    bRet = true;
                    double fTotalUploadedSize = 0;
                    double fTotalSize = 0;
                    // STOP and UPLOADFAIL tasks count toward neither sum.
                    foreach (UploadTask task in taskList)
                    {
                        if (task.UploadState == (int)SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING) // Start
                        {
                            fTotalSize += task.TotalSize;
                            fTotalUploadedSize += task.CurrentUploadSize;
                        }
                        else if (task.UploadState == (int)SharedSDKParam.FILE_UPLOAD_STATE.PREPARE) // Queue
                        {
                            fTotalSize += task.TotalSize;
                        }
                        else if (task.UploadState == (int)SharedSDKParam.FILE_UPLOAD_STATE.FINISHUPLOAD) // Complete
                        {
                            fTotalSize += task.TotalSize;
                            fTotalUploadedSize += task.TotalSize;
                        }
                    }

                    // With nothing uploaded, refTotalProcess is left untouched. Example: UPLOADING
                    // 50 of 200, PREPARE 100, FINISHUPLOAD 100 gives 150 of 400, so 150*100/400 =
                    // 37.5, truncated to 37.
                    if (0 != fTotalUploadedSize)
                    {
                        refTotalProcess = (int)(fTotalUploadedSize * 100 / fTotalSize);
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Get first task with state UPLOADING.
        /// </summary>
        public bool GetUploadingTask(ref string refFilename, ref SharedSDKParam.GARVIDEX_SHARED_WEB refPlatform)
        {
            // Finds the first UPLOADING task in list order; the ref values are left unchanged when
            // none exists.
            bool bRet = false;
            lock (lockUploadList)
            {
                foreach (UploadTask task in taskList)
                {
                    if (task.UploadState == (int)SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING) // state = Start
                    {
                        refFilename = task.FileName;
                        refPlatform = task.SharedWeb;
                        bRet = true;
                        break;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Takes both sizes from the caller, replacing the TotalSize given at add time. Values sent
        /// while a task is not UPLOADING are dropped, and the search goes on to any later matching
        /// task.
        /// </summary>
        public void SetUploadProgress(SharedSDKParam.GARVIDEX_SHARED_WEB _platform, string _filename, double _fTotalSize, double _fCurrentUploadSize)
        {
            lock (lockUploadList)
            {
                foreach (UploadTask task in taskList)
                {
                    if (_filename == task.FileName && _platform == task.SharedWeb)
                    {
                        // Only update the processing bar if state = Processing
                        if (task.UploadState == (Int32)SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING)
                        {
                            task.TotalSize = _fTotalSize;
                            task.CurrentUploadSize = _fCurrentUploadSize;
                            break;
                        }
                    }
                }
            }
        }

        public void GetUploadTaskStatus(string _strFilename, ref List<UploadTask> _rlistTask)
        {
            // Cleared before the lock is taken. Matching is by file name only, across every
            // platform and state, and the list receives the live task objects.
            _rlistTask.Clear();
            lock (lockUploadList)
            {
                foreach (UploadTask task in taskList)
                {
                    if (_strFilename == task.FileName)
                    {
                        _rlistTask.Add(task);
                    }
                }
            }
        }

        public void GetUploadTaskBySharedWeb(SharedSDKParam.GARVIDEX_SHARED_WEB _SharedWeb, ref List<UploadTask> _rlistTask)
        {
            _rlistTask.Clear();
            lock (lockUploadList)
            {
                foreach (UploadTask task in taskList)
                {
                    if (_SharedWeb == task.SharedWeb)
                    {
                        // Only tasks of this platform that are still queued or uploading are
                        // returned.
                        if (task.UploadState == (Int32)SharedSDKParam.FILE_UPLOAD_STATE.PREPARE ||
                            task.UploadState == (Int32)SharedSDKParam.FILE_UPLOAD_STATE.UPLOADING)
                        {
                            _rlistTask.Add(task);
                        }
                    }
                }
            }
        }

        public bool NetworkError
        {
            get { return this.m_bNetworkError; }
            set { this.m_bNetworkError = value; }
        }

        public bool FacebookAuthError
        {
            get { return this.m_bFacebookbAuthError; }
            set { this.m_bFacebookbAuthError = value; }
        }
        
        public bool YoutubeAuthError
        {
            get { return this.m_bYoutubebAuthError; }
            set { this.m_bYoutubebAuthError = value; }
        }

        public bool TwitterAuthError
        {
            get { return this.m_bTwitterAuthError; }
            set { this.m_bTwitterAuthError = value; }
        }

        public bool bEnableClearBtn
        {
            get { return m_bEnableClearBtn; }
            set
            {
                // Skipping an unchanged value avoids a redundant property notification.
                if (value == m_bEnableClearBtn)
                {
                    return;
                }
                m_bEnableClearBtn = value;
                OnPropertyChanged("bEnableClearBtn");
            }
        }

        /// <summary>
        /// Takes no lock itself; the callers in this class call it while holding lockUploadList.
        /// </summary>
        public void CheckTaskList()
        {
            // The clear button is enabled exactly when at least one task is FINISHUPLOAD, which is
            // the set RemoveUploadedTask deletes.
            if (m_taskList.Where(task => task.UploadState == (int)SharedSDKParam.FILE_UPLOAD_STATE.FINISHUPLOAD).Count() > 0)
            {
                bEnableClearBtn = true;
            }
            else
            {
                bEnableClearBtn = false;
            }
        }
    }
}
