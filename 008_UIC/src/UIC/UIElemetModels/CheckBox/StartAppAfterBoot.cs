/*
 * Checkbox model bound to UIOptions.bStartApplicationAfterBoot. The box starts from the option
 * through BaseModel, and OnOK writes the box state back into it. Its key
 * "OptionsStartAppAfterBoot" has no underscore.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class StartAppAfterBoot : BaseModel
    {
        public StartAppAfterBoot(LeftMenuPageModelContext context)
            :base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bStartApplicationAfterBoot = this.GetValueFromUI();

        }

        protected override bool GetValue()
        {
            return UIOptions.bStartApplicationAfterBoot;
        }

        protected override string GetValueName()
        {
            return "OptionsStartAppAfterBoot";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Start application after boot");
        }
    }
}
