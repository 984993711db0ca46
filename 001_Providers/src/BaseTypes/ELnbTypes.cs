namespace BaseTypes
{
    /// <summary>
    /// LNB kind of a satellite input; the engine takes the number ("ltp").
    /// </summary>
    public enum ELnbTypes
    {
        KU_Universal = 0,
        KU_Circular = 1,
        C_Band = 2,
        C_Bandstacked = 3,
    }
}
