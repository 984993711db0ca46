using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// Asks a service for the stream URL of a channel or film (m_Params); the URL, or null when
    /// none was got, goes to the IGetUrlBaseCommandResult. An answer that says the session is no
    /// longer valid logs in again once and repeats the request.
    /// </summary>
    public class GetUrlBaseCommand : ApiCommand
    {
        public enum ENewUrlResult
        {
            OK,
            Error,
            Relogin
        }

        private GetUrlBaseParams _Params;
        private IGetUrlBaseCommandResult m_ResultApi;
        private bool m_bRelogined = false;
        private bool m_bReported = false;
        /// <summary>
        /// The provider that asked; set by ApiManagerBase.RequestUrl.
        /// </summary>
        internal Provider m_Provider = null;

        public GetUrlBaseCommand(ApiManagerBase api, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
            : base(api)
        {
            _Params = prms;
            m_ResultApi = resultApi;
        }

        protected GetUrlBaseParams m_Params => _Params;

        /// <summary>
        /// The service's ID of the channel or film.
        /// </summary>
        protected OttID m_OttID => _Params.OriginalChannel.m_ID.OttID;

        internal override string GetApiCommandCaption()
        {
            return "Get URL";
        }

        protected virtual ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err, out bool isNeedRepeat)
        {
            url = null;
            err = "";
            isNeedRepeat = false;
            return ENewUrlResult.Error;
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            string url, err;
            bool isNeedRepeat;
            ENewUrlResult r = GetNewUrlFromResultText(text, out url, out err, out isNeedRepeat);
            switch (r)
            {
                case ENewUrlResult.OK:
                    if (isNeedRepeat)
                    {
                        repeat = true;
                        return true;
                    }
                    ApiManagerBase.m_Log.WriteLine("Stream URL: " + url);
                    Report(url);
                    return true;
                case ENewUrlResult.Relogin:
                    if (!m_bRelogined)
                    {
                        m_bRelogined = true;
                        ApiManagerBase.m_Log.WriteLine("Session lost, login again: " + err);
                        ApiManagerBase.m_Session2 = null;
                        ApiManagerBase.m_SessionState = ESessionState.None;
                        repeat = true;
                        return false;
                    }
                    break;
            }
            ApiManagerBase.m_Log.WriteLine("No stream URL: " + err);
            // the service's answer (e.g. a wrong protect code) is shown to the user, on the UI thread
            BaseTypes.ISyncController sync = ExchangeHub.TaskManager._m == null ? null : ExchangeHub.TaskManager._m.m_SyncControl;
            if (!string.IsNullOrEmpty(err) && sync != null && PEMain.st.BackApi != null)
                sync.SyncController_Invoke(() => PEMain.st.BackApi.ShowErrorMessageBox(err));
            Report(null);
            return false;
        }

        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err, ref repeat);
            Report(null);
        }

        internal override void OnRouterFinish()
        {
            Report(null);
        }

        private void Report(string url)
        {
            if (m_bReported)
                return;
            m_bReported = true;
            if (m_ResultApi == null)
                return;
            Provider prov = m_Provider;
            if (prov == null && ApiManagerBase.GetProviderType() != null)
                prov = ApiManagerBase.GetProviderType().GetTvProvider();
            m_ResultApi.IGetUrlBaseCommandResult_OnFinish(prov, _Params, url);
        }
    }
}
