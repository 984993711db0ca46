using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using NoPCL;

namespace ExchangeHub.AppUpdate
{
    /// <summary>
    /// Downloads the version history text of the site and reads the newest version from it. The
    /// text holds blocks that start with a version line ("5.1.2", "v5.1.2 (date)" or, for one
    /// edition, "Droid 5.1.2"), followed by one change note a line; the first block whose
    /// edition fits InitParameters.LastVersionOnSiteCfgPrefix is the newest version.
    /// </summary>
    public class HistoryBaseDownloaderTask : Task
    {
        public delegate void VersionHandler(VersionParams vp);

        protected VersionHandler m_Handler;

        public HistoryBaseDownloaderTask(string url, EForceMode force, VersionHandler handler)
            : base(url)
        {
            m_ForceModeBase = force;
            m_Handler = handler;
            m_bIsServiceTask = true;
            m_FileName = API.Owner.File_GetTempFile();
            m_bTempFile = true;
        }

        public override ESortIndex GetSortIndex()
        {
            return ESortIndex.AppUpdate;
        }

        /// <summary>
        /// No address set: the task ends in Prepare without any download.
        /// </summary>
        public override bool Prepare(ManualResetEvent ev, out EResult res)
        {
            res = string.IsNullOrEmpty(m_Url) ? EResult.Error : EResult.OK;
            return res != EResult.OK;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            if (result == EResult.OK && !m_bAborted)
            {
                VersionParams vp = null;
                try
                {
                    vp = Parse(m_FileName.ReadAllLines(), PEMain.st.InitParameters == null ? "" : PEMain.st.InitParameters.LastVersionOnSiteCfgPrefix);
                }
                catch (Exception e)
                {
                    if (TaskManager._m.m_Log != null)
                        TaskManager._m.m_Log.WriteLine("Version history read error " + e.Message);
                }
                OnVersion(vp);
            }
            Destroy();
            base.OnFinish(result, newTasks);
        }

        /// <summary>
        /// The history was read; vp is null when it names no version.
        /// </summary>
        protected virtual void OnVersion(VersionParams vp)
        {
            if (vp != null && m_Handler != null)
                m_Handler(vp);
        }

        public static VersionParams Parse(string[] lines, string edition)
        {
            VersionParams vp = null;
            foreach (string line0 in lines)
            {
                string line = line0.Trim();
                string lineEdition, version;
                if (IsVersionLine(line, out lineEdition, out version))
                {
                    if (vp != null)
                        break;
                    if (lineEdition.Length > 0 && !string.Equals(lineEdition, edition ?? "", StringComparison.OrdinalIgnoreCase))
                        continue;
                    vp = new VersionParams();
                    vp.Version = version;
                    continue;
                }
                if (vp == null || line.Length == 0)
                    continue;
                if (line.StartsWith("Installer=", StringComparison.OrdinalIgnoreCase))
                    vp.InstallerUrl = line.Substring(10).Trim();
                else
                    vp.Comments.Add(line.TrimStart('-', '*', ' '));
            }
            return vp;
        }

        static bool IsVersionLine(string line, out string edition, out string version)
        {
            edition = "";
            version = "";
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return false;
            int i = 0;
            if (!IsVersion(words[0]) && words.Length > 1 && IsVersion(words[1]))
            {
                edition = words[0].TrimEnd(':');
                i = 1;
            }
            if (!IsVersion(words[i]))
                return false;
            version = words[i].TrimStart('v', 'V');
            return true;
        }

        static bool IsVersion(string w)
        {
            w = w.TrimStart('v', 'V');
            Version v;
            return w.IndexOf('.') > 0 && System.Version.TryParse(w, out v);
        }

        /// <summary>
        /// Compares two version texts; unreadable ones count as equal.
        /// </summary>
        public static int CompareVersions(string a, string b)
        {
            Version va, vb;
            if (!System.Version.TryParse((a ?? "").TrimStart('v', 'V'), out va) || !System.Version.TryParse((b ?? "").TrimStart('v', 'V'), out vb))
                return 0;
            return va.CompareTo(vb);
        }
    }
}
