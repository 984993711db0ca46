namespace BaseTypes.ChannelsTreeFormat
{
    /// <summary>
    /// Which channels a sub-list request returns: the general list, or every channel.
    /// </summary>
    public enum ESubListType
    {
        General = 0,
        AllChannels = 1,
    }
}
