using UIC.TVSources;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A TV source as one row: a switch (on when the source is used) and its name. A tap on the
    /// row flips the switch and lets the model add, set up or drop the source.
    /// </summary>
    class TvSourcesMenuPanelItemView : CaptionRowView, ITvSourcesMenuPanelItemView
    {
        // The row takes the taps of the switch too, so every flip by the user reaches the model.
        readonly Switch _Switch = new Switch() { InputTransparent = true };

        public TvSourcesMenuPanelItemView(TvSourcesMenuPanelItem model)
        {
            Children.Insert(0, _Switch);
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                _Switch.IsToggled = !_Switch.IsToggled;
                model.caption_Click();
            };
            GestureRecognizers.Add(tap);
        }

        public void ITvSourcesMenuPanelItemView_SetCaption(string s) => SetCaption(s);

        public void ITvSourcesMenuPanelItemView_SetDesription(string s) => SetTooltip(s);

        public void ITvSourcesMenuPanelItemView_SetChecked(bool v)
        {
            _Switch.IsToggled = v;
        }

        public bool ITvSourcesMenuPanelItemView_GetChecked() => _Switch.IsToggled;

        public void ITvSourcesMenuPanelItemView_SetTextColor(bool isError)
        {
            _Caption.TextColor = isError ? Color.Red : Color.Default;
        }
    }
}
