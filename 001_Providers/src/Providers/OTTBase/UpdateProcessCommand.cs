/*
 * Lets an API command run as one item of the provider update queue. The queue's task calls Start,
 * which pushes the command onto the API manager's router. The task hears back through
 * ICustomByProviderTask_OnFinish, either when the router finishes the command or when Abort
 * removes it. The task can be given in the constructor or set later, and with a null task nobody
 * is told.
 */
using ExchangeHub;

namespace Providers.OTTBase
{
    /// <summary>
    /// An API command that is a provider update of the queue (channel list, guide): a
    /// CustomByProviderTask starts it on the command router and learns its end.
    /// </summary>
    public abstract class UpdateProcessCommand : ApiCommand, ICustomUpdateProcess
    {
        protected ICustomByProviderTask m_Task;
        private OTTBaseProvider m_OwnProvider;

        public UpdateProcessCommand(ApiManagerBase api, OTTBaseProvider ownProvider, ICustomByProviderTask task)
            : base(api)
        {
            m_OwnProvider = ownProvider;
            m_Task = task;
        }

        protected OTTBaseProvider OwnProvider => m_OwnProvider;

        internal override void OnRouterFinish()
        {
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnFinish();
        }

        public void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner)
        {
            m_Task = owner;
        }

        public abstract Task.ESortIndex ICustomUpdateProcess_GetSortIndex();

        public virtual Provider ICustomUpdateProcess_GetProviderForGuide()
        {
            return null;
        }

        public virtual bool ICustomUpdateProcess_IsGuide()
        {
            return false;
        }

        public bool ICustomUpdateProcess_IsBeforeChannelList()
        {
            return false;
        }

        public bool ICustomUpdateProcess_Start()
        {
            ApiManagerBase.PushAndStepRouter(this);
            return true;
        }

        public void ICustomUpdateProcess_Abort()
        {
            ApiManagerBase.AboutStackCurrentTaskRouter(this);
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnFinish();
        }

        public virtual int ICustomUpdateProcess_GetProgress100()
        {
            return 0;
        }

        public string ICustomUpdateProcess_UiGetCaption()
        {
            return GetUiCaption();
        }

        public string ICustomUpdateProcess_GetUniqClassID()
        {
            // The ID is the type name plus the owner's device ID, so two providers of one class
            // get two different IDs. With no owner, only the type name and a trailing space
            // remain.
            return GetType().FullName + " " + (m_OwnProvider == null ? "" : m_OwnProvider.GetDeviceID().ToString());
        }
    }
}
