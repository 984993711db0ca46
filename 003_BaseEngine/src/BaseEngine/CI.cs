/*
 * Wraps CAM menu commands and exposes three static callback slots. Open, close and answer each
 * call the platform API's CI menu command with its own command code, the slot, a menu item index
 * and an answer text. Only open and answer pass the platform result back. Menu holds one menu
 * screen's text lines and items.
 */
using System.Collections.Generic;
using static BaseEngineCP.IEnginePlatformApi;

namespace BaseEngine
{
    public class CI
    {
        public delegate void OnUpdateMenuHandler(Menu menu);
        /// <summary>
        /// These static delegate fields are shared by the whole process and stay null until
        /// assigned, so code that invokes them needs a null check.
        /// </summary>
        public static OnUpdateMenuHandler OnUpdateMenu;

        public delegate void OnStatusTextHandler(int slot, ECamSlotStatus state, string text);
        public static OnStatusTextHandler OnStatusText;

        public delegate void OnRequestInputHandler(int slot, bool Blind, int length);
        public static OnRequestInputHandler OnRequestInput;

        public enum ECamSlotStatus
        {
            Empty = 0,
            Inserted = 1,
            OK = 2,
            Unknow = 3
        }
        public class Menu
        {
            public bool m_bIsMenu;
            public string m_Header;
            public string m_SubHeader;
            public string m_ButtomLine;
            public List<string> m_Items = new List<string>();
        }

        #region static methods
        public static bool OpenMenu(int slot)
        {
            return g_EnginePlatformApi.EnAPI_CIMenuCommand(ECIMenuCmd.OpenMenu, slot, 0, null);
        }

        public static void CloseMenu(int slot)
        {
            g_EnginePlatformApi.EnAPI_CIMenuCommand(ECIMenuCmd.CloseMenu, slot, 0, null);
        }

        public static bool Answer(int slot, int imenu, string s)
        {
            return g_EnginePlatformApi.EnAPI_CIMenuCommand(ECIMenuCmd.Answer, slot, imenu, s);
        }
        #endregion
    }
}
