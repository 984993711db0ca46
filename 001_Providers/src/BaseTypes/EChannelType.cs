namespace BaseTypes
{
    /// <summary>
    /// Tv, Radio and eOther index the three type filters of a channel tree.
    /// </summary>
    public enum EChannelType
    {
        Tv = 0,
        Radio = 1,
        eOther = 2, ect_Data = eOther,
        ArchiveSource = 3,
    }
}
