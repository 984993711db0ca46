namespace ProvidersEngine
{
    /// <summary>
    /// Which channel properties dialog fits the channels of a provider.
    /// </summary>
    public enum EChannelPropertesDlgType
    {
        DvbChannel,
        InternetTV
    }
}
