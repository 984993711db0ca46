/*
 * Checkbox model bound to UIOptions.bCyclicMoving. The box starts from the option, and OnOK writes
 * the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class CyclicMoving : BaseModel
    {
        public CyclicMoving(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bCyclicMoving = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bCyclicMoving;
        }

        protected override string GetValueName()
        {
            return "Options_bCyclicMoving";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("CyclicMovingLabel");
        }
    }
}
