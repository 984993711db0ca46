using System.Collections.Generic;

namespace NoPCL
{
    /// <summary>
    /// Per-download request settings; null members leave the client's defaults.
    /// </summary>
    public class MyWebClientExtParams
    {
        public Dictionary<string, string> m_CustomHeaders = null;
        public string m_CustomUserAgent = null;
    }
}
