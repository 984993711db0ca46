using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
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
            Add("prov", "FAMILY [SERVER [LOGIN PASSWORD [PARENT]]]: the source of a family (CydanorTV, SovokTV, RodinaTV, ShuraTV, LanviTix, ObtaNix, Stalker, NascheTV, RodnoeTV, XtreamCodes, Tricolor, InternetTV, a template's caption) on its page, as a user sets it up: TV Sources, its row, its fields (Host: the API server, Tricolor: the receiver host:port; InternetTV: TV list [radio list], the edition's addresses, switched on on its page), OK, OK", AddProvider);
            Add("prov-template", "FILE: the TV sources page's Import of a source template (.tvst); the template's page that opens is confirmed", Template);
            Add("prov-log", "print the providers' log (on/off)", a => ProvidersManager._m.g_Log = a == "off" ? null : new ConsoleLog());
            Add("prov-login", "the source's page: its Login button (logout, then the settings request), the page as the service answered", a => { OpenProvPage(); Login(); ConfirmSource(); });
            Add("prov-logout", "log the source out", a => { Api().ProviderExtApi_Logout(); WaitApi(() => !Api().IsSessionReady); Say("session " + Api().m_SessionState); });
            Add("prov-update", "[guide]: the UpdateCurrentChannelList action (guide: the main menu's Update, every source with its guide)", UpdateProvider);
            Add("prov-url", "[-MINUTES] N|NAME: the stream URL of a channel of the current list (MINUTES ago: from the archive)", StreamUrl);
            Add("prov-shift", "HOURS: the guide shift of the source (its settings page's EPG shift)", a => { ((BaseNetProviderType)Prov()).SetProviderEpgShiftAndUpdateChannels(TimeSpan.FromHours(Int(a, 0))); Say("guide shift " + ((BaseNetProviderType)Prov()).ProviderEpgShift); });
            Add("prov-settings", "[server|bitrate|caching|timezone CHOICE]: the source's page with the settings the service sent; one of them chosen (CHOICE: as its list shows it) and sent with OK", Settings);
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

        /// <summary>
        /// The caption of the source's row on the TV sources page (the family's caption; a set up
        /// source shows its own).
        /// </summary>
        string _ProvRow;

        void AddProvider(string args)
        {
            string[] f = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            NetProviders.MetaProvider mp = Family(ref f);
            _ProvRow = mp.m_Caption;
            if (mp == NetProviders.g_InternetTV)
            {
                Itv(f.Length > 1 ? f[1] : "", f.Length > 2 ? f[2] : "");
                _Prov = TvSourcesManager._m.GetTunerForDevice(mp.m_BaseDeviceID.m_ID);
                return;
            }
            OpenSourcePage(_ProvRow);
            if (MenuCaption() == "TV Sources")
            {
                Say("the row of " + _ProvRow + " opens no page");
                return;
            }
            if (f.Length > 1)
            {
                // the Host of a service (its API server), the receiver's Host
                Fill("Host", f[1]);
                if (!Fill("Login", f.Length > 2 ? f[2] : ""))
                    Fill("Login_Key", f.Length > 2 ? f[2] : "");
                Fill("Password", f.Length > 3 ? f[3] : "");
                Fill("Parent Password", f.Length > 4 ? f[4] : "");
            }
            ConfirmSource();
            _Prov = TvSourcesManager._m.GetTunerForDevice(mp.m_BaseDeviceID.m_ID);
            if (_Prov != null)
                _ProvRow = _Prov.GetCaption();
            ListTrees();
        }

        /// <summary>
        /// The TV sources page's Import: the file typed into its file box; the page of the new
        /// source opens and is confirmed.
        /// </summary>
        void Template(string file)
        {
            OpenSources();
            TapShown("ExportImport_Import");
            Type(System.IO.Path.GetFullPath(file));
            PressButton("OK");
            Show();
            if (MenuCaption() != "TV Sources")
                ConfirmSource();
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

        void OpenProvPage()
        {
            Prov();
            OpenSourcePage(_ProvRow);
        }

        /// <summary>
        /// The page shows the settings the service sent (its choice boxes), or its error.
        /// </summary>
        bool PageAnswered()
        {
            string s = _Host.Screen.Render();
            return s.Contains("} Server ") || s.Contains("}Server ") || s.Contains("}Bitrate ") || Regex.IsMatch(s, @"\n\s*!");
        }

        /// <summary>
        /// The page's Login button; the page is printed as the service answered.
        /// </summary>
        void Login()
        {
            PressButton("Custom");
            WaitApi(PageAnswered);
            Show();
        }

        /// <summary>
        /// The page opened (it asks the service for its settings itself), the setting chosen in
        /// its list, OK; then the page once more, as the service now tells it.
        /// </summary>
        void Settings(string args)
        {
            string value;
            string name = First(args, out value);
            OpenProvPage();
            WaitApi(PageAnswered);
            Show();
            if (name.Length == 0)
            {
                ConfirmSource();
                return;
            }
            string box;
            switch (name)
            {
                case "server": box = "Server"; break;
                case "bitrate": box = "Bitrate"; break;
                case "caching": box = "HTTP Caching"; break;
                case "timezone": box = "Timezone"; break;
                default: Say("no setting " + name); return;
            }
            if (!Choose(box, value))
                Say("the page has no " + box);
            ConfirmSource();
            // the service takes the change in its own time
            _Host.Ui.Pump(1000);
            OpenProvPage();
            WaitApi(PageAnswered);
            Show();
            ConfirmSource();
        }

        void UpdateProvider(string args)
        {
            if (args == "guide")
            {
                MainMenuUpdate();
                return;
            }
            Say("command line " + (CPC.Actions.ActionsManager._m.ExecuteCommandLine("/UpdateCurrentChannelList", false) ? "done" : "refused"));
            WaitTasks();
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
            Channel ch = ChannelNode(name).Channel.CloneMe();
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
            WaitApi(() => Volatile.Read(ref r.Done) == 1 || Regex.IsMatch(_Host.Screen.Render(), @"\n\s*!"));
            Say(ch.m_Caption + ": " + (r.Done == 0 ? "no answer" : string.IsNullOrEmpty(r.Url) ? "no stream URL" : r.Url));
        }

        #endregion
    }
}
