namespace BaseTypes.ChannelsTreeFormat
{
    /// <summary>
    /// Order of the channels of a tree. Stirred keeps the order the user made (Unsorted,
    /// Unspecified, ByLocalNumber); Ordinary follows the source list (AsInSources, ByPosition);
    /// ChannelNumber is ascending (NumberASC); Popularity counts clicks (ByClickCounter).
    /// </summary>
    public enum ESortType
    {
        Stirred = 0, Unsorted = Stirred, Unspecified = Stirred, ByLocalNumber = Stirred,
        Name = 1,
        NameOnly = 2,
        NameDescending = 3,
        ChannelNumber = 4, NumberASC = ChannelNumber,
        Popularity = 5, ByClickCounter = Popularity,
        Ordinary = 6, AsInSources = Ordinary, ByPosition = Ordinary,
    }
}
