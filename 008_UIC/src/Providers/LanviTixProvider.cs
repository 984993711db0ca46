using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The LanviTix IPTV service; an edition may skip its guide.
    /// </summary>
    public class LanviTixProvider : OTTBase.OTTBaseProvider
    {
        public static bool g_SkipGuide = false;

        public LanviTixProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }
    }
}
