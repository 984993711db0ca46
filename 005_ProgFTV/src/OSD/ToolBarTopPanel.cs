using System;
using CPC.UI;
using UIC.OSD;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The toolbar at the top of the OSD: the local time, HH:mm, and a button that opens the main
    /// menu.
    /// </summary>
    public class ToolBarTopPanel : BaseTopPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "toolbar", Orientation = StackOrientation.Horizontal };
        readonly Label _Time = new Label() { AutomationId = "time" };

        public ToolBarTopPanel(IOSDPanelOwner owner) : base(owner)
        {
            Button menu = new Button() { Text = "Menu", AutomationId = "mainmenu" };
            menu.Clicked += (s, e) => MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.MainMenu));
            Root.Children.Add(_Time);
            Root.Children.Add(menu);
            UpdateTime();
        }

        public override void OnTimer()
        {
            CPC.CpcApi.Owner.Threads_UIRun(UpdateTime);
        }

        void UpdateTime()
        {
            _Time.Text = DateTime.Now.ToString("HH:mm");
        }
    }
}
