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
        All = NormalProviders | User | Disabled
    }
}
