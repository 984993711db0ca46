namespace BaseTypes
{
    /// <summary>
    /// Bandwidth class of a stream variant; the engine gives and takes the number ("dbw").
    /// </summary>
    public enum EBandwidthAlias
    {
    }
}
