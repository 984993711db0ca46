/*
 * Number panel for the minimum recording length, in seconds, stepping by one minute. It shows 0
 * while the feature is off. On OK it enables the feature for any non-negative value and stores the
 * seconds.
 */
using System;
using System.Text;

using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
    class RecordMinFile: BaseModel
    {
        public RecordMinFile(LeftMenuPageModelContext context, IGroup group) : base(context, group)
        {
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinus2MenuCaptionButtonWidth);
        }

        public bool IsChanged()
        {
            // True when the panel value differs from the stored setting.
            return GetValue()!=GetValueFromUI();
        }

        public override void OnOK()
        {
            long v = GetValueFromUI();
            // Any non-negative value, 0 included, turns the flag on.
            CPC.Engines.EnginesSettings.Record.m_bDoMinFileRec2 = v >=0;
            CPC.Engines.EnginesSettings.Record.m_MinFileRec = TimeSpan.FromSeconds(v);
        }

        protected override int GetValue()
        {
            // The cast truncates: 90.5 s shows as 90.
            return CPC.Engines.EnginesSettings.Record.m_bDoMinFileRec2 ? (int)CPC.Engines.EnginesSettings.Record.m_MinFileRec.TotalSeconds : 0;
        }
        protected override int GetMaxValue()
        {
            return Int32.MaxValue;
        }
        protected override int GetMinValue()
        {
            return 0;
        }
        protected override int GetStepValue()
        {
            // 60 seconds per step, so each click changes the value by a minute.
            return 60;
        }

        protected override string GetValueName()
        {
            return "Options_RecTimeMin";
        }

        protected override string GetCaption(int p)
        {
            return CPC.Loc.GetString("Discard file shorter than");
        }
    }
}
