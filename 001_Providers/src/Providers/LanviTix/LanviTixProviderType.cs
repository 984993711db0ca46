using Providers.Devices;
using Providers.OTTBase;

namespace Providers.LanviTix
{
	/// <summary>
	/// Tuner of the LanviTix network: channel list, logos and guide come from ApiServerUrl
	/// (option "ApiServer"); m_Login is the key of the subscriber.
	/// </summary>
	public class LanviTixProviderType : OTTBaseProviderType
	{
		public LanviTixProviderType()
			: base(NetProviders.g_LanviTix.m_BaseDeviceID)
		{
			m_SignleProvider = new LanviTixProvider(this);
		}

		internal override ApiManagerBase GetApiManager()
		{
			return LanviTixApiManager._m;
		}

		public override bool IsPossibleMoreOneProviders()
		{
			return false;
		}

		public override string GetApiServerUrlOrNull()
		{
			return ApiServerUrl;
		}

		public override string GetEpgAliasID()
		{
			return GuideCommand.EpgAliasFileID;
		}
	}
}
