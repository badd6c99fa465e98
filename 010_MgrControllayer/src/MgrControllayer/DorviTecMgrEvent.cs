/*
 * A single lazily created manager routes event subscriptions by event ID. SAMPLE handlers join a
 * private event that only PostEvent raises. The two file-system IDs attach handlers to, or detach
 * them from, the watcher held by the database controller singleton, and that watcher raises them
 * itself. Handlers are typed dynamic so one entry point can accept whichever delegate type each
 * target event expects. UnRegEvent must receive the same delegate that RegEvent was given, or
 * nothing is removed.
 */
using InfoTracker;
using DorteRo;
using DorteRo.Database;
using System;

namespace MgrControllayer
{
    public class SampleArgs : EventArgs
    {
        public ushort wParam;
        public SampleArgs(ushort wp)
        {
            wParam = wp;
        }
    }
    internal sealed class CMgrEventManager
    {
        /// <summary>
        /// Double-checked locking: the outer check avoids taking the lock once the instance exists,
        /// and the inner check stops two threads that both saw null from each creating an instance.
        /// </summary>
        public static CMgrEventManager Singleton 
        {
            get
            {
                if (null == m_objInstance)
                {
                    lock (m_objInstanceLock)
                    {
                        if (null == m_objInstance)
                        {
                            m_objInstance = new CMgrEventManager();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        /// <summary>
        /// The constructor is public, so instances built directly do not share the OnSampleEvent
        /// list held by Singleton.
        /// </summary>
        public CMgrEventManager()
        {
            CAVerDebug.Log("+");
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// A null handler is only logged, and an unknown ID is ignored. Because the handler is
        /// dynamic, a delegate whose type does not match the target event fails at run time rather
        /// than at compile time.
        /// </summary>
        public void RegEvent(MGR_CTRL_EVENT_ID eEID , dynamic eHandler )
        {
            CAVerDebug.Log("+ RegEvent event id={0}", eEID);
            if (null != eHandler)
            {
                switch (eEID)
                {
                    case MGR_CTRL_EVENT_ID.SAMPLE:
                        OnSampleEvent += eHandler;
                        break;
                    case MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED:
                        // The watcher is read on every call, so the handler attaches to whichever
                        // watcher the controller holds at that moment.
                        DorviTecFileSystemWatcher watcher_1 = CDatabaseController.Singleton.Watcher;
                        watcher_1.OnChanged += eHandler;
                        break;
                    case MGR_CTRL_EVENT_ID.FILE_SYSTEM_RENAME:
                        DorviTecFileSystemWatcher watcher_2 = CDatabaseController.Singleton.Watcher;
                        watcher_2.OnRenamed += eHandler;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                CAVerDebug.Log("RegEvent failed!!");
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Removing a delegate that was never added leaves the subscriber list unchanged.
        /// </summary>
        public void UnRegEvent(MGR_CTRL_EVENT_ID eEID, dynamic eHandler)
        {
            CAVerDebug.Log("+ UnRegEvent event id={0}", eEID);
            if (null != eHandler)
            {
                switch (eEID)
                {
                    case MGR_CTRL_EVENT_ID.SAMPLE:
                        OnSampleEvent -= eHandler;
                        break;
                    case MGR_CTRL_EVENT_ID.FILE_SYSTEM_CHANGED:
                        DorviTecFileSystemWatcher watcher_1 = CDatabaseController.Singleton.Watcher;
                        watcher_1.OnChanged -= eHandler;
                        break;
                    case MGR_CTRL_EVENT_ID.FILE_SYSTEM_RENAME:
                        DorviTecFileSystemWatcher watcher_2 = CDatabaseController.Singleton.Watcher;
                        watcher_2.OnRenamed -= eHandler;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                CAVerDebug.Log("UnRegEvent failed!!");
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// For SAMPLE, objParam is unboxed directly to ushort, so it must be a boxed ushort. For
        /// example, a boxed int 5 throws InvalidCastException. Other IDs post nothing.
        /// </summary>
        public void PostEvent(MGR_CTRL_EVENT_ID eEID, object objParam)
        {
            CAVerDebug.Log("+ PostEvent EventID={0}", eEID);
            switch (eEID)
            {
                case MGR_CTRL_EVENT_ID.SAMPLE:
                    // With no subscribers the event field is null, so this check avoids a
                    // NullReferenceException.
                    if (null != OnSampleEvent)
                    {
                        SampleArgs args = new SampleArgs((ushort)objParam);
                        OnSampleEvent(this, args);
                    }
                    break;
                default:
                    break;
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Marked volatile so a thread that reads the field outside the lock sees the published
        /// reference.
        /// </summary>
        private static volatile CMgrEventManager m_objInstance = null;
        private static object m_objInstanceLock = new object();
        private event EventHandler OnSampleEvent;
    }
}
