/*
 * Checkbox model bound to ChList.ChListOptions._m.m_bSkipCryptedChannels. The box starts from that
 * field, and OnOK writes the box state back into it. A localized tooltip is shown, and its text
 * key says the setting applies at scanning or import time rather than at once.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class SkipCryptedChannels : BaseModel
    {
        public SkipCryptedChannels(LeftMenuPageModelContext context)
            : base(context)
        {

        }

        public override void OnOK()
        {
            ChList.ChListOptions._m.m_bSkipCryptedChannels = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return ChList.ChListOptions._m.m_bSkipCryptedChannels;
        }

        protected override string GetValueName()
        {
            return "Options_SkipCrypted";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Not to add crypted channels to list");
        }

        protected override string GetToolTip()
        {
            return Loc.GetString("It is applied in scanning or importing time");
        }
    }
}
