using System.Collections.Generic;
using BaseTypes;
using ExchangeHub;

namespace Providers
{
    /// <summary>
    /// The flat list of all providers of the source tree (set by TvSourcesManager after each load
    /// or change), with lookups by device.
    /// </summary>
    public class ProvidersManager
    {
        public static ProvidersManager _m = new ProvidersManager();

        /// <summary>
        /// What runs after the dialog of a provider (type) being added closed: the UI's action
        /// derives from it and chains to the previous action.
        /// </summary>
        public class MyProviderResultAction : ProvidersEngine.DialogResultAction
        {
            protected ProviderType m_ProviderType;

            public MyProviderResultAction(ProviderType pt, ProvidersEngine.DialogResultAction prev)
                : base(prev)
            {
                m_ProviderType = pt;
            }
        }
        public static DisabledProvidersStore DisabledProvidersData = new DisabledProvidersStore();

        /// <summary>
        /// Editions that treat every network source as an OTT service (all sample links offered).
        /// </summary>
        public static bool g_bForceAllOtt = false;

        /// <summary>
        /// Runs after the dialog of a provider type being added: on OK the type joins the source
        /// tree (TvSourcesManager.AddNewNetProviderTuner), then the chained action runs.
        /// </summary>
        class AddAfterDialogAction : ProvidersEngine.DialogResultAction
        {
            readonly ProviderType m_Type;
            readonly bool m_bNeedScanIfNeed;

            public AddAfterDialogAction(ProviderType pt, bool needScanIfNeed, ProvidersEngine.DialogResultAction next)
                : base(next)
            {
                m_Type = pt;
                m_bNeedScanIfNeed = needScanIfNeed;
            }

            public override void Action(bool result)
            {
                if (result)
                    AddNewProviderTypeBeforeAction(m_Type, m_bNeedScanIfNeed);
                base.Action(result);
            }
        }

        /// <summary>
        /// A network source being added: builds its tuner (family creator), opens its settings
        /// dialog, and adds the tuner to the tree when the dialog ends with OK; action gets the
        /// result (false at once when the family cannot be created).
        /// </summary>
        public static void ShowDialogForAddNewProvider(ProvidersEngine.MyDialogOwner owner, DeviceInfoWrapper di, string caption, ProvidersEngine.DialogResultAction action, bool needScanIfNeed)
        {
            ProviderType pt = Devices.NetProviders.CreateProviderTypeDeviceID(di.m_ID);
            if (pt == null)
            {
                if (action != null)
                    action.Action(false);
                return;
            }
            pt.DeviceInfo = di;
            if (!string.IsNullOrEmpty(caption) && pt is BaseNetProviderType)
                ((BaseNetProviderType)pt).SetUserCaption(caption);
            pt.ShowBasicDialog(owner, new AddAfterDialogAction(pt, needScanIfNeed, action));
        }

        /// <summary>
        /// A settings page acts on a source (scan, relations...) that may not be in the tree yet:
        /// its tuner is added first; one already there is saved, which puts the providers the page
        /// set up to use (SAT>IP: the inputs given a list), as for a tuner added.
        /// </summary>
        public static void AddNewProviderTypeBeforeAction(Provider p, bool needScanIfNeed)
        {
            if (p != null)
                AddNewProviderTypeBeforeAction(p.GetProviderType(), needScanIfNeed);
        }

        public static void AddNewProviderTypeBeforeAction(ProviderType pt, bool needScanIfNeed)
        {
            if (pt == null)
                return;
            if (TvSourcesManager._m.GetTunerForDevice(pt.GetDeviceID()) != null)
                TvSourcesManager._m.SaveTree(null, null);
            else
                TvSourcesManager._m.AddNewNetProviderTuner(pt, needScanIfNeed);
        }

        public Tools.Log g_Log = null;

        private List<Provider> m_Providers = new List<Provider>();
        private Provider m_UserItvFakeProvider = null;

        /// <summary>
        /// Provider of the user's own internet TV list; it exists even when no tuner holds it, so
        /// channels of that list can always be resolved.
        /// </summary>
        public Provider UserItvFakeProvider
        {
            get
            {
                lock (this)
                {
                    if (m_UserItvFakeProvider == null)
                        m_UserItvFakeProvider = new InternetTVProvider(Devices.VirtualDevID.g_InternetTVUserDeviceID, null, "user");
                    return m_UserItvFakeProvider;
                }
            }
        }

        public void InitFromTvSources(List<Provider> list)
        {
            lock (this)
            {
                m_Providers = new List<Provider>(list);
            }
        }

        public List<Provider> GetProviders()
        {
            lock (this)
            {
                return new List<Provider>(m_Providers);
            }
        }

        public Provider GetDefaultProvider()
        {
            lock (this)
            {
                return m_Providers.Count > 0 ? m_Providers[0] : null;
            }
        }

        /// <summary>
        /// The provider with exactly this device ID; the user internet TV list is found too.
        /// </summary>
        public Provider FindProviderForDeviceID(DeviceID devID)
        {
            foreach (Provider p in GetProviders())
            {
                if (p.GetDeviceID().Compare(devID) == 0)
                    return p;
            }
            Provider user = UserItvFakeProvider;
            return user.GetDeviceID().Compare(devID) == 0 ? user : null;
        }

        /// <summary>
        /// The provider with exactly this device ID among the providers of the tree (the user
        /// internet TV list is not looked at).
        /// </summary>
        public Provider StrictFindProviderForDeviceID(DeviceID devID)
        {
            foreach (Provider p in GetProviders())
            {
                if (p.GetDeviceID().Compare(devID) == 0)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// The functions offered by at least one provider.
        /// </summary>
        public AvailableFunctions GetAllAvailableFunctions()
        {
            AvailableFunctions f = AvailableFunctions.None;
            foreach (Provider p in GetProviders())
                f |= p.GetAvailableFunctions();
            return f;
        }

        /// <summary>
        /// The film sources of the network tuners of the providers (and their series sources when
        /// withSeries), each once.
        /// </summary>
        public List<VOD.IVodSource> GetVodSourceList(bool withSeries)
        {
            List<VOD.IVodSource> list = new List<VOD.IVodSource>();
            foreach (Provider p in GetProviders())
            {
                BaseNetProviderType t = p.GetProviderType() as BaseNetProviderType;
                if (t == null)
                    continue;
                VOD.IVodSource s = t.ProviderExtApi_GetVodSource();
                if (s != null && !list.Contains(s))
                    list.Add(s);
                if (withSeries)
                {
                    s = t.ProviderExtApi_GetSeriesSource();
                    if (s != null && !list.Contains(s))
                        list.Add(s);
                }
            }
            return list;
        }

        /// <summary>
        /// Every provider adds its due update tasks to p.Result.
        /// </summary>
        public void GetTaskListForUpdateAllProviders(UpdateProviderRequestParams p)
        {
            foreach (Provider prov in GetProviders())
            {
                try
                {
                    prov.GetTaskListForProviderUpdate(p);
                }
                catch (System.Exception e)
                {
                    if (g_Log != null)
                        g_Log.WriteLine("GetTaskListForProviderUpdate error " + prov.GetCaption() + ": " + e.ToString());
                }
            }
        }

        /// <summary>
        /// After new transponder or list files arrived, the providers that depend on them update
        /// their channels.
        /// </summary>
        public void AfterUpdateTransponderFiles()
        {
            List<Task> tasks = new List<Task>();
            foreach (Provider prov in GetProviders())
            {
                if ((prov.GetAvailableFunctions() & AvailableFunctions.UpdateAfterNewTransponderFiles) != 0)
                    prov.ScanOrUpdate(null, tasks, false);
            }
            if (tasks.Count > 0)
                TaskManager._m.AddTasks(tasks);
        }

        public void OnExit()
        {
            foreach (Provider prov in GetProviders())
                prov.OnExit();
        }

        /// <summary>
        /// Caption of the provider a scan point belongs to (same device, LNB and position), or the
        /// device ID in hex when no provider has it.
        /// </summary>
        public static string stGetProviderCaptionByShortProviderID(ShortProviderID spid)
        {
            foreach (Provider prov in _m.GetProviders())
            {
                ShortProviderID p = prov.GetShortProviderID();
                if (p.m_DeviceID.Compare(spid.m_DeviceID) == 0 && p.m_Lnb == spid.m_Lnb && p.m_Position == spid.m_Position)
                    return prov.GetCaption();
            }
            return spid.m_DeviceID.All.ToString("X8");
        }
    }
}
