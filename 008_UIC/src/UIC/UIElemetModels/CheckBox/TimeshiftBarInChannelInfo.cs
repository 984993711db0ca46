/*
 * Checkbox model bound to UIOptions.bShowTimeshiftForTV. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class TimeshiftBarInChannelInfo : BaseModel
    {
        public TimeshiftBarInChannelInfo(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bShowTimeshiftForTV = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bShowTimeshiftForTV;
        }

        protected override string GetValueName()
        {
            return "Options_TimeshiftBarInChannelInfo";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Show Timeshift bar in channel ChInfo");
        }
    }
}
