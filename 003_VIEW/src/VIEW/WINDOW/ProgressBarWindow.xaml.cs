/*
 * Shows a small draggable progress window that works in two modes. The enum constructor only puts
 * a localized database-action message into the shared progress-bar view model. The view-model
 * constructor sets up live-edit export tracking: it binds the view model, subscribes to the
 * export-finished and TS-finished events, and shows a text line that a timer refreshes with the
 * percent and profile position. Export steps chain through the two event handlers. Each handler
 * issues START_LIVE_EDITING and, while profiles remain in the shared export list, another
 * LIVEEDIT_EXPORTING, until the list is empty and the window closes. Unloading disposes the timer
 * and drops both subscriptions.
 */
using RECentral;
using System;
using VIEWMODELS.VIEWMODEL;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Controllayer;
using System.Collections.Generic;
using InfoTracker;

namespace VIEW.WINDOW
{
    /// <summary>
    /// ProgressBarWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ProgressBarWindow : Window
    {
        public enum DataBaseAction
        {
            ADD,
            MOVE,
            COPY,
            REMOVE
        }

        private Timer m_tCheckLiveEditExport; //for check Live Edit TS file created or not
        protected object m_objlocker = new object();
        /// <summary>
        /// Read once when the window is constructed, so the shown total stays fixed while the
        /// shared export list shrinks; it is the denominator in the progress text.
        /// </summary>
        private int m_nLiveExportTotal = CRecMain.Singleton.vmLiveEditExportProgressBar.nLiveEditProfileTotal;

        /// <summary>
        /// [for 3 step progress bar]
        /// </summary>
        private VIEWMODELS.VIEWMODEL.ProgressBarWindowViewModel m_vmLiveEditProgressBar;
        /// <summary>
        /// Used for database work: no events are registered and m_vmLiveEditProgressBar stays null,
        /// so Window_Loaded starts no polling timer. An action with no matching resource leaves the
        /// message null.
        /// </summary>
        public ProgressBarWindow(DataBaseAction emAct)
        {
            InitializeComponent();
            switch (emAct)
            {
                case DataBaseAction.ADD:
                    CRecMain.Singleton.GetViewModelManager().vmProgressBarWindow.strProgressBarMsg = TryFindResource("LAB_DATABASE_ADD") as string;
                    break;

                case DataBaseAction.COPY:
                    CRecMain.Singleton.GetViewModelManager().vmProgressBarWindow.strProgressBarMsg = TryFindResource("LAB_DATABASE_COPY") as string;
                    break;

                case DataBaseAction.MOVE:
                    CRecMain.Singleton.GetViewModelManager().vmProgressBarWindow.strProgressBarMsg = TryFindResource("LAB_DATABASE_MOVE") as string;
                    break;

                case DataBaseAction.REMOVE:
                    CRecMain.Singleton.GetViewModelManager().vmProgressBarWindow.strProgressBarMsg = TryFindResource("LAB_DATABASE_REMOVE") as string;
                    break;
            }

        }

        /// <summary>
        /// [for 3 step progress bar]
        /// </summary>
        /// <param name="vmProgressBarWnd"></param>
        public ProgressBarWindow(ProgressBarWindowViewModel vmProgressBarWnd)
        {
            InitializeComponent();
            if (vmProgressBarWnd != null)
            {
                this.DataContext = vmProgressBarWnd;

                // Both subscriptions are undone in OnWindowUnloadedEvent.
                CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, OnLiveEditExportFinish);
                CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.EVENT_LIVEEDITPROGRESS_OK, OnLiveEditExportTSFinish);

                m_vmLiveEditProgressBar = vmProgressBarWnd;
                LiveEditText.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The lock and the pause stop a slow query from overlapping
        /// the next tick. At the end the timer is re-armed as a one-shot 100 ms later, so after the
        /// first tick the 500 ms period set in Window_Loaded no longer applies.
        /// </summary>
        public void TimerCallback_Check_LiveEditExport(object State)
        {
            lock (m_objlocker)
            {
                if (m_tCheckLiveEditExport != null)
                {
                    m_tCheckLiveEditExport.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                }
                string deviceName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                if (!string.IsNullOrEmpty(deviceName))
                {
                    Dictionary<string, uint> deviceInfo = new Dictionary<string, uint>();
                    deviceInfo.Add(deviceName, 0);
                    dynamic param = deviceInfo;
                    // The device name keys the dictionary passed by ref, and the progress for that
                    // device is read back from the same key. A failed command is only logged.
                    bool bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_RECORD_PROGRESS, ref param);
                    if (!bRet)
                    {
                        CAVerDebug.Log("[GetCommand][GET_RECORD_PROGRESS] is FAILD");
                    }

                    m_vmLiveEditProgressBar.nProgressBarValue = (int)param[deviceName];

                    // Worked example: a total of 3 with 1 profile still queued gives position 2,
                    // and progress 40 renders as "40%  2/3".
                    int nExportIdx_Show = m_nLiveExportTotal - CRecMain.Singleton.vmLiveEditExportProgressBar.listExportProfile.Count;
                    string strContent = string.Format("{0}%  {1}/{2}", m_vmLiveEditProgressBar.nProgressBarValue.ToString(), nExportIdx_Show.ToString(), m_nLiveExportTotal);

                    // The TextBlock belongs to the UI thread, so the update is marshalled there.
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        LiveEditText.Text = strContent;
                    });
                }
                // Skipped once the unload handler has disposed and nulled the timer, which ends
                // polling. The timer is also re-armed when no device name is found, so polling
                // keeps trying.
                if (m_tCheckLiveEditExport != null)
                {
                    m_tCheckLiveEditExport.Change(100, 0);
                }
            }
        }

        /// <summary>
        /// Handles the TS-created event from the graph layer. It re-enters live-edit state with 0,
        /// then either starts exporting the next queued profile or, with an empty list, posts
        /// LIVEEDIT_EXPORT_FINISH, which OnLiveEditExportFinish picks up.
        /// </summary>
        private void OnLiveEditExportTSFinish(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                bRet = CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 0);
                if (!bRet)
                {
                    CAVerDebug.Log("ChangeState to LiveEdit is Fail.");
                }

                int nListCount = CRecMain.Singleton.vmLiveEditExportProgressBar.listExportProfile.Count;
                if (nListCount > 0)
                {
                    LIVE_EDIT_PARAM param = new LIVE_EDIT_PARAM();
                    param.nCommandMode = 0;
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING, param);
                }
                else if (nListCount == 0)
                {
                    CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, null);
                }

                CAVerDebug.Log("-");
            });
        }

        /// <summary>
        /// Uses the same chaining as the TS handler but without UI-thread marshalling. With an
        /// empty list it ends the sequence by closing the window.
        /// </summary>
        private void OnLiveEditExportFinish(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            // Blocks the calling thread for half a second before the list is checked.
            System.Threading.Thread.Sleep(500); // for 3 step progress bar

            int nListCount = CRecMain.Singleton.vmLiveEditExportProgressBar.listExportProfile.Count;
            if (nListCount > 0)
            {
                bool bRet = CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 0);
                if (!bRet)
                {
                    CAVerDebug.Log("LiveEdit Fail.");
                }
                LIVE_EDIT_PARAM param = new LIVE_EDIT_PARAM();
                param.nCommandMode = 0;
                bRet = CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING, param);
            }
            else
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, 0);
                Close();
            }

            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Stops polling first, then drops both subscriptions taken in the view-model constructor.
        /// </summary>
        private void OnWindowUnloadedEvent(object sender, RoutedEventArgs e)
        {
            if (m_tCheckLiveEditExport != null)
            {
                m_tCheckLiveEditExport.Dispose();
                m_tCheckLiveEditExport = null;
            }

            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, OnLiveEditExportFinish);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.EVENT_LIVEEDITPROGRESS_OK, OnLiveEditExportTSFinish);

            this.CommandBindings.Clear();
        }

        /// <summary>
        /// Lets the user drag the window from any point that raises this event.
        /// </summary>
        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DragMove();
            }
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Sends -1 instead of the 0 used after a finished export, then closes; the unload
            // handler does the cleanup.
            CRecMain.Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING, -1);
            Close();
        }

        /// <summary>
        /// Issues the first LIVEEDIT_EXPORTING with mode 0 whichever constructor was used. The
        /// timer is created only in live-edit mode; it fires at once and then every 500 ms until
        /// its callback turns it into a 100 ms one-shot.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LIVE_EDIT_PARAM liveparam = new LIVE_EDIT_PARAM();
            liveparam.nCommandMode = 0;
            CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING, liveparam);

            if (m_tCheckLiveEditExport == null && m_vmLiveEditProgressBar != null)
            {
                //for check Live Edit TS file created or not
                m_tCheckLiveEditExport = new Timer(TimerCallback_Check_LiveEditExport, null, 0, 500);
            }
        }
    }
}
