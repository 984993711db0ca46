/*
 * Describes one graph for listing: its id, caption, the kind of source taken from EType, and the
 * channel it shows.
 */
using BaseTypes;

namespace BaseEngine
{
    public class GraphDescription
    {
        public enum EType
        {
            Blank = 0,
            File,
            FileTs,
            Hardmode,
            DsChannel,
            BackgroundRecord,
            Background2
        }

        public GraphID m_GraphID;
        public string m_Caption;
        public EType m_Type;
        public ChannelID m_ChannelID;
    }
}
