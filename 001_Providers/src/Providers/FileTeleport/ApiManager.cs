using Providers.OTTBase;

namespace Providers.FileTeleport
{
    /// <summary>
    /// API manager of the File-Teleport family (NascheTV, RodnoeTV and the servers of
    /// FileTeleportProviderType), all speaking the same XML API under "/iptv/api/v1/xml" of
    /// OTTBaseProviderType.ApiServerUrl. Each tuner class has its own static instance.
    /// </summary>
    public class ApiManager : ApiManagerBase
    {
        public ApiManager()
        {
            m_Log = Providers.ProvidersManager._m.g_Log;
        }
    }
}
