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

        static string GetString(System.Text.Json.JsonElement el, string name)
        {
            System.Text.Json.JsonElement v;
            if (el.ValueKind == System.Text.Json.JsonValueKind.Object && el.TryGetProperty(name, out v))
            {
                if (v.ValueKind == System.Text.Json.JsonValueKind.String)
                    return v.GetString() ?? "";
                if (v.ValueKind == System.Text.Json.JsonValueKind.Number)
                    return v.GetRawText();
            }
            return "";
        }

        /// <summary>
        /// Adds the stations of el (a document or a group) and of its groups; a station belongs to
        /// the innermost group holding it.
        /// </summary>
        static void AddStations(System.Text.Json.JsonElement el, string group, List<CommonImport.CommonImportChannelInfo> list)
        {
            System.Text.Json.JsonElement arr;
            if (el.TryGetProperty("stations", out arr) && arr.ValueKind == System.Text.Json.JsonValueKind.Array)
            {
                foreach (System.Text.Json.JsonElement st in arr.EnumerateArray())
                {
                    string url = GetString(st, "url");
                    if (url.Length == 0)
                        continue;
                    CommonImport.CommonImportChannelInfo chi = new CommonImport.CommonImportChannelInfo();
                    chi.Name = GetString(st, "name");
                    chi.Url = url;
                    chi.Group = group;
                    chi.LogoName = GetString(st, "image");
                    chi.HttpReferrer = GetString(st, "referer");
                    chi.UserAgent = GetString(st, "userAgent");
                    chi.IndexInList = list.Count + 1;
                    list.Add(chi);
                }
            }
            if (el.TryGetProperty("groups", out arr) && arr.ValueKind == System.Text.Json.JsonValueKind.Array)
            {
                foreach (System.Text.Json.JsonElement g in arr.EnumerateArray())
                {
                    if (g.ValueKind != System.Text.Json.JsonValueKind.Object)
                        continue;
                    string name = GetString(g, "name");
                    AddStations(g, name.Length > 0 ? name : group, list);
                }
            }
        }

        /// <summary>
        /// Reads the stations of a W3U document; null when the file is missing (then
        /// pr.bNoFileError is set). A document that is not JSON throws (System.Text.Json.JsonException),
        /// as reading errors of the other formats reach the caller too.
        /// </summary>
        public static List<Channel> ReadChannels(ImportParams pr, W3UInfo info)
        {
            if (pr.File == null || !pr.File.IsExists())
            {
                pr.bNoFileError = true;
                return null;
            }
            string text;
            using (Stream s = pr.File.OpenExistsStreamForRead())
            using (StreamReader sr = new StreamReader(s, Encoding.UTF8, true))
            {
                text = sr.ReadToEnd();
            }
            pr.File.AfterCloseLastStream();

            List<CommonImport.CommonImportChannelInfo> list = new List<CommonImport.CommonImportChannelInfo>();
            System.Text.Json.JsonDocumentOptions opt = new System.Text.Json.JsonDocumentOptions();
            opt.AllowTrailingCommas = true;
            opt.CommentHandling = System.Text.Json.JsonCommentHandling.Skip;
            using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(text, opt))
            {
                System.Text.Json.JsonElement root = doc.RootElement;
                if (root.ValueKind == System.Text.Json.JsonValueKind.Object)
                {
                    if (info != null)
                    {
                        info.Name = GetString(root, "name");
                        info.Author = GetString(root, "author");
                        info.Image = GetString(root, "image");
                    }
                    AddStations(root, "", list);
                }
            }
            return CommonImport.ConvertToProgDVBChannels(list, pr);
        }
    }
}
