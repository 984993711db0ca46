using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// An action and its keys as one row: caption, user key, OS key and remote code; a tap on the
    /// row opens the model's learn-key dialog.
    /// </summary>
    class BindKeyItemView : StackLayout, IBindKeyItemView
    {
        readonly Label _Caption = new Label() { HorizontalOptions = LayoutOptions.FillAndExpand };
        readonly Label[] _Values = { new Label(), new Label(), new Label() };

        public BindKeyItemView(BindKeyItemModel model, string caption)
        {
            _Caption.Text = caption;
            Orientation = StackOrientation.Horizontal;
            Children.Add(_Caption);
            foreach (Label l in _Values)
                Children.Add(l);
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => model.OnClick();
            GestureRecognizers.Add(tap);
        }

        public void SetCaption(string s)
        {
            _Caption.Text = s;
        }

        /// <summary>
        /// index: 0 the user key, 1 the OS key, 2 the remote code.
        /// </summary>
        public void SetValue(int index, string s)
        {
            _Values[index].Text = s;
        }
    }
}
