namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// How a scheduled recording tunes: in the main view, or in a background graph.
    /// </summary>
    public enum ESchedulerSetChannelMode
    {
        Normal,
        Background
    }
}
