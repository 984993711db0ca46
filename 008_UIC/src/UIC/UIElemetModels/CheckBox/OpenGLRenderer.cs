/*
 * Checkbox model bound to UI.VideoOptionsManager.bUseOpenGl. The box starts from the flag, and
 * OnOK writes the box state back into it. It is one of the few models with a localized tooltip,
 * which BaseModel applies at construction and again on a localization change.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;
using UI = CPC.UI;

namespace UIC.UIElemetModels.CheckBox
{
    class OpenGLRenderer : BaseModel
    {
        public OpenGLRenderer(LeftMenuPageModelContext context)
            : base(context)
        {
        }

        public override void OnOK()
        {
            UI.VideoOptionsManager.bUseOpenGl = this.GetValueFromUI();

        }

        protected override bool GetValue()
        {
            return UI.VideoOptionsManager.bUseOpenGl;
        }

        protected override string GetValueName()
        {
            return "Options_OpenGL";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Use OpenGL renderer");
        }

        protected override string GetToolTip()
        {
            return Loc.GetString("OpenGL renderer tooltip");
        }
    }
}
