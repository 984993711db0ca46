using Providers.Devices;
using Providers.OTTBase;

namespace Providers.ShuraTV
{
	/// <summary>
	/// Tuner of a ShuraTV key (m_Login). The playlist comes from ApiServerUrl (option
	/// "ApiServer", the playlist host of the service by default) for the chosen stream server
	/// g_Server (option "Server"), with HLS addresses when m_bUseHLS is set.
	/// </summary>
	public class ShuraTVProviderType : OTTBaseProviderType
	{
		/// <summary>
		/// Stream server of the playlist ("1".."3").
		/// </summary>
		internal static string g_Server = "1";

		public ShuraTVProviderType()
			: base(NetProviders.g_ShuraTV.m_BaseDeviceID)
		{
			m_SignleProvider = new ShuraTVProvider(this);
		}

		internal override ApiManagerBase GetApiManager()
		{
			return ShuraTVApiManager._m;
		}

		public override bool IsPossibleMoreOneProviders()
		{
			return false;
		}

		protected override string GetDefaultApiServerUrl()
		{
			return "http://pl.tvshka.net";
		}

		public override string GetApiServerUrlOrNull()
		{
			return ApiServerUrl;
		}

		public override bool IsNeedUseHLS()
		{
			return true;
		}

		public override string GetEpgAliasID()
		{
			return GuideCommand.EpgAliasFileID;
		}

		internal override void Save(ProvidersConfigFile ini, string key)
		{
			base.Save(ini, key);
			ini.WriteString(key, "Server", g_Server);
		}

		internal override void Load(ProvidersConfigFile ini, string key)
		{
			g_Server = ini.ReadString(key, "Server", g_Server);
			base.Load(ini, key);
		}
	}
}
