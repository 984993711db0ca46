using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A thin horizontal line between parts of a page.
    /// </summary>
    class DivLineView : BoxView, IDivLineView
    {
        public DivLineView()
        {
            HeightRequest = 1;
            Color = Color.Gray;
        }

        public void IDivLineView_SetVisible(bool v)
        {
            IsVisible = v;
        }
    }
}
