using ChList;

namespace EPG
{
    /// <summary>
    /// Relations between the channels of the channel list and the channels of the guide sources
    /// (EPG aliases set by the user or by providers).
    /// </summary>
    public class EpgRelations
    {
        private ChannelList m_ChannelList = null;

        public ChannelList ChannelList => m_ChannelList;

        public void Init(ChannelList list)
        {
            m_ChannelList = list;
            ReloadConfigs();
        }

        /// <summary>
        /// Rereads the stored relations.
        /// </summary>
        public void ReloadConfigs()
        {
            // FILL: (re)load the user's channel-to-guide relations (guide source alias file ID +
            // guide channel name/ID per ChannelID, see BaseTypes.EpgAlias / EpgAliasFileID) from the
            // application data folder (PEMain.st.InitParameters.ApplicationDataPath), replacing
            // what is in memory; a missing file means no relations. Callers:
            // ProvidersEngineInterface.Init:65 (through Init, after ChannelList._m is set) and
            // ReloadConfigs:109.
            throw new System.NotImplementedException("FILL");
        }
    }
}
