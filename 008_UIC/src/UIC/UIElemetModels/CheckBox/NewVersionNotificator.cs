/*
 * Checkbox model for the check-for-updates-on-startup option. It reads the notifier's IsEnabled
 * state through the TaskManager singleton and, on OK, hands the box state to SetEnableState rather
 * than assigning a field.
 */
namespace UIC.UIElemetModels.CheckBox
{
    class NewVersionNotificator : BaseModel
    {
        public NewVersionNotificator(LeftMenuPages.LeftMenuPageModelContext context) : base(context)
        {
        }
        public override void OnOK()
        {
            ExchangeHub.TaskManager._m.NewVersionNotificator.SetEnableState(GetValueFromUI());
        }
        protected override bool GetValue()
        {
            return ExchangeHub.TaskManager._m.NewVersionNotificator.IsEnabled;
        }

        protected override string GetValueName()
        {
            return "Options_NewVersionNotificator";
        }

        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Check for updates on startup");
        }
    }
}
