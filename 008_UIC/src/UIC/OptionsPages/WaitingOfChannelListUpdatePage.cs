/*
 * Shows a waiting page while the channel list updates. When the customization flag
 * NoExitFromWaitingOfChannelListUpdatePage is set, OK returns NoClose, the menu button is
 * consumed, the Skip caption is withheld and no buttons are shown. Without the flag, the page
 * offers Skip and falls back to the base behavior.
 */
using System.Text;
using UIC.UIElemetModels;
using UIC.LeftMenuPages;

using CPC;

namespace UIC.OptionsPages
{
	class WaitingOfChannelListUpdatePage : LeftMenuPageModelContext
	{
		public WaitingOfChannelListUpdatePage(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : base(state,cr)
		{
		}

		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{
			if ( CPC.Customization.Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.NoExitFromWaitingOfChannelListUpdatePage))
				return EResult.NoClose;

			return base.DoSelfOK(isHardwareKey);
		}

		public override bool OnMenuButton()
		{ 
			// Returning true when the flag is set consumes the button without calling the base
			// handler.
			return 
				CPC.Customization.Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.NoExitFromWaitingOfChannelListUpdatePage)||
				base.OnMenuButton();
		}

		public override string GetOKButtomCaptionOrNull() { return LeftMenuPageModelContext.NO_OK_BUTTON; }

		public override string GetCancelCaption()
		{
			return 
			CPC.Customization.Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.NoExitFromWaitingOfChannelListUpdatePage)?
			null:Loc.GetString("Button_Skip");
		}

		public override bool IsNeedButtons()
		{
			return !CPC.Customization.Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.NoExitFromWaitingOfChannelListUpdatePage);
		}
		public override string GetCaption()
		{
			return Loc.GetString("This process can take time");
		}

	
	}
}
