using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The TV channels of an Xtream Codes panel (its tuner holds the host and account).
    /// </summary>
    public class XtreamCodesProvider : OTTBase.OTTBaseProvider
    {
        public XtreamCodesProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }
    }
}
