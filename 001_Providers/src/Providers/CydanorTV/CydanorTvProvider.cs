/*
 * Binds the OTT base provider to this service: the device ID comes from its NetProviders entry,
 * and the channel list and guide commands are built on one shared static API manager.
 */
using Providers.Devices;
using Providers.OTTBase;

namespace Providers.CydanorTV
{
    /// <summary>
    /// TV channels of a CydanorTV account.
    /// </summary>
    public class CydanorTvProvider : OTTBaseProvider
    {
        public CydanorTvProvider(ProviderType pt)
            : base(NetProviders.g_CydanorTV.m_BaseDeviceID, pt)
        {
        }

        protected internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new API.ChannelListCommand(ApiManager.g_CydanorApi, this);
        }

        protected internal override GuideBaseCommand MakeGuideCommand()
        {
            return new API.GuideCommand(ApiManager.g_CydanorApi, this);
        }
    }
}
