/*
 * Checkbox model bound to the global OpenUrlManager.bAddChannelToList flag: GetValue reports the
 * flag, OnOK writes the box state back into it, and the caption is looked up through CPC.Loc.
 */
namespace UIC.UIElemetModels.CheckBox
{
    class AddChannelToList : BaseModel
    {
        public AddChannelToList(LeftMenuPages.LeftMenuPageModelContext context) : base(context)
        {
        }
        public override void OnOK()
        {
            CPC.UI.OpenUrlManager.bAddChannelToList = GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return  CPC.UI.OpenUrlManager.bAddChannelToList;
        }

        protected override string GetValueName()
        {
            return "OpenUrl_AddChannel";
        }

        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Add channel to list");
        }
    }
}
