/*
 * Up/down row for the menu auto-hide delay in whole seconds, from 2 to 30; OnOK writes the shown
 * value back to UIOptions as a TimeSpan.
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
    class MenuAutoHideDelay : BaseModel
    {
        public MenuAutoHideDelay(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
        }
        public override void OnOK()
        {
            UIOptions.MenuAutoHideDelay = TimeSpan.FromSeconds((double)GetValueFromUI());
        }

        protected override int GetValue()
        {
            // The int cast drops fractions, so 2.9 seconds shows as 2.
            return (int)UIOptions.MenuAutoHideDelay.TotalSeconds;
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
            return "Options_MenuAutoHideDelay";
        }
        protected override string GetCaption(int p)
        {
            // The localized text serves as the format string, with the seconds passed in.
            return string.Format(Loc.GetString("Hide menu after"), p);
        }
    }
}
