using CPC.UI;
using UIC.UIManager;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The page of the video modes: no view of its own (the playback panel under it shows the
    /// picture); the equalizer command opens the OSD's equalizer, the menu key the channel's
    /// context menu.
    /// </summary>
    public class PlainVideoPanelForms : BaseVideoPanel
    {
        public override bool OnMenuButton()
        {
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelContext));
            return true;
        }

        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            if (cmd == EVideoPanelsCommands.Equalizer)
                UIC.OSD.OSDManager._m.ShowEqualizarPanel();
        }
    }
}
