namespace BaseEngine
{
    /// <summary>
    /// Registration state the engine reports (a number). NotRegistered is 0, so an info that was
    /// never filled counts as not registered.
    /// </summary>
    public enum ERegistrationState
    {
        NotRegistered = 0,
        Trial = 1,
        Registered = 2,
    }
}
