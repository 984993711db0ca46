namespace ExchangeHub
{
    /// <summary>
    /// Marks an API command that performs a provider update by itself (instead of a download
    /// task of the queue).
    /// </summary>
    public interface ICustomUpdateProcess
    {
    }
}
