/*
 * Checkbox model bound to UI.InputTypeManager.bTouchPressent. The box starts from the flag through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;
using UI = CPC.UI;

namespace UIC.UIElemetModels.CheckBox
{
    class TouchControlOptions : BaseModel
    {
        public TouchControlOptions(LeftMenuPageModelContext context)
            : base(context)
        {
        }

        public override void OnOK()
        {
            UI.InputTypeManager.bTouchPressent = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UI.InputTypeManager.bTouchPressent;
        }

        protected override string GetValueName()
        {
            return "Options_TouchControl";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("UseTouchControlLabel");
        }
    }
}
