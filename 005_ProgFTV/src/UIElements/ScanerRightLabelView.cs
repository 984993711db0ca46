using UIC.UIElemetModels.Scanner;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A value of the scanner page as one row: caption and value.
    /// </summary>
    class ScanerRightLabelView : StackLayout, IScanerRightLabelView
    {
        readonly Label _Value = new Label();

        public ScanerRightLabelView(string caption)
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(new Label() { Text = caption });
            Children.Add(_Value);
        }

        public void SetValueText(string s)
        {
            _Value.Text = s;
        }

        public void SetVisible(bool v)
        {
            IsVisible = v;
        }
    }
}
