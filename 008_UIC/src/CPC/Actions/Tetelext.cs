/*
 * Defines the teletext action, which toggles between the teletext view and normal video. The key
 * is accepted only when there is a current channel with a positive teletext PID. Unlike the other
 * actions here, it calls MainUIManager._m directly instead of going through CpcApi.UICOwner.
 */
using CPC.Customization;
using CPC.Engines;

namespace CPC.Actions
{
    class Tetelext : BaseAction
    {
        public Tetelext()
        {
            _BindKey_User = GlobalUI.CpcPlatform == ECpcPlatform.Android ? MyKeycode.TvTeletext : MyKeycode.T;
            bGoodForNotPlayback = true;
            _RcKey = "Teletext";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Teletext");
        }
        public override EAction GetID()
        {
            return EAction.Teletext;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "Teletext";
        }
        public override bool IsGoodKeyCode(MyKeycode key)
        {
            if (!base.IsGoodKeyCode(key))
                return false;

            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch == null)
                return false;

            // A teletext PID of zero or below rejects the key, as does a missing current channel.
            if (ch.GetTeletextPid() <= 0)
                return false;

            return true;
        }
        public override void Execute(string prm)
        {
            // If teletext is already showing, the left panel is closed and the video panel returns
            // to Video2. Otherwise the teletext menu and the teletext view are opened together.
            if (UIC.UIManager.MainUIManager._m.IUIMainApi_VideoPanel_GetMode()
                == UI.EVideoPanelMode.Teletext)
            {
                UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(UI.ELeftPanelMode.None,
                    UI.EVideoPanelMode.Video2,
                    new UI.MenuPanelInitParams());
            }
            else
            {
                UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(UI.ELeftPanelMode.TeletextMenu,
                    UI.EVideoPanelMode.Teletext,
                    new UI.MenuPanelInitParams());
            }
        }
    }
}
