using Providers.Devices;
using Providers.OTTBase;

namespace Providers.ObtaNix
{
    /// <summary>
    /// TV channels of an ObtaNix subscriber: the Megogo channel list with the ObtaNix guide.
    /// </summary>
    public class ObtaNixProvider : OTTBaseProvider
    {
        public ObtaNixProvider(ProviderType pt)
            : base(NetProviders.g_ObtaNix.m_BaseDeviceID, pt)
        {
        }

        protected internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new Providers.Megogo.API.ChannelListCommand(this);
        }

        protected internal override GuideBaseCommand MakeGuideCommand()
        {
            return new API.GuideCommand(this);
        }
    }
}
