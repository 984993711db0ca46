using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CPC.UI;
using FormsPlatformStandIn;
using UIC.UIManager;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// The scheduler and guide jobs as a user does them, on what the screen shows: the scheduler
    /// page of the main menu and its task dialog (the channel chosen from its list, the date, time
    /// and length typed into the dialog's pickers, OK), the guide page (a channel's row gives now
    /// and next) and the global guide links page of the internet TV source (the link typed in,
    /// Update, OK).
    /// </summary>
    public partial class Commands
    {
        partial void AddSchedulerCommands()
        {
            Add("sched-add", "START LENGTH CHANNEL: a new task in the scheduler page's task dialog (START: yyyy-MM-ddTHH:mm local time, or +S seconds from now; LENGTH: minutes, or Ns seconds; CHANNEL: as the dialog's channel list shows it), OK", a => NewTask(a, false));
            Add("sched-overlap", "START LENGTH CHANNEL: as sched-add (once an earlier tooltip went), then whether the screen tells that the recording overlaps another", a => NewTask(a, true));
            Add("sched-list", "the scheduler page and its tasks", a => SchedulerPage());
            Add("now", "CHANNEL: the guide page, and the now and next of the channel's row", NowNext);
            Add("guide-link", "URL: the global guide links page of the internet TV source (TV sources): the link typed into the first field, Update, and OK once the page tells the update completed or its error", GuideLink);
        }

        #region screen steps

        /// <summary>
        /// Taps the element of the layer that shows the text, or one whose text begins with it and
        /// a space (the last one: the top dialog).
        /// </summary>
        VisualElement TapIn(Element layer, string text)
        {
            List<VisualElement> t = ShownTargets(layer).ToList();
            VisualElement v = t.LastOrDefault(x => _Host.Screen.TextOf(x).Trim('<', '>', ' ') == text)
                ?? t.LastOrDefault(x => _Host.Screen.TextOf(x).StartsWith(text + " ", StringComparison.Ordinal));
            if (v == null)
                throw new ArgumentException("no " + text + " on the screen");
            Tap(v);
            _Host.Ui.Pump(0);
            return v;
        }

        bool IsSchedulerPage()
        {
            return _Host.Layout._LeftPanel.IsVisible && !_Host.Layout._DialogPanel.IsVisible
                && MainUIManager._m.IUIMainApi_GetMenuMode() == ELeftPanelMode.SchedulerCommandsMenu
                && MainUIManager._m.IUIMainApi_VideoPanel_GetMode() == EVideoPanelMode.Scheduler;
        }

        void ToSchedulerPage()
        {
            if (IsSchedulerPage())
                return;
            ToMainMenu();
            TapIn(_Host.Layout._LeftPanel, "Scheduler");
        }

        /// <summary>
        /// Opens the pickers of a date or time row of the dialog, types the values into them and
        /// closes them again.
        /// </summary>
        void TypeIntoPickers(string caption, params int[] values)
        {
            VisualElement row = TapIn(_Host.Layout._DialogPanel, caption);
            List<Entry> entries = row.Descendants().OfType<Entry>().ToList();
            for (int i = 0; i < values.Length && i < entries.Count; i++)
            {
                Tap(entries[i]);
                Type(values[i].ToString(CultureInfo.InvariantCulture));
            }
            Tap(row);
            _Host.Ui.Pump(0);
        }

        #endregion

        #region scheduler

        void NewTask(string args, bool overlap)
        {
            string[] f = args.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length < 3)
            {
                Say("START LENGTH CHANNEL");
                return;
            }
            DateTime start = f[0].StartsWith("+") ? DateTime.Now.AddSeconds(Int(f[0].Substring(1), 0))
                : DateTime.ParseExact(f[0], "yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture);
            TimeSpan length = f[1].EndsWith("s") ? TimeSpan.FromSeconds(Int(f[1].TrimEnd('s'), 0)) : TimeSpan.FromMinutes(Int(f[1], 0));

            ToSchedulerPage();
            TapIn(_Host.Layout._LeftPanel, "Scheduler_new_task");
            if (!ShownTargets(_Host.Layout._DialogPanel).Any(x => _Host.Screen.TextOf(x).StartsWith("Channel", StringComparison.Ordinal)))
            {
                Say("no task dialog");
                return;
            }
            TapIn(_Host.Layout._DialogPanel, "Channel");
            TapIn(_Host.Layout._DialogPanel, f[2]);
            TypeIntoPickers("Date", start.Day, start.Month, start.Year);
            TypeIntoPickers("Time", start.Hour, start.Minute, start.Second);
            TypeIntoPickers("Duration", (int)length.TotalHours, length.Minutes, length.Seconds);
            if (overlap)
            {
                // an earlier tooltip goes first, so that what shows after OK is this dialog's
                DateTime end = DateTime.UtcNow.AddSeconds(10);
                while (_Host.Layout._Tooltip.IsVisible && DateTime.UtcNow < end)
                    _Host.Ui.Pump(100);
            }
            PressButton("OK");
            _Host.Ui.Pump(0);
            if (overlap)
                Say(_Host.Layout._Tooltip.IsVisible ? "overlaps: " + _Host.Layout._Tooltip.Text : "no overlap");
            // the scheduler page shows the task within a second
            _Host.Ui.PumpFor(1100);
        }

        /// <summary>
        /// The rows of the scheduler page (it refreshes each second while it shows).
        /// </summary>
        void SchedulerPage()
        {
            if (IsSchedulerPage())
                _Host.Ui.PumpFor(1100);
            ToSchedulerPage();
            StackLayout page = _Host.Layout._VideoPanel.Descendants().OfType<StackLayout>().First(x => x.AutomationId == "scheduler");
            List<Label> rows = page.Children.OfType<Label>().ToList();
            Say(rows.Count + " scheduler tasks");
            foreach (Label l in rows)
                Say("  " + l.Text);
        }

        #endregion

        #region guide

        /// <summary>
        /// The guide page from the main menu (its guide item, else the scheduler page's), and the
        /// row of the channel: "NAME - NOW / NEXT".
        /// </summary>
        void NowNext(string name)
        {
            ToMainMenu();
            if (ShownTargets(_Host.Layout._LeftPanel).Any(x => _Host.Screen.TextOf(x) == "Guide"))
                TapIn(_Host.Layout._LeftPanel, "Guide");
            else
            {
                TapIn(_Host.Layout._LeftPanel, "Scheduler");
                TapIn(_Host.Layout._LeftPanel, "Guide");
            }
            StackLayout page = _Host.Layout._VideoPanel.Descendants().OfType<StackLayout>().FirstOrDefault(x => x.AutomationId == "guide");
            Label row = page == null ? null : page.Children.OfType<Label>().FirstOrDefault(l => l.Text.StartsWith(name + " - ", StringComparison.Ordinal));
            if (row == null)
            {
                Say(name + ": not on the guide page");
                return;
            }
            string[] events = row.Text.Substring(name.Length + 3).Split(new string[] { " / " }, 2, StringSplitOptions.None);
            Say("now: " + events[0]);
            Say("next: " + (events.Length > 1 ? events[1] : "-"));
        }

        /// <summary>
        /// The TV sources page shows the internet TV source under the caption of its family, or,
        /// without one, under its device ID.
        /// </summary>
        static readonly string[] InternetTvRow = { "Internet TV and Radio", "80010000" };

        void GuideLink(string url)
        {
            ToMainMenu();
            TapIn(_Host.Layout._LeftPanel, "TV Sources");
            string row = InternetTvRow.FirstOrDefault(r => ShownTargets(_Host.Layout._LeftPanel).Any(x => _Host.Screen.TextOf(x).EndsWith(r, StringComparison.Ordinal)));
            if (row == null)
            {
                Say("no internet TV source on the TV sources page");
                return;
            }
            VisualElement source = ShownTargets(_Host.Layout._LeftPanel).First(x => _Host.Screen.TextOf(x).EndsWith(row, StringComparison.Ordinal));
            Tap(source);
            _Host.Ui.Pump(0);
            TapIn(_Host.Layout._LeftPanel, "Global Guide links");
            Entry first = _Host.Layout._LeftPanel.Descendants().OfType<Entry>().First(FormsFocus.IsShown);
            Tap(first);
            Type(url);
            PressButton("Custom");
            // the page's status line tells when the update ended: Completed, or the error
            DateTime end = DateTime.UtcNow.AddSeconds(60);
            Func<bool> completed = () => _Host.Layout._LeftPanel.Descendants().OfType<Label>().Any(l => l.IsVisible && l.Text == "Completed");
            Func<bool> error = () => _Host.Layout._LeftPanel.Descendants().OfType<Label>().Any(l => l.IsVisible && l.TextColor == Color.Red && !string.IsNullOrEmpty(l.Text));
            while (!completed() && !error() && DateTime.UtcNow < end)
                _Host.Ui.Pump(50);
            _Host.Ui.PumpFor(200);
            _Host.Screen.Print();
            Say(completed() ? "the update completed" : error() ? "the update ended with an error" : "the update did not complete");
            PressButton("OK");
        }

        #endregion
    }
}
