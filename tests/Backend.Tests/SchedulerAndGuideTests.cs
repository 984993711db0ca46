using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The scheduler page and its task dialog, the guide page and its menu, and the global guide
    /// links page, driven through the example as a user does.
    /// </summary>
    public class SchedulerAndGuideTests
    {
        static string Run(string[] options, params string[] commands)
        {
            return ExampleProcess.RunWithList(new string[0], options, commands);
        }

        [Fact]
        public void LicenceCheckKeepsTheTaskDialogClosedOnTheDesktop()
        {
            string o = Run(new[] { "--platform", "Window" }, "sched-add +60 5 News 1", "sched-list");
            Assert.Contains("no task dialog", o);
            Assert.Contains("Registration_Invalid_or_expired_license", o);
            Assert.Contains("0 scheduler tasks", o);
        }

        /// <summary>
        /// OK without a channel keeps the dialog open with an error; the date pickers take typed
        /// values within their ranges, a day past the month's end becomes its last day, and Enter
        /// in a picker ends the editing.
        /// </summary>
        [Fact]
        public void TaskDialogChecksTheChannelAndItsPickersKeepTheirRanges()
        {
            // {4} the date row, then its pickers: {6} day, {9} month, {12} year; {11} the
            // duration's minutes once its row {6} is open
            string o = Run(new string[0], "tap Scheduler", "tap Scheduler_new_task", "ok", "ok",
                "tap 4", "tap 6", "type 31", "tap 9", "type 2", "tap 12", "type 2027", "tap 4",
                "tap 4", "tap 9", "type 0", "tap 4",
                "tap 6", "tap 11", "key DpadUp", "key DpadUp", "key Enter", "cancel", "sched-list");
            Assert.Contains("Channel not found", o);
            Assert.Contains("{4}Date 28.2.2027\n", ExampleProcess.After(o, "> type 2027"));
            Assert.Contains("{4}Date 31.1.2027\n", ExampleProcess.After(o, "> type 0"));
            Assert.Contains("{6}Duration 0:02:00\n", ExampleProcess.After(o, "> key Enter"));
            Assert.Contains("0 scheduler tasks", o);
        }

        /// <summary>
        /// A task opened from its row is changed and stored on OK; Delete and Clear all ask first;
        /// with no task the clear item goes.
        /// </summary>
        [Fact]
        public void TasksAreChangedDeletedAndCleared()
        {
            string day = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // the dialog of a task: {12} and {15} the hours and minutes of its open duration
            string o = Run(new string[0], "sched-add " + day + "T10:00 60 News 1", "sched-add " + day + "T12:00 30 News 2", "sched-add " + day + "T14:00 5 News 3",
                "tap " + day + " 10:00:00", "tap Duration", "tap 12", "type 0", "tap 15", "type 45", "tap Duration", "ok", "sched-list",
                "tap " + day + " 12:00:00", "custom", "ok", "sched-list",
                "tap Clear all tasks", "cancel", "sched-list", "tap Clear all tasks", "ok", "sched-list");
            string changed = ExampleProcess.After(o, "> ok\n");
            Assert.Contains("3 scheduler tasks", changed);
            Assert.Contains(day + " 10:00:00 45 min News 1", changed);
            Assert.Contains("2 scheduler tasks", ExampleProcess.After(changed, "> custom"));
            Assert.DoesNotContain("News 2", ExampleProcess.After(ExampleProcess.After(changed, "> custom"), "> sched-list"));
            Assert.Contains("2 scheduler tasks", ExampleProcess.After(o, "> cancel"));
            string cleared = ExampleProcess.After(ExampleProcess.After(o, "> cancel"), "> ok");
            Assert.Contains("0 scheduler tasks", cleared);
            Assert.DoesNotContain("Clear all tasks", cleared);
        }

        /// <summary>
        /// A reminder of the scheduler's file opens its dialog before its time and OK plays its
        /// channel; a disabled task neither runs nor counts as an overlap.
        /// </summary>
        [Fact]
        public void ReminderPlaysItsChannelAndDisabledTasksStayAside()
        {
            string d = ExampleProcess.NewDataFolder();
            string day = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "sched-add " + day + "T10:00 60 News 3");
            string file = Path.Combine(d, "scheduler.dat");
            string record = File.ReadAllText(file, Encoding.Unicode).Replace("\r", "").Trim();
            string soon = (DateTime.UtcNow.AddSeconds(30).ToFileTimeUtc() / 10000).ToString(CultureInfo.InvariantCulture);
            string reminder = record.Replace("Record\n", "Reminder\n").Replace("Name=\n", "Name=Evening match\n").Replace("ID=1\n", "ID=2\n");
            reminder = System.Text.RegularExpressions.Regex.Replace(reminder, "StartTime=\\d+", "StartTime=" + soon);
            File.WriteAllText(file, record.Replace("Disabled=0", "Disabled=1") + "\n\n" + reminder + "\n\n"
                + reminder.Replace("ID=2\n", "ID=3\n").Replace("Evening match", "Muted").Replace("Disabled=0", "Disabled=1") + "\n", Encoding.Unicode);
            string o = ExampleProcess.Run(d, null, "wait 3000", "screen", "ok", "wait 300", "playing", "sched-overlap " + day + "T10:30 10 News 4", "tap Back to channel");
            string shown = ExampleProcess.After(o, "> screen");
            shown = shown.Substring(0, shown.IndexOf("> ok", StringComparison.Ordinal));
            Assert.Contains("Evening match", shown);
            Assert.Contains("\"News 3\"", shown);
            Assert.DoesNotContain("Muted", shown);
            Assert.StartsWith("News 3 (http://127.0.0.1:9/ch3.ts)", ExampleProcess.After(o, "> playing\n"));
            Assert.Contains("no overlap", ExampleProcess.After(o, "> sched-overlap"));
            // while a channel plays the scheduler page leads back to it
            Assert.Contains("[video Video2]", ExampleProcess.After(o, "> tap Back to channel"));
        }

        /// <summary>
        /// The guide list's menu (its caption's menu button) and the grid's (the menu key: the
        /// grid takes the whole screen); the grid keeps the zoom chosen in its menu.
        /// </summary>
        [Fact]
        public void GuidePagesHaveTheirToolsMenus()
        {
            string o = Run(new string[0], "now News 1", "tap ≡", "tap EPG_Now", "tap ≡", "tap StyleOfChannelsWithLogoShort", "tap Epg_Grid",
                "key Menu", "tap Zoom", "tap 150%", "key Menu", "tap Zoom");
            string list = ExampleProcess.After(o, "> tap ≡");
            Assert.Contains("EPG_Menu", list);
            Assert.Contains("EPG_Now", list);
            Assert.Contains("[video EPG_List]", ExampleProcess.After(o, "> tap EPG_Now"));
            string grid = ExampleProcess.After(o, "> key Menu");
            Assert.Contains("[video EPG_GridNormal]", grid);
            Assert.Contains("{2}Zoom", grid);
            Assert.Contains("[x] 150%", ExampleProcess.After(ExampleProcess.After(o, "> tap 150%"), "> tap Zoom"));
        }

        /// <summary>
        /// The guide's search keeps the rows that hold its text until Back; the grid with video
        /// shows each channel's events in the window of its zoom with the description of the
        /// current one, and a tap on an event plays its channel.
        /// </summary>
        [Fact]
        public void GuideSearchesAndItsGridShowsTheEventsOfItsZoom()
        {
            string d = ExampleProcess.NewDataFolder();
            DateTime now = DateTime.UtcNow;
            StringBuilder g = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tv><channel id=\"n2\"><display-name>News 2</display-name></channel>\n");
            string[] titles = { "Current show", "Next show", "Late show" };
            int[] hours = { -1, 1, 4, 6 };
            for (int i = 0; i < 3; i++)
                g.AppendFormat("<programme start=\"{0}\" stop=\"{1}\" channel=\"n2\"><title lang=\"en\">{2}</title><desc lang=\"en\">About the {2}</desc></programme>\n",
                    Samples.XmltvTime(now.AddHours(hours[i])), Samples.XmltvTime(now.AddHours(hours[i + 1])), titles[i]);
            string guide = Samples.Write(d, "guide.xml", g.Append("</tv>\n").ToString());
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d) + " " + guide, "tap Guide", "tap ?", "type next", "key Back",
                "tap ≡", "tap StyleOfChannelsWithLogoShort", "tap Epg_Grid+TV", "key Menu", "tap Zoom", "tap 50%", "tap Late show", "wait 300", "playing").Replace("\r", "");
            string found = ExampleProcess.After(o, "> type next");
            Assert.Matches("News 2 - .*Current show / .*Next show\n> key Back", found);
            Assert.Contains("News 1 - - / -", ExampleProcess.After(found, "> key Back"));
            string grid = ExampleProcess.After(o, "> tap Epg_Grid+TV");
            Assert.Matches("News 2 \\{\\d+\\}.*Current show \\{\\d+\\}.*Next show\n  About the Current show\n", grid.Substring(0, grid.IndexOf("> key Menu")));
            Assert.Matches("News 2 \\{\\d+\\}.*Current show \\{\\d+\\}.*Next show \\{\\d+\\}.*Late show\n", ExampleProcess.After(o, "> tap 50%"));
            Assert.StartsWith("News 2 (", ExampleProcess.After(o, "> playing\n"));
        }

        /// <summary>
        /// The guide links page of the internet TV source takes a link and updates the guide
        /// from it; a link to no file updates nothing.
        /// </summary>
        [Fact]
        public void GuideLinkIsSetOnItsPage()
        {
            string d = ExampleProcess.NewDataFolder();
            string guide = Samples.Write(d, "guide.xml", Samples.XmltvGuide("n2", "News 2"));
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "guide-link " + Path.Combine(d, "missing.xml"), "now News 2",
                "guide-link " + new Uri(guide).AbsoluteUri, "now News 2");
            Assert.Contains("the update completed", o);
            Assert.Contains("now: -\nnext: -", ExampleProcess.After(o, "> now News 2"));
            string second = ExampleProcess.After(ExampleProcess.After(o, "> now News 2"), "> now News 2");
            Assert.Matches("now: \\d\\d:\\d\\d-\\d\\d:\\d\\d Current show", second);
            Assert.Matches("next: \\d\\d:\\d\\d-\\d\\d:\\d\\d Next show", second);
        }

        /// <summary>
        /// A link that answers 404: the page keeps the error it shows.
        /// </summary>
        [Fact]
        public void GuideLinkErrorStaysOnItsPage()
        {
            using (LocalSite site = new LocalSite(new Dictionary<string, byte[]>()))
            {
                string o = ExampleProcess.After(Run(new string[0], "guide-link " + site.Root + "/guide.xml"), "> guide-link");
                Assert.Contains("\n  !" + site.Root + "/guide.xml - The remote server returned an error: (404)", o);
                Assert.Contains("the update ended with an error", o);
            }
        }
    }
}
