using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList;
using EPG;
using EPG.Data;
using ExchangeHub;
using NoPCL;
using Providers;
using Providers.Devices;
using Providers.Satellite;
using Providers.Satellite.TranspondersBase;
using ProvidersEngine.Scheduler;

namespace Example
{
    /// <summary>
    /// The file jobs: the channel lists and their guides (the playlists and guide files come in
    /// through the IPTV source: SourceCommands), the other files through the classes that read
    /// and write them.
    /// </summary>
    public partial class Commands
    {
        void AddFileCommands()
        {
            Add("playlist", "FILE: the playlist tree made from a file of addresses or file paths, one a line", a => { PlaylistTreeView.CreatePlaylist(Path.GetFullPath(a), null); ListTrees(); });
            Add("uselist", "N: make list N the current list", UseList);
            Add("group", "TYPE: group the current list (EGroupType: None, Provider, ByFavorites...)", a => { Tree().Regroup((EGroupType)Enum.Parse(typeof(EGroupType), a, true)); SaveTree(); });
            Add("sort", "TYPE: sort the current list (ESortType: Name, NameDescending, ChannelNumber...)", a => { Tree().Sort2((ESortType)Enum.Parse(typeof(ESortType), a, true)); SaveTree(); });
            Add("renumber", "MODE: renumber the current list (ByIndex, BySid, BySource, Clear)", a => { Tree().RenumberChannels((ChannelTree.ERenumberMode)Enum.Parse(typeof(ChannelTree.ERenumberMode), a, true)); SaveTree(); });
            Add("fav", "N [LIST]: switch channel N in or out of favourites list LIST (0-8)", Favourite);
            Add("popular", "the most popular channels", a => { MostPoularTreeView.CreateMostPopularListIfNeed(); ListTrees(); });
            Add("now", "N: the guide of channel N now and next", NowNext);
            Add("export-html", "FILE: export the guide of the current list as HTML", a => { EpgExport.ExportToHTML(a, EpgInstance.MainStorage, GuideChannels(), CPC.Loc.DefaultLanguageID); Say("exported " + new FileInfo(a).Length + " bytes"); });
            Add("export-xmltv", "FILE: export the guide of the current list as XMLTV", a => { EpgExport.ExportXmlTV(a, EpgInstance.MainStorage, GuideChannels()); Say("exported " + new FileInfo(a).Length + " bytes"); });
            Add("transponders", "save|load TYPE ID [FREQ:SR:POL...]: a transponder list (TYPE: DVBS2 with ID = position x10, DVBT with ID = region; FREQ in kHz, SR in symbols/s or, for DVBT, the bandwidth in Hz)", Transponders);
            Add("sched-add", "START LENGTH N [NAME]: a recording of channel N through the scheduler (START: yyyy-MM-ddTHH:mm local time, or +S seconds from now; LENGTH: minutes, or Ns seconds)", SchedAdd);
            Add("sched-list", "the scheduler tasks and their stage", a => SchedList());
            Add("sched-overlap", "START LENGTH: whether a recording at that time overlaps a scheduled one", SchedOverlap);
            Add("recorded", "the recorded files", a => { List<string> l = ChList.Helpers.RecordedFilesManager._m.Load2(); Say(l.Count + " recorded files"); foreach (string f in l) Say("  " + f); });
        }

        static ChannelTree Tree()
        {
            ChannelTree t = ChannelList._m.GetCurrentTree();
            if (t == null)
                throw new InvalidOperationException("no current list");
            return t;
        }

        void SaveTree()
        {
            Tree().Save(null);
            ListChannels("");
        }

        /// <summary>
        /// A channel of the current list by its number or by its name.
        /// </summary>
        static Node ChannelNode(string numberOrName)
        {
            int n;
            Node node = int.TryParse(numberOrName, out n) ? Tree().FindBy(n, null) : Tree().FindBy(0, numberOrName);
            if (node == null || node.Channel == null)
                throw new ArgumentException("no channel " + numberOrName + " in the current list");
            return node;
        }

        void UseList(string args)
        {
            List<ChannelTree> trees = ChannelList._m.GetTreesList();
            int i = Int(args, -1);
            if (i < 0 || i >= trees.Count)
            {
                Say("no list " + args);
                return;
            }
            ChannelList._m.SelectList(trees[i].m_Parameters.m_FileName, false);
            ListTrees();
        }

        #region channel list

        void Favourite(string args)
        {
            string list;
            Node node = ChannelNode(First(args, out list));
            int bit = list.Length > 0 ? Int(list, 0) : ChListOptions._m.m_CurrentFavoriteBitIndex;
            CPC.Actions.FavoriteStateSwitch.SwitchFavoriteState(node, bit);
            Say(node.Channel.m_Caption + ((node.Channel.Favorites & (1u << bit)) != 0 ? " is in" : " is not in") + " favourites " + bit);
            ListTrees();
        }

        #endregion

        #region guide

        List<EpgChannel> GuideChannels()
        {
            List<EpgChannel> l = new List<EpgChannel>();
            foreach (Node n in Tree())
            {
                if (n.Channel == null)
                    continue;
                EpgChannel ec = EpgInstance.MainStorage.GetEpgChannel(n.Channel);
                if (ec != null)
                    l.Add(ec);
            }
            return l;
        }

        void NowNext(string args)
        {
            Node node = ChannelNode(args);
            EpgChannel ec = EpgInstance.MainStorage.GetEpgChannel(node.Channel);
            if (ec == null)
            {
                Say(node.Channel.m_Caption + ": no guide");
                return;
            }
            LanguageID lng = CPC.Loc.DefaultLanguageID;
            lock (ec)
            {
                foreach (EEventOrder o in new EEventOrder[] { EEventOrder.Current, EEventOrder.Next })
                {
                    EpgEvent ev = ec.unsafeGetEventByOrder(o, DateTime.UtcNow);
                    Say(string.Format("{0}: {1}", o == EEventOrder.Current ? "now" : "next",
                        ev == null ? "-" : ev.UtcTime.ToLocalTime().ToString("HH:mm") + "-" + ev.UtcEndTime.ToLocalTime().ToString("HH:mm") + " " + ev.GetDefaultCaption(lng)));
                }
            }
        }

        #endregion

        #region transponders, scheduler

        void Transponders(string args)
        {
            string[] f = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length < 3)
            {
                Say("transponders save|load TYPE ID ...");
                return;
            }
            ETunerTypes type = (ETunerTypes)Enum.Parse(typeof(ETunerTypes), f[1], true);
            int pos;
            CTransponderListID id = int.TryParse(f[2], out pos) ? new CTransponderListID(type, pos) : new CTransponderListID(type, f[2]);
            TransponderList tl = new TransponderList();
            if (f[0] == "save")
            {
                List<TransponderInfo> list = new List<TransponderInfo>();
                for (int i = 3; i < f.Length; i++)
                {
                    string[] v = f[i].Split(':');
                    TransponderInfo t = new TransponderInfo();
                    t.m_Frequency = int.Parse(v[0], CultureInfo.InvariantCulture);
                    if (v.Length > 1) t.m_SymbolRate = int.Parse(v[1], CultureInfo.InvariantCulture);
                    if (v.Length > 2) t.m_IsVertPol = v[2].Equals("V", StringComparison.OrdinalIgnoreCase);
                    list.Add(t);
                }
                tl.SaveTranspondersList(list, id);
                Say("saved " + list.Count + " transponders");
            }
            LoadTranspondersListParams p = new LoadTranspondersListParams(id, DeviceID.Empty(), false);
            tl.LoadTranspondersList(p);
            Say(p.m_ResultList.Count + " transponders in " + id.GetIDForTransponderListsBase());
            foreach (TransponderInfo t in p.m_ResultList)
                Say(string.Format("  {0} {1} {2}", t.m_Frequency, t.m_SymbolRate, t.m_IsVertPol ? "V" : "H"));
        }

        static DateTime ParseLocal(string s)
        {
            if (s.StartsWith("+"))
                return DateTime.UtcNow.AddSeconds(int.Parse(s.Substring(1), CultureInfo.InvariantCulture));
            return DateTime.ParseExact(s, "yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal).ToUniversalTime();
        }

        static TimeSpan ParseLength(string s)
        {
            return s.EndsWith("s") ? TimeSpan.FromSeconds(int.Parse(s.TrimEnd('s'), CultureInfo.InvariantCulture)) : TimeSpan.FromMinutes(int.Parse(s, CultureInfo.InvariantCulture));
        }

        void SchedAdd(string args)
        {
            string[] f = args.Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            Node node = ChannelNode(f[2]);
            SchedulerItem it = new SchedulerItem(ParseLocal(f[0]), ParseLength(f[1]), node.Channel.m_ID, f.Length > 3 ? f[3] : node.Channel.m_Caption, "");
            CPC.CPCScheduler._m.AddSchedulerItem(it);
            Say("added task #" + it.m_ID);
        }

        void SchedList()
        {
            List<SchedulerItem> list = CPC.CPCScheduler._m.GetItems();
            Say(list.Count + " scheduler tasks");
            foreach (SchedulerItem s in list)
                Say(string.Format("  #{0} {1} {2} {3} min {4} {5}", s.m_ID, s.m_Type, s.m_UtcStartTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm"), (int)s.m_Duration.TotalMinutes, s.m_Name, s.m_Stage));
        }

        void SchedOverlap(string args)
        {
            string[] f = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            DateTime start = ParseLocal(f[0]);
            STimeInterval t = new STimeInterval();
            t.m_UtcStart = start;
            t.m_UtcEnd = start + ParseLength(f[1]);
            t.m_Type = EType.Record;
            List<STimeInterval> want = new List<STimeInterval>() { t };
            List<string> hits = new List<string>();
            foreach (SchedulerItem s in CPC.CPCScheduler._m.GetItems())
                if (s.IsRecordIntersection(want))
                    hits.Add("#" + s.m_ID + " " + s.m_Name);
            Say(hits.Count == 0 ? "no overlap" : "overlaps " + string.Join(", ", hits));
        }

        #endregion
    }
}
