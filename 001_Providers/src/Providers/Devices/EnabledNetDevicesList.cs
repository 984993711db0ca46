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
            return id.GetNetBaseDeviceID().All.ToString("X8");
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
            List<DeviceIDWT> forced = new List<DeviceIDWT>();
            if (PEMain.st.BackApi != null)
                PEMain.st.BackApi.GetForcedDevices(forced);
            NetIniFile ini = PEMain.st.peConfig;
            List<NetProviders.MetaProvider> result = new List<NetProviders.MetaProvider>();
            foreach (NetProviders.MetaProvider mp in NetProviders.GetAllMetaProviders())
            {
                if (IsHidden(mp.m_BaseDeviceID.m_ID))
                    continue;
                bool isForced = false;
                foreach (DeviceIDWT f in forced)
                {
                    if (f.m_ID.IsSameNetBase(mp.m_BaseDeviceID.m_ID))
                        isForced = true;
                }
                bool enabled = mp.m_bEnabled && (ini == null ? mp.m_bDefaultEnabled : ini.ReadBool(SECTION, Key(mp.m_BaseDeviceID.m_ID), mp.m_bDefaultEnabled));
                if (enabled || isForced)
                    result.Add(mp);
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
