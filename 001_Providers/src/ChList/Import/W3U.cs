using System.Collections.Generic;
using System.IO;
using System.Text;
using BaseTypes;
using NoPCL;

namespace ChList.Import
{
    /// <summary>
    /// W3U playlists: JSON documents with a list of "stations" (name, url, image) and optional
    /// "groups" holding stations.
    /// </summary>
    public class W3U
    {
        /// <summary>
        /// Header data of a W3U document.
        /// </summary>
        public class W3UInfo
        {
            public string Name = "";
            public string Author = "";
            public string Image = "";
        }

        /// <summary>
        /// True for a ".w3u" file name, or for a file that starts (after blanks) with a JSON object
        /// holding a "stations" or "groups" key in its first 4 KB. Any failure gives false.
        /// </summary>
        public static bool IsW3U(PclFile file)
        {
            try
            {
                if (file == null)
                    return false;
                string ext = Path.GetExtension(file.GetShortFileName2());
                if (Tools.CfgString.ToLower(ext) == ".w3u")
                    return true;
                if (!file.IsExists())
                    return false;
                string head;
                using (Stream s = file.OpenExistsStreamForRead())
                using (StreamReader sr = new StreamReader(s, Encoding.UTF8))
                {
                    char[] buf = new char[4096];
                    int n = sr.Read(buf, 0, buf.Length);
                    head = new string(buf, 0, n);
                }
                file.AfterCloseLastStream();
                head = head.TrimStart();
                if (head.Length == 0 || head[0] != '{')
                    return false;
                return head.IndexOf("\"stations\"") >= 0 || head.IndexOf("\"groups\"") >= 0;
            }
            catch
            {
                return false;
            }
        }

        public static List<Channel> ReadChannels(ImportParams pr, W3UInfo info)
        {
            // FILL: parse pr.File as W3U JSON (Tools.JsonReader or System.Text.Json): top-level
            // "name"/"author"/"image" into info; every station (top level and inside groups;
            // "name", "url", "image", "referer"/"userAgent") into a
            // CommonImport.CommonImportChannelInfo (Group = group name, LogoName = image,
            // IndexInList from 1), then return CommonImport.ConvertToProgDVBChannels(list, pr).
            // Missing file: pr.bNoFileError = true, return null. Caller: ListFormatsManager.Import:11.
            throw new System.NotImplementedException("FILL");
        }
    }
}
