using ProgFTV.UIElements.Scaner;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A column of element views that the page fills and empties as a whole.
    /// </summary>
    class MyGroupView : StackLayout, IMyGroupView
    {
        public MyGroupView()
        {
        }

        public IGroup IMyGroupView_GetGroup() => new ScannerLayoutView.GroupHelper(this);

        public void IMyGroupView_RemoveAll()
        {
            Children.Clear();
        }
    }
}
