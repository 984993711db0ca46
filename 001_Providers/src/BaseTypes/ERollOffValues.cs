namespace BaseTypes
{
    /// <summary>
    /// DVB-S2 roll-off, numbered as the BDA RollOff.
    /// </summary>
    public enum ERollOffValues
    {
        NotDefined = 0, notdefined = NotDefined,
        r20 = 1, Alpha_0_20 = r20,
        r25 = 2, Alpha_0_25 = r25,
        r35 = 3, Alpha_0_35 = r35,
    }
}
