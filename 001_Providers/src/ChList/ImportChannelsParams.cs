using System.Collections.Generic;
using BaseTypes;

namespace ChList
{
    /// <summary>
    /// Input and result of ChannelList.ImportChannels: the new channel list of one provider, the
    /// scan points (provider positions) it replaces, and the counters that ImportChannels fills in
    /// for the import report.
    /// </summary>
    public class ImportChannelsParams
    {
        public List<Channel> Channels;
        public Providers.Provider m_Provider;
        public EUpdateChannelsMode m_Mode;
        /// <summary>
        /// Scan points whose old channels the import replaces; starts with the provider's own one.
        /// </summary>
        public List<ShortProviderID> m_ScanPoints = new List<ShortProviderID>();

        public int m_NewChannelsCount = 0;
        public int m_UpdatedChannelsCount = 0;
        public int m_DeletedChannelsCount = 0;
        public List<Channel> m_NewChannels = new List<Channel>();
        public List<Channel> m_DeletedChannels = new List<Channel>();

        public ImportChannelsParams(List<Channel> channels, Providers.Provider provider, EUpdateChannelsMode mode)
        {
            Channels = channels ?? new List<Channel>();
            m_Provider = provider;
            m_Mode = mode;
            if (provider != null)
                m_ScanPoints.Add(provider.GetShortProviderID());
        }

        /// <summary>
        /// Channels not coming from a provider (made by the user); their scan points are taken from
        /// the channels by ChannelList.ImportChannels.
        /// </summary>
        public ImportChannelsParams(List<Channel> channels, EUpdateChannelsMode mode)
            : this(channels, null, mode)
        {
        }

        /// <summary>
        /// True when the import changed anything.
        /// </summary>
        public bool IsAnyChanges => m_NewChannelsCount > 0 || m_UpdatedChannelsCount > 0 || m_DeletedChannelsCount > 0;
    }
}
