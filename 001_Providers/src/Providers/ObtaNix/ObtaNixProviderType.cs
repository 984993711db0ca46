using Providers.Devices;
using Providers.OTTBase;

namespace Providers.ObtaNix
{
    /// <summary>
    /// Tuner of an ObtaNix subscriber; ApiServerUrl (option "ApiServer") is the base of the
    /// partner API.
    /// </summary>
    public class ObtaNixProviderType : OTTBaseProviderType
    {
        public ObtaNixProviderType()
            : base(NetProviders.g_ObtaNix.m_BaseDeviceID)
        {
            m_SignleProvider = new ObtaNixProvider(this);
        }

        internal override ApiManagerBase GetApiManager()
        {
            return API.ObtaNixApiManager._m;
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
            return "ObtaNix";
        }
    }
}
