/*
 * Provider type for a server-backed IPTV service whose API address is stored as a base URL plus a
 * fixed path suffix. It supplies the selectable server addresses and display names as parallel
 * arrays, and all instances share one static ApiManager.
 */
using ChList;
using ProvidersEngine;
using ExchangeHub;
using Providers.FileTeleport;
using BaseTypes;
using Providers.OTTBase;

namespace Providers
{
    public class FileTeleportProviderType : FileTeleportProviderTypeBase
    {
	    public FileTeleportProviderType() : base(Providers.Devices.NetProviders.g_FileTeleport.m_BaseDeviceID) { }

        override public string GetSiteUrl(){ return ""; }
        override public string GetEpgAliasID(){ return "File-Teleport"; }

	    /// <summary>
	    /// Cuts by length only: the last 16 characters, the length of the path suffix, are removed
	    /// whatever they are, and a stored URL of 16 characters or fewer is returned whole. This is
	    /// the inverse of SetApiServerUrl, which appends the same suffix.
	    /// </summary>
	    public override string GetApiServerUrlOrNull(){
		    int len = ApiServerUrl.Length - ("/iptv/api/v1/xml").Length;
		    return len>0?  ApiServerUrl.Substring(0, len) : ApiServerUrl;
	    }
	    public override void SetApiServerUrl(string s){
		    ApiServerUrl = s + "/iptv/api/v1/xml";
	    }

	    override protected string GetDefaultApiServerUrl(){
            return "http://core.rodnoe.tv/iptv/api/v1/xml";
	    }

	    /// <summary>
	    /// Index i here pairs with index i of GetApiServerNamesCasesOrNull; both arrays hold four
	    /// entries.
	    /// </summary>
	    public override string[] GetApiServerUrlCasesOrNull(){
            return new string[]{"http://core.nasche.tv", "http://core.rodnoe.tv", "http://core.techno4fr1n.link","http://core.teleprom.tv"};
	    }
	    public override string[] GetApiServerNamesCasesOrNull(){
            return new string[] { "nasche.tv", "rodnoe.tv", "top.tv" ,"teleprom.tv" };
	    }

        public static string GetProvidersTextList()
        {
            return "nasche.tv, rodnoe.tv, top.tv, teleprom.tv... ";
        }
	    static ApiManager _m = new ApiManager();
	    internal override ApiManagerBase GetApiManager(){ return _m; }
        public override EpgAliasFileID GetEpgSourceFileID() { return new EpgAliasFileID("TeleportTVID"); }
    }
}
