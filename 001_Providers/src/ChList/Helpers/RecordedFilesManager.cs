using System;
using System.Collections.Generic;
using System.IO;

namespace ChList.Helpers
{
    /// <summary>
    /// Finds playable files in the configured recording folders.
    /// </summary>
    class RecordedFilesManager
    {
        public static RecordedFilesManager _m = new RecordedFilesManager();

        public List<string> m_RecordDirectories = null;


        /// <summary>
        /// Keeps only the folders that exist now. Missing ones are dropped quietly.
        /// </summary>
        void RefteshRecordDirectories()
        {
            m_RecordDirectories = new List<string>();
            List<string> dirs = PEMain.st.BackApi.GetRecordDirectores();
            foreach (var item in dirs)
            {
                if (Directory.Exists(item))
                {
                    m_RecordDirectories.Add(item);
                }
            }
        }
        /// <summary>
        /// Walks subfolders first, depth-first, then this folder's files. Extensions are matched in
        /// lower case against PlaylistTreeView.SUPPORTED_FILES_EXT.
        /// </summary>
        static void AddSubFolders(List<string> result_list, string dir, bool stop_after_first)
        {
            foreach (var item in Directory.GetDirectories(dir))
            {
                if (item != "." && item != "..")
                {
                    AddSubFolders(result_list, item, stop_after_first);
                    // With stop_after_first, the walk stops once anything is found, which answers
                    // "is there at least one file".
                    if (stop_after_first && result_list.Count > 0) return;
                }
            }

            foreach (var item in Directory.GetFiles(dir))
            {
                string ext = Path.GetExtension(item).ToLower();
                if (Array.IndexOf(PlaylistTreeView.SUPPORTED_FILES_EXT, ext) >= 0)
                {
                    result_list.Add(item);
                    if (stop_after_first) return;
                }
            }
        }



        /// <summary>
        /// Lists all recorded files. An unreadable root skips that root only, including what was
        /// found below it before the error.
        /// </summary>
        public List<string> Load2()
        {
            RefteshRecordDirectories();
            List<string> result = new List<string>();
            foreach (var item in m_RecordDirectories)
            {
                try
                {
                    AddSubFolders(result, item, false);
                }
                catch
                {
                }
            }
            return result;
        }
        /// <summary>
        /// Cuts the matching recording root off the path (ignoring case) and returns the file name;
        /// folder gets the relative subfolder. Example: root "D:\Rec" and url "D:\Rec\News\a.ts"
        /// give "a.ts" with folder "News".
        /// </summary>
        public string SplitForNameAndFolder(string url, ref string folder)
        {
            folder = "";
            if (m_RecordDirectories == null)
                RefteshRecordDirectories();
            // The loop does not stop after a match. The shortened url is checked again against
            // later roots.
            foreach (var item in m_RecordDirectories)
            {
                if ((url.Length > item.Length)&& (url.Substring(0, item.Length).ToLower() == item.ToLower()))
                {
                    url = url.Substring(item.Length);
                    string name = Path.GetFileName(url);
                    if (name.Length < url.Length)
                    {
                        folder = url.Substring(0, url.Length - name.Length);
                        url = url.Substring(folder.Length);

                        if (folder[folder.Length-1] == '\\' || folder[folder.Length - 1]=='/')
                        {
                            folder = folder.Substring(0, folder.Length - 1);
                        }
                        // Separators at both ends are removed; nested paths keep their inner
                        // separators.
                        if (!string.IsNullOrEmpty(folder) && (folder[0] == '\\' || folder[0] == '/'))
                        {
                            folder = folder.Substring(1);
                        }
                    }
                }
            }
            return url;
        }

    }
}
