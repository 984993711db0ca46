/*
 * Shows a combo box for choosing how channels with logos are listed, with three fixed modes.
 * Enum2Caption supplies the captions for both the shown value and the popup list. OnOK maps the
 * chosen caption back to a mode and stores it in UIOptions.
 */
using System.Collections.Generic;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class ChListStyleForLogos : BaseModel
	{
		private UIOptions.EChListStyleForLogos[] _Modes = new UIOptions.EChListStyleForLogos[] { UIOptions.EChListStyleForLogos.Normal, UIOptions.EChListStyleForLogos.LargeNormal, UIOptions.EChListStyleForLogos.Grid };

		public ChListStyleForLogos(LeftMenuPageModelContext context) : base(context)
		{
			CreateView(context);
		}

		protected override string GetValue()
		{
			return CPC.Helpers.Enum2Caption.ChListStyleForLogos(UIOptions.ChListStyleForLogos);
		}

		protected override string GetValueName()
		{
			return "ChannelList_ChLogosMode";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("StyleOfChannelsWithLogo");
		}

		public override void OnOK()
		{
			string s = GetValueFromUI();
            // Reverse lookup by caption. If the text matches no mode, the stored option stays as
            // it was.
            foreach (var m in _Modes)
            {
            	if (s == CPC.Helpers.Enum2Caption.ChListStyleForLogos(m))
            	{
            		UIOptions.ChListStyleForLogos = m;
            		break;
            	}
            }
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			// The popup and OnOK use the same caption function, so every listed caption can be
			// matched back to its mode.
			foreach (var m in _Modes)
			{
				string c = CPC.Helpers.Enum2Caption.ChListStyleForLogos(m);
				if (c == currentValue)
					current = list.Count;
				list.Add(c);
			}
		}
	}
}
