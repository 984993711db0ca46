using System;

namespace Providers.OTTBase
{
    /// <summary>
    /// Session data an OTT provider returns at login.
    /// </summary>
    public class Session
    {
        public string m_SID = "";
        public string m_SidName = "";
        public string m_Token = "";
        /// <summary>
        /// Address for the following requests, when the provider gives one at login.
        /// </summary>
        public string m_Portal = "";
        public DateTime m_UtcEndOfSession = DateTime.MaxValue;

        public bool IsExpired => DateTime.UtcNow >= m_UtcEndOfSession;
    }
}
