using CPC;
using System.Text;
using UIC.LeftMenuPages;
using UIC.UIManager;

namespace UIC.UIElemetModels.CheckBox
{
    /// <summary>
    /// Checkbox model bound to UIOptions.bTopmostWindow. On OK it also pushes a changed value to
    /// the main window.
    /// </summary>
    class TopmostOptions : BaseModel
    {
        public TopmostOptions(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            var val = this.GetValueFromUI();

            // The window is only touched when the value actually differs, so pressing OK without a
            // change does not call IAppMainWindow_SetTopmost.
            if(val != UIOptions.bTopmostWindow)
            {
                UIOptions.bTopmostWindow = val;
                MainUIManager.AppMainWindow.IAppMainWindow_SetTopmost(val);
            }

        }

        protected override bool GetValue()
        {
            return UIOptions.bTopmostWindow;
        }

        protected override string GetValueName()
        {
            return "Options_Topmost";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Topmost");
        }
    }
}
