using CPC.Actions;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The search line over the channel list: shown while a search runs; what is typed into it
    /// searches the list (by number when it began with a digit).
    /// </summary>
    public class ChannelSearchManagerForms : ChannelSearchManager
    {
        readonly Entry _Text = new Entry() { AutomationId = "search", IsVisible = false };

        public ChannelSearchManagerForms(StackLayout place)
        {
            place.Children.Add(_Text);
            // The emptied line ends the search in the list too: set from this handler (a match
            // that plays), Forms changes it after the handler, when the search is already off.
            _Text.TextChanged += (s, e) =>
            {
                if (_SearchMode != ESearchMode.Disabled || string.IsNullOrEmpty(e.NewTextValue))
                    OnTextChanged();
            };
        }

        public override bool IsSeachModeVisible()
        {
            return _SearchMode != ESearchMode.Disabled;
        }

        /// <summary>
        /// The search line goes with the channel list it searches.
        /// </summary>
        public override void OnClosePanel()
        {
            SwitchSearchModeView(ESearchMode.Disabled, MyKeycode.Unknown);
        }

        /// <summary>
        /// The line empties before the search ends, so that the list shows all again.
        /// </summary>
        public override void SwitchSearchModeView(ESearchMode mode, MyKeycode key)
        {
            if (mode == ESearchMode.Disabled)
                _Text.Text = "";
            _SearchMode = mode;
            _Text.IsVisible = mode != ESearchMode.Disabled;
            if (mode != ESearchMode.Disabled)
                _Text.Focus();
        }

        /// <summary>
        /// The key that began the search is its first character.
        /// </summary>
        public override void OnSearchButton2(MyKeycode key, object KeyEvent)
        {
            bool digit = key >= MyKeycode.Num0 && key <= MyKeycode.Num9;
            if (_SearchMode == ESearchMode.Disabled)
                SwitchSearchModeView(digit ? ESearchMode.RcChannelNumbers : ESearchMode.NormalChars, key);
            if (digit)
                _Text.Text += (char)('0' + (key - MyKeycode.Num0));
            else if (key >= MyKeycode.A && key <= MyKeycode.Z)
                _Text.Text += (char)('a' + (key - MyKeycode.A));
        }

        protected override string GetText()
        {
            return _Text.Text ?? "";
        }
    }
}
