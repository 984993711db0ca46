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

        private VersionParams m_LastVersionOnSite = null;

        /// <summary>
        /// Adds the version check task to result when a check is due: at most once a day unless
        /// force asks to update anyway (UpdateIfSame). The site is the one of
        /// InitParameters.m_HistoryFileUri; with none set there is nothing to check.
        /// </summary>
        public void TryCheck(Task.EForceMode force, List<Task> result)
        {
            ProvidersEngine.InitParameters p = PEMain.st.InitParameters;
            if (!_bEnabledByCustom || !IsEnabled || p == null || p.bDisableAutoDetectNewVersions)
                return;
            if (string.IsNullOrEmpty(HistoryDownloaderTask._remoteHistoryFilePath) && string.IsNullOrEmpty(HistoryDownloaderTask._remoteHistoryFilePathRus))
                return;
            UpdateProviderRequestParams rp = new UpdateProviderRequestParams(result, force);
            rp.IntervalMode = UpdateProviderRequestParams.EIntervalMode.ByTimer;
            System.DateTime last;
            if ((force & Task.EForceMode.UpdateIfSame) == 0 && !TaskManager._m.Settings.IsGoodTimeForElement(SECTION, rp, System.TimeSpan.FromDays(1), out last))
                return;
            TaskManager._m.Settings.SetElementLastUpdateTimeUtc(SECTION, rp.UtcNow);
            VersionCheckerCreator._m.Create2(result, force, OnVersionFromSite);
        }

        void OnVersionFromSite(VersionParams vp)
        {
            lock (this)
                m_LastVersionOnSite = vp;
            if (TaskManager._m.m_Log != null)
                TaskManager._m.m_Log.WriteLine("Version on site: " + vp.Version + (IsNewVersionAvailable() ? " (new)" : ""));
        }

        /// <summary>
        /// The last version read from the site (an empty Version before any check).
        /// </summary>
        public VersionParams GetLastVersionOnSite()
        {
            lock (this)
                return m_LastVersionOnSite ?? new VersionParams();
        }

        /// <summary>
        /// The site names a version newer than this program that the user did not skip.
        /// </summary>
        public bool IsNewVersionAvailable()
        {
            VersionParams vp = GetLastVersionOnSite();
            if (string.IsNullOrEmpty(vp.Version) || PEMain.st.InitParameters == null)
                return false;
            if (HistoryBaseDownloaderTask.CompareVersions(vp.Version, PEMain.st.InitParameters.ApplicationVersion) <= 0)
                return false;
            Tools.NetIniFile ini = PEMain.st.peConfig;
            return ini == null || ini.ReadString(SECTION, "Skipped", "") != vp.Version;
        }

        /// <summary>
        /// The user does not want to hear about the version on the site any more.
        /// </summary>
        public void DoSkip()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            VersionParams vp = GetLastVersionOnSite();
            if (ini == null || string.IsNullOrEmpty(vp.Version))
                return;
            ini.WriteString(SECTION, "Skipped", vp.Version);
            ini.Save();
        }
    }
}
