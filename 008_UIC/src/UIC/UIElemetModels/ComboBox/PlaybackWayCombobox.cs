/*
 * Combo box choosing the playback way for one PlaybackWay setting. The popup lists the way's
 * possible modes by caption, followed by codec names from the engine service. Picking a codec name
 * means the MediaCodec way with that codec. OnOK writes the choice into the shared PlaybackWay
 * object and sets bIsChanged when the way or codec differs from before.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.Engines;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class PlaybackWayCombobox : BaseModel
	{
		protected CPC.Engines.ProgEngine.PlaybackWay.EWay[] _Modes;
		protected List<string> _CodecList;
		public bool bIsChanged = false;

		private string _Caption;
		private string _ToolTip;
		private CPC.Engines.ProgEngine.PlaybackWay _Way;

		public PlaybackWayCombobox(LeftMenuPageModelContext context, CPC.Engines.ProgEngine.PlaybackWay way, string caption, string tooltip = "") : base(context)
		{
			_Caption = caption;
			_ToolTip = tooltip;
			try
			{
				_Way = way;
                _Modes = _Way.GetPossibilityList().ToArray();
			}
            catch { }
            _CodecList = UicApi.Owner.GetAdcEngines().GetCodecList(_Way.ID, true);
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
		}

		public override void OnOK()
		{
			string nm = GetValueFromUI();
			// Codec names are checked first, so a codec whose name equals a mode caption is taken
			// as a codec.
			if (_CodecList != null && _CodecList.IndexOf(nm) >= 0)
			{
				// For example, if the way is already MediaCodec with codec A and the user picks
				// codec B, bIsChanged becomes true; picking A again gives false.
				bIsChanged = (_Way.Way != CPC.Engines.ProgEngine.PlaybackWay.EWay.MediaCodec || _Way.CodecName != nm);
				_Way.Way = CPC.Engines.ProgEngine.PlaybackWay.EWay.MediaCodec;
				_Way.CodecName = nm;
			}
			else
			{
                // Text that matches no mode and no codec leaves both the way and bIsChanged
                // untouched.
                foreach (var m in _Modes)
                {
                	if (CPC.Engines.PlaybackModesConsts.GetPlaybackWayCaption(m) == nm)
                	{
						bIsChanged = (_Way.Way != m);
                        _Way.Way = m;
                        break;
                	}
                }
			}
		}

		protected override string GetValue()
		{
			if (_Way.Way == CPC.Engines.ProgEngine.PlaybackWay.EWay.MediaCodec)
			{
				return _Way.CodecName;
			}
			else
			{
				return CPC.Engines.PlaybackModesConsts.GetPlaybackWayCaption(_Way.Way);
			}
		}

		protected override string GetValueName()
		{
			return "Options_" + _Way.ID.ToString();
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
            foreach (var m in _Modes)
            {
				string c = CPC.Engines.PlaybackModesConsts.GetPlaybackWayCaption(m);
                if (c == currentValue) current = list.Count;
                list.Add(c);
            }
			if (_CodecList != null)
			{
                foreach (var item in _CodecList)
                {
					// Codec entries are marked current only while the stored way is MediaCodec.
					// They are matched by the stored codec name rather than by currentValue.
					if (_Way.Way == CPC.Engines.ProgEngine.PlaybackWay.EWay.MediaCodec)
					{
						if (item == _Way.CodecName)
							current = list.Count;
					}
					list.Add(item);
                }
                    
			}
		}
	}
}
