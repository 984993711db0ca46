namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// Kind of a scheduler item.
    /// </summary>
    public enum EType
    {
        Record,
        Reminder,
        Command
    }
}
