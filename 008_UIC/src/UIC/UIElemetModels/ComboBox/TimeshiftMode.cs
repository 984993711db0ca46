/*
 * Combo box choosing the timeshift mode: disabled, in memory or in file. It shows the mode stored
 * in EnginesSettings but never writes it, since OnOK is empty. Instead, a pick raises the
 * parameterless ValueChanged. Listeners read the selection back through GetCurrentMode, which maps
 * the shown caption to a mode.
 */
using System;
using System.Collections.Generic;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class TimeshiftMode : BaseModel
	{
		public event OnValueChangedHandler ValueChanged = null;
		public delegate void OnValueChangedHandler();
		private CPC.Engines.EnginesSettings.ETimeshiftMode[] _Modes = new CPC.Engines.EnginesSettings.ETimeshiftMode[] { CPC.Engines.EnginesSettings.ETimeshiftMode.Disabled, CPC.Engines.EnginesSettings.ETimeshiftMode.Memory, CPC.Engines.EnginesSettings.ETimeshiftMode.File };

		public TimeshiftMode(LeftMenuPageModelContext context) : base(context)
		{
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
		}

		/// <summary>
		/// Parses the text currently in the UI, so it reflects an unsaved pick. Unmatched text
		/// falls back to Disabled.
		/// </summary>
		public CPC.Engines.EnginesSettings.ETimeshiftMode GetCurrentMode()
		{
			string ss = GetValueFromUI();
            foreach (var m in _Modes)
            {
            	if (GetModeCaption(m) == ss) 
					return m;
            }
			return CPC.Engines.EnginesSettings.ETimeshiftMode.Disabled;
		}

		public override void OnOK()
		{
		}

		protected override string GetValue()
		{
			// Read fresh from EnginesSettings on each call, so the shown value follows the stored
			// setting rather than any local copy.
			return GetModeCaption(CPC.Engines.EnginesSettings.TimeShiftMode);
		}

		protected override string GetValueName()
		{
			return "Options_TimeshiftMode";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Timeshift mode");
		}

		protected override void OnChanged(string v)
		{
			if (ValueChanged != null)
				ValueChanged();
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			foreach (var m in _Modes)
			{
				string c = GetModeCaption(m);
				// current is set to the index each matching caption will occupy, counting any
				// items already in list.
				if (c == currentValue) current = list.Count;
				list.Add(c);
			}
		}

		private static string GetModeCaption(CPC.Engines.EnginesSettings.ETimeshiftMode m)
		{
			switch (m)
			{
				case CPC.Engines.EnginesSettings.ETimeshiftMode.Disabled:
					return CPC.Loc.GetString("TSMode_Disabled");
				case CPC.Engines.EnginesSettings.ETimeshiftMode.Memory:
					return CPC.Loc.GetString("TSMode_InMemory");
				case CPC.Engines.EnginesSettings.ETimeshiftMode.File:
					return CPC.Loc.GetString("TSMode_InFile");
				// Modes outside the three listed get an empty caption.
				default:
					return "";
			}
		}
	}
}
