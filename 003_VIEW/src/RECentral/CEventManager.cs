/*
 * Keeps one registry that maps each AP_EVENT_ID value to its own private multicast EventHandler.
 * Callers subscribe with RegEvent, unsubscribe with UnRegEvent and fire with PostEvent by ID, and
 * never touch the events directly. PostEvent does each dispatch on a newly started thread. For
 * five IDs that thread passes the handler call to CRecMain.Singleton.InvokeIfNecessary; for the
 * rest the handlers run on the new thread itself. Separately, the class tracks the previous and
 * current UI mode, which FireUiModeChangedEvent updates before it raises the typed OnUiModeChanged
 * event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32.SafeHandles;
using Controllayer;

namespace RECentral
{
    /// <summary>
    /// AV_Player Event Manager
    /// </summary>
    internal sealed class CEventManager
    {
        /// <summary>
        /// Both modes start as STANDARD, so the first FireUiModeChangedEvent records STANDARD as
        /// the previous mode. The constructor is public, so an instance made with new has its own
        /// handler lists, apart from the one returned by Singleton.
        /// </summary>
        public CEventManager()
        {
            InfoTracker.CAVerDebug.Log("+");
            PreviousUiMode = UI_MODE.STANDARD;

            CurrentUiMode = UI_MODE.STANDARD;

            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Volatile, so a thread that reads the field outside the lock sees either null or a fully
        /// constructed instance. m_objInstanceLock guards the creation.
        /// </summary>
        private static volatile CEventManager m_objInstance = null;
        private static object m_objInstanceLock = new object();

        public static CEventManager Singleton
        {
            get
            {
                // Double-checked locking. The outer check skips the lock once the instance exists.
                // The inner check stops two threads that both saw null from each creating an
                // instance.
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {
                            m_objInstance = new CEventManager();
                        }
                    }
                }

                return m_objInstance;
            }
        }
        #region Public Methods
        /// <summary>
        /// Register Event
        /// </summary>
        public void RegEvent(AP_EVENT_ID eEID, EventHandler eHandler)
        {
            // Adds eHandler to the event that eEID selects. A handler added twice is stored twice
            // and then runs twice per post. An ID with no case falls through the switch, so the
            // call only logs.
            InfoTracker.CAVerDebug.Log("+ RegEvent event id={0}", eEID);

            // A null handler is rejected before the switch, and the "-" line is logged by hand so
            // the "+"/"-" trace pair still closes.
            if (eHandler == null)
            {
                InfoTracker.CAVerDebug.Log("RegEvent failed!!");
                InfoTracker.CAVerDebug.Log("-");
                return;
            }

            // Each case here has a matching case in UnRegEvent and PostEvent, plus a field under
            // Private Members. A new AP_EVENT_ID needs all four, or it is registered, removed or
            // posted without effect.
            switch (eEID)
            {
                case AP_EVENT_ID.SAMPLE:
                    {
                        OnSampleEvent += eHandler;
                        break;
                    }

                case AP_EVENT_ID.SIMPLY_MODE:
                    {
                        OnSimplyModeEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.REFLASH_DEVICE:
                    {
                        OnReflashDeviceEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.REFLASH_PIPMODE_DEVICE:
                    {
                        OnReflashPipModeDeviceEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.UI_MODE_CHANGED:
                    {
                        OnUiModeChangedEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.RECORD_INFO:
                    {
                        OnRecordInfoEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.TIMESHIFT_INFO:
                    {
                        OnTimeshiftInfoEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT:
                    {
                        OnInitTimeShiftLiveEditingComponent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.SNAPSHOT_FLASH:
                    {
                        OnSnapShotFlashEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH:
                    {
                        OnLiveEditExportFinishEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.NETWORKUP:
                    {
                        OnNetWorkUpEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.EVR_WINDOW_MOUSE_EVENT:
                    {
                        OnEVRWindowMouseEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.CAPTURE_MODE_CHANGED_EVENT:
                    {
                        OnCaptureModeChangedEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.RECORDAIR_TIMER:
                    {
                        OnRecAirTimerEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT:
                    {
                        OnSizeLocationChangedEvent += eHandler;
                        break;
                    }
                case AP_EVENT_ID.SHOW_UPLOAD_TASK_WINDOW:
                    {
                        OnShowUploadTaskWindowEvent += eHandler;
                        break;
                    }

            }

            InfoTracker.CAVerDebug.Log("-");
        }
        /// <summary>
        /// Unregister Event
        /// </summary>
        public void UnRegEvent(AP_EVENT_ID eEID, EventHandler eHandler)
        {
            // Mirrors RegEvent with delegate removal. Removing a handler that was never added
            // leaves the event unchanged. Removing one that was added twice takes off only one
            // copy, so it still runs once per post.
            InfoTracker.CAVerDebug.Log("+ UnRegEvent event id={0}", eEID);

            if (eHandler == null)
            {
                InfoTracker.CAVerDebug.Log("[CEventManager] UnRegEvent failed!!");
                InfoTracker.CAVerDebug.Log("-");
                return;
            }


            switch (eEID)
            {
                case AP_EVENT_ID.SAMPLE:
                    {
                        OnSampleEvent -= eHandler;
                        break;
                    }

                case AP_EVENT_ID.SIMPLY_MODE:
                    {
                        OnSimplyModeEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.REFLASH_DEVICE:
                    {
                        OnReflashDeviceEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.REFLASH_PIPMODE_DEVICE:
                    {
                        OnReflashPipModeDeviceEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.UI_MODE_CHANGED:
                    {
                        OnUiModeChangedEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.RECORD_INFO:
                    {
                        OnRecordInfoEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.TIMESHIFT_INFO:
                    {
                        OnTimeshiftInfoEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT:
                    {
                        OnInitTimeShiftLiveEditingComponent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.SNAPSHOT_FLASH:
                    {
                        OnSnapShotFlashEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH:
                    {
                        OnLiveEditExportFinishEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.NETWORKUP:
                    {
                        OnNetWorkUpEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.EVR_WINDOW_MOUSE_EVENT:
                    {
                        OnEVRWindowMouseEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.CAPTURE_MODE_CHANGED_EVENT:
                    {
                        OnCaptureModeChangedEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.RECORDAIR_TIMER:
                    {
                        OnRecAirTimerEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT:
                    {
                        OnSizeLocationChangedEvent -= eHandler;
                        break;
                    }
                case AP_EVENT_ID.SHOW_UPLOAD_TASK_WINDOW:
                    {
                        OnShowUploadTaskWindowEvent -= eHandler;
                        break;
                    }
            }

            InfoTracker.CAVerDebug.Log("-");
        }
        /// <summary>
        /// Post Event
        /// </summary>
        public void PostEvent(AP_EVENT_ID eEID, object objParam = null)
        {

            // Each call starts a new thread and returns at once, so the caller never waits for
            // handlers, and two posts made one after the other may run in either order. objParam
            // is captured by the delegate; the thread's own parameter o is not used, since Start
            // is called without an argument.
            System.Threading.Thread thrd = new System.Threading.Thread(delegate (object o)
            {

                InfoTracker.CAVerDebug.Log("+ PostEvent EventID={0}", eEID);
                switch (eEID)
                {
                    case AP_EVENT_ID.SAMPLE:
                        // With no subscribers the case does nothing, and the objParam cast below
                        // is never tried, so a payload of the wrong type goes unnoticed until
                        // someone registers.
                        if (OnSampleEvent == null) break;
                        {
                            // objParam must be a boxed UInt16. PostEvent(SAMPLE, (UInt16)5) works,
                            // but PostEvent(SAMPLE, 5) boxes an int, and unboxing that as UInt16
                            // throws InvalidCastException on this thread.
                            var args = new MgrControllayer.SampleArgs((UInt16)objParam);
                            OnSampleEvent(this, args);
                        }
                        break;
                    case AP_EVENT_ID.SIMPLY_MODE:
                        if (OnSimplyModeEvent == null) break;
                        {
                            // objParam must be a boxed bool. A null objParam throws
                            // NullReferenceException on unboxing.
                            var args = new SimplyModeArgs((bool)objParam);
                            OnSimplyModeEvent(this, args);
                        }
                        break;
                    case AP_EVENT_ID.REFLASH_PIPMODE_DEVICE:
                        if (OnReflashPipModeDeviceEvent == null) break;
                        {
                            // Both reflash cases pass objParam on as CtrlArgs without wrapping it.
                            // The cast is to a reference type, so a null objParam reaches handlers
                            // as null args.
                            var args = (Controllayer.CtrlArgs)objParam;
                            OnReflashPipModeDeviceEvent(this, args);
                        }
                        break;
                    case AP_EVENT_ID.REFLASH_DEVICE:
                        if (OnReflashDeviceEvent == null) break;
                        {
                            var args = (Controllayer.CtrlArgs)objParam;
                            OnReflashDeviceEvent(this, args);
                        }
                        break;
                    case AP_EVENT_ID.UI_MODE_CHANGED:
                        if (OnUiModeChangedEvent == null) break;
                        {
                            // objParam must be a boxed UI_MODE. This path only wraps and raises;
                            // it does not change PreviousUiMode or CurrentUiMode, which only
                            // FireUiModeChangedEvent updates.
                            var args = new UiModeArgs((UI_MODE)objParam);
                            OnUiModeChangedEvent(this, args);
                        }
                        break;
                    case AP_EVENT_ID.RECORD_INFO:
                        if (OnRecordInfoEvent == null) break;
                        {
                            // The caller builds the RecordInfoArgs itself, and it is handed to
                            // handlers unchanged.
                            OnRecordInfoEvent(this, (RecordInfoArgs)objParam);
                        }
                        break;
                    case AP_EVENT_ID.TIMESHIFT_INFO:
                        if (OnTimeshiftInfoEvent == null) break;
                        {
                            // The TIMESHIFT_EVENT_INFO payload is wrapped in a TimeShiftInfoArgs
                            // before raising.
                            var args = new TimeShiftInfoArgs((Controllayer.TIMESHIFT_EVENT_INFO)objParam);
                            OnTimeshiftInfoEvent(this, args);
                        }
                        break;
                    case AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT:
                        if (OnInitTimeShiftLiveEditingComponent == null) break;
                        {
                            // This case and the next two carry no payload. objParam is ignored and
                            // handlers receive null as their EventArgs.
                            OnInitTimeShiftLiveEditingComponent(this, null);
                        }
                        break;
                    case AP_EVENT_ID.SNAPSHOT_FLASH:
                        if (OnSnapShotFlashEvent == null) break;
                        {
                            OnSnapShotFlashEvent(this, null);
                        }
                        break;
                    case AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH:
                        if (OnLiveEditExportFinishEvent == null) break;
                        {
                            OnLiveEditExportFinishEvent(this, null);
                        }
                        break;
                    case AP_EVENT_ID.NETWORKUP:
                        if (OnNetWorkUpEvent == null) break;
                        {
                            var args = new NetWorkUpArgs((bool)objParam);
                            OnNetWorkUpEvent(this, args);
                        }
                        break;
                    case AP_EVENT_ID.EVR_WINDOW_MOUSE_EVENT:
                        if (OnEVRWindowMouseEvent == null) break;
                        {
                            // From here on, each invocation is wrapped in an Action and passed to
                            // CRecMain.Singleton.InvokeIfNecessary with true. Where and when the
                            // handlers run is then up to that method, not this thread.
                            CRecMain.Singleton.InvokeIfNecessary(true,
                            new Action(() =>
                            {
                                // The cast runs inside the lambda, so an objParam of the wrong
                                // type fails wherever the delegate is executed, not at the point
                                // of posting.
                                var args = (EVRWindowMouseArgs)(objParam);
                                OnEVRWindowMouseEvent(this, args);
                            }));
                        }
                        break;
                    case AP_EVENT_ID.CAPTURE_MODE_CHANGED_EVENT:
                        if (OnCaptureModeChangedEvent == null) break;
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true,
                            new Action(() =>
                            {
                                // objParam must be a boxed int, which is wrapped in
                                // CaptureModeArgs.
                                var args = new CaptureModeArgs((int)(objParam));
                                OnCaptureModeChangedEvent(this, args);
                            }));
                        }
                        break;
                    case AP_EVENT_ID.RECORDAIR_TIMER:
                        if (OnRecAirTimerEvent == null) break;
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true,
                            new Action(() =>
                            {
                                // The caller builds the CRecAirArgs, and it is passed through
                                // unchanged.
                                OnRecAirTimerEvent(this, (CRecAirArgs)(objParam));
                            }));
                        }
                        break;
                    case AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT:
                        if (OnSizeLocationChangedEvent == null) break;
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true,
                            new Action(() =>
                            {
                                // The caller builds the CSizeLocationChangedArgs, and it is passed
                                // through unchanged.
                                OnSizeLocationChangedEvent(this, (CSizeLocationChangedArgs)(objParam));
                            }));
                        }
                        break;
                    case AP_EVENT_ID.SHOW_UPLOAD_TASK_WINDOW:
                        if (OnShowUploadTaskWindowEvent == null) break;
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true,
                            new Action(() =>
                            {
                                // Unlike the other cases, this uses an as-cast. An objParam that
                                // is not a MouseButtonEventArgs reaches handlers as null instead
                                // of throwing.
                                OnShowUploadTaskWindowEvent(this, (objParam as MouseButtonEventArgs));
                            }));
                        }
                        break;
                }
                // Any ID without a case still reaches this point, so it only logs the "+"/"-"
                // pair.
                InfoTracker.CAVerDebug.Log("-");
                return;
            });
            thrd.Start();
        }
        #endregion

        #region Private Members
        /// <summary>
        /// One multicast event per AP_EVENT_ID. They are private, so code outside the class adds,
        /// removes and fires them only through RegEvent, UnRegEvent and PostEvent.
        /// </summary>
        private event EventHandler OnSampleEvent;
        private event EventHandler OnSimplyModeEvent;
        private event EventHandler OnReflashDeviceEvent;
        private event EventHandler OnReflashPipModeDeviceEvent;
        private event EventHandler OnUiModeChangedEvent;
        private event EventHandler OnRecordInfoEvent;
        private event EventHandler OnTimeshiftInfoEvent;
        private event EventHandler OnInitTimeShiftLiveEditingComponent;
        private event EventHandler OnSnapShotFlashEvent;
        private event EventHandler OnLiveEditExportFinishEvent;
        private event EventHandler OnNetWorkUpEvent;
        private event EventHandler OnEVRWindowMouseEvent;
        private event EventHandler OnCaptureModeChangedEvent;
        private event EventHandler OnRecAirTimerEvent;
        private event EventHandler OnSizeLocationChangedEvent;
        private event EventHandler OnShowUploadTaskWindowEvent;
        #endregion
        /// <summary>
        /// Both properties have private setters, so they change only in the constructor and in
        /// FireUiModeChangedEvent.
        /// </summary>
        internal UI_MODE PreviousUiMode { get; private set; }
        internal UI_MODE CurrentUiMode { get; private set; }
        /// <summary>
        /// The current mode is copied to PreviousUiMode before it is overwritten. For example,
        /// going from STANDARD to mode X gives Previous=STANDARD and Current=X. Firing X again
        /// gives Previous=X and Current=X. Because both are set before Raise, handlers read the new
        /// values. Raise is called directly, with no new thread as in PostEvent.
        /// </summary>
        internal void FireUiModeChangedEvent(object sender, UiModeChangedEventArgs ev)
        {
            InfoTracker.CAVerDebug.Log("+, Mode={0}, bUseTransitions={1}", ev.Mode, ev.bUseTransitions);
            PreviousUiMode = CurrentUiMode;
            CurrentUiMode = ev.Mode;
            OnUiModeChanged.Raise(sender, ev);

        }
        /// <summary>
        /// A typed event kept apart from the AP_EVENT_ID registry. Subscribers attach to it with +=
        /// directly, not through RegEvent.
        /// </summary>
        internal event EventHandler<UiModeChangedEventArgs> OnUiModeChanged;

    }
}
