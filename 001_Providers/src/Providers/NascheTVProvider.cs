using BaseTypes;

using Providers.Devices;
using Providers.FileTeleport;
using Providers.OTTBase;

namespace Providers
{
    /// <summary>
    /// Pairs a single-instance provider with its provider type for one server-backed IPTV service.
    /// The type creates that provider in its constructor and supplies the site address, EPG alias
    /// and default API address. One static ApiManager is shared by all instances of the type.
    /// </summary>
    public class NascheTVProvider : FileTeleportProvider
    {
	    public NascheTVProvider(ProviderType pt) : base(NetProviders.g_NascheTV.m_BaseDeviceID, pt){}
    }

    public class NascheTVProviderType : FileTeleportProviderTypeBase
    {
	    public NascheTVProviderType() : base(NetProviders.g_NascheTV.m_BaseDeviceID) { m_SignleProvider = new NascheTVProvider(this); }

        override public string GetSiteUrl(){ return "www.nasche.tv"; }
        override public string GetEpgAliasID(){ return "NascheTV"; }

        override protected string GetDefaultApiServerUrl()
        {
            return "http://core.nasche.tv/iptv/api/v1/xml";
        }


	    static ApiManager _m = new ApiManager();
	    internal override ApiManagerBase GetApiManager(){ return _m; }
    }
}
