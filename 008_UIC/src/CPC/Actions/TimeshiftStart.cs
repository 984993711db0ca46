using CPC.Engines;
using CPC.OSD;

namespace CPC.Actions
{
    /// <summary>
    /// Defines the jump-to-start timeshift action. Execute sends TimeShiftStart to the OSD manager
    /// unless the current graph reports a recording, and then gives an error beep instead.
    /// </summary>
    class TimeshiftStart : BaseAction
    {
        public TimeshiftStart()
        {
            _BindKey_User = MyKeycode.MediaPrevious;
            // The second assignment overwrites the first, so MediaSkipBackward is the user key
            // that remains. No OS key is set.
            _BindKey_User = MyKeycode.MediaSkipBackward;
            _RcKey = "Replay";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_SkipBackward");
        }
        public override EAction GetID()
        {
            return EAction.TimeShiftStart;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Playback;
        }
        public override string GetECommandString()
        {
            return "PlaybackFirst";
        }
        public override void Execute(string prm)
        {
            // Если идет запись, то это действие запрещено
            BaseXtvGraph gr = Main.GetCurrentGraph();
            // As in the other timeshift actions, a missing graph counts as "no recording", and
            // only a non-null result stops the jump.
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
