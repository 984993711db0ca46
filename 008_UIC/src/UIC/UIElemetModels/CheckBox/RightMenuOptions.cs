/*
 * Checkbox model bound to UIOptions.RightMenuMode. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class RightMenuOptions : BaseModel
    {
        public RightMenuOptions(LeftMenuPageModelContext context)
            : base(context)
        {
        }

        public override void OnOK()
        {
            UIOptions.RightMenuMode = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.RightMenuMode;
        }

        protected override string GetValueName()
        {
            return "Options_RightMenuMode";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("RightMenuLabel");
        }
    }
}
