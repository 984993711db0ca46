using BaseTypes;

namespace Providers
{
    /// <summary>
    /// DVB channels carried over the network (multicast UDP) listed in an M3U playlist.
    /// </summary>
    public class DvbOverIPProvider : IptvProvider
    {
        public DvbOverIPProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
            _DEFAULT_NAME = "DVB over IP";
        }
    }
}
