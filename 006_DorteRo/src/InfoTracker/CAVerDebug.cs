using System;
using System.Diagnostics;
using System.Threading;

namespace InfoTracker
{
    /// <summary>
    /// The program's debug log: each line goes to the trace listeners (the debugger output on Windows)
    /// with the time and the thread id.
    /// </summary>
    public static class CAVerDebug
    {
        public static void Log(String strFormat, params object[] args)
        {
            String strMessage = strFormat ?? "";
            if (args != null && args.Length > 0)
            {
                try
                {
                    strMessage = String.Format(strFormat, args);
                }
                catch (FormatException)
                {
                    strMessage = strFormat + " " + String.Join(", ", args);
                }
            }

            Trace.WriteLine(String.Format("[{0:HH:mm:ss.fff}][{1}] {2}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, strMessage));
        }

        public static void Log(Exception ex)
        {
            Log("{0}", ex);
        }
    }
}
