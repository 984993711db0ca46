using Providers.OTTBase;

namespace Providers.RodinaTV
{
	/// <summary>
	/// RodinaTV API manager: a challenge login (auth.xml gives a SID and a random string, the
	/// login sends MD5(random + MD5(password))), after which every request goes to the portal
	/// address of the session with its token.
	/// </summary>
	internal class RodinaTVApiManager : ApiManagerBase
	{
		public static RodinaTVApiManager _m = new RodinaTVApiManager();

		/// <summary>
		/// SID and random string of the last pre-login, used by the login that follows.
		/// </summary>
		internal string m_lastSID = "";
		internal string m_lastRandomString = "";

		protected override PreLoginBaseCommand MakePreLoginCommand()
		{
			return new PreLoginCommand(this);
		}

		protected override LoginBaseCommand MakeLoginCommand()
		{
			return new LoginCommand(this);
		}

		protected override LogoutBaseCommand MakeLogoutCommand()
		{
			return new LogoutCommand(this);
		}

		protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
		{
			return new GetUrlCommand(this, prms, resultApi);
		}

		protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
		{
			return new GetSettingsCommand(proc);
		}

		/// <summary>
		/// Null when neither the bitrate nor the data center changed.
		/// </summary>
		protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
		{
			bool needUpdate;
			SetSettingsCommand cmd = new SetSettingsCommand(ss, out needUpdate, bUpdateListAfterSettings);
			return needUpdate ? cmd : null;
		}

		/// <summary>
		/// Protected channels and the stream request need the parental password of the account.
		/// </summary>
		public override bool ProviderExtApi_IsNeedParentPassword()
		{
			return true;
		}
	}
}
