namespace BaseEngine
{
    /// <summary>
    /// Kind of a sub-channel link, taken over from the engine's number ("lit") as it is; no kind
    /// is named on this side.
    /// </summary>
    public enum ESubChannelUrlLinkType
    {
    }
}
