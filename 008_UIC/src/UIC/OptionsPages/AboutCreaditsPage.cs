/*
 * Shows the localized credits text from the current customization as a single label, with no
 * button row.
 */
using System.Text;

using Tools;
using UIC.UIElemetModels;

namespace UIC.OptionsPages
{
    public class AboutCreaditsPage : UIC.LeftMenuPages.LeftMenuPageModelContext
    {               
        public AboutCreaditsPage(object parentView, UIC.UIElemetModels.MyBundle state, UIElemetModelsViewCreator cr)
            : base(state, cr)
        {
            // Only the constructor call matters; the returned label is not kept.
            new LabelModel(this, Creater.RootGroup, CPC.Customization.Manager.Current.GetCredits(), false);
        }

        public override string GetCaption()
        {
            return CPC.Loc.GetString("Credits");
        }

        public override bool IsNeedButtons()
        {
            return false;
        }
    }
    

}
