/*
 * Checkbox model bound to UIOptions.bStopRadioInBackground. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class StopRadioInBackground : BaseModel
    {
        public StopRadioInBackground(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bStopRadioInBackground = this.GetValueFromUI();

        }

        protected override bool GetValue()
        {
            return UIOptions.bStopRadioInBackground;
        }

        protected override string GetValueName()
        {
            return "Options_StopRadioInBackground";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Stop radio stations when application not active");
        }
    }
}
