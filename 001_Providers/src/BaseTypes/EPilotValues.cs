namespace BaseTypes
{
    /// <summary>
    /// DVB-S2 pilot, numbered as the BDA Pilot.
    /// </summary>
    public enum EPilotValues
    {
        NotDefined = 0, notdefined = NotDefined,
        Off = 1, off = Off,
        On = 2, on = On,
    }
}
