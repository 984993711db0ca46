using System.Collections.Generic;
using BaseTypes;
using Providers.OTTBase;

namespace Providers.FileTeleport
{
    /// <summary>
    /// Tuner of a File-Teleport family service; the subclasses name the service, its site and
    /// its default API server. A subclass without its own provider class gets a
    /// FileTeleportProvider.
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

        public override List<Provider> GetProviders(EGetProvidersType type)
        {
            if (m_SignleProvider == null)
                m_SignleProvider = new FileTeleportProvider(GetDeviceIDWT(), this);
            return base.GetProviders(type);
        }
    }
}
