using System;
using System.Collections.Generic;
using System.Threading;
using InfoTracker;

namespace DorteRo.UTIL
{
    /// <summary>
    /// Runs the tasks it is given one after another, in the order they were added, on a worker thread
    /// that lives while tasks are pending.
    /// </summary>
    public class TaskQueue
    {
        private readonly Queue<WaitCallback> m_queTasks = new Queue<WaitCallback>();
        private readonly object m_objLock = new object();
        private readonly bool m_bIsBackground;
        private Thread m_tWorker = null;

        public TaskQueue(bool bIsBackground)
        {
            m_bIsBackground = bIsBackground;
        }

        public void AddTask(WaitCallback task)
        {
            if (task == null)
                return;

            lock (m_objLock)
            {
                m_queTasks.Enqueue(task);
                if (m_tWorker == null)
                {
                    m_tWorker = new Thread(DoTasks);
                    m_tWorker.IsBackground = m_bIsBackground;
                    m_tWorker.Start();
                }
            }
        }

        /// <summary>
        /// Drops the tasks that have not started; the running one finishes.
        /// </summary>
        public void Stop()
        {
            lock (m_objLock)
            {
                m_queTasks.Clear();
            }
        }

        private void DoTasks()
        {
            while (true)
            {
                WaitCallback task;
                lock (m_objLock)
                {
                    if (m_queTasks.Count == 0)
                    {
                        m_tWorker = null;
                        return;
                    }
                    task = m_queTasks.Dequeue();
                }

                try
                {
                    task(null);
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("TaskQueue task failed: {0}", ex);
                }
            }
        }
    }
}
