using System.Collections.Generic;
using BaseEngine.DeviceInfo;
using Tools;

namespace Providers.Devices
{
    /// <summary>
    /// Device modules (not network sources) the user enabled, by dll name and sub ID; kept in the
    /// providers engine config (section "EnabledDevices") so they can be started at the next start
    /// even before the engine lists them.
    /// </summary>
    public class EnabledOtherDevicesList
    {
        const string SECTION = "EnabledDevices";

        /// <summary>
        /// The stored devices as DeviceInfo with name and dll-name-id and state NotStarted.
        /// </summary>
        public static List<DeviceInfo> ReadOtherDeviceList(bool onlyEnabled, bool fromUI)
        {
            List<DeviceInfo> list = new List<DeviceInfo>();
            NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return list;
            int cnt = ini.ReadInt(SECTION, "Count", 0);
            for (int i = 0; i < cnt; i++)
            {
                string dll = ini.ReadString(SECTION, "Dll" + i.ToString(), "");
                if (string.IsNullOrEmpty(dll))
                    continue;
                DeviceInfo di = new DeviceInfo();
                di.m_DllNameID = new DevDllNameID();
                di.m_DllNameID.DllNameID = dll;
                di.m_DllNameID.SubID = (ushort)ini.ReadInt(SECTION, "Sub" + i.ToString(), 0);
                di.m_Name2 = ini.ReadString(SECTION, "Name" + i.ToString(), dll);
                di.m_State = EState.NotStarted;
                list.Add(di);
            }
            return list;
        }

        public static void SaveEnabledDeviceList(List<DeviceInfo> list)
        {
            NetIniFile ini = PEMain.st.peConfig;
            if (ini == null || PEMain.st.g_bSkipAnyDataSaving)
                return;
            int n = 0;
            foreach (DeviceInfo di in list)
            {
                if (di.m_DllNameID == null)
                    continue;
                ini.WriteString(SECTION, "Dll" + n.ToString(), di.m_DllNameID.DllNameID);
                ini.WriteInt(SECTION, "Sub" + n.ToString(), di.m_DllNameID.SubID);
                ini.WriteString(SECTION, "Name" + n.ToString(), di.m_Name2 ?? "");
                n++;
            }
            ini.WriteInt(SECTION, "Count", n);
            ini.Save();
        }
    }
}
