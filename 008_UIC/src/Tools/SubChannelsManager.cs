using BaseTypes;

namespace Tools
{
    /// <summary>
    /// Sub-channels (alternative streams, audio and subtitle tracks of a playlist entry) the
    /// current graph knows for a channel.
    /// </summary>
    public static class SubChannelsManager
    {
        /// <summary>
        /// The collection of the channel's device in the current graph; null when there is no
        /// channel or no graph.
        /// </summary>
        public static BaseEngine.SubChannelsUrlCollection GetSubChannelUrlCollecttion(Channel channel)
        {
            if (channel == null)
                return null;
            CPC.Engines.BaseXtvGraph g = CPC.Engines.Main.GetCurrentGraph();
            return g == null ? null : g.XtvGraph_GetSubChannels(channel.m_ID.m_DevID);
        }
    }
}
