using System.Collections.Generic;
using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// The other streams (addition links) of the playing channel, which the stream menu offers.
    /// </summary>
    public static class MultiLink
    {
        /// <summary>
        /// The playing channel has more than its main stream.
        /// </summary>
        public static bool IsMultiLink2
        {
            get
            {
                Channel ch = Main.GetCurrentChannel();
                return ch != null && ch.m_AdditionLinks != null && ch.m_AdditionLinks.Count > 0;
            }
        }

        /// <summary>
        /// Stream ID to caption of the playing channel: the main stream (ID 0) first, then its
        /// addition links; selected is the stream playing (0: the main one). Null when the channel
        /// has no other streams.
        /// </summary>
        public static Dictionary<ushort, string> GetListForMenu(out ushort selected)
        {
            selected = 0;
            Channel ch = Main.GetCurrentChannel();
            if (ch == null || ch.m_AdditionLinks == null || ch.m_AdditionLinks.Count == 0)
                return null;
            selected = ch.m_SubChannelID;
            Dictionary<ushort, string> d = new Dictionary<ushort, string>();
            d[0] = string.IsNullOrEmpty(ch.m_Caption) ? Loc.GetString("Main stream") : ch.m_Caption;
            foreach (AdditionLink l in ch.m_AdditionLinks)
            {
                if (l == null || l.m_ID == 0 || d.ContainsKey(l.m_ID))
                    continue;
                d[l.m_ID] = string.IsNullOrEmpty(l.m_Caption) ? (l.m_Url ?? l.m_ID.ToString()) : l.m_Caption;
            }
            return d;
        }
    }
}
