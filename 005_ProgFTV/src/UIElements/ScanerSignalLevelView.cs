using UIC.UIElemetModels.Scanner;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A signal level of the scanner page as one row: caption, a bar of the level in percent and
    /// the level as text, with " locked" when the tuner has locked.
    /// </summary>
    class ScanerSignalLevelView : StackLayout, IScanerSignalLevelView
    {
        readonly ProgressBar _Bar = new ProgressBar() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
        readonly Label _Value = new Label();

        public ScanerSignalLevelView(string caption)
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(new Label() { Text = caption });
            Children.Add(_Bar);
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

        public void SetValue(int value, int lockedOrMinus, bool visble)
        {
            _Bar.Progress = value / 100.0;
            _Value.Text = value.ToString() + (lockedOrMinus > 0 ? " locked" : "");
            IsVisible = visble;
        }
    }
}
