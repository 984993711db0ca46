using BaseTypes;

namespace Providers
{
    /// <summary>
    /// Tuner of IPTV providers. The plain IPTV client has one IptvProvider (CreateIptvClient);
    /// subclasses create their own providers.
    /// </summary>
    public class IptvProviderType : BaseNetProviderType
    {
        public IptvProviderType(DeviceIDWT baseDevID)
            : base(baseDevID)
        {
        }

        /// <summary>
        /// A tuner with a single playlist provider.
        /// </summary>
        public static IptvProviderType CreateIptvClient(DeviceIDWT devID)
        {
            IptvProviderType t = new IptvProviderType(devID);
            t.m_SignleProvider = new IptvProvider(devID, t);
            return t;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }
    }
}
