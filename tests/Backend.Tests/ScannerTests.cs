/*
 * Drives channel scans end to end through the example process. NewFolder writes an air file of
 * channels and, when asked, the terrestrial and satellite transponder lists. RunIn starts the
 * program on that folder with --air pointing at the air file, and Run does both with the lists
 * present. Each test feeds commands in order and checks the printed transcript for signal
 * readings, report headers and the saved channel lists. Several tests split the transcript at an
 * echoed command such as "> cancel" to check only what was printed before or after that step.
 */
using System.IO;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The channel scan as a user starts it from the TV sources page: the DVB-T tuner's page with
    /// the transponder list it offers (the list file of the data folder, Transponders/TerFiles/
    /// all.list, as the program reads it) or the IPTV blind search page, then the scanner page.
    /// The engine stand-in's air holds the channels.
    /// </summary>
    public class ScannerTests
    {
        /// <summary>
        /// A data folder with the streams of the air file and, with lists, the transponder list
        /// files: Germany Berlin (474, 482 MHz), Austria (506), Bavaria (474 to 506 in 8 MHz steps), and
        /// the satellite at 13.0° E (11766 H, 12111 V).
        /// </summary>
        public static string NewFolder(bool lists)
        {
            string d = ExampleProcess.NewDataFolder();
            File.WriteAllLines(Path.Combine(d, "air.txt"), new string[]
            {
                "dvb=474000 sid=1 audio=eng level=80 quality=70 name=One",
                "dvb=474000 sid=2 radio audio=eng name=Two Radio",
                "dvb=506000 sid=1 audio=ger name=Drei",
                "url=udp://@239.1.1.2:1234 name=Blind Two",
                "dvb=11766000 sid=5 audio=eng name=Sat One",
            });
            // The transponder files are written only when lists is true; without them the tuner
            // page has no tables, which WithoutTransponderTablesTheTunerPageSaysSo relies on.
            if (lists)
            {
                string ter = Path.Combine(d, "Transponders", "TerFiles");
                Directory.CreateDirectory(ter);
                // Blocks are separated by blank lines, each opening with region: and optionally
                // city:, then one frequency,bandwidth line per transponder; the Berlin block holds
                // 474 and 482 but not 506, so a scan of it cannot reach Drei.
                File.WriteAllText(Path.Combine(ter, "all.list"), "region:Germany\ncity:Berlin\n474000,8\n482000,8\n\nregion:Austria\n506000,8\n\n"
                    + "region:Bavaria\n474000,8\n482000,8\n490000,8\n498000,8\n506000,8\n\n");
                // The satellite list is an ini file beside TerFiles; the name in its SATTYPE
                // section, followed by the position, is the text the scan sat command in
                // SatelliteScanFromTheConverterOfTheTuner names.
                File.WriteAllText(Path.Combine(d, "Transponders", "0130.ini"), "[SATTYPE]\n1=0130\n2=Hot Bird 13.0E\n\n[DVB]\n0=2\n1=11766,H,27500,34\n2=12111,V,27500,34\n");
            }
            return d;
        }

        public static string RunIn(string d, params string[] commands)
        {
            // Every run gets --air with the air file's full path, so the scans find the channels
            // written by NewFolder; the given commands follow in order.
            return ExampleProcess.RunWith(d, new string[] { "--air", Path.Combine(d, "air.txt") }, commands);
        }

        public static string Run(params string[] commands)
        {
            return RunIn(NewFolder(true), commands);
        }

        [Fact]
        public void ARegionScansOnlyTheTranspondersOfItsBlockAndASecondReplacesOnlyTheChannelsOfItsOwn()
        {
            string o = Run("scan dvb Germany Berlin", "list", "play One", "playing", "scan dvb Austria", "list");
            // The part before the second scan's echo holds only the Berlin results: 474 reads L 80
            // and Q 70 from the level and quality of One in the air file, 482 has no channel and
            // reads 0, and 506 lies outside the block.
            string first = o.Substring(0, o.IndexOf("> scan dvb Austria"));
            Assert.Contains("474 - 8000 L [80%] 80 Q [70%] 70", first);
            Assert.Contains("482 - 8000 L [0%] 0", first);
            Assert.DoesNotContain("506 - 8000", first);
            Assert.Contains("Scanner_ReportHeader {1}474 8000 {2}One {3}>Two Radio {4}<Button_OK>", first);
            Assert.Contains("list Stand-in DVB-T tuner\n  One\n  Two Radio\n", first.Replace("\r", ""));
            Assert.DoesNotContain("Drei", first);
            Assert.Contains("One (), video PID 272", first);
            // After the Austria scan the list gains Drei while One and Two Radio from Berlin stay,
            // so the second region changes only the channels of its own transponders.
            Assert.Contains("list Stand-in DVB-T tuner\n  One\n  Two Radio\n  Drei\n", o.Replace("\r", ""));
        }

        [Fact]
        public void TransponderWithoutSignalFindsNoChannelsAndOnlyGoesBack()
        {
            string d = NewFolder(true);
            // The only channel sits at 522000, which no list block contains, so the Austria scan
            // at 506 finds nothing and reads 0.
            File.WriteAllLines(Path.Combine(d, "air.txt"), new string[] { "dvb=522000 sid=1 name=Far" });
            string o = RunIn(d, "scan dvb Austria", "lists");
            Assert.Contains("506 - 8000 L [0%] 0", o);
            Assert.Contains("Scanner_ReportHeader_NoChannels {1}<Button_Back>", o);
            Assert.Contains("no OK button", o);
            // With nothing found, no tuner entry is added to the lists output.
            Assert.DoesNotContain("DVB-T tuner (", o);
        }

        [Fact]
        public void WithoutTransponderTablesTheTunerPageSaysSo()
        {
            // The wait gives the custom scan time to end before lists is printed.
            string o = RunIn(NewFolder(false), "transponders", "custom", "wait 1000", "lists");
            Assert.Contains("There are no tables. Please wait of updating or start update again", o);
            Assert.Contains("Terristeral None", o);
            Assert.Contains("Scanner_ReportHeader_NoChannels", o);
            Assert.DoesNotContain("DVB-T tuner (", o);
        }

        [Fact]
        public void CancelEndsTheScanWithoutChannelsAndStopShowsWhatWasFound()
        {
            // Cancel during the Bavaria scan returns to the tuner page naming the region; the
            // second scan runs 600 ms before the OK presses, and the asserts show it kept 474 but
            // never reached Drei at 506.
            string o = Run("transponders Bavaria", "tap DVB-T", "custom", "cancel", "lists", "custom", "wait 600", "ok", "ok", "list");
            int cancel = o.IndexOf("> cancel"), lists = o.IndexOf("> lists");
            Assert.Contains("{1}Terristeral Bavaria", o.Substring(cancel, lists - cancel));
            Assert.Contains("Scanner_ReportHeader {1}474 8000 {2}One {3}>Two Radio {4}<Button_OK>", o);
            Assert.Contains("list Stand-in DVB-T tuner\n  One\n  Two Radio\n", o.Replace("\r", ""));
            Assert.DoesNotContain("Drei", o);
        }

        [Fact]
        public void SatelliteScanFromTheConverterOfTheTuner()
        {
            string o = Run("scan sat Hot Bird 13.0E (13.0° E)", "list");
            Assert.Contains("{2}<#1 Hot Bird 13.0E (13.0° E)>", o);
            // The converter's first oscillator value, 9750, is shown on the tuner's satellite
            // page.
            Assert.Contains("LNB_LOF1 {3}[9750]", o);
            Assert.Contains("Scanner_ReportHeader {1}11766 H 27500 {2}>Sat One", o);
            Assert.Contains("list Hot Bird 13.0E (13.0° E)\n  Sat One", o.Replace("\r", ""));
        }

        [Fact]
        public void IptvBlindSearchLocksOnlyLiveAddresses()
        {
            string o = Run("scan iptv 239.1.1.1 239.1.1.3 1234", "list");
            Assert.Contains("Request 3 steps", o);
            Assert.Contains("udp://@239.1.1.3:1234", o);
            Assert.Contains("Scanner_ReportHeader {1}239.1.1.2 {2}>Blind Two {3}<Button_OK>", o);
            Assert.Contains("list IPTV blind search\n  Blind Two udp://@239.1.1.2:1234", o.Replace("\r", ""));
            Assert.DoesNotContain("239.1.1.3:1234 udp", o);
        }

        [Fact]
        public void BlindSearchWithAWrongAddressRequestsNoSteps()
        {
            // The start address does not parse, so the range is empty: zero steps are requested
            // and no URL is tried.
            string o = Run("scan iptv 239.1.1.x 239.1.1.3 1234", "lists");
            Assert.Contains("Scanner_Blind_FromAddr {1}>[239.1.1.x]", o);
            Assert.Contains("Request 0 steps", o);
            Assert.DoesNotContain("udp://@", o);
            Assert.Contains("Scanner_ReportHeader_NoChannels", o);
        }
    }
}
