/*
 * Puts a text box model on a Xamarin.Forms entry; the model gets change notices only after
 * ITextBox_EnableChangedEvent has run.
 */
using CPC;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A text or password field as one row: caption and the editable value.
    /// </summary>
    class TextBoxView : CaptionRowView, ITextBoxBaseView
    {
        readonly TextBoxBaseModel _Model;
        readonly Entry _Entry = new Entry() { HorizontalOptions = LayoutOptions.FillAndExpand };

        public TextBoxView(TextBoxBaseModel model, bool isPassword)
        {
            _Model = model;
            _Entry.IsPassword = isPassword;
            Children.Add(_Entry);
        }

        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            _Model.OnTextChanged();
        }

        /// <summary>
        /// Setting the text raises TextChanged too, once the change event is enabled.
        /// </summary>
        public void SetValue(string s)
        {
            _Entry.Text = s;
        }

        /// <summary>
        /// An entry that was never given text reports "" instead of null.
        /// </summary>
        public string GetValue() => _Entry.Text ?? "";

        public void ITextBox_EnableChangedEvent()
        {
            // Removing the handler first makes repeated calls subscribe only once.
            _Entry.TextChanged -= Entry_TextChanged;
            _Entry.TextChanged += Entry_TextChanged;
        }

        public void ITextBox_SetDoneAndNextEventFromKeybaord(CpcApi.SimpleHandler ev)
        {
            // Each call adds one more handler for the keyboard's done key.
            _Entry.Completed += (s, e) => ev();
        }

        public void ITextBox_RequestFocusOnEditor()
        {
            _Entry.Focus();
        }

        /// <summary>
        /// The "..." button goes after the entry, at the end of the row.
        /// </summary>
        public void ComboBox_CreatePropertiesButton(CpcApi.SimpleHandler ev)
        {
            Button b = new Button() { Text = "..." };
            b.Clicked += (s, e) => ev();
            Children.Add(b);
        }
    }
}
