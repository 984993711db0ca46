/*
 * Plugs RodinaTV accounts into the OTT provider base: the device ID comes from NetProviders, and
 * the factories supply this service's own channel list and guide commands.
 */
using Providers.Devices;
using Providers.OTTBase;

namespace Providers.RodinaTV
{
	/// <summary>
	/// TV channels of a RodinaTV account.
	/// </summary>
	public class RodinaTvProvider : OTTBaseProvider
	{
		public RodinaTvProvider(ProviderType pt)
			: base(NetProviders.g_RodinaTV.m_BaseDeviceID, pt)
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
