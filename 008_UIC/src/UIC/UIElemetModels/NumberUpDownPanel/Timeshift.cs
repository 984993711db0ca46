/*
 * Up/down rows for engine and playback numbers: timeshift size in megabytes, buffering and audio
 * delay in milliseconds, the update interval of a custom list provider, and a teletext page
 * number. Each calls SetMinWidthID with the same width option. Values come from EnginesSettings,
 * the provider or a teletext owner, and the non-empty OnOK overrides write them back.
 * TeletextPageNumber hands its clicks and changes to an owner interface instead of stepping on its
 * own.
 */
using System.Text;

using CPC;

using CPC.Engines;
using Tools;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.NumberUpDownPanel;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
    class TimeshiftSize : BaseModel
    {
        /// <summary>
        /// Upper limit in megabytes until SetMax replaces it.
        /// </summary>
        private int _Max = 2000;
        public TimeshiftSize(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinus2MenuCaptionButtonWidth);
        }
        public override void OnOK()
        {
        }
        public long GetUiValue()
        {
            long curr = GetValueFromUI();
            // Converts megabytes back to bytes: 100 << 20 is 104,857,600. The shift is done on a
            // long, so large sizes do not overflow int.
            return curr << 20;
        }
        public void SetMax(int v)
        {
            // Lowering the limit below the shown value first moves the shown value down to the new
            // limit; SetValue does not call OnChanged.
            long curr = GetValueFromUI();
            if (curr > v)
            {
                SetValue(v);
            }
            _Max = v;
        }
        protected override int GetValue()
        {
            // Converts bytes to megabytes by shifting right 20 bits and dropping any remainder;
            // 2,147,483,648 bytes gives 2048.
            return (int)(EnginesSettings.TimeShiftSize >> 20);
        }
        protected override int GetMaxValue()
        {
            return _Max;
        }
        protected override int GetMinBorderValue()
        {
            // With minimum 0 and border 30, the size is either 0 or at least 30, and the first
            // step up from 0 lands on 40.
            return 30;
        }
        protected override int GetMinValue()
        {
            return 0;
        }
        protected override int GetStepValue()
        {
            return 20;
        }
        protected override string GetValueName()
        {
            return "Options_TimeshiftSize";
        }
        protected override string GetCaption(int p)
        {
            return Loc.GetString("Timeshift size");
        }
    }
    /// <summary>
    /// Buffering in milliseconds, from 0 to 60,000 in steps of 100, with a localized tooltip.
    /// </summary>
    class BufferingMS : BaseModel
    {
        public BufferingMS(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinus2MenuCaptionButtonWidth);
        }
        public override void OnOK()
        {
        }
        protected override int GetValue()
        {
            return EnginesSettings.BufferingMS;
        }
        protected override int GetMaxValue()
        {
            return 60 * 1000;
        }
        protected override int GetMinValue()
        {
            return 0;
        }
        protected override int GetStepValue()
        {
            return 100;
        }
        protected override string GetValueName()
        {
            return "Options_Buffering";
        }
        protected override string GetCaption(int p)
        {
            return string.Format(Loc.GetString("Buffering (ms)"), p);
        }
        protected override string GetToolTip()
        {
            return Loc.GetString("Buffering tooltip");
        }
    }

    /// <summary>
    /// Shows the provider's m_IntervalBetweenUpdatesInMinutes divided by 60 with integer division,
    /// so 150 shows as 2, and OK stores 2 * 60 = 120.
    /// </summary>
    class IntervalOfUpdates : BaseModel
    {
        Providers.CustomListProvider _Provider;
        public IntervalOfUpdates(LeftMenuPageModelContext context, Providers.CustomListProvider prov, IGroup group)
            : base(context, group)
        {
            _Provider = prov;
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinus2MenuCaptionButtonWidth);
            // The base constructor ran GetValue before _Provider was assigned and so got 0; this
            // replaces that value, and any value from saved state, with the provider's value.
            SetValue(GetValue());
        }
        public override void OnOK()
        {
            _Provider.m_IntervalBetweenUpdatesInMinutes = GetValueFromUI() * 60;
        }
        protected override int GetValue()
        {
            return _Provider == null ? 0 : _Provider.m_IntervalBetweenUpdatesInMinutes / 60;
        }
        protected override int GetMaxValue()
        {
            return 500;
        }
        protected override int GetMinValue()
        {
            return 0;
        }
        protected override int GetStepValue()
        {
            return 1;
        }
        protected override string GetValueName()
        {
            return "Options_UpdateInterval";
        }
        protected override string GetCaption(int p)
        {
            return CPC.Loc.GetString("Interval of updates in hours");
        }
    }
    /// <summary>
    /// Audio delay in milliseconds, from -60,000 to 60,000 in steps of 50; the border equals the
    /// minimum, so no snapping applies.
    /// </summary>
    class AudioDelayMS : BaseModel
    {
        public AudioDelayMS(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinus2MenuCaptionButtonWidth);
        }
        public override void OnOK()
        {
            EnginesSettings.AudioDelayMS = GetValueFromUI();
        }
        protected override int GetValue()
        {
            return EnginesSettings.AudioDelayMS;
        }
        protected override int GetMaxValue()
        {
            return 60 * 1000;
        }
        protected override int GetMinValue()
        {
            return -60 * 1000;
        }
        protected override int GetStepValue()
        {
            return 50;
        }
        protected override string GetValueName()
        {
            return "Options_AudioDelay";
        }
        protected override string GetCaption(int p)
        {
            return string.Format(Loc.GetString("Audio delay (ms)"), p);
        }
    }

    class TeletextPageNumber : BaseModel
    {
        /// <summary>
        /// Callbacks through which the row reads the current page and asks its owner to change or
        /// step pages.
        /// </summary>
        public interface ITeletextPageNumberOwner
        {
            void TeletextPageNumberOwner_OnChangePage(int page);
            int TeletextPageNumberOwner_GetPageNumber();
            void TeletextPageNumberOwner_DoNextPage(int direction);
        }
        private TeletextPageNumber.ITeletextPageNumberOwner _Owner;
        /// <summary>
        /// While true, OnChanged does not forward value changes to the owner.
        /// </summary>
        public bool bDisableEvents = false;
        public TeletextPageNumber(LeftMenuPageModelContext context, TeletextPageNumber.ITeletextPageNumberOwner txt, IGroup group)
            : base(context, group)
        {
            _Owner = txt;
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinus2MenuCaptionButtonWidth);
            // The row starts disabled; BackFocusable enables it.
            Enable(false);
        }
        public void AfterCreate()
        {
            // During the base constructor _Owner was still null, so the row showed page 100; this
            // reads the owner's page once it is set.
            SetValue(GetValue());
        }
        public void SetOwner(TeletextPageNumber.ITeletextPageNumberOwner txt)
        {
            _Owner = txt;
        }
        public void BackFocusable()
        {
            Enable(true);
        }
        protected override int GetValue()
        {
            return _Owner == null ? 100 : _Owner.TeletextPageNumberOwner_GetPageNumber();
        }
        protected override int GetMaxValue()
        {
            return 999;
        }
        protected override int GetMinValue()
        {
            return 100;
        }
        protected override int GetStepValue()
        {
            return 1;
        }
        protected override string GetValueName()
        {
            return "Teletext_Page";
        }
        protected override string GetCaption(int p)
        {
            return null;
        }

        /// <summary>
        /// Left and right step pages through the owner and return true, so the base class does not
        /// change the number itself; _Owner must be set by then.
        /// </summary>
        protected override bool OnLeftClick()
        {
            _Owner.TeletextPageNumberOwner_DoNextPage(-1);
            return true;
        }

        protected override bool OnRightClick()
        {
            _Owner.TeletextPageNumberOwner_DoNextPage(1);
            return true;
        }

        protected override void OnChanged(int v)
        {
            if (!bDisableEvents)
            {
                _Owner.TeletextPageNumberOwner_OnChangePage(v);
            }
        }
    }
}
