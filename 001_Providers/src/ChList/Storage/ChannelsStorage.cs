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
        /// </summary>
        public virtual bool TryQuickChannelSave(Channel ch, ChannelID oldID, bool bUpdateTrees = false)
        {
            // FILL: ch was changed in memory (caption, favourites bits, ratio/zoom/letterbox, EPG
            // shift ...); oldID is the ID under which it is stored (callers pass ch.m_ID). Find the
            // group GetDevGroup(oldID.m_DevID.All), mark it changed and rewrite only that group's
            // file (the same per-device format LoadDevGroups/SaveDevGroups use; with
            // bUpdateTrees also save the trees holding the channel). Return true on success, false
            // when the channel is not in the base or writing failed; no-op returning true while
            // PEMain.st.g_bSkipAnyDataSaving. Callers: ChannelTree.OnRename:1105,
            // FavoritesTreeView.stAfterChangeAttr:366 (stops at the first false), 008 SwitchRatio,
            // SwitchLetterBox, ZoomIn.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Reads the device groups from CurrentPath, replacing the groups in memory.
        /// </summary>
        protected virtual bool LoadDevGroups()
        {
            // FILL: read every per-device channel file of CurrentPath into m_DevGroups (one
            // DevChannelsGroup per DeviceID.All, channels as BaseTypes.Channel with all fields
            // that XmlConvertor/JniTextConvertor know). Files whose names start with "epg" belong
            // to the guide (Tools.FileSizes counts them apart). Return false when nothing could be
            // read. Called from ChannelList.Load.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Writes the given device groups (all when devIDs is empty) to CurrentPath.
        /// </summary>
        protected virtual void SaveDevGroups(List<uint> devIDs, bool bIncludeExt)
        {
            // FILL: write the groups whose DevID is in devIDs (every group for an empty list) in
            // the format LoadDevGroups reads; bIncludeExt adds the extended channel data
            // (descriptions, addition links, user agent/referer, EPG alias). Skip everything while
            // PEMain.st.g_bSkipAnyDataSaving. Called from ChannelList.Save.
            throw new System.NotImplementedException("FILL");
        }
    }
}
