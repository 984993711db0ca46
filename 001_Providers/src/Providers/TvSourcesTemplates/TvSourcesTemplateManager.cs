using System;
using System.Collections.Generic;
using BaseTypes;
using NoPCL;
using Tools;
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

        const string FOLDER = "Templates";
        const string MASK = "*.tvst";
        const string MAIN = "Template";

        /// <summary>
        /// The templates shipped with the program (ApplicationRootPath) and the user's own
        /// (ApplicationDataPath), both in the folder "Templates". A template keeps the number stored
        /// in its file; the others get the next free one from 1 in file name order, so device IDs
        /// stay the same between starts.
        /// </summary>
        private static List<TvSourcesTemplate> LoadTemplates()
        {
            List<TvSourcesTemplate> list = new List<TvSourcesTemplate>();
            List<PclFile> files = new List<PclFile>();
            List<string> paths = new List<string>();
            ProvidersEngine.InitParameters p = PEMain.st.InitParameters;
            if (p != null)
            {
                foreach (PclFolder root in new PclFolder[] { p.ApplicationRootPath, p.ApplicationDataPath })
                {
                    PclFolder folder = TemplatesFolder(root);
                    if (folder == null || paths.Contains(folder.GetPath()))
                        continue;
                    paths.Add(folder.GetPath());
                    string[] names = folder.GetShortFileNames(MASK);
                    Array.Sort(names, StringComparer.OrdinalIgnoreCase);
                    foreach (string name in names)
                        files.Add(folder.OpenFileInfo(name));
                }
            }

            List<TvSourcesTemplate> noNumber = new List<TvSourcesTemplate>();
            foreach (PclFile f in files)
            {
                TvSourcesTemplate t = ReadTemplate(f);
                if (t == null)
                {
                    EnableOttFamily(f);
                    continue;
                }
                if (t.Number > 0 && t.Number <= 0xFF && FindByNumber(list, t.Number) == null)
                {
                    SetNumber(t, t.Number);
                    list.Add(t);
                }
                else
                    noNumber.Add(t);
            }
            foreach (TvSourcesTemplate t in noNumber)
            {
                SetNumber(t, GetFreeNumber(list));
                list.Add(t);
            }
            return list;
        }

        /// <summary>
        /// The line an edition installs, "API=ott:NAME||ProviderName=TEXT": the OTT family whose
        /// DllName is NAME is on by default (the user's own choice, once saved, stays).
        /// </summary>
        private static void EnableOttFamily(PclFile file)
        {
            foreach (string line in file.ReadAllLines())
            {
                foreach (string part in line.Split(new string[] { "||" }, StringSplitOptions.None))
                {
                    if (!part.StartsWith("API=ott:", StringComparison.OrdinalIgnoreCase))
                        continue;
                    foreach (NetProviders.MetaProvider mp in NetProviders.GetAllMetaProviders())
                    {
                        if (string.Equals(mp.m_DllName, part.Substring(8).Trim(), StringComparison.OrdinalIgnoreCase))
                            mp.m_bDefaultEnabled = true;
                    }
                }
            }
        }

        private static PclFolder TemplatesFolder(PclFolder root)
        {
            if (root == null || string.IsNullOrEmpty(root.GetPath()))
                return null;
            PclFolder folder = root.OpenDirInfo(FOLDER);
            return folder != null && folder.DirectoryExists() ? folder : null;
        }

        private static TvSourcesTemplate FindByNumber(List<TvSourcesTemplate> list, int number)
        {
            foreach (TvSourcesTemplate t in list)
            {
                if (t.Number == number)
                    return t;
            }
            return null;
        }

        private static int GetFreeNumber(List<TvSourcesTemplate> list)
        {
            int id = 1;
            while (FindByNumber(list, id) != null)
                id++;
            return id;
        }

        /// <summary>
        /// Gives the template its number and its lists their IDs under it.
        /// </summary>
        private static void SetNumber(TvSourcesTemplate t, int number)
        {
            t.Number = number;
            foreach (TvSourcesTemplate.UrlItem item in t.Urls)
                item.ID = (ushort)((number << 8) | (item.ID & 0xFF));
        }

        /// <summary>
        /// Reads a template file: section [Template] (Caption, Site, DefaultEnabled, Number, Count)
        /// and one section [Url_N] per list, N from 1 (ID 1..255, Caption, Url, GuideUrl1, GuideUrl2,
        /// Comment, Radio, DefaultEnabled). Null when the file has no caption or no list URL.
        /// </summary>
        private static TvSourcesTemplate ReadTemplate(PclFile file)
        {
            if (file == null || !file.IsExists())
                return null;
            NetIniFile ini = new NetIniFile(file, false);
            TvSourcesTemplate t = new TvSourcesTemplate();
            t.FileName = file.GetShortFileName2();
            t.Caption = ini.ReadString(MAIN, "Caption", "");
            t.Site = ini.ReadString(MAIN, "Site", "");
            t.DefaultEnabled = ini.ReadBool(MAIN, "DefaultEnabled", false);
            t.Number = ini.ReadInt(MAIN, "Number", 0);
            int cnt = ini.ReadInt(MAIN, "Count", 0);
            for (int i = 1; i <= cnt; i++)
            {
                string section = "Url_" + i.ToString();
                TvSourcesTemplate.UrlItem item = new TvSourcesTemplate.UrlItem();
                item.ID = (ushort)ini.ReadInt(section, "ID", i);
                item.Caption = ini.ReadString(section, "Caption", "");
                item.Url = ini.ReadString(section, "Url", "");
                item.GuideUrl1 = ini.ReadString(section, "GuideUrl1", "");
                item.GuideUrl2 = ini.ReadString(section, "GuideUrl2", "");
                item.Comment = ini.ReadString(section, "Comment", "");
                item.IsRadioList = ini.ReadBool(section, "Radio", false);
                item.DefaultEnabled = ini.ReadBool(section, "DefaultEnabled", true);
                item.Enabled2 = item.DefaultEnabled;
                if (string.IsNullOrEmpty(item.Url) || item.ID == 0 || item.ID > 0xFF)
                    continue;
                bool same = false;
                foreach (TvSourcesTemplate.UrlItem u in t.Urls)
                {
                    if (u.ID == item.ID)
                        same = true;
                }
                if (!same)
                    t.Urls.Add(item);
            }
            if (string.IsNullOrEmpty(t.Caption) || t.Urls.Count == 0)
                return null;
            return t;
        }

        /// <summary>
        /// Installs a template file chosen by the user: it is checked, copied into folder (null:
        /// the user's template folder) with its number written in, added to the known templates and
        /// its family is enabled. False when the file is not a template.
        /// </summary>
        public static bool Install(PclFile file, out TvSourcesTemplate template, PclFolder folder)
        {
            template = ReadTemplate(file);
            if (template == null)
                return false;
            FirstLoad();
            if (folder == null)
                folder = PEMain.st.InitParameters.ApplicationDataPath.OpenOrCreateFolder(FOLDER);
            PclFile dest = folder.OpenFileInfo(file.GetShortFileName2());
            lock (g_Templates)
            {
                TvSourcesTemplate old = null;
                foreach (TvSourcesTemplate t in g_Templates)
                {
                    if (string.Equals(t.FileName, template.FileName, StringComparison.OrdinalIgnoreCase))
                        old = t;
                }
                if (old != null)
                    g_Templates.Remove(old);
                SetNumber(template, old != null ? old.Number : GetFreeNumber(g_Templates));
                try
                {
                    if (dest.GetLongFileName() != file.GetLongFileName())
                        file.CopyTo(dest);
                    NetIniFile ini = new NetIniFile(dest, false);
                    ini.WriteInt(MAIN, "Number", template.Number);
                    if (!ini.Save())
                        return false;
                }
                catch (Exception)
                {
                    if (old != null)
                        g_Templates.Add(old);
                    return false;
                }
                g_Templates.Add(template);
            }
            EnabledNetDevicesList.SetEnabled(template.GetDeviceID(), true);
            return true;
        }

        /// <summary>
        /// Comment of the template list that a provider device ID stands for; for the template
        /// itself the first comment of its lists ("" if none).
        /// </summary>
        public static string GetProviderComment(DeviceID id)
        {
            foreach (TvSourcesTemplate t in GetTemplates())
            {
                if (id.SubID != NetProviders.SUB_TEMPLATES || t.Number != id.DllID >> 8)
                    continue;
                foreach (TvSourcesTemplate.UrlItem item in t.Urls)
                {
                    if (item.ID == id.DllID || ((id.DllID & 0xFF) == 0 && !string.IsNullOrEmpty(item.Comment)))
                        return item.Comment ?? "";
                }
            }
            return "";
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
                list.Add(new NetProviders.MetaProvider(t.Caption, new DeviceIDWT(t.GetDeviceID().DllID, NetProviders.SUB_TEMPLATES, ETunerTypes.IPTV), "Template", t.DefaultEnabled,
                    id => new TemplateM3uListProviderType(id, template)));
            }
            return list;
        }
    }
}
