using System;
using System.Collections.Generic;

namespace Providers.OTTBase
{
    /// <summary>
    /// Account settings of an OTT provider: current values and the choices the server offers.
    /// </summary>
    public class SessionSettings
    {
        public class Bitrate
        {
            public string ID = "";
            public string Caption = "";
            public int m_Value;
        }

        public class SourceServer
        {
            public string ID = "";
            public string Caption = "";
            public string Addr = "";
        }

        public class StreamStandart
        {
            public string ID = "";
            public string Caption = "";
        }

        public int m_Bitrate;
        public List<Bitrate> m_Bitrates = new List<Bitrate>();
        public int m_HttpCaching;
        public List<int> m_HttpCachingValues = new List<int>();
        public string m_SourceServer = "";
        public List<SourceServer> m_SourceServerValues = new List<SourceServer>();
        public string m_StreamStandartID = "";
        public List<StreamStandart> m_StreamStandarts = new List<StreamStandart>();
        public TimeSpan m_TimeZone;
        public List<TimeSpan> m_TimeZoneValues = new List<TimeSpan>();

        /// <summary>
        /// The offered bitrate with the current value, or null.
        /// </summary>
        public Bitrate CurrentBitrate
        {
            get
            {
                foreach (Bitrate b in m_Bitrates)
                {
                    if (b.m_Value == m_Bitrate)
                        return b;
                }
                return null;
            }
        }

        /// <summary>
        /// The offered server whose address (or ID) is the current one, or null.
        /// </summary>
        public SourceServer CurrentSourceServer
        {
            get
            {
                foreach (SourceServer s in m_SourceServerValues)
                {
                    if (s.Addr == m_SourceServer || s.ID == m_SourceServer)
                        return s;
                }
                return null;
            }
        }

        /// <summary>
        /// Copies the current values and the offered choices (the lists are shared).
        /// </summary>
        public void SetSettingsFrom(SessionSettings s)
        {
            m_Bitrate = s.m_Bitrate;
            m_Bitrates = s.m_Bitrates;
            m_HttpCaching = s.m_HttpCaching;
            m_HttpCachingValues = s.m_HttpCachingValues;
            m_SourceServer = s.m_SourceServer;
            m_SourceServerValues = s.m_SourceServerValues;
            m_StreamStandartID = s.m_StreamStandartID;
            m_StreamStandarts = s.m_StreamStandarts;
            m_TimeZone = s.m_TimeZone;
            m_TimeZoneValues = s.m_TimeZoneValues;
        }
    }
}
