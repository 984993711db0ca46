/*
 * Combo box choosing a UI skin from the skin manager's list, which maps file names to captions. A
 * pick takes effect at once: OnChanged stores the file name, then, on the UI thread, updates which
 * related controls are enabled, resets OSD transparency, applies the skin and refreshes the
 * transparency control. On Android the popup also offers an import entry. It opens a file dialog,
 * and OnImportSkin then imports and applies the new skin.
 */
using System.Collections.Generic;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class SkinComboBox : BaseModel
	{
		private Dictionary<string, string> _List;
		private string _CurrentFileName;
		private string _CurrentCaption;
		private ColorScheme _ColorScheme;
		private CheckBox.HiContrastFocusOptions _HiContrast;
		private NumberUpDownPanel.OsdTransparency _OsdTransparency;
		private string _None = CPC.Loc.GetString("None");
		private string _Import = "";

		public SkinComboBox(LeftMenuPageModelContext context) : base(context)
		{
			_List = CPC.Managers.SkinManager.GetSkinsList();
			_CurrentFileName = CPC.UIOptions.SkinFileName;
			_List.TryGetValue(_CurrentFileName, out _CurrentCaption);
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthPlusPswImage2);
		}

		protected override string GetValue()
		{
			// With no skin file, or one missing from the list, the caption is the localized None.
			return string.IsNullOrEmpty(_CurrentCaption) ? _None : _CurrentCaption;
		}

		protected override string GetValueName()
		{
			return "UI_Skin";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Skin");
		}

		public override void OnOK()
		{
			if (UIOptions.SkinFileName != _CurrentFileName)
			{
				UIOptions.SkinFileName = _CurrentFileName;
			}
		}

		/// <summary>
		/// Must run before a skin is picked, because UpdateEnabledControls and the queued skin work
		/// use these controls.
		/// </summary>
		public void SetControls(ColorScheme cs, CheckBox.HiContrastFocusOptions HiContrast, NumberUpDownPanel.OsdTransparency OsdTransparency)
		{
			_ColorScheme = cs;
			_OsdTransparency = OsdTransparency;
			_HiContrast = HiContrast;
			UpdateEnabledControls();
		}

		public void UpdateEnabledControls()
		{
			// The color scheme and high-contrast options are enabled only while no skin file is
			// selected.
			bool hasSkin = string.IsNullOrEmpty(_CurrentFileName);
			_ColorScheme.Enable(hasSkin);
			_HiContrast.Enable(hasSkin);
		}

		private void OnImportSkin(string fname)
		{
			UIOptions.LastTextFileForSource = fname;
			string oldSkin = UIOptions.SkinFileName;
			// The current skin is cleared and applied before importing.
			UIOptions.SkinFileName = "";
			UicApi.Owner.ApplySkin();

			if (CPC.Managers.SkinManager.ImportSkin(fname))
			{
				_List = CPC.Managers.SkinManager.GetSkinsList();
				// The imported skin is looked up in the refreshed list by its bare file name, so
				// its caption is found only if the manager lists it under that name.
				_CurrentFileName = System.IO.Path.GetFileName(fname);
				_List.TryGetValue(_CurrentFileName, out _CurrentCaption);
				SetValue(GetValue());

				UIOptions.SkinFileName = _CurrentFileName;
				UicApi.Owner.ApplySkin();
			}
			else
			{
				// On failure, the old file name is restored and reapplied only if it was not
				// empty.
				UIOptions.SkinFileName = oldSkin;
				if (!string.IsNullOrEmpty(oldSkin))
					UicApi.Owner.ApplySkin();

				UIC.PopupDialogs.MessageBox.ShowErrorMessageBox(CPC.Loc.GetString("Some file error"));
			}
		}

		protected override bool IsPossibleForSelection(string v)
		{
			// Keeps the import entry from becoming the shown value. _Import stays empty until the
			// Android popup has been built.
			return v != _Import;
		}

		protected override void OnChanged(string s)
		{
			if (_Import == s)
			{
				UicApi.Owner.SelectFileDlg(UIOptions.LastTextFileForSource, "*.progtvskin", new UicApi.SelectFolderEventHandler(OnImportSkin), false);
			}
			else
			{
				foreach (var item in _List)
				{
					if (s == item.Value)
					{
						_CurrentCaption = s;
						_CurrentFileName = item.Key;

						// Picking the skin already in use changes nothing and queues no reapply.
						if (UIOptions.SkinFileName != _CurrentFileName)
						{
							UIOptions.SkinFileName = item.Key;
							UicApi.Owner.Threads_UIRun(() =>
							{
								UpdateEnabledControls();
								UIOptions.OsdTransparency = -1;
								UIC.UicApi.Owner.ApplySkin();
								_OsdTransparency.UpdateTransparencyValue();
							});
						}
						break;
					}
				}
			}
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			foreach (var item in _List.Values)
			{
				if (currentValue == item)
					current = list.Count;
				list.Add(item);
			}
			// The import entry is appended after all skins, so it always sits last in the popup.
			if (CPC.Customization.GlobalUI.CpcPlatform == CPC.Customization.ECpcPlatform.Android)
			{
				_Import = "* " + Loc.GetString("ExportImport_Import");
				list.Add(_Import);
			}
		}
	}
}
