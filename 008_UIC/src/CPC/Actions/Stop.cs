/*
 * Defines the stop action. When a channel is current, it sets the channel with stop parameters. If
 * the left panel shows that channel's context menu, it then replaces the menu with the TV channel
 * list.
 */
using CPC.Customization;
using CPC.Engines;
using CPC.OSD;
using CPC.UI;

namespace CPC.Actions
{
    class Stop : BaseAction
    {
        public Stop()
        {
            // Non-Android platforms bind Space as the user key here.
            _BindKey_User = GlobalUI.CpcPlatform == ECpcPlatform.Android ? MyKeycode.MediaStop : MyKeycode.Space;
            _RcKey = "Stop";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Stop");
        }
        public override EAction GetID()
        {
            return EAction.Stop;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Playback;
        }
        public override string GetECommandString()
        {
            return "Stop";
        }
        public override void Execute(string prm)
        {
            // Without a current channel there is nothing to stop, so the action does nothing.
            if (Main.GetCurrentChannel() != null)
            {
                Main.SetCurrentChannel(SetChannelParams.ParamsForStop());

                UI.IUIMainApi ISS = CpcApi.UICOwner.GetMainActivityApi();
                // After stopping, a left panel in Menu mode showing the channel context submenu is
                // replaced by the TV channel list. Other panel modes are left as they are.
                if (ISS.IUIMainApi_GetMenuMode() == UI.ELeftPanelMode.Menu &&
                    ISS.IUIMainApi_GetMenuSubMode() == UI.EMenuMode.ChannelContext)
                {
                    UI.MenuPanels.MenuPanelFunctions.ShowTvChannelList();
                }
            }
        }
    }
}
