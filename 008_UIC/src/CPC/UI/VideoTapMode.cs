/*
 * Handles taps and long presses on the video area and keeps two control options, persisted in the
 * Controls section of the ini. DoNextMode combines whether the left menu is open with the OSD tap
 * state into one EVideoTapMode, then steps to the next display. With the first-tap option on, a
 * tap cycles from the empty screen to the channel list, then OSD, then a clear screen. With it
 * off, the cycle goes from OSD to the channel list, then a clear screen.
 */
using CPC;
using CPC.Customization;
using CPC.Actions;
using CPC.Engines;

namespace CPC.UI
{
    public class VideoTapMode
    {
        static bool _bChannelListOnFirstTap;

        public enum EVideoTapMode
        {
            None,
            OnlyOSD,
            OnlyMenu,
            MenuAndOSD,
        }

        public enum EVideoTapModeOSD
        {
            None,
            OSD,
            OsdError,
        }

        /// <summary>
        /// ContextMenu applies until LoadSettings reads the stored or customized value.
        /// </summary>
        static EAction _LongPressAction = EAction.ContextMenu;

        public static EAction LongPressAction
        {
            set
            {
                _LongPressAction = value;
                UIOptions.Ini.WriteInt("Controls", "LongPressAction", (int)_LongPressAction);
            }
            get
            {
                return _LongPressAction;
            }
        }

        public static bool bChannelListOnFirstTap
        {
            set
            {
                _bChannelListOnFirstTap = value;
                UIOptions.Ini.WriteBool("Controls", "ChannelListOnFirstTap", _bChannelListOnFirstTap);
            }

            get
            {
                return _bChannelListOnFirstTap;
            }
        }


        /// <summary>
        /// Defaults come from the customization when the ini has no value.
        /// </summary>
        public static void LoadSettings()
        {
            _bChannelListOnFirstTap = UIOptions.Ini.ReadBool("Controls", "ChannelListOnFirstTap", Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.ChannelListOnFirstTap));
            _LongPressAction = (EAction)UIOptions.Ini.ReadInt("Controls", "LongPressAction", (int)Manager.Current.GetDefault_LongPressOnTVAction());
        }

        /// <summary>
        /// Notifies LongPressManager first, then runs the configured action.
        /// </summary>
        public static void DoLongPressAction()
        {
            LongPressManager.OnLongPressProcess();
            ActionsManager._m.Execute(_LongPressAction);
        }

        public static void DoNextMode()
        {
            IUIMainApi ma = CpcApi.UICOwner.GetMainActivityApi();
            EVideoTapMode mode;
            // Only the open or closed state of the left panel is read here; the OSD state is
            // folded in below.
            mode = LeftPanelMode.IsNone(ma.IUIMainApi_GetMenuMode()) ? EVideoTapMode.None : EVideoTapMode.OnlyMenu;

            EVideoTapModeOSD osd = OSD.BaseOSDManager._mBase.GetCurrentTapMode();

            if (bChannelListOnFirstTap)
            {
                // In this branch only OSD counts as shown; OsdError is treated like no OSD.
                if (osd == EVideoTapModeOSD.OSD)
                {
                    if (mode == EVideoTapMode.OnlyMenu)
                        mode = EVideoTapMode.MenuAndOSD;
                    else
                        mode = EVideoTapMode.OnlyOSD;
                }

                // An empty screen opens the channel list. An open menu without OSD is closed and
                // OSD turned on. Any state with OSD closes the menu and hides OSD.
                switch (mode)
                {
                    case EVideoTapMode.None:
                        CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
                        break;

                    case EVideoTapMode.OnlyMenu:
                        ma.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, null); 
                        OSD.BaseOSDManager._mBase.SwitchTapMode(EVideoTapModeOSD.OSD);
                        break;

                    default:
                        ma.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, null); 
                        OSD.BaseOSDManager._mBase.SwitchTapMode(EVideoTapModeOSD.None);
                        break;
                }
            }
            else
            {
                // Here OsdError also counts as shown.
                if (osd != EVideoTapModeOSD.None)
                {
                    if (mode == EVideoTapMode.OnlyMenu)
                        mode = EVideoTapMode.MenuAndOSD;
                    else
                        mode = EVideoTapMode.OnlyOSD;
                }

                // An empty screen shows OSD, and OSD alone opens the channel list. An open menu is
                // closed and OSD hidden as well.
                switch (mode)
                {
                    case EVideoTapMode.None:
                        OSD.BaseOSDManager._mBase.SwitchTapMode(EVideoTapModeOSD.OSD);
                        break;

                    case EVideoTapMode.OnlyOSD:
                        CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
                        break;

                    default:
                        // With an external player only the menu is closed, and the OSD tap state
                        // is left as it is.
                        if (Main.IsExternalPlayer)
                        {
                            ma.IUIMainApi_SwitchMode(  ELeftPanelMode.None,  EVideoPanelMode.NoChange, null);
                        }
                        else
                        {
                            ma.IUIMainApi_SwitchMode(  ELeftPanelMode.None, EVideoPanelMode.NoChange, null);
                            OSD.BaseOSDManager._mBase.SwitchTapMode(EVideoTapModeOSD.None);
                        }
                        break;
                }
            }
        }
    }
}
