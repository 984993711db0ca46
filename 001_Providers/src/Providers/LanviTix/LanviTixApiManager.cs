/*
 * Supplies a LanviTix session without any login exchange. TryLoginIfNeed builds a session whose
 * SID is the configured login and marks it ready, while every other command factory returns null.
 * The provider type is kept in a static field set through SetProviderType. The single instance _m
 * is the one the channel and guide commands use.
 */
using Providers.OTTBase;

namespace Providers.LanviTix
{
	internal class LanviTixApiManager : ApiManagerBase
	{
		internal static LanviTixProviderType g_ProviderType;

		public override OTTBaseProviderType GetProviderType()
		{
			return g_ProviderType;
		}

		protected override void SetProviderType(OTTBaseProviderType prov)
		{
			// The cast throws if a provider type of another class is passed.
			g_ProviderType = (LanviTixProviderType) prov;
		}


        internal override bool TryLoginIfNeed()
        {
			m_Session2 = new Session();
			if (g_ProviderType != null)
			{
				m_Session2.m_SID = g_ProviderType.m_Login;	
			}
			// When no provider type is set, the session has no SID but is still marked ready.
			m_SessionState = ESessionState.Session;

			return true;
        }

        protected override LoginBaseCommand MakeLoginCommand()
		{
			return null;
		}

		protected override PreLoginBaseCommand MakePreLoginCommand()
		{
			return null;
		}

		protected override LogoutBaseCommand MakeLogoutCommand()
		{
			return null;
		}

		protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
		{
			return null;
		}

		protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
		{
			return null;
		}

		protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
		{
			return null;
		}

		public override SessionSettings ProviderExtApi_GetStaticWayServerSettings()
		{
			return null;
		}

		public override bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)
		{
			return true;
		}

		public static LanviTixApiManager _m = new LanviTixApiManager();
	}
}
