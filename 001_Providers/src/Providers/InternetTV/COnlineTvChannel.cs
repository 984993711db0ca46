using BaseTypes;

namespace Providers.InternetTV
{
    /// <summary>
    /// One entry of an internet TV/radio list (or of a grabbed web page) before it becomes a
    /// channel of the channel list.
    /// </summary>
    public class COnlineTvChannel
    {
        public string m_Name = "";
        public string m_Url = "";
        public string m_Genre = "";
        public string m_ListID = "";
        public string m_LogoUrl = "";
        public bool m_bIsTV = true;
        /// <summary>
        /// Only m_SID is set by the readers; device and transponder parts are made by
        /// GetAsEngineChannel.
        /// </summary>
        public ChannelID m_ID;

        /// <summary>
        /// Fills dest as an internet channel of the device devID; index is the position in the list.
        /// </summary>
        public void GetAsEngineChannel(Channel dest, DeviceIDWT devID, int index)
        {
            dest.m_Caption = string.IsNullOrEmpty(m_Name) ? m_Url : m_Name;
            dest.m_NetworkName = m_Genre;
            dest.m_ProviderName = m_Genre;
            dest.m_Url = m_Url;
            dest.m_LogoUrl = m_LogoUrl;
            Tools.ItvFunctions.SetChannelFakeAudioVideoPids(dest, m_bIsTV);
            dest.m_VideoFormat = EVideoFormatType.VideoFormatMPeg2;
            dest.m_IndexInSourceList = (ushort)index;
            dest.m_ID.SetIptvID(devID.m_ID.All, m_Name, m_Url, m_Genre, m_ID.m_SID == 0 ? 0xABCD : m_ID.m_SID);
            dest.m_ID.m_DevID = devID.m_ID;
            dest.m_TunerType = devID.m_TunerType;
        }
    }
}
