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
        public static DisabledProvidersStore DisabledProvidersData = new DisabledProvidersStore();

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
