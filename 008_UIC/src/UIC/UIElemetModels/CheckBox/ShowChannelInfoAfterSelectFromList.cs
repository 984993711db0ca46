/*
 * Checkbox model bound to UIOptions.bShowChannelInfoAfterSelectFromList. The box starts from the
 * option through BaseModel, and OnOK writes the box state back into it. Its saved-state key is
 * "Options_howChannelInfoAfterSelectFromList", spelled exactly as it stands.
 */
using CPC;
using System.Linq;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class ShowChannelInfoAfterSelectFromList : BaseModel
    {
        public ShowChannelInfoAfterSelectFromList(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bShowChannelInfoAfterSelectFromList = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bShowChannelInfoAfterSelectFromList;
        }

        protected override string GetValueName()
        {
            return "Options_howChannelInfoAfterSelectFromList";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Show ChInfo after open chennel from list");
        }
    }
}
