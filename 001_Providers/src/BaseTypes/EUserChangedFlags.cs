namespace BaseTypes
{
    /// <summary>
    /// Channel fields the user changed by hand, which list updates must keep.
    /// </summary>
    [System.Flags]
    public enum EUserChangedFlags
    {
        eChanNumber = 0x0001,
        EpgShift = 0x0002,
        Url = 0x0004,
    }
}
