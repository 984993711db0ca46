namespace BaseTypes
{
    /// <summary>
    /// Inner FEC rate, numbered as the BDA BinaryConvolutionCodeRate.
    /// </summary>
    public enum EFecValues
    {
        FEC_AUTO = 0, FEC_Auto = FEC_AUTO,
        FEC_1_2 = 1,
        FEC_2_3 = 2,
        FEC_3_4 = 3,
        FEC_3_5 = 4,
        FEC_4_5 = 5,
        FEC_5_6 = 6,
        FEC_5_11 = 7,
        FEC_7_8 = 8,
        FEC_1_4 = 9,
        FEC_1_3 = 10,
        FEC_2_5 = 11,
        FEC_8_9 = 13,
        FEC_9_10 = 14,
    }
}
