namespace BaseTypes
{
    /// <summary>
    /// Channel flags; the engine carries them as 16 bits ("flg"). The adult mark is one bit under
    /// several names: imported adult groups set Parental and the channel menus read IsAdult.
    /// </summary>
    [System.Flags]
    public enum EChFlags : ushort
    {
        Scrambled = 0x0001,
        Parental = 0x0002, AdultChannel = Parental, Adult = Parental, IsAdult = Parental, XXX = Parental,
        LoginPassword = 0x0004,
        WebChannel = 0x0008,
        Blocked = 0x0010,
        IsDynamicEpg = 0x0020,
        IS_ANY_EXT_FIELDS = 0x8000, HasNotChConvertFields = IS_ANY_EXT_FIELDS,
    }
}
