/*
 * Defines the action that shows or hides the channel info overlay. IsGoodKeyCode accepts a key
 * only when the base check passes and the video panel is in Video2 mode. Execute reads the OSD
 * manager's tap mode and either opens the info panel or hides the OSD.
 */
using CPC.Customization;

namespace CPC.Actions
{
    class ChannelInfo : BaseAction
    {
        public ChannelInfo()
        {
            _BindKey_OS = MyKeycode.Info;
            _BindKey_User = GlobalUI.CpcPlatform == ECpcPlatform.Android ? MyKeycode.Notification : MyKeycode.I;
            _RcKey = "Info";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_ChannelInfo");
        }
        public override EAction GetID()
        {
            return EAction.ChannelInfo;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "ChannelInfo";
        }
        public override bool IsGoodKeyCode(MyKeycode key)
        {
            if (!base.IsGoodKeyCode(key))
                return false;

            // A key pressed in any panel mode other than Video2 is rejected, even when the base
            // check accepted it.
            if (CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_VideoPanel_GetMode()
                   != UI.EVideoPanelMode.Video2)
                return false;

            return true;
        }
        public override void Execute(string prm)
        {
            var sm = OSD.BaseOSDManager._mBase.GetCurrentTapMode();

            // With no OSD shown, the info panel is opened. With the OSD shown, it is hidden by
            // switching the tap mode to None. Any other tap mode is left unchanged.
            switch (sm)
            {
                case UI.VideoTapMode.EVideoTapModeOSD.None:
                    OSD.BaseOSDManager._mBase.OnManualShowInfoPanel(EAction.None);
                    break;
                case UI.VideoTapMode.EVideoTapModeOSD.OSD:
                    OSD.BaseOSDManager._mBase.SwitchTapMode(UI.VideoTapMode.EVideoTapModeOSD.None);
                    break;
            }
        }
    }
}
