using System.Collections.Generic;

namespace ExchangeHub.AppUpdate
{
    /// <summary>
    /// The newest program version named by the version history of the site, with its change notes.
    /// </summary>
    public class VersionParams
    {
        public string Version = "";
        public List<string> Comments = new List<string>();
        /// <summary>
        /// Download address of the installer; the UI sets it from its own pattern when empty.
        /// </summary>
        public string InstallerUrl = "";
    }
}
