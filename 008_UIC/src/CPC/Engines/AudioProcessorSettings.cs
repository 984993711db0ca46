using System;
using System.Collections.Generic;
using BaseEngine;
using Tools;

namespace CPC.Engines
{
    /// <summary>
    /// The engine's audio processor: ten equalizer bands and the automatic gain control, kept
    /// in the [AudioProcessor] section of the options and sent to the graph on every change.
    /// </summary>
    public class AudioProcessorSettings
    {
        const string Section = "AudioProcessor";
        public const int BANDS = 10;

        short[] _Bands = new short[BANDS];
        bool _bAgcEnabled = false;
        bool _bAgcFirstPeriud = false;
        TimeSpan _AgcPeriod = TimeSpan.FromSeconds(5);
        NetIniFile _Ini = null;
        IAudioProcessorParams _Target = null;

        /// <summary>
        /// Reads the settings; section null is the default section.
        /// </summary>
        public void Load(NetIniFile ini, string section)
        {
            _Ini = ini;
            string s = section ?? Section;
            for (int i = 0; i < BANDS; i++)
                _Bands[i] = (short)ini.ReadInt(s, "Band" + i.ToString(), 0);
            _bAgcEnabled = ini.ReadBool(s, "Agc", false);
            _bAgcFirstPeriud = ini.ReadBool(s, "AgcFirstPeriod", false);
            _AgcPeriod = TimeSpan.FromMilliseconds(ini.ReadInt(s, "AgcPeriodMS", 5000));
        }

        void Save()
        {
            if (_Ini == null)
                return;
            for (int i = 0; i < BANDS; i++)
                _Ini.WriteInt(Section, "Band" + i.ToString(), _Bands[i]);
            _Ini.WriteBool(Section, "Agc", _bAgcEnabled);
            _Ini.WriteBool(Section, "AgcFirstPeriod", _bAgcFirstPeriud);
            _Ini.WriteInt(Section, "AgcPeriodMS", (int)_AgcPeriod.TotalMilliseconds);
        }

        /// <summary>
        /// The graph the settings go to (the engine's current graph).
        /// </summary>
        public void SetIAudioProcessorParams(IAudioProcessorParams p)
        {
            _Target = p;
        }

        /// <summary>
        /// The engine started: it gets every setting.
        /// </summary>
        public void AfterStartEngine()
        {
            ApplyBands();
            ApplySettings();
        }

        void ApplyBands()
        {
            if (_Target == null)
                return;
            int[] b = new int[BANDS];
            for (int i = 0; i < BANDS; i++)
                b[i] = _Bands[i];
            _Target.ApParams_SetBands(0, b);
        }

        void ApplySettings()
        {
            if (_Target != null)
                _Target.ApParams_SetSettings(!IsEqNone(), _bAgcEnabled, (int)_AgcPeriod.TotalMilliseconds, _bAgcFirstPeriud);
        }

        public short GetEqBand(int index)
        {
            return (index >= 0 && index < BANDS) ? _Bands[index] : (short)0;
        }

        public void SetEqBand(short index, short value)
        {
            if (index < 0 || index >= BANDS)
                return;
            _Bands[index] = value;
            Save();
            ApplyBands();
            ApplySettings();
        }

        /// <summary>
        /// All bands are flat (the equalizer does nothing).
        /// </summary>
        public bool IsEqNone()
        {
            foreach (short b in _Bands)
            {
                if (b != 0)
                    return false;
            }
            return true;
        }

        public void SetPreset(ProgDvbCommon.EqualizerPreset p)
        {
            if (p == null)
                return;
            Array.Copy(p.m_Bands, _Bands, BANDS);
            Save();
            ApplyBands();
            ApplySettings();
        }

        /// <summary>
        /// The index of the preset with exactly the current bands; -1 when none has them.
        /// </summary>
        public int FindPreset(List<ProgDvbCommon.EqualizerPreset> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                bool same = true;
                for (int j = 0; j < BANDS && same; j++)
                    same = list[i].m_Bands[j] == _Bands[j];
                if (same)
                    return i;
            }
            return -1;
        }

        public bool bAgcEnabled
        {
            get { return _bAgcEnabled; }
            set
            {
                _bAgcEnabled = value;
                Save();
                ApplySettings();
            }
        }

        /// <summary>
        /// firstPeriod: the gain is measured once at the start of a channel only.
        /// </summary>
        public void GetAgcSettings(out bool firstPeriod, out TimeSpan period)
        {
            firstPeriod = _bAgcFirstPeriud;
            period = _AgcPeriod;
        }

        public void SetAgcSettings(bool firstPeriod, TimeSpan period)
        {
            _bAgcFirstPeriud = firstPeriod;
            _AgcPeriod = period;
            Save();
            ApplySettings();
        }
    }
}
