using System;
using System.Collections.Generic;

namespace ExchangeHub
{
    /// <summary>
    /// Checks the index of the DVB table files (transponder lists, mux tables) on the update
    /// server and queues the downloads of changed files.
    /// </summary>
    public class FilesIndexTask : Task
    {
        private DateTime m_UtcLastUpdate;

        /// <summary>
        /// bForEnd is set when there is nothing to check (then the task is not queued).
        /// </summary>
        public FilesIndexTask(EForceMode force, out bool bForEnd, DateTime utcLastUpdate, string caption)
            : base("")
        {
            // FILL: set m_Url to the index file of the DVB tables on the update server (built from
            // PEMain.st.InitParameters: ApplicationName/ApplicationVersion/LastVersionOnSiteCfgPrefix),
            // m_FileName = NoPCL.API.Owner.File_GetTempFile() (m_bTempFile = true), m_Caption =
            // caption or "DVB tables", m_UniqClassID = "FilesIndexTask", m_ForceModeBase = force,
            // m_UtcLastUpdate = m_UtcMinFilesDateTime = utcLastUpdate; bForEnd = true when no update
            // server is configured (nothing to do). Caller: TaskManager.GetAllTasks:433 (queued
            // only when !bForEnd).
            m_UtcLastUpdate = utcLastUpdate;
            throw new NotImplementedException("FILL");
        }

        public override bool IsRequestCheckTime()
        {
            return (m_ForceModeBase & EForceMode.UpdateIfSame) == 0;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            // FILL: on OK parse the downloaded index (file name, size/date or md5 per line),
            // compare with the files in PEMain.st.InitParameters.ApplicationDataPath "Transponders"
            // (see Providers.Satellite.TranspondersBase.TransponderList folders) and add one
            // download task per changed file to newTasks; when files were replaced call
            // TaskReportManager._m.SetFilesUpdated() so ProvidersManager.AfterUpdateTransponderFiles
            // runs at the end of the queue. Errors are reported with AddItem when
            // (GetForceMode() & ShowError) != 0. Always end with base.OnFinish.
            throw new NotImplementedException("FILL");
        }
    }
}
