using BaseTypes;
using Tools;

namespace Providers.SovokTV.API
{
    /// <summary>
    /// Inherits the Cydanor program guide request unchanged.
    /// </summary>
    class GuideCommand : CydanorTV.API.GuideCommand
    {
        internal GuideCommand(OTTBase.ApiManagerBase api, OTTBase.OTTBaseProvider p)
            :base(api, p)
        {
        }
    }
}
