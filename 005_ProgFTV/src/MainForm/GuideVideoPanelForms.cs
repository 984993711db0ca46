using BaseTypes;
using ChList;
using CPC.UI;
using EPG;
using EPG.Data;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The guide page: one row per channel of the current list with its current and next guide
    /// event; a tap plays the channel.
    /// </summary>
    public class GuideVideoPanelForms : BaseVideoPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "guide" };

        public override void AfterCreatePanel()
        {
            Fill();
        }

        /// <summary>
        /// The grid takes the whole screen (no caption with its menu button): the menu key opens
        /// the grid's tools menu beside it.
        /// </summary>
        public override bool OnMenuButton()
        {
            EVideoPanelMode m = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
            if (m != EVideoPanelMode.EPG_GridNormal && m != EVideoPanelMode.EPG_GridTV)
                return false;
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.EpgToolsMenu_Grid));
            return true;
        }

        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            switch (cmd)
            {
                case EVideoPanelsCommands.Now:
                case EVideoPanelsCommands.Epg_UpdateZoom:
                case EVideoPanelsCommands.Epg_UpdateDescription:
                case EVideoPanelsCommands.UpdateEpgAfterSetLanguage:
                    Fill();
                    break;
            }
        }

        void Fill()
        {
            Root.Children.Clear();
            ChannelTree tree = ChannelList._m.GetCurrentTree();
            if (tree == null)
                return;
            foreach (Node node in tree)
            {
                if (node.Channel == null)
                    continue;
                Label row = new Label() { Text = node.Channel.m_Caption + " - " + Event(node.Channel, EEventOrder.Current) + " / " + Event(node.Channel, EEventOrder.Next) };
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    // the list's current node follows, as when the channel is played from the list
                    CPC.UI.UIChList.State.Set(node, true, true);
                    CPC.Engines.Main.SetCurrentChannel(new CPC.Engines.SetChannelParams(node, true));
                };
                row.GestureRecognizers.Add(tap);
                Root.Children.Add(row);
            }
        }

        /// <summary>
        /// "HH:mm-HH:mm caption" of the channel's event in that order now, "-" without one.
        /// </summary>
        static string Event(Channel ch, EEventOrder order)
        {
            EpgChannel ec = EpgInstance.MainStorage.GetEpgChannel(ch);
            if (ec == null)
                return "-";
            lock (ec)
            {
                EpgEvent ev = ec.unsafeGetEventByOrder(order, System.DateTime.UtcNow);
                return ev == null ? "-" : ev.UtcTime.ToLocalTime().ToString("HH:mm") + "-" + ev.UtcEndTime.ToLocalTime().ToString("HH:mm") + " " + ev.GetDefaultCaption(CPC.Loc.DefaultLanguageID);
            }
        }
    }
}
