namespace Providers.OTTBase
{
    /// <summary>
    /// Reads the account settings of a service; they become the manager's settings and go to
    /// the receiver.
    /// </summary>
    public class GetSettingsBaseCommand : ApiCommand
    {
        private OTTBaseProvider.OnReceiveSettinsEventHandler m_Proc;

        public GetSettingsBaseCommand(ApiManagerBase api, OTTBaseProvider.OnReceiveSettinsEventHandler proc)
            : base(api)
        {
            m_Proc = proc;
        }

        internal override string GetApiCommandCaption()
        {
            return "Get settings";
        }

        /// <summary>
        /// The settings of the answer, null with err when it cannot be read.
        /// </summary>
        protected virtual SessionSettings ParseText(string text, out string err)
        {
            err = "";
            return null;
        }

        protected SessionSettings ApplyResultHelper(string text)
        {
            string err;
            SessionSettings ss = ParseText(text, out err);
            if (!string.IsNullOrEmpty(err))
                ApiManagerBase.m_Log.WriteLine("Settings error: " + err);
            return ss;
        }

        protected void ApplyResultIfNeed(SessionSettings ss)
        {
            if (ss == null)
                return;
            ApiManagerBase.ApplySettings(ss);
            if (m_Proc != null)
                m_Proc(ss);
        }

        /// <summary>
        /// A service without a settings request (this class itself): logged in, it has no
        /// settings to send.
        /// </summary>
        protected override void OnNoRequest()
        {
            ApplyResultIfNeed(new SessionSettings());
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            SessionSettings ss = ApplyResultHelper(text);
            ApplyResultIfNeed(ss);
            return ss != null;
        }
    }
}
