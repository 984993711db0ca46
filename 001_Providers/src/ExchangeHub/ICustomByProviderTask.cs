namespace ExchangeHub
{
    /// <summary>
    /// A provider update that runs as a chain of API commands; the last command reports the end.
    /// </summary>
    public interface ICustomByProviderTask
    {
        void ICustomByProviderTask_OnFinish();
    }
}
