/*
 * Up/down row for the UI font size, stepping by 5 between UIOptions.MinFontSize and
 * UIOptions.MaxFontSize and saved under Options_FontSize.
 */
using System.Text;

using CPC;

using CPC.Engines;
using Tools;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.NumberUpDownPanel;
using UIC.UIManager;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
    class FontSize : BaseModel
    {
        public FontSize(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
        }
        public override void OnOK()
        {
            // Only a changed size is stored, and only then are the font size updated and the new
            // scale applied to the main UI, in that order.
            if (UIOptions.FontSize != GetValueFromUI())
            {
                UIOptions.FontSize = GetValueFromUI();
                UicApi.Owner.UpdateFontSize();
                UIManager.MainUIManager._m.IUIMainApi_ApplyNewScale();
            }
        }
        protected override int GetStepValue()
        {
            return 5;
        }
        protected override int GetValue()
        {
            return UIOptions.FontSize;
        }
        protected override int GetMaxValue()
        {
            return UIOptions.MaxFontSize;
        }
        protected override int GetMinValue()
        {
            return UIOptions.MinFontSize;
        }
        protected override string GetValueName()
        {
            return "Options_FontSize";
        }
        protected override string GetCaption(int p)
        {
            // The localized text is used as a format string, with the size as its argument.
            return string.Format(Loc.GetString("Font size"), p);
        }
    }
}
