using ChList;
using NoPCL;
using ProvidersEngine;
using Tools;

namespace UIC
{
    /// <summary>
    /// The program's life cycle: the platform host calls Start once with its data folder, and
    /// DoCloseApplication ends the program.
    /// </summary>
    public class MainLifeCycle
    {
        public static MainLifeCycle _m = new MainLifeCycle();

        /// <summary>
        /// Set when the application is closing for good, so that nothing is kept in the background.
        /// </summary>
        public bool bForceTotalExit = false;

        /// <summary>
        /// Starts the program over the host's data folder: data, logs and channel lists live there.
        /// </summary>
        public void Start(string dataPath)
        {
            bForceTotalExit = false;
            PclFolder folder = API.Owner.Folder_FromPath(dataPath);
            StartupLog._mWR = new StartupLog(folder, "Startup.log", Log.bEnabledLogs);

            InitParameters p = new InitParameters();
            p.LogsPath = folder;
            p.ApplicationDataPath = folder;
            p.ApplicationRootPath = folder;
            p.ChannelList = new ChannelList(folder.OpenOrCreateFolder("Channels"));
            ProvidersEngineInterface.Init(p, null);

            ProvidersEngineInterface.AfterInitOfUI();
        }

        public void DoCloseApplication()
        {
            bForceTotalExit = true;
            ProvidersEngineInterface.Done();
        }
    }
}
