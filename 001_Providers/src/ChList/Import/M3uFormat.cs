using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BaseTypes;
using NoPCL;

namespace ChList.Import
{
    /// <summary>
    /// M3U / M3U8 playlists (#EXTM3U with #EXTINF entries).
    /// </summary>
    public class M3uFormat
    {
        /// <summary>
        /// Header data of a playlist, filled while it is read.
        /// </summary>
        public class M3uFileInfo
        {
            /// <summary>
            /// Playlist title (#PLAYLIST or the XSPF title), empty when the file has none.
            /// </summary>
            public string ListCaption = "";
            /// <summary>
            /// Guide URL(s) from the header (url-tvg / x-tvg-url), empty when none.
            /// </summary>
            public string EpgUrl = "";
        }

        /// <summary>
        /// One #EXTINF entry with the guide attributes of the line: tvg-id and tvg-name become the
        /// EPG alias of the channel (when the import asks for aliases), tvg-shift (hours) adds to
        /// the provider's EPG shift.
        /// </summary>
        class M3uChannelInfo : CommonImport.CommonImportChannelInfo
        {
            public string TvgID = "";
            public string TvgName = "";
            public TimeSpan TvgShift = TimeSpan.Zero;

            internal override Channel GetAsEngineChannel(Channel dest, DeviceIDWT devID, EpgAliasFileID FID, bool importEpgAlias, TimeSpan epgShiftFromProvider)
            {
                base.GetAsEngineChannel(dest, devID, FID, importEpgAlias, epgShiftFromProvider);
                if (importEpgAlias && (TvgID.Length > 0 || TvgName.Length > 0))
                    dest.SetEpgAlias(EChangesSourceType.Provider, new EpgAlias(FID, TvgName.Length > 0 ? TvgName : Name, TvgID));
                dest.m_EpgShift = epgShiftFromProvider + TvgShift;
                return dest;
            }
        }

        /// <summary>
        /// The attributes (key="value") of an #EXTM3U or #EXTINF line, keys in lower case; index
        /// is where the first comma outside quotes is (the start of the name), or -1.
        /// </summary>
        static Dictionary<string, string> ReadAttributes(string s, out int nameComma)
        {
            Dictionary<string, string> attr = new Dictionary<string, string>();
            nameComma = -1;
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == ',')
                {
                    nameComma = i;
                    break;
                }
                if (char.IsLetter(c))
                {
                    int start = i;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '_'))
                        i++;
                    string key = s.Substring(start, i - start).ToLowerInvariant();
                    if (i < s.Length && s[i] == '=')
                    {
                        i++;
                        string value;
                        if (i < s.Length && (s[i] == '"' || s[i] == '\''))
                        {
                            char q = s[i];
                            int end = s.IndexOf(q, i + 1);
                            if (end < 0)
                                end = s.Length;
                            value = s.Substring(i + 1, end - i - 1);
                            i = Math.Min(end + 1, s.Length);
                        }
                        else
                        {
                            int vs = i;
                            while (i < s.Length && s[i] != ' ' && s[i] != ',')
                                i++;
                            value = s.Substring(vs, i - vs);
                        }
                        attr[key] = value.Trim();
                    }
                    continue;
                }
                i++;
            }
            return attr;
        }

        static string GetAttr(Dictionary<string, string> attr, string key)
        {
            string v;
            return attr.TryGetValue(key, out v) ? v : "";
        }

        /// <summary>
        /// A playable address: something with a scheme ("http://", "udp://", "rtmp://" ...) or a
        /// local path. Other lines (HTML, stray text) are no entries.
        /// </summary>
        static bool IsUrlLine(string s)
        {
            if (s.IndexOf("://") > 0)
                return true;
            if (s.StartsWith("/") || s.StartsWith("\\\\"))
                return true;
            return s.Length > 2 && char.IsLetter(s[0]) && s[1] == ':' && (s[2] == '\\' || s[2] == '/');
        }

        /// <summary>
        /// Parses the lines of a playlist: the header into fileInfo and one entry per address line,
        /// with the #EXTINF, #EXTGRP and #EXTVLCOPT lines before it.
        /// </summary>
        static List<CommonImport.CommonImportChannelInfo> Parse(string[] lines, M3uFileInfo fileInfo)
        {
            List<CommonImport.CommonImportChannelInfo> list = new List<CommonImport.CommonImportChannelInfo>();
            M3uChannelInfo cur = null;
            string pendingGroup = "";
            string userAgent = "";
            string referrer = "";
            int index = 1;
            foreach (string raw in lines)
            {
                string s = raw.Trim();
                if (s.Length == 0)
                    continue;
                if (s[0] == '#')
                {
                    string up = s.ToUpperInvariant();
                    if (up.StartsWith("#EXTM3U"))
                    {
                        int comma;
                        Dictionary<string, string> attr = ReadAttributes(s.Substring(7), out comma);
                        string epg = GetAttr(attr, "url-tvg");
                        if (epg.Length == 0)
                            epg = GetAttr(attr, "x-tvg-url");
                        if (epg.Length > 0 && fileInfo != null)
                            fileInfo.EpgUrl = epg;
                    }
                    else if (up.StartsWith("#PLAYLIST:"))
                    {
                        if (fileInfo != null)
                            fileInfo.ListCaption = s.Substring(10).Trim();
                    }
                    else if (up.StartsWith("#EXTINF:"))
                    {
                        cur = new M3uChannelInfo();
                        int comma;
                        Dictionary<string, string> attr = ReadAttributes(s.Substring(8), out comma);
                        cur.Name = comma >= 0 ? s.Substring(8 + comma + 1).Trim() : "";
                        cur.Group = GetAttr(attr, "group-title");
                        cur.LogoName = GetAttr(attr, "tvg-logo");
                        cur.TvgID = GetAttr(attr, "tvg-id");
                        cur.TvgName = GetAttr(attr, "tvg-name");
                        double shift;
                        if (double.TryParse(GetAttr(attr, "tvg-shift"), NumberStyles.Float, CultureInfo.InvariantCulture, out shift))
                            cur.TvgShift = TimeSpan.FromHours(shift);
                        if (GetAttr(attr, "radio").ToLowerInvariant() == "true")
                            cur.Type2 = EChannelType.Radio;
                        if (cur.Name.Length == 0)
                            cur.Name = cur.TvgName;
                    }
                    else if (up.StartsWith("#EXTGRP:"))
                    {
                        pendingGroup = s.Substring(8).Trim();
                    }
                    else if (up.StartsWith("#EXTVLCOPT:"))
                    {
                        string opt = s.Substring(11).Trim();
                        int eq = opt.IndexOf('=');
                        if (eq > 0)
                        {
                            string key = opt.Substring(0, eq).Trim().ToLowerInvariant();
                            string value = opt.Substring(eq + 1).Trim();
                            if (key == "http-user-agent")
                                userAgent = value;
                            else if (key == "http-referrer" || key == "http-referer")
                                referrer = value;
                        }
                    }
                    continue;
                }
                if (!IsUrlLine(s))
                    continue;
                if (cur == null)
                    cur = new M3uChannelInfo();
                cur.Url = s;
                if (cur.Group.Length == 0)
                    cur.Group = pendingGroup;
                cur.UserAgent = userAgent;
                cur.HttpReferrer = referrer;
                cur.IndexInList = index++;
                list.Add(cur);
                cur = null;
                pendingGroup = "";
                userAgent = "";
                referrer = "";
            }
            return list;
        }

        static string[] ReadLines(PclFile file, int codepage)
        {
            Encoding enc = CommonImport.DetectTextEncoding(codepage, file.GetLongFileName());
            return file.ReadAllLines(enc);
        }

        /// <summary>
        /// Reads the channels of pr.File; null when the file is missing (then pr.bNoFileError is set).
        /// A file without any entry gives an empty list.
        /// </summary>
        public static List<Channel> ReadChannelsFromM3u(ImportParams pr, M3uFileInfo fileInfo)
        {
            if (pr.File == null || !pr.File.IsExists())
            {
                pr.bNoFileError = true;
                return null;
            }
            List<CommonImport.CommonImportChannelInfo> list = Parse(ReadLines(pr.File, pr.Codepage), fileInfo);
            return CommonImport.ConvertToProgDVBChannels(list, pr);
        }

        /// <summary>
        /// Reads the entries of a playlist as transponders of a custom IPTV list (channel name and
        /// URL per entry) for the scanner.
        /// </summary>
        public static void LoadM3uTransponders(List<TransponderInfo> list, PclFile file, M3uFileInfo fileInfo, Providers.CustomListProvider provider)
        {
            if (file == null || !file.IsExists())
                return;
            int codepage = provider == null ? 0 : provider.m_Codepage;
            foreach (CommonImport.CommonImportChannelInfo chi in Parse(ReadLines(file, codepage), fileInfo))
            {
                TransponderInfo t = new TransponderInfo();
                t.m_ChName = string.IsNullOrEmpty(chi.Name) ? chi.Url : chi.Name;
                t.m_GroupName = chi.Group;
                t.m_Url = chi.Url;
                list.Add(t);
            }
        }
    }
}
