using System.Collections.Generic;
using BaseTypes;
using EPG.Data;
using ExchangeHub;

namespace Providers.OTTBase
{
    /// <summary>
    /// Downloads the guide of a service in GetStepCount() requests (m_Step counts them; the
    /// subclass loads what it needs on step 0 and may skip steps) and merges the collected
    /// m_Result into the guide base. As a custom update process it runs as a guide task of the
    /// update queue.
    /// </summary>
    public class GuideBaseCommand : UpdateProcessCommand
    {
        protected int m_Step = 0;
        private List<ImportEpgChannel> _Result = new List<ImportEpgChannel>();

        public GuideBaseCommand(ApiManagerBase api, OTTBaseProvider p)
            : base(api, p, null)
        {
        }

        protected List<ImportEpgChannel> m_Result => _Result;

        internal override string GetApiCommandCaption()
        {
            return "Guide";
        }

        protected virtual int GetStepCount()
        {
            return 1;
        }

        /// <summary>
        /// Reads the answer of the current step into m_Result.
        /// </summary>
        protected virtual bool ParseXml(string text)
        {
            return true;
        }

        /// <summary>
        /// The URL of step 0 is made first (it may load the channels that set the step count);
        /// no URL or no step left ends the command.
        /// </summary>
        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                bool f = false;
                OnError(ERROR_NOT_SESSION, ref f);
                return false;
            }
            string url = MakeUrl();
            if (string.IsNullOrEmpty(url) || m_Step >= GetStepCount())
                return false;
            ApiManagerBase.DownloadRouter(url, this);
            return true;
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            SaveForDebug("Guide", text);
            bool ok = ParseXml(text);
            m_Step++;
            repeat = m_Step < GetStepCount();
            return ok;
        }

        /// <summary>
        /// A failed step is skipped.
        /// </summary>
        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err, ref repeat);
            if (err == ERROR_NOT_SESSION)
            {
                repeat = false;
                return;
            }
            m_Step++;
            repeat = m_Step < GetStepCount();
        }

        /// <summary>
        /// Merges the result into the guide base; without a queue task the guide of the provider
        /// is saved here.
        /// </summary>
        internal override void OnRouterFinish()
        {
            int count = 0;
            foreach (ImportEpgChannel imp in m_Result)
            {
                Channel ch = ChList.ChannelList._m == null ? null : ChList.ChannelList._m.FindChannel(imp.ChannelID);
                if (ch != null && EPG.EpgInstance.MainStorage.AddImportChannel(ch, imp))
                    count++;
            }
            ApiManagerBase.m_Log.WriteLine(string.Format("Guide: {0} channels, {1} channels of the list updated", m_Result.Count, count));
            if (m_Task == null && count > 0 && OwnProvider != null)
                EPG.EpgInstance.MainStorage.SaveOneDevID(OwnProvider.GetDeviceID());
            base.OnRouterFinish();
        }

        public override Task.ESortIndex ICustomUpdateProcess_GetSortIndex()
        {
            return Task.ESortIndex.Guide;
        }

        public override Provider ICustomUpdateProcess_GetProviderForGuide()
        {
            return OwnProvider;
        }

        public override bool ICustomUpdateProcess_IsGuide()
        {
            return true;
        }

        public override int ICustomUpdateProcess_GetProgress100()
        {
            int n = GetStepCount();
            return n > 0 ? m_Step * 100 / n : 0;
        }
    }
}
