using System;
using System.Collections.Generic;
using BaseTypes;
using ChList;
using CPC.UI;
using EPG;
using EPG.Data;
using UIC.LeftMenuPages;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The guide page: one row per channel of the current list with its current and next guide
    /// event; in the grid modes one line per channel with a cell for each of its events in the
    /// time window of the grid's zoom (with the video, the description of the current event under
    /// it while the description is on). A tap on a row or cell plays the channel. The search
    /// shows a line over the rows; its text keeps the channels whose row holds it.
    /// </summary>
    public class GuideVideoPanelForms : BaseVideoPanel
    {
        /// <summary>
        /// The time the grid shows at a zoom of 100%; a larger zoom shows less of it.
        /// </summary>
        static readonly TimeSpan GridWindow = TimeSpan.FromHours(3);

        public readonly StackLayout Root = new StackLayout();
        readonly StackLayout _Rows = new StackLayout() { AutomationId = "guide" };
        Entry _Search = null;

        public GuideVideoPanelForms()
        {
            Root.Children.Add(_Rows);
        }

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

        /// <summary>
        /// Back ends the search first.
        /// </summary>
        public override bool OnBackPressed(EBackType bt, bool isHardwareKey)
        {
            if (_Search == null)
                return false;
            SendVideoPanelCommand(EVideoPanelsCommands.DisableSearchMode);
            return true;
        }

        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            switch (cmd)
            {
                case EVideoPanelsCommands.SearchMode:
                    if (_Search == null)
                    {
                        _Search = new Entry();
                        _Search.TextChanged += (s, e) => Fill();
                        Root.Children.Insert(0, _Search);
                    }
                    _Search.Focus();
                    break;
                case EVideoPanelsCommands.DisableSearchMode:
                    Root.Children.Remove(_Search);
                    _Search = null;
                    Fill();
                    break;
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
            _Rows.Children.Clear();
            ChannelTree tree = ChannelList._m.GetCurrentTree();
            if (tree == null)
                return;
            EVideoPanelMode mode = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
            bool grid = mode == EVideoPanelMode.EPG_GridNormal || mode == EVideoPanelMode.EPG_GridTV;
            DateTime from = DateTime.UtcNow;
            DateTime to = from + TimeSpan.FromTicks(GridWindow.Ticks * 100 / EpgGridSettings.GridZoom);
            string search = _Search == null ? "" : _Search.Text ?? "";
            foreach (Node node in tree)
            {
                if (node.Channel == null)
                    continue;
                List<EpgEvent> events = grid ? Events(node.Channel, from, to) : null;
                string text = grid ? node.Channel.m_Caption + " " + string.Join(" ", events.ConvertAll(Text))
                    : node.Channel.m_Caption + " - " + Event(node.Channel, EEventOrder.Current) + " / " + Event(node.Channel, EEventOrder.Next);
                if (text.IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                if (!grid)
                {
                    _Rows.Children.Add(Cell(node, text));
                    continue;
                }
                StackLayout line = new StackLayout() { Orientation = StackOrientation.Horizontal };
                line.Children.Add(new Label() { Text = node.Channel.m_Caption });
                foreach (EpgEvent ev in events)
                    line.Children.Add(Cell(node, Text(ev)));
                _Rows.Children.Add(line);
                if (mode == EVideoPanelMode.EPG_GridTV && EpgGridSettings.ShowDescription && events.Count > 0)
                    _Rows.Children.Add(new Label() { Text = events[0].GetDefaultDescription(CPC.Loc.DefaultLanguageID) });
            }
        }

        /// <summary>
        /// A row or cell whose tap plays the channel as the channel list does.
        /// </summary>
        static Label Cell(Node node, string text)
        {
            Label cell = new Label() { Text = text };
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => ChannelListPageModel.SetChannelByNode(node);
            cell.GestureRecognizers.Add(tap);
            return cell;
        }

        /// <summary>
        /// The channel's events that end after from and begin before to.
        /// </summary>
        static List<EpgEvent> Events(Channel ch, DateTime from, DateTime to)
        {
            List<EpgEvent> list = new List<EpgEvent>();
            EpgChannel ec = EpgInstance.MainStorage.GetEpgChannel(ch);
            if (ec == null)
                return list;
            lock (ec)
            {
                foreach (EpgEvent ev in ec.Events)
                    if (ev.UtcEndTime > from && ev.UtcTime < to)
                        list.Add(ev);
            }
            return list;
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
                return ev == null ? "-" : Text(ev);
            }
        }

        static string Text(EpgEvent ev)
        {
            return ev.UtcTime.ToLocalTime().ToString("HH:mm") + "-" + ev.UtcEndTime.ToLocalTime().ToString("HH:mm") + " " + ev.GetDefaultCaption(CPC.Loc.DefaultLanguageID);
        }
    }
}
