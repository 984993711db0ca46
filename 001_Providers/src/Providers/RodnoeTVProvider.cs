using BaseTypes;

using Providers.Devices;
using Providers.FileTeleport;
using Providers.OTTBase;

namespace Providers
{
    /// <summary>
    /// Declares a server-backed IPTV provider and its type. The type builds the single provider
    /// instance in its constructor and returns the site, EPG alias and default API addresses. It
    /// shares one static ApiManager across its instances and names its own EPG source file ID.
    /// </summary>
    public class RodnoeTVProvider : FileTeleportProvider
    {
	    public RodnoeTVProvider(ProviderType pt): base(NetProviders.g_RodnoeTV.m_BaseDeviceID, pt){}
    }


    public class RodnoeTVProviderType : FileTeleportProviderTypeBase
    {
	    public RodnoeTVProviderType()  : base(NetProviders.g_RodnoeTV.m_BaseDeviceID) { m_SignleProvider = new RodnoeTVProvider(this); }

        override public string GetSiteUrl(){ return "www.rodnoe.tv"; }
        override public string GetEpgAliasID(){ return "RodnoeTV"; }

        override protected string GetDefaultApiServerUrl()
        {
            return "http://core.rodnoe.tv/iptv/api/v1/xml";
        }

	    static ApiManager _m = new ApiManager();
	    override internal ApiManagerBase GetApiManager(){ return _m; }

        /// <summary>
        /// Gives this type its own EPG source file ID.
        /// </summary>
        public override EpgAliasFileID GetEpgSourceFileID() { return new EpgAliasFileID("RodnoeTVID"); }

    }
}
