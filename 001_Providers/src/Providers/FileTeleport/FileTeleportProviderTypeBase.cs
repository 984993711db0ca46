using BaseTypes;
using Providers.OTTBase;

namespace Providers.FileTeleport
{
    /// <summary>
    /// Tuner of a File-Teleport family service; the subclasses name the service, its site and
    /// its default API server.
    /// </summary>
    public abstract class FileTeleportProviderTypeBase : OTTBaseProviderType
    {
        public FileTeleportProviderTypeBase(DeviceIDWT baseDevID)
            : base(baseDevID)
        {
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }
    }
}
