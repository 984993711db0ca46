/*
 * Adapts an AudioProcessorSettings object to the equalizer interface the UI uses. Presets are
 * loaded into _List on first query. The entry whose name equals the localized "Eq_Disabled" text
 * is exposed under the fixed ID -100, and every other preset under its list index; SetPreset maps
 * these IDs back onto the list. Band frequencies come from a fixed table of ten, while band gains
 * and the AGC flag are read and written straight through to the settings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CPC;
using CPC.Engines;
using ProgDvbCommon;
using CommonEqPreset = BaseEngineCP.CommonEqPreset;

namespace UIC.Engines.ProgEngine
{
	class AndroidEngineEqualizer : IEqualizerImplementation
	{
		AudioProcessorSettings _Settings;
		/// <summary>
		/// Index of the preset whose name matches the localized disabled caption, or -1 when no
		/// preset has that name.
		/// </summary>
		int _DisabledPreset;

		List<EqualizerPreset> _List = new List<EqualizerPreset>();
		internal AndroidEngineEqualizer(AudioProcessorSettings s)
		{
			_Settings = s;
		}

		void LoadListIfNeed()
		{
			if (_List.Count> 0)
				return;
			string disabled = Loc.GetString("Eq_Disabled");
			ProgDvbCommon.EqualizerPreset.LoadPresets(_List, disabled, "", _Settings);

			_DisabledPreset = -1;
			for (short j = 0; j < _List.Count; ++j)
			{
				if (_List[j].m_Name == disabled)
				{
					_DisabledPreset = j;
					break;
				}
			}
		}


		public List<CommonEqPreset> GetPressets(out short currentID)
		{
			if (_List.Count == 0)
				LoadListIfNeed();
			List<CommonEqPreset> res = new List<CommonEqPreset>();
			for (short j = 0; j < _List.Count; ++j)
			{
				// Example: presets Flat, Disabled, Rock give IDs 0, -100, 2, so index 1 is
				// reachable only through -100.
				short idSource = j==_DisabledPreset?(short)-100:j;
				res.Add(new CommonEqPreset(_List[j].m_Name, idSource));
			}

			int currentPresetID = _Settings.FindPreset(_List);
			// When the settings match no preset, 0 is reported as the current ID.
			currentID =  currentPresetID>=0?res[currentPresetID].ID:(short)0;
			return res;
		}

		public void SetPreset(short id)
		{
			if (id == -100)	// disabled item
			{
				if(_DisabledPreset>=0)
					_Settings.SetPreset(_List[_DisabledPreset]);
			}
			else
				if(id>=0 && id<_List.Count)
			{
				_Settings.SetPreset(_List[id]);
			}
			// The ID is stored even when it selected no preset.
			CPC.UIOptions.EqualizerPreset = id;
		}

		public string GetCurrentPreset(out short id, string userCaption)
		{
			if (_List.Count == 0)
				LoadListIfNeed();
			// Unlike GetPressets, this gives the raw list index, with no -100 mapping; any value
			// outside the list makes the caller's caption the result.
			id = (short)_Settings.FindPreset(_List);

			if (id >= 0 && id < _List.Count)
			{
				return _List[id].m_Name;
			}
			else
			{
				return userCaption;
			}
		}

		public List<int> GetBandsFreq()
		{
			List<int> result = new List<int>();
			result.AddRange(new int[] {60, 160, 310, 600, 1000, 3000, 6000, 12000, 14000, 16000 }
			);
			return result;
		}

		public List<short> GetBandsValues(out short minValue, out short Maxvalue)
		{
			// Each gain lies in -200..200, and exactly ten bands are read, matching the ten
			// frequencies of GetBandsFreq.
			minValue = -200;
			Maxvalue = 200;

			List<short> values = new List<short>(10);
			for (int i = 0; i < 10; ++i)
			{
				values.Add((short)_Settings.GetEqBand(i));
			}
			return values;
		}
		public void SetBand(short index, short value)
		{
			_Settings.SetEqBand(index, value);
		}

		public bool IsEnabled()
		{
			return true;
		}

		public bool IsEqualizerNone()
		{
			return _Settings.IsEqNone();
		}

		public bool IsSpectrumPossible()
		{
			return true;
		}
		public bool IsAgcPossible()
		{
			return true;
		}

		public bool AgcIsEnabled()
		{
			return _Settings.bAgcEnabled;
		}
		public void AgcEnable(bool en)
		{
			_Settings.bAgcEnabled = en;
		}
	}
}
