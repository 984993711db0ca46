namespace BaseTypes
{
    /// <summary>
    /// Device ID together with the tuner type of the device.
    /// </summary>
    public struct DeviceIDWT
    {
        public DeviceID m_ID;
        public ETunerTypes m_TunerType;

        /// <summary>
        /// A network device: list dllID of the source kind subID. For example (3, 17, IPTV) is the
        /// third list of kind 17.
        /// </summary>
        public DeviceIDWT(ushort dllID, int subID, ETunerTypes tunerType)
        {
            m_ID = new DeviceID(DeviceID.NetDeviceFlag | ((uint)(subID & 0x7FFF) << 16) | dllID);
            m_TunerType = tunerType;
        }

        public static DeviceIDWT Empty()
        {
            return new DeviceIDWT { m_ID = DeviceID.Empty(), m_TunerType = ETunerTypes.UNKNOW };
        }

        public int SubID => m_ID.SubID;
    }
}
