/*
 * Edits the record split interval in minutes through a number up/down panel, backed by
 * EnginesSettings.Record. A value of 0 means no splitting. Each arrow step adds or removes 60
 * minutes.
 */
using System;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
     class RecordSplitterTime : BaseModel
    {
        public RecordSplitterTime(LeftMenuPageModelContext context, IGroup group)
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
            CPC.Engines.EnginesSettings.Record.m_bDoSplitByTime = ls > 0;
            // The split flag follows the value, so 0 turns time splitting off. The minutes are
            // stored as a TimeSpan.
            CPC.Engines.EnginesSettings.Record.m_SplitByTime = TimeSpan.FromMinutes(ls);
        }

        protected override int GetValue()
        {
            // TotalMinutes is truncated by the int cast, so 90.5 minutes shows as 90. While time
            // splitting is off, the panel shows 0.
            return (int)(CPC.Engines.EnginesSettings.Record.m_bDoSplitByTime ? CPC.Engines.EnginesSettings.Record.m_SplitByTime.TotalMinutes : 0);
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
            return 60;
        }

        protected override string GetValueName()
        {
            return "Options_RecTimeSpl";
        }

        protected override string GetCaption(int p)
        {
            return CPC.Loc.GetString("Split file by time2");
        }
    }
}
