/*
 * Runs a console command table in which each name maps to help text and an Action that receives
 * the rest of the typed line. The constructor registers the core commands and then calls the Add*
 * methods of the partial class for the other job areas. Run splits each line, looks up the name
 * and prints any exception, so one failing command never ends the session. The helpers read
 * UIOptions by reflection, list actions and their keys, report the EngineStandInApi state and
 * journal, and print channel trees from ChannelList._m.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using BaseTypes;
using ChList;
using CPC;
using CPC.Actions;
using CPC.Engines;
using CPC.UI;
using UIC.UIManager;
using EngineStandIn;

namespace Example
{
    /// <summary>
    /// The command table: each command line is "name arguments": what a user hands in (keys,
    /// taps, typed text), a short way to a job made of such steps, or a look at what the program
    /// and the stand-ins hold; the result is printed.
    /// </summary>
    public partial class Commands
    {
        readonly ConsoleHost _Host;
        /// <summary>
        /// Sorted by name so that help prints the commands alphabetically. Add writes through the
        /// indexer, so registering a name again replaces the earlier entry.
        /// </summary>
        readonly SortedDictionary<string, Tuple<string, Action<string>>> _Table = new SortedDictionary<string, Tuple<string, Action<string>>>();

        void Add(string name, string help, Action<string> run)
        {
            _Table[name] = Tuple.Create(help, run);
        }

        static void Say(string s)
        {
            Console.WriteLine(s);
        }

        public Commands(ConsoleHost host)
        {
            _Host = host;
            Add("help", "the commands", a => { foreach (var kv in _Table) Say(kv.Key + " " + kv.Value.Item1); });
            Add("quit", "end the program (MainLifeCycle.DoCloseApplication)", a => UIC.MainLifeCycle._m.DoCloseApplication());
            // A missing or invalid argument waits 500 ms, and Math.Max turns 0 or a negative value
            // into 1 ms.
            Add("wait", "MS: let the work of other threads run that long", a => _Host.Ui.PumpFor(Math.Max(1, Int(a, 500))));

            // options, edition
            Add("opt", "NAME: read an option (UIOptions; it is set on its page)", Option);
            Add("opts", "the names of the options", a => { foreach (PropertyInfo p in OptionProperties()) Say(p.Name); });
            Add("edition", "the edition the package chose", a => Say("edition " + CPC.Customization.Manager.Current.GetType().Name
                + " (app \"" + CPC.Customization.Manager.OrigenalAppName + "\")"));

            // actions and keys
            Add("keys", "the actions and their keys", a => ListKeys());
            // Hands the whole argument text to ActionsManager and prints only whether it was
            // accepted.
            Add("cmd", "/ACTION[:PARAM]/...: run actions by command line (ActionsManager.ExecuteCommandLine)", a => Say("command line " + (ActionsManager._m.ExecuteCommandLine(a, false) ? "done" : "refused")));
            Add("engine", "what the engine (stand-in) holds", a => EngineState());

            // playback
            Add("play", "URL|N|NAME: play an address (the Open URL dialog), or a channel found by the list's search", Play);
            Add("stop", "stop playback (Stop of the channel menu)", a => StopPlayback());

            // channel list and search
            Add("list", "[N]: the channels of the current list (or of list N)", ListChannels);
            Add("lists", "the channel lists", a => ListTrees());

            // Each Add* call registers the commands of one job area. Because Add replaces by key,
            // a later call can override a name registered above.
            AddInputCommands();
            AddProviderCommands();
            AddEngineCommands();
            AddSourceCommands();
            AddVodCommands();
            AddSchedulerCommands();
            AddScanCommands();
            AddPageCommands();
            AddOptionPageCommands();
            AddRestCommands();
        }

        // the commands of each job area, in their own files
        partial void AddSourceCommands();
        partial void AddVodCommands();
        partial void AddSchedulerCommands();
        partial void AddScanCommands();
        partial void AddPageCommands();
        partial void AddOptionPageCommands();
        partial void AddRestCommands();

        public void Run(string line)
        {
            // Splits at the first space. Only the name is lowercased, so "PLAY  Foo" runs "play"
            // with args "Foo", and the arguments keep their case.
            int i = line.IndexOf(' ');
            string name = (i < 0 ? line : line.Substring(0, i)).ToLowerInvariant();
            string args = i < 0 ? "" : line.Substring(i + 1).Trim();
            Tuple<string, Action<string>> c;
            if (!_Table.TryGetValue(name, out c))
            {
                Say("unknown command " + name + " (help lists them)");
                return;
            }
            // Any exception from a command is printed through Program.ErrorText instead of leaving
            // Run.
            try
            {
                c.Item2(args);
            }
            catch (Exception e)
            {
                Say(Program.ErrorText(e));
            }
        }

        static int Int(string s, int def)
        {
            int v;
            // Returns def for null, empty or non-numeric text; surrounding spaces are trimmed
            // first.
            return int.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        /// <summary>
        /// Splits off the first word: "a b c" gives "a" with rest "b c", and empty input gives ""
        /// for both.
        /// </summary>
        static string First(string args, out string rest)
        {
            args = (args ?? "").Trim();
            int i = args.IndexOf(' ');
            rest = i < 0 ? "" : args.Substring(i + 1).Trim();
            return i < 0 ? args : args.Substring(0, i);
        }

        #region options

        static List<PropertyInfo> OptionProperties()
        {
            List<PropertyInfo> l = new List<PropertyInfo>();
            // Keeps readable public static UIOptions properties without indexers and skips "Ini".
            // The ordinal sort keeps the listing order stable.
            foreach (PropertyInfo p in typeof(UIOptions).GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (p.GetIndexParameters().Length == 0 && p.CanRead && p.Name != "Ini")
                    l.Add(p);
            l.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.Ordinal));
            return l;
        }

        static string Show(object v)
        {
            // TimeSpan values are shown in milliseconds. Collections other than string are joined
            // with ";", because string is itself an IEnumerable of chars.
            if (v is TimeSpan)
                return ((TimeSpan)v).TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
            if (v is System.Collections.IEnumerable && !(v is string))
            {
                List<string> l = new List<string>();
                foreach (object o in (System.Collections.IEnumerable)v)
                    l.Add(Convert.ToString(o, CultureInfo.InvariantCulture));
                return string.Join(";", l);
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        void Option(string args)
        {
            string value;
            string name = First(args, out value);
            // The option name matches case-insensitively, so "opt volume" finds a property named
            // Volume.
            PropertyInfo p = OptionProperties().Find(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (p == null)
            {
                Say("no option " + name + " (opts lists them)");
                return;
            }
            // A value after the name is never applied; the command only points to the options
            // page.
            if (value.Length > 0)
            {
                Say(p.Name + " is set on its options page");
                return;
            }
            Say(p.Name + " = " + Show(p.GetValue(null)));
        }

        #endregion

        #region actions and keys

        static MyKeycode ParseKey(string s)
        {
            // Enum.Parse ignores case and throws on an unknown name, and Run then prints that
            // error.
            return (MyKeycode)Enum.Parse(typeof(MyKeycode), s.Trim(), true);
        }

        void ListKeys()
        {
            foreach (BaseAction a in ActionsManager._m.ActionsList)
                Say(string.Format("{0}: key {1}, system key {2}, remote \"{3}\" ({4})", a.GetECommandString(), a.BindUserKey, a.BindKey_OS, a.RcKey, a.GetCaption()));
        }

        void EngineState()
        {
            EngineStandInApi e = _Host.Engine;
            Say(string.Format("engine {0}, volume {1}, {2}", e.Started ? "started" : "stopped", e.Volume, e.EnAPI_GetDebugState(0)));
            StandInRecord r = e.CurrentRecord;
            if (r != null)
                Say("recording " + r.FileName);
            // Holds the journal's lock while reading the last five entries. With 3 entries, from =
            // max(0, −2) = 0, so all three print.
            lock (e.Journal)
            {
                int from = Math.Max(0, e.Journal.Count - 5);
                for (int i = from; i < e.Journal.Count; i++)
                    Say("  " + e.Journal[i]);
            }
        }

        #endregion

        #region playback, channels, search

        public static string NodeText(Node n)
        {
            // A node without a channel is a folder and is shown in brackets. A channel shows its
            // number when it is above 0, a star for favorites, and its URL when it has one.
            Channel ch = n.Channel;
            if (ch == null)
                return "[" + n.Text + "]";
            return (ch.m_ChannelNumber > 0 ? ch.m_ChannelNumber + " " : "") + ch.m_Caption
                + (ch.QuickIsFavorites ? " *" : "") + (string.IsNullOrEmpty(ch.m_Url) ? "" : " " + ch.m_Url);
        }

        void Play(string args)
        {
            // Any argument containing "://" is treated as an address. Anything else goes to the
            // list search, and either way the current channel is reported afterwards.
            if (args.Contains("://"))
                PlayAddress(args);
            else
                PlayFromList(args);
            Channel ch = Main.GetCurrentChannel();
            Say(ch == null ? "nothing plays" : "plays " + ch.m_Caption);
        }

        void ListTrees()
        {
            List<ChannelTree> trees = ChannelList._m.GetTreesList();
            ChannelTree cur = ChannelList._m.GetCurrentTree();
            for (int i = 0; i < trees.Count; i++)
            {
                Node first;
                // GetCountOfChannels also returns a first node, which this listing ignores.
                int n = trees[i].GetCountOfChannels(out first);
                Say(string.Format("{0}{1}. {2} ({3} channels)", trees[i] == cur ? "*" : " ", i, trees[i].GetTreeCaption(), n));
            }
        }

        void ListChannels(string args)
        {
            ChannelTree tree = ChannelList._m.GetCurrentTree();
            if (args.Length > 0)
            {
                List<ChannelTree> trees = ChannelList._m.GetTreesList();
                // A non-numeric or out-of-range index becomes null, which prints "no channel
                // list".
                int i = Int(args, -1);
                tree = i >= 0 && i < trees.Count ? trees[i] : null;
            }
            if (tree == null)
            {
                Say("no channel list");
                return;
            }
            Say("list " + tree.GetTreeCaption());
            PrintNodes(tree.Nodes, "  ");
        }

        static void PrintNodes(NodesCollection nodes, string indent)
        {
            if (nodes == null)
                return;
            foreach (Node n in nodes)
            {
                Say(indent + NodeText(n));
                // Only folder nodes are descended into, one extra indent per level.
                if (n.Channel == null)
                    PrintNodes(n.Nodes, indent + "  ");
            }
        }

        #endregion

        #region panels

        /// <summary>
        /// The caption over the left panel, as the screen shows it.
        /// </summary>
        string MenuCaption()
        {
            // Takes the first Label under the left panel whose AutomationId is "caption" and
            // returns null when there is none.
            Xamarin.Forms.Label l = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<Xamarin.Forms.Label>(_Host.Layout._LeftPanel.Descendants()), x => x.AutomationId == "caption");
            return l == null ? null : l.Text;
        }

        #endregion
    }
}
