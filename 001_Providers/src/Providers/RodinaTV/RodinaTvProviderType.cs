using Providers.Devices;
using Providers.OTTBase;

namespace Providers.RodinaTV
{
	/// <summary>
	/// Tuner of a RodinaTV account; ApiServerUrl (option "ApiServer") is the address of its
	/// auth.xml.
	/// </summary>
	public class RodinaTvProviderType : OTTBaseProviderType
	{
		public RodinaTvProviderType()
			: base(NetProviders.g_RodinaTV.m_BaseDeviceID)
		{
			m_SignleProvider = new RodinaTvProvider(this);
		}

		internal override ApiManagerBase GetApiManager()
		{
			return RodinaTVApiManager._m;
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
