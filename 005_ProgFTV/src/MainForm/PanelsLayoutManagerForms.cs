using CPC.UI;
using ProgFTV.Code;
using ProgFTV.MyViews;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The main form of the shell: the video panel under the left menu panel and the OSD, the
    /// dialogs over all of them, and the managers of these panels that the start takes. It sizes
    /// the menu panel as the layout mode asks and hands the video mode and the colour scheme to the
    /// backdrop.
    /// </summary>
    public class PanelsLayoutManagerForms : PanelsLayoutManager, AppMainWindowManager.IAppMainWindowFormsImp
    {
        public readonly NativeGradiendBackground _RootLayout = new NativeGradiendBackground();
        public readonly Grid _VideoPanel = new Grid() { AutomationId = "video" };
        public readonly NativeGradiendBackground _LeftMenuAndOsdLayoutManager = new NativeGradiendBackground();
        public readonly NativeGradiendBackground _LeftPanel = new NativeGradiendBackground() { AutomationId = "menu", HorizontalOptions = LayoutOptions.Start };
        public readonly NativeGradiendBackground _OsdParentPanel = new NativeGradiendBackground() { AutomationId = "osd", VerticalOptions = LayoutOptions.End };
        public readonly StackLayout _DialogPanel = new StackLayout() { AutomationId = "dialog", IsVisible = false };
        public readonly Label _Tooltip = new Label() { AutomationId = "tooltip", IsVisible = false };
        readonly Label _AppHeader = new Label() { AutomationId = "title", IsVisible = false };

        public readonly LeftMenuPanelCaptionForms LeftMenuPanelCaption;
        public readonly LeftMenuPanelManagerForms LeftMenuPanelManager;
        public readonly VideoPanelManagerForms VideoPanelManager;
        public readonly ChannelSearchManagerForms ChannelSearchManager;
        public readonly OSDManagerForms OSDManager;
        public readonly PopupDialogsForms Dialogs;

        public PanelsLayoutManagerForms()
        {
            StackLayout left = new StackLayout();
            _LeftPanel.Children.Add(left);
            _LeftPanel.IsVisible = false;
            _LeftMenuAndOsdLayoutManager.Children.Add(_OsdParentPanel);
            _LeftMenuAndOsdLayoutManager.Children.Add(_LeftPanel);
            _RootLayout.Children.Add(_VideoPanel);
            _RootLayout.Children.Add(_LeftMenuAndOsdLayoutManager);
            _RootLayout.Children.Add(_DialogPanel);
            _RootLayout.Children.Add(_Tooltip);
            _RootLayout.Children.Add(_AppHeader);

            LeftMenuPanelCaption = new LeftMenuPanelCaptionForms(left);
            ChannelSearchManager = new ChannelSearchManagerForms(left);
            LeftMenuPanelManager = new LeftMenuPanelManagerForms(_LeftPanel, left);
            VideoPanelManager = new VideoPanelManagerForms(_VideoPanel);
            OSDManager = new OSDManagerForms(_OsdParentPanel);
            Dialogs = new PopupDialogsForms(_DialogPanel, _Tooltip);

            FtvBackgroudManager._m = new FtvBackgroudManager(this);
            AppMainWindowManager._m._IAppMainWindowFormsImp = this;
        }

        /// <summary>
        /// The video panel changed its mode, or the playback panel went.
        /// </summary>
        public void OnChangeMode(EVideoPanelMode mode)
        {
            FtvBackgroudManager._m.OnChangeMode(mode);
        }

        public void ApplyTheme()
        {
            FtvBackgroudManager._m.ApplyTheme(false);
        }

        /// <summary>
        /// The panel of what plays, in the video panel under its pages.
        /// </summary>
        public PlaybackPanelManager.IPlaybackPanelBase CreatePlaybackPanel(bool isRadio)
        {
            return new PlaybackPanelForms(_VideoPanel, isRadio);
        }

        /// <summary>
        /// The menu panel takes its share of the screen width (in portrait layouts with the video
        /// on top, of the height).
        /// </summary>
        protected override void UpdatePanelSizes(bool force, bool inResizeTime)
        {
            float share = DisplayState.GetMenuWidth(_MenuWithMode);
            if (_PlmMode == EPLMMode.VideoTop2 || _PlmMode == EPLMMode.EpgTop || _PlmMode == EPLMMode.RadioTop)
            {
                _LeftPanel.WidthRequest = DisplayState.ScreenWidthDip;
                _LeftPanel.HeightRequest = DisplayState.ScreenHeightDip * share;
                _LeftPanel.VerticalOptions = LayoutOptions.End;
            }
            else
            {
                _LeftPanel.WidthRequest = DisplayState.ScreenWidthDip * share;
                _LeftPanel.HeightRequest = DisplayState.ScreenHeightDip;
                _LeftPanel.VerticalOptions = LayoutOptions.Fill;
            }
            _LeftPanel.HorizontalOptions = CPC.UIOptions.RightMenuMode ? LayoutOptions.End : LayoutOptions.Start;
        }

        public bool IAppMainWindowFormsImp_UpdateAppHeaderState(bool v)
        {
            if (_AppHeader.IsVisible == v)
                return false;
            _AppHeader.IsVisible = v;
            return true;
        }

        public void IAppMainWindowFormsImp_SetTitle(string s)
        {
            _AppHeader.Text = s;
        }
    }
}
