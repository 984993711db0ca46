namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// Repetition of a scheduler item; EveryWeek uses the item's week days.
    /// </summary>
    public enum EPeriod
    {
        Once,
        EveryDay,
        EveryWeek
    }
}
