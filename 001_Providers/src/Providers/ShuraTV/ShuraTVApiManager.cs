/*
 * Provider manager for a service with no login or request commands: one static instance, the
 * provider type kept in g_ProviderType, and a session whose SID is the configured login. Most
 * command factories return null, and the stream URL and the server choice are handled directly on
 * shared data.
 */
using System;
using Tools;
using Providers.OTTBase;

namespace Providers.ShuraTV
{
	class ShuraTVApiManager: ApiManagerBase
	{
		public static ShuraTVApiManager _m = new ShuraTVApiManager();

		internal static ShuraTVProviderType g_ProviderType;

		public override OTTBaseProviderType GetProviderType()
		{
			return g_ProviderType;
		}
		protected override void SetProviderType(OTTBaseProviderType prov)
		{
			g_ProviderType = (ShuraTVProviderType)prov;
		}

		/// <summary>
		/// No request is made: each call creates a fresh session and sets the state to Session,
		/// leaving the SID unset if there is no provider type.
		/// </summary>
		internal override bool TryLoginIfNeed()
		{
			m_Session2 = new Session();
			if(g_ProviderType != null)
			{
				m_Session2.m_SID = g_ProviderType.m_Login;
			}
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
			var channelID = prms.CopyOfChannel.m_ID.OttID.AsString();

			if(prms.UtcStartTime != DateTime.MinValue)
			{
				// For archive playback the start time is appended as Unix seconds to the channel
				// copy in prms, and no command object is returned.
				prms.CopyOfChannel.m_Url += string.Format("?archive={0}", OTTBase.ApiCommand.ConvertToUnixTimestampS(prms.UtcStartTime));
			}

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

		public override bool ProviderExtApi_IsNeedLogin()
		{
			return false;
		}

		public override bool ProviderExtApi_IsNeedPassword()
		{
			return false;
		}

		/// <summary>
		/// A fixed list of three servers whose ID and address are "1", "2" and "3", with the
		/// current choice taken from the static g_Server.
		/// </summary>
		public override SessionSettings ProviderExtApi_GetStaticWayServerSettings()
		{
			var ss = new SessionSettings();

			ss.m_SourceServer = ShuraTVProviderType.g_Server;

			var s = new SessionSettings.SourceServer();
			s.ID = s.Addr = "1";
			s.Caption = "Server #1";
			ss.m_SourceServerValues.Add(s);
			s = new SessionSettings.SourceServer();
			s.ID = s.Addr = "2";
			s.Caption = "Server #2";
			ss.m_SourceServerValues.Add(s);
			s = new SessionSettings.SourceServer();
			s.ID = s.Addr = "3";
			s.Caption = "Server #3";
			ss.m_SourceServerValues.Add(s);

			return ss;
		}

		public override bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)
		{
			// Stored statically and read by ChannelListCommand.MakeUrl as the srv parameter.
			ShuraTVProviderType.g_Server = ss.m_SourceServer;
			return true;
		}

	}
}
