using UIC.UIElemetModels;
using UIC.UIElemetModels.DateTimePicker;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A date or time as one row: caption, the value as text and the number pickers of its parts.
    /// </summary>
    class DateTimePickerView : StackLayout, IDateTimePickerView
    {
        readonly Label _Caption = new Label() { VerticalOptions = LayoutOptions.Center };
        readonly Label _Value = new Label() { VerticalOptions = LayoutOptions.Center };

        public DateTimePickerView()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_Caption);
            Children.Add(_Value);
        }

        /// <summary>
        /// The picker goes to the end of the row.
        /// </summary>
        public IMyNumberPicker AddPicker(MyNumberPickerView p)
        {
            Children.Add(p);
            return p;
        }

        public void SetCaption(string s)
        {
            _Caption.Text = s;
        }

        public void SetValue(string s)
        {
            _Value.Text = s;
        }

        public string GetValue() => _Value.Text ?? "";

        public void SetTooltip(string s)
        {
            AutomationProperties.SetHelpText(this, s);
        }

        public void SetEnabled(bool en)
        {
            IsEnabled = en;
        }

        public void SetVisible(bool en)
        {
            IsVisible = en;
        }

        /// <summary>
        /// Xamarin.Forms lays the row out itself.
        /// </summary>
        public void SetMinWidthID(ESetMinWidthIDParam param)
        {
        }

        /// <summary>
        /// Editing ends: the row gives up the focus.
        /// </summary>
        public void Leave()
        {
            Unfocus();
        }
    }
}
