using System.Collections.Generic;
using BaseTypes;
using Providers.Devices;

namespace Providers.TvSourcesTemplates
{
    /// <summary>
    /// The source templates known to the program; each one is offered as a network source family.
    /// </summary>
    public class TvSourcesTemplateManager
    {
        private static List<TvSourcesTemplate> g_Templates = new List<TvSourcesTemplate>();
        private static bool g_bLoaded = false;

        public static List<TvSourcesTemplate> GetTemplates()
        {
            lock (g_Templates)
            {
                return new List<TvSourcesTemplate>(g_Templates);
            }
        }

        /// <summary>
        /// Loads the templates once; later calls keep what is loaded.
        /// </summary>
        public static void FirstLoad()
        {
            lock (g_Templates)
            {
                if (g_bLoaded)
                    return;
                g_bLoaded = true;
                g_Templates.Clear();
                g_Templates.AddRange(LoadTemplates());
            }
        }

        private static List<TvSourcesTemplate> LoadTemplates()
        {
            // FILL: read the template files shipped with the program
            // (PEMain.st.InitParameters.ApplicationRootPath, folder "Templates") and the user's own
            // (ApplicationDataPath, same folder): per template Caption, Site, DefaultEnabled and the
            // URL items (ID, Caption, Url, GuideUrl1/2, Comment, IsRadioList, DefaultEnabled); give
            // each template a SubID from NetProviders.SUB_TEMPLATES_FIRST in a stable order (by
            // file name), so device IDs stay the same between starts. Missing folders give an empty
            // list. Caller: FirstLoad (TvSourcesManager.LoadTree:99 before the tree is read).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// One network source family per template.
        /// </summary>
        public static List<NetProviders.MetaProvider> GetMetaProviders()
        {
            List<NetProviders.MetaProvider> list = new List<NetProviders.MetaProvider>();
            foreach (TvSourcesTemplate t in GetTemplates())
            {
                TvSourcesTemplate template = t;
                list.Add(new NetProviders.MetaProvider(t.Caption, new DeviceIDWT(0, t.SubID, ETunerTypes.IPTV), "Template", t.DefaultEnabled,
                    id => new TemplateM3uListProviderType(id, template)));
            }
            return list;
        }
    }
}
