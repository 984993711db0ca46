using System.Collections.Generic;
using BaseTypes;

namespace ChList.Storage
{
    /// <summary>
    /// All channels of one device (provider), keyed by DeviceID.All. The channel list is stored and
    /// saved per group.
    /// </summary>
    public class DevChannelsGroup
    {
        public uint DevID;
        public List<Channel> Channels = new List<Channel>();
        /// <summary>
        /// Set when a channel of the group changed since the group was last written.
        /// </summary>
        public bool m_bChanged = false;

        public DevChannelsGroup(uint devID)
        {
            DevID = devID;
        }

        /// <summary>
        /// The channel with the same ID (ChannelID.CompareIDes), or null.
        /// </summary>
        public Channel FindChannel(ChannelID id)
        {
            foreach (Channel ch in Channels)
            {
                if (ch.m_ID.CompareIDes(id) == 0)
                    return ch;
            }
            return null;
        }
    }
}
