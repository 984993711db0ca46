using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The tuner of VOD lists; g_LinkSamples are offered as list URLs.
    /// </summary>
    public class VodListProviderType : BaseNetProviderType
    {
        public static string[] g_LinkSamples = new string[0];

        public VodListProviderType(DeviceIDWT baseDevID)
            : base(baseDevID)
        {
        }
    }
}
