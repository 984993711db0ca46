/*
 * A horizontal stack of two vertical stacks, each handed out as a group so elements can be added
 * to the left or the right column.
 */
using ProgFTV.UIElements.Scaner;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// Two columns of element views side by side.
    /// </summary>
    class HorisontalGridView : StackLayout, IHorisontalGrid
    {
        readonly StackLayout _Left = new StackLayout();
        readonly StackLayout _Right = new StackLayout();

        public HorisontalGridView()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_Left);
            Children.Add(_Right);
        }

        /// <summary>
        /// Each call wraps the same column in a new helper, so views added through any of these
        /// helpers end up in that one column.
        /// </summary>
        public IGroup IGroup_GetLeftParent() => new ScannerLayoutView.GroupHelper(_Left);

        public IGroup IGroup_GeRightParent() => new ScannerLayoutView.GroupHelper(_Right);
    }
}
