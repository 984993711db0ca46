/*
 * Defines the sleep action, whose external command name is Hibernate. Like PowerOff, it plays the
 * error sound when any recording is active, and only otherwise puts the system to sleep.
 */
using CPC.Engines;

namespace CPC.Actions
{
    class Sleep : BaseAction
    {
        public Sleep()
        {
            _BindKey_User = MyKeycode.Sleep;
            bGoodForNotPlayback = true;
            _RcKey = "Sleep";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Sleep");
        }
        public override EAction GetID()
        {
            return EAction.Sleep;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "Hibernate";
        }
        public override void Execute(string prm)
        {
            // The check runs before sleeping, so this action cannot suspend the system while
            // Main.IsAnyRecords reports a recording.
            bool bAnyRec = Main.IsAnyRecords();
            if (bAnyRec)
                UIC.UicApi.Owner.GetUiSoundApi().PlayError();
            else
                CpcApi.Owner.System_Sleep();
        }
    }
}
