using System.Collections.Generic;

namespace ExchangeHub.AppUpdate
{
    /// <summary>
    /// Looks for a newer program version on the site and tells the UI about it.
    /// </summary>
    public class NewVersionNotificator
    {
        /// <summary>
        /// The customization allows the check (TaskManagerStartParams.EnableVersionCheck).
        /// </summary>
        public static bool _bEnabledByCustom = true;

        const string SECTION = "NewVersion";

        /// <summary>
        /// The user allows the check (stored in the providers engine config).
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                Tools.NetIniFile ini = PEMain.st.peConfig;
                return ini == null || ini.ReadInt(SECTION, "Enabled", 1) != 0;
            }
        }

        public void SetEnableState(bool enabled)
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return;
            ini.WriteInt(SECTION, "Enabled", enabled ? 1 : 0);
            ini.Save();
        }

        /// <summary>
        /// Adds the version check task to result when a check is due.
        /// </summary>
        public void TryCheck(Task.EForceMode force, List<Task> result)
        {
            // FILL: when _bEnabledByCustom && IsEnabled && !PEMain.st.InitParameters
            // .bDisableAutoDetectNewVersions (force != None skips the once-a-day limit kept in
            // TaskManager._m.Settings element "NewVersion"), add a task that downloads the version
            // file of the site for PEMain.st.InitParameters.LastVersionOnSiteCfgPrefix, compares
            // it with ApplicationVersion and remembers the newer version for the UI
            // (IsNewVersionAvailable/GetLastVersionOnSite in 008), plus a HistoryDownloaderTask.
            // Callers: TaskManager.AfterUIinit:113 and CheckAll:391 (AddTasks follows).
            throw new System.NotImplementedException("FILL");
        }
    }
}
