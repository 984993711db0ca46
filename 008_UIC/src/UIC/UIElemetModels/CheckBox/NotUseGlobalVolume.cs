/*
 * Checkbox model whose box is the inverse of UIOptions.bUseGlobalVolume. GetValue and OnOK both
 * negate the value, so a true option shows unchecked, and checking the box stores false.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class NotUseGlobalVolume : BaseModel
    {
        public NotUseGlobalVolume(LeftMenuPageModelContext context)
            :base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bUseGlobalVolume = !this.GetValueFromUI();

        }

        protected override bool GetValue()
        {
            return !UIOptions.bUseGlobalVolume;
        }

        protected override string GetValueName()
        {
            return "Options_NotUseGlobalVolume";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Not use device volume");
        }
    }
}
