using System;
using System.Collections.Generic;
using BaseTypes;
using ChList;
using ChList.Storage;

namespace EPG.Data
{
    /// <summary>
    /// A channel of a provider together with its stored guide, used by the provider guide commands
    /// to ask only for what is missing (from LastTime on).
    /// </summary>
    public class EpgChannelItem
    {
        private Channel m_Channel;
        private EpgChannel m_EpgChannel;

        public EpgChannelItem(Channel ch, EpgChannel epgChannel)
        {
            m_Channel = ch;
            m_EpgChannel = epgChannel;
        }

        public Channel Channel => m_Channel;

        /// <summary>
        /// Stored guide of the channel; null when the base has none.
        /// </summary>
        public EpgChannel EpgChannel => m_EpgChannel;

        /// <summary>
        /// The provider's ID of the channel.
        /// </summary>
        public string ID => m_Channel.m_ID.OttID.AsString();

        /// <summary>
        /// End of the last stored event, DateTime.MinValue when nothing is stored.
        /// </summary>
        public DateTime LastTime => m_EpgChannel == null ? DateTime.MinValue : m_EpgChannel.GetLastTime();

        /// <summary>
        /// Fills list with the channels of the device and their stored guides; list is cleared first.
        /// </summary>
        public static void GetOldChannelsFromBase(Providers.OTTBase.ApiManagerBase api, DeviceID devID, List<EpgChannelItem> list)
        {
            list.Clear();
            if (ChannelList._m == null)
                return;
            DevChannelsGroup group = ChannelList._m.GetDevGroup(devID.All);
            if (group == null)
                return;
            foreach (Channel ch in group.Channels)
            {
                list.Add(new EpgChannelItem(ch, EpgInstance.MainStorage.GetEpgChannel(ch)));
            }
            if (api != null && api.m_Log != null && api.m_Log.IsLogEnabled)
                api.m_Log.WriteLine(string.Format("Guide: {0} channels of {1:X8} in base", list.Count, devID.All));
        }
    }
}
