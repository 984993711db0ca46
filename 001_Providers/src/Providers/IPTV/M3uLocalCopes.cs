using System.Collections.Generic;
using NoPCL;
using Providers.Satellite;

namespace Providers.IPTV
{
    /// <summary>
    /// Local copies of the playlists of the custom list providers ("&lt;list ID&gt;" in the
    /// folder "M3uCopies" of the application data). The copy has no extension, so that the
    /// reader tells its format (M3U, XSPF, W3U) by its content.
    /// </summary>
    public class M3uLocalCopes
    {
        const string EXT = "";

        private static PclFolder GetFolder()
        {
            return PEMain.st.InitParameters.ApplicationDataPath.OpenOrCreateFolder("M3uCopies");
        }

        public static PclFile GetLocalFileName(CTransponderListID id)
        {
            return GetFolder().OpenFileInfo(id.GetIDForTransponderListsBase() + EXT);
        }

        /// <summary>
        /// Deletes the copies of lists that no provider of the tree uses any more.
        /// </summary>
        public static void KillAllOldsFiler()
        {
            HashSet<string> used = new HashSet<string>();
            List<Provider> providers = new List<Provider>();
            TvSourcesManager._m.GetProviders(providers, EGetProvidersType.All);
            foreach (Provider p in providers)
            {
                if (p is CustomListProvider)
                {
                    CTransponderListID id = p.GetTranponderListID();
                    if (id != null)
                        used.Add((id.GetIDForTransponderListsBase() + EXT).ToLowerInvariant());
                }
            }
            PclFolder folder = GetFolder();
            foreach (string name in folder.GetShortFileNames("*" + EXT))
            {
                if (!used.Contains(name.ToLowerInvariant()))
                {
                    try
                    {
                        folder.DeleteFile(name);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
