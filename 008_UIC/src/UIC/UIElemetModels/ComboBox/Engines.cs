/*
 * Combo box choosing the playback engine. The engines offered come from a fixed array of four, or
 * from a reduced list built at construction when ExoPlayer or the external player is not possible.
 * The engine service supplies the captions. When the user picks one, OnChanged maps it back to an
 * engine, updates _Current, refreshes the tooltip and raises ValueChanged. Listeners therefore see
 * the choice at once; this class does not override OnOK.
 */
using System.Collections.Generic;
using CPC;
using CPC.Engines;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class Engines : BaseModel
	{
		public event OnValueChangedHandler ValueChanged = null;
		public delegate void OnValueChangedHandler(EnginesSettings.EEngine engine);

		private EnginesSettings.EEngine _Current;
		private EnginesSettings.EEngine[] _Engines = new EnginesSettings.EEngine[] { EnginesSettings.EEngine.ProgDVBEngine, EnginesSettings.EEngine.MediaPlayer, EnginesSettings.EEngine.ExoPlayer, EnginesSettings.EEngine.ExternalPlayer };

		public Engines(LeftMenuPageModelContext context) : base(context)
		{
			// On this path MediaPlayer is always first. ProgDVBEngine, ExoPlayer and
			// ExternalPlayer are added only when their Customization flag allows. For example,
			// with only ExoPlayer impossible, the list is MediaPlayer, ProgDVBEngine if possible,
			// then ExternalPlayer.
			if (!CPC.Customization.GlobalUI.IsExoplayerPossible || !CPC.Customization.GlobalUI.IsExternalPossible)
			{
				List<EnginesSettings.EEngine> list = new List<EnginesSettings.EEngine>();
				list.Add(EnginesSettings.EEngine.MediaPlayer);
				// MeldaTraEngine is only checked for possibility on this reduced path; on the
				// default path it is listed unconditionally.
				if (CPC.Customization.GlobalUI.IsProgDVBEnginePossible)
					list.Add(EnginesSettings.EEngine.ProgDVBEngine);
				if (CPC.Customization.GlobalUI.IsExoplayerPossible)
					list.Add(EnginesSettings.EEngine.ExoPlayer);
				if (CPC.Customization.GlobalUI.IsExternalPossible)
					list.Add(EnginesSettings.EEngine.ExternalPlayer);
				_Engines = list.ToArray();
			}

			// Starts from the saved engine even when the reduced list does not contain it.
			_Current = EnginesSettings.UsedEngine;
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
		}

		public EnginesSettings.EEngine GetCurrentMode()
		{
			return _Current;
		}

		private EnginesSettings.EEngine GetCurrentModeFromText()
		{
			string ss = GetValueFromUI();

            foreach (var item in _Engines)
            {
            	if (UicApi.Owner.GetAdcEngines().GetEngineModeCaption(item) == ss)
            		return item;
            }
			
			// Text that matches no offered engine falls back to MediaPlayer.
			return EnginesSettings.EEngine.MediaPlayer;
		}

		protected override void OnChanged(string v)
		{
			// The tooltip depends on _Current, so _Current must be updated before UpdateTooltip
			// runs.
			_Current = GetCurrentModeFromText();
			UpdateTooltip();
			if (ValueChanged != null)
			{
				ValueChanged(GetCurrentMode());
			}
		}

		protected override string GetValue()
		{
			return UicApi.Owner.GetAdcEngines().GetEngineModeCaption(_Current);
		}

		protected override string GetValueName()
		{
			return "Options_Engine";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Engine");
		}

		/// <summary>
		/// The tooltip follows _Current, so it changes with each selection once UpdateTooltip is
		/// called.
		/// </summary>
		protected override string GetToolTip()
		{
			switch (_Current)
			{
				case EnginesSettings.EEngine.ExoPlayer:
					return CPC.Loc.GetString("ExoPlayer tooltip");
				case EnginesSettings.EEngine.ProgDVBEngine:
					return CPC.Loc.GetString("ProgEngine tooltipn1");
				case EnginesSettings.EEngine.MediaPlayer:
					return CPC.Loc.GetString("MediaPlayer tooltip");
				case EnginesSettings.EEngine.ExternalPlayer:
					return CPC.Loc.GetString("ExternalPlayer tooltip");
				default:
					return "";
			}
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
            foreach (var m in _Engines)
            {
				string c = UicApi.Owner.GetAdcEngines().GetEngineModeCaption(m);
                if (c == currentValue) 
					current = list.Count;
                list.Add(c);
            }
		}
	}
}
