using Providers.OTTBase;

namespace Providers.FileTeleport
{
    /// <summary>
    /// API manager of the File-Teleport family (NascheTV, RodnoeTV and the servers of
    /// FileTeleportProviderType), all speaking the SovokTV XML API under "/iptv/api/v1/xml" of
    /// OTTBaseProviderType.ApiServerUrl. Each tuner class has its own static instance, which
    /// knows its own tuner.
    /// </summary>
    internal class ApiManager : SovokTV.SovokTvApiManager
    {
        public ApiManager()
        {
            m_Log = Providers.ProvidersManager._m.g_Log;
        }

        public override OTTBaseProviderType GetProviderType()
        {
            return m_ProviderType;
        }

        protected override void SetProviderType(OTTBaseProviderType prov)
        {
            m_ProviderType = prov;
        }
    }
}
