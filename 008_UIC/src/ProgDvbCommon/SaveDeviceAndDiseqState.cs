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

        public SaveDeviceAndDiseqState()
        {
        }

        /// <summary>
        /// Copies the sources files of the data folder into its backup folder.
        /// </summary>
        public void Save(PclFolder dataFolder)
        {
            // FILL: caller TVSources/TvSourcesDialogState.cs:28 when the page opens. Save the
            // current tree first (Providers.TvSourcesManager._m save), then copy the TV sources files
            // (the providers config / tree files Providers.ProvidersConfigFile writes) from
            // dataFolder into dataFolder/BACKUP_FOLDER, replacing an older copy.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Copies the backup back and reloads the sources (Cancel of the page).
        /// </summary>
        public void Restore(PclFolder dataFolder)
        {
            // FILL: caller TVSources/TvSourcesDialogState.cs (Cancel). Copy the files of
            // dataFolder/BACKUP_FOLDER back over the data folder and reload the tree
            // (Providers.TvSourcesManager._m.LoadTree) and the devices.
            throw new System.NotImplementedException("FILL");
        }
    }
}
