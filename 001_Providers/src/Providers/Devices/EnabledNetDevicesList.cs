using System.Collections.Generic;
using BaseTypes;
using Tools;

namespace Providers.Devices
{
    /// <summary>
    /// Which network source families the user added to the source tree; kept in the providers
    /// engine config (section "EnabledNetDevices", key = base DeviceID in hex).
    /// </summary>
    public class EnabledNetDevicesList
    {
        public static IDeviceFilder g_DeviceFilder = null;

        const string SECTION = "EnabledNetDevices";
        const string SECTION_LOADED = "LoadedNetDevices";

        private static string Key(DeviceID id)
        {
            return NetProviders.GetFamilyBaseID(id).All.ToString("X8");
        }

        private static bool IsHidden(DeviceID id)
        {
            return g_DeviceFilder != null && g_DeviceFilder.IsHideThisDevice(id);
        }

        /// <summary>
        /// Families in the tree: those the user added, those enabled by default that the user did
        /// not remove, and those the host forces on; hidden and switched-off families are left out.
        /// </summary>
        public static List<NetProviders.MetaProvider> GetEnabledNetProviders()
        {
            List<NetProviders.MetaProvider> result = new List<NetProviders.MetaProvider>();
            foreach (KeyValuePair<NetProviders.MetaProvider, bool> mp in GetNetProvidersWithState())
            {
                if (mp.Value)
                    result.Add(mp.Key);
            }
            return result;
        }

        /// <summary>
        /// Every family the edition offers and the host does not hide, with whether it is in the tree (see
        /// GetEnabledNetProviders).
        /// </summary>
        public static List<KeyValuePair<NetProviders.MetaProvider, bool>> GetNetProvidersWithState()
        {
            List<DeviceIDWT> forced = new List<DeviceIDWT>();
            if (PEMain.st.BackApi != null)
                PEMain.st.BackApi.GetForcedDevices(forced);
            NetIniFile ini = PEMain.st.peConfig;
            List<KeyValuePair<NetProviders.MetaProvider, bool>> result = new List<KeyValuePair<NetProviders.MetaProvider, bool>>();
            foreach (NetProviders.MetaProvider mp in NetProviders.GetAllMetaProviders())
            {
                if (IsHidden(mp.m_BaseDeviceID.m_ID))
                    continue;
                bool isForced = false;
                foreach (DeviceIDWT f in forced)
                {
                    if (NetProviders.GetFamilyBaseID(f.m_ID).Compare(NetProviders.GetFamilyBaseID(mp.m_BaseDeviceID.m_ID)) == 0)
                        isForced = true;
                }
                // m_bEnabled off: the edition does not offer the family at all.
                if (!mp.m_bEnabled && !isForced)
                    continue;
                bool enabled = ini == null ? mp.m_bDefaultEnabled : ini.ReadBool(SECTION, Key(mp.m_BaseDeviceID.m_ID), mp.m_bDefaultEnabled);
                result.Add(new KeyValuePair<NetProviders.MetaProvider, bool>(mp, enabled || isForced));
            }
            return result;
        }

        /// <summary>
        /// Marks the family of a newly added network tuner as enabled.
        /// </summary>
        public static void AddNewNetProvider(DeviceInfoWrapper info)
        {
            SetEnabled(info.m_ID.m_ID, true);
        }

        public static void SetEnabled(DeviceID id, bool enabled)
        {
            NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return;
            ini.WriteBool(SECTION, Key(id), enabled);
            ini.Save();
        }

        /// <summary>
        /// True the first time a device is loaded; with mark the device is remembered, so later
        /// calls return false.
        /// </summary>
        public static bool IsFirstDeviceLoad(DeviceID id, bool mark)
        {
            NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return false;
            string key = id.All.ToString("X8");
            bool first = !ini.IsKeyExists(SECTION_LOADED, key);
            if (first && mark)
            {
                ini.WriteBool(SECTION_LOADED, key, true);
                ini.Save();
            }
            return first;
        }
    }
}
