using System;
using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// Request for the stream URL of a channel at a time (now or in the archive). The provider
    /// writes the URL into CopyOfChannel, so the channel of the list stays unchanged.
    /// </summary>
    public class GetUrlBaseParams
    {
        private Channel m_OriginalChannel;
        private Channel m_CopyOfChannel;
        private DateTime m_UtcStartTime;
        private int m_ForcePlaybackWay;

        public GetUrlBaseParams(Channel ch, DateTime utcStartTime, int forcePlaybackWay)
        {
            m_OriginalChannel = ch;
            m_CopyOfChannel = ch == null ? null : ch.CloneMe();
            m_UtcStartTime = utcStartTime;
            m_ForcePlaybackWay = forcePlaybackWay;
        }

        public Channel OriginalChannel => m_OriginalChannel;
        public Channel CopyOfChannel => m_CopyOfChannel;
        public DateTime UtcStartTime => m_UtcStartTime;
        /// <summary>
        /// BaseTypes.EChannelPlaybackModeTag as a number, 0 for the default way.
        /// </summary>
        public int ForcePlaybackWay => m_ForcePlaybackWay;
    }
}
