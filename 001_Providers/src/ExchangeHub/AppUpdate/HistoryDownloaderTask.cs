using System.Collections.Generic;

namespace ExchangeHub.AppUpdate
{
    /// <summary>
    /// Downloads the version history text of the program into the application data folder
    /// (History.txt); the two paths are set from InitParameters.m_HistoryFileUri at Init.
    /// </summary>
    public class HistoryDownloaderTask : Task
    {
        public static string _remoteHistoryFilePath = "";
        public static string _remoteHistoryFilePathRus = "";

        public const string LOCAL_FILE_NAME = "History.txt";

        public HistoryDownloaderTask(EForceMode force, bool russian)
            : base(russian ? _remoteHistoryFilePathRus : _remoteHistoryFilePath)
        {
            m_ForceModeBase = force;
            m_Caption = "Version history";
            m_UniqClassID = "HistoryDownloaderTask";
            m_bIsServiceTask = true;
            m_FileName = PEMain.st.InitParameters.ApplicationDataPath.OpenFileInfo(LOCAL_FILE_NAME);
        }

        public override ESortIndex GetSortIndex()
        {
            return ESortIndex.AppUpdate;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            if (result != EResult.OK && (m_ForceModeBase & EForceMode.ShowError) != 0)
                TaskReportManager._m.AddItem(true, GetUICaption(), result.ToString(), null, null);
            base.OnFinish(result, newTasks);
        }
    }
}
