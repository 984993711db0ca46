/*
 * Checkbox model bound to UIOptions.bLeftKeyForBack. The box starts from the option through
 * BaseModel, and OnOK writes the box state back into it.
 */
using CPC;
using System.Linq;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class LeftKeyForBack : BaseModel
    {
        public LeftKeyForBack(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bLeftKeyForBack = this.GetValueFromUI();

        }

        protected override bool GetValue()
        {
            return UIOptions.bLeftKeyForBack;
        }

        protected override string GetValueName()
        {
            return "Options_bLeftKeyForBack";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Left for back from folder");
        }

    }
}
