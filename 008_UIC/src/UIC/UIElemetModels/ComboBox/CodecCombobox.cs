/*
 * Combo box for picking a codec of one type from the engine platform's list. The constructor asks
 * the platform for the codecs of that type, keyed by ID with captions as values, and remembers the
 * current codec's caption. The UI works only with captions. FindCurrentID maps the chosen caption
 * back to an ID, both for OnOK and for the properties button.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.Engines;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class CodecCombobox : BaseModel
	{
		protected Dictionary<string, string> _CodecsList = new Dictionary<string, string>();

		private string _Caption;
		private string _ToolTip;
		private string _CurrentID;
		private string _CurrentCodecCaption;
		WinCodec _Codec;

		public CodecCombobox(LeftMenuPageModelContext context, WinCodec codec, string caption, string tooltip="") : base(context)
		{
			_Caption = caption;
			_ToolTip = tooltip;
			_Codec = codec;
            
			try
			{
				
				UIC.Engines.ProgEngine.EnginePlatformApi platform = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
				if (platform != null)
				{
					// Fills _CodecsList with ID-to-caption pairs and returns the current codec's
					// ID. Any exception here is swallowed, so the combo shows whatever was loaded
					// before it.
					_CurrentID = platform.EnAPI_EnumCodecs(_Codec.Type, _CodecsList);
					_CodecsList.TryGetValue(_CurrentID, out _CurrentCodecCaption);
				}
				else
					_CurrentID = "";
			}
            catch { }
            CreateView(context);
            SetMinWidthID(ESetMinWidthIDParam.TextBoxLongWidth);

			// Demultiplexor and renderer types get no properties button; every other codec type
			// does.
			if (_Codec.Type != WinCodec.Demultiplexor.Type &&
				_Codec.Type != WinCodec.AudioRenderer.Type && _Codec.Type != WinCodec.AudioAC3Renderer.Type &&
				_Codec.Type != WinCodec.VideoRenderer.Type)
			{
				CreatePropertiesButton(new CPC.CpcApi.SimpleHandler(() =>
				{
					
					UIC.Engines.ProgEngine.EnginePlatformApi platform = UIC.UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
					if (platform != null)
					{
						string dispname = FindCurrentID();
						if (platform.EnAPI_ShowCodecProperties(false, GetValueFromUI(), dispname))
						{
						}
					}
				}));
			}
		}

		public override void OnOK()
		{
			_Codec.ID = FindCurrentID();
		}

		/// <summary>
		/// Returns the first ID whose caption equals the shown text, or an empty string when
		/// nothing matches.
		/// </summary>
		private string FindCurrentID()
		{
			string cpc = GetValueFromUI();
			foreach (var k in _CodecsList)
			{
				if (k.Value == cpc)
				{
					return k.Key;
				}
			}
            return "";
		}

		public bool IsChanged()
		{
			return (GetValueFromUI() != _CurrentCodecCaption);
		}
		
		protected override string GetValue()
		{
			return _CurrentCodecCaption;
		}

		protected override string GetValueName()
		{
			return "Options_" + _Codec.Type;
		}

		protected override string GetCaption()
		{
			return _Caption;
		}

		protected override string GetToolTip()
		{
			return _ToolTip;
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			// Marks the current entry by the text in the UI rather than by currentValue. If
			// several captions match, current ends on the last one.
			string cur = GetValueFromUI();
			foreach (KeyValuePair<string, string> pair in _CodecsList)
			{
				list.Add(pair.Value);
				if (cur == pair.Value)
					current = list.Count - 1;
			}
		}
	}
}
