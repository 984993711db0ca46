using System;
using System.IO;
using NoPCL;

namespace CPC.Helpers
{
    /// <summary>
    /// The folders of the application: the data folder the host hands in at start (options,
    /// channel lists, key bindings), the logs, the application folder (skins) and the
    /// recordings.
    /// </summary>
    public static class MyFolders
    {
        /// <summary>
        /// The options file in the data folder.
        /// </summary>
        public static string IniFileName = "UIOptions.ini";

        /// <summary>
        /// The data folder is on the external storage (the logs of some editions go there).
        /// </summary>
        public static bool IsSdcardMode = false;

        /// <summary>
        /// An edition may move the logs folder; the first handler that gives a folder wins.
        /// </summary>
        public static event UiLogsFolderHandler uiLogsFolder;

        /// <summary>
        /// The logs folder that can be shown to the user (the log export option); null when the
        /// logs are private.
        /// </summary>
        public static PclFolder PublicLogPath = null;

        static PclFolder _DataPath = null;
        static PclFolder _ApplicationPath = null;
        static PclFolder _LogsPath = null;

        /// <summary>
        /// Sets the folders at start: the data folder the host gives, and the folder of the
        /// application files (null: the data folder).
        /// </summary>
        public static void Init(PclFolder dataFolder, PclFolder applicationFolder)
        {
            _DataPath = dataFolder;
            _ApplicationPath = applicationFolder ?? dataFolder;
            _LogsPath = null;
        }

        public static PclFolder GetDataPath()
        {
            if (_DataPath == null)
                _DataPath = API.Owner.Folder_FromPath(AppContext.BaseDirectory);
            return _DataPath;
        }

        public static PclFolder GetApplicationPath()
        {
            return _ApplicationPath ?? GetDataPath();
        }

        /// <summary>
        /// The logs folder: the one an edition gives (uiLogsFolder), else Logs in the data folder.
        /// </summary>
        public static PclFolder GetLogsPath()
        {
            if (_LogsPath == null)
            {
                UiLogsFolderHandler ev = uiLogsFolder;
                if (ev != null)
                {
                    foreach (UiLogsFolderHandler h in ev.GetInvocationList())
                    {
                        PclFolder f = h(Customization.Manager.OrigenalAppName ?? "");
                        if (f != null)
                        {
                            _LogsPath = f;
                            break;
                        }
                    }
                }
                if (_LogsPath == null)
                    _LogsPath = GetDataPath().OpenOrCreateFolder("Logs");
            }
            return _LogsPath;
        }

        /// <summary>
        /// The application data folder of that application on the external storage.
        /// </summary>
        public static PclFolder DoUiGetAppDataFolder(string appname)
        {
            if (IsSdcardMode)
            {
                string sd = Path.Combine("/sdcard", appname);
                Directory.CreateDirectory(sd);
                return API.Owner.Folder_FromPath(sd);
            }
            return GetDataPath();
        }

        /// <summary>
        /// Creates the recordings folder when it does not exist yet.
        /// </summary>
        public static void CheckAndCreateRecordPath()
        {
            try
            {
                string p = Engines.EnginesSettings.RecordPath;
                if (!string.IsNullOrEmpty(p) && !Directory.Exists(p))
                    Directory.CreateDirectory(p);
            }
            catch (Exception e)
            {
                ProgDvbCommon.UILog.Log("CheckAndCreateRecordPath: " + e.Message);
            }
        }

        /// <summary>
        /// A path inside the data folder is shown relative to it ("Records/a.ts"); others as they
        /// are.
        /// </summary>
        public static string RemoveDataPathIfNeed(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            string d = GetDataPath().GetPath();
            if (!string.IsNullOrEmpty(d) && path.StartsWith(d, StringComparison.OrdinalIgnoreCase))
                return path.Substring(d.Length).TrimStart('/', '\\');
            return path;
        }

        /// <summary>
        /// Writes a TV sources template (name.tvst with that text) into the data folder, where the
        /// TV sources page installs it from.
        /// </summary>
        public static void InstallTvstFile(string name, string text)
        {
            // The folder TvSourcesTemplateManager reads the user's templates from.
            try
            {
                PclFolder folder = GetDataPath().OpenOrCreateFolder("Templates");
                PclFile f = folder.OpenFileInfo(name + ".tvst");
                f.WriteAllTextEnc(text ?? "", null);
            }
            catch (Exception e)
            {
                ProgDvbCommon.UILog.Log("InstallTvstFile: " + name + " " + e.Message);
            }
        }
    }
}
