/*
 * Defines the skip-to-end timeshift action. Execute forwards TimeShiftEnd to the OSD manager only
 * when the current graph reports no recording, and gives an error beep otherwise.
 */
using CPC.Engines;
using CPC.OSD;

namespace CPC.Actions
{
    class TimeshiftEnd : BaseAction
    {
        public TimeshiftEnd()
        {
            _BindKey_OS = MyKeycode.MediaNext;
            _BindKey_User = MyKeycode.MediaSkipForward;
            _RcKey = "Skip";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_SkipForward");
        }
        public override EAction GetID()
        {
            return EAction.TimeShiftEnd;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Playback;
        }
        public override string GetECommandString()
        {
            return "PlaybackLast";
        }
        public override void Execute(string prm)
        {
            // Если идет запись, то это действие запрещено
            BaseXtvGraph gr = Main.GetCurrentGraph();
            // The null-conditional operator turns a missing graph into null, so the event is still
            // sent when there is no graph. Any non-null result blocks the jump.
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
