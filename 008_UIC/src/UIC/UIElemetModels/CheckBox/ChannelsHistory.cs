/*
 * Checkbox model bound to UIOptions.bChannelsHistory. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class ChannelsHistory : BaseModel
    {
        public ChannelsHistory(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bChannelsHistory = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bChannelsHistory;
        }

        protected override string GetValueName()
        {
            return "Options_ChannelsHistory";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("History");
        }
    }
}
