/*
 * Defines the power-off action. While any recording is active, it plays the UI error sound and
 * does not shut down. Otherwise it asks the platform owner to power off.
 */
using CPC.Engines;

namespace CPC.Actions
{
    class PowerOff : BaseAction
    {
        public PowerOff()
        {
            _BindKey_User = MyKeycode.Power;
            bGoodForNotPlayback = true;
            _RcKey = "Power Off";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_PowerOff");
        }
        public override EAction GetID()
        {
            return EAction.PowerOff;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "PowerOff";
        }
        public override void Execute(string prm)
        {
            // The recording check runs first, so this action never powers off while
            // Main.IsAnyRecords reports a recording.
            bool bAnyRec = Main.IsAnyRecords();
            if (bAnyRec)
                UIC.UicApi.Owner.GetUiSoundApi().PlayError();
            else
                CpcApi.Owner.System_PowerOff();
        }
    }
}
