using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The tuner of the Cydanor TV services (its API manager is CydanorTV.ApiManager).
    /// </summary>
    public class CydanorTvProviderType : OTTBase.OTTBaseProviderType
    {
        public CydanorTvProviderType(DeviceIDWT baseDevID)
            : base(baseDevID)
        {
        }

        internal override OTTBase.ApiManagerBase GetApiManager()
        {
            // FILL: the shared CydanorTV.ApiManager of the service (a static instance; the
            // OTTBaseProviderType constructor calls this and attaches itself to it).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The services the Cydanor client reaches, one per line (the hint of the TV sources page).
        /// </summary>
        public static string GetProvidersTextList()
        {
            // FILL: caller UIC/TVSources/TvSourcesMenuPanelItem.cs:112 (the description of the
            // Cydanor row). The captions of the services the client supports (the sub devices of
            // Providers.Devices.NetProviders for the Cydanor device), joined by ", ".
            throw new System.NotImplementedException("FILL");
        }
    }
}
