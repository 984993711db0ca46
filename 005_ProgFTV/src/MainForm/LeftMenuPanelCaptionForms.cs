using CPC.Actions;
using CPC.UI;
using ProgFTV.MyViews;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The caption bar over the left panel: the back button, the caption, and the menu and search
    /// buttons of the list pages.
    /// </summary>
    public class LeftMenuPanelCaptionForms : LeftMenuPanelCaptionModel
    {
        readonly BackButton _Back;
        readonly Label _Caption = new Label() { AutomationId = "caption" };
        readonly Button _Menu = new Button() { Text = "≡", AutomationId = "Menu" };
        readonly Button _Search = new Button() { Text = "?", AutomationId = "Search" };

        /// <summary>
        /// Keys on the back button go to the caption model (down leaves the caption).
        /// </summary>
        class BackButton : Button, IPlatformInput
        {
            readonly LeftMenuPanelCaptionForms _Owner;
            public BackButton(LeftMenuPanelCaptionForms owner) { _Owner = owner; }
            public bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress) => _Owner.OnBackButton(key, isDown);
            public bool OnLongPress() => false;
        }

        public LeftMenuPanelCaptionForms(StackLayout place) : base(MainUIManager._m)
        {
            _Back = new BackButton(this) { Text = "<", AutomationId = "Back" };
            _Back.Clicked += (s, e) => back_Click2();
            _Menu.Clicked += (s, e) => _MenuButton_Click();
            _Search.Clicked += Search_Click;
            StackLayout bar = new StackLayout() { Orientation = StackOrientation.Horizontal };
            bar.Children.Add(_Back);
            bar.Children.Add(_Caption);
            bar.Children.Add(_Menu);
            bar.Children.Add(_Search);
            place.Children.Add(bar);
        }

        /// <summary>
        /// The main menu has no back button; the lists have the menu and search buttons.
        /// </summary>
        public override void UpdateState2(ELeftPanelMode p, bool isMainMenu, EVideoPanelMode vmp)
        {
            _Back.IsVisible = !isMainMenu && !UIC.LeftMenuPages.LeftMenuPageModelContext.IsHideBackButton(p);
            bool list = p == ELeftPanelMode.ChannelList_TvRadio || p == ELeftPanelMode.ChannelList_EPG || p == ELeftPanelMode.ChannelList_History;
            _Menu.IsVisible = list;
            _Search.IsVisible = list && !_Owner.IMenuCaptionPanelOwner_IsSearchMode();
        }

        public override void SetCaption(string s)
        {
            _Caption.Text = s;
        }

        public override bool FocusToBackButton()
        {
            return _Back.IsVisible && _Back.Focus();
        }

        public override bool IsBackButtonPresent()
        {
            return _Back.IsVisible;
        }
    }
}
