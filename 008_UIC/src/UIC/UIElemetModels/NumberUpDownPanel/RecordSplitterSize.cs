/*
 * Edits the record split size in megabytes through a number up/down panel, reading from and
 * writing to EnginesSettings.Record. A value of 0 means no splitting. The arrows step by 1024 MB.
 */
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
    class RecordSplitterSize : BaseModel
    {
        public RecordSplitterSize(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinus2MenuCaptionButtonWidth);
        }

        public bool IsChanged()
        {
            return GetValue() != GetValueFromUI();
        }

        public override void OnOK()
        {
            long ls = GetValueFromUI();
            // Shifting left by 20 converts megabytes to bytes, so 1024 becomes 1073741824.
            // Entering 0 stores a size of 0 and also clears the split flag.
            CPC.Engines.EnginesSettings.Record.m_SplitBySize = ls << 20; //in mb
            CPC.Engines.EnginesSettings.Record.m_bDoSplitBySize = ls > 0;
        }

        protected override int GetValue()
        {
            // Shifting right by 20 turns the stored bytes back into megabytes. While size
            // splitting is off, the panel shows 0 whatever size is stored.
            return (int)(CPC.Engines.EnginesSettings.Record.m_bDoSplitBySize ? CPC.Engines.EnginesSettings.Record.m_SplitBySize >> 20 : 0);
        }

        protected override int GetMaxValue()
        {
            return int.MaxValue;
        }

        protected override int GetMinValue()
        {
            return 0;
        }

        protected override int GetStepValue()
        {
            return 1024;
        }

        protected override string GetValueName()
        {
            return "Options_RecSzSpl";
        }

        protected override string GetCaption(int p)
        {
            return CPC.Loc.GetString("Split file by size");
        }
    }
}
