/*
 * Volume-down action plus a percentage-based volume adjuster. Both clamp the raw volume, clear
 * mute and write the result back to the shared Audio instance.
 */
using System;
using System.Linq;
using System.Text;


using CPC;
using CPC.Actions;
using CPC.Engines;
using CPC.UI;
using CPC.Customization;
using ProgDvbCommon.Actions;

namespace CPC.Actions
{
    public class VolumeDown : BaseAction
    {
        public VolumeDown()
        {
            _BindKey_User = MyKeycode.VolumeDown;
            _RcKey = "VOL-";
        }

        public override string GetCaption() { return Loc.GetString("Action_VolumeDown"); }

        public override EAction GetID() { return EAction.VolumeDown; }

        public override EActionType GetActionType()
        {
            return EActionType.AudioOptions;
        }
		public override string GetECommandString()
        {
            return "VolumeDown";
        }

        public override void Execute(string prm)
        {
			// Lowers the volume by VOLUME_STEP, clamped at 0, and clears mute, so the new level is
			// heard at once.
			int r = Audio._m.VolumeRaw;
            r = r - (int)Audio.VOLUME_STEP;
            r = Math.Max(r, 0);
			Audio._m.bMute = false;
            Audio._m.VolumeRaw = r;
        }
        public static bool AddDeltaVolume100(float delta)
        {
            if (Audio._m == null) return false;
            // delta is a percentage of MAX_VOLUME, truncated toward zero. A product under 1 in
            // size, such as 0.7, would give 0, so it becomes a step of 1 in the sign of delta. The
            // result is clamped to 0..MAX_VOLUME, and false is returned only when there is no
            // Audio instance.
            int r = (int)(Audio.MAX_VOLUME * delta / 100);
            if (r == 0)
            {
                if (delta < 0) r = -1; else r = 1;
            }
            r = Audio._m.VolumeRaw + r;
            r = Math.Max(0, r);
            r = Math.Min(r, (int)Audio.MAX_VOLUME);
            Audio._m.bMute = false;
            Audio._m.VolumeRaw = r;
            return true;
        }
    }
}
