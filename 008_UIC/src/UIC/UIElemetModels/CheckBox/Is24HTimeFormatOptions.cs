/*
 * Checkbox model bound to UIOptions.Is24HTimeFormat. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class Is24HTimeFormatOptions : BaseModel
    {
        public Is24HTimeFormatOptions(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.Is24HTimeFormat = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.Is24HTimeFormat;
        }

        protected override string GetValueName()
        {
            return "Options_24HTime";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("24HTimeFormatLabel");
        }
    }
}
