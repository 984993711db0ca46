namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// Result of the last run of a scheduler item.
    /// </summary>
    public enum EErrors
    {
        None,
        OK,
        SetChannelError,
        StartRecordError,
        ShowReminderError,
        DoSchedulerCommandError
    }
}
