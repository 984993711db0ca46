using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using BaseTypes;
using NoPCL;

namespace Providers.InternetTV
{
    /// <summary>
    /// The internet TV/radio list files (one file per list, "&lt;list ID&gt;.itv" in the
    /// "InternetTV" folder of the application data).
    /// </summary>
    public class ItvFormat
    {
        public enum EChannelTypeSelector
        {
            All,
            TV,
            Radio
        }

        public static ItvFormat _m = new ItvFormat();

        const string MD5_SECTION = "ItvListsMd5";

        public static PclFile GetListFileName(string listID)
        {
            return PEMain.st.InitParameters.ApplicationDataPath.OpenOrCreateFolder("InternetTV").OpenFileInfo(listID + ".itv");
        }

        /// <summary>
        /// Compares the MD5 of the list file with the one stored at the last call and stores the
        /// new one; true when the file changed (or appeared).
        /// </summary>
        public bool IsUpdateMd5AndDetectIfChanged(string listID)
        {
            PclFile f = GetListFileName(listID);
            string md5 = "";
            try
            {
                if (f.IsExists())
                {
                    using (System.IO.Stream s = f.OpenExistsStreamForRead())
                    using (MD5 h = MD5.Create())
                    {
                        md5 = Convert.ToBase64String(h.ComputeHash(s));
                    }
                    f.AfterCloseLastStream();
                }
            }
            catch
            {
                return false;
            }
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return false;
            string old = ini.ReadString(MD5_SECTION, listID, "");
            if (old == md5)
                return false;
            ini.WriteString(MD5_SECTION, listID, md5);
            ini.Save();
            return md5 != "";
        }

        /// <summary>
        /// Reads the entries of a list file; sel keeps only TV or only radio entries. The file is an
        /// M3U list (#EXTINF lines with tvg-logo, group-title and radio attributes, the URL on the
        /// next line) or a plain list with one entry per line: name, URL, genre, "tv" or "radio"
        /// and logo separated by tabs. Entries of the radio list are radio unless marked. A
        /// missing or unreadable file gives an empty list.
        /// </summary>
        public static List<COnlineTvChannel> Load5(string listID, PclFile file, EChannelTypeSelector sel)
        {
            List<COnlineTvChannel> result = new List<COnlineTvChannel>();
            string[] lines;
            try
            {
                if (file == null || !file.IsExists())
                    return result;
                lines = file.ReadAllLines();
            }
            catch (Exception)
            {
                return result;
            }
            bool defIsTV = listID != "InternetRadio";
            COnlineTvChannel inf = null;
            foreach (string line0 in lines)
            {
                string line = line0.Trim();
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("#EXTINF", StringComparison.OrdinalIgnoreCase))
                {
                    inf = new COnlineTvChannel();
                    inf.m_ListID = listID;
                    inf.m_bIsTV = defIsTV;
                    int comma = FindNameComma(line);
                    string attrs = comma < 0 ? line : line.Substring(0, comma);
                    inf.m_Name = comma < 0 ? "" : line.Substring(comma + 1).Trim();
                    inf.m_LogoUrl = GetM3uAttribute(attrs, "tvg-logo");
                    inf.m_Genre = GetM3uAttribute(attrs, "group-title");
                    string radio = GetM3uAttribute(attrs, "radio");
                    if (radio.Length > 0)
                        inf.m_bIsTV = !(radio == "1" || string.Equals(radio, "true", StringComparison.OrdinalIgnoreCase));
                    continue;
                }
                if (line.StartsWith("#EXTGRP:", StringComparison.OrdinalIgnoreCase))
                {
                    if (inf != null && inf.m_Genre.Length == 0)
                        inf.m_Genre = line.Substring(8).Trim();
                    continue;
                }
                if (line[0] == '#')
                    continue;

                COnlineTvChannel ch;
                if (inf != null)
                {
                    ch = inf;
                    ch.m_Url = line;
                    inf = null;
                }
                else
                {
                    string[] parts = line.Split('\t');
                    ch = new COnlineTvChannel();
                    ch.m_ListID = listID;
                    ch.m_bIsTV = defIsTV;
                    if (parts.Length == 1)
                    {
                        ch.m_Url = parts[0].Trim();
                    }
                    else
                    {
                        ch.m_Name = parts[0].Trim();
                        ch.m_Url = parts[1].Trim();
                        if (parts.Length > 2)
                            ch.m_Genre = parts[2].Trim();
                        if (parts.Length > 3 && parts[3].Trim().Length > 0)
                            ch.m_bIsTV = !string.Equals(parts[3].Trim(), "radio", StringComparison.OrdinalIgnoreCase);
                        if (parts.Length > 4)
                            ch.m_LogoUrl = parts[4].Trim();
                    }
                }
                if (ch.m_Url.Length == 0 || !Tools.MyUrl.IsUrlStrict(ch.m_Url))
                    continue;
                if (sel == EChannelTypeSelector.TV && !ch.m_bIsTV)
                    continue;
                if (sel == EChannelTypeSelector.Radio && ch.m_bIsTV)
                    continue;
                result.Add(ch);
            }
            return result;
        }

        /// <summary>
        /// Position of the comma before the channel name of an #EXTINF line (commas inside quoted
        /// attribute values are skipped); -1 if there is none.
        /// </summary>
        static int FindNameComma(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    quoted = !quoted;
                else if (line[i] == ',' && !quoted)
                    return i;
            }
            return -1;
        }

        static string GetM3uAttribute(string attrs, string name)
        {
            int p = attrs.IndexOf(name + "=\"", StringComparison.OrdinalIgnoreCase);
            if (p < 0)
                return "";
            p += name.Length + 2;
            int e = attrs.IndexOf('"', p);
            return e < 0 ? "" : attrs.Substring(p, e - p).Trim();
        }

        /// <summary>
        /// Turns list entries into channels of the list's device (by m_ListID), in list order.
        /// </summary>
        public static List<Channel> GetNormalChannels(List<COnlineTvChannel> list)
        {
            List<Channel> result = new List<Channel>();
            int index = 1;
            foreach (COnlineTvChannel c in list)
            {
                Channel ch = new Channel();
                c.GetAsEngineChannel(ch, ListIDManager.GetVirtualDeviceID(c.m_ListID), index++);
                result.Add(ch);
            }
            Tools.ItvFunctions.UpdateOnlyUniqChannelID(result.Count > 0 ? result[0].m_ID.m_DevID : new DeviceID(0), result);
            return result;
        }
    }
}
