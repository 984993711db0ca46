/*
 * Defines the rewind timeshift action. Execute sends TimeShiftLeft to the OSD manager's timeshift
 * handler unless the current graph reports a recording, in which case it gives an error beep.
 */
using CPC.Engines;
using CPC.OSD;

namespace CPC.Actions
{
    class TimeshiftLeft : BaseAction
    {
        public TimeshiftLeft()
        {
            _BindKey_User = MyKeycode.MediaStepBackward;
            _BindKey_OS = MyKeycode.MediaRewind;
            _RcKey = "Rewind";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Previous");
        }
        public override EAction GetID()
        {
            return EAction.TimeShiftLeft;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Playback;
        }
        public override string GetECommandString()
        {
            return "PlaybackPrev";
        }

        public override void Execute(string prm)
        {
            // Если идет запись, то это действие запрещено
            BaseXtvGraph gr = Main.GetCurrentGraph();
            // With no current graph, rid is null and the rewind event is sent. A non-null value
            // from IsAnyRecordingInGraph leads to the error beep.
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
