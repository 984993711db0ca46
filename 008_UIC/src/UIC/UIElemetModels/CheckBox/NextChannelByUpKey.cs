/*
 * Checkbox model bound to UIOptions.bNextChannelByUpKey. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class NextChannelByUpKey : BaseModel
    {
        public NextChannelByUpKey(LeftMenuPageModelContext context)
            : base(context)
        {
        }

        public override void OnOK()
        {
            UIOptions.bNextChannelByUpKey = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bNextChannelByUpKey;
        }

        protected override string GetValueName()
        {
            return "Options_bNextChannelByUpKey";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("NextChannelByUpKey");
        }
    }
}
