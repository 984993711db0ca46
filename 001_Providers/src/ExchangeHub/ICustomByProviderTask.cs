namespace ExchangeHub
{
    /// <summary>
    /// A provider update that runs as a chain of API commands; the last command reports the end.
    /// </summary>
    public interface ICustomByProviderTask
    {
        void ICustomByProviderTask_OnFinish();
        /// <summary>
        /// The update failed; the task reports err when it finishes.
        /// </summary>
        void ICustomByProviderTask_OnError(string err);
    }
}
