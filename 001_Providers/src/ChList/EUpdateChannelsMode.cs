namespace ChList
{
    /// <summary>
    /// How ChannelList.ImportChannels merges a new channel list of a provider: replace the
    /// provider's channels without asking, or only add the new ones.
    /// </summary>
    public enum EUpdateChannelsMode
    {
        UpdateWithoutDialog,
        Add
    }
}
