using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Sample files the file-job tests write for themselves.
    /// </summary>
    static class Samples
    {
        public static string Write(string folder, string name, string text)
        {
            string f = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, text);
            return f;
        }

        /// <summary>
        /// Eight channels: groups News, Sport, Films and two without a group, in this source order:
        /// Delta News, Bravo Sport, Zulu, Alpha News, Charlie Film, Echo, Alpha Sport, Bravo Film.
        /// </summary>
        public static string SortPlaylist(string folder)
        {
            string[][] l = {
                new[] { "News", "Delta News" }, new[] { "Sport", "Bravo Sport" }, new[] { "", "Zulu" }, new[] { "News", "Alpha News" },
                new[] { "Films", "Charlie Film" }, new[] { "", "Echo" }, new[] { "Sport", "Alpha Sport" }, new[] { "Films", "Bravo Film" } };
            StringBuilder sb = new StringBuilder("#EXTM3U\n");
            for (int i = 0; i < l.Length; i++)
                sb.AppendFormat("#EXTINF:-1{0},{1}\nhttp://127.0.0.1:9/c{2}.ts\n", l[i][0].Length > 0 ? " group-title=\"" + l[i][0] + "\"" : "", l[i][1], i + 1);
            return Write(folder, "sort.m3u", sb.ToString());
        }

        public static string XmltvTime(DateTime utc)
        {
            return utc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + " +0000";
        }

        /// <summary>
        /// An XMLTV guide of one channel: Past show, Current show (begun an hour ago) and Next
        /// show, two hours each.
        /// </summary>
        public static string XmltvGuide(string id, string name)
        {
            DateTime now = DateTime.UtcNow;
            StringBuilder g = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tv><channel id=\"" + id + "\"><display-name>" + name + "</display-name></channel>\n");
            string[] titles = { "Past show", "Current show", "Next show" };
            for (int i = 0; i < 3; i++)
                g.AppendFormat("<programme start=\"{0}\" stop=\"{1}\" channel=\"{2}\"><title lang=\"en\">{3}</title></programme>\n",
                    XmltvTime(now.AddHours(2 * i - 3)), XmltvTime(now.AddHours(2 * i - 1)), id, titles[i]);
            return g.Append("</tv>\n").ToString();
        }

        /// <summary>
        /// A JTV channel (NAME.ndx and NAME.pdt): its titles start two hours apart, the second one
        /// an hour ago; the times are local wall-clock times as FILETIME.
        /// </summary>
        public static void WriteJtv(string folder, string name, params string[] titles)
        {
            Directory.CreateDirectory(folder);
            DateTime first = DateTime.Now.AddHours(-3);
            MemoryStream pdt = new MemoryStream(), ndx = new MemoryStream();
            BinaryWriter p = new BinaryWriter(pdt), n = new BinaryWriter(ndx);
            p.Write(Encoding.ASCII.GetBytes("JTV 3.x TV Program Data\n\n\n"));
            n.Write((ushort)titles.Length);
            for (int i = 0; i < titles.Length; i++)
            {
                n.Write((ushort)0);
                n.Write(new DateTime(first.AddHours(2 * i).Ticks, DateTimeKind.Utc).ToFileTimeUtc());
                n.Write((ushort)pdt.Position);
                byte[] b = Encoding.ASCII.GetBytes(titles[i]);
                p.Write((ushort)b.Length);
                p.Write(b);
            }
            p.Flush();
            n.Flush();
            File.WriteAllBytes(Path.Combine(folder, name + ".pdt"), pdt.ToArray());
            File.WriteAllBytes(Path.Combine(folder, name + ".ndx"), ndx.ToArray());
        }

        /// <summary>
        /// Index of the first line holding text (-1 when none), so that an order can be checked.
        /// </summary>
        public static int Line(string output, string text, int from = 0)
        {
            return output.IndexOf(text, from, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// The channel-list jobs of the file layer, each through the example host (the program's start
    /// over a fresh data folder): playlists of each format, the tree, favourites, playlist tree.
    /// </summary>
    public class ChannelListFileJobsTests
    {
        [Fact]
        public void M3uPlaylistIsImportedAndSurvivesARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            string empty = Samples.Write(d, "empty.m3u", "");
            string list = ExampleProcess.WritePlaylist(d);
            // an empty playlist later leaves the channels as they are
            string o = ExampleProcess.Run(d, null, "source " + list, "renumber ByIndex", "source " + empty);
            Assert.Contains("error: IPTV: IPTV - No channels in the list", o);
            Assert.Contains("IPTV - 12 new, 0 updated, 0 removed channels", o);
            string again = ExampleProcess.Run(d, null, "list");
            Assert.Contains("    7 Sport 1 http://127.0.0.1:9/ch7.ts", again);
            Assert.Contains("  [News]", again);
        }

        [Fact]
        public void XspfPlaylistIsImportedThroughItsSource()
        {
            string d = ExampleProcess.NewDataFolder();
            string xspf = Samples.Write(d, "list.xspf", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<playlist version=\"1\" xmlns=\"http://xspf.org/ns/0/\">\n<title>My XSPF</title>\n<trackList>\n"
                + "<track><location>http://127.0.0.1:9/x1.ts</location><title>Xspf One</title></track>\n"
                + "<track><location>http://127.0.0.1:9/x2.ts</location><title>Xspf Two</title></track>\n</trackList>\n</playlist>\n");
            string broken = Samples.Write(d, "broken.xspf", "<?xml version=\"1.0\"?>\n<playlist xmlns=\"http://xspf.org/ns/0/\"><trackList><track><location>http://x/1");
            string o = ExampleProcess.Run(d, null, "source " + broken, "source " + xspf, "list");
            Assert.Contains("error: IPTV: IPTV - Unexpected end of file", o);
            Assert.Contains("*0. IPTV (2 channels)", o);
            Assert.Contains("  Xspf Two http://127.0.0.1:9/x2.ts", o);
        }

        [Fact]
        public void W3uPlaylistIsImportedWithItsGroups()
        {
            string d = ExampleProcess.NewDataFolder();
            string w3u = Samples.Write(d, "list.w3u", "{\"name\":\"My W3U\",\"stations\":[{\"name\":\"W One\",\"url\":\"http://127.0.0.1:9/w1.ts\"}],"
                + "\"groups\":[{\"name\":\"Films\",\"stations\":[{\"name\":\"W Two\",\"url\":\"http://127.0.0.1:9/w2.ts\"}]}]}");
            string broken = Samples.Write(d, "broken.w3u", "{\"stations\":[{\"name\":\"A\",\"url\":");
            string o = ExampleProcess.Run(d, null, "source " + broken, "source " + w3u, "list");
            Assert.Contains("error: IPTV: IPTV - Expected depth to be zero", o);
            Assert.Contains("IPTV - 2 new, 0 updated, 0 removed channels", o);
            Assert.Contains("  [Films]\n    W Two http://127.0.0.1:9/w2.ts", o.Replace("\r", ""));
        }

        [Fact]
        public void TreeIsSortedGroupedAndRenumbered()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = Samples.SortPlaylist(d);
            string o = ExampleProcess.Run(d, null, "source " + list, "list", "sort Name", "group None", "renumber ByIndex", "sort Ordinary");
            // as in the source: a folder stands where its first channel stands
            int p = Samples.Line(o, "> list");
            Assert.True(Samples.Line(o, "[News]", p) < Samples.Line(o, "[Sport]", p)
                && Samples.Line(o, "[Sport]", p) < Samples.Line(o, "  Zulu", p)
                && Samples.Line(o, "  Zulu", p) < Samples.Line(o, "[Films]", p)
                && Samples.Line(o, "[Films]", p) < Samples.Line(o, "  Echo", p), o);
            // by name: folders first, each sorted, then the channels
            p = Samples.Line(o, "> sort Name");
            Assert.True(Samples.Line(o, "[Films]", p) < Samples.Line(o, "[News]", p)
                && Samples.Line(o, "[News]", p) < Samples.Line(o, "[Sport]", p)
                && Samples.Line(o, "[Sport]", p) < Samples.Line(o, "  Echo", p)
                && Samples.Line(o, "    Alpha News", p) < Samples.Line(o, "    Delta News", p), o);
            // flat, numbered in name order, then back in source order
            p = Samples.Line(o, "> sort Ordinary");
            Assert.Contains("  6 Delta News http://127.0.0.1:9/c1.ts\n  4 Bravo Sport http://127.0.0.1:9/c2.ts\n  8 Zulu", o.Replace("\r", "").Substring(p));
        }

        [Fact]
        public void FavouritesListFollowsTheMarks()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            // the long-press menu of the channel marks it
            string o = ExampleProcess.Run(d, null, "source " + list, "tap Channel list", "tap 3", "tap 3", "long 4", "tap ChannelListCaption_Favorites", "lists", "list",
                "long 4", "tap ChannelListCaption_Favorites", "lists");
            Assert.Contains("1. ChannelListCaption_Favorites (1 channels)", o);
            Assert.Contains("  News 2 * http://127.0.0.1:9/ch2.ts", o);
            // the last mark taken away: the favourites list goes
            Assert.DoesNotContain("Favorites", o.Substring(Samples.Line(o, "> lists", Samples.Line(o, "> list\n") + 1)));
        }

        [Fact]
        public void MostPopularListCountsThePlayedChannels()
        {
            string d = ExampleProcess.NewDataFolder();
            // played from the list, then by channel up and down
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "tap Channel list", "tap 3", "tap 3", "tap 4", "wait 300",
                "key ChannelPlus", "wait 1200", "key ChannelMinus", "wait 1200", "lists", "key ChannelPlus", "wait 1200", "key ChannelMinus", "wait 1200", "lists");
            // a channel joins the list at its third play (the options' least count)
            int p = Samples.Line(o, "> lists");
            Assert.DoesNotContain("MostPopular", o.Substring(p, Samples.Line(o, "> key", p) - p));
            Assert.Contains("ChannelListCaption_MostPopular (1 channels)", o.Substring(p));
        }

    }

    /// <summary>
    /// The guide jobs through the example host: XMLTV and JTV guides of a source, now and next,
    /// export.
    /// </summary>
    public class GuideFileJobsTests
    {
        /// <summary>
        /// The program offers no export of the guide (EpgExport has no caller), so only the guide
        /// page's now and next is tested.
        /// </summary>
        [Fact]
        public void XmltvGuideGivesNowAndNext()
        {
            string d = ExampleProcess.NewDataFolder();
            // the channel is named otherwise than in the guide: its tvg-id finds it
            string list = Samples.Write(d, "list.m3u", "#EXTM3U\n#EXTINF:-1 tvg-id=\"sport1\",Sport HD\nhttp://127.0.0.1:9/s.ts\n");
            string guide = Samples.Write(d, "guide.xml", Samples.XmltvGuide("sport1", "Sport One"));
            string broken = Samples.Write(d, "broken.xml", "<?xml version=\"1.0\"?>\n<tv><programme start=\"2024");
            string o = ExampleProcess.Run(d, null, "source " + list + " " + broken, "source " + list + " " + guide, "now Sport HD");
            Assert.Contains("error: IPTV: IPTV - No guide data in", o);
            Assert.Contains("IPTV - Guide: 1 channels, 1 channels of the list updated", o);
            Assert.Matches("now: \\d\\d:\\d\\d-\\d\\d:\\d\\d Current show", o);
            Assert.Matches("next: \\d\\d:\\d\\d-\\d\\d:\\d\\d Next show", o);
        }

        [Fact]
        public void JtvGuideIsReadFromAFolderAndFromAZip()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string folder = Path.Combine(d, "jtv");
            Samples.WriteJtv(folder, "Sport_1", "S past", "S now", "S next");
            Samples.WriteJtv(Path.Combine(d, "jtvz"), "News_2", "N past", "N now", "N next");
            string zip = Path.Combine(d, "jtv.zip");
            ZipFile.CreateFromDirectory(Path.Combine(d, "jtvz"), zip);
            string notZip = Samples.Write(d, "not.zip", "this is not a zip");
            string o = ExampleProcess.Run(d, null, "source " + list + " " + folder, "now Sport 1",
                "source " + list + " " + notZip, "source " + list + " " + zip, "now News 2");
            Assert.Contains("now: ", o);
            Assert.Matches("now: \\d\\d:\\d\\d-\\d\\d:\\d\\d S now", o);
            Assert.Matches("next: \\d\\d:\\d\\d-\\d\\d:\\d\\d S next", o);
            Assert.Contains("error: IPTV: IPTV - No guide data in", o);
            Assert.Matches("now: \\d\\d:\\d\\d-\\d\\d:\\d\\d N now", o);
        }

        /// <summary>
        /// XMLTV times come with or without seconds and zone; a time without seconds is not
        /// midnight.
        /// </summary>
        [Fact]
        public void XmltvTimesAreReadInTheirShortForms()
        {
            EPG.Data.XmlTVImport x = new EPG.Data.XmlTVImport(null);
            Assert.Equal(new DateTime(2024, 12, 15, 13, 0, 0), x.ReadTime2("20241215160000 +0300"));
            Assert.Equal(new DateTime(2024, 12, 15, 17, 30, 0), x.ReadTime2("202412151600 -0130"));
            Assert.Equal(new DateTime(2024, 12, 15, 16, 5, 0), x.ReadTime2("202412151605"));
            Assert.Equal(new DateTime(2024, 12, 15), x.ReadTime2("20241215"));
            Assert.Equal(DateTime.MinValue, x.ReadTime2("20241315160000"));
        }
    }

    /// <summary>
    /// The other file jobs through the example host: transponder lists, the TV sources tree, the
    /// scheduler, recorded files and the task manager's download.
    /// </summary>
    public class OtherFileJobsTests
    {
        [Fact]
        public void TransponderListsAreSavedAndLoaded()
        {
            // the lists the program reads from the data folder; the tuner keeps the one chosen
            string d = ScannerTests.NewFolder(true);
            string o = ScannerTests.RunIn(d, "transponders Austria");
            string again = ScannerTests.RunIn(d, "transponders");
            Assert.Contains("{6}>None\n  {7}Germany Berlin\n  {8}Austria\n  {9}Bavaria", o.Replace("\r", ""));
            Assert.Contains("{1}Terristeral Austria", o);
            Assert.Contains("{1}Terristeral Austria", again);
            Assert.Contains("{6}None\n  {7}Germany Berlin\n  {8}>Austria", again.Replace("\r", ""));
        }

        /// <summary>
        /// The TV sources tree is kept with the settings by the Export and Import page.
        /// </summary>
        [Fact]
        public void TvSourcesTreeIsSavedAndLoaded()
        {
            string d = ExampleProcess.NewDataFolder();
            string a = ExampleProcess.WritePlaylist(d);
            string b = Samples.Write(d, "b.m3u", "#EXTM3U\n#EXTINF:-1,Other\nhttp://127.0.0.1:9/o.ts\n");
            string backup = Path.Combine(d, "backup");
            Directory.CreateDirectory(backup);
            string o = ExampleProcess.Run(d, null, "source " + a, "sources-save " + backup, "source " + b, "sources-load " + backup,
                "sources", "tap IPTV");
            int load = Samples.Line(o, "> sources-load");
            Assert.Contains("Completed", o.Substring(load));
            Assert.Contains("UrlLabel {1}[" + a + "]", o.Substring(Samples.Line(o, "> tap IPTV")));
        }

        /// <summary>
        /// Scheduler tasks imported on the Export and Import page are taken at once, and a task
        /// added then is added to them.
        /// </summary>
        [Fact]
        public void ImportedSchedulerTasksAreTakenAtOnce()
        {
            string d = ExampleProcess.NewDataFolder();
            string backup = Path.Combine(d, "backup");
            Directory.CreateDirectory(backup);
            string day = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "sched-add " + day + "T10:00 60 News 1",
                "sources-save " + backup, "sched-list", "tap Clear all tasks", "ok", "sched-list", "sources-load " + backup, "sched-list",
                "sched-add " + day + "T12:00 30 News 2", "sched-list");
            Assert.Contains("0 scheduler tasks", o);
            Assert.Contains("1 scheduler tasks", ExampleProcess.After(o, "> sources-load"));
            Assert.Contains("2 scheduler tasks\n  " + day + " 10:00:00 60 min News 1", ExampleProcess.After(o, "> sched-add " + day + "T12:00"));
        }

        /// <summary>
        /// Tasks added in the scheduler page's dialog are kept over a restart; the dialog tells
        /// when a new recording overlaps one planned (one that only touches it does not).
        /// </summary>
        [Fact]
        public void SchedulerTasksAreKeptAndOverlapsFound()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string day = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            ExampleProcess.Run(d, null, "source " + list, "sched-add " + day + "T10:00 60 News 1", "sched-add " + day + "T11:00 30 News 2");
            string o = ExampleProcess.Run(d, null, "sched-list", "sched-overlap " + day + "T09:00 60 Sport 1", "sched-overlap " + day + "T10:30 10 Sport 2");
            Assert.Contains("2 scheduler tasks", o);
            Assert.Contains(day + " 11:00:00 30 min News 2 NotYetStarted", o);
            int p = Samples.Line(o, "> sched-overlap"), q = Samples.Line(o, "> sched-overlap", p + 1);
            Assert.Contains("no overlap", o.Substring(p, q - p));
            Assert.Contains("overlaps: Scheduler_RecordIntersection", o.Substring(q));
            // a scheduler file that is no list of tasks gives no task
            File.WriteAllText(Path.Combine(d, "scheduler.dat"), "garbage\n=\nrecord\nno value\n", Encoding.Unicode);
            Assert.Contains("0 scheduler tasks", ExampleProcess.Run(d, null, "sched-list"));
        }

        [Fact]
        public void RecordedFilesAreListed()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "recorded");
            Assert.Contains("0 recorded files", o);
            Samples.Write(d, Path.Combine("Records", "News", "a.ts"), "x");
            Samples.Write(d, Path.Combine("Records", "b.mp4"), "x");
            Samples.Write(d, Path.Combine("Records", "c.txt"), "x");
            string again = ExampleProcess.Run(d, null, "recorded");
            Assert.Contains("2 recorded files", again);
            // the list of the recorded files is the one the channel list shows: its folder and file
            Assert.Contains("{3}>News\n  {4}b.mp4", again.Replace("\r", ""));
        }

        [Fact]
        public void TaskManagerDownloadsPlaylistsFromALocalAddress()
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            files["/list.m3u"] = File.ReadAllBytes(ExampleProcess.WritePlaylist(ExampleProcess.NewDataFolder()));
            files["/itv.m3u"] = Encoding.UTF8.GetBytes("#EXTM3U\n#EXTINF:-1 group-title=\"Music\",Radio Jazz\nhttp://127.0.0.1:9/jazz\n#EXTINF:-1,Web TV\nhttp://127.0.0.1:9/web.ts\n");
            using (LocalSite site = new LocalSite(files))
            {
                string root = site.Root;
                string d = ExampleProcess.NewDataFolder();
                string o = ExampleProcess.Run(d, null, "source " + root + "/missing.m3u", "source " + root + "/list.m3u",
                    "itv " + root + "/itv.m3u", "lists");
                Assert.Contains("error: IPTV: IPTV - The remote server returned an error: (404)", o);
                Assert.Contains("IPTV - 12 new, 0 updated, 0 removed channels", o);
                Assert.Contains("InternetTV_ListCaption - 2 new, 0 updated, 0 removed channels", o);
                Assert.Contains(". InternetTV_ListCaption (2 channels)", o);
            }
        }
    }
}
