namespace BaseTypes
{
    /// <summary>
    /// Icon of a list entry; the order is the order of channels sorted by type.
    /// </summary>
    public enum EImageIndex
    {
        eimTV = 0,
        AudioChannel = 1,
        Mpg = 2,
        GeneralPlaylist = 3,
    }
}
