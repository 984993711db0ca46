using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BaseTypes;
using CPC.Actions;
using ExchangeHub;
using Providers;
using Providers.Devices;

namespace Example
{
    /// <summary>
    /// The provider jobs: a source of a family joins the TV sources tree with its server and
    /// account (as its settings page does on OK), logs in, updates its channel list and guide
    /// through the task manager, takes settings and a guide shift on its page, and gives the stream
    /// address of a channel played live or from its archive (the films: VodCommands.cs).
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
            Add("prov-update", "[guide]: the UpdateCurrentChannelList action (guide: the main menu's Update, every source with its guide)", UpdateProvider);
            Add("prov-url", "[-MINUTES] NAME: the channel played from the channel list's search (-MINUTES: then the rewind key pressed on the OSD's timeshift bar until it shows that time, OK); the stream address the engine was handed", StreamUrl);
            Add("prov-shift", "HOURS: the source's page, its Guide time offset list (+H:00), OK", Shift);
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

        /// <summary>
        /// The source's page from the main menu.
        /// </summary>
        void OpenProvPage()
        {
            Prov();
            OpenSourcePage(_ProvRow);
        }

        /// <summary>
        /// The page shows the settings the service sent (its choice boxes), that it is connected (a
        /// service without settings), or its error.
        /// </summary>
        bool PageAnswered()
        {
            string s = _Host.Screen.Render();
            return s.Contains("} Server ") || s.Contains("}Server ") || s.Contains("}Bitrate ") || s.Contains("state_Connected") || Regex.IsMatch(s, @"\n\s*!");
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
            Say("command line " + (ActionsManager._m.ExecuteCommandLine("/UpdateCurrentChannelList", false) ? "done" : "refused"));
            WaitTasks();
            ListTrees();
        }

        /// <summary>
        /// The source's page, its Guide time offset list (the choice +H:00), OK.
        /// </summary>
        void Shift(string hours)
        {
            int h = Int(hours, 0);
            OpenProvPage();
            if (!Choose("Guide time offset", (h < 0 ? "-" : h > 0 ? "+" : "") + Math.Abs(h) + ":00"))
                Say("the page has no Guide time offset");
            ConfirmSource();
        }

        /// <summary>
        /// The channel plays from the list's search; from the archive: the key of the rewind
        /// action steps the OSD's timeshift bar back until its cursor shows the time MINUTES ago
        /// (or moves no more), then OK on the bar. What the engine (stand-in) was handed is printed.
        /// </summary>
        void StreamUrl(string args)
        {
            string name;
            string minutes = First(args, out name);
            if (!minutes.StartsWith("-") || name.Length == 0)
            {
                name = args;
                minutes = "";
            }
            Channel before = EngineChannel();
            PlayFromList(name);
            Channel live = EngineGets(name, before);
            if (live == null || minutes.Length == 0)
            {
                Say(name + ": " + (live == null ? "no stream address reached the engine" : live.m_Url));
                return;
            }
            Rewind(DateTime.Now.AddMinutes(Int(minutes, 0)));
            Key("Enter");
            Channel archive = EngineGets(name, live);
            Say(name + ": " + (archive == null ? "no archive, " + live.m_Url + " plays on" : archive.m_Url));
        }

        Channel EngineChannel()
        {
            EngineStandIn.StandInGraph g = _Host.Engine.CurrentGraph;
            return g == null ? null : g.Channel;
        }

        /// <summary>
        /// Lets the program run until the engine plays a channel of that name other than the one
        /// before, with its address (10 s at most); the channel the engine plays, or null.
        /// </summary>
        Channel EngineGets(string name, Channel before)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            Channel ch = EngineChannel();
            while ((ch == null || ch == before || ch.m_Caption != name || !Channel.IsReadableUrl(ch.m_Url)) && DateTime.UtcNow < end)
            {
                _Host.Ui.Pump(50);
                ch = EngineChannel();
            }
            Settle();
            return ch != null && ch != before && ch.m_Caption == name ? ch : null;
        }

        /// <summary>
        /// The key of the rewind action pressed until the cursor time of the OSD's timeshift bar
        /// is at the time or before it, or moves no more.
        /// </summary>
        void Rewind(DateTime to)
        {
            BaseAction a = FindAction("PlaybackPrev");
            MyKeycode k = a == null ? MyKeycode.Unknown : a.BindUserKey != MyKeycode.Unknown ? a.BindUserKey : a.BindKey_OS;
            if (k == MyKeycode.Unknown)
            {
                Say("no key for PlaybackPrev");
                return;
            }
            int n = 0;
            string shown = null;
            while (n < 10000)
            {
                bool toOS;
                UIC.UIManager.MainUIManager._m.DispatchKeyEvent(k, true, false, 0, null, out toOS);
                _Host.Ui.Pump(0);
                UIC.UIManager.MainUIManager._m.DispatchKeyEvent(k, false, false, 0, null, out toOS);
                n++;
                Xamarin.Forms.Label view = _Host.Layout._OsdParentPanel.Descendants().OfType<Xamarin.Forms.Label>().FirstOrDefault(x => x.AutomationId == "view");
                TimeSpan t;
                if (view == null || view.Text == shown || !TimeSpan.TryParse(view.Text, out t))
                    break;
                shown = view.Text;
                // the bar shows the time of day: the difference is taken within a day
                double behind = (t - to.TimeOfDay).TotalHours;
                if (behind > 12)
                    behind -= 24;
                else if (behind < -12)
                    behind += 24;
                if (behind <= 0)
                    break;
            }
            Say("key " + k + " pressed " + n + " times, the bar at " + (shown ?? "--"));
        }

        #endregion
    }
}
