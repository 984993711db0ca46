namespace ExchangeHub
{
    /// <summary>
    /// An API command that performs a provider update by itself (instead of a download task of
    /// the queue); a task of the queue starts it and waits until it reports to its
    /// ICustomByProviderTask.
    /// </summary>
    public interface ICustomUpdateProcess
    {
        void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner);
        Task.ESortIndex ICustomUpdateProcess_GetSortIndex();
        Providers.Provider ICustomUpdateProcess_GetProviderForGuide();
        bool ICustomUpdateProcess_IsGuide();
        bool ICustomUpdateProcess_IsBeforeChannelList();
        /// <summary>
        /// False when the process could not start (it will not report).
        /// </summary>
        bool ICustomUpdateProcess_Start();
        void ICustomUpdateProcess_Abort();
        int ICustomUpdateProcess_GetProgress100();
        string ICustomUpdateProcess_UiGetCaption();
        string ICustomUpdateProcess_GetUniqClassID();
    }
}
