using BaseEngine;
using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// The channel each graph plays, as the UI knows it.
    /// </summary>
    public static class CurrentChannelStore
    {
        /// <summary>
        /// The ID of the channel the graph plays (only the current graph is known); an empty ID
        /// when nothing plays.
        /// </summary>
        public static ChannelID UI_GetCurrent_ChannelID(GraphID graphID)
        {
            Channel ch = null;
            if (graphID.IsCurrent)
                ch = Main.GetCurrentChannel();
            else
            {
                BaseXtvGraph g = Main.GetCurrentGraph();
                if (g != null && g.GetID() == graphID.UnsafeID)
                    ch = Main.GetCurrentChannel();
            }
            return ch == null ? new ChannelID() : ch.m_ID;
        }
    }
}
