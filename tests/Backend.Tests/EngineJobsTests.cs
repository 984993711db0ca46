using System.IO;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The engine jobs (playback, timeshift, volume, equalizer, tracks, stream information,
    /// recording, scheduler, scans, teletext, the fallback player), each run from the start as the
    /// example host joins it, with the engine stand-in and the streams on its air.
    /// </summary>
    public class EngineJobsTests
    {
        const string News = "http://127.0.0.1:9/news.ts";
        const string Film = "http://127.0.0.1:9/film.ts";

        /// <summary>
        /// The example over a fresh data folder with the twelve channels' playlist as its source
        /// (first command) and these streams on the engine's air.
        /// </summary>
        static string Run(string[] options, params string[] commands)
        {
            string d = ExampleProcess.NewDataFolder();
            string air = Path.Combine(d, "air.txt");
            File.WriteAllLines(air, new string[]
            {
                "url=" + News + " dvr=120 audio=eng,ger sub=eng,fra ttx desc=Morning_news name=News Two",
                "url=" + Film + " audio=eng:ac3 name=Film",
                "dvb=474000 sid=1 audio=eng level=80 quality=70 name=One",
                "dvb=474000 sid=2 radio audio=eng name=Two Radio",
                "url=udp://@239.1.1.2:1234 name=Blind Two",
            });
            string[] all = new string[commands.Length + 1];
            all[0] = "source " + ExampleProcess.WritePlaylist(d);
            commands.CopyTo(all, 1);
            string[] o = new string[options.Length + 2];
            o[0] = "--air";
            o[1] = air;
            options.CopyTo(o, 2);
            return ExampleProcess.RunWith(d, o, all);
        }

        static string Run(params string[] commands)
        {
            return Run(new string[0], commands);
        }

        [Fact]
        public void ListChannelAndAddressPlayAndStop()
        {
            string o = Run("play News 2", "engine", "play " + News, "playing", "stop", "playing", "engine");
            Assert.Contains("graph 1: Playing News 2", o);
            Assert.Contains("SetChannel " + News + " " + News, o);
            Assert.Contains("nothing plays", o);
            Assert.Contains("graph 1: Stopped", o);
        }

        [Fact]
        public void PauseAndResume()
        {
            string o = Run("play News 2", "cmd /Pause", "engine", "cmd /Pause", "engine");
            Assert.Contains("Playing News 2 (paused)", o);
            Assert.Contains("  Play", o.Substring(o.IndexOf("(paused)")));
        }

        [Fact]
        public void LastChannelPlaysAgainAfterARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "play Sport 3");
            string o = ExampleProcess.Run(d, null, "playing");
            Assert.Contains("> playing\nSport 3 (", o.Replace("\r", ""));
        }

        [Fact]
        public void TimeshiftBackForwardToStartAndLive()
        {
            string o = Run("play " + News, "ts back", "ts back", "ts fwd", "ts start", "ts live");
            string[] steps = o.Replace("\r", "").Split("> ts ");
            Assert.Contains("timeshift: 10s behind live", steps[1]);
            Assert.Contains("timeshift: 20s behind live", steps[2]);
            Assert.Contains("timeshift: 10s behind live", steps[3]);
            Assert.Contains("timeshift: 120s behind live, buffer 120s", steps[4]);
            Assert.Contains("timeshift: 0s behind live", steps[5]);
        }

        [Fact]
        public void VolumeDownMuteAndUp()
        {
            string o = Run("play News 2", "vol down", "vol mute", "vol mute", "vol up");
            Assert.Contains("volume 95, engine volume 95", o);
            Assert.Contains("volume 95 (muted), engine volume 0", o);
            Assert.Contains("volume 100, engine volume 100", o);
        }

        [Fact]
        public void EqualizerPresetReachesTheEngine()
        {
            string o = Run("play News 2", "eq", "eq 2");
            Assert.Contains("*0. Eq_Disabled", o);
            Assert.Contains("*2. Eq_Club", o);
            Assert.Contains("engine bands 0,0,0,80,56,56,56,32,0,0,0", o);
        }

        [Fact]
        public void AudioTracksAndSubtitlesAreListedAndSwitched()
        {
            string o = Run("play " + News, "audio", "audio 1", "subs 1", "subs off");
            Assert.Contains("2 audio tracks", o);
            Assert.Contains("*0. English (PID 273)", o);
            Assert.Contains("*1. German (PID 274)", o);
            Assert.Contains("engine audio PID 274", o);
            Assert.Contains("*1. French (PID 2066)", o);
            Assert.Contains("engine subtitles 2066", o);
            Assert.Contains("engine subtitles off", o);
        }

        [Fact]
        public void StreamInformationGoesIntoTheChannel()
        {
            string o = Run("play " + News, "playing");
            Assert.Contains("News Two (" + News + "), video PID 272, 5 streams: Morning news", o);
        }

        [Fact]
        public void RecordingStartsStopsAndTellsItsState()
        {
            string o = Run("play News 2", "rec start", "rec status", "rec stop", "recorded");
            Assert.Contains("recording ", o);
            Assert.Contains("Records/News 2 ", o);
            Assert.Contains("not recording", o);
            Assert.Contains("1 recorded files", o);
        }

        [Fact]
        public void RecordingWithoutItsFolderOrIntoAnUnwritableOneIsRefused()
        {
            string d = ExampleProcess.NewDataFolder();
            string file = Path.Combine(d, "file");
            File.WriteAllText(file, "");
            string o = Run("play News 2", "rec path " + Path.Combine(file, "records"), "rec start", "rec path /proc", "rec start");
            Assert.Contains("Record_ErrorRecord_AccessError / " + Path.Combine(file, "records"), o);
            Assert.Contains("Record_Error / /proc/News 2 ", o);
            Assert.DoesNotContain("recording ", o);
        }

        [Fact]
        public void LicenceCheckRefusesRecordingOnTheDesktop()
        {
            string o = Run(new string[] { "--platform", "Window" }, "play News 2", "rec start", "recorded");
            Assert.Contains("Registration_Invalid_or_expired_license", o);
            Assert.Contains("not recording", o);
            Assert.Contains("0 recorded files", o);
        }

        [Fact]
        public void SchedulerTaskTunesAndRecordsAtItsTime()
        {
            // the scheduler's timer tunes a recording 20 s before its start and records 15 s
            // after the channel was set
            string o = Run("sched-add +25 1 News 2", "wait 5000", "sched-list", "wait 16000", "sched-list", "rec status");
            Assert.Contains("News 2 ChannelChanged", o);
            Assert.Contains("News 2 Completed", o);
            Assert.Contains("recording ", o);
        }

        [Fact]
        public void DvbScanReadsTheSignalAndFindsTheChannels()
        {
            string o = ScannerTests.Run("scan dvb Germany Berlin", "list", "play One", "playing");
            Assert.Contains("474 - 8000 L [80%] 80 Q [70%] 70", o);
            Assert.Contains("482 - 8000 L [0%] 0", o);
            Assert.Contains("Scanner_ReportHeader {1}474 8000 {2}One {3}>Two Radio {4}<Button_OK>", o);
            Assert.Contains("list Stand-in DVB-T tuner\n  One\n  Two Radio", o.Replace("\r", ""));
            Assert.Contains("One (), video PID 272", o);
        }

        [Fact]
        public void IptvBlindSearchLocksOnlyLiveAddresses()
        {
            string o = Run("scan iptv 239.1.1.1 239.1.1.3 1234", "list");
            Assert.Contains("Request 3 steps", o);
            Assert.Contains("udp://@239.1.1.3:1234", o);
            Assert.Contains("Scanner_ReportHeader {1}239.1.1.2 {2}>Blind Two {3}<Button_OK>", o);
            Assert.Contains("Blind Two udp://@239.1.1.2:1234", o);
            Assert.DoesNotContain("239.1.1.3:1234 udp", o);
        }

        [Fact]
        public void TeletextPagesAndSubpages()
        {
            string o = Run("play " + News, "ttx on", "ttx put 100 1 Index", "ttx put 150 1 Weather", "ttx put 150 2 Weather tomorrow",
                "ttx 100 1", "ttx next", "ttx sub+", "ttx sub+", "ttx prev", "ttx 300");
            Assert.Contains("teletext 100/1: Index", o);
            Assert.Contains("teletext 150/0: Weather tomorrow", o);
            Assert.Contains("teletext 150/1: Weather\n", o.Replace("\r", ""));
            Assert.Contains("teletext 150/2: Weather tomorrow", o);
            Assert.Contains("teletext 100/0: Index", o);
            Assert.Contains("teletext 300/0: not received", o);
        }

        [Fact]
        public void StreamTheEngineDoesNotDecodeGoesToTheMediaPlayerWhenTheOptionsSaySo()
        {
            string o = Run("ac3way MediaPlayerPlus", "play " + Film, "playing", "engine");
            Assert.Contains("[media player] plays " + Film, o);
            Assert.Contains("(MediaPlayerPlus)", o);
            Assert.Contains("UI player " + Film, o);
            Assert.Contains("state playing", o);
        }

        [Fact]
        public void ChannelThatCannotBePlayedIsAnsweredWithTheTypeMessage()
        {
            string o = Run("play " + Film, "playing");
            Assert.Contains("Type not supported Msg", o);
            Assert.Contains("<Short manual>", o);
            Assert.Contains("state error", o);
        }
    }
}
