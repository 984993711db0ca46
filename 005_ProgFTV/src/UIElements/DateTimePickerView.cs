using System.Collections.Generic;
using UIC.UIElemetModels;
using UIC.UIElemetModels.DateTimePicker;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A date or time as one row: caption, the value as text and the number pickers of its parts.
    /// A tap on the row opens the pickers (the model makes them, SetupPicker, the first time) or,
    /// when they are open, ends the editing as Leave does.
    /// </summary>
    class DateTimePickerView : CaptionRowView, IDateTimePickerView
    {
        readonly DateTimePickerModel _Model;
        readonly Label _Value = new Label() { VerticalOptions = LayoutOptions.Center };
        readonly List<MyNumberPickerView> _Pickers = new List<MyNumberPickerView>();
        bool _Editing;

        public DateTimePickerView(DateTimePickerModel model)
        {
            _Model = model;
            Children.Add(_Value);
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (_Editing)
                    Leave();
                else
                    Edit();
            };
            GestureRecognizers.Add(tap);
        }

        void Edit()
        {
            if (_Pickers.Count == 0)
                _Model.SetupPicker();
            foreach (MyNumberPickerView p in _Pickers)
                p.IsVisible = true;
            _Editing = true;
        }

        /// <summary>
        /// The picker goes to the end of the row.
        /// </summary>
        public IMyNumberPicker AddPicker(MyNumberPickerView p)
        {
            _Pickers.Add(p);
            Children.Add(p);
            return p;
        }

        public void SetValue(string s)
        {
            _Value.Text = s;
        }

        public string GetValue() => _Value.Text ?? "";

        /// <summary>
        /// Editing ends: the model takes the value of the pickers and shows it, the pickers close
        /// and the row gives up the focus.
        /// </summary>
        public void Leave()
        {
            if (_Editing)
            {
                _Editing = false;
                _Model.UpdateValue();
                _Model.SetText();
                foreach (MyNumberPickerView p in _Pickers)
                    p.IsVisible = false;
            }
            Unfocus();
        }
    }
}
