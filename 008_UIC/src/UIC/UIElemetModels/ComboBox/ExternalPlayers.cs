/*
 * Combo box choosing an external player app. The engine service supplies a package-name-to-caption
 * map and the current package. OnChanged tracks the package of the picked caption in _ValueID, and
 * OnOK stores it through ExternalPlayer_SetPackageName.
 */
using System.Collections.Generic;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class ExternalPlayers : BaseModel
	{
		private string _ValueID;
		private Dictionary<string, string> _PkgToCaption = new Dictionary<string, string>();

		public ExternalPlayers(LeftMenuPageModelContext context) : base(context)
		{
			_PkgToCaption = UIC.UicApi.Owner.GetAdcEngines().GetExtPlayersListPkgToCaption(out _ValueID);
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
		}

		public override void OnOK()
		{
			UIC.UicApi.Owner.GetAdcEngines().ExternalPlayer_SetPackageName(_ValueID);
		}

		protected override void OnChanged(string cur)
		{
			// If two packages share a caption, the first one enumerated wins. An unknown caption
			// leaves _ValueID unchanged.
			foreach (string id in _PkgToCaption.Keys)
			{
				if (_PkgToCaption[id] == cur)
				{
					_ValueID = id;
					break;
				}
			}
		}

		protected override string GetValue()
		{
			if (_PkgToCaption.ContainsKey(_ValueID))
				return _PkgToCaption[_ValueID];
			else
				return "";
		}

		protected override string GetValueName()
		{
			return "Options_EP";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("External player");
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			try
			{
				foreach (string id in _PkgToCaption.Keys)
				{
					// The current entry is found by package ID, not by the currentValue text.
					if (id == _ValueID)
					{
						current = list.Count;
					}
					list.Add(_PkgToCaption[id]);
				}
			}
			catch { }
		}
	}
}
