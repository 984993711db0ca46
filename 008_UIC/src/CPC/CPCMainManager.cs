using BaseTypes;

namespace CPC
{
    /// <summary>
    /// The application side of the engines layer: keeps the channels the streams describe and
    /// the channel logos.
    /// </summary>
    public class CPCMainManager : ProgDvbCommon.EngineFunctions.IChannelInformationFromStreamOwner
    {
        public static CPCMainManager _m = new CPCMainManager();

        /// <summary>
        /// The logos of the channels (the user's logos folder is set from the options).
        /// </summary>
        public static Tools.ChannelLogosManager g_LogoManager = new Tools.ChannelLogosManager();

        public void IChannelInformationFromStreamOwner_OnChannelUpdated(Channel ch, bool addToList)
        {
            ChList.ChannelList list = ChList.ChannelList._m;
            if (ch == null || list == null)
                return;
            Channel stored = list.FindChannel(ch.m_ID);
            if (stored != null)
                list.TryQuickChannelSave(ch.CloneMe(), stored.m_ID, true);
            else if (addToList)
            {
                // the user's list of opened URLs gets it (a tree for it is made when missing)
                Channel nc = ch.CloneMe();
                nc.m_ID.m_DevID = Providers.Devices.VirtualDevID.g_InternetTVUserDeviceID.m_ID;
                ChList.ImportChannelsParams p = new ChList.ImportChannelsParams(new System.Collections.Generic.List<Channel> { nc },
                    Providers.ProvidersManager._m.UserItvFakeProvider, ChList.EUpdateChannelsMode.Add);
                list.ImportChannels(p, true);
            }
            ChList.IUIChannelTree ui = list.m_UiChannelTree;
            if (ui != null)
            {
                ChList.Node node = ProgDvbCommon.Functions.FindChannelNodeByChannel(ch);
                if (node != null)
                    ui.RefreshDataInNodes(node);
            }
        }
    }
}
