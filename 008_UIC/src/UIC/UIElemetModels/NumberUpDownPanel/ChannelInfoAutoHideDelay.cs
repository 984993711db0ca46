/*
 * Up/down row for the channel-info auto-hide delay in whole seconds, from 2 to 30; OnOK stores the
 * shown value back into UIOptions as a TimeSpan.
 */
using System;
using System.Text;

using CPC;

using CPC.Engines;
using Tools;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.NumberUpDownPanel;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
    class ChannelInfoAutoHideDelay : BaseModel
    {
        public ChannelInfoAutoHideDelay(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
        }
        public override void OnOK()
        {
            UIOptions.ChannelInfoAutoHideDelay = TimeSpan.FromSeconds((double)GetValueFromUI());
        }

        protected override int GetValue()
        {
            // The cast truncates, so a delay of 4.7 seconds shows as 4.
            return (int)UIOptions.ChannelInfoAutoHideDelay.TotalSeconds;
        }
        protected override int GetMaxValue()
        {
            return 30;
        }
        protected override int GetMinValue()
        {
            return 2;
        }
        protected override string GetValueName()
        {
            return "Options_ChannelInfoAutoHideDelay";
        }
        protected override string GetCaption(int p)
        {
            // The localized text is used as a format string, with the seconds as its argument.
            return string.Format(Loc.GetString("Hide channel info after"), p);
        }
    }
}
