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
            string o = ExampleProcess.Run(d, null, "source " + list, "renumber ByIndex", "fav 2", "list", "fav 2", "lists");
            Assert.Contains("News 2 is in favourites 0", o);
            Assert.Contains("*1. ChannelListCaption_Favorites (1 channels)", o);
            Assert.Contains("  2 News 2 * http://127.0.0.1:9/ch2.ts", o);
            // the last mark taken away: the favourites list goes and the IPTV list is shown again
            Assert.Contains("News 2 is not in favourites 0", o);
            Assert.Contains("*0. IPTV (12 channels)", o.Substring(Samples.Line(o, "> lists")));
        }

        [Fact]
        public void MostPopularListCountsThePlayedChannels()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "play News 2", "play News 2", "popular", "play News 2", "popular");
            // a channel joins the list at its third play (the options' least count)
            int p = Samples.Line(o, "> popular");
            Assert.DoesNotContain("MostPopular", o.Substring(p, Samples.Line(o, "> play News 2", p) - p));
            Assert.Contains("ChannelListCaption_MostPopular (1 channels)", o.Substring(p));
        }

        [Fact]
        public void PlaylistTreeIsMadeFromAFileAndKept()
        {
            string d = ExampleProcess.NewDataFolder();
            string pl = Samples.Write(d, "pl.txt", "http://127.0.0.1:9/a.ts\n# a comment\n\"http://127.0.0.1:9/b.mp4\"\n");
            string o = ExampleProcess.Run(d, null, "playlist " + Path.Combine(d, "none.txt"), "playlist " + pl);
            Assert.Contains("error: FileNotFoundException", o);
            Assert.Contains("*0. Playlist (2 channels)", o);
            string again = ExampleProcess.Run(d, null, "list 0");
            Assert.Contains("  [http://127.0.0.1:9/b.mp4]", again);
        }
    }

    /// <summary>
    /// The guide jobs through the example host: XMLTV and JTV guides of a source, now and next,
    /// export.
    /// </summary>
    public class GuideFileJobsTests
    {
        [Fact]
        public void XmltvGuideGivesNowAndNextAndIsExported()
        {
            string d = ExampleProcess.NewDataFolder();
            // the channel is named otherwise than in the guide: its tvg-id finds it
            string list = Samples.Write(d, "list.m3u", "#EXTM3U\n#EXTINF:-1 tvg-id=\"sport1\",Sport HD\nhttp://127.0.0.1:9/s.ts\n");
            DateTime now = DateTime.UtcNow;
            StringBuilder g = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tv><channel id=\"sport1\"><display-name>Sport One</display-name></channel>\n");
            string[] titles = { "Past show", "Current show", "Next show" };
            for (int i = 0; i < 3; i++)
                g.AppendFormat("<programme start=\"{0}\" stop=\"{1}\" channel=\"sport1\"><title lang=\"en\">{2}</title></programme>\n",
                    Samples.XmltvTime(now.AddHours(2 * i - 3)), Samples.XmltvTime(now.AddHours(2 * i - 1)), titles[i]);
            string guide = Samples.Write(d, "guide.xml", g.Append("</tv>\n").ToString());
            string broken = Samples.Write(d, "broken.xml", "<?xml version=\"1.0\"?>\n<tv><programme start=\"2024");
            string html = Path.Combine(d, "g.html"), xml = Path.Combine(d, "g2.xml");
            string o = ExampleProcess.Run(d, null, "source " + list + " " + broken, "source " + list + " " + guide, "now Sport HD",
                "export-html " + html, "export-xmltv " + xml);
            Assert.Contains("error: IPTV: IPTV - No guide data in", o);
            Assert.Contains("IPTV - Guide: 1 channels, 1 channels of the list updated", o);
            Assert.Matches("now: \\d\\d:\\d\\d-\\d\\d:\\d\\d Current show", o);
            Assert.Matches("next: \\d\\d:\\d\\d-\\d\\d:\\d\\d Next show", o);
            Assert.Contains("Current show", File.ReadAllText(html));
            string exported = File.ReadAllText(xml);
            Assert.Contains(">Sport HD</display-name>", exported);
            Assert.Contains("start=\"" + Samples.XmltvTime(now.AddHours(1)).Substring(0, 12), exported);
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
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "transponders save DVBS2 130 11766000:27500000:H 12111000:27500000:V",
                "transponders save DVBT RU 474000:8000000", "transponders load DVBS2 192");
            string again = ExampleProcess.Run(d, null, "transponders load DVBS2 130", "transponders load DVBT RU");
            Assert.Contains("0 transponders in 0192", o);
            Assert.Contains("2 transponders in 0130\n  11766000 27500000 H\n  12111000 27500000 V", again.Replace("\r", ""));
            Assert.Contains("1 transponders in RU\n  474000 8000000 H", again.Replace("\r", ""));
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

        [Fact]
        public void SchedulerTasksAreKeptAndOverlapsFound()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string day = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            ExampleProcess.Run(d, null, "source " + list, "renumber ByIndex", "sched-add " + day + "T10:00 60 1 Morning", "sched-add " + day + "T11:00 30 2");
            string o = ExampleProcess.Run(d, null, "sched-list", "sched-overlap " + day + "T10:30 10", "sched-overlap " + day + "T09:00 60", "sched-overlap " + day + "T09:00 61");
            Assert.Contains("2 scheduler tasks", o);
            Assert.Contains("#2 Record " + day + " 11:00 30 min News 2", o);
            int p = Samples.Line(o, "> sched-overlap");
            Assert.Contains("overlaps #1 Morning\n> sched-overlap " + day + "T09:00 60\nno overlap\n> sched-overlap " + day + "T09:00 61\noverlaps #1 Morning", o.Substring(p).Replace("\r", ""));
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
            string again = ExampleProcess.Run(d, null, "recorded", "lists");
            Assert.Contains("2 recorded files", again);
            Assert.Contains(Path.Combine(d, "Records", "News", "a.ts"), again);
            Assert.Contains("0. ChannelListCaption_Recorded (2 channels)", again);
        }

        [Fact]
        public void TaskManagerDownloadsPlaylistsFromALocalAddress()
        {
            Dictionary<string, string> files = new Dictionary<string, string>();
            files["/list.m3u"] = File.ReadAllText(ExampleProcess.WritePlaylist(ExampleProcess.NewDataFolder()));
            files["/itv.m3u"] = "#EXTM3U\n#EXTINF:-1 group-title=\"Music\",Radio Jazz\nhttp://127.0.0.1:9/jazz\n#EXTINF:-1,Web TV\nhttp://127.0.0.1:9/web.ts\n";
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string root = "http://127.0.0.1:" + port;
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(root + "/");
                server.Start();
                Thread t = new Thread(() =>
                {
                    try
                    {
                        while (server.IsListening)
                        {
                            HttpListenerContext c = server.GetContext();
                            string text;
                            c.Response.StatusCode = files.TryGetValue(c.Request.Url.AbsolutePath, out text) ? 200 : 404;
                            byte[] b = Encoding.UTF8.GetBytes(text ?? "not found");
                            c.Response.OutputStream.Write(b, 0, b.Length);
                            c.Response.Close();
                        }
                    }
                    catch (HttpListenerException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                });
                t.IsBackground = true;
                t.Start();
                string d = ExampleProcess.NewDataFolder();
                string o = ExampleProcess.Run(d, null, "source " + root + "/missing.m3u", "source " + root + "/list.m3u",
                    "itv " + root + "/itv.m3u", "lists");
                server.Stop();
                Assert.Contains("error: IPTV: IPTV - The remote server returned an error: (404)", o);
                Assert.Contains("IPTV - 12 new, 0 updated, 0 removed channels", o);
                Assert.Contains("InternetTV_ListCaption - 2 new, 0 updated, 0 removed channels", o);
                Assert.Contains(". InternetTV_ListCaption (2 channels)", o);
            }
        }
    }
}
