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
    /// The file jobs: playlists and guides come in through a source of the TV sources tree that
    /// the task manager updates (as the program updates its sources), the other files through the
    /// classes that read and write them.
    /// </summary>
    public partial class Commands
    {
        void AddFileCommands()
        {
            Add("source", "PLAYLIST [GUIDE]: set the playlist of the IPTV source (file, file:// or http:// playlist: M3U, XSPF, W3U; guide: XMLTV file/zip/gz, JTV folder/zip) and update it through the task manager", Source);
            Add("update", "update through the task manager every source that is due (as its timer does)", a => RunTasks(AllTasks()));
            Add("itv", "URL: the internet TV list at URL (the address an edition gives), switched on and updated through the task manager", Itv);
            Add("playlist", "FILE: the playlist tree made from a file of addresses or file paths, one a line", a => { PlaylistTreeView.CreatePlaylist(Path.GetFullPath(a), null); ListTrees(); });
            Add("xspf", "FILE: read an XSPF playlist (XspfImport)", Xspf);
            Add("uselist", "N: make list N the current list", UseList);
            Add("group", "TYPE: group the current list (EGroupType: None, Provider, ByFavorites...)", a => { Tree().Regroup((EGroupType)Enum.Parse(typeof(EGroupType), a, true)); SaveTree(); });
            Add("sort", "TYPE: sort the current list (ESortType: Name, NameDescending, ChannelNumber...)", a => { Tree().Sort2((ESortType)Enum.Parse(typeof(ESortType), a, true)); SaveTree(); });
            Add("renumber", "MODE: renumber the current list (ByIndex, BySid, BySource, Clear)", a => { Tree().RenumberChannels((ChannelTree.ERenumberMode)Enum.Parse(typeof(ChannelTree.ERenumberMode), a, true)); SaveTree(); });
            Add("fav", "N [LIST]: switch channel N in or out of favourites list LIST (0-8)", Favourite);
            Add("popular", "the most popular channels", a => { MostPoularTreeView.CreateMostPopularListIfNeed(); ListTrees(); });
            Add("pelraren", "GROUPS [CHANNELS [GUIDE]]: read PelraRen export files", PelraRen);
            Add("transponders", "save|load TYPE ID [FREQ:SR:POL...]: a transponder list (TYPE: DVBS2 with ID = position x10, DVBT with ID = region; FREQ in kHz, SR in symbols/s or, for DVBT, the bandwidth in Hz)", Transponders);
            Add("sources-save", "FILE: save the TV sources tree", a => { TvSourcesManager._m.SaveTree(Folder(a), Path.GetFileName(a)); Say("saved " + a); });
            Add("sources-load", "FILE: load the TV sources tree", a => { TvSourcesManager._m.LoadTree(Folder(a), Path.GetFileName(a), false); ListSources(); });
            Add("sources", "the TV sources", a => ListSources());
            Add("recorded", "the recorded files", a => { List<string> l = ChList.Helpers.RecordedFilesManager._m.Load2(); Say(l.Count + " recorded files"); foreach (string f in l) Say("  " + f); });
        }

        static PclFolder Folder(string file)
        {
            return API.Owner.Folder_FromPath(Path.GetDirectoryName(Path.GetFullPath(file)));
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

        #region sources and the task manager

        /// <summary>
        /// The IPTV source of the TV sources tree (one per family), added when it is missing.
        /// </summary>
        static IptvProvider IptvSource()
        {
            foreach (Provider p in ProvidersManager._m.GetProviders())
                if (p is IptvProvider && p.GetDeviceID().IsSameNetBase(NetProviders.g_Iptv.m_BaseDeviceID.m_ID))
                    return (IptvProvider)p;
            IptvProviderType pt = IptvProviderType.CreateIptvClient(NetProviders.g_Iptv.m_BaseDeviceID);
            pt.DeviceInfo = new DeviceInfoWrapper(NetProviders.g_Iptv, true);
            ProvidersManager.AddNewProviderTypeBeforeAction(pt, false);
            foreach (Provider p in ProvidersManager._m.GetProviders())
                if (p is IptvProvider && p.GetDeviceID().IsSameNetBase(NetProviders.g_Iptv.m_BaseDeviceID.m_ID))
                    return (IptvProvider)p;
            throw new InvalidOperationException("the IPTV source could not be added");
        }

        static string AsUrl(string s)
        {
            if (s.Contains("://"))
                return s;
            return new Uri(Path.GetFullPath(s)).AbsoluteUri;
        }

        void Source(string args)
        {
            string guide;
            string list = First(args, out guide);
            IptvProvider prov = IptvSource();
            prov.SetUrl(AsUrl(list));
            prov.m_XmlTvLink1.Url = guide.Length == 0 ? "" : Directory.Exists(guide) ? Path.GetFullPath(guide) : AsUrl(guide);
            TvSourcesManager._m.SaveTree(null, null);
            // the settings of the source changed: it is due whatever its interval
            UpdateProviderRequestParams p = new UpdateProviderRequestParams(Task.EForceMode.Force);
            p.IntervalMode = UpdateProviderRequestParams.EIntervalMode.FromSettings;
            p.bNeedChannelList = true;
            p.bNeedEpg = guide.Length > 0;
            prov.GetTaskListForProviderUpdate(p);
            Say("source " + prov.GetCaption() + ": " + p.Result.Count + " tasks");
            RunTasks(p.Result);
            ListTrees();
        }

        void Itv(string url)
        {
            NetProviders.m_ItvTvUrl = AsUrl(url);
            List<Provider> all = new List<Provider>();
            TvSourcesManager._m.GetProviders(all, EGetProvidersType.All);
            InternetTVProvider prov = (InternetTVProvider)all.Find(p => p is InternetTVProvider && p.GetDeviceID().Compare(VirtualDevID.g_InternetTVDeviceID.m_ID) == 0);
            prov.Enabled = true;
            TvSourcesManager._m.SaveTree(null, null);
            List<Task> tasks = new List<Task>();
            prov.ScanOrUpdate(null, tasks, false);
            Say("source " + prov.GetCaption() + ": " + tasks.Count + " tasks");
            RunTasks(tasks);
            ListTrees();
        }

        void Xspf(string file)
        {
            PclFile f = API.Owner.File_FromUri(Path.GetFullPath(file));
            if (!ChList.Import.XspfImport.IsXspf(f))
            {
                Say("not an XSPF playlist");
                return;
            }
            string caption;
            List<Channel> l = ChList.Import.XspfImport.Import(f, IptvSource().GetDeviceIDWT(), out caption);
            Say(caption + ": " + (l == null ? 0 : l.Count) + " channels");
            if (l != null)
                foreach (Channel c in l)
                    Say("  " + c.m_Caption + " " + c.m_Url);
        }

        static List<Task> AllTasks()
        {
            List<Task> l = new List<Task>();
            TaskManager._m.CheckAll(Task.EForceMode.Force, l, UpdateProviderRequestParams.EIntervalMode.Manual);
            return l;
        }

        /// <summary>
        /// Queues the tasks in the task manager and waits (running the UI work they post) until
        /// each has finished; then prints the task reports.
        /// </summary>
        void RunTasks(List<Task> tasks)
        {
            if (tasks.Count == 0)
            {
                Say("nothing to update");
                return;
            }
            int reportsBefore = TaskReportManager._m.GetCopyReports().Count;
            int left = tasks.Count;
            foreach (Task t in tasks)
                t.OnFinishEvent += () => System.Threading.Interlocked.Decrement(ref left);
            if (!TaskManager._m.AddTasks(tasks))
            {
                Say("the task manager took no task");
                return;
            }
            DateTime end = DateTime.UtcNow.AddSeconds(60);
            while (System.Threading.Volatile.Read(ref left) > 0 && DateTime.UtcNow < end)
                _Host.Ui.Pump(50);
            _Host.Ui.Pump(200);
            Say(left > 0 ? "tasks still running" : "tasks done");
            List<TaskReport> reports = TaskReportManager._m.GetCopyReports();
            for (int i = reportsBefore; i < reports.Count; i++)
                Say("  " + (reports[i].m_IsError ? "error: " : "") + reports[i].m_TaskCaption + ": " + reports[i].GetText());
        }

        void ListSources()
        {
            foreach (Provider p in ProvidersManager._m.GetProviders())
                Say(string.Format("  {0} ({1:X8}) {2}", p.GetCaption(), p.GetDeviceID().All,
                    p is CustomListProvider ? ((CustomListProvider)p).GetChannelListM3uUrl() : ""));
        }

        #endregion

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

        #region PelraRen, transponders

        void PelraRen(string args)
        {
            string[] f = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            List<ChList.Import.BaseImportedGroup> groups = Providers.PelraRen.PelraRenImportParsers.ImportGroups(f[0]);
            Say(groups.Count + " groups");
            foreach (ChList.Import.BaseImportedGroup g in groups)
                Say("  " + g.ID + " " + g.Name);
            if (f.Length > 1 && groups.Count > 0)
            {
                List<ChList.Import.BaseImportedChannel> chs = Providers.PelraRen.PelraRenImportParsers.ImportChannels(groups[0], f[1], 1);
                Say(chs.Count + " channels in " + groups[0].Name);
                foreach (ChList.Import.BaseImportedChannel c in chs)
                    Say("  " + c.Name + " " + c.Url);
            }
            if (f.Length > 2)
            {
                List<ImportEpgChannel> guide = Providers.PelraRen.PelraRenImportParsers.ImportGudie(f[2]);
                Say(guide == null ? "the guide file could not be read" : guide.Count + " guide channels");
            }
        }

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

        #endregion
    }
}
