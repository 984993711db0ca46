using NoPCL;

namespace CPC.Engines
{
    /// <summary>
    /// Log of the engines layer. Until Init opens the file, g_EngineLog writes nothing and
    /// WriteLine goes to the startup log.
    /// </summary>
    public static class Log
    {
        public static Tools.Log g_EngineLog = new Tools.Log(null, "Engine.log", false);

        /// <summary>
        /// Opens Engine.log in the logs folder.
        /// </summary>
        public static void Init(PclFolder logsFolder, bool enabled)
        {
            g_EngineLog = new Tools.Log(logsFolder, "Engine.log", enabled);
        }

        public static void WriteLine(string s)
        {
            if (g_EngineLog.IsLogEnabled)
                g_EngineLog.WriteLine(s);
            else
                Tools.StartupLog.stWriteLine(s);
        }
    }
}
