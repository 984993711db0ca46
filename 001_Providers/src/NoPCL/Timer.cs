namespace NoPCL
{
    /// <summary>
    /// Handle of a periodic timer; it is created, changed and destroyed through API.Owner.
    /// </summary>
    public abstract class Timer
    {
    }
}
