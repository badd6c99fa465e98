/*
 * Keeps one shared set of device, signal, recording and storage flags and turns them into
 * on-screen warnings and message windows. Most property setters store a changed value and signal
 * an auto-reset event. A background thread started by the constructor waits on that event and lets
 * further signals settle until 200 ms pass without one. It then runs one prioritized pass that
 * shows at most one warning, in either the preview control or the functional dialog, and hides the
 * others on the UI thread. bProcessing bypasses that thread and drives the waiting window
 * directly, while the public Show...Message methods read the same flags and the current graph
 * action to pick titles, texts and buttons. A delayed hide thread clears the functional-message
 * flag, and every refresh pass cancels any such thread still pending.
 */
namespace RECentral
{
    using DorteRo.UTIL;
    using Controllayer.REGISTRY.CONSTANCES;
    using RECentral.REGISTRY;
    using VIEW.MESSAGE;
    using VIEW.USER_CONTROL;
    using VIEW.WINDOW;
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// Reached only through Singleton; callers write the warning state into its fields and the
    /// refresh thread reads it.
    /// </summary>
    public class MessageManager
    {
        /// <summary>
        /// The default NONE picks the generic placement branch in RefreshFunctionalWarningPosition
        /// until a mode is set.
        /// </summary>
        private UI_MODE m_enumUiMode = UI_MODE.NONE;
        /// <summary>
        /// BACK_LIVE1 and BACK_LIVE2 here steer both the message choice and the functional dialog
        /// offsets.
        /// </summary>
        private Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_PICTURE_BACK m_enumCaptureMode;
        /// <summary>
        /// Starts true, as do bNetWorkUp and bFolderExist, so no missing-device, network or folder
        /// warning appears until a caller reports otherwise.
        /// </summary>
        private bool m_bDeviceExist = true;
        private bool m_bDeviceIsOccupied;
        private bool m_bRecording = false;
        private bool m_bHDCP = false;
        private bool m_bCopp = false;
        private bool m_bFolderExist = true;
        private bool m_bDiskFull;
        private bool m_bNetWorkUp = true;
        private long m_lOccupiedErrorCode;
        private bool m_bScreenCapture;
        private bool m_bProcessing;
        /// <summary>
        /// Gates the functional-dialog warnings (HDCP, disk full, missing folder in BACK_LIVE1) and
        /// the signal-while-recording warning; the delayed hide thread sets it back to false.
        /// </summary>
        private bool m_bFunctionalMessageVisible;
        private Controllayer.SIGNAL_STATE m_SignalState = Controllayer.SIGNAL_STATE.SIGNALSTATE_NORMAL;
        /// <summary>
        /// Every branch of RefreshMessageStatus hides this dialog, and OnFileSelected forwards
        /// subscriptions to it.
        /// </summary>
        private ChangeFolderWarningMessage m_ChangeFolderDialog = new ChangeFolderWarningMessage(false, false);
        private FunctionalButtonWarningMessage m_FunctionalWarningDialog = new FunctionalButtonWarningMessage();
        private PreviewWarningMessage m_PreviewWarningMessage = new PreviewWarningMessage();
        /// <summary>
        /// The waiting window is rebuilt by ShowGlobalMessageWindow, which closes and replaces it
        /// on every bProcessing change.
        /// </summary>
        private MessageWindow m_MessageWindow;
        /// <summary>
        /// Assigned by ShowEndingTailMessage; CloseEndingTailMessage closes it but does not clear
        /// the field.
        /// </summary>
        private MessageWindow m_EndingTailMessageWindow;
        private Thread m_CheckStatusThread;
        /// <summary>
        /// Auto-reset: one Set wakes the refresh thread once, and several Sets made before it waits
        /// again collapse into a single pass.
        /// </summary>
        private AutoResetEvent m_newStatusEvent = new AutoResetEvent(false);
        /// <summary>
        /// Created by the static initializer, so the refresh thread starts the first time the type
        /// is used.
        /// </summary>
        private static MessageManager s_instance = new MessageManager();
        /// <summary>
        /// Guarded by m_hideThreadLock; StartHideThread replaces it and StopHideThread aborts it.
        /// </summary>
        private volatile Thread m_hideFunctionalWarningMessageThread = null;
        private object m_hideThreadLock = new object();

        internal MessageManager()
        {
            // The thread is background so it does not keep the process alive; it loops for the
            // process lifetime with no stop signal.
            m_CheckStatusThread = new Thread(RefreshMessageThreadHandler);
            m_CheckStatusThread.IsBackground = true;
            m_CheckStatusThread.Start();
        }

        internal static MessageManager Singleton
        {
            get { return s_instance; }
        }

        #region Public Funcitons

        /// <summary>
        /// Schedules bFunctionalMessageVisible to turn false after nDelaySeconds (the default 3
        /// sleeps 3000 ms), which then triggers a refresh. Any refresh pass that runs before the
        /// delay ends cancels the hide.
        /// </summary>
        internal void HideFunctionalMessage(int nDelaySeconds = 3)
        {
            StartHideThread(nDelaySeconds);
        }

        #endregion

        #region Public Properties

        internal Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_PICTURE_BACK enumCaptureMode
        {
            get { return m_enumCaptureMode; }
            set
            {
                // Like the other flag setters below, an unchanged value returns early so repeated
                // reports do not wake the refresh thread; only a real change signals it.
                if (m_enumCaptureMode == value)
                {
                    return;
                }
                m_enumCaptureMode = value;
                m_newStatusEvent.Set();
            }
        }

        internal UI_MODE enumUiMode
        {
            get { return m_enumUiMode; }
            set
            {
                if (m_enumUiMode == value)
                {
                    return;
                }
                m_enumUiMode = value;
                m_newStatusEvent.Set();
            }
        }

        internal bool bDeviceExist
        {
            get { return m_bDeviceExist; }
            set
            {
                if (m_bDeviceExist == value)
                {
                    return;
                }
                m_bDeviceExist = value;
                m_newStatusEvent.Set();
            }
        }
        internal bool bNetWorkUp
        {
            get { return m_bNetWorkUp; }
            set
            {
                if (m_bNetWorkUp == value)
                {
                    return;
                }
                m_bNetWorkUp = value;
                m_newStatusEvent.Set();
            }
        }

        internal bool bDeviceIsOccupied
        {
            get { return m_bDeviceIsOccupied; }
            set
            {
                // Occupied only takes effect when the device exists, because a missing device is
                // checked first in RefreshMessageStatus.
                if (value == m_bDeviceIsOccupied)
                {
                    return;
                }
                m_bDeviceIsOccupied = value;
                m_newStatusEvent.Set();
            }
        }

        internal long lOccupiedErrorCode
        {
            get { return m_lOccupiedErrorCode; }
            // This setter does not signal the refresh event. A new code is read only when the
            // occupied branch runs on a later pass triggered by another change or by RefreshMsg.
            set
            {
                if (m_lOccupiedErrorCode == value)
                {
                    return;
                }
                m_lOccupiedErrorCode = value;
            }
        }

        internal bool bRecording
        {
            get { return m_bRecording; }
            set
            {
                if (m_bRecording == value)
                {
                    return;
                }
                m_bRecording = value;
                m_newStatusEvent.Set();
            }
        }
        internal bool bHDCP
        {
            get { return m_bHDCP; }
            set
            {
                if (m_bHDCP == value)
                {
                    return;
                }
                m_bHDCP = value;
                m_newStatusEvent.Set();
            }
        }
        internal bool bCopp
        {
            get { return m_bCopp; }
            set
            {
                if (m_bCopp == value)
                {
                    return;
                }
                m_bCopp = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Read both by the refresh pass and by ShowPathDisappearMessage, which shows nothing while
        /// it is true.
        /// </summary>
        internal bool bFolderExist
        {
            get { return m_bFolderExist; }
            set
            {
                if (m_bFolderExist == value)
                {
                    return;
                }
                m_bFolderExist = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// ShowPathIsFullMessage shows nothing unless this is true; the refresh pass uses it only
        /// together with bFunctionalMessageVisible.
        /// </summary>
        internal bool bDiskFull
        {
            get { return m_bDiskFull; }
            set
            {
                if (value == m_bDiskFull)
                {
                    return;
                }
                m_bDiskFull = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Subscriptions go straight to the change-folder dialog, so handlers receive that dialog's
        /// FileChangedEventArgs.
        /// </summary>
        internal event EventHandler<FileChangedEventArgs> OnFileSelected
        {
            add { m_ChangeFolderDialog.OnFileSelected += value; }
            remove { m_ChangeFolderDialog.OnFileSelected -= value; }
        }

        /// <summary>
        /// While true it outranks every signal, network and storage warning; only device and
        /// signal-while-recording warnings come first.
        /// </summary>
        internal bool bScreenCapture
        {
            get { return m_bScreenCapture; }
            set
            {
                if (value == m_bScreenCapture)
                {
                    return;
                }
                m_bScreenCapture = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Unlike the other flags, a change calls ShowGlobalMessageWindow at once instead of
        /// waiting for the debounced refresh; turning it false closes the waiting window.
        /// </summary>
        internal bool bProcessing
        {
            get { return m_bProcessing; }
            set
            {
                if (value == m_bProcessing)
                {
                    return;
                }
                m_bProcessing = value;
                ShowGlobalMessageWindow();
            }
        }

        /// <summary>
        /// Forces a refresh pass without a state change, for example after lOccupiedErrorCode
        /// changed, since its setter does not signal.
        /// </summary>
        public void RefreshMsg()
        {
            m_newStatusEvent.Set();
        }

        /// <summary>
        /// Plain auto-property that signals nothing. The waiting window and the dialogs read it
        /// when building their text, and ShowGlobalMessageWindow resets it to START_BLANK when
        /// processing ends.
        /// </summary>
        internal DEVMGR_GRAPH_ACTION enumGraphAction { get; set; }

        /// <summary>
        /// Normal is the default; any other value can raise a warning, and which one depends on
        /// recording, screen capture and the specific state.
        /// </summary>
        internal Controllayer.SIGNAL_STATE SignalState
        {
            get { return m_SignalState; }
            set
            {
                if (m_SignalState == value)
                {
                    return;
                }
                m_SignalState = value;
                m_newStatusEvent.Set();
            }
        }

        internal bool bFunctionalMessageVisible
        {
            get { return m_bFunctionalMessageVisible; }
            // This setter signals on every write, even an unchanged value, so the hide thread's
            // write always leads to a pass.
            set
            {
                m_bFunctionalMessageVisible = value;
                m_newStatusEvent.Set();
            }
        }

        internal PreviewWarningMessage PreviewWarningMessage
        {
            get { return m_PreviewWarningMessage; }
            // The old control is hidden before it is replaced. Assigning null clears it without a
            // refresh, and while it is null RefreshMessageStatus changes no window at all.
            set
            {
                if (m_PreviewWarningMessage != null)
                {
                    m_PreviewWarningMessage.Hide();
                }
                if (value == null)
                {
                    m_PreviewWarningMessage = null;
                    return;
                }
                m_PreviewWarningMessage = value;
                m_newStatusEvent.Set();
            }
        }

        #endregion

        /// <summary>
        /// Places the change-folder dialog 49 px from the right and 150 px from the bottom of the
        /// main window; when maximized the origin is 0,0 instead of the window's Left/Top. For
        /// example, Left 100, Width 1000 and dialog Width 400 give 100 + 1000 - 400 - 49 = 651.
        /// </summary>
        private void RefreshChangeFolderDialogPosition()
        {
            double nX = Application.Current.MainWindow.Left;
            double nY = Application.Current.MainWindow.Top;
            if (CRecMain.Singleton.vmRecMainWindow.CurWinState == WindowState.Maximized)
            {
                nX = 0;
                nY = 0;
            }
            m_ChangeFolderDialog.Left = nX + Application.Current.MainWindow.Width - m_ChangeFolderDialog.Width - 49;
            m_ChangeFolderDialog.Top = nY + Application.Current.MainWindow.Height - m_ChangeFolderDialog.Height - 150;

        }

        /// <summary>
        /// Anchors the functional dialog to the bottom-right of the main window, or of the EVR
        /// video window in FULLSCREEN, using margins per mode. It returns without moving the dialog
        /// when the capture page has no EVR window.
        /// </summary>
        private void RefreshFunctionalWarningPosition()
        {
            Window nWindow;
            nWindow = Application.Current.MainWindow;

            VIEW.WINDOW.CEVRWindow nEVRWindow = CRecMain.Singleton.vmCapturePage.EVRWindow;

            if (nEVRWindow == null)
            {
                return;
            }

            double nX = Application.Current.MainWindow.Left;
            double nY = Application.Current.MainWindow.Top;

            // The main window's Left/Top read above are overwritten. Outside fullscreen the dialog
            // is placed from origin 0,0 plus the window size.
            nX = 0;
            nY = 0;

            //In this case, MessageManager show on fullscreen mode
            if (CRecMain.Singleton.vmEVRWindow.eUiMode == UI_MODE.FULLSCREEN)
            {
                Screen nScreen = Screen.FromWindow(nEVRWindow);
                Rectangle objRect = nScreen.WorkingArea;

                nY = DpiTransfer.RevertToY(objRect.Top, nEVRWindow);
                nX = DpiTransfer.RevertToX(objRect.Left, nEVRWindow);
            }

            // Switches on this manager's enumUiMode, not the EVR view model's mode checked above.
            // Example for SIMPLE without BACK_LIVE2: a 1280 x 720 window and a 300 x 80 dialog
            // give Left = 0 + 1280 - 300 - 38 = 942 and Top = 0 + 720 - 80 - 216 = 424.
            switch (enumUiMode)
            {
                case UI_MODE.SIMPLE:
                    if (enumCaptureMode == GARVIDEX_DEVICE_PICTURE_BACK.BACK_LIVE2)
                    {
                        m_FunctionalWarningDialog.Left = nX + nWindow.Width - m_FunctionalWarningDialog.Width - 47;
                        m_FunctionalWarningDialog.Top = nY + nWindow.Height - m_FunctionalWarningDialog.Height - 258;
                    }
                    else
                    {
                        m_FunctionalWarningDialog.Left = nX + nWindow.Width - m_FunctionalWarningDialog.Width - 38;
                        m_FunctionalWarningDialog.Top = nY + nWindow.Height - m_FunctionalWarningDialog.Height - 216;
                    }
                    break;
                case UI_MODE.REAL_SIMPLE:
                    if (enumCaptureMode == GARVIDEX_DEVICE_PICTURE_BACK.BACK_LIVE2)
                    {
                        m_FunctionalWarningDialog.Left = nX + nWindow.Width - m_FunctionalWarningDialog.Width - 47;
                        m_FunctionalWarningDialog.Top = nY + nWindow.Height - m_FunctionalWarningDialog.Height - 92;
                    }
                    else
                    {
                        m_FunctionalWarningDialog.Left = nX + nWindow.Width - m_FunctionalWarningDialog.Width - 36;
                        m_FunctionalWarningDialog.Top = nY + nWindow.Height - m_FunctionalWarningDialog.Height - 45;
                    }
                    break;
                // Uses the EVR window's size here because in fullscreen the dialog sits over the
                // video window.
                case UI_MODE.FULLSCREEN:
                    if (enumCaptureMode == GARVIDEX_DEVICE_PICTURE_BACK.BACK_LIVE2)
                    {
                        m_FunctionalWarningDialog.Left = nX + nEVRWindow.Width - m_FunctionalWarningDialog.Width - 34;
                        m_FunctionalWarningDialog.Top = nY + nEVRWindow.Height - m_FunctionalWarningDialog.Height - 80;
                    }
                    else
                    {
                        m_FunctionalWarningDialog.Left = nX + nEVRWindow.Width - m_FunctionalWarningDialog.Width - 34;
                        m_FunctionalWarningDialog.Top = nY + nEVRWindow.Height - m_FunctionalWarningDialog.Height - 45;
                    }
                    break;
                case UI_MODE.NONE:
                default:
                    m_FunctionalWarningDialog.Left = nX + nWindow.Width - m_FunctionalWarningDialog.Width - 37;
                    m_FunctionalWarningDialog.Top = nY + nWindow.Height - m_FunctionalWarningDialog.Height - 150;
                    break;
            }
            // Turning Topmost on and then off raises the dialog above other windows once without
            // leaving it permanently topmost.
            m_FunctionalWarningDialog.Topmost = true;
            m_FunctionalWarningDialog.Topmost = false;
        }

        /// <summary>
        /// Rebuilds the waiting window from m_bProcessing on the UI thread via InvokeIfNecessary.
        /// Any existing window is closed first, and a new buttonless, non-modal window is shown
        /// only while processing.
        /// </summary>
        private void ShowGlobalMessageWindow()
        {
            InfoTracker.CAVerDebug.Log("[ShowWaitingMessage] +", new object[0]);
            CRecMain.Singleton.InvokeIfNecessary(false, delegate
            {
                InfoTracker.CAVerDebug.Log("[ShowWaitingMessage] UI Thread +", new object[0]);
                if (m_MessageWindow != null)
                {
                    m_MessageWindow.Close();
                    m_MessageWindow = null;
                }
                // Processing has ended, so enumGraphAction is reset to START_BLANK and later
                // message choices do not reuse the finished action.
                if (!m_bProcessing)
                {
                    enumGraphAction = DEVMGR_GRAPH_ACTION.START_BLANK;
                    return;
                }
                InfoTracker.CAVerDebug.Log("[ShowWaitingMessage] Find other {0} window +", Application.Current.MainWindow.OwnedWindows.Count);
                // If any MessageWindow already belongs to the main window, such as an open device
                // or path dialog, no waiting window is added and m_MessageWindow stays null.
                foreach (Window obj in Application.Current.MainWindow.OwnedWindows)
                {
                    if (obj.GetType().Equals(typeof(MessageWindow)))
                    {
                        // MessageWindow already exist.
                        return;
                    }
                }
                InfoTracker.CAVerDebug.Log("[ShowWaitingMessage] Find other window -", new object[0]);

                // The window is created before its text is chosen, so the default branch below may
                // discard it unshown.
                m_MessageWindow = new MessageWindow(MessageWindow.MessageType.INFO);
                switch (enumGraphAction)
                {
                    case DEVMGR_GRAPH_ACTION.START_RECORD:
                        m_MessageWindow.SetMessageContent(Application.Current.MainWindow.TryFindResource("LAB_SWITCHTO_RECORD") as string, "");
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAM:
                        m_MessageWindow.SetMessageContent(Application.Current.MainWindow.TryFindResource("LAB_SWITCHTO_STREAM") as string, "");
                        break;
                    default:
                        // Other actions show a message only for live editing. Otherwise
                        // bProcessing is cleared, and because that changes it from true the setter
                        // re-enters this method, which closes the unshown window and sets
                        // START_BLANK.
                        if (GARVIDEX_DEVICE_PICTURE_BACK.BACK_LIVE2 == enumCaptureMode || DEVMGR_GRAPH_ACTION.START_LIVEEDITING == enumGraphAction)
                        {
                            m_MessageWindow.SetMessageContent(Application.Current.MainWindow.TryFindResource("LAB_SWITCHTO_LIVEEDIT") as string, "");
                        }
                        else
                        {
                            bProcessing = false;
                            return;
                        }
                        break;
                }
                // No buttons are configured; the next bProcessing change closes this window
                // through the code above.
                m_MessageWindow.SetBtn(MessageWindow.ButtonNum.ZERO, "", "", "");
                m_MessageWindow.Owner = Application.Current.MainWindow;
                m_MessageWindow.Show();
                InfoTracker.CAVerDebug.Log("[ShowWaitingMessage] UI Thread -", new object[0]);
            });
            InfoTracker.CAVerDebug.Log("[ShowWaitingMessage] -", new object[0]);
        }

        /// <summary>
        /// Builds and shows a non-modal, topmost window that uses the ending message as both title
        /// and body. It creates WPF windows directly without InvokeIfNecessary, so it has to be
        /// called on the UI thread.
        /// </summary>
        public void ShowEndingTailMessage()
        {
            m_EndingTailMessageWindow = new MessageWindow(MessageWindow.MessageType.INFO);
            m_EndingTailMessageWindow.SetTitle(Application.Current.MainWindow.TryFindResource("LAB_ENDING_MSG") as string);
            m_EndingTailMessageWindow.SetMessageContent(Application.Current.MainWindow.TryFindResource("LAB_ENDING_MSG") as string, "");
            m_EndingTailMessageWindow.SetBtn(MessageWindow.ButtonNum.ZERO, "", "", "");
            m_EndingTailMessageWindow.Owner = Application.Current.MainWindow;
            m_EndingTailMessageWindow.Topmost = true;
            m_EndingTailMessageWindow.Show();
        }

        /// <summary>
        /// Does nothing when no ending window was ever shown.
        /// </summary>
        public void CloseEndingTailMessage()
        {
            if (m_EndingTailMessageWindow != null)
            {
                m_EndingTailMessageWindow.Close();
            }
        }

        /// <summary>
        /// Shows a modal one-button notice only when bDeviceExist is false; the title reflects what
        /// was running and the body depends on the device model.
        /// </summary>
        public void ShowDeviceDisappearMessage()
        {
            if (bDeviceExist)
            {
                // Device exist
                return;
            }

            CRecMain.Singleton.InvokeIfNecessary(false, delegate
            {
                MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.INFO);

                switch (enumGraphAction)
                {
                    case DEVMGR_GRAPH_ACTION.START_RECORD:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_STOP_RECORD"));
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAM:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_STOP_STREAM"));
                        break;
                    default:
                        // For actions other than record and stream: BACK_LIVE2 or live editing
                        // gives the live-editing title, while BACK_LIVE1 or any action except
                        // NONE_GRAPH_ACTION gives the unplugged title. With no action and neither
                        // capture mode, nothing is shown. For example, START_SNAPSHOT in
                        // BACK_LIVE2 picks the live-editing title.
                        if (GARVIDEX_DEVICE_PICTURE_BACK.BACK_LIVE2 == enumCaptureMode || DEVMGR_GRAPH_ACTION.START_LIVEEDITING == enumGraphAction)
                        {
                            messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_STOP_LIVEEDITING"));
                        }
                        else if (GARVIDEX_DEVICE_PICTURE_BACK.BACK_LIVE1 == enumCaptureMode || DEVMGR_GRAPH_ACTION.NONE_GRAPH_ACTION != enumGraphAction)
                        {
                            messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_DEV_UNPLUGGED"));
                        }
                        else
                        {
                            return;
                        }
                        break;
                }

                // The current device's display name is checked against GC510 to choose between two
                // body texts.
                if (DevInfoTabControl.IsCurrectDevice(CRecMain.Singleton.DeviceManager.CurDevDisplayName, "GC510"))
                {
                    messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_MSG_CHECK_DEVICE"));
                }
                else
                {
                    messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CHECK_DEVICE_EXIST"));
                }

                messageWindow.SetBtn(MessageWindow.ButtonNum.ONE, CRecMain.Singleton.GetResource("LAB_OK"), "", "");
                messageWindow.Owner = Application.Current.MainWindow;
                // ShowDialogEx blocks this delegate until the user closes the dialog; its result
                // is not used.
                messageWindow.ShowDialogEx();
            });
        }

        /// <summary>
        /// Modal notice shown only when bFolderExist is false. The graph action picks the title,
        /// body and first button label, and a CENTER result lets the user choose a new save folder.
        /// </summary>
        public void ShowPathDisappearMessage()
        {
            if (bFolderExist)
            {
                // Folder exist when bFolderExist = true.
                return;
            }

            CRecMain.Singleton.InvokeIfNecessary(false, delegate
            {
                MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.INFO);

                switch (enumGraphAction)
                {
                    case DEVMGR_GRAPH_ACTION.START_RECORD:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_STOP_RECORD"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_MSG_RECORD_PATH_DISAPPEAR") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    // Stream preview offers keeping the stream as its first button instead of
                    // Close.
                    case DEVMGR_GRAPH_ACTION.START_STREAMPREVIEW:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKDISAPPEAR_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CANT_BACKUP_AND_SNAPSHOT") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_KEEP_STREAM"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAM:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKDISAPPEAR_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CANT_BACKUP_AND_SNAPSHOT") + CRecMain.Singleton.GetResource("LAB_MSG_FILE_IN_PREVIOUS_PATH") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH_3"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    case DEVMGR_GRAPH_ACTION.START_SNAPSHOT:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKDISAPPEAR_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CANT_SNAPSHOT") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    default:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKDISAPPEAR_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CANT_RECORD_AND_SNAPSHOT") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                }

                messageWindow.Owner = Application.Current.MainWindow;
                // A CENTER result opens a folder browser, and a path is written to the SAVE_FOLDER
                // registry value only when CheckPathValid accepts it. Cancelling or choosing an
                // invalid path changes no setting, and bFolderExist is not updated here.
                MessageWindow.Button nButton = messageWindow.ShowDialogEx();
                if (nButton == MessageWindow.Button.CENTER)
                {
                    OpenFolderDialog folderBrowser = new OpenFolderDialog(CRecMain.Singleton.GetResource("LAB_FOLDER_BROWSER_TITLE"));
                    if (System.Windows.Forms.DialogResult.OK == folderBrowser.ShowDialog())
                    {
                        string strNewFolderPath = folderBrowser.Path;

                        if (CRecMain.Singleton.CheckPathValid(strNewFolderPath))
                        {
                            CRegistryManager.Singleton.RegConfig.Write(REG_CONFIG.SAVE_FOLDER, strNewFolderPath, WRITE_TYPE.HKCU_CAVDS);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Shows an unowned, buttonless notice that the device is being set up, and closes it after
        /// 6 seconds.
        /// </summary>
        public void ShowSettingMessage()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, delegate
            {
                MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.INFO);
                messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_REMINDER"));
                messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_DEVICE_SETUP_PLEASE_WAIT"));

                messageWindow.SetBtn(MessageWindow.ButtonNum.ZERO, "", "", "");
                messageWindow.Show();
                // The x passed is main Left + Width / 2 (Left 0 and Width 1200 give 600), and y is
                // derived the same way from Top and Height.
                NativeFunctions.SetWindowPos(messageWindow, Application.Current.MainWindow.Left + Application.Current.MainWindow.Width / 2, Application.Current.MainWindow.Top + Application.Current.MainWindow.Height / 2, messageWindow.Width, messageWindow.Height);
                // The close thread sleeps 6000 ms and then closes the window through its
                // Dispatcher, because Close must run on the thread that owns the window. It is
                // background so it does not hold the process open.
                Thread closeThread = new Thread(delegate ()
                {
                    Thread.Sleep(6000);
                    messageWindow.Dispatcher.BeginInvoke(new Action(messageWindow.Close));
                });
                closeThread.IsBackground = true;
                closeThread.Start();
            });
        }

        /// <summary>
        /// Disk-full counterpart of ShowPathDisappearMessage: shown only when bDiskFull is true,
        /// with the same CENTER-to-folder-browser flow and registry write.
        /// </summary>
        public void ShowPathIsFullMessage()
        {
            if (!bDiskFull)
            {
                // Not discull
                return;
            }

            CRecMain.Singleton.InvokeIfNecessary(false, delegate
            {
                MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.INFO);

                switch (enumGraphAction)
                {
                    case DEVMGR_GRAPH_ACTION.START_RECORD:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_STOP_RECORD"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_MSG_RECORD_DISK_FULL") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH_2"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAMPREVIEW:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKFULL_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CANT_BACKUP") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH_2"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_KEEP_STREAM"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAM:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKFULL_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CANT_BACKUP_AND_SNAPSHOT") + CRecMain.Singleton.GetResource("LAB_MSG_FILE_IN_PREVIOUS_PATH") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH_4"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    case DEVMGR_GRAPH_ACTION.START_SNAPSHOT:
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKFULL_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_CANT_SNAPSHOT") + CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH_2"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                    default:
                        // Without a matching action only the change-path hint is shown, with no
                        // leading reason text.
                        messageWindow.SetTitle(CRecMain.Singleton.GetResource("LAB_MESSAGE_DISKFULL_TITLE"));
                        messageWindow.SetMessageContent(CRecMain.Singleton.GetResource("LAB_MSG_CHANGE_PATH_2"));

                        messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, CRecMain.Singleton.GetResource("LAB_CLOSE"), CRecMain.Singleton.GetResource("LAB_CHANGE_PATH"), "");
                        break;
                }

                messageWindow.Owner = Application.Current.MainWindow;
                MessageWindow.Button nButton = messageWindow.ShowDialogEx();
                if (nButton == MessageWindow.Button.CENTER)
                {
                    OpenFolderDialog folderBrowser = new OpenFolderDialog(CRecMain.Singleton.GetResource("LAB_FOLDER_BROWSER_TITLE"));
                    if (System.Windows.Forms.DialogResult.OK == folderBrowser.ShowDialog())
                    {
                        string strNewFolderPath = folderBrowser.Path;

                        if (CRecMain.Singleton.CheckPathValid(strNewFolderPath))
                        {
                            CRegistryManager.Singleton.RegConfig.Write(REG_CONFIG.SAVE_FOLDER, strNewFolderPath, WRITE_TYPE.HKCU_CAVDS);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Debounce loop: the first WaitOne blocks until a setter signals, and the inner loop keeps
        /// consuming signals until 200 ms pass with none. For example, signals at 0, 50 and 120 ms
        /// wake it at 0, are absorbed at 50 and 120, and the wait times out at 320 ms, giving one
        /// pass. A steady stream of signals less than 200 ms apart delays the pass until the
        /// signals stop.
        /// </summary>
        private void RefreshMessageThreadHandler(object obj)
        {
            while (true)
            {
                m_newStatusEvent.WaitOne();
                while (m_newStatusEvent.WaitOne(200))
                {
                }
                RefreshMessageStatus();
            }
        }

        /// <summary>
        /// Picks at most one warning by fixed priority: missing device, occupied device, abnormal
        /// signal while recording with the functional flag set, screen-capture error, out-of-range,
        /// no signal, network down, HDCP, COPP, missing folder, disk full, then none. Each branch
        /// marshals its window changes to the UI thread and hides the other dialogs. Nothing
        /// changes while m_PreviewWarningMessage is null, even for warnings shown in the functional
        /// dialog.
        /// </summary>
        private void RefreshMessageStatus()
        {
            // Cancels any pending delayed hide, so a timer armed before this pass cannot clear the
            // flag after it.
            StopHideThread();
            //Device will disapper preferred
            if (!bDeviceExist)
            {
                if (m_PreviewWarningMessage != null)
                {
                    CRecMain.Singleton.InvokeIfNecessary(true, delegate
                    {
                        InfoTracker.CAVerDebug.Log("warning: Show device is not exit", new object[0]);

                        // The preview control is checked again inside the delegate because its
                        // setter can set it to null between scheduling and running.
                        if (m_PreviewWarningMessage != null)
                        {
                            m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.NoDevice, 0);
                        }
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                        // A missing device also collapses the capture page's MDI window when both
                        // exist.
                        if (CRecMain.Singleton.vmCapturePage != null && CRecMain.Singleton.vmCapturePage.MDIWindow != null)
                        {
                            CRecMain.Singleton.vmCapturePage.MDIWindow.Visibility = Visibility.Collapsed;
                        }
                    });
                }
            }
            else if (bDeviceIsOccupied)
            {
                if (m_PreviewWarningMessage != null)
                {
                    CRecMain.Singleton.InvokeIfNecessary(true, delegate
                    {
                        InfoTracker.CAVerDebug.Log("warning: Show device is occupied", new object[0]);

                        if (m_PreviewWarningMessage != null)
                        {
                            // lOccupiedErrorCode is read here, when the delegate runs, not when
                            // the flag changed.
                            m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.DeviceIsOccupied, lOccupiedErrorCode);
                        }
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    });
                }
            }
            else if (bFunctionalMessageVisible && SignalState != Controllayer.SIGNAL_STATE.SIGNALSTATE_NORMAL && bRecording)
            {
                if (m_PreviewWarningMessage != null)
                {
                    CRecMain.Singleton.InvokeIfNecessary(true, delegate
                    {
                        InfoTracker.CAVerDebug.Log("warning: Show SignalErrorWhileRecording", new object[0]);
                        if (m_PreviewWarningMessage != null)
                        {
                            m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.SignalErrorWhileRecording, 0);
                        }
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    });
                }
            }
            else if (bScreenCapture)
            {
                // In screen-capture mode a NOSIGNAL state gets its own text; every other state,
                // including normal, is reported as a capture error.
                if (SignalState == Controllayer.SIGNAL_STATE.SIGNALSTATE_NOSIGNAL)
                {
                    if (m_PreviewWarningMessage != null)
                    {
                        CRecMain.Singleton.InvokeIfNecessary(true, delegate
                        {
                            InfoTracker.CAVerDebug.Log("warning: Show CaptureNoSignal", new object[0]);
                            if (m_PreviewWarningMessage != null)
                            {
                                m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.CaptureNoSignal, 0);
                            }
                            m_FunctionalWarningDialog.Hide();
                            m_ChangeFolderDialog.Hide();
                        });
                    }
                }
                else
                {
                    if (m_PreviewWarningMessage != null)
                    {
                        CRecMain.Singleton.InvokeIfNecessary(true, delegate
                        {
                            InfoTracker.CAVerDebug.Log("warning: Show CaptureError", new object[0]);
                            if (m_PreviewWarningMessage != null)
                            {
                                m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.CaptureError, 0);
                            }
                            m_FunctionalWarningDialog.Hide();
                            m_ChangeFolderDialog.Hide();
                        });
                    }
                }
            }
            else
            {
                switch (SignalState)
                {
                    case Controllayer.SIGNAL_STATE.SIGNALSTATE_OUTOFRANGE:
                        if (m_PreviewWarningMessage != null)
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true, delegate
                            {
                                InfoTracker.CAVerDebug.Log("warning: Show out of range", new object[0]);
                                if (m_PreviewWarningMessage != null)
                                {
                                    m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.OutOfRange, 0);
                                }
                                m_FunctionalWarningDialog.Hide();
                                m_ChangeFolderDialog.Hide();
                            });
                        }
                        break;
                    case Controllayer.SIGNAL_STATE.SIGNALSTATE_NOSIGNAL:
                        if (m_PreviewWarningMessage != null)
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true, delegate
                            {
                                InfoTracker.CAVerDebug.Log("warning: Show NoSignal", new object[0]);
                                if (m_PreviewWarningMessage != null)
                                {
                                    m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.NoSignal, 0);
                                }
                                m_FunctionalWarningDialog.Hide();
                                m_ChangeFolderDialog.Hide();
                            });
                        }
                        break;
                    default:
                        // Any signal state other than out-of-range and no-signal falls through the
                        // remaining checks in order.
                        if (!bNetWorkUp)
                        {
                            if (m_PreviewWarningMessage != null)
                            {
                                CRecMain.Singleton.InvokeIfNecessary(true, delegate
                                {
                                    InfoTracker.CAVerDebug.Log("warning: Show network issue", new object[0]);
                                    if (m_PreviewWarningMessage != null)
                                    {
                                        m_PreviewWarningMessage.Hide();
                                    }
                                    // Network and HDCP warnings use the functional dialog, which
                                    // is then repositioned for the current UI mode while the
                                    // preview warning is hidden.
                                    m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.Net);
                                    m_ChangeFolderDialog.Hide();
                                    RefreshFunctionalWarningPosition();
                                });
                            }
                        }
                        else if (bFunctionalMessageVisible && bHDCP)
                        {
                            if (m_PreviewWarningMessage != null)
                            {
                                CRecMain.Singleton.InvokeIfNecessary(true, delegate
                                {
                                    InfoTracker.CAVerDebug.Log("warning: Show HDCP", new object[0]);
                                    if (m_PreviewWarningMessage != null)
                                    {
                                        m_PreviewWarningMessage.Hide();
                                    }
                                    m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.HDCP);
                                    m_ChangeFolderDialog.Hide();
                                    RefreshFunctionalWarningPosition();
                                });
                            }
                        }
                        else if (bCopp)
                        {
                            if (m_PreviewWarningMessage != null)
                            {
                                CRecMain.Singleton.InvokeIfNecessary(true, delegate
                                {
                                    InfoTracker.CAVerDebug.Log("warning: Show COPP", new object[0]);
                                    if (m_PreviewWarningMessage != null)
                                    {
                                        m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.Copp, 0);
                                    }
                                    m_FunctionalWarningDialog.Hide();
                                    m_ChangeFolderDialog.Hide();
                                });
                            }
                        }
                        else if (!bFolderExist)
                        {
                            if (m_PreviewWarningMessage != null)
                            {
                                CRecMain.Singleton.InvokeIfNecessary(true, delegate
                                {

                                    // A missing folder in BACK_LIVE1 shows on the functional
                                    // dialog only while bFunctionalMessageVisible is set, and
                                    // otherwise everything is hidden. Other capture modes show it
                                    // in the preview layer regardless of that flag.
                                    if (enumCaptureMode == GARVIDEX_DEVICE_PICTURE_BACK.BACK_LIVE1)
                                    {
                                        if (bFunctionalMessageVisible)
                                        {
                                            InfoTracker.CAVerDebug.Log("warning: Show DiskNotFound on functional button", new object[0]);

                                            if (m_PreviewWarningMessage != null)
                                            {
                                                m_PreviewWarningMessage.Hide();
                                            }
                                            m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.DiskNotFound);
                                            m_ChangeFolderDialog.Hide();
                                            RefreshFunctionalWarningPosition();
                                        }
                                        else
                                        {
                                            if (m_PreviewWarningMessage != null)
                                            {
                                                m_PreviewWarningMessage.Hide();
                                            }
                                            m_FunctionalWarningDialog.Hide();
                                            m_ChangeFolderDialog.Hide();
                                        }
                                    }
                                    else
                                    {
                                        InfoTracker.CAVerDebug.Log("warning: Show DiskNotFound on top layer", new object[0]);
                                        if (m_PreviewWarningMessage != null)
                                        {
                                            m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.DiskNotFound, 0);
                                        }
                                        m_FunctionalWarningDialog.Hide();
                                        m_ChangeFolderDialog.Hide();
                                    }
                                });
                            }
                        }
                        else if (bFunctionalMessageVisible && bDiskFull)
                        {
                            if (m_PreviewWarningMessage != null)
                            {
                                CRecMain.Singleton.InvokeIfNecessary(true, delegate
                                {
                                    InfoTracker.CAVerDebug.Log("warning: Show DiskFull", new object[0]);
                                    if (m_PreviewWarningMessage != null)
                                    {
                                        m_PreviewWarningMessage.Hide();
                                    }
                                    m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.DiskFull);
                                    m_ChangeFolderDialog.Hide();
                                    RefreshFunctionalWarningPosition();
                                });
                            }
                        }
                        else if (m_PreviewWarningMessage != null)
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true, delegate
                            {
                                if (m_PreviewWarningMessage != null)
                                {
                                    m_PreviewWarningMessage.Hide();
                                }
                                m_FunctionalWarningDialog.Hide();
                                m_ChangeFolderDialog.Hide();
                            });
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Replaces any pending hide thread with a new background one that sleeps nDelaySeconds *
        /// 1000 ms and then clears bFunctionalMessageVisible, whose setter signals a refresh.
        /// Exceptions while creating or running it are only logged.
        /// </summary>
        private void StartHideThread(int nDelaySeconds = 3)
        {
            // The old thread is stopped under its own lock acquisition; the new one is created
            // under a second one below.
            StopHideThread();

            lock (m_hideThreadLock)
            {
                try
                {
                    m_hideFunctionalWarningMessageThread = new Thread(delegate ()
                    {
                        try
                        {
                            Thread.Sleep(nDelaySeconds * 1000);
                            bFunctionalMessageVisible = false;
                        }
                        catch (Exception e)
                        {
                            InfoTracker.CAVerDebug.Log("error: {0}", e);
                        }
                    });

                    if (m_hideFunctionalWarningMessageThread != null)
                    {
                        m_hideFunctionalWarningMessageThread.IsBackground = true;
                        m_hideFunctionalWarningMessageThread.Start();
                    }
                }
                catch (Exception e)
                {
                    InfoTracker.CAVerDebug.Log("error: {0}", e);
                }
            }
        }

        /// <summary>
        /// Aborts the pending hide thread, waits for it to end and forgets it, all under the lock.
        /// Any exception here is swallowed, so the caller, such as a refresh pass, continues.
        /// </summary>
        private void StopHideThread()
        {
            lock (m_hideThreadLock)
            {
                try
                {
                    if (m_hideFunctionalWarningMessageThread != null)
                    {
                        m_hideFunctionalWarningMessageThread.Abort();
                        m_hideFunctionalWarningMessageThread.Join();
                        m_hideFunctionalWarningMessageThread = null;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
