/*
 * Binds the OTT base provider to this service family by reusing another service's channel list and
 * guide commands. Each command is built on the API manager that GetApiManager returns for this
 * provider.
 */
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

        protected internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new SovokTV.API.ChannelListCommand(GetApiManager(), this);
        }

        protected internal override GuideBaseCommand MakeGuideCommand()
        {
            return new SovokTV.API.GuideCommand(GetApiManager(), this);
        }
    }
}
