using System.Collections.Generic;
using NoPCL;

namespace ExchangeHub.AppUpdate
{
    /// <summary>
    /// Downloads the version history text of the program into the application data folder
    /// (History.txt) and reads the newest version from it; the two paths are set from
    /// InitParameters.m_HistoryFileUri at Init. With no path set nothing is downloaded.
    /// </summary>
    public class HistoryDownloaderTask : HistoryBaseDownloaderTask
    {
        public static string _remoteHistoryFilePath = "";
        public static string _remoteHistoryFilePathRus = "";

        public const string LOCAL_FILE_NAME = "History.txt";

        public HistoryDownloaderTask(EForceMode force, bool russian)
            : base(russian ? _remoteHistoryFilePathRus : _remoteHistoryFilePath, force, null)
        {
            m_Caption = "Version history";
            m_UniqClassID = "HistoryDownloaderTask";
            m_FileName = PEMain.st.InitParameters.ApplicationDataPath.OpenFileInfo(LOCAL_FILE_NAME);
            m_bTempFile = false;
        }

        public void SetHandler(VersionHandler handler)
        {
            m_Handler = handler;
        }

        public static PclFile GetLocalFile()
        {
            return PEMain.st.InitParameters.ApplicationDataPath.OpenFileInfo(LOCAL_FILE_NAME);
        }
    }
}
