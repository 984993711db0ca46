namespace BaseTypes
{
    /// <summary>
    /// A scan point: device and tuner type, and for satellite inputs the orbital position x10 and
    /// the LNB switch port.
    /// </summary>
    public class ShortProviderID
    {
        public DeviceID m_DeviceID;
        public ETunerTypes m_TunerType;
        public ushort m_Position;
        public byte m_Lnb;

        public ShortProviderID()
        {
        }

        /// <summary>
        /// The scan point a channel was received on.
        /// </summary>
        public ShortProviderID(Channel ch)
        {
            m_DeviceID = ch.m_ID.m_DevID;
            m_TunerType = ch.m_TunerType;
            if (ch.m_TunerType == ETunerTypes.Satellite)
            {
                m_Position = ch.m_ID.Position;
                m_Lnb = ch.m_ID.LnbPort;
            }
        }
    }
}
