// Stand-in for relive, an outside logging library (not in this repository and not to be had) whose
// CAverDebug.Debug.WriteException 003's user-feedback windows call. It hands the exception on to the program's
// own log, InfoTracker.CAVerDebug (006).
using System;

namespace relive
{
    public static class CAverDebug
    {
        public static class Debug
        {
            public static void WriteException(Exception ex)
            {
                InfoTracker.CAVerDebug.Log(ex);
            }
        }
    }
}
