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
            Add("xspf", "FILE: read an XSPF playlist (XspfImport)", Xspf);
            Add("pelraren", "GROUPS [CHANNELS [GUIDE]]: read PelraRen export files", PelraRen);
            Add("sources-save", "FILE: save the TV sources tree", a => { TvSourcesManager._m.SaveTree(Folder(a), Path.GetFileName(a)); Say("saved " + a); });
            Add("sources-load", "FILE: load the TV sources tree", a => { TvSourcesManager._m.LoadTree(Folder(a), Path.GetFileName(a), false); ListSources(); });
            Add("sources", "the TV sources", a => ListSources());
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

        #region PelraRen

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

        #endregion
    }
}
