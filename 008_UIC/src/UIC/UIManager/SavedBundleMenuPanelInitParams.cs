/*
 * Saves the left panel mode in the bundle and restores it later. The init params object is kept in
 * a static field, so it lives only as long as the process and not in the bundle. For Menu mode,
 * the menu mode is also saved as an int.
 */
using CPC;
using UIC.UIElemetModels;
using UI = CPC.UI;

namespace UIC.UIManager
{
    class SavedBundleMenuPanelInitParams
    {
        static CPC.UI.MenuPanelInitParams _SavedInitPeram;
        public static void SaveInstanceState(MyBundle state, CPC.UI.ELeftPanelMode MenuPanelMode, CPC.UI.MenuPanelInitParams p)
        {
            state.PutInt("MenuPanelMode", (int)MenuPanelMode);
            // A null p leaves the object kept from an earlier save in place.
            if (p != null)
            {
                _SavedInitPeram = p;
                if (MenuPanelMode == UI.ELeftPanelMode.Menu)
                {
                    state.PutInt("MenuMode",(int) p.MenuMode);
                }
            }
        }
        /// <summary>
        /// The mode defaults to ChannelList_TvRadio when the bundle has none. For Menu mode, the
        /// MenuMode of the object returned in imps is overwritten from the bundle, with 1 as the
        /// default.
        /// </summary>
        public static UI.ELeftPanelMode RestoreInstanceState(MyBundle state, ref CPC.UI.MenuPanelInitParams imps)
        {
            UI.ELeftPanelMode MenuPanelMode = (UI.ELeftPanelMode)state.GetInt("MenuPanelMode", (int)UI.ELeftPanelMode.ChannelList_TvRadio);
            
             if (_SavedInitPeram != null) imps = _SavedInitPeram;

             if (MenuPanelMode == UI.ELeftPanelMode.Menu)
             {
                 imps.MenuMode = (UI.EMenuMode)state.GetInt("MenuMode", 1);
             }

            return MenuPanelMode;
        }
    }
}
