/*
 * Time picker built on DateTimePickerModel. It holds a TimeSpan and builds hour, minute and second
 * spinners from it. It shows the value through Tools.TimeFormat, in the local format or forced to
 * 24-hour when bForceWithoutPM_AM is set.
 */
using System;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.DateTimePicker
{
    public class TimePickerModel : DateTimePickerModel
    {
        public TimeSpan Value = new TimeSpan();

        public bool bForceWithoutPM_AM {
            get
            {
                return _bForceWithoutPM_AM;
            }
            set
            {
                // Setting the flag redraws at once, so the format changes without another SetText
                // call.
                _bForceWithoutPM_AM = value;
                SetText();
            }
        }
        public bool _bForceWithoutPM_AM = false;

        public TimePickerModel(LeftMenuPageModelContext context, IGroup group, string caption, TimeSpan value, string stateName)
            : base(context, group, caption, stateName)
        {
            Value = value;
            // The short text-box width is set before the first SetText.
            _View.SetMinWidthID(ESetMinWidthIDParam.TextBoxShortWidth);
            SetText();
        }

        public void Leave()
        {
            _View.Leave();
        }

        public override void SetText()
        {
            // The 24-hour string is used when forced. Otherwise LongTimeStringLocal chooses the
            // format.
            if (bForceWithoutPM_AM)
            {
                _View.SetValue( Tools.TimeFormat.LongTimeStringLocal24(Value));
            }
            else
            {
                _View.SetValue( Tools.TimeFormat.LongTimeStringLocal(Value));
            }
        }

        protected override void SetValue(int h, int m, int s)
        {
            Value = new TimeSpan(h, m, s);
        }

        public override void SetupPicker() 
        {
            // Hours run 0 to 23 and are not padded. Minutes and seconds run 0 to 59 and are
            // zero-padded, so the range keeps new TimeSpan in SetValue within one day.
            _HoursPicker = new MyNumberPicker(_Context, EMyNumberPickerType.Hours, Value.Hours, 0, 23, false, this);
            _MinutesPicker = new MyNumberPicker(_Context, EMyNumberPickerType.Minuts, Value.Minutes, 0, 59, true, this);
            _SecondsPicker = new MyNumberPicker(_Context, EMyNumberPickerType.Seconds, Value.Seconds, 0, 59, true, this);
        }

    }
}
