/*
 * Checkbox model bound to UIOptions.bUserLogosMostPriority.
 */
using CPC;
using System.Linq;
using System.Text;
using Tools;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class UserLogosMostPriority : BaseModel
    {
        public UserLogosMostPriority(LeftMenuPageModelContext context)
            : base(context)
        {
        }

        public override void OnOK()
        {
            // Only a real change stores the option and calls
            // ChannelLogosManager.AfterChangeLogoFolder, so pressing OK without a change does not
            // trigger the logo refresh.
            if (UIOptions.bUserLogosMostPriority != this.GetValueFromUI())
            {
                UIOptions.bUserLogosMostPriority = this.GetValueFromUI();
                ChannelLogosManager.AfterChangeLogoFolder();
            }
        }

        protected override bool GetValue()
        {
            return UIOptions.bUserLogosMostPriority;
        }

        protected override string GetValueName()
        {
            return "Options_UserLogosP";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("More priority logos from folder");
        }
    }
}
