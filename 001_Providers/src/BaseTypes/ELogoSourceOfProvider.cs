namespace BaseTypes
{
    /// <summary>
    /// Where a provider takes channel logos from.
    /// </summary>
    public enum ELogoSourceOfProvider
    {
        None = 0,
        LocalFolder = 1,
        ChannelProvider = 2,
    }
}
