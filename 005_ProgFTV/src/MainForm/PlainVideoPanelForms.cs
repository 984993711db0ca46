using CPC.Engines;
using CPC.UI;
using UIC.UIManager;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The page of the video modes: no view of its own (the playback panel under it shows the
    /// picture); the equalizer command opens the OSD's equalizer, the menu key over the picture
    /// alone the context menu of the channel that plays.
    /// </summary>
    public class PlainVideoPanelForms : BaseVideoPanel
    {
        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            if (cmd == EVideoPanelsCommands.Equalizer)
                UIC.OSD.OSDManager._m.ShowEqualizarPanel();
        }

        public override bool OnMenuButton()
        {
            if (!LeftPanelMode.IsNone(MainUIManager._m.IUIMainApi_GetMenuMode()) || Main.GetCurrentChannel() == null)
                return false;
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelContext));
            return true;
        }
    }
}
