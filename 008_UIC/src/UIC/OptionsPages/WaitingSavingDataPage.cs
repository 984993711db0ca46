/*
 * Shows a waiting page while data is saved, with Cancel hidden at construction and no OK button,
 * so the page offers no button to leave it.
 */
using System.Text;
using UIC.UIElemetModels;
using UIC.LeftMenuPages;

using CPC;

namespace UIC.OptionsPages
{
	class WaitingSavingDataPage : LeftMenuPageModelContext
	{
		public WaitingSavingDataPage(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : base(state, cr)
		{
			cr.ButtonsControl.SetButtonVissible(CPC.UI.EMenuPanelDialogButton.Cancel, false);
		}

		public override string GetOKButtomCaptionOrNull() { return LeftMenuPageModelContext.NO_OK_BUTTON; }
		public override string GetCaption()
		{
			return Loc.GetString("This process can take time");
		}

	}
}
