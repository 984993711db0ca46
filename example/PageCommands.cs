using System;
using System.Collections.Generic;
using System.Linq;
using ChList;
using FormsPlatformStandIn;
using ProgFTV.MyViews;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// Short ways to the jobs of the channel list's menus, each made of the steps a user takes on
    /// what the screen shows: the channel list is opened (Back up to the main menu, its "Channel
    /// list" row), its menu button opens the list's menu, and the rows of the menu are tapped by
    /// the text they show.
    /// </summary>
    public partial class Commands
    {
        partial void AddPageCommands()
        {
            Add("renumber", "MODE: renumber the current list from its menu (ByIndex, BySource, BySid, Clear)", a => ListMenuItem("Channel numbers", RenumberRow(a)));
            Add("sort", "TYPE: sort the current list from its menu (Unsorted, Name, AsInSources)", a => ListMenuItem("Sort By", SortRow(a)));
            Add("group", "TYPE: group the current list from its menu (None, Network; DVB lists also Transponder, Provider)", Group);
            Add("uselist", "N: open list N of the channel list's root", UseList);
            Add("recorded", "open the list of the recorded files from the channel list's root and print its files", Recorded);
        }

        #region steps on the screen

        /// <summary>
        /// The rows of the channel list shown in the left panel.
        /// </summary>
        List<VisualElement> ListRows()
        {
            _Host.Screen.Render();
            return _Host.Screen.Targets.Where(t => t is Label && t.Parent is IPlatformInput && _Host.Screen.ActiveLayer == _Host.Layout._LeftPanel).ToList();
        }

        /// <summary>
        /// The channel list page ("Channel list" of the main menu; the guide's list beside its page
        /// is another).
        /// </summary>
        void ShowList()
        {
            bool guide = _Host.Layout._VideoPanel.Descendants().OfType<StackLayout>().Any(x => x.AutomationId == "guide" && FormsFocus.IsShown(x));
            if (CaptionButton("Menu") != null && !_Host.Layout._DialogPanel.IsVisible && !guide)
                return;
            ToMainMenu();
            if (!TapText("Channel list") || CaptionButton("Menu") == null)
                throw new InvalidOperationException("the channel list did not open");
        }

        /// <summary>
        /// The root of the channel list (the lists, "OpenURL"): the back button of the caption is
        /// tapped up to it (a single list has no root above it).
        /// </summary>
        void ShowListRoot()
        {
            ShowList();
            string root = "Channel list";
            for (int i = 0; i < 6 && MenuCaption() != root; i++)
            {
                CaptionButton("Back").SendClicked();
                _Host.Ui.Pump(50);
                if (CaptionButton("Menu") == null)
                {
                    TapText(root);
                    break;
                }
            }
        }

        /// <summary>
        /// The list's menu (its caption's menu button), then the submenu row and the row in it.
        /// </summary>
        void ListMenuItem(string submenu, string row)
        {
            ShowList();
            CaptionButton("Menu").SendClicked();
            _Host.Ui.Pump(50);
            if (submenu != null && !TapText(submenu))
                throw new InvalidOperationException("no " + submenu + " in the list's menu");
            if (!TapText(row))
                throw new InvalidOperationException("no " + row + " in the menu");
            ListChannels("");
        }

        #endregion

        #region the list's menu

        static string RenumberRow(string mode)
        {
            switch ((ChannelTree.ERenumberMode)Enum.Parse(typeof(ChannelTree.ERenumberMode), mode, true))
            {
                case ChannelTree.ERenumberMode.ByIndex: return "Channel_numbers_Renumber";
                case ChannelTree.ERenumberMode.BySource: return "Channel_numbers_From source";
                case ChannelTree.ERenumberMode.BySid: return "Channel_numbers_RenumberBySid";
                default: return "Channel_numbers_Clear";
            }
        }

        static string SortRow(string type)
        {
            switch ((BaseTypes.ChannelsTreeFormat.ESortType)Enum.Parse(typeof(BaseTypes.ChannelsTreeFormat.ESortType), type, true))
            {
                case BaseTypes.ChannelsTreeFormat.ESortType.Unsorted: return "SortBy_Unsorted2";
                case BaseTypes.ChannelsTreeFormat.ESortType.Name: return "SortBy_Name";
                case BaseTypes.ChannelsTreeFormat.ESortType.AsInSources: return "SortBy_AsInSource";
            }
            throw new ArgumentException("the list's menu sorts by Unsorted, Name or AsInSources");
        }

        /// <summary>
        /// A DVB list has the GroupBy submenu; any other list the EnableGroup switch (Network or
        /// None), tapped when it is not as asked.
        /// </summary>
        void Group(string type)
        {
            ShowList();
            CaptionButton("Menu").SendClicked();
            _Host.Ui.Pump(50);
            if (TapText("GroupBy"))
            {
                TapText(type == "None" ? "None" : "GroupBy_" + type);
            }
            else
            {
                bool on = _Host.Screen.Find("[x] EnableGroup") != null;
                if (on == (type == "None"))
                    TapText("EnableGroup");
                else
                {
                    Key("Back");
                    Show();
                }
            }
            ListChannels("");
        }

        #endregion

        #region lists of the root

        /// <summary>
        /// Row N of the root opens that list (its first folder or channel).
        /// </summary>
        void UseList(string args)
        {
            ShowListRoot();
            List<VisualElement> rows = ListRows();
            int i = Int(args, -1);
            if (i < 0 || i >= rows.Count)
            {
                Say("no list " + args);
                return;
            }
            Tap(rows[i]);
            _Host.Ui.Pump(100);
            ListTrees();
        }

        /// <summary>
        /// The row of the recorded files' list at the channel list's root opens it; the files its
        /// page shows are printed (those in folders from its "All channels").
        /// </summary>
        void Recorded(string args)
        {
            ShowListRoot();
            VisualElement row = ListRows().FirstOrDefault(r => _Host.Screen.TextOf(r) == "ChannelListCaption_Recorded");
            if (row == null)
            {
                Say("0 recorded files");
                return;
            }
            Tap(row);
            Show();
            // files in folders: the list's "All channels" shows them in one row each
            VisualElement all = ListRows().FirstOrDefault(r => _Host.Screen.TextOf(r) == "All channels");
            if (all != null)
            {
                Tap(all);
                Show();
            }
            List<VisualElement> files = ListRows().Where(f => _Host.Screen.TextOf(f) != "No channels").ToList();
            Say(files.Count + " recorded files");
            foreach (VisualElement f in files)
                Say("  " + _Host.Screen.TextOf(f));
        }

        #endregion
    }
}
