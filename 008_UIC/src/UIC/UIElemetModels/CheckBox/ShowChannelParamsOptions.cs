/*
 * Two checkbox models with the same pattern: one bound to UIOptions.bShowChannelParameters and one
 * bound to UIOptions.bShowGuideDescriptionInChannelList. Each starts from its option through
 * BaseModel, writes the box state back in OnOK, and keeps a separate saved-state key.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class ShowChannelParamsOptions : BaseModel
    {
        public ShowChannelParamsOptions(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bShowChannelParameters = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bShowChannelParameters;
        }

        protected override string GetValueName()
        {
            return "Options_ShowChannelParams";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("ShowChannelParamsLabel");
        }
    }

    /// <summary>
    /// Bound to the guide-description option. Its key "Options_ChannelGuideDescr" differs from the
    /// one above, so both boxes can sit on the same page without overwriting each other's saved
    /// state.
    /// </summary>
    class ShowChannelGuideDescrOption : BaseModel
    {
        public ShowChannelGuideDescrOption(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            UIOptions.bShowGuideDescriptionInChannelList = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return UIOptions.bShowGuideDescriptionInChannelList;
        }

        protected override string GetValueName()
        {
            return "Options_ChannelGuideDescr";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("ShowChannelGuideDescr");
        }
    }
}
