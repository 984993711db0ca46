using System;
using BaseTypes;
using CPC.UI;
using UIC.UIManager;

namespace Example
{
    /// <summary>
    /// The films (VOD) as a user browses them: the VOD page with its genres and folders, a film's
    /// details page, its files (seasons, episodes) and the film playing. Each command is the taps
    /// of the screen and waits for what the page shows next.
    /// </summary>
    public partial class Commands
    {
        partial void AddVodCommands()
        {
            Add("vod", "open the VOD page (the platform's switch to it: no menu of the program opens it) and wait for its listing", a =>
            {
                MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.VOD, EVideoPanelMode.NoChange, new MenuPanelInitParams());
                VodSettle();
            });
            Add("vod-open", "TEXT: tap the row of the VOD page that shows TEXT (a genre or folder: its listing, a film: its details page) and wait for the page", a =>
            {
                Tap(Target(a));
                VodSettle();
            });
            Add("vod-play", "[ROW]: OK on the film's details page; when its files come as a list, tap the ROW (a season or an episode); wait until the film plays", VodPlay);
        }

        /// <summary>
        /// Lets the page work until it waits no more and the screen stays the same for a while
        /// (20 s at most).
        /// </summary>
        void VodSettle()
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            string last = null;
            DateTime since = DateTime.UtcNow;
            while (DateTime.UtcNow < end)
            {
                _Host.Ui.Pump(50);
                string s = _Host.Screen.Render();
                if (s != last)
                {
                    last = s;
                    since = DateTime.UtcNow;
                }
                else if (!s.Contains("  Waiting") && DateTime.UtcNow - since > TimeSpan.FromMilliseconds(500))
                    return;
            }
        }

        void VodPlay(string row)
        {
            Channel before = CPC.Engines.Main.GetCurrentChannel();
            Func<bool> plays = () => CPC.Engines.Main.GetCurrentChannel() != before;
            PressButton("OK");
            if (row.Length > 0)
            {
                // the film's files come as a list when the service sent them
                VodWaitFor(() => _Host.Layout._DialogPanel.IsVisible || plays());
                _Host.Screen.PrintIfChanged();
                if (!plays())
                    Tap(Target(row));
            }
            VodWaitFor(plays);
            Channel ch = CPC.Engines.Main.GetCurrentChannel();
            Say(plays() && ch != null ? "plays " + ch.m_Caption + " " + ch.m_Url : "nothing plays");
        }

        void VodWaitFor(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while (!done() && DateTime.UtcNow < end)
                _Host.Ui.Pump(50);
            _Host.Ui.Pump(100);
        }
    }
}
