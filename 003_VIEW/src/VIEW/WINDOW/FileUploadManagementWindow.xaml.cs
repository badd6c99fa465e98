/*
 * Shows the upload tasks held by a shared view model and turns user actions on a task into
 * SET_TASK_FILE_STATE commands sent to CMgrControllayer. Each command carries a string dictionary
 * with FileName, State (the numeric FILE_UPLOAD_STATE) and Web (the numeric platform). A
 * background thread started in the constructor polls every 500 ms for the task the view model
 * reports as uploading. It asks the control layer for that task's progress and passes dNow and
 * dTotal back to the view model. Public methods let other code add, update, query and remove tasks
 * through the same view model. The window hides when it loses activation and rescales when shown
 * or when display settings change.
 */
namespace VIEW.WINDOW
{
    using HCControlLibrary;
    using MgrControllayer;
    using MgrControllayer.SharedSDKParam;
    using RECentral;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using VIEWMODELS.VIEWMODEL;

    public partial class FileUploadManagementWindow : Window
    {
        /// <summary>
        /// The view model comes from CRecMain.Singleton, so task data lives there rather than in
        /// the window and is shared with other code that reads it.
        /// </summary>
        private VIEWMODELS.VIEWMODEL.FileUploadManagementViewModel m_vmFileUploadManagementViewModel = RECentral.CRecMain.Singleton.vmFileUploadManagment;
        /// <summary>
        /// Polling thread: created and started in the constructor, aborted and cleared in
        /// Window_Unloaded.
        /// </summary>
        private Thread m_CheckStatusThread;

        public FileUploadManagementWindow()
        {
            this.InitializeComponent();
            base.DataContext = this.m_vmFileUploadManagementViewModel;
            // Polling starts at construction, before the window is shown, and keeps running while
            // the window is hidden.
            this.m_CheckStatusThread = new Thread(new ThreadStart(this.CheckUploadProgressProc));
            this.m_CheckStatusThread.Start();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Rescaling happens only when dZoomSize is at most 1; for example, 1.5 skips it and
            // 1.0 rescales.
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout, true, false);
            }
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Hiding instead of closing keeps the window, its polling thread and its event
            // subscription alive, so a click elsewhere only dismisses it.
            base.Hide();
        }

        public void ClearTaskSelection()
        {
            this.UploadTaskList.SelectedIndex = -1;
        }

        public void AddUploadTask(GARVIDEX_SHARED_WEB _platform, string _filename, long _filesize, FILE_UPLOAD_STATE _nState, GARVIDEX_FILE_UPLOAD_ERROR _error)
        {
            this.m_vmFileUploadManagementViewModel.AddUploadTask(_platform, _filename, _filesize, _nState, _error);
        }

        /// <summary>
        /// If no error is given, emError is -1 cast to the enum, and the view model receives it
        /// unchanged.
        /// </summary>
        public void UpdateUploadTaskState(GARVIDEX_SHARED_WEB _platform, string _filename, FILE_UPLOAD_STATE _nState, GARVIDEX_FILE_UPLOAD_ERROR emError = (GARVIDEX_FILE_UPLOAD_ERROR)(-1))
        {
            this.m_vmFileUploadManagementViewModel.UpdateUploadTaskState(_platform, _filename, _nState, emError);
        }

        private void RemoveUploadedTaskButtonClickEvent(object sender, RoutedEventArgs e)
        {
            this.m_vmFileUploadManagementViewModel.RemoveUploadedTask();
        }

        private void StopUploadTaskButtonClickEvent(object sender, RoutedEventArgs e)
        {
            // ContainerFromElement walks up from the clicked button to its ListViewItem, whose
            // Content is that row's task. The cast throws if the button is not inside a list item.
            UploadTask dataContext = ((ListViewItem) this.UploadTaskList.ContainerFromElement((Button) sender)).Content as UploadTask;
            if (dataContext != null)
            {
                Dictionary<string, string> dicTaskState = new Dictionary<string, string>();
                dicTaskState.Add("FileName", dataContext.FileName);
                dicTaskState.Add("State", Convert.ToString((int)FILE_UPLOAD_STATE.STOP));
                dicTaskState.Add("Web", ((int) dataContext.SharedWeb).ToString());
                // Only the command is sent; the row in the view model is not changed here.
                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, dicTaskState, new object[0]);
            }
        }

        private void ReUploadTaskButtonClickEvent(object sender, RoutedEventArgs e)
        {
            UploadTask dataContext = ((ListViewItem) this.UploadTaskList.ContainerFromElement((Button) sender)).Content as UploadTask;
            if (dataContext != null)
            {
                Dictionary<string, string> dicTaskState = new Dictionary<string, string>();
                dicTaskState.Add("FileName", dataContext.FileName);
                // Sending PREPARE as the new state is how a re-upload is requested.
                dicTaskState.Add("State", Convert.ToString((int)FILE_UPLOAD_STATE.PREPARE));
                dicTaskState.Add("Web", ((int) dataContext.SharedWeb).ToString());
                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, dicTaskState, new object[0]);
            }
        }

        private void DeleteUploadTaskButtonClickEvent(object sender, RoutedEventArgs e)
        {
            UploadTask dataContext = ((ListViewItem) this.UploadTaskList.ContainerFromElement((Button) sender)).Content as UploadTask;
            if (dataContext != null)
            {
                Dictionary<string, string> dicTaskState = new Dictionary<string, string>();
                dicTaskState.Add("FileName", dataContext.FileName);
                dicTaskState.Add("State", Convert.ToString((int)FILE_UPLOAD_STATE.REMOVE));
                dicTaskState.Add("Web", ((int) dataContext.SharedWeb).ToString());
                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, dicTaskState, new object[0]);
                // Unlike stop and re-upload, delete also drops the row from the view model at
                // once, after the REMOVE command.
                this.m_vmFileUploadManagementViewModel.RemoveUploadTask(dataContext);
            }
        }

        private void CheckUploadProgressProc()
        {
            // Both are filled through ref by GetUploadingTask on each pass.
            GARVIDEX_SHARED_WEB uploading = 0;
            string strFileName = "";
            // The dictionary is typed as object because GetCommand takes a ref object; dynamic
            // calls reach its Clear, Add and indexer, and it is cleared and reused on every pass.
            object objProgressParam = new Dictionary<string, string>();
            // The loop ends only when the management page sets bTermintateUpload, or when the
            // thread is aborted.
            while (!RECentral.CRecMain.Singleton.vmManagementPage.bTermintateUpload)
            {
                if (this.m_vmFileUploadManagementViewModel.GetUploadingTask(ref strFileName, ref uploading))
                {
                    ((dynamic) objProgressParam).Clear();
                    ((dynamic) objProgressParam).Add("FileName", strFileName);
                    ((dynamic) objProgressParam).Add("Web", ((int) uploading).ToString());
                    // On success the dictionary is expected to hold dNow and dTotal. They are
                    // parsed with the invariant culture, so "1.5" reads as 1.5 under any locale.
                    if (CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_TASK_UPLOAD_PROGRESS, ref objProgressParam, new object[0]))
                    {
                        double dNow = Convert.ToDouble(((dynamic) objProgressParam)["dNow"], CultureInfo.InvariantCulture);
                        double dTotal = Convert.ToDouble(((dynamic) objProgressParam)["dTotal"], CultureInfo.InvariantCulture);
                        // The view model receives the total before the current value.
                        this.m_vmFileUploadManagementViewModel.SetUploadProgress(uploading, strFileName, dTotal, dNow);
                    }
                }
                // The wait applies whether or not a task was uploading, so an idle window still
                // wakes twice a second.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Does the same as the stop button, but for a platform and file name supplied by the
        /// caller.
        /// </summary>
        public void StopUploadTask(GARVIDEX_SHARED_WEB _platform, string _strFilename)
        {
            Dictionary<string, string> dicTaskState = new Dictionary<string, string>();
            dicTaskState.Add("FileName", _strFilename);
            dicTaskState.Add("State", Convert.ToString((int)FILE_UPLOAD_STATE.STOP));
            dicTaskState.Add("Web", ((int) _platform).ToString());
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, dicTaskState, new object[0]);
        }

        public void ReUploadTask(GARVIDEX_SHARED_WEB _platform, string _strFilename)
        {
            Dictionary<string, string> dicTaskState = new Dictionary<string, string>();
            dicTaskState.Add("FileName", _strFilename);
            dicTaskState.Add("State", Convert.ToString((int)FILE_UPLOAD_STATE.PREPARE));
            dicTaskState.Add("Web", ((int) _platform).ToString());
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TASK_FILE_STATE, dicTaskState, new object[0]);
        }

        /// <summary>
        /// The caller's list is filled by the view model; the window adds nothing.
        /// </summary>
        public void GetUploadTaskStatus(string _strFilename, ref List<UploadTask> _rlistTask)
        {
            this.m_vmFileUploadManagementViewModel.GetUploadTaskStatus(_strFilename, ref _rlistTask);
        }

        public void GetUploadTaskStatusBySharedWeb(GARVIDEX_SHARED_WEB _SharedWeb, ref List<UploadTask> _rlistTask)
        {
            this.m_vmFileUploadManagementViewModel.GetUploadTaskBySharedWeb(_SharedWeb, ref _rlistTask);
        }

        public void RemoveUploadTaskStatus(GARVIDEX_SHARED_WEB _platform, string _strFilename)
        {
            this.m_vmFileUploadManagementViewModel.RemoveUploadTask(_platform, _strFilename);
        }

        /// <summary>
        /// The return value and the total written through ref both come straight from the view
        /// model.
        /// </summary>
        public bool GetUploadTotalProcess(ref int _nTotalProcess)
        {
            return this.m_vmFileUploadManagementViewModel.GetUploadTotalProcess(ref _nTotalProcess);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.m_CheckStatusThread != null)
            {
                // Setting the field to null after the abort makes a second call do nothing, which
                // happens when Closed runs this handler after Unloaded.
                this.m_CheckStatusThread.Abort();
                this.m_CheckStatusThread = null;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The null event args are ignored by Window_Unloaded.
            this.Window_Unloaded(sender, null);
            // SystemEvents is static and keeps a reference to each handler, so without this the
            // closed window would stay reachable.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This acts only when the window becomes visible: it refreshes the task list, then
            // applies the same zoom rule as the display-change handler.
            if ((bool) e.NewValue)
            {
                this.m_vmFileUploadManagementViewModel.CheckTaskList();
                if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout, true, false);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
