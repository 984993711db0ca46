using System.Collections.Generic;

namespace ExchangeHub
{
    /// <summary>
    /// Snapshot of the update queue for the status page.
    /// </summary>
    public class StateInfo
    {
        /// <summary>
        /// Captions of the running task (first) and the queued ones.
        /// </summary>
        public List<string> m_Stack = new List<string>();
        public string CurrentCaption = "";
        /// <summary>
        /// URL of the running download, empty when URLs are hidden.
        /// </summary>
        public string SafeCurrentUrl = "";
        public int Progress100 = 0;
        public long DownloadedSize = 0;
        public int TaskCount = 0;
        public bool bAnyProcessesPresent = false;

        public StateInfo Clone()
        {
            StateInfo s = (StateInfo)MemberwiseClone();
            s.m_Stack = new List<string>(m_Stack);
            return s;
        }
    }
}
