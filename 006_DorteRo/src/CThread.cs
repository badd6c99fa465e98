using System;
using System.Threading;

namespace DorteRo
{
    /// <summary>
    /// A worker thread that runs a handler and can be told to stop: its Sleep waits for a time or for
    /// wait handles, and throws ThreadStoppingException as soon as Stop is called. m_waitHandle holds the
    /// stop event first, then the outer wait events a derived class hands in (CParameterThread).
    /// </summary>
    public class CThread
    {
        public delegate void CThreadHandler(CThread thread);

        protected CThreadHandler m_ThreadStart = null;

        protected bool m_bBackground = true;

        protected ThreadPriority m_priority = ThreadPriority.Normal;

        protected ManualResetEvent m_hStopEvent = new ManualResetEvent(false);

        protected WaitHandle[] m_waitHandle = null;

        protected Thread m_thread = null;

        protected CThread()
        {
            m_waitHandle = new WaitHandle[] { m_hStopEvent };
        }

        public CThread(CThreadHandler threadStart)
            : this(true, ThreadPriority.Normal, threadStart, null)
        {
        }

        public CThread(bool bBackground, ThreadPriority priority, CThreadHandler threadStart, WaitHandle outerWaitEvent)
            : this()
        {
            m_ThreadStart = threadStart;
            m_bBackground = bBackground;
            m_priority = priority;

            if (outerWaitEvent != null)
            {
                m_waitHandle = new WaitHandle[] { m_hStopEvent, outerWaitEvent };
            }
        }

        protected virtual void ThreadHandler()
        {
            try
            {
                if (m_ThreadStart != null)
                {
                    m_ThreadStart(this);
                }
            }
            catch (ThreadStoppingException)
            {
                DorviTecDebug.Log("Thread Stopped.");
            }
            catch (Exception e)
            {
                DorviTecDebug.Log("error:" + e);
            }
        }

        /// <summary>
        /// Starts the thread in the given apartment; with bWaitForExit the caller waits until it has ended.
        /// </summary>
        public void Start(bool bWaitForExit, ApartmentState apartmentState)
        {
            m_thread = new Thread(ThreadHandler);
            m_thread.IsBackground = m_bBackground;
            m_thread.Priority = m_priority;
            m_thread.SetApartmentState(apartmentState);
            m_thread.Start();

            if (bWaitForExit)
            {
                m_thread.Join();
            }
        }

        /// <summary>
        /// Tells the thread to stop (its Sleep throws); with bWait the caller waits until it has ended.
        /// </summary>
        public void Stop(bool bWait)
        {
            m_hStopEvent.Set();

            if (bWait)
            {
                m_thread.Join();
            }
        }

        /// <summary>
        /// Waits nMilliseconds (-1: no limit) or until one of waitHandles is signalled.
        /// Returns -1 on timeout, else the index in waitHandles of the one signalled.
        /// Throws ThreadStoppingException when the thread is stopping, ReceiveOuterWaitHandleException
        /// when an outer wait event of the thread is signalled.
        /// </summary>
        public int Sleep(int nMilliseconds, params WaitHandle[] waitHandles)
        {
            WaitHandle[] handles = new WaitHandle[m_waitHandle.Length + waitHandles.Length];
            m_waitHandle.CopyTo(handles, 0);
            waitHandles.CopyTo(handles, m_waitHandle.Length);

            int nIndex = WaitHandle.WaitAny(handles, nMilliseconds);
            if (nIndex == WaitHandle.WaitTimeout)
            {
                return -1;
            }

            if (nIndex == 0)
            {
                throw new ThreadStoppingException("Thread is stopping.");
            }

            if (nIndex < m_waitHandle.Length)
            {
                throw new ReceiveOuterWaitHandleException("Outer wait handle signalled.", nIndex - 1);
            }

            return nIndex - m_waitHandle.Length;
        }
    }

    public class ThreadStoppingException : Exception
    {
        public ThreadStoppingException(string msg)
            :
            base(msg)
        {
        }
    }

    public class ReceiveOuterWaitHandleException : Exception
    {
        public int nEventIndex;
        public ReceiveOuterWaitHandleException(string msg, int nEventIndex)
            :
            base(msg)
        {
            this.nEventIndex = nEventIndex;
        }

        public override string ToString()
        {
            return base.ToString() + ", index=" + nEventIndex;
        }
    }
}
