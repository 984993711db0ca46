/*
 * Combo box choosing the UI language. _List maps display names to the value passed to
 * Localization_Set. A pick updates _Current and raises ValueChanged with that value. OnOK sets the
 * language, and OnCancel restores the one from construction.
 */
using System;
using System.Collections.Generic;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class Localization : BaseModel
	{
		public event OnValueChangedHandler ValueChanged = null;
		public delegate void OnValueChangedHandler(string name);

		private string _Current;
		private string _Old;
		private Dictionary<string, string> _List;

		public Localization(LeftMenuPageModelContext context) : base(context)
		{
			_List = UIC.UicApi.Owner.Localization_GetItems(out _Current, CPC.Loc.CurrentSelectedLocalization);
			// _Old keeps the starting name so OnCancel can tell whether anything changed and
			// revert it.
			_Old = _Current;
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBox2NumberWidthPlus2MenuCaptionButtonWidth);
		}

		protected override string GetValue()
		{
			return _Current;
		}

		protected override string GetValueName()
		{
			return "Controls_Localization";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("LocalizationLabel");
		}

		public override void OnOK()
		{
			_Current = GetValueFromUI();
			UIC.UicApi.Owner.Localization_Set(_List[_Current]);
		}

		public override void OnCancel()
		{
			if (_Old != _Current)
			{
				UIC.UicApi.Owner.Localization_Set(_List[_Old]);
			}
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			foreach (string item in _List.Keys)
			{
				list.Add(item);
			}
			// current is -1 when _Current is not among the names.
			current = list.IndexOf(_Current);
		}

		protected override void OnChanged(string v)
		{
			// Picking the language already shown raises no event.
			if (v != _Current)
			{
				_Current = v;
				if (ValueChanged != null)
					ValueChanged(_List[v]);
			}
		}
	}
}
