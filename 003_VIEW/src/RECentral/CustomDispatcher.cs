/*
 * Runs posted actions one at a time on a single background thread, pulling them from a blocking
 * queue. Start builds a fresh queue and cancellation source and launches the worker. PostTask
 * enqueues until Shutdown, which enqueues a stop marker, blocks further posts, cancels the token
 * and aborts the worker. The worker skips queued work when the backlog is large and pauses after
 * each action it runs, so bursts are thinned and throttled rather than all executed.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Interop;

using InfoTracker;

namespace RECentral
{
    public class CustomDispatcher
    {
        /// <summary>
        /// Set true when the worker thread begins and false when it exits or Shutdown runs.
        /// </summary>
        public bool bisRun = false;

        /// <summary>
        /// Queue item; when bIsShutDownAction is true the worker ends its loop without invoking
        /// oAction.
        /// </summary>
        public struct CustomAction
        {
            public Action oAction;
            public bool bIsShutDownAction;
        }

        //BlockingCollection is a generic Blocking Queue container. 
        //Take() is a thread-safe blocking call. 
        private BlockingCollection<CustomAction> dispatchQueue;

        private bool isShutdown;
        private Thread dispatchThread;
        private CancellationTokenSource cts;

        private object objLock = new object();
        public string strUserName = "Default";

        /// <summary>
        /// Backlog threshold: an item is run only if fewer than this many remain queued after
        /// taking it. With 5 and seven items posted at once, the first two are dropped (6 and 5
        /// left) and the third runs (4 left).
        /// </summary>
        public int nLessNumber = 5;

        /// <summary>
        /// Pause after each executed action, which bounds the run rate to roughly one action per
        /// this many milliseconds.
        /// </summary>
        public int nSleepTime = 200;   //ms

        /// <summary>
        /// Cleared by Shutdown and set again by Start, so posts made between them are silently
        /// ignored.
        /// </summary>
        private bool bCanAdd = true;

        /// <summary>
        /// Stops the dispatch queue.
        /// </summary>
        ~CustomDispatcher()
        {
            // If Start never ran, dispatchQueue is null and Shutdown's catch logs the resulting
            // exception instead of throwing from the finalizer.
            Shutdown();
        }


        /// <summary>
        /// Start the Dispatch Queue.  The Queue is a BlockingCollection of Actions, run on a background thread.
        /// </summary>
        public void Start()
        {
            isShutdown = false;

            bCanAdd = true;

            // A new queue per Start means anything left from a previous run is discarded.
            dispatchQueue = new BlockingCollection<CustomAction>();

            cts = new CancellationTokenSource();


            // Any earlier worker is aborted before a new one is created, so only one thread
            // consumes the queue.
            if (dispatchThread != null && dispatchThread.IsAlive)
            {
                dispatchThread.Abort();
            }

            dispatchThread = null;
            dispatchThread = new Thread(() =>
            {
                bisRun = true;
                try
                {
                    while (!isShutdown)
                    {
                        CustomAction action;

                        // The one-second timeout lets the loop recheck isShutdown; once cts is
                        // cancelled, TryTake throws OperationCanceledException, which ends the
                        // thread through the catch below.
                        if (dispatchQueue.TryTake(out action, 1000, cts.Token))
                        {
                            if (action.bIsShutDownAction)
                            {
                                break;
                            }

                            if (this.dispatchQueue.Count < this.nLessNumber)
                            {
                                try
                                {
                                    action.oAction();
                                }
                                catch (Exception e)
                                {
                                    // Failures are logged and swallowed so one bad action does not
                                    // stop the worker.
                                    CAVerDebug.Log(e.Message);
                                }

                                Thread.Sleep(this.nSleepTime);
                            }
                            else
                            {
                                action.oAction = null;
                            }
                        }

                        if (isShutdown)
                        {
                            break;
                        }
                    }
                }
                catch (System.OperationCanceledException)
                {
                    System.Console.WriteLine($"Take operation was canceled. IsCancellationRequested={cts.IsCancellationRequested}");
                }

                bisRun = false;
            });

            //Add this thread as a Background process, so we don't have to clean if this is used as a non-primary thread
            dispatchThread.IsBackground = true;
            dispatchThread.Start();

            dispatchThread.Name = strUserName;
        }

        /// <summary>
        /// Cleanly stops / shuts down the Dispatch queue.
        /// </summary>
        public void Shutdown()
        {
            try
            {
                isShutdown = true;
                // The marker wakes a worker blocked in TryTake; it is added before bCanAdd is
                // cleared and before the token is cancelled.
                dispatchQueue.Add(new CustomAction() { oAction = () => isShutdown = true, bIsShutDownAction = true });

                bCanAdd = false;

                cts.Cancel(false);

                if (dispatchThread != null && dispatchThread.IsAlive)
                {
                    dispatchThread.Abort();
                }
                dispatchThread = null;

                bisRun = false;
            }
            catch (Exception e)
            {
                CAVerDebug.Log(e.Message);
            }
        }

        /// <summary>
        /// Post a task to the queue
        /// </summary>
        /// <param name="action"></param>
        public void PostTask(Action action)
        {
            // Start must have run first, or dispatchQueue is null and Add throws.
            if (bCanAdd)
            {
                //Add the Task
                dispatchQueue.Add(new CustomAction() { oAction = action, bIsShutDownAction = false });
            }
        }
    }
}
