using System.Collections.Generic;

namespace Providers.OTTBase
{
    /// <summary>
    /// Sends changed account settings (m_Settings) to a service in GetStepsCount() requests;
    /// afterwards m_Settings, with the values the service refused put back, are the manager's
    /// settings. With bUpdateListAfterSettings the channel list of the service is updated then.
    /// </summary>
    public class SetSettingsBaseCommand : ApiCommand
    {
        private SessionSettings _Settings;
        private int _Step = 0;
        private bool m_bUpdateListAfterSettings;

        public SetSettingsBaseCommand(ApiManagerBase api, SessionSettings ss, bool bUpdateListAfterSettings)
            : base(api)
        {
            _Settings = ss;
            m_bUpdateListAfterSettings = bUpdateListAfterSettings;
        }

        protected SessionSettings m_Settings => _Settings;
        protected int m_Step => _Step;

        internal override string GetApiCommandCaption()
        {
            return "Set settings";
        }

        protected virtual int GetStepsCount()
        {
            return 1;
        }

        /// <summary>
        /// Error text of the answer, null or "" when the service took the value.
        /// </summary>
        protected virtual string ParseResult(string text)
        {
            return null;
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            string err = ParseResult(text);
            if (!string.IsNullOrEmpty(err))
                ApiManagerBase.m_Log.WriteLine("Set settings error: " + err);
            _Step++;
            repeat = _Step < GetStepsCount();
            if (!repeat)
                Done();
            return string.IsNullOrEmpty(err);
        }

        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err, ref repeat);
            repeat = false;
        }

        private void Done()
        {
            ApiManagerBase.ApplySettings(_Settings);
            if (!m_bUpdateListAfterSettings)
                return;
            OTTBaseProviderType pt = ApiManagerBase.GetProviderType();
            Provider p = pt == null ? null : pt.GetTvProvider();
            if (p == null)
                return;
            List<ExchangeHub.Task> tasks = new List<ExchangeHub.Task>();
            p.ScanOrUpdate(null, tasks, false);
            ExchangeHub.TaskManager._m.AddTasks(tasks);
        }
    }
}
