using CPC;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A choice as one row: caption and the chosen value; a tap on the row opens the model's list
    /// of choices.
    /// </summary>
    class ComboBoxView : CaptionRowView, ITextBoxBaseView
    {
        readonly Label _Value = new Label() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };

        public ComboBoxView(TextBoxBaseModel model)
        {
            Children.Add(_Value);
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => model.OnShowPopupDialog();
            GestureRecognizers.Add(tap);
        }

        public void SetValue(string s)
        {
            _Value.Text = s;
        }

        public string GetValue() => _Value.Text ?? "";

        /// <summary>
        /// The value is not typed, so there is no text change to report.
        /// </summary>
        public void ITextBox_EnableChangedEvent()
        {
        }

        /// <summary>
        /// No keyboard edits the value.
        /// </summary>
        public void ITextBox_SetDoneAndNextEventFromKeybaord(CpcApi.SimpleHandler ev)
        {
        }

        public void ITextBox_RequestFocusOnEditor()
        {
            Focus();
        }

        public void ComboBox_CreatePropertiesButton(CpcApi.SimpleHandler ev)
        {
            Button b = new Button() { Text = "..." };
            b.Clicked += (s, e) => ev();
            Children.Add(b);
        }
    }
}
