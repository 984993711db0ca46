using System;
using System.Collections.Generic;
using System.Threading;
using BaseTypes;
using ChList;
using ExchangeHub;
using Providers;
using Providers.Devices;
using Providers.OTTBase;

namespace Example
{
    /// <summary>
    /// The provider jobs: a source of a family joins the TV sources tree with its server and
    /// account (as its settings page does on OK), logs in and out, updates its channel list and
    /// guide through the task manager, gives stream URLs and settings (the films: VodCommands.cs).
    /// </summary>
    public partial class Commands
    {
        ProviderType _Prov;

        void AddProviderCommands()
        {
            Add("prov", "FAMILY [SERVER [LOGIN PASSWORD [PARENT]]]: add or take the source of a family (CydanorTV, SovokTV, RodinaTV, ShuraTV, LanviTix, ObtaNix, Stalker, NascheTV, RodnoeTV, FileTeleport, XtreamCodes, TorrentTV, Tricolor, InternetTV, a template's caption) with its API server (TorrentTV: site, Tricolor: receiver host:port, InternetTV: TV list [radio list]) and account", AddProvider);
            Add("prov-template", "FILE: install a source template (.tvst)", a => { Providers.TvSourcesTemplates.TvSourcesTemplate t; Say(Providers.TvSourcesTemplates.TvSourcesTemplateManager.Install(NoPCL.API.Owner.File_FromUri(System.IO.Path.GetFullPath(a)), out t, null) ? "template " + t.Caption : "not a template"); });
            Add("prov-log", "print the providers' log (on/off)", a => ProvidersManager._m.g_Log = a == "off" ? null : new ConsoleLog());
            Add("prov-login", "log the source in again (its settings page's Login: logout, then the settings request)", a => { Api().ProviderExtApi_Logout(); RequestSettings(); });
            Add("prov-logout", "log the source out", a => { Api().ProviderExtApi_Logout(); WaitApi(() => !Api().IsSessionReady); Say("session " + Api().m_SessionState); });
            Add("prov-update", "[guide]: update the source's channel list (and guide) through the task manager, as the update of the current list does", UpdateProvider);
            Add("prov-url", "[-MINUTES] N|NAME|#ID: the stream URL of a channel of the current list (MINUTES ago: from the archive; #ID: the service's channel ID)", StreamUrl);
            Add("prov-shift", "HOURS: the guide shift of the source (its settings page's EPG shift)", a => { ((BaseNetProviderType)Prov()).SetProviderEpgShiftAndUpdateChannels(TimeSpan.FromHours(Int(a, 0))); Say("guide shift " + ((BaseNetProviderType)Prov()).ProviderEpgShift); });
            Add("prov-settings", "[bitrate|server|caching|timezone VALUE]: the account settings of the source, or set one", Settings);
        }

        #region sources

        /// <summary>
        /// The family the words begin with (its name or caption, which may have spaces); f keeps
        /// the family as its first item and the other words after it.
        /// </summary>
        static NetProviders.MetaProvider Family(ref string[] f)
        {
            List<NetProviders.MetaProvider> all = NetProviders.GetAllMetaProviders();
            for (int k = f.Length; k > 0; k--)
            {
                string name = string.Join(" ", f, 0, k);
                foreach (NetProviders.MetaProvider mp in all)
                    if (mp.m_DllName.Equals(name, StringComparison.OrdinalIgnoreCase) || mp.m_Caption.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        List<string> rest = new List<string>() { name };
                        rest.AddRange(new ArraySegment<string>(f, k, f.Length - k));
                        f = rest.ToArray();
                        return mp;
                    }
            }
            throw new ArgumentException("no family " + f[0] + " in this edition");
        }

        void AddProvider(string args)
        {
            string[] f = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            NetProviders.MetaProvider mp = Family(ref f);
            ProviderType pt = TvSourcesManager._m.GetTunerForDevice(mp.m_BaseDeviceID.m_ID);
            bool added = pt == null;
            if (added)
            {
                // as ProvidersManager.ShowDialogForAddNewProvider builds it
                pt = NetProviders.CreateProviderTypeDeviceID(mp.m_BaseDeviceID);
                pt.DeviceInfo = new DeviceInfoWrapper(mp, true);
            }
            Provider prov = pt.GetProviders(EGetProvidersType.All)[0];
            string server = f.Length > 1 ? f[1] : null;
            OTTBaseProviderType ott = pt as OTTBaseProviderType;
            if (ott != null && f.Length > 1)
            {
                // as OttProperties.ApplyAcountParams
                ott.SetApiServerUrl(server);
                ott.m_Login = f.Length > 2 ? f[2] : "";
                ott.m_Password = f.Length > 3 ? f[3] : "";
                ott.m_ParentPassword = f.Length > 4 ? f[4] : "";
                ott.GetProviderExtApi().ProviderExtApi_Logout();
            }
            else if (pt is Providers.TorrentTV.TorrentTVProviderType && server != null)
                Providers.TorrentTV.TorrentTVProviderType.g_SiteUrl = server;
            else if (prov is TricolorTVProvider && server != null)
                ((TricolorTVProvider)prov).m_Host = server;
            else if (pt is InternetTVProviderType && server != null)
            {
                NetProviders.m_ItvTvUrl = server;
                NetProviders.m_ItvRadioUrl = f.Length > 2 ? f[2] : "";
                // the lists with an address are switched on (as on the source's page)
                foreach (Provider p in pt.GetProviders(EGetProvidersType.NormalProviders | EGetProvidersType.Disabled))
                    ((InternetTVProvider)p).Enabled = !string.IsNullOrEmpty(((InternetTVProvider)p).IAutoUpdateInterface_GetChannelListUrlForDownload());
            }
            if (added)
                ProvidersManager.AddNewProviderTypeBeforeAction(pt, false);
            TvSourcesManager._m.SaveTree(null, null);
            _Prov = TvSourcesManager._m.GetTunerForDevice(mp.m_BaseDeviceID.m_ID);
            Say((added ? "added " : "source ") + _Prov.GetCaption() + " (" + _Prov.GetType().Name + ")");
        }

        class ConsoleLog : Tools.Log
        {
            public ConsoleLog() : base(null, null, true) { }
            public override void WriteLine(string s) { Say("[log] " + s); }
        }

        ProviderType Prov()
        {
            if (_Prov == null)
                throw new InvalidOperationException("no source (prov FAMILY ...)");
            return _Prov;
        }

        ApiManagerBase Api()
        {
            OTTBaseProvider p = Prov().GetProviders(EGetProvidersType.All)[0] as OTTBaseProvider;
            if (p == null)
                throw new InvalidOperationException(_Prov.GetCaption() + " has no service API");
            return p.GetApiManager();
        }

        /// <summary>
        /// Lets the UI thread run until done() or 20 s.
        /// </summary>
        void WaitApi(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while (!done() && DateTime.UtcNow < end)
                _Host.Ui.Pump(50);
            _Host.Ui.Pump(100);
        }

        void RequestSettings()
        {
            ApiManagerBase api = Api();
            SessionSettings got = api.ProviderExtApi_GetStaticWayServerSettings();
            if (got == null)
            {
                int done = 0;
                if (!api.ProviderExtApi_RequestSettings(ss => { got = ss; Interlocked.Exchange(ref done, 1); }))
                {
                    Say("the service has no settings request");
                    return;
                }
                WaitApi(() => Volatile.Read(ref done) == 1 || (api.m_SessionState == ESessionState.Error && PageError() != null));
            }
            Say("session " + api.m_SessionState);
            if (api.m_SessionState == ESessionState.Error)
                ShowPage();
            if (got == null)
                return;
            Say(string.Format("settings: bitrate {0} ({1}), server {2} ({3}), caching {4} ({5}), time zone {6}",
                got.m_Bitrate, string.Join(" ", got.m_Bitrates.ConvertAll(b => b.m_Value + "=" + b.Caption)),
                got.m_SourceServer, string.Join(" ", got.m_SourceServerValues.ConvertAll(s => (s.ID.Length > 0 ? s.ID : s.Addr) + "=" + s.Caption)),
                got.m_HttpCaching, string.Join(" ", got.m_HttpCachingValues), got.m_TimeZone));
        }

        /// <summary>
        /// The settings page that a failed login opened, as it is now.
        /// </summary>
        void ShowPage()
        {
            if (PageError() != null)
                Say("[page] error: " + PageError());
        }

        static string PageError()
        {
            CPC.UI.MenuPanelInitParams p = UIC.UIManager.MainUIManager.LeftMenuPanelManager.CurrentMenuPanelParam;
            return UIC.UIManager.MainUIManager._m.IUIMainApi_GetMenuMode() == CPC.UI.ELeftPanelMode.OTTProperties && p != null ? p.ErrorText : null;
        }

        void Settings(string args)
        {
            string value;
            string name = First(args, out value);
            ApiManagerBase api = Api();
            if (name.Length > 0)
            {
                // as the settings page: the settings the service sent, edited
                if (api.m_SessionSettings == null && api.ProviderExtApi_GetStaticWayServerSettings() == null)
                    RequestSettings();
                SessionSettings ss = new SessionSettings();
                ss.SetSettingsFrom(api.m_SessionSettings ?? api.ProviderExtApi_GetStaticWayServerSettings() ?? new SessionSettings());
                switch (name)
                {
                    case "bitrate": ss.m_Bitrate = Int(value, 0); break;
                    case "server": ss.m_SourceServer = value; break;
                    case "caching": ss.m_HttpCaching = Int(value, 0); break;
                    case "timezone": ss.m_TimeZone = TimeSpan.FromHours(Int(value, 0)); break;
                    default: Say("no setting " + name); return;
                }
                // as the settings page's OK: the changes go to the service, then the settings are read again
                Say(api.ProviderExtApi_ChangeServerSettingsIfNeed(ss) ? "settings sent" : "nothing to send");
                if (api.ProviderExtApi_GetStaticWayServerSettings() == null)
                    WaitApi(() => api.m_SessionSettings == ss);
            }
            RequestSettings();
        }

        void UpdateProvider(string args)
        {
            // as the UpdateCurrentChannelList action (a user's update of one provider: due whatever the interval)
            UpdateProviderRequestParams p = new UpdateProviderRequestParams(Task.EForceMode.None);
            p.bNeedChannelList = true;
            p.bNeedEpg = args == "guide";
            foreach (Provider prov in Prov().GetProviders(EGetProvidersType.All))
                prov.GetTaskListForProviderUpdate(p);
            RunTasks(p.Result);
            if (Prov() is OTTBaseProviderType)
                Say("session " + Api().m_SessionState);
            ListTrees();
        }

        /// <summary>
        /// The URL comes from the provider as the engine asks for it when a channel plays
        /// (ProgDvbEngineGraph.BackApi_UpdateDynamicUrl).
        /// </summary>
        class UrlReceiver : IGetUrlBaseCommandResult
        {
            public int Done;
            public string Url;

            public void IGetUrlBaseCommandResult_OnFinish(Provider prov, GetUrlBaseParams prms, string url)
            {
                Url = url;
                Interlocked.Exchange(ref Done, 1);
            }
        }

        void StreamUrl(string args)
        {
            string name;
            string minutes = First(args, out name);
            if (!minutes.StartsWith("-") || name.Length == 0)
            {
                name = args;
                minutes = "";
            }
            Channel ch;
            if (name.StartsWith("#"))
            {
                // a channel the service may not know: the first of the source's list under another ID
                Node first = null;
                foreach (Node n in Tree())
                    if (first == null && n.Channel != null && Prov().IsDeviceFromThisType(n.Channel.m_ID.m_DevID))
                        first = n;
                ch = first.Channel.CloneMe();
                ch.m_ID = new ChannelID(new OttID(ch.m_ID.OttID.Type, name.Substring(1)), ch.m_ID.m_DevID);
                ch.m_Caption = name;
            }
            else
                ch = ChannelNode(name).Channel.CloneMe();
            Provider prov = ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);
            if (prov == null)
            {
                Say("no provider for " + ch.m_Caption);
                return;
            }
            DateTime t = minutes.Length > 0 ? DateTime.UtcNow.AddMinutes(Int(minutes, 0)) : CrossPlatformCpp.ChannelTime.GetTimeForOtt();
            UrlReceiver r = new UrlReceiver();
            if (!prov.UpdateDynamicUrlBeforeOpenChannel(new GetUrlBaseParams(ch, t, 0), r, true))
            {
                Say(ch.m_Caption + ": " + ch.m_Url + " (the channel's own address)");
                return;
            }
            WaitApi(() => Volatile.Read(ref r.Done) == 1 || PageError() != null);
            Say(ch.m_Caption + ": " + (r.Done == 0 ? "no answer" : string.IsNullOrEmpty(r.Url) ? "no stream URL" : r.Url));
        }

        #endregion
    }
}
