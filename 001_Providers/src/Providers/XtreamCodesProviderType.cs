using BaseTypes;

namespace Providers
{
    /// <summary>
    /// An Xtream Codes panel: its host (g_DefaultRootHost unless the user set one) and the
    /// account of the OTT base.
    /// </summary>
    public class XtreamCodesProviderType : OTTBase.OTTBaseProviderType
    {
        public static string g_DefaultRootHost = "";
        public static string g_DefaultCaption = "Xtream Codes";

        public XtreamCodesProviderType(DeviceIDWT baseDevID)
            : base(baseDevID)
        {
        }

        public override string GetCaption()
        {
            return g_DefaultCaption;
        }

        internal override OTTBase.ApiManagerBase GetApiManager()
        {
            // FILL: the Xtream Codes API (player_api.php on the panel's host: login, live streams
            // and categories, EPG, stream URLs) as an OTTBase.ApiManagerBase; one manager shared by
            // the tuners of this type. The OTTBaseProviderType constructor calls this.
            throw new System.NotImplementedException("FILL");
        }
    }
}
