using System;

namespace Providers
{
    /// <summary>
    /// Which providers ProviderType.GetProviders returns.
    /// </summary>
    [Flags]
    public enum EGetProvidersType
    {
        NormalProviders = 1,
        /// <summary>
        /// User lists (own channel lists of the user).
        /// </summary>
        User = 2,
        /// <summary>
        /// Also providers the user switched off.
        /// </summary>
        Disabled = 4,
        All = NormalProviders | User | Disabled,
        // Names the settings pages use.
        AllProviders = All,
        /// <summary>
        /// Every provider a settings page shows (the caller usually takes the first).
        /// </summary>
        FromUiFiltered = All,
        Only_One = All,
        /// <summary>
        /// The provider's own lists, switched off ones included, without the user lists.
        /// </summary>
        FromUiFilteredNotEngines = NormalProviders | Disabled,
        /// <summary>
        /// The providers the engine runs: enabled, not user lists.
        /// </summary>
        Engines = NormalProviders
    }
}
