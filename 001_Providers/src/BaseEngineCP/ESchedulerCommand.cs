namespace BaseEngineCP
{
    /// <summary>
    /// What happens when a scheduled recording or command ends; passed to the engine as a number.
    /// </summary>
    public enum ESchedulerCommand
    {
        None = 0,
        Exit = 1,
        Sleep = 2,
        NothingAfterRecord = 3
    }
}
