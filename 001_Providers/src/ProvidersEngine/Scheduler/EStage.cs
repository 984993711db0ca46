namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// Progress of a scheduler item. The order matters: AfterError and every stage after it are
    /// final (SchedulerItem.TryExecute).
    /// </summary>
    public enum EStage
    {
        NotYetStarted,
        EngineStarted,
        ChannelChanged,
        Recording,
        AfterError,
        Completed
    }
}
