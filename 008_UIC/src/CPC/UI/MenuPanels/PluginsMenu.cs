using System.Collections.Generic;

namespace CPC.UI.MenuPanels
{
    /// <summary>
    /// The menu the engine's plugins add (BaseEngine.PluginMenuItem tree), up to three levels.
    /// </summary>
    public static class PluginsMenu
    {
        /// <summary>
        /// Adds the "Plugins" item to a menu when the engine has plugin menus.
        /// </summary>
        public static void AddRootPluginMenuIfNeed(List<MenuPanelItem> list)
        {
            // FILL: caller UIC/MenuPanels/GenChannelContextMenu.cs:472. Ask the engine for its
            // plugin menu (UIC.Engines.ProgEngine.EnginePlatformApi.g_DefaultEnginePlatformApi, text
            // parsed by JniTextConvertor.Text2PluginsMenues into a PluginMenuItem tree); when it has
            // items add MenuPanelItem(Loc.GetString("Plugins")) that opens
            // ELeftPanelMode.Menu with MenuPanelInitParams(EMenuMode.PluginsLevel1) and the root as
            // ObjectParam.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Fills a menu page with the items of one level (param: the PluginMenuItem opened).
        /// </summary>
        public static void CreateMenu(List<MenuPanelItem> list, int level, object param)
        {
            // FILL: caller UIC/MenuPanels/GenMenuItems.cs:50 (level 0..2 from EMenuMode.PluginsLevel1..3).
            // For each sub item of param (BaseEngine.PluginMenuItem): separators set IsDiv on the
            // next item, checked items are checkable and checked, disabled ones are left out; an item
            // with sub items opens the next level (EMenuMode.PluginsLevel1 + level + 1, ObjectParam
            // the item), a leaf sends its m_ID to the engine (the platform API's plugin menu command)
            // and closes the menu. Remember param's caption for GetCurrentCaption.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The caption of the plugin menu level shown now.
        /// </summary>
        public static string GetCurrentCaption()
        {
            // FILL: caller UIC/OptionsPages/MenuPage.cs:138. The m_Caption of the PluginMenuItem
            // the last CreateMenu showed ("Plugins" for the root).
            throw new System.NotImplementedException("FILL");
        }
    }
}
