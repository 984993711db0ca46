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
            // FILL: called by ProgDvbCommon.EngineFunctions.OnChannelInformationFromStream (UI
            // thread) when a URL opened by hand got its name/type from the stream. Store the channel
            // in the channel storage (ChList.ChannelList._m.TryQuickChannelSave) so the lists show
            // the new caption; with addToList put it into the user's list of opened URLs (the
            // channel tree of Providers.Devices.VirtualDevID.g_InternetTVUserDeviceID, created when
            // missing) and save it; then refresh the channel list view
            // (ChList.ChannelList._m.m_UiChannelTree).
            throw new System.NotImplementedException("FILL");
        }
    }
}
