using BaseTypes;
using Tools;
using Providers.OTTBase;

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
