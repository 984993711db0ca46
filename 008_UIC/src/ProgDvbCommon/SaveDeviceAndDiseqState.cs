using NoPCL;

namespace ProgDvbCommon
{
    /// <summary>
    /// A copy of the TV sources tree and device settings, so a cancelled TV sources page can put
    /// them back.
    /// </summary>
    public class SaveDeviceAndDiseqState
    {
        public const string BACKUP_FOLDER = "TvSourcesBackup";

        /// <summary>
        /// The sources tree and the providers engine settings (devices switched on, families of
        /// network sources).
        /// </summary>
        static readonly string[] FILES = new string[] { "DiseqTree.ini", "ProvidersEngine.ini" };

        public SaveDeviceAndDiseqState()
        {
        }

        /// <summary>
        /// Copies the sources files of the data folder into its backup folder.
        /// </summary>
        public void Save(PclFolder dataFolder)
        {
            if (dataFolder == null)
                return;
            Providers.TvSourcesManager._m.SaveTree(null, null);
            if (PEMain.st.peConfig != null)
                PEMain.st.peConfig.Save();
            PclFolder backup = dataFolder.OpenOrCreateFolder(BACKUP_FOLDER);
            foreach (string name in FILES)
            {
                if (backup.FileExists(name))
                    backup.DeleteFile(name);
                if (dataFolder.FileExists(name))
                    dataFolder.OpenFileInfo(name).CopyTo(backup.OpenFileInfo(name));
            }
        }

        /// <summary>
        /// Copies the backup back and reloads the sources (Cancel of the page).
        /// </summary>
        public void Restore(PclFolder dataFolder)
        {
            if (dataFolder == null)
                return;
            PclFolder backup = dataFolder.OpenDirInfo(BACKUP_FOLDER);
            if (backup == null || !backup.DirectoryExists())
                return;
            foreach (string name in FILES)
            {
                if (!backup.FileExists(name))
                    continue;
                if (dataFolder.FileExists(name))
                    dataFolder.DeleteFile(name);
                backup.OpenFileInfo(name).CopyTo(dataFolder.OpenFileInfo(name));
            }
            if (PEMain.st.InitParameters != null)
                PEMain.st.peConfig = new Tools.NetIniFile(PEMain.st.InitParameters.ApplicationDataPath.OpenFileInfo("ProvidersEngine.ini"), true);
            Providers.TvSourcesManager._m.LoadTree(null, null, true);
            System.Collections.Generic.List<Providers.Provider> updated = new System.Collections.Generic.List<Providers.Provider>();
            Providers.TvSourcesManager._m.StartupInitSettingsAndUpdateProvidersIfNeed(updated);
        }
    }
}
