/*
 * Describes a SovokTV tuner that holds a single provider, created in its constructor with the
 * tuner as its owner, and takes its API base from ApiServerUrl.
 */
using Providers.Devices;
using Providers.OTTBase;

namespace Providers.SovokTV
{
    /// <summary>
    /// Tuner of a SovokTV account; ApiServerUrl (option "ApiServer") is the base of its API.
    /// </summary>
    public class SovokTvProviderType : OTTBaseProviderType
    {
        public SovokTvProviderType()
            : base(NetProviders.g_SovokTV.m_BaseDeviceID)
        {
            m_SignleProvider = new SovokTvProvider(this);
        }

        internal override ApiManagerBase GetApiManager()
        {
            // A static manager, so every SovokTV tuner instance shares this one object and its
            // state.
            return SovokTvApiManager.g_SovokApi;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            // Reports that the tuner offers only the provider made in its constructor.
            return false;
        }

        public override string GetApiServerUrlOrNull()
        {
            return ApiServerUrl;
        }

        public override string GetEpgAliasID()
        {
            return "SovokTV";
        }
    }
}
