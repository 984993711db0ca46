using CPC.UI;
using UIC.OSD;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The toolbar at the top of the OSD: the clock and a button that opens the main menu.
    /// </summary>
    public class ToolBarTopPanel : ClockTopPanel
    {
        public ToolBarTopPanel(IOSDPanelOwner owner) : base(owner, "toolbar")
        {
            Root.Orientation = StackOrientation.Horizontal;
            Button menu = new Button() { Text = "Menu", AutomationId = "mainmenu" };
            menu.Clicked += (s, e) => MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.MainMenu));
            Root.Children.Add(menu);
        }
    }
}
