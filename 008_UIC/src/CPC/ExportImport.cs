using NoPCL;

namespace CPC
{
    /// <summary>
    /// Export and import of the settings and channel lists (a copy of the data folder's files),
    /// and export of the logs.
    /// </summary>
    public static class ExportImport
    {
        /// <summary>
        /// Copies the settings and channel files of the data folder into dest; null on success,
        /// else the error text. withChannels adds the channel lists.
        /// </summary>
        public static string ExportConfigsAndChannels(PclFolder dataFolder, PclFolder dest, bool withChannels)
        {
            // FILL: caller ExportImportOptions.cs:131 (worker thread). Copy into dest the options
            // ini (Helpers.MyFolders.IniFileName), the key bindings (ActionsKeys.bin), the providers
            // config files and, with withChannels, the channel storage and tree files of the data
            // folder (the "Channels" folder with its files, ChList.ChannelList.TREES_LIST_FILE_NAME).
            // Save the current state first (UIOptions.Ini.Save(), ChList.ChannelList._m.Save(null)).
            // Any IO error returns its message.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Copies back what ExportConfigsAndChannels wrote in source into the data folder; null on
        /// success, else the error text.
        /// </summary>
        public static string ImportConfigsAndChannels(PclFolder source, PclFolder dataFolder, bool withChannels, bool onlyIfNewer)
        {
            // FILL: caller ExportImportOptions.cs:159 (worker thread; then the page reloads the
            // options through UicApi.Owner.LoadSettingsAfterImportConfigs and the lists). Check that
            // source holds an export (the options ini at least; none -> error text), copy its files
            // over the data folder's (with onlyIfNewer only newer ones), channel files only with
            // withChannels. Any IO error returns its message.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Copies every log file of source into dest; false when any copy failed.
        /// </summary>
        public static bool ExportLogs(PclFolder source, PclFolder dest)
        {
            if (source == null || dest == null)
                return false;
            bool ok = true;
            foreach (string name in source.GetShortFileNames("*"))
            {
                try
                {
                    PclFile s = source.OpenFileInfo(name);
                    s.CopyTo(dest.OpenFileInfo(name));
                }
                catch (System.Exception e)
                {
                    ProgDvbCommon.UILog.Log("ExportLogs: " + name + " " + e.Message);
                    ok = false;
                }
            }
            return ok;
        }
    }
}
