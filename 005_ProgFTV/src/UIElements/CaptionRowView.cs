using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A field as one row that begins with its caption; its tooltip is the row's help text.
    /// </summary>
    class CaptionRowView : StackLayout
    {
        protected readonly Label _Caption = new Label() { VerticalOptions = LayoutOptions.Center };

        public CaptionRowView()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_Caption);
        }

        public void SetCaption(string s)
        {
            _Caption.Text = s;
        }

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
    }
}
