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

        protected internal override OTTBase.ChannelListBaseCommand MakeChannelListCommand()
        {
            return new XtreamCodes.ChannelListCommand(this);
        }

        protected internal override OTTBase.GuideBaseCommand MakeGuideCommand()
        {
            return new XtreamCodes.GuideCommand(this);
        }
    }
}
