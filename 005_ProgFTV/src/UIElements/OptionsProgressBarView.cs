using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A progress bar of a page, filled to value of max.
    /// </summary>
    class OptionsProgressBarView : ProgressBar, IOptionsProgressBarView
    {
        int _Max = 100;
        int _Value;

        public OptionsProgressBarView()
        {
        }

        public void SetValue(int v)
        {
            _Value = v;
            Progress = _Max > 0 ? (double)_Value / _Max : 0;
        }

        public void SetVisible(bool v)
        {
            IsVisible = v;
        }

        public void SetMax(int v)
        {
            _Max = v;
            SetValue(_Value);
        }
    }
}
