using Providers.Devices;
using Providers.OTTBase;

namespace Providers.ShuraTV
{
	/// <summary>
	/// TV channels of a ShuraTV key: the playlist of the key and the guide files beside the
	/// streams.
	/// </summary>
	public class ShuraTVProvider : OTTBaseProvider
	{
		public ShuraTVProvider(ProviderType pt)
			: base(NetProviders.g_ShuraTV.m_BaseDeviceID, pt)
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
