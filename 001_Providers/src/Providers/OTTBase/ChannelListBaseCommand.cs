using System.Collections.Generic;
using ChList.Import;
using ExchangeHub;

namespace Providers.OTTBase
{
    /// <summary>
    /// Downloads the channel list of a service and imports it into the channel list of the
    /// program for its provider. As a custom update process it runs as a task of the update queue.
    /// </summary>
    public class ChannelListBaseCommand : UpdateProcessCommand
    {
        private List<BaseImportedChannel> m_Channels = new List<BaseImportedChannel>();

        public ChannelListBaseCommand(ApiManagerBase api, OTTBaseProvider ownProvider)
            : this(api, ownProvider, null)
        {
        }

        public ChannelListBaseCommand(ApiManagerBase api, OTTBaseProvider ownProvider, ICustomByProviderTask task)
            : base(api, ownProvider, task)
        {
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
                BaseImportedChannel.ImportChannnels(m_Channels, OwnProvider, GetUiCaption(), pt.GetEpgSourceFileID(), pt.GetLogosRootUrl());
            }
            return true;
        }

        /// <summary>
        /// The list was not updated: the task of the queue reports the error.
        /// </summary>
        public override void OnError(string err, ref bool repeat)
        {
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnError(err);
            base.OnError(err, ref repeat);
        }

        public override Task.ESortIndex ICustomUpdateProcess_GetSortIndex()
        {
            return Task.ESortIndex.ChannelList;
        }
    }
}
