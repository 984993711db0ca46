/*
 * Declares a static hook that takes a teletext languages menu item list.
 */
using CPC;
using System.Collections.Generic;
using CPC.UI.MenuPanels;

namespace UIC.Teletext
{
    class TeletextMenu
    {
        static internal void CreateTeletextLanguagesMenu(List<MenuPanelItem> list)
        {
        }
    }
}
