namespace BaseTypes.ChannelsTreeFormat
{
    /// <summary>
    /// Where the channel numbers of a tree come from.
    /// </summary>
    public enum EChannelNumberMode
    {
        ByPosition = 0,
        DVB = 1,
        FromListFile = 2,
        UserChNumberEnabled = 3,
    }
}
