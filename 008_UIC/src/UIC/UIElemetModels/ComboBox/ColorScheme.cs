/*
 * Combo box choosing one of five fixed color schemes. OnOK does nothing; OnChanged applies a newly
 * picked scheme straight away. It writes UIOptions.ColorScheme, then, on the UI thread, resets OSD
 * transparency, reapplies the theme and refreshes the transparency control supplied through
 * SetOsdTransparency.
 */
using System.Collections.Generic;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class ColorScheme : BaseModel
	{
		private CPC.UIOptions.EColorScheme _CurrentValue;
		private List<CPC.UIOptions.EColorScheme> _Colors;
		private NumberUpDownPanel.OsdTransparency _OsdTransparency;

		public ColorScheme(LeftMenuPageModelContext context) : base(context)
		{
			_Colors = new List<CPC.UIOptions.EColorScheme>();
			_Colors.Add(CPC.UIOptions.EColorScheme.Blue);
			_Colors.Add(CPC.UIOptions.EColorScheme.Black);
			_Colors.Add(CPC.UIOptions.EColorScheme.Grey);
			_Colors.Add(CPC.UIOptions.EColorScheme.Green);
			_Colors.Add(CPC.UIOptions.EColorScheme.Red);

			_CurrentValue = CPC.UIOptions.ColorScheme;
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthPlusPswImage2);
		}

		/// <summary>
		/// Must be called before a scheme change reaches OnChanged, because the queued work calls
		/// UpdateTransparencyValue on this control.
		/// </summary>
		public void SetOsdTransparency(NumberUpDownPanel.OsdTransparency OsdTransparency)
		{
			_OsdTransparency = OsdTransparency;
		}

		protected override string GetValue()
		{
			return GetCaption(_CurrentValue);
		}

		protected override string GetValueName()
		{
			return "Controls_ColorSchedule";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Color scheme");
		}

		public override void OnOK()
		{
		}

		protected override void OnChanged(string s)
		{
			foreach (var c in _Colors)
			{
				if (s == GetCaption(c))
				{
					// Picking the scheme already in use skips the theme reapply.
					if (UIOptions.ColorScheme != c)
					{
						UIOptions.ColorScheme = c;
						UicApi.Owner.Threads_UIRun(() =>
						{
							// The transparency option is reset before ApplyTheme, and the control
							// is refreshed last, so it reads the option after both.
							UIOptions.OsdTransparency = -1;
							UIC.UicApi.Owner.ApplyTheme();
							_OsdTransparency.UpdateTransparencyValue();
						});
					}
					break;
				}
			}
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			foreach (var c in _Colors)
			{
				string ss = GetCaption(c);
				if (currentValue == ss)
					current = list.Count;
				list.Add(ss);
			}
		}

		private string GetCaption(CPC.UIOptions.EColorScheme color)
		{
			switch (color)
			{
				case CPC.UIOptions.EColorScheme.Black:
					return CPC.Loc.GetString("Color scheme black");
				case CPC.UIOptions.EColorScheme.Blue:
					return CPC.Loc.GetString("Color scheme blue");
				case CPC.UIOptions.EColorScheme.Grey:
					return CPC.Loc.GetString("Color scheme grey");
				case CPC.UIOptions.EColorScheme.Red:
					return CPC.Loc.GetString("Color scheme red");
				case CPC.UIOptions.EColorScheme.Green:
					return CPC.Loc.GetString("Color scheme green");
				// Any other scheme value is shown by its enum name rather than a localized
				// caption.
				default:
					return color.ToString();
			}
		}
	}
}
