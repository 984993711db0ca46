/*
 * Combo-box models for an options page: each class offers a set of enum values as localized
 * captions, shows the caption of the stored setting, and on OK maps the chosen caption back to an
 * enum value and stores it. The mapping back is by string equality between the shown text and a
 * caption function, so the first value whose caption matches wins. OpenPopupMenuHelper fills the
 * popup list and reports where the current caption sits in it. The satellite, cable and
 * terrestrial models instead open a custom list dialog with a leading None entry. DiseqDeviceType
 * rewires the tuner's device tree when the DiSEqC device kind changes, and LnbType drives the
 * visibility and text of three frequency text boxes handed to it after construction.
 */
using System;
using System.Collections.Generic;

using CPC;

namespace UIC.UIElemetModels.ComboBox
{
	/// <summary>
	/// Offers AC3 playback ways. The list depends on capability checks made once in the
	/// constructor, so later capability changes are not seen until a new instance is built.
	/// </summary>
	internal class Ac3PlaybackMode : BaseModel
	{
		private CPC.Engines.EnginesSettings.EAc3PlaybackWay[] _Modes = new CPC.Engines.EnginesSettings.EAc3PlaybackWay[]
		{
			CPC.Engines.EnginesSettings.EAc3PlaybackWay.AsUsual,
			CPC.Engines.EnginesSettings.EAc3PlaybackWay.ExternalPlayer,
			CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayer,
			CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayerPlus,
			CPC.Engines.EnginesSettings.EAc3PlaybackWay.SpdifOverPcm,
			CPC.Engines.EnginesSettings.EAc3PlaybackWay.ForceMediaCodec,
		};

		public Ac3PlaybackMode(UIC.LeftMenuPages.LeftMenuPageModelContext context) : base(context)
		{
			// The order of additions is the order shown in the popup: AsUsual first, then each
			// optional way whose capability check passes.
			var modes = new List<CPC.Engines.EnginesSettings.EAc3PlaybackWay>();
			modes.Add(CPC.Engines.EnginesSettings.EAc3PlaybackWay.AsUsual);

			if (CPC.Customization.GlobalUI.IsExternalPossible)
				modes.Add(CPC.Engines.EnginesSettings.EAc3PlaybackWay.ExternalPlayer);

			modes.Add(CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayer);

			if (CPC.Customization.GlobalUI.IsProgDVBEnginePossible)
				modes.Add(CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayerPlus);

			if (CPC.Customization.GlobalUI.IsSpDifPossible)
				modes.Add(CPC.Engines.EnginesSettings.EAc3PlaybackWay.SpdifOverPcm);

			// Unlike the other checks, this one asks the engines object through UicApi.Owner at
			// construction time.
			if (UicApi.Owner.GetAdcEngines().IsMediaCodecsPossible())
			{
				modes.Add(CPC.Engines.EnginesSettings.EAc3PlaybackWay.ForceMediaCodec);
			}

			// The field initializer is overwritten here. AsUsual is always offered, and
			// GetCurrentMode also falls back to it when nothing matches.
			_Modes = modes.ToArray();
			CreateView(context, null);

			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
		}

		/// <summary>
		/// Maps the caption shown in the box back to a way by comparing it with the caption of each
		/// offered way. An unmatched or empty caption yields AsUsual. Example: if the box shows the
		/// MediaPlayer caption, the loop returns MediaPlayer. A way filtered out in the constructor
		/// is never returned, even if its caption is shown.
		/// </summary>
		public CPC.Engines.EnginesSettings.EAc3PlaybackWay GetCurrentMode()
		{
			var modeName = GetValueFromUI();
			foreach (var v in _Modes)
			{
				if (GetModeCaption(v) == modeName)
					return v;
			}
			return CPC.Engines.EnginesSettings.EAc3PlaybackWay.AsUsual;
		}
		/// <summary>
		/// Choosing SPDIF-as-PCM is not accepted at once. The box is put back to the caption of the
		/// stored way and a confirmation box is shown; its OK callback, SpdifPcmOkEvent, selects
		/// SPDIF-as-PCM again. Any other selection passes through untouched.
		/// </summary>
		protected override void OnChanged(string v)
		{
			if (GetCurrentMode() == CPC.Engines.EnginesSettings.EAc3PlaybackWay.SpdifOverPcm)
			{
				SetValue(GetModeCaption(CPC.Engines.EnginesSettings.Ac3PlaybackWay));
				PopupDialogs.MessageBox.ShowMessageBox(CPC.Loc.GetString("Caption_Confirmation"), CPC.Loc.GetString("It is posibility to output AC3"), SpdifPcmOkEvent);
			} 
		}

		/// <summary>
		/// Confirmation callback. It only changes the shown value; the setting itself is written
		/// only by OnOK.
		/// </summary>
		private void SpdifPcmOkEvent()
		{
			SetValue(GetModeCaption(CPC.Engines.EnginesSettings.EAc3PlaybackWay.SpdifOverPcm));
		}

		/// <summary>
		/// Writes the selection to the global engine setting. It reads the UI through
		/// GetCurrentMode, so an unknown caption stores AsUsual.
		/// </summary>
		public override void OnOK()
		{
			CPC.Engines.EnginesSettings.Ac3PlaybackWay = GetCurrentMode();
		}

		protected override string GetValue()
		{
			return GetModeCaption(CPC.Engines.EnginesSettings.Ac3PlaybackWay);
		}

		protected override string GetValueName()
		{
			return "Options_ac3Mode";
		}

		protected override string GetCaption()
		{
			// Reuses the localized text for h.264 channels and swaps in AC3, handling both the
			// lower- and upper-case spelling of the codec name.
			return CPC.Loc.GetString("Playback way for h.264 channels").Replace("h.264", "AC3").Replace("H.264", "AC3");
		}

		/// <summary>
		/// Appends one caption per offered way and sets current to the position that caption takes
		/// in list, counted after any entries list already holds. Example: with list empty, ways
		/// AsUsual and MediaPlayer, and currentValue equal to the MediaPlayer caption, current
		/// becomes 1. If nothing matches, current keeps the value the caller passed in.
		/// </summary>
		public override void OpenPopupMenuHelper(string currentValue, System.Collections.Generic.List<string> list, ref int current)
		{
			foreach (var v in _Modes)
			{
				string value = GetModeCaption(v);
				if (value == currentValue)
					current = list.Count;
				list.Add(value);
			}
		}

		/// <summary>
		/// These captions are the keys for the UI round trip. Three come from the shared
		/// playback-mode captions, two from localization, and ForceMediaCodec is a fixed string.
		/// Unlisted values give an empty string.
		/// </summary>
		private static string GetModeCaption(CPC.Engines.EnginesSettings.EAc3PlaybackWay m)
		{
			switch (m)
			{
				case CPC.Engines.EnginesSettings.EAc3PlaybackWay.AsUsual: return CPC.Loc.GetString("As usual");
				case CPC.Engines.EnginesSettings.EAc3PlaybackWay.ExternalPlayer: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.External);
				case CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayer: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.MediaPlayer);
				case CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayerPlus: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.MediaPlayerPlus);
				case CPC.Engines.EnginesSettings.EAc3PlaybackWay.SpdifOverPcm: return CPC.Loc.GetString("Output SPDIF as PCM");
				case CPC.Engines.EnginesSettings.EAc3PlaybackWay.ForceMediaCodec: return "MediaCodecs";
				default: return "";
			}
		}
	}

	/// <summary>
	/// Offers VOD playback ways filtered by platform capability flags. It saves the choice globally
	/// and clears any forced playback way on the current playback.
	/// </summary>
	internal class VodPlaybackMode : BaseModel
	{
		private CPC.Engines.EnginesSettings.EVodPlaybackWay[] _Modes = new CPC.Engines.EnginesSettings.EVodPlaybackWay[]
		{
			CPC.Engines.EnginesSettings.EVodPlaybackWay.MediaPlayer,
		};

		public VodPlaybackMode(UIC.LeftMenuPages.LeftMenuPageModelContext PanelList) : base(PanelList)
		{
			CreateView(PanelList, null);
			
			// Popup order is FFmpeg, ExoPlayer, MediaPlayer, ExternalPlayer, MediaCodec, with
			// unavailable entries left out. MediaPlayer is always present.
			var modes = new List<CPC.Engines.EnginesSettings.EVodPlaybackWay>();
			if (CPC.Customization.GlobalUI.IsFFMpegPossible)
				modes.Add(CPC.Engines.EnginesSettings.EVodPlaybackWay.FFmpeg);
			if (CPC.Customization.GlobalUI.IsExoplayerPossible)
				modes.Add(CPC.Engines.EnginesSettings.EVodPlaybackWay.ExoPlayer);
			modes.Add(CPC.Engines.EnginesSettings.EVodPlaybackWay.MediaPlayer);
			if (CPC.Customization.GlobalUI.IsExternalPossible)
				modes.Add(CPC.Engines.EnginesSettings.EVodPlaybackWay.ExternalPlayer);
			if (UicApi.Owner.GetAdcEngines().IsMediaCodecsPossible())
			{
				// MediaCodec is added only when media codecs are
				// available.
				modes.Add(CPC.Engines.EnginesSettings.EVodPlaybackWay.MediaCodec);
			}

			_Modes = modes.ToArray();

			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
		}

		/// <summary>
		/// Same caption lookup as in Ac3PlaybackMode, but an unmatched caption falls back to
		/// FFmpeg.
		/// </summary>
		public CPC.Engines.EnginesSettings.EVodPlaybackWay GetCurrentMode()
		{
			var modeName = GetValueFromUI();
			foreach (var v in _Modes)
			{
				if (GetModeCaption(v) == modeName)
					return v;
			}
			return CPC.Engines.EnginesSettings.EVodPlaybackWay.FFmpeg;
		}
		/// <summary>
		/// After storing the chosen way, resets ForcePlaybackWay of the current playback parameters
		/// to Unknown. When there are no current playback parameters, only the setting is written.
		/// </summary>
		public override void OnOK()
		{
			CPC.Engines.EnginesSettings.VodPlaybackWay = GetCurrentMode();

			var par = CPC.Engines.Main.GetCurrentPlaybackParams();
			if (par != null)
			{
				par.ForcePlaybackWay = BaseTypes.EChannelPlaybackModeTag.Unknown;
			}
		}

		protected override string GetValue()
		{
			return GetModeCaption(CPC.Engines.EnginesSettings.VodPlaybackWay);
		}

		protected override string GetValueName()
		{
			return "Options_Vod";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Playback way for VOD");
		}

		protected override string GetToolTip()
		{
			return CPC.Loc.GetString("VOD tooltip");
		}

		public override void OpenPopupMenuHelper(string currentValue, System.Collections.Generic.List<string> list, ref int current)
		{
			foreach (var v in _Modes)
			{
				string value = GetModeCaption(v);
				if (value == currentValue)
					current = list.Count;
				list.Add(value);
			}
		}

		/// <summary>
		/// FFmpeg is captioned with the ProgDVB playback tag and MediaCodec with the AdcMedia tag.
		/// Every listed caption comes from the shared playback-mode captions, and unlisted values
		/// give an empty string.
		/// </summary>
		private static string GetModeCaption(CPC.Engines.EnginesSettings.EVodPlaybackWay m)
		{
			switch(m)
			{
				case CPC.Engines.EnginesSettings.EVodPlaybackWay.FFmpeg: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.ProgDVB);
				case CPC.Engines.EnginesSettings.EVodPlaybackWay.ExternalPlayer: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.External);
				case CPC.Engines.EnginesSettings.EVodPlaybackWay.MediaCodec: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.AdcMedia);
				case CPC.Engines.EnginesSettings.EVodPlaybackWay.MediaPlayer: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.MediaPlayer);
				case CPC.Engines.EnginesSettings.EVodPlaybackWay.ExoPlayer: return CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(BaseTypes.EChannelPlaybackModeTag.Exo);
				default: return "";
			}
		}
	}

	/// <summary>
	/// Deinterlace setting for MPEG-2. _Modes and the static caption helper are protected so that
	/// DeinterlaceOfH264 can reuse them for the h.264 setting.
	/// </summary>
	internal class DeinterlaceOfMpeg2 : BaseModel
	{
		/// <summary>
		/// Only these two values are offered in the popup and accepted by OnOK. The caption helper
		/// also covers other modes, so any stored value still displays a caption.
		/// </summary>
		protected CPC.Engines.EnginesSettings.EDeinterlaceMode[] _Modes = new CPC.Engines.EnginesSettings.EDeinterlaceMode[]
		{
			CPC.Engines.EnginesSettings.EDeinterlaceMode.Disabled,
			CPC.Engines.EnginesSettings.EDeinterlaceMode.yadif,
		};

		public DeinterlaceOfMpeg2(UIC.LeftMenuPages.LeftMenuPageModelContext context) : base(context)
		{
			CreateView(context, null);
		}

		/// <summary>
		/// Stores the first mode whose caption equals the shown text. If none matches, the setting
		/// is left unchanged.
		/// </summary>
		public override void OnOK()
		{
			var modeName = GetValueFromUI();
			foreach (var v in _Modes)
			{
				if (modeName == GetCaption(v)) {
					CPC.Engines.EnginesSettings.DeinterlaceOfMpeg2 = v;
					break;
				}
			}
		}

		protected override string GetValue()
		{
			return GetCaption(CPC.Engines.EnginesSettings.DeinterlaceOfMpeg2);
		}

		protected override string GetValueName()
		{
			return "Options_DeinterlaceOfMpeg2";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Deinterlace") + " (MPEG-2)";
		}
		
		protected override string GetToolTip()
		{
			return CPC.Loc.GetString("Only for FFmpeg mode");
		}

		public override void OpenPopupMenuHelper(string currentValue, System.Collections.Generic.List<string> list, ref int current)
		{
			foreach (var v in _Modes)
			{
				string value = GetCaption(v);
				if (value == currentValue)
					current = list.Count;
				list.Add(value);
			}
		}

		/// <summary>
		/// A static overload, separate from the parameterless GetCaption override that gives the
		/// field label. It names the known filters in upper case, names Disabled through
		/// localization, and names any other mode by its enum name.
		/// </summary>
		protected static string GetCaption(CPC.Engines.EnginesSettings.EDeinterlaceMode mode)
		{
			switch (mode)
			{
				case CPC.Engines.EnginesSettings.EDeinterlaceMode.Disabled: return CPC.Loc.GetString("TSMode_Disabled");
				case CPC.Engines.EnginesSettings.EDeinterlaceMode.bwdif: return "BWDIF";
				case CPC.Engines.EnginesSettings.EDeinterlaceMode.w3fdif: return "W3FDIF";
				case CPC.Engines.EnginesSettings.EDeinterlaceMode.yadif: return "YADIF";
				default: return mode.ToString();
			}
		}
	}

	/// <summary>
	/// Inherits the mode list and popup of the MPEG-2 model, but reads and writes the h.264
	/// deinterlace setting.
	/// </summary>
	internal class DeinterlaceOfH264 : DeinterlaceOfMpeg2
	{
		public DeinterlaceOfH264(UIC.LeftMenuPages.LeftMenuPageModelContext context) : base(context)
		{ }

		public override void OnOK()
		{
			var modeName = GetValueFromUI();
			foreach (var v in _Modes)
			{
				// The qualified name calls the static caption helper of the MPEG-2 model, so both
				// settings use the same captions.
				if (modeName == DeinterlaceOfMpeg2.GetCaption(v))
				{
					CPC.Engines.EnginesSettings.bDeinterlaceOfH264 = v;
					break;
				}
			}
		}

		protected override string GetValue()
		{
			return DeinterlaceOfMpeg2.GetCaption(CPC.Engines.EnginesSettings.bDeinterlaceOfH264);
		}

		protected override string GetValueName()
		{
			return "Options_DeinterlaceOfH264";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Deinterlace") + " (h.264)";
		}

		protected override string GetToolTip()
		{
			return CPC.Loc.GetString("Deinterlace_CanBeSlow");
		}
	}

	/// <summary>
	/// Logging level chooser. Captions come from Enum2Caption.ELogMode, and OK hands the chosen
	/// level to UicApi.Owner.EnableLogs rather than writing a setting directly.
	/// </summary>
	internal class LogsMode : BaseModel
	{
		private CPC.UIOptions.ELog[] _Modes = new CPC.UIOptions.ELog[]
		{
			CPC.UIOptions.ELog.Disabled,
			CPC.UIOptions.ELog.Enabled,
			CPC.UIOptions.ELog.Verbose,
		};

		public LogsMode(UIC.LeftMenuPages.LeftMenuPageModelContext context) : base(context)
		{
			CreateView(context, null);
		}

		protected override string GetValue()
		{
			return CPC.Helpers.Enum2Caption.ELogMode(CPC.UIOptions.LogEnabled);
		}

		protected override string GetValueName()
		{
			return "Debug_LogsMode";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Logging");
		}

		/// <summary>
		/// The tooltip shows where logs go. It is empty when there is no public log path or the
		/// path is empty, shows the path itself on Windows, shows a localized hint on iOS, and is
		/// empty on any other platform. On Android the path is shown unless the comparison with the
		/// data path below succeeds.
		/// </summary>
		protected override string GetToolTip()
		{
			if (CPC.Helpers.MyFolders.PublicLogPath == null)
				return "";
			var logPath = CPC.Helpers.MyFolders.PublicLogPath.GetPath();
			if (string.IsNullOrEmpty(logPath))
				return "";
			switch (CPC.Customization.GlobalUI.CpcPlatform)
			{
				case CPC.Customization.ECpcPlatform.Android:
					var lp = CPC.Helpers.MyFolders.GetDataPath().GetPath();
					if (logPath.Length > lp.Length
						&& logPath.Substring(lp.Length) == lp)
						return "";
					return logPath;

				case CPC.Customization.ECpcPlatform.Window:
					return logPath;

				case CPC.Customization.ECpcPlatform.iOS:
					return CPC.Loc.GetStringApp("LogsPathIOSTooltip");
			}
			return "";
		}

		/// <summary>
		/// If the shown caption matches no level, EnableLogs is not called.
		/// </summary>
		public override void OnOK()
		{
			var modeName = GetValueFromUI();
			foreach (var v in _Modes)
			{
				if (modeName == CPC.Helpers.Enum2Caption.ELogMode(v))
				{
					UicApi.Owner.EnableLogs(v);
					break;
				}
			}
		}

		public override void OpenPopupMenuHelper(string currentValue, System.Collections.Generic.List<string> list, ref int current)
		{
			foreach (var v in _Modes)
			{
				string value = CPC.Helpers.Enum2Caption.ELogMode(v);
				if (value == currentValue)
					current = list.Count;
				list.Add(value);
			}
		}
	}

	/// <summary>
	/// Base for transponder-list pickers. The selection lives in _CurrentID, is replaced by the
	/// popup dialogs of subclasses, and is read by callers through GetCurrentID; these classes do
	/// not override OnOK.
	/// </summary>
	internal abstract class DVBPosition : BaseModel
	{
		protected Providers.Satellite.CTransponderListID _CurrentID;

		public DVBPosition(UIC.LeftMenuPages.LeftMenuPageModelContext context, Providers.Satellite.CTransponderListID trID, IGroup group) : base(context)
		{
			_CurrentID = trID;
			CreateView(context, group);

			SetMinWidthID(ESetMinWidthIDParam.TextBoxLongWidth);
		}

		public Providers.Satellite.CTransponderListID GetCurrentID()
		{
			return _CurrentID;
		}
	}

	internal class Satelitte : DVBPosition
	{
		private int _Index;
		/// <summary>
		/// Satellite positions in the same order as the names in the dialog. They are filled by
		/// GetSatNames each time the dialog opens and read by the selection callback.
		/// </summary>
		private List<int> _SatTotalPositions;

		public Satelitte(UIC.LeftMenuPages.LeftMenuPageModelContext context, Providers.Satellite.CTransponderListID trID, int index, IGroup group) : base(context, trID, group)
		{
			_Index = index;
		}

		/// <summary>
		/// An empty ID shows the localized None; otherwise the name comes from the mux tables
		/// manager for the stored position.
		/// </summary>
		protected override string GetValue()
		{
			int satPosition = _CurrentID.SatPosition;
			if (_CurrentID.IsEmpty())
				return CPC.Loc.GetString("None");
			else
				return Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetSatelliteName(satPosition, true);
		}

		protected override string GetValueName()
		{
			return "Options_Sat";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Satellite");
		}

		/// <summary>
		/// If no satellite tables are loaded, refreshes once and retries. When the list is still
		/// empty, an error box is shown and no dialog opens.
		/// </summary>
		public override void OnShowPopupDialog()
		{
			var liste = Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetListByType(BaseTypes.ETunerTypes.Satellite);
			if (liste == null || liste.Count == 0)
			{
				Providers.Satellite.TranspondersBase.MuxTablesManager._m.Refresh();
				liste = Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetListByType(BaseTypes.ETunerTypes.Satellite);
				if (liste == null || liste.Count == 0)
				{
					PopupDialogs.MessageBox.ShowMessageBox(CPC.Loc.GetString("Caption_Error"), CPC.Loc.GetString("There are no tables. Please wait of updating or start update again"), null);
					return;
				}
			}

			var stringList = new System.Collections.Generic.List<string>();
			stringList.Add(CPC.Loc.GetString("None"));

			string[] stringSats = Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetSatNames(BaseTypes.ETunerTypes.Satellite, out _SatTotalPositions);
			// currentIndex is found among the positions before None is prepended, then shifted by
			// one. Example: positions [130, 192] with current position 192 give IndexOf 1, so
			// entry 2 is preselected. An empty or unknown position gives -1 and preselects None at
			// 0.
			int currentIndex = _SatTotalPositions.IndexOf(_CurrentID.SatPosition);

			stringList.AddRange(stringSats);
			currentIndex = currentIndex >= 0 ? (currentIndex + 1) : 0;
			UicApi.Owner.ShowCustomListDlg(stringList, currentIndex, GetCaption(), (int index) =>
			{
				// Index 0 is None and maps to the empty ID. Any other index n maps back to
				// position n-1, so the callback relies on _SatTotalPositions still matching the
				// names shown.
				_CurrentID = (index == 0) ? Providers.Satellite.CTransponderListID.Empty : new Providers.Satellite.CTransponderListID(BaseTypes.ETunerTypes.Satellite, _SatTotalPositions[index-1]);
				SetValue(GetValue());
			}, false);
		}
	}

	internal class Cable : DVBPosition
	{
		public Cable(UIC.LeftMenuPages.LeftMenuPageModelContext context, Providers.Satellite.CTransponderListID trID, IGroup group) : base(context, trID, group) { }

		/// <summary>
		/// Virtual so that Terristeral can reuse all of the Cable logic against terrestrial tables.
		/// </summary>
		protected virtual BaseTypes.ETunerTypes GetTunerType() { return BaseTypes.ETunerTypes.Cable; }

		/// <summary>
		/// Looks up the caption of the list whose ID IsSame as the selection. An ID not found in
		/// the current tables, or missing tables, shows the localized error caption.
		/// </summary>
		protected override string GetValue()
		{
			if (_CurrentID.IsEmpty())
				return CPC.Loc.GetString("None");
			else
			{
				var cableList = Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetListByType(GetTunerType());
				if (cableList != null)
				{
					for (var i = 0; i < cableList.Count; i++)
						if (cableList[i].m_ID.IsSame(_CurrentID))
							return cableList[i].Caption;
				}

				return CPC.Loc.GetString("Caption_Error");
			}
		}

		protected override string GetValueName()
		{
			return "Options_Cable";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Cable");
		}

		/// <summary>
		/// Uses the same refresh-once-then-retry and None-first layout as the satellite picker, but
		/// its entries are whole transponder lists and the callback takes the chosen list's ID.
		/// currentIndex stays 0 (None) unless some list matches; if several match, the last one
		/// wins.
		/// </summary>
		public override void OnShowPopupDialog()
		{
			var cableList = Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetListByType(GetTunerType());
			if (cableList == null || cableList.Count == 0)
			{
				Providers.Satellite.TranspondersBase.MuxTablesManager._m.Refresh();
				cableList = Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetListByType(GetTunerType());
				if (cableList == null || cableList.Count == 0)
				{
					PopupDialogs.MessageBox.ShowErrorMessageBox(CPC.Loc.GetString("There are no tables. Please wait of updating or start update again"));
					return;
				}
			}

			var stringList = new System.Collections.Generic.List<string>();
			int currentIndex = 0;
			stringList.Add(CPC.Loc.GetString("None"));
			foreach (var l in cableList)
			{
				stringList.Add(l.Caption);
				if (l.m_ID.IsSame(_CurrentID))
					currentIndex = stringList.Count - 1;
			}

			UicApi.Owner.ShowCustomListDlg(stringList, currentIndex, GetCaption(), (int index) =>
			{
				// cableList is captured from this call, so index n picks list n-1 from the same
				// snapshot that built the names.
				_CurrentID = index == 0 ? Providers.Satellite.CTransponderListID.Empty : cableList[index-1].m_ID;
				SetValue(GetValue());
			}, false);
		}
	}

	/// <summary>
	/// Cable picker over terrestrial tables; only the tuner type, value name and caption differ.
	/// </summary>
	internal class Terristeral : Cable
	{
		public Terristeral(UIC.LeftMenuPages.LeftMenuPageModelContext context, Providers.Satellite.CTransponderListID trID, IGroup group) : base(context, trID, group) { }

		protected override BaseTypes.ETunerTypes GetTunerType() { return BaseTypes.ETunerTypes.Terrestrial; }

		protected override string GetValueName()
		{
			return "Options_Ter";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Terristeral");
		}
	}

	/// <summary>
	/// Edits the LNB type of one Lnb object and keeps three local-oscillator text boxes in step
	/// with it.
	/// </summary>
	internal class LnbType : BaseModel
	{
		private Providers.Satellite.Objects.Lnb _Lnb;
		private TextBoxModel _Lof1;
		private TextBoxModel _LofSwitch;
		private TextBoxModel _Lof2;
		private BaseTypes.ELnbTypes[] _Types = new BaseTypes.ELnbTypes[]
		{
			BaseTypes.ELnbTypes.KU_Universal ,
			BaseTypes.ELnbTypes.KU_Circular  ,
			BaseTypes.ELnbTypes.C_Band  ,
			BaseTypes.ELnbTypes.C_Bandstacked  ,
		};

		public LnbType(UIC.LeftMenuPages.LeftMenuPageModelContext context, Providers.Satellite.Objects.Lnb Lnb, IGroup group) : base(context)
		{
			_Lnb = Lnb;
			CreateView(context, group);
		}

		/// <summary>
		/// Must be called before any selection change, because UpdateLnbType and OnChanged use
		/// these three boxes. It also applies the visibility for the type shown now.
		/// </summary>
		public void SetLofTexts(TextBoxModel Lof1, TextBoxModel LofSwitch, TextBoxModel Lof2)
		{
			_Lof1 = Lof1;
			_LofSwitch = LofSwitch;
			_Lof2 = Lof2;
			UpdateLnbType();
		}

		/// <summary>
		/// Lof2 is shown for KU_Universal and C_Bandstacked, and LofSwitch only for KU_Universal;
		/// Lof1 is never hidden here. It returns the type it read so that OnChanged need not read
		/// it again.
		/// </summary>
		private BaseTypes.ELnbTypes UpdateLnbType()
		{
			BaseTypes.ELnbTypes type = GetLnbTypeFromUI();
			bool is_KU_Universal = (type == BaseTypes.ELnbTypes.KU_Universal);
			var is_Bandstacked = (type == BaseTypes.ELnbTypes.C_Bandstacked || type == BaseTypes.ELnbTypes.KU_Universal);
			_Lof2.SetVisible(is_Bandstacked);
			_LofSwitch.SetVisible(is_KU_Universal);
			return type;
		}

		/// <summary>
		/// Fills in default texts for the chosen type after fixing visibility. KU_Universal sets
		/// all three boxes, C_Bandstacked sets Lof1 and Lof2, and KU_Circular and C_Band set only
		/// Lof1; boxes that are not set keep their earlier text. OnOK here stores only the type.
		/// </summary>
		protected override void OnChanged(string v)
		{
			var type = UpdateLnbType();
			switch(type)
			{
				case BaseTypes.ELnbTypes.KU_Universal: _Lof1.SetUIText("9750");  _Lof2.SetUIText("10600"); _LofSwitch.SetUIText("11700"); break;
				case BaseTypes.ELnbTypes.KU_Circular: _Lof1.SetUIText("10750"); break;
				case BaseTypes.ELnbTypes.C_Band: _Lof1.SetUIText("5150"); break;
				case BaseTypes.ELnbTypes.C_Bandstacked: 	_Lof1.SetUIText("5150"); _Lof2.SetUIText("5750"); break;
			}
		}

		protected override string GetValue()
		{
			return GetLnbTypeCaption(_Lnb.m_LnbType);
		}

		protected override string GetValueName()
		{
			return "LnbType";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Lnb_Type");
		}

		/// <summary>
		/// Unknown captions map to KU_Universal, which is also the first offered type.
		/// </summary>
		private BaseTypes.ELnbTypes GetLnbTypeFromUI()
		{
			string modeName = GetValueFromUI();
			foreach (var v in _Types)
			{
				if (modeName == GetLnbTypeCaption(v))
				{
					return v;
				}
			}
			return BaseTypes.ELnbTypes.KU_Universal;
		}

		public override void OnOK()
		{
			_Lnb.m_LnbType = GetLnbTypeFromUI();
		}

		public override void OpenPopupMenuHelper(string currentValue, System.Collections.Generic.List<string> list, ref int current)
		{
			foreach (var v in _Types)
			{
				string value = GetLnbTypeCaption(v);
				if (value == currentValue)
					current = list.Count;
				list.Add(value);
			}
		}

		public static string GetLnbTypeCaption(BaseTypes.ELnbTypes type)
		{
			switch (type)
			{
				case BaseTypes.ELnbTypes.KU_Circular: return CPC.Loc.GetString("LNB_TYPE_KU_Circular");
				case BaseTypes.ELnbTypes.KU_Universal: return CPC.Loc.GetString("LNB_TYPE_KU_Universal");
				case BaseTypes.ELnbTypes.C_Band: return CPC.Loc.GetString("LNB_TYPE_C_Band");
				case BaseTypes.ELnbTypes.C_Bandstacked: return CPC.Loc.GetString("LNB_TYPE_C_Band_Bandstacked");
				default: return "";
			}
		}
	}

	/// <summary>
	/// Chooses the DiSEqC device on one port of a tuner source tree and rewrites the tree as soon
	/// as the choice changes.
	/// </summary>
	internal class DiseqDeviceType : BaseModel
	{
		private Providers.TvSourceItem _Parent;
		private int _PortIndex;
		private BaseTypes.EDiseqTypes _Current;
		public BaseTypes.EDiseqTypes Current { get { return _Current; } }
		/// <summary>
		/// Positioner can be read from an existing port and is offered here as well.
		/// GetLnbTypeFromUI maps an unknown caption back to None.
		/// </summary>
		private BaseTypes.EDiseqTypes[] _Types = new BaseTypes.EDiseqTypes[]
		{
			BaseTypes.EDiseqTypes.None ,
			BaseTypes.EDiseqTypes.Switch_10 ,
			BaseTypes.EDiseqTypes.Switch_11 ,
			BaseTypes.EDiseqTypes.Switch_MultiSwitch ,
			BaseTypes.EDiseqTypes.Switch_Bust,
			BaseTypes.EDiseqTypes.Switch_22,
			BaseTypes.EDiseqTypes.Positioner,
		};
		/// <summary>
		/// Raised after each change has been applied, with null event args.
		/// </summary>
		public EventHandler OnChangeEvent;

		/// <summary>
		/// Derives the current device kind from the port's object ID. A switch reports its own
		/// type, a positioner maps to Positioner, and a missing or other object counts as None.
		/// </summary>
		public DiseqDeviceType(UIC.LeftMenuPages.LeftMenuPageModelContext context, Providers.TvSourceItem parent, int portIndex) : base(context)
		{
			_Parent = parent;
			_PortIndex = portIndex;
			Providers.TvSourceItem port = _Parent.GetPort(portIndex);
			_Current = BaseTypes.EDiseqTypes.None;
			if (port != null)
			{
				switch (port.GetID())
				{
					case Providers.TvSourceItem.EObjID.Positioner: _Current = BaseTypes.EDiseqTypes.Positioner; break;
					case Providers.TvSourceItem.EObjID.Switch: _Current = ((Providers.Satellite.Objects.Switch)port).GetSwitchType(); break;
					default: _Current = BaseTypes.EDiseqTypes.None; break;
				}

				if (port.GetID() == Providers.TvSourceItem.EObjID.Positioner)
				{
					_Current = BaseTypes.EDiseqTypes.Positioner;
				}

				if (port.GetID() == Providers.TvSourceItem.EObjID.Positioner)
				{
					_Current = BaseTypes.EDiseqTypes.Positioner;
				}
			}
			CreateView(context, null);
		}

		protected override string GetValue()
		{
			return GetCaption(_Current);
		}

		protected override string GetValueName()
		{
			return "DiseqDeviceType";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("DiseqDevice");
		}

		/// <summary>
		/// Applies the choice immediately through OnOK, then notifies subscribers, so the tree is
		/// already rewritten when OnChangeEvent runs.
		/// </summary>
		protected override void OnChanged(string v)
		{
			OnOK();
			if (OnChangeEvent != null)
			{
				OnChangeEvent(this, null);
			}
		}

		/// <summary>
		/// Maps the shown caption to a DiSEqC kind; unknown captions give None.
		/// </summary>
		private BaseTypes.EDiseqTypes GetLnbTypeFromUI()
		{
			string modeName = GetValueFromUI();
			foreach (var v in _Types)
			{
				if (modeName == GetCaption(v))
				{
					return v;
				}
			}
			return BaseTypes.EDiseqTypes.None;
		}

		/// <summary>
		/// Rewires the parent, the device and the device's child through port 0 of each node. It
		/// updates _Current only at the end.
		/// </summary>
		public override void OnOK()
		{
			BaseTypes.EDiseqTypes newType = GetLnbTypeFromUI();
			if (_Current == newType) // no change of type => do nothing
				return;

			Providers.TvSourceItem parentItem = _Parent;
			Providers.TvSourceItem oldChild = _Parent.GetPort(_PortIndex);
			Providers.TvSourceItem oldChildOfChild = (oldChild == null ? null :  oldChild.GetPort(0));
			// Any device other than None needs the limit check to pass. If the check fails,
			// _Current and the shown value go back to None, and the method returns before touching
			// the tree.
			if (newType != BaseTypes.EDiseqTypes.None && !CPC.UI.ProVersionRegistration.CheckAndShowLimitMessage())
			{
				_Current = BaseTypes.EDiseqTypes.None;
				SetValue(GetValue());
				return;
			}

			// Changing from None inserts the positioner between the parent and the old child.
			// Changing from another device replaces that device, and the positioner adopts the
			// device's child, which may be null.
			if (newType == BaseTypes.EDiseqTypes.Positioner)
			{
				Providers.Satellite.Objects.Positioner pos = new Providers.Satellite.Objects.Positioner(parentItem);
				if (_Current == BaseTypes.EDiseqTypes.None)
				{
					parentItem.SetPort(0, pos);
					pos.SetParent(parentItem);
					pos.SetPort(0, oldChild);
					oldChild.SetParent(pos);
				} 
				else
				{
					if (oldChildOfChild != null)
						oldChildOfChild.SetParent(pos);
					pos.SetPort(0, oldChildOfChild);
					pos.SetParent(parentItem);
					parentItem.SetPort(0, pos);
				}
			} 
			else if (newType == BaseTypes.EDiseqTypes.None)
			{
				// Switching to None removes the device by linking its child straight to the
				// parent; a null child leaves the port empty.
				Providers.TvSourceItem chCh = oldChild.GetPort(0);
				parentItem.SetPort(0, chCh);
				if (chCh != null)
					chCh.SetParent(parentItem);
			}
			else
			{
				// An existing switch is retyped in place. Otherwise a new switch is inserted
				// between the parent and the old child.
				if (oldChild is Providers.Satellite.Objects.Switch)
				{
					((Providers.Satellite.Objects.Switch)oldChild).SetSwitchType(newType);
				}
				else
				{
					Providers.Satellite.Objects.Switch sw = new Providers.Satellite.Objects.Switch(parentItem);
					sw.SetSwitchType(newType);
					sw.SetParent(parentItem);
					parentItem.SetPort(0, sw);
					sw.SetPort(0, oldChild);
					oldChild.SetParent(sw);
				}
			}
			_Current = newType;
		}

		public override void OpenPopupMenuHelper(string currentValue, System.Collections.Generic.List<string> list, ref int current)
		{
			foreach (var v in _Types)
			{
				string value = GetCaption(v);
				if (value == currentValue)
					current = list.Count;
				list.Add(value);
			}
		}

		/// <summary>
		/// Captions for each kind, shared by the popup, the shown value and the reverse lookup.
		/// Unlisted kinds give an empty string.
		/// </summary>
		public static string GetCaption(BaseTypes.EDiseqTypes type)
		{
			switch (type)
			{
				case BaseTypes.EDiseqTypes.None: return CPC.Loc.GetString("None");
				case BaseTypes.EDiseqTypes.Switch_Bust: return CPC.Loc.GetString("Switch_Bust");
				case BaseTypes.EDiseqTypes.Switch_22: return CPC.Loc.GetString("Switch_22");
				case BaseTypes.EDiseqTypes.Switch_10: return CPC.Loc.GetString("Switch_10");
				case BaseTypes.EDiseqTypes.Switch_11: return CPC.Loc.GetString("Switch_11");
				case BaseTypes.EDiseqTypes.Switch_MultiSwitch: return CPC.Loc.GetString("Switch_Multiswitch");
				case BaseTypes.EDiseqTypes.Positioner: return CPC.Loc.GetString("Positioner");
				default: return "";
			}
		}
	}
}
