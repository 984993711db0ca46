/*
 * Builds the logout request, passing the current session ID under its server-given parameter name.
 */
using Tools;
using Providers.OTTBase;

namespace Providers.CydanorTV.API
{
	//1.2.2 закрыть сессию
	internal class LogoutCommand : LogoutBaseCommand
	{
		internal LogoutCommand(ApiManagerBase m)
			: base(m)
		{
		}

		protected override string MakeUrl()
		{
			string u = string.Format("{0}/xml/logout?{1}={2}",
				ApiManagerBase.GetProviderType().ApiServerUrl,
				ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID
		   );
			return u;
		}

		protected override string GetDebugXmlText()
		{
			return "";
		}
	}
}
