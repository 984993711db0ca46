using NoPCL;

namespace Providers
{
    /// <summary>
    /// Keeps where the settings of providers switched off by the user are stored; it follows the
    /// folder the source tree is loaded from (TvSourcesManager.LoadTree).
    /// </summary>
    public class DisabledProvidersStore
    {
        private PclFolder m_ConfigPath = null;

        public PclFolder ConfigPath => m_ConfigPath;

        public void SetConfigPath(PclFolder folder)
        {
            m_ConfigPath = folder;
        }
    }
}
