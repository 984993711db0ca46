using CPC.UI;
using ProgFTV.UIElements;
using UIC.LeftMenuPages;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The left panel: each page the program switches to is built from its page model with the
    /// shell's views, with its buttons under it (a list has none; a button goes to the page as back
    /// with that button); the panel hides while no page is shown.
    /// </summary>
    public class LeftMenuPanelManagerForms : LeftMenuPanelManager
    {
        readonly View _Panel;
        readonly StackLayout _PageHost = new StackLayout();

        public LeftMenuPanelManagerForms(View panel, StackLayout place)
        {
            _Panel = panel;
            place.Children.Add(_PageHost);
        }

        protected override void CreateAndSetPanel(ELeftPanelMode mode, MenuPanelInitParams imps)
        {
            if (_MenuPanel != null)
                _MenuPanel.OnDestroy();
            _MenuPanel = null;
            _PageHost.Children.Clear();
            _Panel.IsVisible = !CPC.UI.LeftPanelMode.IsNone(mode);
            if (!_Panel.IsVisible)
                return;

            StackLayout content = new StackLayout();
            _PageHost.Children.Add(content);
            UIElemetModelsViewCreatorForms creator = new UIElemetModelsViewCreatorForms(content,
                btn => OnBackPressed(btn, false));
            int focus = -1;
            LeftMenuPageModelContext page = LeftMenuPageModelContext.Create(mode, _PageHost, _InstanceState, creator, imps, ref focus);
            if (page == null)
                return;
            PlaceListView(page, content);
            if (page.IsNeedButtons() && !creator.IsButtonsAdded && !LeftMenuPageModelContext.IsListModeDialog(mode))
                creator.AddButtons(page, creator.RootGroup);
            MainUIManager.LeftMenuPanelCaptionModel.SetCaption(page.GetCaption());
            _MenuPanel = new LeftPageForms(page);
            page.AfterCreateLeftPanel();
            page.bAfterCreateLeftPanelCalled = true;
            // a page opened with an error (a failed login) is told it as the parameters of an open page
            if (imps != null && !string.IsNullOrEmpty(imps.ErrorText))
                _MenuPanel.OnUpdateOfParameter(imps);
            PlaceListView(page, content);
            if (focus >= 0)
                creator.ILeftMenuPageOwnerApi_SetFocus(focus);
        }

        /// <summary>
        /// The page goes at once (no animation) when the panel hides over what plays.
        /// </summary>
        protected override void DoHideWithAnimation(MenuPanelInitParams imps)
        {
            CreateAndSetPanel(ELeftPanelMode.None, null);
        }

        /// <summary>
        /// A list page (channel list, scanner) hands its view over instead of filling the stack.
        /// </summary>
        static void PlaceListView(LeftMenuPageModelContext page, StackLayout content)
        {
            View v = page.GetViewObjectForListMode() as View;
            if (v != null && v.Parent == null)
                content.Children.Add(v);
        }

        /// <summary>
        /// The page changed its parameters (a submenu): it is built again with them.
        /// </summary>
        public override void UpdateMenuPanelView()
        {
            CreateAndSetPanel(LeftPanelMode, CurrentMenuPanelParam);
            MainUIManager.LeftMenuPanelCaptionModel.UpdateState2(LeftPanelMode, IsMainMenuNow(), MainUIManager._m.IUIMainApi_VideoPanel_GetMode());
        }

        public override void SetMenuCaption(string s)
        {
            MainUIManager.LeftMenuPanelCaptionModel.SetCaption(s);
        }
    }
}
