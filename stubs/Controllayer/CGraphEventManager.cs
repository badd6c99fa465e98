// Stand-in for the graph event manager of the capture-device control layer (assembly Controllayer):
// RECentral registers handlers per CTRL_EVENT_ID; the layer (and RECentral itself) posts events,
// which reach every handler registered for the id with a CtrlArgs holding the event's object,
// on the manager's event thread and in the order they were posted.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Controllayer
{
    public sealed class CGraphEventManager
    {
        private static volatile CGraphEventManager m_objInstance = null;
        private static object m_objInstanceLock = new object();

        private readonly Dictionary<CTRL_EVENT_ID, EventHandler> m_dicHandler = new Dictionary<CTRL_EVENT_ID, EventHandler>();
        private readonly object m_objLock = new object();
        private readonly BlockingCollection<Action> m_queEvent = new BlockingCollection<Action>();

        private CGraphEventManager()
        {
            Thread thrd = new Thread(delegate ()
            {
                foreach (Action actRaise in m_queEvent.GetConsumingEnumerable())
                {
                    actRaise();
                }
            });
            thrd.IsBackground = true;
            thrd.Start();
        }

        public static CGraphEventManager Singleton
        {
            get
            {
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {
                            m_objInstance = new CGraphEventManager();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        public void RegEvent(CTRL_EVENT_ID eEID, EventHandler eHandler)
        {
            if (eHandler == null)
                return;
            lock (m_objLock)
            {
                EventHandler handler;
                m_dicHandler.TryGetValue(eEID, out handler);
                m_dicHandler[eEID] = handler + eHandler;
            }
        }

        public void UnRegEvent(CTRL_EVENT_ID eEID, EventHandler eHandler)
        {
            lock (m_objLock)
            {
                EventHandler handler;
                if (m_dicHandler.TryGetValue(eEID, out handler))
                {
                    m_dicHandler[eEID] = handler - eHandler;
                }
            }
        }

        /// <summary>Raises the event on the event thread, as the layer's graph threads do.</summary>
        public void PostEvent(CTRL_EVENT_ID eEID, object objParam = null)
        {
            EventHandler handler;
            lock (m_objLock)
            {
                m_dicHandler.TryGetValue(eEID, out handler);
            }
            if (handler == null)
                return;

            m_queEvent.Add(delegate ()
            {
                handler(this, new CtrlArgs(objParam));
            });
        }
    }
}
