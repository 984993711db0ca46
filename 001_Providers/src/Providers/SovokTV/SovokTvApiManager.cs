/*
 * Supplies the Sovok command objects to the inherited manager flow. It keeps the provider type in
 * a static field, so every instance reports the type last passed to SetProviderType.
 */
namespace Providers.SovokTV
{
    /// <summary>
    /// Sovok variant of the CydanorTV API manager; it reuses the Cydanor flow and only swaps in
    /// Sovok-specific command objects.
    /// </summary>
    class SovokTvApiManager : CydanorTV.ApiManager
    {
        /// <summary>
        /// Shared instance, created when the type is first used.
        /// </summary>
        public static SovokTvApiManager g_SovokApi = new SovokTvApiManager();

        static SovokTvProviderType g_ProviderType;

        public override OTTBase.OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }

        protected override void SetProviderType(OTTBase.OTTBaseProviderType prov)
        {
            // The cast throws if a provider type of another class is passed.
            g_ProviderType = (SovokTvProviderType)prov;
        }

        protected override OTTBase.LoginBaseCommand MakeLoginCommand()
        {
            return new API.LoginCommand(this);
        }

        protected override OTTBase.LogoutBaseCommand MakeLogoutCommand()
        {
            return new API.LogoutCommand(this);
        }

        protected override OTTBase.GetUrlBaseCommand MakeGetUrlCommand(OTTBase.GetUrlBaseParams prms, OTTBase.IGetUrlBaseCommandResult resultApi)
        {
            return new API.GetUrlCommand(this, prms, resultApi);
        }

        protected override OTTBase.GetSettingsBaseCommand MakeGetSettingsCommand(OTTBase.OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            return new API.GetSettingsCommand(this, proc);
        }

        /// <summary>
        /// Returns null instead of a command when the requested settings match the current ones, so
        /// callers must allow for no request being made.
        /// </summary>
        protected override OTTBase.SetSettingsBaseCommand MakeSetSettingsCommand(OTTBase.SessionSettings ss, bool bUpdateListAfterSettings)
        {
            bool needUpdate;
            API.SetSettingsCommand cmd = new API.SetSettingsCommand(this,ss, out needUpdate, bUpdateListAfterSettings);
            if (!needUpdate)
                cmd = null;
            return cmd;
        }

    }
}
