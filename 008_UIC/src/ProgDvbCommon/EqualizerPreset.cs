using System.Collections.Generic;
using CPC.Engines;

namespace ProgDvbCommon
{
    /// <summary>
    /// A named setting of the ten equalizer bands (-200..200 each).
    /// </summary>
    public class EqualizerPreset
    {
        public string m_Name;
        public short[] m_Bands = new short[10];

        public EqualizerPreset(string name, short[] bands)
        {
            m_Name = name;
            if (bands != null)
                System.Array.Copy(bands, m_Bands, System.Math.Min(bands.Length, m_Bands.Length));
        }

        /// <summary>
        /// Fills list with the presets: disabledName first (all bands flat), the built-in ones,
        /// and userCaption for the user's own bands when it is not empty.
        /// </summary>
        public static void LoadPresets(List<EqualizerPreset> list, string disabledName, string userCaption, AudioProcessorSettings settings)
        {
            // FILL: caller Engines/ProgEngine/AndroidEngineEqualizer.cs:31 (userCaption ""). Add
            // new EqualizerPreset(disabledName, all 0) first, then the usual presets of a ten band
            // equalizer (60..16000 Hz, see AndroidEngineEqualizer.GetBandsFreq) with localized names
            // (CPC.Loc.GetString("Eq_Rock") and the like: Classical, Club, Dance, Bass, Treble, Pop,
            // Rock, Live, Soft, Vocal), and with a non-empty userCaption a preset of the user's saved
            // bands (CPC.UIOptions user preset values).
            throw new System.NotImplementedException("FILL");
        }
    }
}
