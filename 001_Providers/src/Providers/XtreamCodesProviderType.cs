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
            m_SignleProvider = new XtreamCodesProvider(baseDevID, this);
        }

        public override string GetCaption()
        {
            return g_DefaultCaption;
        }

        /// <summary>
        /// The Xtream Codes panel API; one manager shared by the tuners of this type.
        /// </summary>
        internal override OTTBase.ApiManagerBase GetApiManager()
        {
            return XtreamCodes.XtreamCodesApiManager._m;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }

        protected override string GetDefaultApiServerUrl()
        {
            return g_DefaultRootHost;
        }

        public override string GetApiServerUrlOrNull()
        {
            return ApiServerUrl;
        }

        public override string GetEpgAliasID()
        {
            return XtreamCodes.GuideCommand.EpgAliasFileID;
        }
    }
}
