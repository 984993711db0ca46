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

        /// <summary>
        /// When TrySetLastChannel is asked to play the last channel.
        /// </summary>
        public enum ETrySetLastChannelMode
        {
            AfterStart,
            AfterOptionsChanges
        }

        /// <summary>
        /// Plays the channel that played last, as the options say (UIOptions.SetLastChannelOnStartMode).
        /// </summary>
        public void TrySetLastChannel(ETrySetLastChannelMode mode)
        {
            // FILL: callers: the start (after the UI and the engine, uic-a section 5 step 8) with
            // AfterStart, PelroFenCustom.cs:93 with AfterOptionsChanges (after the first channel list
            // import). Read the last played channel (UIOptions / the channels history, the ID saved
            // at the last SetCurrentChannel), and when the options' ESetLastChannelMode asks for it
            // (and, for AfterStart, nothing plays yet) play it through CPC.Engines.Main.SetCurrentChannel
            // (SetChannelParams.ParamsForChannelID(id, false)) and select it in the list
            // (CPC.UI.UIChList.State.Set); when the channel is gone from the list show the channel list.
            throw new System.NotImplementedException("FILL");
        }

        public void DoCloseApplication()
        {
            bForceTotalExit = true;
            ProvidersEngineInterface.Done();
        }
    }
}
