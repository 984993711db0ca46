using BaseTypes;

namespace Providers
{
    /// <summary>
    /// An M3U list an edition ships with (its caption and URL are set by the edition).
    /// </summary>
    public class PresetM3uIPTVProvider : IptvProvider
    {
        public static string g_PresetCaption = "";
        public static string g_PresetM3uUrl = "";

        public PresetM3uIPTVProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
            _DEFAULT_NAME = g_PresetCaption;
            SetUrl(g_PresetM3uUrl);
        }
    }
}
