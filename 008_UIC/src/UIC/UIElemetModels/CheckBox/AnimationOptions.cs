/*
 * Checkbox model bound to UI.AnimationManager.IsEnabled, where UI is an alias for CPC.UI. The box
 * starts from the current flag, and OnOK writes the box state back into it.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;
using UI = CPC.UI;

namespace UIC.UIElemetModels.CheckBox
{
    class AnimationOptions : BaseModel
    {
        public AnimationOptions(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UI.AnimationManager.IsEnabled = this.GetValueFromUI();

        }

        protected override bool GetValue()
        {
            return UI.AnimationManager.IsEnabled;
        }

        protected override string GetValueName()
        {
            return "Options_Animation";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Animation");
        }
    }
}
