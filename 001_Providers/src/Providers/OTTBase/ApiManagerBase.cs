using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// Talks to one OTT service: holds the login state (session, settings) and runs the API
    /// commands of the service one at a time. Commands are queued in order (PushAndStepRouter);
    /// a command that needs a session while there is none gets the service's pre-login and login
    /// commands run before it. A failed login opens the options dialog of the service with the
    /// error; cancelling it fails the queued commands (ERROR_NOT_SESSION).
    /// </summary>
    public abstract class ApiManagerBase : IProviderExtApi
    {
        static readonly Tools.Log g_NoLog = new Tools.Log(null, null, false);
        private Tools.Log m_OwnLog = null;

        public Session m_Session2 = null;
        public SessionSettings m_SessionSettings = null;
        public ESessionState m_SessionState = ESessionState.None;
        protected OTTBaseProviderType m_ProviderType = null;

        /// <summary>
        /// No network: commands answer from their debug text.
        /// </summary>
        public bool bOfflineMode = false;

        private readonly List<ApiCommand> m_Stack = new List<ApiCommand>();
        private readonly object m_StackLock = new object();
        /// <summary>
        /// The command whose request is out; its answer continues the router.
        /// </summary>
        private ApiCommand m_RunningCommand = null;
        private bool m_bWaitLoginDialog = false;

        /// <summary>
        /// The log of the service: its own when set, else the providers log.
        /// </summary>
        public Tools.Log m_Log
        {
            get { return m_OwnLog ?? ProvidersManager._m.g_Log ?? g_NoLog; }
            set { m_OwnLog = value; }
        }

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
        /// The parental password of the account ("" when none is set); required marks requests
        /// that cannot go without it.
        /// </summary>
        public string GetParentPassword(bool required)
        {
            OTTBaseProviderType pt = GetProviderType();
            string s = pt == null ? "" : (pt.m_ParentPassword ?? "");
            if (required && s == "")
                m_Log.WriteLine("No parental password set");
            return s;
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

        #region commands of the service

        protected virtual PreLoginBaseCommand MakePreLoginCommand()
        {
            return null;
        }

        protected virtual LoginBaseCommand MakeLoginCommand()
        {
            return null;
        }

        protected virtual LogoutBaseCommand MakeLogoutCommand()
        {
            return null;
        }

        /// <summary>
        /// Null for services whose channels carry their stream address.
        /// </summary>
        protected virtual GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return null;
        }

        protected virtual GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            return null;
        }

        /// <summary>
        /// Null when nothing is to be sent.
        /// </summary>
        protected virtual SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
        {
            return null;
        }

        #endregion

        #region login

        /// <summary>
        /// True when a session is ready. Otherwise puts the service's pre-login and login commands
        /// at the head of the queue and returns false; a service without login gets an empty
        /// session at once.
        /// </summary>
        internal virtual bool TryLoginIfNeed()
        {
            if (IsSessionReady)
                return true;
            LoginBaseCommand login = MakeLoginCommand();
            if (login == null)
            {
                m_Session2 = new Session();
                m_SessionState = ESessionState.Session;
                return true;
            }
            lock (m_StackLock)
            {
                if (m_SessionState == ESessionState.LoggingIn)
                    return false;
                m_SessionState = ESessionState.LoggingIn;
                m_Stack.Insert(0, login);
                PreLoginBaseCommand pre = MakePreLoginCommand();
                if (pre != null)
                    m_Stack.Insert(0, pre);
            }
            return false;
        }

        internal void OnLoginOK(Session s)
        {
            m_Session2 = s;
            m_SessionState = ESessionState.Session;
            m_Log.WriteLine("Login OK");
        }

        /// <summary>
        /// The pre-login or login failed: the login commands leave the queue and the options
        /// dialog of the service shows err. Without a dialog the queued commands fail at once.
        /// </summary>
        internal void OnLoginFailed(string err)
        {
            m_Log.WriteLine("Login error: " + err);
            lock (m_StackLock)
            {
                m_Stack.RemoveAll(c => c != m_RunningCommand && (c is LoginBaseCommand || c is PreLoginBaseCommand));
                m_Session2 = null;
                m_SessionState = ESessionState.Error;
                m_bWaitLoginDialog = PEMain.st.Dialogs != null && GetProviderType() != null;
            }
            if (m_bWaitLoginDialog)
            {
                // the answer came on a download thread: the dialog opens on the UI thread, which
                // this thread waits for
                OTTBaseProviderType pt = GetProviderType();
                Action show = () =>
                {
                    try
                    {
                        PEMain.st.Dialogs.CydanorOptionsTvDlg(null, pt, err, new LoginDialogResult(this));
                    }
                    catch (Exception e)
                    {
                        m_Log.WriteLine("Login dialog crash: " + e.ToString());
                    }
                };
                BaseTypes.ISyncController sync = ExchangeHub.TaskManager._m == null ? null : ExchangeHub.TaskManager._m.m_SyncControl;
                if (sync != null)
                    sync.SyncController_Invoke(show);
                else
                    show();
            }
            else
                ProviderExtApi_ClearStackAfterLoginCancel();
        }

        /// <summary>
        /// Answer of the options dialog opened after a failed login: OK logs in again with the
        /// account data as they are now, Cancel drops the queued commands.
        /// </summary>
        private class LoginDialogResult : ProvidersEngine.DialogResultAction
        {
            private ApiManagerBase m_Api;

            public LoginDialogResult(ApiManagerBase api)
                : base(null)
            {
                m_Api = api;
            }

            public override void Action(bool result)
            {
                base.Action(result);
                if (result)
                {
                    lock (m_Api.m_StackLock)
                    {
                        m_Api.m_bWaitLoginDialog = false;
                        if (!m_Api.IsSessionReady)
                            m_Api.m_SessionState = ESessionState.None;
                    }
                    m_Api.StepRouter();
                }
                else
                {
                    m_Api.ProviderExtApi_ClearStackAfterLoginCancel();
                }
            }
        }

        #endregion

        #region command router

        /// <summary>
        /// Queues the command and runs the queue if it is idle.
        /// </summary>
        public void PushAndStepRouter(ApiCommand cmd)
        {
            if (cmd == null)
                return;
            lock (m_StackLock)
            {
                m_Stack.Add(cmd);
            }
            StepRouter();
        }

        /// <summary>
        /// Takes the command out of the queue; an answer still on the way is dropped.
        /// </summary>
        public void AboutStackCurrentTaskRouter(ApiCommand cmd)
        {
            lock (m_StackLock)
            {
                m_Stack.Remove(cmd);
                if (m_RunningCommand == cmd)
                    m_RunningCommand = null;
            }
            StepRouter();
        }

        /// <summary>
        /// Runs queued commands until one has a request out, the queue is empty or a login dialog
        /// is open.
        /// </summary>
        private void StepRouter()
        {
            while (true)
            {
                ApiCommand cmd;
                lock (m_StackLock)
                {
                    if (m_RunningCommand != null || m_bWaitLoginDialog || m_Stack.Count == 0)
                        return;
                    cmd = m_Stack[0];
                    if (cmd.IsSessionRequired() && !IsSessionReady && m_SessionState != ESessionState.Error)
                    {
                        if (!TryLoginIfNeed())
                            cmd = m_Stack[0];
                    }
                    m_RunningCommand = cmd;
                }
                bool started = false;
                try
                {
                    started = cmd.Do();
                }
                catch (Exception e)
                {
                    m_Log.WriteLine("Command crash " + cmd.GetApiCommandCaption() + ": " + e.ToString());
                }
                if (started)
                    return;
                lock (m_StackLock)
                {
                    if (m_RunningCommand == cmd)
                        m_RunningCommand = null;
                    m_Stack.Remove(cmd);
                }
                FinishCommand(cmd);
            }
        }

        /// <summary>
        /// The command left the queue.
        /// </summary>
        private void FinishCommand(ApiCommand cmd)
        {
            try
            {
                cmd.OnRouterFinish();
            }
            catch (Exception e)
            {
                m_Log.WriteLine("Command crash " + cmd.GetApiCommandCaption() + ": " + e.ToString());
            }
        }

        /// <summary>
        /// Downloads url for cmd in the background; the answer goes to cmd.ApplyResult, a failure
        /// to cmd.OnError, then the queue goes on (with the same command when it asks to repeat).
        /// </summary>
        public void DownloadRouter(string url, ApiCommand cmd)
        {
            m_Log.WriteLine("Request " + cmd.GetApiCommandCaption() + ": " + url);
            if (bOfflineMode)
            {
                string debugText = cmd.GetDebugXmlTextForRouter();
                ThreadPool.QueueUserWorkItem(o => OnDownloaded(cmd, debugText, null));
                return;
            }
            Dictionary<string, string> headers = cmd.GetExtHeaders();
            string contentType = cmd.GetPostRequestContextType();
            ThreadPool.QueueUserWorkItem(o =>
            {
                string text = null;
                string err = null;
                try
                {
                    using (NoPCLImp.MyGZipWebClient wc = new NoPCLImp.MyGZipWebClient())
                    {
                        wc.Encoding = Encoding.UTF8;
                        wc.Timeout = TimeSpan.FromSeconds(30);
                        wc.m_CustomHeaders = headers;
                        if (contentType != null)
                        {
                            // The parameters stay in the URL; the body is empty.
                            wc.Headers[HttpRequestHeader.ContentType] = contentType;
                            text = wc.UploadString(url, "POST", "");
                        }
                        else
                        {
                            text = wc.DownloadString(url);
                        }
                    }
                }
                catch (Exception e)
                {
                    err = e.Message;
                }
                OnDownloaded(cmd, text, err);
            });
        }

        private void OnDownloaded(ApiCommand cmd, string text, string err)
        {
            lock (m_StackLock)
            {
                if (m_RunningCommand != cmd)
                    return;
            }
            bool repeat = false;
            try
            {
                if (err != null)
                {
                    m_Log.WriteLine(cmd.GetApiCommandCaption() + " download error: " + err);
                    cmd.OnError(err, ref repeat);
                }
                else if (!cmd.ApplyResult(text, out repeat))
                {
                    m_Log.WriteLine(cmd.GetApiCommandCaption() + ": answer not applied");
                }
            }
            catch (Exception e)
            {
                m_Log.WriteLine("Command crash " + cmd.GetApiCommandCaption() + ": " + e.ToString());
                repeat = false;
            }
            lock (m_StackLock)
            {
                if (m_RunningCommand == cmd)
                    m_RunningCommand = null;
                if (!repeat)
                    m_Stack.Remove(cmd);
            }
            if (!repeat)
                FinishCommand(cmd);
            StepRouter();
        }

        #endregion

        /// <summary>
        /// Asks the service for the stream URL of prms; the answer goes to resultApi. A service
        /// whose channels carry their address answers at once with it. Without forceNewSession
        /// only a ready session is used.
        /// </summary>
        public virtual bool RequestUrl(OTTBaseProvider prov, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
        {
            GetUrlBaseCommand cmd = MakeGetUrlCommand(prms, resultApi);
            if (cmd == null)
            {
                resultApi.IGetUrlBaseCommandResult_OnFinish(prov, prms, prms.CopyOfChannel.m_Url);
                return true;
            }
            if (!forceNewSession && !IsSessionReady)
                return false;
            cmd.m_Provider = prov;
            PushAndStepRouter(cmd);
            return true;
        }

        public virtual SessionSettings ProviderExtApi_GetStaticWayServerSettings()
        {
            return null;
        }

        /// <summary>
        /// Queues the service's get-settings command; it stores the settings and calls proc. A
        /// service without one answers proc with no settings once it is logged in.
        /// </summary>
        public virtual bool ProviderExtApi_RequestSettings(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            GetSettingsBaseCommand cmd = MakeGetSettingsCommand(proc) ?? new GetSettingsBaseCommand(this, proc);
            // the settings page asks (also while it is open after a failed login): the service
            // is logged in again with the account as the page has it
            lock (m_StackLock)
            {
                if (m_bWaitLoginDialog)
                {
                    m_bWaitLoginDialog = false;
                    m_SessionState = ESessionState.None;
                }
            }
            PushAndStepRouter(cmd);
            return true;
        }

        /// <summary>
        /// Sends the values of ss that differ from the current settings; false when there was
        /// nothing to send (or no settings are known yet).
        /// </summary>
        public virtual bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)
        {
            if (ss == null || m_SessionSettings == null)
                return false;
            SetSettingsBaseCommand cmd = MakeSetSettingsCommand(ss, false);
            if (cmd == null)
                return false;
            PushAndStepRouter(cmd);
            return true;
        }

        /// <summary>
        /// Closes the session (through the service's logout command when it has one); the next
        /// request logs in again.
        /// </summary>
        public virtual bool ProviderExtApi_Logout()
        {
            LogoutBaseCommand cmd = IsSessionReady ? MakeLogoutCommand() : null;
            if (cmd != null)
                PushAndStepRouter(cmd);
            else
                ForgetSession();
            return true;
        }

        internal void ForgetSession()
        {
            m_Session2 = null;
            m_SessionSettings = null;
            m_SessionState = ESessionState.None;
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
            return true;
        }

        /// <summary>
        /// Drops the queued commands after the user cancelled the login dialog; each one gets
        /// ERROR_NOT_SESSION. True when something was dropped.
        /// </summary>
        public virtual bool ProviderExtApi_ClearStackAfterLoginCancel()
        {
            List<ApiCommand> dropped = new List<ApiCommand>();
            lock (m_StackLock)
            {
                foreach (ApiCommand c in m_Stack)
                {
                    if (c != m_RunningCommand)
                        dropped.Add(c);
                }
                m_Stack.RemoveAll(c => c != m_RunningCommand);
                m_bWaitLoginDialog = false;
                m_SessionState = ESessionState.None;
            }
            foreach (ApiCommand c in dropped)
            {
                if (c is LoginBaseCommand || c is PreLoginBaseCommand)
                    continue;
                bool f = false;
                try
                {
                    c.OnError(ApiCommand.ERROR_NOT_SESSION, ref f);
                    c.OnRouterFinish();
                }
                catch (Exception e)
                {
                    m_Log.WriteLine("Command crash " + c.GetApiCommandCaption() + ": " + e.ToString());
                }
            }
            return dropped.Count > 0;
        }

        public virtual VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            OTTBaseProviderType pt = GetProviderType();
            return pt == null ? null : pt.ProviderExtApi_GetVodSource();
        }
    }
}
