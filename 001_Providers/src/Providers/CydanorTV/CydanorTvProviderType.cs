using Providers.Devices;
using Providers.OTTBase;

namespace Providers.CydanorTV
{
    /// <summary>
    /// Tuner of a CydanorTV account: the API server (ApiServerUrl, option "ApiServer"), the
    /// account data and the film library of the service.
    /// </summary>
    public class CydanorTvProviderType : OTTBaseProviderType
    {
        private CydanorTvVodSource m_VodSource = null;

        public CydanorTvProviderType()
            : base(NetProviders.g_CydanorTV.m_BaseDeviceID)
        {
            m_SignleProvider = new CydanorTvProvider(this);
        }

        internal override ApiManagerBase GetApiManager()
        {
            return ApiManager.g_CydanorApi;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }

        public override string GetApiServerUrlOrNull()
        {
            return ApiServerUrl;
        }

        public override string GetEpgAliasID()
        {
            return API.GuideCommand.EpgAliasFileID;
        }

        public override VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            if (m_VodSource == null)
                m_VodSource = new CydanorTvVodSource();
            return m_VodSource;
        }

        /// <summary>
        /// The services that speak the CydanorTV API, for the list of TV sources.
        /// </summary>
        public static string GetProvidersTextList()
        {
            return "CydanorTV, SovokTV";
        }
    }
}
