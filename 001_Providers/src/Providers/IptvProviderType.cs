using BaseTypes;

namespace Providers
{
    /// <summary>
    /// Tuner of IPTV providers. The plain IPTV client has one IptvProvider (CreateIptvClient);
    /// subclasses create their own providers.
    /// </summary>
    public class IptvProviderType : BaseNetProviderType
    {
        /// <summary>
        /// What an edition presets for a new IPTV list: its caption, playlist and guide addresses
        /// (empty: the user enters them).
        /// </summary>
        public static string g_DefaultCaption = "";
        public static string g_DefaultM3uUrl = "";
        public static string g_DefaultGuideUrl = "";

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

        /// <summary>
        /// A tuner with the single provider the family's creator makes (editions' IPTV services).
        /// </summary>
        public static IptvProviderType CreateSingle(DeviceIDWT devID, System.Func<ProviderType, Provider> provider)
        {
            IptvProviderType t = new IptvProviderType(devID);
            t.m_SignleProvider = provider(t);
            return t;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }
    }
}
