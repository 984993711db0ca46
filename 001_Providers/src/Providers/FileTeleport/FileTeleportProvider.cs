using BaseTypes;
using Providers.OTTBase;

namespace Providers.FileTeleport
{
    /// <summary>
    /// Provider of a File-Teleport family service.
    /// </summary>
    public class FileTeleportProvider : OTTBaseProvider
    {
        public FileTeleportProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }
    }
}
