using BaseTypes;
using PluginInterface;
using Tools;
using BaseInterfaces;
using OTTBase;

namespace Providers.SovokTV.API
{
    /// <summary>
    /// Inherits the Cydanor logout request unchanged.
    /// </summary>
    class LogoutCommand : Providers.CydanorTV.API.LogoutCommand
    {
        internal LogoutCommand(OTTBase.ApiManagerBase m)
            : base(m)
        {
        }
    }
}
