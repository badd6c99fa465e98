/*
 * Runs a delegate with one caller-supplied argument on a CThread. The constructors store the
 * delegate, the argument, the background flag and the priority. They also build a wait-handle
 * array whose first entry is the inherited stop event, followed by any outer handles.
 * ThreadHandler invokes the delegate and logs, rather than rethrows, the stop exception and any
 * other exception. QueueUserWorkItem builds and starts such a thread in one call.
 */
using System;
using System.Threading;


namespace DorteRo
{
    internal class CParameterThread : CThread
    {

        public delegate void CParameterizedThreadHandler(CThread thread, Object obj);

        protected CParameterizedThreadHandler m_ParameterizedThreadStart = null;

        protected object m_obj = null;

        internal CParameterThread(bool bBackground, ThreadPriority priority, CParameterizedThreadHandler threadStart, object obj, WaitHandle outerWaitEvent = null)
        {
            m_ParameterizedThreadStart = threadStart;
            m_obj = obj;
            this.m_bBackground = bBackground;
            this.m_priority = priority;

            if (outerWaitEvent != null)
            {
                // The stop event goes at index 0, then the outer handle; without an outer handle
                // the inherited m_waitHandle is left as it is.
                m_waitHandle = new WaitHandle[2];
                m_waitHandle[0] = m_hStopEvent;
                m_waitHandle[1] = outerWaitEvent;
            }
        }

        public CParameterThread(bool bBackground, ThreadPriority priority, CParameterizedThreadHandler threadStart, 
                                    object obj, System.Threading.WaitHandle[] outerWaitEvents)
        {
            m_ParameterizedThreadStart = threadStart;
            m_obj = obj;
            this.m_bBackground = bBackground;
            this.m_priority = priority;

            // A null or empty array leaves m_waitHandle unchanged; otherwise, for example, two
            // outer handles give a three-entry array of the stop event, the first handle and the
            // second handle.
            if (outerWaitEvents != null && outerWaitEvents.Length != 0)
            {
                m_waitHandle = new WaitHandle[1 + outerWaitEvents.Length];
                m_waitHandle[0] = m_hStopEvent;
                for (int i = 0; i < outerWaitEvents.Length; i++)
                {
                    m_waitHandle[i + 1] = outerWaitEvents[i];
                }
            }
        }

        /// <summary>
        /// Exceptions from the delegate are not rethrown: ThreadStoppingException is logged as a
        /// normal stop, and anything else as an error.
        /// </summary>
        protected override void ThreadHandler()
        {
            try
            {
                if (m_ParameterizedThreadStart != null)
                {
                    m_ParameterizedThreadStart(this, m_obj); 
                }
            }
            catch (DorteRo.ThreadStoppingException)
            {
                DorviTecDebug.Log("Thread Stopped.");
            }
            catch (Exception e)
            { 
                DorviTecDebug.Log("error:" + e);
            }
        }

        /// <summary>
        /// Starts the thread at once in an MTA apartment and returns the instance, so the caller
        /// can stop it later.
        /// </summary>
        public static CParameterThread QueueUserWorkItem(CParameterThread.CParameterizedThreadHandler threadStart, object obj, ThreadPriority priority = ThreadPriority.Normal, bool bBackground = true, WaitHandle outerWaitEvent = null)
        {
            CParameterThread s = new CParameterThread( bBackground , priority , threadStart , obj , outerWaitEvent);
            s.Start(false, ApartmentState.MTA);
            return s;
        }

        /// <summary>
        /// Same as above, but with several outer handles, and all parameters must be given.
        /// </summary>
        public static CParameterThread QueueUserWorkItem(CParameterThread.CParameterizedThreadHandler threadStart, object obj, ThreadPriority priority , bool bBackground, WaitHandle[] outerWaitEvents)
        {
            CParameterThread s = new CParameterThread(bBackground, priority, threadStart, obj, outerWaitEvents);
            s.Start(false, ApartmentState.MTA);
            return s;

        }
    }
}
