/*
 * Checkbox model bound to UIOptions.bHiContrastFocus. Unlike most options here, it applies the
 * change as soon as the box toggles through OnChanged, and it also stores the value again in OnOK.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class HiContrastFocusOptions : BaseModel
    {
        public HiContrastFocusOptions(LeftMenuPageModelContext context)
            : base(context)
        {
        }

        public override void OnOK()
        {
            UIOptions.bHiContrastFocus = this.GetValueFromUI();
        }

        public override void OnChanged(bool v)
        {

            UIOptions.bHiContrastFocus = v;
            // The option is set before ApplyTheme is queued through Threads_UIRun, so the theme is
            // rebuilt with the new value.
            UicApi.Owner.Threads_UIRun(() =>
            {
                UicApi.Owner.ApplyTheme();
            });


        }


        protected override bool GetValue()
        {
            return UIOptions.bHiContrastFocus;
        }

        protected override string GetValueName()
        {
            return "Options_bHiContrastFocus";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("High visible cursor");
        }
    }
}
