using System.Collections.Generic;
using BaseTypes;
using NoPCL;

namespace ChList.Storage
{
    /// <summary>
    /// The channel base: one DevChannelsGroup per device, kept in the folder CurrentPath. Lookups
    /// lock the group list, because the EPG loader and the download thread read it too.
    /// </summary>
    public class ChannelsStorage
    {
        protected PclFolder m_Path;
        protected List<DevChannelsGroup> m_DevGroups = new List<DevChannelsGroup>();

        public ChannelsStorage(PclFolder path)
        {
            m_Path = path;
        }

        public PclFolder CurrentPath => m_Path;

        public DevChannelsGroup GetDevGroup(uint devID)
        {
            lock (m_DevGroups)
            {
                foreach (DevChannelsGroup g in m_DevGroups)
                {
                    if (g.DevID == devID)
                        return g;
                }
            }
            return null;
        }

        public DevChannelsGroup GetOrCreateDevGroup(uint devID)
        {
            lock (m_DevGroups)
            {
                DevChannelsGroup g = GetDevGroup(devID);
                if (g == null)
                {
                    g = new DevChannelsGroup(devID);
                    m_DevGroups.Add(g);
                }
                return g;
            }
        }

        public List<DevChannelsGroup> GetDevGroups()
        {
            lock (m_DevGroups)
            {
                return new List<DevChannelsGroup>(m_DevGroups);
            }
        }

        public Channel FindChannel(ChannelID id)
        {
            DevChannelsGroup g = GetDevGroup(id.m_DevID.All);
            return g == null ? null : g.FindChannel(id);
        }

        /// <summary>
        /// Like FindChannel, but keeps the group of the last lookup in cachedGroup so that a run of
        /// IDs of one device does not search the group list again.
        /// </summary>
        public Channel FindChannel2(ChannelID id, ref DevChannelsGroup cachedGroup)
        {
            if (cachedGroup == null || cachedGroup.DevID != id.m_DevID.All)
                cachedGroup = GetDevGroup(id.m_DevID.All);
            return cachedGroup == null ? null : cachedGroup.FindChannel(id);
        }

        public List<Channel> GetAllChannels()
        {
            List<Channel> list = new List<Channel>();
            foreach (DevChannelsGroup g in GetDevGroups())
                list.AddRange(g.Channels);
            return list;
        }

        public int GetChannelsCount()
        {
            int n = 0;
            foreach (DevChannelsGroup g in GetDevGroups())
                n += g.Channels.Count;
            return n;
        }

        /// <summary>
        /// Writes one changed channel back to its device group without a full save. Returns false
        /// when the quick path is not possible (the caller then stops saving further channels).
        /// oldID is the ID the base holds the channel under; a channel whose ID changed is stored
        /// under its new ID.
        /// </summary>
        public virtual bool TryQuickChannelSave(Channel ch, ChannelID oldID, bool bUpdateTrees = false)
        {
            if (ch == null)
                return false;
            if (PEMain.st.g_bSkipAnyDataSaving)
                return true;
            DevChannelsGroup g = GetDevGroup(oldID.m_DevID.All);
            if (g == null)
                return false;
            DevChannelsGroup dest = g;
            lock (g)
            {
                List<Channel> list = new List<Channel>(g.Channels);
                int i = list.FindIndex(x => x == ch);
                if (i < 0)
                    i = list.FindIndex(x => x.m_ID.CompareIDes(oldID) == 0);
                if (i < 0)
                    return false;
                if (ch.m_ID.m_DevID.All != g.DevID)
                {
                    // The channel moved to another device: it leaves this group for that one.
                    list.RemoveAt(i);
                    dest = GetOrCreateDevGroup(ch.m_ID.m_DevID.All);
                }
                else if (list[i] != ch)
                {
                    // ch is a copy (the playing channel is one): the stored object, which the
                    // trees' nodes hold, takes its values
                    Channel c = ch.CloneMe();
                    foreach (System.Reflection.FieldInfo f in typeof(Channel).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                        f.SetValue(list[i], f.GetValue(c));
                }
                g.Channels = list;
                g.m_bChanged = true;
            }
            if (dest != g)
            {
                lock (dest)
                {
                    List<Channel> list = new List<Channel>(dest.Channels);
                    int i = list.FindIndex(x => x.m_ID.CompareIDes(ch.m_ID) == 0);
                    if (i < 0)
                        list.Add(ch);
                    else
                        list[i] = ch;
                    dest.Channels = list;
                    dest.m_bChanged = true;
                }
                if (!WriteDevGroup(dest))
                    return false;
            }
            return WriteDevGroup(g);
        }

        /// <summary>
        /// File of a device group: "Dev_" and the device ID in hex, holding the group's channels as
        /// the channel blocks of XmlConvertor, in list order.
        /// </summary>
        /// <summary>
        /// Writes the device groups of p.DevIDList (all when empty), with their extended data when
        /// p.bIncludeExt; the channel list also writes its trees (bIncludeTrees).
        /// </summary>
        public virtual void Save(SaveParameters p)
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            SaveDevGroups(p.DevIDList, p.bIncludeExt);
        }

        public static string GetDevGroupFileName(uint devID)
        {
            return string.Format("{0}{1:X8}{2}", DEV_FILE_PREFIX, devID, DEV_FILE_EXT);
        }

        const string DEV_FILE_PREFIX = "Dev_";
        const string DEV_FILE_EXT = ".channels";

        protected static void WriteLog(string s)
        {
            if (ChannelList.g_Log != null)
                ChannelList.g_Log.WriteLine(s);
        }

        /// <summary>
        /// Reads the device groups from CurrentPath, replacing the groups in memory. A file that is
        /// broken part way gives the channels before the broken place; an unreadable file is
        /// skipped. False when no group could be read.
        /// </summary>
        protected virtual bool LoadDevGroups()
        {
            List<DevChannelsGroup> groups = new List<DevChannelsGroup>();
            string[] files = m_Path.GetShortFileNames(DEV_FILE_PREFIX + "*" + DEV_FILE_EXT);
            foreach (string fname in files)
            {
                string hex = fname.Substring(DEV_FILE_PREFIX.Length, fname.Length - DEV_FILE_PREFIX.Length - DEV_FILE_EXT.Length);
                uint devID;
                if (!uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out devID))
                    continue;
                try
                {
                    PclFile file = m_Path.OpenFileInfo(fname);
                    List<Channel> channels;
                    string error;
                    using (System.IO.Stream stm = file.OpenExistsStreamForRead())
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(stm, System.Text.Encoding.UTF8, true))
                    {
                        channels = ChList.Helpers.XmlConvertor.FromXml(sr, out error);
                    }
                    file.AfterCloseLastStream();
                    if (error != null)
                        WriteLog("Channels file " + fname + " is broken (" + error + "), " + channels.Count + " channels read");
                    DevChannelsGroup g = new DevChannelsGroup(devID);
                    foreach (Channel ch in channels)
                    {
                        // A channel of another device, or a second copy of an ID, is not kept.
                        if (ch.m_ID.m_DevID.All != devID || g.FindChannel(ch.m_ID) != null)
                            continue;
                        g.Channels.Add(ch);
                    }
                    groups.Add(g);
                }
                catch (System.Exception e)
                {
                    WriteLog("Channels file " + fname + " is not read: " + e.Message);
                }
            }
            lock (m_DevGroups)
            {
                m_DevGroups.Clear();
                m_DevGroups.AddRange(groups);
            }
            return groups.Count > 0;
        }

        /// <summary>
        /// Writes the given device groups (all when devIDs is empty) to CurrentPath. The extended
        /// channel data (descriptions, links, user agent and referer, EPG alias) is part of each
        /// channel block, so it is always written with the group and bIncludeExt asks for nothing
        /// more.
        /// </summary>
        protected virtual void SaveDevGroups(List<uint> devIDs, bool bIncludeExt)
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            foreach (DevChannelsGroup g in GetDevGroups())
            {
                if (devIDs == null || devIDs.Count == 0 || devIDs.IndexOf(g.DevID) >= 0)
                    WriteDevGroup(g);
            }
        }

        /// <summary>
        /// Writes one group through a temporary file, so an interrupted write leaves the old file;
        /// an empty group removes its file. False when writing failed.
        /// </summary>
        protected bool WriteDevGroup(DevChannelsGroup g)
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return true;
            string fname = GetDevGroupFileName(g.DevID);
            lock (g)
            {
                try
                {
                    PclFile file = m_Path.OpenFileInfo(fname);
                    List<Channel> channels = g.Channels;
                    if (channels.Count == 0)
                    {
                        file.DeleteFile();
                    }
                    else
                    {
                        PclFile tmp = m_Path.OpenFileInfo(fname + ".tmp");
                        tmp.WriteAllTextEnc(ChList.Helpers.XmlConvertor.GetAsXmlString(channels), null);
                        tmp.MoveTo(file);
                    }
                    g.m_bChanged = false;
                    return true;
                }
                catch (System.Exception e)
                {
                    WriteLog("Channels file " + fname + " is not written: " + e.Message);
                    return false;
                }
            }
        }
    }
}
