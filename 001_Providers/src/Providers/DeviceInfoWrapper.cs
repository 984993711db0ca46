using System.Collections.Generic;
using BaseEngine.DeviceInfo;
using BaseTypes;
using Providers.Devices;

namespace Providers
{
    /// <summary>
    /// A source device as the tree sees it: either a device module of the engine (m_Info set) or a
    /// network provider described by a NetProviders.MetaProvider.
    /// </summary>
    public class DeviceInfoWrapper
    {
        public enum EGetParams
        {
            All,
            OnlyStarted
        }

        public DeviceIDWT m_ID;
        public DevDllNameID m_DllNameID;
        public DeviceInfo m_Info = null;
        public EState m_State = EState.None;
        private string m_Name = "";
        private bool m_bIsNetProvider = false;

        /// <summary>
        /// The user has the device (network family or engine device) switched on; the settings
        /// page edits it and Set applies it.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public DeviceInfoWrapper(DeviceInfoWrapper w)
        {
            m_ID = w.m_ID;
            m_DllNameID = w.m_DllNameID;
            m_Info = w.m_Info;
            m_State = w.m_State;
            m_Name = w.m_Name;
            m_bIsNetProvider = w.m_bIsNetProvider;
            Enabled = w.Enabled;
        }

        public DeviceInfoWrapper(DeviceInfo info)
        {
            m_Info = info;
            m_ID = info.m_ID;
            m_DllNameID = info.m_DllNameID;
            m_State = info.m_State;
            m_Name = info.m_Name2;
            m_bIsNetProvider = info.m_ID.m_ID.IsNetDevice;
            Enabled = info.m_State == EState.Started;
        }

        public DeviceInfoWrapper(NetProviders.MetaProvider mp, bool isNet)
        {
            m_ID = mp.m_BaseDeviceID;
            m_Name = mp.m_Caption;
            m_bIsNetProvider = isNet;
            m_DllNameID = new DevDllNameID();
            m_DllNameID.DllNameID = mp.m_DllName;
            m_DllNameID.SubID = (ushort)mp.m_BaseDeviceID.m_ID.SubID;
            // Network providers need no device to be started.
            m_State = EState.Started;
        }

        public bool IsNetProvider => m_bIsNetProvider;

        public string Name => m_Name ?? "";

        /// <summary>
        /// Enabled network providers followed by the device modules of the engine (only the
        /// started ones for OnlyStarted).
        /// </summary>
        public static List<DeviceInfoWrapper> GetDeviceList(EGetParams p, bool fromUI)
        {
            List<DeviceInfoWrapper> list = new List<DeviceInfoWrapper>();
            foreach (NetProviders.MetaProvider mp in EnabledNetDevicesList.GetEnabledNetProviders())
                list.Add(new DeviceInfoWrapper(mp, true));
            if (PEMain.st.BackApi != null)
            {
                List<DeviceInfo> devs = PEMain.st.BackApi.GetNotNetworkDeviceList(p == EGetParams.OnlyStarted);
                if (devs != null)
                {
                    foreach (DeviceInfo di in devs)
                    {
                        if (p == EGetParams.OnlyStarted && di.m_State == EState.NotStarted)
                            continue;
                        list.Add(new DeviceInfoWrapper(di));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Applies the Enabled flags the user edited: network families are switched on or off in
        /// the config, and the engine starts exactly the enabled engine devices.
        /// </summary>
        public static void Set(List<DeviceInfoWrapper> list)
        {
            if (list == null)
                return;
            List<DevDllNameID> start = new List<DevDllNameID>();
            foreach (DeviceInfoWrapper w in list)
            {
                if (w == null)
                    continue;
                if (w.IsNetProvider)
                    EnabledNetDevicesList.SetEnabled(w.m_ID.m_ID, w.Enabled);
                else if (w.Enabled)
                    start.Add(w.m_DllNameID);
            }
            if (PEMain.st.BackApi != null)
                PEMain.st.BackApi.StartNotNetworkDevices(start);
        }
    }
}
