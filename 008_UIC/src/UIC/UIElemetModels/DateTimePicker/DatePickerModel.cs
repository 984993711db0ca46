/*
 * Date picker built on DateTimePickerModel. It reuses the hours, minutes and seconds slots for
 * day, month and year. SetupPicker creates the three number pickers from Value. UpdateValue then
 * passes their values into SetValue, and SetText shows the date as day.month.year without padding.
 */
using System;
using System.Linq;

using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.DateTimePicker
{
    public class DatePickerModel : DateTimePickerModel
    {
        public DateTime Value = new DateTime();


        public DatePickerModel(LeftMenuPageModelContext context, IGroup group, string caption, DateTime value, string stateName)
            : base(context, group, caption, stateName)
        {
            Value = value;
            SetText();
        }

        public override void SetText()
        {
            _View.SetValue(String.Format("{0}.{1}.{2}", Value.Day, Value.Month, Value.Year));
        }

        public void Leave()
        {
            _View.Leave();
        }

        protected override void SetValue(int h, int m, int s)
        {
            // The day is clamped to the real length of the month. For example, day 31 with month 4
            // gives day 30. The time part is always zero.
            Value = new DateTime(s, m, Math.Min(h, DateTime.DaysInMonth(s, m)), 0, 0, 0);
        }

        public override void SetupPicker()
        {
            _HoursPicker = new MyNumberPicker(_Context, EMyNumberPickerType.Hours, Value.Day, 1, 31, false, this);
            _MinutesPicker = new MyNumberPicker(_Context, EMyNumberPickerType.Minuts, Value.Month, 1, 12, false, this);
            // Day runs from 1 to 31 whatever the month, so the clamp in SetValue corrects
            // impossible days. The year picker's maximum of 2050 gives it 4 digits in
            // MyNumberPicker.
            _SecondsPicker = new MyNumberPicker(_Context, EMyNumberPickerType.Seconds, Value.Year, 1960, 2050, false, this);
        }

    }
}
