using System;

namespace DorteRo
{
    /// <summary>
    /// DorteRo's debug log; it writes through the program's log (InfoTracker.CAVerDebug).
    /// </summary>
    public static class DorviTecDebug
    {
        public static void Log()
        {
            InfoTracker.CAVerDebug.Log("");
        }

        public static void Log(String strFormat, params object[] args)
        {
            InfoTracker.CAVerDebug.Log(strFormat, args);
        }

        public static void Log(Exception ex)
        {
            InfoTracker.CAVerDebug.Log(ex);
        }
    }
}
