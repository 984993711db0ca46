using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// Talks to one OTT service: holds the login state (session, settings) and runs the API
    /// commands of the service. The services override the hooks; the command classes come with
    /// the web-API providers.
    /// </summary>
    public abstract class ApiManagerBase : IProviderExtApi
    {
        public Tools.Log m_Log = null;
        public Session m_Session2 = null;
        public SessionSettings m_SessionSettings = null;
        public ESessionState m_SessionState = ESessionState.None;
        protected OTTBaseProviderType m_ProviderType = null;

        /// <summary>
        /// No network: commands answer from what was stored.
        /// </summary>
        public bool bOfflineMode = false;

        public bool IsSessionReady => m_SessionState == ESessionState.Session && m_Session2 != null && !m_Session2.IsExpired;

        public virtual OTTBaseProviderType GetProviderType()
        {
            return m_ProviderType;
        }

        protected virtual void SetProviderType(OTTBaseProviderType pt)
        {
            m_ProviderType = pt;
        }

        /// <summary>
        /// Called by the tuner of the service when it is created.
        /// </summary>
        internal void AttachProviderType(OTTBaseProviderType pt)
        {
            SetProviderType(pt);
        }

        public string GetLogin()
        {
            OTTBaseProviderType pt = GetProviderType();
            return pt == null ? "" : pt.m_Login;
        }

        public string GetPassword()
        {
            OTTBaseProviderType pt = GetProviderType();
            return pt == null ? "" : pt.m_Password;
        }

        /// <summary>
        /// The parental password, or "" when the request does not need one.
        /// </summary>
        public string GetParentPassword(bool needed)
        {
            OTTBaseProviderType pt = GetProviderType();
            return (!needed || pt == null) ? "" : pt.m_ParentPassword;
        }

        /// <summary>
        /// Device of the service's video-on-demand items; the TV device unless a service has its
        /// own.
        /// </summary>
        internal virtual DeviceID GetVodDeviceID()
        {
            OTTBaseProviderType pt = GetProviderType();
            return pt == null ? new DeviceID(0) : pt.GetDeviceID();
        }

        public void ApplySettings(SessionSettings ss)
        {
            m_SessionSettings = ss;
        }

        /// <summary>
        /// Logs in when there is no valid session; false when login is not possible now.
        /// </summary>
        internal virtual bool TryLoginIfNeed()
        {
            // FILL: when !IsSessionReady run the service's pre-login and login commands
            // (MakePreLoginCommand/MakeLoginCommand of the web-API command set) synchronously
            // on the command router, set m_Session2, m_SessionState = Session (Error on failure)
            // and return whether a session is ready. Overridden by LanviTixApiManager and
            // ShuraTVApiManager (no login needed).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Asks the service for the stream URL of prms; the answer goes to resultApi. False when
        /// the request could not be started.
        /// </summary>
        public virtual bool RequestUrl(OTTBaseProvider prov, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
        {
            // FILL: with forceNewSession drop the session; queue the service's get-URL command
            // (MakeGetUrlCommand(prms, resultApi) of the web-API command set, logging in first
            // when needed) on the command router and return true; the command calls
            // resultApi.IGetUrlBaseCommandResult_OnFinish(prov, prms, url) ("" on error). Caller:
            // OTTBaseProvider.UpdateDynamicUrlBeforeOpenChannel (008 ProgDvbEngineGraph:536).
            throw new System.NotImplementedException("FILL");
        }

        public virtual SessionSettings ProviderExtApi_GetStaticWayServerSettings()
        {
            return null;
        }

        public virtual bool ProviderExtApi_RequestSettings(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            // FILL: log in if needed and queue the service's get-settings command
            // (MakeGetSettingsCommand(proc)); it stores m_SessionSettings and calls proc with them.
            // Return false when the request could not be queued. Caller: 008 OttProperties.
            throw new System.NotImplementedException("FILL");
        }

        public virtual bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)
        {
            // FILL: compare ss with m_SessionSettings and, when a value differs, queue the
            // service's set-settings command (MakeSetSettingsCommand(ss, ...)); return whether a
            // change was sent. Caller: 008 OttProperties.ApplyOptions.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Forgets the session; the next request logs in again.
        /// </summary>
        public virtual bool ProviderExtApi_Logout()
        {
            m_Session2 = null;
            m_SessionSettings = null;
            m_SessionState = ESessionState.None;
            return true;
        }

        public virtual bool ProviderExtApi_IsNeedLogin()
        {
            return true;
        }

        public virtual bool ProviderExtApi_IsNeedPassword()
        {
            return true;
        }

        public virtual bool ProviderExtApi_IsNeedParentPassword()
        {
            return false;
        }

        public virtual bool ProviderExtApi_ClearStackAfterLoginCancel()
        {
            // FILL: drop every queued command of the command router after the user cancelled the
            // login dialog, reset m_SessionState to None and return true when something was
            // dropped.
            throw new System.NotImplementedException("FILL");
        }

        public virtual VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            OTTBaseProviderType pt = GetProviderType();
            return pt == null ? null : pt.ProviderExtApi_GetVodSource();
        }
    }
}
