/*
 * Defines the fast-forward timeshift action. Execute passes TimeShiftRight to the OSD manager's
 * timeshift handler when the current graph has no recording, and gives an error beep when it does.
 */
using CPC.Engines;
using CPC.OSD;

namespace CPC.Actions
{
    class TimeshiftRight : BaseAction
    {
        public TimeshiftRight()
        {
            _BindKey_User = MyKeycode.MediaStepForward;
            _BindKey_OS = MyKeycode.MediaFastForward;
            _RcKey = "Forward";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Next");
        }
        public override EAction GetID()
        {
            return EAction.TimeShiftRight;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Playback;
        }
        public override string GetECommandString()
        {
            return "PlaybackNext";
        }
        public override void Execute(string prm)
        {
            // Если идет запись, то это действие запрещено
            BaseXtvGraph gr = Main.GetCurrentGraph();
            // A null graph yields null through the null-conditional operator and so counts as "no
            // recording". The step is blocked only by a non-null result from
            // IsAnyRecordingInGraph.
            var rid = gr?.IsAnyRecordingInGraph();

            if (rid == null)
            {
                BaseOSDManager._mBase.OnTimeshiftEvent(false, GetID());
            }
            else
            {
                CpcApi.Owner.Beep_Error();
            }
        }
    }
}
