using System;
using System.Collections.Generic;
using System.Text;
using BaseTypes;
using ChList;
using EPG.Data;

namespace EPG
{
    /// <summary>
    /// Relations between the channels of the channel list and the channels of the guide sources
    /// (EPG aliases set by the user or by providers). The user's relations are kept in
    /// EpgRelations.ini of the application data folder, section [Relations], one line per channel:
    /// "channel ID=source|guide channel ID|guide channel name" (ChannelID.GetAsString and
    /// EpgAlias.PackToString forms). A guide channel is found for a channel of the list by, in
    /// this order: the user's relation for that source, the channel's own EPG alias for that
    /// source (any of its aliases for a guide of its provider), its name.
    /// </summary>
    public class EpgRelations
    {
        const string FILE_NAME = "EpgRelations.ini";
        const string Section = "Relations";

        private ChannelList m_ChannelList = null;
        /// <summary>
        /// Upper-case channel ID text → source, guide channel ID, guide channel name.
        /// </summary>
        private Dictionary<string, string[]> m_Relations = new Dictionary<string, string[]>();
        /// <summary>
        /// Source → its guide channels (name and ID) of its last import, which the relations
        /// table links the channels to.
        /// </summary>
        private Dictionary<string, List<ImportEpgChannel>> m_GuideChannels = new Dictionary<string, List<ImportEpgChannel>>();

        public ChannelList ChannelList => m_ChannelList;

        public void Init(ChannelList list)
        {
            m_ChannelList = list;
            ReloadConfigs();
        }

        /// <summary>
        /// Rereads the stored relations and the guide options.
        /// </summary>
        public void ReloadConfigs()
        {
            Dictionary<string, string[]> relations = new Dictionary<string, string[]>();
            ProvidersEngine.InitParameters p = PEMain.st.InitParameters;
            if (p != null && p.ApplicationDataPath != null)
            {
                Tools.NetIniFile ini = new Tools.NetIniFile(p.ApplicationDataPath.OpenFileInfo(FILE_NAME), false);
                foreach (KeyValuePair<string, string> kv in ini.ReadSection(Section))
                {
                    if (!ChannelID.IsChannelID(kv.Key))
                        continue;
                    string[] alias = SplitAlias(kv.Value);
                    if (alias != null)
                        relations[kv.Key.ToUpperInvariant()] = alias;
                }
            }
            lock (this)
            {
                m_Relations = relations;
            }
            EpgInstance.LoadConfig();
        }

        /// <summary>
        /// "source|id|name" → its three parts (the name may hold '|'); null when the source is
        /// missing.
        /// </summary>
        static string[] SplitAlias(string packed)
        {
            if (string.IsNullOrEmpty(packed))
                return null;
            string[] parts = packed.Split(new char[] { '|' }, 3);
            if (parts.Length < 2 || parts[0].Trim().Length == 0)
                return null;
            return new string[] { parts[0].Trim(), parts[1].Trim(), parts.Length > 2 ? parts[2].Trim() : "" };
        }

        /// <summary>
        /// Name for comparing: lower case, runs of white space as one space.
        /// </summary>
        static string NormName(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";
            StringBuilder sb = new StringBuilder(s.Length);
            bool space = false;
            foreach (char c in s.Trim())
            {
                if (char.IsWhiteSpace(c))
                {
                    space = true;
                    continue;
                }
                if (space && sb.Length > 0)
                    sb.Append(' ');
                space = false;
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Name for a loose comparison: letters and digits only, lower case ("Discovery-HD" and
        /// "discovery hd" are the same).
        /// </summary>
        static string LooseName(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Source IDs are compared by their file-name form too, so "xmltv.xml" (a guide link's
        /// alias) and "xmltv" (EpgAliasFileID.FromFileName of its URL) are one source.
        /// </summary>
        static bool IsSameSource(string a, string b)
        {
            if (string.Equals(a, b, StringComparison.OrdinalIgnoreCase))
                return true;
            return string.Equals(EpgAliasFileID.FromFileName(a).m_ID, EpgAliasFileID.FromFileName(b).m_ID, StringComparison.OrdinalIgnoreCase);
        }

        static void AddFirst(Dictionary<string, ImportEpgChannel> map, string key, ImportEpgChannel ich)
        {
            if (!string.IsNullOrEmpty(key) && !map.ContainsKey(key))
                map.Add(key, ich);
        }

        static ImportEpgChannel Find(Dictionary<string, ImportEpgChannel> map, string key)
        {
            ImportEpgChannel ich = null;
            if (!string.IsNullOrEmpty(key))
                map.TryGetValue(key, out ich);
            return ich;
        }

        /// <summary>
        /// Pairs each channel of the channel list (of the device devID, of every device when it is
        /// empty) with the imported guide channel of the source that belongs to it. A channel
        /// whose user relation for this source names a guide channel the data does not have gets
        /// nothing from it.
        /// </summary>
        public List<KeyValuePair<Channel, ImportEpgChannel>> FindChannelsForGuide(EpgAliasFileID source, List<ImportEpgChannel> guide, DeviceID devID)
        {
            List<KeyValuePair<Channel, ImportEpgChannel>> result = new List<KeyValuePair<Channel, ImportEpgChannel>>();
            ChannelList list = m_ChannelList ?? ChannelList._m;
            if (list == null || guide == null || guide.Count == 0)
                return result;
            string sourceID = source == null ? "" : source.m_ID;

            Dictionary<string, ImportEpgChannel> byID = new Dictionary<string, ImportEpgChannel>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, ImportEpgChannel> byName = new Dictionary<string, ImportEpgChannel>();
            Dictionary<string, ImportEpgChannel> byLooseName = new Dictionary<string, ImportEpgChannel>();
            foreach (ImportEpgChannel ich in guide)
            {
                AddFirst(byID, ich.Xmltv_TvgID, ich);
                AddFirst(byName, NormName(ich.Caption), ich);
                AddFirst(byLooseName, LooseName(ich.Caption), ich);
            }

            List<Channel> channels;
            if (devID.IsEmpty())
            {
                channels = list.GetAllChannels();
            }
            else
            {
                ChList.Storage.DevChannelsGroup group = list.GetDevGroup(devID.All);
                channels = group == null ? new List<Channel>() : new List<Channel>(group.Channels);
            }

            Dictionary<string, string[]> relations;
            lock (this)
            {
                relations = m_Relations;
                m_GuideChannels[sourceID] = guide.ConvertAll(i => new ImportEpgChannel() { Caption = i.Caption, Xmltv_TvgID = i.Xmltv_TvgID });
            }

            foreach (Channel ch in channels)
            {
                ImportEpgChannel found = null;
                string[] rel;
                if (relations.TryGetValue(ch.m_ID.GetAsString(), out rel) && IsSameSource(rel[0], sourceID))
                {
                    found = Find(byID, rel[1]) ?? Find(byName, NormName(rel[2]));
                    if (found != null)
                        result.Add(new KeyValuePair<Channel, ImportEpgChannel>(ch, found));
                    continue;
                }
                // a provider's guide is for its own channels: their aliases (M3U tvg-id) name
                // it, whatever the file that the playlist was read from
                string[] alias = ch.m_EpgAlias == null ? null : SplitAlias(ch.m_EpgAlias.PackToString());
                if (alias != null && (IsSameSource(alias[0], sourceID) || !devID.IsEmpty()))
                    found = Find(byID, alias[1]) ?? Find(byName, NormName(alias[2]));
                if (found == null)
                    found = Find(byName, NormName(ch.m_Caption)) ?? Find(byID, ch.m_Caption) ?? Find(byLooseName, LooseName(ch.m_Caption));
                if (found == null && alias != null)
                    found = Find(byName, NormName(alias[2])) ?? Find(byLooseName, LooseName(alias[2]));
                if (found != null)
                    result.Add(new KeyValuePair<Channel, ImportEpgChannel>(ch, found));
            }
            return result;
        }

        /// <summary>
        /// Links each channel to the guide channel of a source's last import that has its name
        /// (strict: the same words, else the same letters and digits) by an automatic EPG alias;
        /// a channel without one keeps its alias.
        /// </summary>
        public void AutoSetAliases(List<Channel> channels, bool strict)
        {
            Dictionary<string, List<ImportEpgChannel>> guides;
            lock (this)
            {
                guides = new Dictionary<string, List<ImportEpgChannel>>(m_GuideChannels);
            }
            Func<string, string> name = strict ? NormName : LooseName;
            foreach (Channel ch in channels)
            {
                string own = name(ch.m_Caption);
                foreach (KeyValuePair<string, List<ImportEpgChannel>> g in guides)
                {
                    ImportEpgChannel found = g.Value.Find(i => name(i.Caption) == own);
                    if (found != null)
                    {
                        ch.SetEpgAlias(EChangesSourceType.Auto, new EpgAlias(new EpgAliasFileID(g.Key), found.Caption, found.Xmltv_TvgID));
                        break;
                    }
                }
            }
        }
    }
}
