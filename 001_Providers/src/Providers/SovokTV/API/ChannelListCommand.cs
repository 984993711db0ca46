namespace Providers.SovokTV.API
{
    /// <summary>
    /// Inherits the Cydanor channel list request unchanged.
    /// </summary>
    class ChannelListCommand : CydanorTV.API.ChannelListCommand
    {
        internal ChannelListCommand(OTTBase.ApiManagerBase api, OTTBase.OTTBaseProvider ownProvider) : base(api, ownProvider)
        {

        }
    }
}
