namespace CPC.Customization
{
    /// <summary>
    /// The engine's log as an edition sets it.
    /// </summary>
    public enum ELogMode
    {
        OFF,
        Debug
    }
}
