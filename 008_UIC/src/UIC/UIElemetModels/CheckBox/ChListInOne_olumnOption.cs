/*
 * Checkbox model bound to UIOptions.bForceOneColumnList. It starts from the option, writes the box
 * state back in OnOK, and uses "Options_ChListOneСolumn" as its saved-state key.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class ChListInOneСolumnOption : BaseModel
    {
        public ChListInOneСolumnOption(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bForceOneColumnList = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bForceOneColumnList;
        }

        protected override string GetValueName()
        {
            return "Options_ChListOneСolumn";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Always one column");
        }
    }
}
