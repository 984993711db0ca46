using System.Collections.Generic;
using BaseEngine;
using UIC.Engines.ProgEngine;

namespace CPC.UI.MenuPanels
{
    /// <summary>
    /// The menu the engine's plugins add (BaseEngine.PluginMenuItem tree), up to three levels.
    /// </summary>
    public static class PluginsMenu
    {
        static string _CurrentCaption = "";

        /// <summary>
        /// The engine's platform API: the default one, else the one the host runs.
        /// </summary>
        static EnginePlatformApi GetPlatformApi()
        {
            if (EnginePlatformApi.g_DefaultEnginePlatformApi != null)
                return EnginePlatformApi.g_DefaultEnginePlatformApi;
            if (UIC.UicApi.Owner == null || UIC.UicApi.Owner.GetAdcEngines() == null)
                return null;
            return UIC.UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
        }

        /// <summary>
        /// Adds the "Plugins" item to a menu when the engine has plugin menus.
        /// </summary>
        public static void AddRootPluginMenuIfNeed(List<MenuPanelItem> list)
        {
            EnginePlatformApi pa = GetPlatformApi();
            if (pa == null)
                return;
            PluginMenuItem root = pa.GetPluginsMenu();
            if (root == null || root.m_SubItems == null || root.m_SubItems.Count == 0)
                return;
            if (string.IsNullOrEmpty(root.m_Caption))
                root.m_Caption = Loc.GetString("Plugins");
            list.Add(new MenuPanelItem(Loc.GetString("Plugins"), () => OpenLevel(0, root)));
        }

        static void OpenLevel(int level, PluginMenuItem item)
        {
            MenuPanelInitParams p = new MenuPanelInitParams(EMenuMode.PluginsLevel1 + level);
            p.ObjectParam = item;
            CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, p);
        }

        /// <summary>
        /// Fills a menu page with the items of one level (param: the PluginMenuItem opened).
        /// </summary>
        public static void CreateMenu(List<MenuPanelItem> list, int level, object param)
        {
            PluginMenuItem parent = param as PluginMenuItem;
            if (parent == null)
                return;
            _CurrentCaption = string.IsNullOrEmpty(parent.m_Caption) ? Loc.GetString("Plugins") : parent.m_Caption;
            if (parent.m_SubItems == null)
                return;

            bool div = false;
            foreach (PluginMenuItem it in parent.m_SubItems)
            {
                if (it.m_bSeparator)
                {
                    div = true;
                    continue;
                }
                if (it.m_bDisabled || string.IsNullOrEmpty(it.m_Caption))
                    continue;

                PluginMenuItem sub = it;
                MenuPanelItem mpi;
                if (sub.m_SubItems != null && sub.m_SubItems.Count > 0)
                {
                    // The deepest level shows no further sub menus.
                    if (level >= EMenuMode.PluginsLevel3 - EMenuMode.PluginsLevel1)
                        continue;
                    mpi = new MenuPanelItem(sub.m_Caption, () => OpenLevel(level + 1, sub));
                }
                else
                {
                    mpi = new MenuPanelItem(sub.m_Caption, () =>
                    {
                        EnginePlatformApi pa = GetPlatformApi();
                        if (pa != null)
                            pa.SendPluginMenuCmd(sub.m_ID);
                        CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, new MenuPanelInitParams());
                    });
                }
                mpi.IsCheckable = mpi.Checked = sub.m_bChecked;
                mpi.IsDiv = div;
                div = false;
                list.Add(mpi);
            }
        }

        /// <summary>
        /// The caption of the plugin menu level shown now.
        /// </summary>
        public static string GetCurrentCaption()
        {
            return string.IsNullOrEmpty(_CurrentCaption) ? Loc.GetString("Plugins") : _CurrentCaption;
        }
    }
}
