using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The remaining jobs, each run from the program's start through the example host: the
    /// PelroFen source of its edition against the replacement server, the actions on their keys,
    /// the OSD's network states and held keys.
    /// </summary>
    public class RestJobsTests : IClassFixture<ProviderServerFixture>
    {
        const string Magic = "com.meldatra.progtva_magic";
        readonly ProviderServerFixture _Server;

        public RestJobsTests(ProviderServerFixture s)
        {
            _Server = s;
        }

        string PelroFen(params string[] commands)
        {
            return ExampleProcess.Run(ExampleProcess.NewDataFolder(), Magic, commands).Replace("\r", "");
        }

        [Fact]
        public void PelroFenRowOfTheServersPageEndsInTheServiceChannelList()
        {
            string o = PelroFen("pelrofen " + _Server.Base + "/xtream alice alice-pass", "key Back", "tap PelroFen", "tap News");
            Assert.Contains("PelroFen - 5 new, 0 updated, 0 removed channels", o);
            Assert.Contains("News {0}<≡> {1}<?>\n  {2}>First News\n  {3}World Report", ExampleProcess.After(o, "> tap News"));
        }

        [Fact]
        public void PelroFenGuideComesFromThePlaylistHeader()
        {
            string o = PelroFen("pelrofen " + _Server.Base + "/xtream alice alice-pass", "key Back", "tap PelroFen", "tap News", "tap First News", "key Menu");
            Assert.Matches(@"now \d\d:\d\d-\d\d:\d\d \w", ExampleProcess.After(o, "> tap First News"));
            Assert.Contains("{2}Guide", ExampleProcess.After(o, "> key Menu"));
        }

        /// <summary>
        /// Once set up, the servers entry opens the source's page itself; a wrong password, with
        /// the server and bitrate chosen, ends in the update page's error, and the list stays.
        /// </summary>
        [Fact]
        public void PelroFenWrongPasswordShowsTheServiceErrorAndKeepsTheList()
        {
            string o = PelroFen("pelrofen " + _Server.Base + "/xtream alice alice-pass", "pelrofen " + _Server.Base + "/xtream alice wrong Czech Middle");
            string after = ExampleProcess.After(o, "alice wrong Czech Middle\n");
            Assert.Contains("  !PelroFen - The remote server returned an error: (401) Unauthorized. (" + _Server.Base
                + "/xtream/get.php?username=alice&password=wrong&type=m3u_plus&output=m3u8&server=czeh)", after);
            Assert.Contains("*0. PelroFen (5 channels)", after);
        }

        /// <summary>
        /// The actions without a default key get one on the binding page (and keep it); on the
        /// desktop the list, menu and page keys act, the update key takes the changed playlist, the
        /// exit key asks first. The console's platform has no application window: no fullscreen key.
        /// </summary>
        [Fact]
        public void KeysOfTheListMenuFavouriteHistoryUpdateAndExitActions()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string[] window = { "--platform", "Window" };
            ExampleProcess.RunWith(d, window, "source " + list, "tap UI Options", "tap Options_Controls", "custom", "tap Favorite", "key J",
                "tap History", "key K", "tap Action_UpdateCurrentChannelList", "key U", "tap Action_Exit", "key X", "ok", "ok");
            File.AppendAllText(list, "#EXTINF:-1 group-title=\"Sport\",Sport 7\nhttp://127.0.0.1:9/ch13.ts\n");
            File.SetLastWriteTimeUtc(list, DateTime.UtcNow.AddMinutes(1));
            string o = ExampleProcess.RunWith(d, window, "play News 2", "key L", "key PageDown", "key PageUp", "key Back", "key K", "key Back",
                "key O", "key Back", "key U", "wait 1500", "key J", "tap IPTV", "tap All channels", "long News 2", "key Back", "key X", "cancel", "key F").Replace("\r", "");
            Assert.Contains("{3}>IPTV", ExampleProcess.After(o, "> key L"));
            Assert.Contains("{6}>www.manual.example/pam", ExampleProcess.After(o, "> key PageDown"));
            Assert.Contains("{3}>IPTV", ExampleProcess.After(o, "> key PageUp"));
            Assert.Contains("{0}<<> History", ExampleProcess.After(o, "> key K"));
            Assert.Contains("{0}<<> News 2\n  {1}Video functions", ExampleProcess.After(o, "> key O"));
            Assert.Contains("{15}Sport 7", ExampleProcess.After(o, "> tap All channels"));
            Assert.Contains("[x] ChannelListCaption_Favorites", ExampleProcess.After(o, "> long News 2"));
            Assert.Contains("Do you want to exit", ExampleProcess.After(o, "> key X"));
            Assert.Contains("key F not handled", o);
        }

        const string News2 = "url=http://127.0.0.1:9/ch2.ts dvr=120 name=News 2";

        /// <summary>
        /// The stream that plays buffers, then its connection fails, then it plays again (as the
        /// engine stand-in's air tells): the OSD shows each state while the channel list is open.
        /// </summary>
        [Fact]
        public void NetworkStatesOfThePlayingStreamShowOnTheOsd()
        {
            string o = ExampleProcess.RunWithList(new[] { News2 }, new string[0], "play News 2", "wait 5500", "key Back",
                "air url=http://127.0.0.1:9/ch2.ts state=Buffering:40 name=News 2", "wait 300",
                "air url=http://127.0.0.1:9/ch2.ts state=NetError_TimeOut name=News 2", "wait 300", "air " + News2, "wait 1000");
            string buffering = ExampleProcess.After(o, "state=Buffering:40 name=News 2\n"), error = ExampleProcess.After(o, "state=NetError_TimeOut name=News 2\n");
            Assert.Contains("[osd]\n  Buffering 40%", buffering.Substring(0, buffering.IndexOf("> air")));
            Assert.Contains("[osd]\n  News 2\n  state_NetError_TimeOut", error.Substring(0, error.IndexOf("> air")));
            string playing = ExampleProcess.After(o, "> air " + News2);
            Assert.Contains("[osd]\n  News 2\n", playing);
            Assert.DoesNotContain("state_NetError_TimeOut", playing);
        }

        /// <summary>
        /// On a paused live stream a press of Left steps the timeshift bar back once; a Left held
        /// down (with no repeats from the platform) steps once, then repeats until released.
        /// </summary>
        [Fact]
        public void HeldLeftKeyOnAPausedStreamStepsOnceThenRepeats()
        {
            string o = ExampleProcess.RunWithList(new[] { News2 }, new string[0], "play News 2", "key Back", "key MediaPlayPause",
                "key DpadLeft", "wait 2500", "engine", "hold DpadLeft 1600", "wait 2501", "engine");
            Assert.Contains("ChangePosition -10\n", ExampleProcess.After(o, "> wait 2500"));
            // one step more would be 20 s
            Match m = Regex.Match(ExampleProcess.After(o, "> wait 2501"), @"\(paused\), delay (\d+)s");
            Assert.True(m.Success && int.Parse(m.Groups[1].Value) >= 40, o);
        }
    }
}
