namespace BaseTypes
{
    /// <summary>
    /// Who set a channel value; a higher value may replace a lower one, not the other way round.
    /// </summary>
    public enum EChangesSourceType
    {
        None = 0,
        Provider = 1,
        Auto = 2,
    }
}
