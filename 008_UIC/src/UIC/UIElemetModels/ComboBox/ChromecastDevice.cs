/*
 * Combo box showing the current cast device. The Chromecast API fills the device list and the
 * selected index at construction. OnOK and OnChanged do nothing here, and opening the popup passes
 * the click to the API instead of listing devices.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.Engines;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class ChromecastDevice : BaseModel
	{
		private int _CurrentIndex;
		private List<ChromecastDeviceInfo> _List = new List<ChromecastDeviceInfo>();

		public ChromecastDevice(LeftMenuPageModelContext context) : base(context)
		{
			// The API fills _List and returns the position of the current device in it, or a
			// negative number when there is none.
			_CurrentIndex = UIC.UicApi.Owner.GetChromecastApi().Chromecast_GetDevicesList(_List);
			CreateView(context);
			SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
		}

		private string GetRCaption(ChromecastDeviceInfo r)
		{
			// Gives the name alone when there is no description, and "Name - Description"
			// otherwise.
			return (string.IsNullOrEmpty(r.Description)) ? r.Name : r.Name + " - " + r.Description;
		}

		public override void OnOK()
		{
		}

		protected override void OnChanged(string v)
		{
		}

		protected override string GetValue()
		{
			if (_CurrentIndex < 0)
				return "";
			else
				return GetRCaption(_List[_CurrentIndex]);
		}

		protected override string GetValueName()
		{
			return "Options_Chromecast";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Device for cast");
		}

		public override void OnShowPopupDialog()
		{
			UIC.UicApi.Owner.GetChromecastApi().Chromecast_CastClick(true);
		}

		private void AfterDialog(object sender, EventArgs ar)
		{
			_CurrentIndex = UIC.UicApi.Owner.GetChromecastApi().Chromecast_GetDevicesList(_List);
			SetValue(GetValue());
		}
	}
}
