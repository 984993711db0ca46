using UIC.UIElemetModels;
using UIC.UIElemetModels.Scanner;
using Xamarin.Forms;

namespace ProgFTV.UIElements.Scaner
{
    /// <summary>
    /// The scanner page: the signal, progress and buttons on the left, what was found on the right.
    /// The page hands it to the left panel as its view (GetViewObjectForListMode).
    /// </summary>
    class ScannerLayoutView : StackLayout, IScannerLayoutView
    {
        /// <summary>
        /// A stack layout as the group that element views are added to.
        /// </summary>
        public class GroupHelper : IGroup
        {
            readonly StackLayout _Layout;

            public GroupHelper(StackLayout layout)
            {
                _Layout = layout;
            }

            public object IGroup_GetParent() => _Layout;

            public int GetChildCount() => _Layout.Children.Count;
        }

        readonly StackLayout _Left = new StackLayout();
        readonly StackLayout _Right = new StackLayout();

        public ScannerLayoutView()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_Left);
            Children.Add(_Right);
        }

        public IGroup IScannerLayoutView_GetLeftPanelGroup() => new GroupHelper(_Left);

        public IGroup IScannerLayoutView_GetRightPanelGroup() => new GroupHelper(_Right);

        public void IScannerLayoutView_SetLeftVisible(bool v)
        {
            _Left.IsVisible = v;
        }

        public object GetViewObjectForListMode() => this;
    }
}
