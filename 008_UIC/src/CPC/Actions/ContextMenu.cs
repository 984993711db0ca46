/*
 * Defines the action that opens the main context menu. It has platform-specific key bindings and a
 * key check that is wider than the base one, and Execute asks the main activity API to show the
 * menu.
 */
using CPC.Customization;

namespace CPC.Actions
{
    class ContextMenu : BaseAction
    {
        public ContextMenu()
        {
            bGoodForNotPlayback = true;
            // Android binds only the Menu key as the user key. Other platforms also bind the right
            // mouse button as the OS key and O as the user key.
            if (GlobalUI.CpcPlatform == ECpcPlatform.Android)
            {
                _BindKey_User = MyKeycode.Menu;
            }
            else
            {
                _BindKey_OS = MyKeycode.RightButton;
                _BindKey_User = MyKeycode.O;
            }
            _RcKey = "Main";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Menu");
        }
        public override EAction GetID()
        {
            return EAction.ContextMenu;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "ShowOSDMainMenu";
        }
        public override bool IsGoodKeyCode(MyKeycode key)
        {
            // A key that the base check rejects can still match here if MyKeycodes.IsMenuKey
            // accepts it, so the two checks are combined with OR rather than AND.
            if (base.IsGoodKeyCode(key))
                return true;

            if (MyKeycodes.IsMenuKey(key))
                return true;

            return false;
        }

        public override void Execute(string prm)
        {
            CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_DoContextMenu();
        }
    }
}
