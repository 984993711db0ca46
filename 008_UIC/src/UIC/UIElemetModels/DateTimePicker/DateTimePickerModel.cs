/*
 * Shared base for the date and time pickers. It owns the picker view and three MyNumberPicker
 * slots. The pickers are null until a subclass's SetupPicker creates them. UpdateValue collects
 * their values into the subclass's SetValue, and OnFinish, which each MyNumberPicker calls on
 * Enter or Back, leaves the view.
 */
using System;
using Tools;

using UIC.LeftMenuPages;
using CPC.Actions;


namespace UIC.UIElemetModels.DateTimePicker
{
    public class DateTimePickerModel : UIElemetBaseModel
    {
        public IDateTimePickerView _View;
        protected LeftMenuPageModelContext _Context;

        protected MyNumberPicker _HoursPicker;
        protected MyNumberPicker _MinutesPicker;
        protected MyNumberPicker _SecondsPicker;

        private string _StateName;

        public DateTimePickerModel(LeftMenuPageModelContext context, IGroup group, string caption, string stateName)
            : base(context)
        {
            _Context = context;
            this._View = context.Creater.CreateDateTimePicker(group, this);
            _StateName = stateName;
            _View.SetCaption(caption);
        }

        public virtual void SetupPicker()
        {
        }

        public void UpdateValue()
        {
            // This needs SetupPicker to have run first, or the picker fields are still null. It
            // does not refresh the text, so SetText is a separate call.
            SetValue(_HoursPicker.Value, _MinutesPicker.Value, _SecondsPicker.Value);
        }

        protected virtual void SetValue(int h, int m, int s)
        {
        }

        public virtual void SetText()
        {
        }

        public void OnFinish(object sender, EventArgs ev)
        {
            _View.Leave();
        }
    }
}
