namespace ProgDvbCommon
{
    /// <summary>
    /// The log of the user interface (UI.log in the logs folder), on when the options turn logs
    /// on. Until the options are read, lines go to the startup log.
    /// </summary>
    public static class UILog
    {
        static Tools.Log _Log = null;

        public static bool IsLogEnabled
        {
            get { return CPC.UIOptions.bLogEnabled; }
        }

        public static void Log(string s)
        {
            if (!IsLogEnabled)
            {
                Tools.StartupLog.stWriteLine(s);
                return;
            }
            if (_Log == null)
                _Log = new Tools.Log(CPC.Helpers.MyFolders.GetLogsPath(), "UI.log", true);
            _Log.WriteLine(System.DateTime.Now.ToString("HH:mm:ss.fff") + " " + s);
        }
    }
}
