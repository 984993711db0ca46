/*
 * Checkbox model bound to UI.VideoTapMode.bChannelListOnFirstTap, where UI is an alias for CPC.UI.
 * The box starts from the flag, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;
using UI = CPC.UI;

namespace UIC.UIElemetModels.CheckBox
{
    class OpenChannelListOnFirstTap : BaseModel
    {
        public OpenChannelListOnFirstTap(LeftMenuPageModelContext context)
            : base(context)
        {
        }

        public override void OnOK()
        {
            UI.VideoTapMode.bChannelListOnFirstTap = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UI.VideoTapMode.bChannelListOnFirstTap;
        }

        protected override string GetValueName()
        {
            return "Options_OpenChannelListOnFirstTap";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Open channel list on first tap");
        }
    }
}
