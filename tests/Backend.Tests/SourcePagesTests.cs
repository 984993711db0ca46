using System.IO;
using System.Text;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The pages of the TV sources, each opened from its row on the TV sources page as a user
    /// opens it, through the example host: their fields, OK and Cancel.
    /// </summary>
    public class SourcePagesTests
    {
        static string Run(string d, params string[] commands)
        {
            return ExampleProcess.RunWith(d, new string[0], commands).Replace("\r", "");
        }

        static string After(string o, string command)
        {
            int i = o.LastIndexOf("> " + command);
            Assert.True(i >= 0, "no " + command + "\n" + o);
            return o.Substring(i);
        }

        [Fact]
        public void TricolorReceiverRowOpensItsPageAndCancelDropsIt()
        {
            string o = Run(ExampleProcess.NewDataFolder(), "sources", "tap Tricolor receiver", "cancel");
            Assert.Contains("<<> Tricolor receiver\n  Host {1}[192.168.0.100]", After(o, "tap Tricolor receiver"));
            // the source was not added: its row is not ticked
            Assert.Contains("[ ] Tricolor receiver", After(o, "cancel"));
        }

        [Fact]
        public void InternetTvRowShowsTheFamilyAndOpensItsLists()
        {
            string o = Run(ExampleProcess.NewDataFolder(), "sources", "tap Internet TV and Radio");
            Assert.Contains("[x] Internet TV and Radio", After(o, "sources"));
            Assert.Contains("[ ] InternetTV_ListCaption", After(o, "tap Internet TV and Radio"));
        }

        [Fact]
        public void CancelOfTheSourcesPageRestoresTheSource()
        {
            string d = ExampleProcess.NewDataFolder();
            string a = ExampleProcess.WritePlaylist(d);
            string b = Samples.Write(d, "b.m3u", "#EXTM3U\n#EXTINF:-1,Other\nhttp://127.0.0.1:9/o.ts\n");
            string o = Run(d, "source " + a, "sources", "tap IPTV", "field UrlLabel " + b, "ok", "cancel", "sources", "tap IPTV");
            Assert.Contains("UrlLabel {1}[" + a + "]", After(o, "tap IPTV"));
        }

        /// <summary>
        /// The second guide link, the user agent (Addition options), the codepage and the UDP proxy
        /// sub-panel are kept with the source and shown again after a restart.
        /// </summary>
        [Fact]
        public void IptvPageFieldsAreKept()
        {
            string d = ExampleProcess.NewDataFolder();
            string a = ExampleProcess.WritePlaylist(d);
            Run(d, "source " + a, "sources", "tap IPTV", "field GuideUrlLabel+1 http://127.0.0.1:9/g2.xml", "tap Addition options",
                "field User-agent Agent/1.0", "tap M3u Codepage Auto", "tap 1251 windows-1251", "tap Enable UDP to HTTP Proxy",
                "field Host 127.0.0.1", "field Port 4022", "ok", "ok");
            string o = Run(d, "sources", "tap IPTV", "tap Addition options");
            string page = After(o, "tap Addition options");
            Assert.Contains("{6}[http://127.0.0.1:9/g2.xml]", page);
            Assert.Contains("M3u Codepage 1251 windows-1251", page);
            Assert.Contains("User-agent {", page);
            Assert.Contains("[Agent/1.0]", page);
            Assert.Contains("[x] Enable UDP to HTTP Proxy\n  Host {", page);
            Assert.Contains("[4022]", page);
        }

        /// <summary>
        /// A SAT>IP server that the engine stand-in reports (its channels on the air): its row, its
        /// page (host, the satellite of an input), Scan, and the channel found plays; the page keeps
        /// what was filled in.
        /// </summary>
        [Fact]
        public void SatIpServerScansItsInputAndTheChannelPlays()
        {
            string d = ScannerTests.NewFolder(true);
            File.WriteAllLines(Path.Combine(d, "air.txt"), new string[] { "dvb=11766000 sid=5 satip audio=eng name=Sat One" });
            string o = ScannerTests.RunIn(d, "scan satip 127.0.0.1 Hot Bird 13.0E (13.0° E)", "list", "play Sat One", "sources", "tap SAT>IP").Replace("\r", "");
            Assert.DoesNotContain("DVB-S tuner", o);
            Assert.Contains("Scanner_ReportHeader {1}11766 H 27500 {2}>Sat One", o);
            Assert.Contains("list Stand-in SAT>IP server\n  Sat One", o);
            Assert.Contains("plays Sat One", o);
            Assert.Contains("<<> SAT>IP 127.0.0.1\n  Host {1}[127.0.0.1]\n  {2}Satellite Hot Bird 13.0E (13.0° E)", After(o, "tap SAT>IP"));
        }

        /// <summary>
        /// The DVB over IP and media server rows: DVB over IP's playlist gives its channels; the
        /// media server's address, port and password are kept (nothing asks the server for
        /// channels).
        /// </summary>
        [Fact]
        public void DvbOverIpAndMediaServerPages()
        {
            string d = ExampleProcess.NewDataFolder();
            string f = Samples.Write(d, "dvb.m3u", "#EXTM3U\n#EXTINF:-1,Multi One\nudp://@239.1.1.2:1234\n");
            string o = Run(d, "sources", "tap DVB over IP", "field UrlLabel " + f, "ok", "tap Media server", "field Host 127.0.0.1",
                "field Port 8089", "field Password pw", "ok", "ok", "update", "list", "sources", "tap 127.0.0.1");
            Assert.Contains("list DVB over IP\n  Multi One udp://@239.1.1.2:1234", o);
            Assert.Contains("Host {1}[127.0.0.1]\n  Port {2}[8089]\n  Password {3}[****]", After(o, "tap 127.0.0.1"));
        }

        /// <summary>
        /// A playlist in a single-byte codepage reads right once the page's codepage is chosen.
        /// </summary>
        [Fact]
        public void CodepageOfThePageReadsThePlaylist()
        {
            string d = ExampleProcess.NewDataFolder();
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string f = Path.Combine(d, "cp.m3u");
            File.WriteAllBytes(f, Encoding.GetEncoding(1251).GetBytes("#EXTM3U\n#EXTINF:-1,Новости\nhttp://127.0.0.1:9/n.ts\n"));
            string o = Run(d, "sources", "tap IPTV", "field UrlLabel " + f, "tap M3u Codepage Auto", "tap 1251 windows-1251", "ok", "ok",
                "update", "list");
            Assert.Contains("  Новости http://127.0.0.1:9/n.ts", After(o, "list"));
        }
    }
}
