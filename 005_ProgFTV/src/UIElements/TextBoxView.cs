using CPC;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A text or password field as one row: caption and the editable value.
    /// </summary>
    class TextBoxView : StackLayout, ITextBoxBaseView
    {
        readonly TextBoxBaseModel _Model;
        readonly Label _Caption = new Label() { VerticalOptions = LayoutOptions.Center };
        readonly Entry _Entry = new Entry() { HorizontalOptions = LayoutOptions.FillAndExpand };

        public TextBoxView(TextBoxBaseModel model, bool isPassword)
        {
            _Model = model;
            Orientation = StackOrientation.Horizontal;
            _Entry.IsPassword = isPassword;
            Children.Add(_Caption);
            Children.Add(_Entry);
        }

        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            _Model.OnTextChanged();
        }

        public void SetCaption(string s)
        {
            _Caption.Text = s;
        }

        public void SetValue(string s)
        {
            _Entry.Text = s;
        }

        public string GetValue() => _Entry.Text ?? "";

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

        public void ITextBox_EnableChangedEvent()
        {
            _Entry.TextChanged -= Entry_TextChanged;
            _Entry.TextChanged += Entry_TextChanged;
        }

        public void ITextBox_SetDoneAndNextEventFromKeybaord(CpcApi.SimpleHandler ev)
        {
            _Entry.Completed += (s, e) => ev();
        }

        public void ITextBox_RequestFocusOnEditor()
        {
            _Entry.Focus();
        }

        public void ComboBox_CreatePropertiesButton(CpcApi.SimpleHandler ev)
        {
            Button b = new Button() { Text = "..." };
            b.Clicked += (s, e) => ev();
            Children.Add(b);
        }
    }
}
