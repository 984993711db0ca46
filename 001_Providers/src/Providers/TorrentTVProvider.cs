using BaseTypes;
using BaseTypes.ChannelsTreeFormat;

namespace Providers
{
    /// <summary>
    /// Base of the torrent-TV providers, whose channel lists are grabbed from web pages and played
    /// through a torrent stream engine.
    /// </summary>
    public class TorrentTVProvider : BaseNetProvider
    {
        public TorrentTVProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.SubChannels | AvailableFunctions.Guide;
        }

        public override void SetDefaultChannelTreeParams(TreeParams p)
        {
            base.SetDefaultChannelTreeParams(p);
            p.m_GroupType = EGroupType.Provider;
            p.m_SortType = ESortType.Name;
        }

        public override bool IsDialogPressent()
        {
            return false;
        }
    }
}
