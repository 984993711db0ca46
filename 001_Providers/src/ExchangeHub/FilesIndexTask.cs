using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using NoPCL;

namespace ExchangeHub
{
    /// <summary>
    /// Checks the index of the DVB table files (transponder lists, mux tables) on the update
    /// server and queues the downloads of changed files. The server is the site folder of the
    /// version history (InitParameters.m_HistoryFileUri); its folder "DvbTables" holds
    /// "index.txt" with one line per file: path relative to the Transponders folder (with '/'),
    /// MD5 in hex and optionally the ID of the pack the file belongs to, separated by ';'.
    /// </summary>
    public class FilesIndexTask : Task
    {
        public const string TABLES_FOLDER = "DvbTables";
        public const string INDEX_FILE = "index.txt";

        private DateTime m_UtcLastUpdate;
        private string m_PackID;
        private string m_Root;

        /// <summary>
        /// bForEnd is set when there is nothing to check (then the task is not queued); packID
        /// limits the check to the files of one pack, empty for all.
        /// </summary>
        public FilesIndexTask(EForceMode force, out bool bForEnd, DateTime utcLastUpdate, string packID)
            : base("")
        {
            m_UtcLastUpdate = utcLastUpdate;
            m_UtcMinFilesDateTime = utcLastUpdate;
            m_PackID = packID ?? "";
            m_ForceModeBase = force;
            m_Caption = "DVB tables";
            m_UniqClassID = "FilesIndexTask" + m_PackID;
            m_bIsServiceTask = true;
            m_Root = GetServerRoot();
            bForEnd = string.IsNullOrEmpty(m_Root);
            if (!bForEnd)
            {
                m_Url = m_Root + TABLES_FOLDER + "/" + INDEX_FILE;
                m_FileName = API.Owner.File_GetTempFile();
                m_bTempFile = true;
            }
        }

        /// <summary>
        /// The site folder (ending with '/') of the version history address; empty when none is
        /// set.
        /// </summary>
        public static string GetServerRoot()
        {
            string s = AppUpdate.HistoryDownloaderTask._remoteHistoryFilePath;
            if (string.IsNullOrEmpty(s))
                return "";
            int p = s.LastIndexOf('/');
            return p < 0 ? "" : s.Substring(0, p + 1);
        }

        public static PclFolder GetTablesFolder()
        {
            return PEMain.st.InitParameters.ApplicationRootPath.OpenOrCreateFolder("Transponders");
        }

        public override bool IsRequestCheckTime()
        {
            return (m_ForceModeBase & EForceMode.UpdateIfSame) == 0;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            if (result == EResult.OK)
            {
                string error = null;
                try
                {
                    int n = 0;
                    foreach (string line in m_FileName.ReadAllLines())
                    {
                        string s = line.Trim();
                        if (s.Length == 0 || s[0] == '#' || s[0] == ';')
                            continue;
                        string[] parts = s.Split(';');
                        string rel = parts[0].Trim().Replace('\\', '/');
                        string md5 = parts.Length > 1 ? parts[1].Trim().ToLowerInvariant() : "";
                        string pack = parts.Length > 2 ? parts[2].Trim() : "";
                        if (rel.Length == 0 || rel.StartsWith("/") || rel.Contains(".."))
                            continue;
                        if (m_PackID.Length > 0 && !string.Equals(pack, m_PackID, StringComparison.OrdinalIgnoreCase))
                            continue;
                        PclFile local = GetLocalFile(rel, false);
                        bool exists = local.IsExists();
                        if ((m_ForceModeBase & EForceMode.OnlyIfNeedWeb) != 0 && exists)
                            continue;
                        if (exists && md5.Length > 0 && GetMd5(local) == md5 && (m_ForceModeBase & EForceMode.ForceFromServer) != EForceMode.ForceFromServer)
                            continue;
                        newTasks.Add(new TableFileTask(m_Root + TABLES_FOLDER + "/" + rel, rel, md5, m_ForceModeBase));
                        n++;
                    }
                    if (TaskManager._m.m_Log != null)
                        TaskManager._m.m_Log.WriteLine("DVB tables to update: " + n.ToString());
                    if (n == 0 && (m_ForceModeBase & EForceMode.ShowNoResult) != 0)
                        TaskReportManager._m.AddItem(false, GetUICaption(), "No changes", null, null);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                if (error != null && (GetForceMode() & EForceMode.ShowError) != 0)
                    TaskReportManager._m.AddItem(true, GetUICaption(), error, null, null);
            }
            Destroy();
            base.OnFinish(result, newTasks);
        }

        /// <summary>
        /// The file of the tables folder for a relative path; with create its folders are made.
        /// </summary>
        static PclFile GetLocalFile(string rel, bool create)
        {
            PclFolder folder = GetTablesFolder();
            string[] names = rel.Split('/');
            for (int i = 0; i < names.Length - 1; i++)
                folder = create ? folder.OpenOrCreateFolder(names[i]) : folder.OpenDirInfo(names[i]);
            return folder.OpenFileInfo(names[names.Length - 1]);
        }

        static string GetMd5(PclFile f)
        {
            try
            {
                byte[] hash;
                using (System.IO.Stream s = f.OpenExistsStreamForRead())
                using (MD5 h = MD5.Create())
                {
                    hash = h.ComputeHash(s);
                }
                f.AfterCloseLastStream();
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Download of one table file; a file whose MD5 does not match the index is not taken.
        /// </summary>
        class TableFileTask : Task
        {
            string m_Rel;
            string m_Md5;

            public TableFileTask(string url, string rel, string md5, EForceMode force)
                : base(url)
            {
                m_Rel = rel;
                m_Md5 = md5;
                m_ForceModeBase = force;
                m_Caption = "DVB tables: " + rel;
                m_UniqClassID = "DvbTable:" + rel;
                m_bIsServiceTask = true;
                m_FileName = API.Owner.File_GetTempFile();
                m_bTempFile = true;
            }

            public override void OnFinish(EResult result, List<Task> newTasks)
            {
                // Download errors are reported by the task manager.
                string error = null;
                if (result == EResult.OK)
                {
                    if (m_Md5.Length > 0 && GetMd5(m_FileName) != m_Md5)
                    {
                        error = "Wrong checksum";
                    }
                    else
                    {
                        try
                        {
                            PclFile dest = GetLocalFile(m_Rel, true);
                            if (dest.IsExists())
                                dest.DeleteFile();
                            m_FileName.CopyTo(dest);
                            TaskReportManager._m.SetFilesUpdated();
                            Providers.Satellite.TranspondersBase.MuxTablesManager._m.Reset();
                        }
                        catch (Exception e)
                        {
                            error = e.Message;
                        }
                    }
                }
                if (error != null && (GetForceMode() & EForceMode.ShowError) != 0)
                    TaskReportManager._m.AddItem(true, GetUICaption(), error, null, null);
                Destroy();
                base.OnFinish(result, newTasks);
            }
        }
    }
}
