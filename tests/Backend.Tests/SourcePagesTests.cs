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
