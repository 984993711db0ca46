/*
 * Describes a loadable device module by its DLL name identity, author, versions, capability and
 * state flags, and device ID.
 */
using BaseTypes;

namespace BaseEngine.DeviceInfo
{
    public class DevDllNameID
    {
        public string DllNameID;
        public ushort SubID; // Это значение надо вставлять/убирать из имени dll.
        /// <summary>
        /// True only when both the DllNameID string and the SubID match, so the same DLL name with
        /// another SubID counts as different; a null d throws NullReferenceException.
        /// </summary>
        public bool StrictSame(DevDllNameID d)
        {
            return d.DllNameID == this.DllNameID && d.SubID == this.SubID;
        }

    }

    public class DeviceInfo
    {
        public string m_Name2;
        public string m_Author;
        public DevDllNameID m_DllNameID;
        public int m_Version;
        public int m_ApiVersion;
        public ECaps m_Caps;
        public EState m_State;
        public DeviceIDWT m_ID;

        public DeviceInfo()
        {
        }

        /// <summary>
        /// Stores only the device ID and leaves every other field at its default, such as null
        /// names and zero versions.
        /// </summary>
        public DeviceInfo(DeviceIDWT devID)
        {
            m_ID = devID;
        }
    }
}
