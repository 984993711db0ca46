namespace BaseTypes
{
    /// <summary>
    /// Device on a DiSEqC port. The five switch kinds the options page offers are the ones
    /// SatelliteTunerProvider counts as a switch (Switch, V1_0, V1_1, V1_1_0, V1_2).
    /// </summary>
    public enum EDiseqTypes
    {
        None = 0, DT_NONE = None,
        Switch_10 = 1, DT_10 = Switch_10, V1_0 = Switch_10,
        Switch_11 = 2, DT_11 = Switch_11, V1_1 = Switch_11,
        Switch_22 = 3, DT_22KHZ = Switch_22, Switch = Switch_22,
        Switch_MultiSwitch = 4, DT_MutltiSwitch = Switch_MultiSwitch, V1_1_0 = Switch_MultiSwitch,
        Switch_Bust = 5, V1_2 = Switch_Bust,
        Positioner = 6,
        EN50494 = 7,
    }
}
