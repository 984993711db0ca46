/*
 * Declares the extra operations a provider must implement: getting, requesting and updating server
 * settings, logging out, saying which passwords to ask for, clearing the stack after a cancelled
 * login, and supplying a VOD source.
 */
using BaseTypes;
using Providers.OTTBase;

using VOD;

namespace Providers
{
    //Все методы, которые дополнительно требуются любому из провайдеров
    public interface IProviderExtApi
	{
		SessionSettings ProviderExtApi_GetStaticWayServerSettings();
		bool ProviderExtApi_RequestSettings(OTTBaseProvider.OnReceiveSettinsEventHandler proc);

		bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss);

		bool ProviderExtApi_Logout();

		bool ProviderExtApi_IsNeedLogin();
		bool ProviderExtApi_IsNeedPassword();
		
		bool ProviderExtApi_IsNeedParentPassword();

		bool ProviderExtApi_ClearStackAfterLoginCancel();
		
		IVodSource ProviderExtApi_GetVodSource();
	}
}
