/*
 * Plugs SovokTV accounts into the OTT provider base. Its channel list and guide commands are built
 * on the shared SovokTvApiManager.g_SovokApi instance, so they all use one API manager.
 */
using Providers.Devices;
using Providers.OTTBase;

namespace Providers.SovokTV
{
    /// <summary>
    /// TV channels of a SovokTV account.
    /// </summary>
    public class SovokTvProvider : OTTBaseProvider
    {
        public SovokTvProvider(ProviderType pt)
            : base(NetProviders.g_SovokTV.m_BaseDeviceID, pt)
        {
        }

        protected internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new API.ChannelListCommand(SovokTvApiManager.g_SovokApi, this);
        }

        protected internal override GuideBaseCommand MakeGuideCommand()
        {
            return new API.GuideCommand(SovokTvApiManager.g_SovokApi, this);
        }
    }
}
