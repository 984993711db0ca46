/*
 * Checkbox model bound to UI.InputTypeManager.bRcPressent, where UI is an alias for CPC.UI. The
 * box starts from the flag through BaseModel, and OnOK writes the box state back into it.
 */
using System.Text;
using CPC.Actions;
using CPC;
using UIC.LeftMenuPages;
using UI = CPC.UI;

namespace UIC.UIElemetModels.CheckBox
{
    class RemoteControlOptions : BaseModel
    {
        public RemoteControlOptions(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UI.InputTypeManager.bRcPressent = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UI.InputTypeManager.bRcPressent;
        }

        protected override string GetValueName()
        {
            return "Options_RemoteControl";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("UseRemoteControlLabel");
        }
    }
}
