/*
 * Defines the action that opens the TV channel list. It is flagged as usable without playback, and
 * Execute only delegates to the menu panel helper.
 */
using CPC.Customization;

namespace CPC.Actions
{
    class ChannelListAction : BaseAction
    {
        public ChannelListAction()
        {
            bGoodForNotPlayback = true;
            // Android gets no default user key (Unknown), and other platforms use L.
            _BindKey_User = GlobalUI.CpcPlatform == ECpcPlatform.Android ? MyKeycode.Unknown : MyKeycode.L;
            _RcKey = "ChannelList";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_ChannelList");
        }
        public override EAction GetID()
        {
            return EAction.ChannelList;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "ChannelList";
        }
        public override void Execute(string prm)
        {
            UI.MenuPanels.MenuPanelFunctions.ShowTvChannelList();
        }
    }
}
