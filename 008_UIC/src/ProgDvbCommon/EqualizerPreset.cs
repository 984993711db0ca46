/*
 * Builds the equalizer presets offered to the user. Each preset owns a band array sized
 * AudioProcessorSettings.BANDS. The constructor copies at most that many values and leaves the
 * rest at zero, so null input gives a flat preset. LoadPresets clears the caller's list and
 * refills it in a fixed order: the flat entry, the built-in presets under localized names, and
 * then, when a caption is given, the user's saved values from UIOptions.UserPresetValues.
 */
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
        /// <summary>
        /// The array is always allocated here, so m_Bands is never null, whatever the constructor
        /// receives.
        /// </summary>
        public short[] m_Bands = new short[AudioProcessorSettings.BANDS];

        public EqualizerPreset(string name, short[] bands)
        {
            m_Name = name;
            // Copies only the shorter of the two lengths. A 4-value input fills bands 0..3 and
            // leaves the rest at 0; a longer input is cut to m_Bands.Length.
            if (bands != null)
                System.Array.Copy(bands, m_Bands, System.Math.Min(bands.Length, m_Bands.Length));
        }

        /// <summary>
        /// Fills list with the presets: disabledName first (all bands flat), the built-in ones,
        /// and userCaption for the user's own bands when it is not empty.
        /// </summary>
        public static void LoadPresets(List<EqualizerPreset> list, string disabledName, string userCaption, AudioProcessorSettings settings)
        {
            // Clearing first keeps repeated calls from piling up duplicate entries in the same
            // list.
            list.Clear();
            // Index 0 is always the flat entry named by the caller, so its bands are all zero.
            list.Add(new EqualizerPreset(disabledName, null));
            // bands 60, 160, 310, 600, 1000, 3000, 6000, 12000, 14000, 16000 Hz in 0.1 dB
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Classical"), new short[] { 0, 0, 0, 0, 0, 0, -72, -72, -72, -96 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Club"), new short[] { 0, 0, 80, 56, 56, 56, 32, 0, 0, 0 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Dance"), new short[] { 96, 72, 24, 0, 0, -56, -72, -72, 0, 0 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Bass"), new short[] { 96, 96, 96, 56, 16, -40, -80, -104, -112, -112 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Treble"), new short[] { -96, -96, -96, -40, 24, 112, 160, 160, 160, 168 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Pop"), new short[] { -16, 48, 72, 80, 56, 0, -24, -24, -16, -16 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Rock"), new short[] { 80, 48, -56, -80, -32, 40, 88, 112, 112, 112 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Live"), new short[] { -48, 0, 40, 56, 56, 56, 40, 24, 24, 24 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Soft"), new short[] { 48, 16, 0, -24, 0, 40, 80, 96, 112, 120 }));
            list.Add(new EqualizerPreset(CPC.Loc.GetString("Eq_Vocal"), new short[] { -32, -48, -48, 16, 56, 56, 48, 16, 0, -32 }));
            if (!string.IsNullOrEmpty(userCaption))
            {
                // The saved values are copied with ToArray. A null list gives a flat user preset,
                // and a short list leaves the remaining bands at 0.
                List<short> user = CPC.UIOptions.UserPresetValues;
                list.Add(new EqualizerPreset(userCaption, user == null ? null : user.ToArray()));
            }
        }
    }
}
