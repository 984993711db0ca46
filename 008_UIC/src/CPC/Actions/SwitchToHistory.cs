/*
 * Defines the action that shows the channel history list in the left panel. The video panel mode
 * is left unchanged, the action has no default key, and it works without playback.
 */
namespace CPC.Actions
{
    class SwitchToHistory : BaseAction
    {
        public SwitchToHistory()
        {
            bGoodForNotPlayback = true;
            _BindKey_User = MyKeycode.Unknown;
        }
        public override string GetCaption()
        {
            return Loc.GetString("History");
        }
        public override EAction GetID()
        {
            return EAction.History;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "SwitchToHistory";
        }

        public override void Execute(string prm)
        {
            CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(
                 UI.ELeftPanelMode.ChannelList_History,
                 UI.EVideoPanelMode.NoChange,
                 null
                );
        }
    }

}
