/*
 * Defines the exit action. It has no default user key and runs even without playback. Execute asks
 * the UI owner to show the close dialog instead of ending the program itself.
 */
namespace CPC.Actions
{
    /// <summary>
    /// Выход из программы
    /// </summary>
    class Exit : BaseAction
    {
        public Exit()
        {
            _BindKey_User = MyKeycode.Unknown;
            _RcKey = "Exit";
            bGoodForNotPlayback = true;
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Exit");
        }
        public override EAction GetID()
        {
            return EAction.Exit;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "Exit";
        }
        public override void Execute(string prm)
        {
            CpcApi.UICOwner.CloseDialog_Show();
        }
    }
}
