/*
 * Checkbox model for the UIOptions.ExitDialog setting: GetValue reports the stored flag, OnOK
 * copies the box state back into it, and the caption is looked up through CPC.Loc.
 */
namespace UIC.UIElemetModels.CheckBox
{
    class ExitDialog : BaseModel
    {
        public ExitDialog(LeftMenuPages.LeftMenuPageModelContext context) : base(context)
        {
        }

        public override void OnOK()
        {
            CPC.UIOptions.ExitDialog = GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return CPC.UIOptions.ExitDialog;
        }

        protected override string GetValueName()
        {
            return "Options_ExitDialog";
        }

        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Show confirmation dialog on exit");
        }
    }
}
