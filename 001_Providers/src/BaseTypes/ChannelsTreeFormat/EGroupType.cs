namespace BaseTypes.ChannelsTreeFormat
{
    /// <summary>
    /// How a channel tree folds its channels into folders. None (OneGroup) puts them all in one
    /// level; Net (Network) groups by network name.
    /// </summary>
    public enum EGroupType
    {
        None = 0, OneGroup = None,
        FewGroup = 1,
        Transponder = 2,
        Provider = 3,
        Net = 4, Network = Net,
        ByFavorites = 5,
        FolderByHand = 6,
        HeadGroupTypeOnly = 7,
        Multicast = 8,
    }
}
