using System;

namespace CPC.Engines
{
    /// <summary>
    /// Volume (0..MAX_VOLUME) and mute of the playback, kept in the options (UIOptions.Volume and
    /// Mute) and applied to the current graph. Changes made by the user raise the events the OSD
    /// shows the volume bar on.
    /// </summary>
    public class Audio
    {
        public static Audio _m = new Audio();

        public static float MAX_VOLUME = 100;
        public static float VOLUME_STEP = 5;

        public delegate void ManualChangingHandler();
        public event ManualChangingHandler VolumeManualChanging;
        public event ManualChangingHandler MuteManualChanging;

        /// <summary>
        /// The volume, 0..MAX_VOLUME. An unset volume (-1 in the options) reads as the owner's
        /// default, else full volume.
        /// </summary>
        public int VolumeRaw
        {
            get
            {
                int v = UIOptions.Volume;
                if (v < 0)
                {
                    int d = CpcEnginesManager.Owner == null ? -1 : CpcEnginesManager.Owner.GetDefaultVolume();
                    v = d < 0 ? (int)MAX_VOLUME : d;
                }
                return Math.Min(v, (int)MAX_VOLUME);
            }
            set
            {
                int v = Math.Max(0, Math.Min(value, (int)MAX_VOLUME));
                UIOptions.Volume = v;
                UpdateVolume();
                ManualChangingHandler ev = VolumeManualChanging;
                if (ev != null)
                    ev();
            }
        }

        public bool bMute
        {
            get { return UIOptions.Mute; }
            set
            {
                bool changed = UIOptions.Mute != value;
                UIOptions.Mute = value;
                UpdateVolume();
                if (changed)
                {
                    ManualChangingHandler ev = MuteManualChanging;
                    if (ev != null)
                        ev();
                }
            }
        }

        /// <summary>
        /// Applies the volume and mute to the current graph: the linear level (0..1) and a
        /// logarithmic one for players that take a perceived loudness.
        /// </summary>
        public void UpdateVolume()
        {
            BaseXtvGraph g = Main.GetCurrentGraph();
            if (g == null)
                return;
            float line = bMute ? 0 : VolumeRaw / MAX_VOLUME;
            float log = 0;
            if (line > 0)
                log = (float)(1 - Math.Log(MAX_VOLUME + 1 - VolumeRaw) / Math.Log(MAX_VOLUME + 1));
            g.XtvGraph_SetVolume(log, line);
        }
    }
}
