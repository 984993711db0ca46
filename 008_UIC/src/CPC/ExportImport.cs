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
        /// The settings files of the data folder: every options file (*.ini), the key bindings,
        /// the scheduler's tasks. The licence files stay with the device.
        /// </summary>
        static readonly string[] SETTINGS_MASKS = new string[] { "*.ini", "ActionsKeys.bin", "scheduler.dat" };

        /// <summary>
        /// The folders of the data folder with the user's TV sources templates and, with the
        /// channels, the channel base and lists.
        /// </summary>
        const string TEMPLATES_FOLDER = "Templates";
        const string CHANNELS_FOLDER = "Channels";

        /// <summary>
        /// Copies the settings and channel files of the data folder into dest; null on success,
        /// else the error text. withChannels adds the channel lists.
        /// </summary>
        public static string ExportConfigsAndChannels(PclFolder dataFolder, PclFolder dest, bool withChannels)
        {
            if (dataFolder == null || dest == null || string.IsNullOrEmpty(dest.GetPath()))
                return Loc.GetString("Some file error");
            try
            {
                // What is in memory goes to the files first.
                UIOptions.Ini.Save();
                if (withChannels && ChList.ChannelList._m != null)
                    ChList.ChannelList._m.Save(new ChList.SaveParameters());

                if (!dest.DirectoryExists())
                    System.IO.Directory.CreateDirectory(dest.GetPath());
                CopySettings(dataFolder, dest, false);
                CopyFolder(dataFolder.OpenDirInfo(TEMPLATES_FOLDER), dest, TEMPLATES_FOLDER, false);
                if (withChannels)
                    CopyFolder(GetChannelsFolder(dataFolder), dest, CHANNELS_FOLDER, false);
            }
            catch (System.Exception e)
            {
                ProgDvbCommon.UILog.Log("ExportConfigsAndChannels: " + e.ToString());
                return e.Message;
            }
            return null;
        }

        /// <summary>
        /// Copies back what ExportConfigsAndChannels wrote in source into the data folder; null on
        /// success, else the error text.
        /// </summary>
        public static string ImportConfigsAndChannels(PclFolder source, PclFolder dataFolder, bool withChannels, bool onlyIfNewer)
        {
            if (source == null || dataFolder == null || !source.DirectoryExists() || !source.FileExists(Helpers.MyFolders.IniFileName))
                return Loc.GetString("No exported settings in this folder") + "\n" + (source == null ? "" : source.GetPath());
            try
            {
                CopySettings(source, dataFolder, onlyIfNewer);
                CopyFolder(source.OpenDirInfo(TEMPLATES_FOLDER), dataFolder, TEMPLATES_FOLDER, onlyIfNewer);
                if (withChannels)
                {
                    PclFolder ch = source.OpenDirInfo(CHANNELS_FOLDER);
                    if (ch.DirectoryExists())
                        CopyFiles(ch, GetChannelsFolder(dataFolder), "*", onlyIfNewer);
                }
                CPCScheduler._m.Reload();
            }
            catch (System.Exception e)
            {
                ProgDvbCommon.UILog.Log("ImportConfigsAndChannels: " + e.ToString());
                return e.Message;
            }
            return null;
        }

        /// <summary>
        /// The folder of the channel base: the channel list's own, else "Channels" of the data
        /// folder.
        /// </summary>
        static PclFolder GetChannelsFolder(PclFolder dataFolder)
        {
            if (ChList.ChannelList._m != null && ChList.ChannelList._m.CurrentPath != null && !string.IsNullOrEmpty(ChList.ChannelList._m.CurrentPath.GetPath()))
                return ChList.ChannelList._m.CurrentPath;
            return dataFolder.OpenOrCreateFolder(CHANNELS_FOLDER);
        }

        static void CopySettings(PclFolder source, PclFolder dest, bool onlyIfNewer)
        {
            foreach (string mask in SETTINGS_MASKS)
                CopyFiles(source, dest, mask, onlyIfNewer);
        }

        static void CopyFolder(PclFolder source, PclFolder destParent, string name, bool onlyIfNewer)
        {
            if (source == null || !source.DirectoryExists() || source.GetShortFileNames("*").Length == 0)
                return;
            CopyFiles(source, destParent.OpenOrCreateFolder(name), "*", onlyIfNewer);
        }

        static void CopyFiles(PclFolder source, PclFolder dest, string mask, bool onlyIfNewer)
        {
            string[] names = source.GetShortFileNames(mask);
            if (names.Length == 0)
                return;
            foreach (string name in names)
            {
                PclFile s = source.OpenFileInfo(name);
                PclFile d = dest.OpenFileInfo(name);
                if (onlyIfNewer && d.IsExists() && d.GetWriteDateTime() >= s.GetWriteDateTime())
                    continue;
                s.CopyTo(d);
            }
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
