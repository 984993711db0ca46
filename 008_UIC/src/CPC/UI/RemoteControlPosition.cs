using ChList;

namespace CPC.UI
{
    /// <summary>
    /// Where the remote control's cursor stands in the channel list (the node it last moved to and
    /// whether the flat "all channels" view was on), so channel up/down and a rebuilt list start
    /// from there. The list's state sets it (SetNode) when a node is chosen (a step of channel
    /// up/down), and Main when a channel of the list plays.
    /// </summary>
    public static class RemoteControlPosition
    {
        static readonly object g_Lock = new object();
        static Node g_Node = null;
        static bool g_bAllChannelsMode = false;

        public static void SetNode(Node node, bool allChannelsMode)
        {
            lock (g_Lock)
            {
                g_Node = node;
                g_bAllChannelsMode = allChannelsMode;
            }
        }

        /// <summary>
        /// The node of the cursor (null when none was set); allChannelsMode tells whether the flat
        /// list of all channels was shown.
        /// </summary>
        public static Node GetNode(out bool allChannelsMode)
        {
            lock (g_Lock)
            {
                allChannelsMode = g_bAllChannelsMode;
                return g_Node;
            }
        }

        /// <summary>
        /// The channel list was reloaded, so the stored node belongs to the old trees: the cursor
        /// moves to the same channel in the current tree, or is cleared when it is not there.
        /// </summary>
        public static void ResetAfterUpdateOfChannelList()
        {
            lock (g_Lock)
            {
                if (g_Node == null)
                    return;
                ChannelTree tree = ChannelList._m.GetCurrentTree();
                g_Node = (g_Node.Channel == null || tree == null) ? null : tree.FindChannel(g_Node.Channel);
            }
        }
    }
}
