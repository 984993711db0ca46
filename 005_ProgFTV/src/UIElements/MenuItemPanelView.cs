using CPC.UI.MenuPanels;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// An item of a menu page: its caption, with "[x] " or "[ ] " before it when it can be
    /// checked. A tap runs the item; the current item of the menu takes the focus once it is shown.
    /// </summary>
    class MenuItemPanelView : Label, IMenuItemPanelView
    {
        readonly bool _IsCurrent;

        public MenuItemPanelView(MenuPanelItem item, int index, int radioIndexIndex)
        {
            _IsCurrent = index == radioIndexIndex;
            Text = item.IsCheckable ? (item.Checked ? "[x] " : "[ ] ") + item.Caption : item.Caption;
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => item.OnClick(index);
            GestureRecognizers.Add(tap);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (_IsCurrent && Parent != null)
                Focus();
        }

        public void SetVisible(bool en)
        {
            IsVisible = en;
        }

        bool IMenuItemPanelView.IsVisible() => IsVisible;
    }
}
