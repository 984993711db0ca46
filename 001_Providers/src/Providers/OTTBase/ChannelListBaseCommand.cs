using System.Collections.Generic;
using ChList.Import;
using ExchangeHub;

namespace Providers.OTTBase
{
    /// <summary>
    /// Downloads the channel list of a service and imports it into the channel list of the
    /// program for its provider. As a custom update process it runs as a task of the update queue.
    /// </summary>
    public class ChannelListBaseCommand : ApiCommand, ICustomUpdateProcess
    {
        protected ICustomByProviderTask m_Task;
        private OTTBaseProvider m_OwnProvider;
        private List<BaseImportedChannel> m_Channels = new List<BaseImportedChannel>();

        public ChannelListBaseCommand(ApiManagerBase api, OTTBaseProvider ownProvider)
            : this(api, ownProvider, null)
        {
        }

        public ChannelListBaseCommand(ApiManagerBase api, OTTBaseProvider ownProvider, ICustomByProviderTask task)
            : base(api)
        {
            m_OwnProvider = ownProvider;
            m_Task = task;
        }

        internal override string GetApiCommandCaption()
        {
            return "Channel list";
        }

        /// <summary>
        /// The channels of the answer, null when it cannot be read; isrepeat asks for one more
        /// request whose channels are added to these.
        /// </summary>
        protected virtual List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
        {
            return null;
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            SaveForDebug("ChannelList", text);
            List<BaseImportedChannel> list = ParseText(text, ref repeat);
            if (list == null)
            {
                repeat = false;
                return false;
            }
            m_Channels.AddRange(list);
            if (!repeat)
            {
                OTTBaseProviderType pt = ApiManagerBase.GetProviderType();
                ApiManagerBase.m_Log.WriteLine(string.Format("Channel list: {0} channels", m_Channels.Count));
                BaseImportedChannel.ImportChannnels(m_Channels, m_OwnProvider, GetUiCaption(), pt.GetEpgSourceFileID(), pt.GetLogosRootUrl());
            }
            return true;
        }

        internal override void OnRouterFinish()
        {
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnFinish();
        }

        #region ICustomUpdateProcess

        public void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner)
        {
            m_Task = owner;
        }

        public Task.ESortIndex ICustomUpdateProcess_GetSortIndex()
        {
            return Task.ESortIndex.ChannelList;
        }

        public Provider ICustomUpdateProcess_GetProviderForGuide()
        {
            return null;
        }

        public bool ICustomUpdateProcess_IsGuide()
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

        public int ICustomUpdateProcess_GetProgress100()
        {
            return 0;
        }

        public string ICustomUpdateProcess_UiGetCaption()
        {
            return GetUiCaption();
        }

        public string ICustomUpdateProcess_GetUniqClassID()
        {
            return GetType().FullName + " " + ApiManagerBase.GetProviderType().GetDeviceID().ToString();
        }

        #endregion
    }
}
