/*
 * Checkbox model bound to UIOptions.bChListOnAllScreen. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class ChListOnAllScreenOption : BaseModel
    {
        public ChListOnAllScreenOption(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bChListOnAllScreen = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bChListOnAllScreen;
        }

        protected override string GetValueName()
        {
            return "Options_ChListOnAllScreen";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("ChList on all screen");
        }
    }
}
