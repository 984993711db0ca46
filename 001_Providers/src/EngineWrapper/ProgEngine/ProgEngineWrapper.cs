namespace EngineWrapper.ProgEngine
{
    /// <summary>
    /// Log of the engine wrapper (text protocol errors and the like).
    /// </summary>
    public class ProgEngineWrapper
    {
        public static Tools.Log g_Log = null;

        /// <summary>
        /// Writes to g_Log, or to the startup log while g_Log is not set.
        /// </summary>
        public static void LogLine(string s)
        {
            if (g_Log != null)
                g_Log.WriteLine(s);
            else
                Tools.StartupLog.stWriteLine(s);
        }
    }
}
