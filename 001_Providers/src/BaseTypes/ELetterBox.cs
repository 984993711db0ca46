namespace BaseTypes
{
    /// <summary>
    /// Letterbox and pixel-ratio modes share this enum. 0 is the default of each: Def/Hide0 for a
    /// channel, Unknow for the option, Auto (1:1) for the pixel ratio.
    /// </summary>
    public enum ELetterBox
    {
        Def = 0, Hide0 = Def, Unknow = Def, Auto = Def, OneX1 = Def,
        Ratio4_3 = 1, FourX3 = Ratio4_3,
        Ratio16_9 = 2, SixteenX9 = Ratio16_9,
        Ratio16_10 = 3, SixteenX10 = Ratio16_10,
        Hide4To3 = 4,
    }
}
