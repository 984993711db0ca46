namespace NoPCL
{
    /// <summary>
    /// Handle of a worker thread; it is created, started and joined through API.Owner.
    /// </summary>
    public abstract class Thread
    {
    }
}
