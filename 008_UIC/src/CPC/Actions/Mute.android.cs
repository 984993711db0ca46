/*
 * Mute action, an audio option bound to VolumeMute for the user and MicMute on the OS side, that
 * toggles the shared Audio mute flag.
 */
using System.Text;

using CPC.Engines;
using CPC.Actions;
using ProgDvbCommon.Actions;

namespace CPC.Actions
{
    class Mute : BaseAction
    {
        public Mute()
        {
            _BindKey_OS = MyKeycode.MicMute;

            _BindKey_User = MyKeycode.VolumeMute;
            _RcKey = "Mute";
        }

        public override string GetCaption() { return Loc.GetString("Action_Mute"); }

        public override EAction GetID() { return EAction.Mute; }

        public override EActionType GetActionType()
        {
            return EActionType.AudioOptions;
        }
        public override string GetECommandString()
        {
            return "Mute";
        }
        public override void Execute(string prm)
        {
			// Only the flag flips and the volume level is kept; the volume actions clear the flag.
			Audio._m.bMute = !Audio._m.bMute;
        }
    }
}
