/*
 * Volume-up action: raises the shared raw volume by VOLUME_STEP, capped at MAX_VOLUME, and clears
 * mute.
 */
using System;
using System.Linq;
using System.Text;

using CPC.Engines;
using CPC.Actions;
using ProgDvbCommon.Actions;

namespace CPC.Actions
{
    class VolumeUp : BaseAction
    {
        public VolumeUp()
        {
            _BindKey_User = MyKeycode.VolumeUp;
            _RcKey = "VOL+";
        }

        public override string GetCaption() { return Loc.GetString("Action_VolumeUp"); }

        public override EAction GetID() { return EAction.VolumeUp; }

        public override EActionType GetActionType()
        {
            return EActionType.AudioOptions;
        }
		public override string GetECommandString()
        {
            return "VolumeUp";
        }		
        public override void Execute(string prm)
        {
            // From a level within one step of the maximum, the result stops at MAX_VOLUME. A muted
            // state ends with the press.
            int r = Audio._m.VolumeRaw + (int)Audio.VOLUME_STEP;
            r = Math.Min(r, (int)Audio.MAX_VOLUME);
			Audio._m.bMute = false;
            Audio._m.VolumeRaw = r;
        }
    }
}
