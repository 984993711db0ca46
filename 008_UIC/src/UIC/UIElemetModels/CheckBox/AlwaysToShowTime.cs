/*
 * Checkbox model bound to UIOptions.bAlwaysToShowTime. GetValue seeds the box through BaseModel,
 * and OnOK copies the box state back to the option. GetValueName gives the key for saved instance
 * state.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class AlwaysToShowTime : BaseModel
    {
        public AlwaysToShowTime(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bAlwaysToShowTime = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bAlwaysToShowTime;
        }

        protected override string GetValueName()
        {
            return "Options_AlwaysToShowTime";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Always to show time");
        }
    }
}
