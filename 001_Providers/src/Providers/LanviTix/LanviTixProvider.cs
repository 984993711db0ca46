/*
 * Plugs the LanviTix network into the OTT provider base: its device ID comes from NetProviders,
 * and the factories give the base this network's own channel list and guide commands.
 */
using Providers.Devices;
using Providers.OTTBase;

namespace Providers.LanviTix
{
	/// <summary>
	/// TV channels of the LanviTix network (multicast streams).
	/// </summary>
	public class LanviTixProvider : OTTBaseProvider
	{
		public LanviTixProvider(ProviderType pt)
			: base(NetProviders.g_LanviTix.m_BaseDeviceID, pt)
		{
		}

		protected internal override ChannelListBaseCommand MakeChannelListCommand()
		{
			return new ChannelListCommand(this);
		}

		protected internal override GuideBaseCommand MakeGuideCommand()
		{
			return new GuideCommand(this);
		}
	}
}
