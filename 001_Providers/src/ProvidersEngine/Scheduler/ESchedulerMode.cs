namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// Whether the scheduler runs inside the application or as a service that must start the
    /// engine itself.
    /// </summary>
    public enum ESchedulerMode
    {
        Application,
        Service
    }
}
