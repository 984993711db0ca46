using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The engine jobs (playback, timeshift, volume, equalizer, tracks, stream information,
    /// recording, scheduler, scans, teletext, the fallback player), each run from the start as the
    /// example host joins it, with the engine stand-in and the streams on its air; the example
    /// presses the keys of the actions and taps the menus, pages and panels.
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
            return ExampleProcess.RunWithList(new string[]
            {
                "url=" + News + " dvr=120 audio=eng,ger sub=eng,fra ttx desc=Morning_news name=News Two",
                "url=" + Film + " audio=eng:ac3 name=Film",
                "dvb=474000 sid=1 audio=eng level=80 quality=70 name=One",
                "dvb=474000 sid=2 radio audio=eng name=Two Radio",
                "url=udp://@239.1.1.2:1234 name=Blind Two",
            }, options, commands);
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
            string o = Run("play News 2", "key MediaPlayPause", "engine", "key MediaPlayPause", "engine");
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
            // the OSD's bar: begin, viewed and end time (the end moves on while the steps run)
            Assert.InRange(Behind(steps[1]), 8, 12);
            Assert.InRange(Behind(steps[2]), 18, 22);
            Assert.InRange(Behind(steps[3]), 8, 12);
            Assert.InRange(Behind(steps[4]), 119, 128);
            Assert.InRange(Behind(steps[5]), 0, 2);
        }

        /// <summary>
        /// How far the viewed time of the timeshift bar on the screen is behind its end.
        /// </summary>
        static int Behind(string screen)
        {
            Match m = Regex.Match(screen, @"\d\d:\d\d:\d\d (\d\d:\d\d:\d\d) (\d\d:\d\d:\d\d)");
            Assert.True(m.Success, screen);
            return (int)(TimeSpan.Parse(m.Groups[2].Value) - TimeSpan.Parse(m.Groups[1].Value)).TotalSeconds;
        }

        [Fact]
        public void VolumeDownMuteAndUp()
        {
            string o = Run("play News 2", "vol down", "engine", "vol mute", "engine", "vol mute", "vol up", "engine");
            string[] steps = o.Replace("\r", "").Split("> engine");
            Assert.Contains("Volume 95\n", steps[0]);
            Assert.Contains("engine started, volume 95", steps[1]);
            Assert.Contains("Volume 95 mute", steps[1]);
            Assert.Contains("engine started, volume 0", steps[2]);
            Assert.Contains("Volume 100\n", steps[2]);
            Assert.Contains("engine started, volume 100", steps[3]);
        }

        [Fact]
        public void EqualizerPresetReachesTheEngineAndIsKept()
        {
            string o = Run("play News 2", "eq", "eq 2", "opt EqualizerPreset");
            Assert.Contains("{0}Eq_Disabled (current)", o);
            Assert.Contains("{2}Eq_Club (current)", o);
            Assert.Contains("engine bands 0,0,0,80,56,56,56,32,0,0,0", o);
            Assert.Contains("EqualizerPreset = 2", o);
        }

        [Fact]
        public void AudioTracksAndSubtitlesAreListedAndSwitched()
        {
            // the rows of the audio streams menu and of the subtitles menu (row 0: none)
            string o = Run("play " + News, "audio", "audio 1", "playing", "subs", "subs 2", "playing", "subs 0", "playing");
            string[] steps = o.Replace("\r", "").Split("> playing");
            Assert.Contains("{1}[x] English\n", steps[0]);
            Assert.Contains("{2}German", steps[0]);
            Assert.Contains("engine audio PID 274, subtitles off", steps[1]);
            Assert.Contains("{3}French", steps[1]);
            Assert.Contains("engine audio PID 274, subtitles 2066", steps[2]);
            Assert.Contains("subtitles off", steps[3]);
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
            string o = Run("play News 2", "rec path " + Path.Combine(file, "records"), "rec start", "ok", "rec path /proc", "rec start");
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
            Assert.Contains("list IPTV blind search\n  Blind Two udp://@239.1.1.2:1234", o.Replace("\r", ""));
            Assert.DoesNotContain("239.1.1.3:1234 udp", o);
        }

        [Fact]
        public void TeletextPagesAndSubpages()
        {
            string o = Run("play " + News, "ttx on", "ttx put 100 1 Index", "ttx put 150 1 Weather", "ttx put 150 2 Weather tomorrow",
                "ttx next", "ttx sub", "ttx sub", "ttx prev", "ttx 150", "ttx home", "ttx 300");
            string[] steps = o.Replace("\r", "").Split("> ttx ");
            Assert.Contains("\n  Index\n", Page(steps[2]));
            Assert.Contains("<<> 150 ", steps[5]);
            Assert.Contains("\n  Weather\n", Page(steps[5]));
            Assert.Contains("Teletext_Subpage 2>", steps[6]);
            Assert.Contains("\n  Weather tomorrow\n", Page(steps[6]));
            Assert.Contains("\n  Weather\n", Page(steps[7]));
            Assert.Contains("\n  Index\n", Page(steps[8]));
            Assert.Contains("\n  Weather\n", Page(steps[9]));
            Assert.Contains("\n  Index\n", Page(steps[10]));
            Assert.Contains("page 300 is not among the pages received", steps[11]);
        }

        /// <summary>
        /// The teletext page as the screen shows it in the video panel.
        /// </summary>
        static string Page(string screen)
        {
            int i = screen.IndexOf("[video Teletext]");
            Assert.True(i >= 0, screen);
            string s = screen.Substring(i);
            int end = s.IndexOf("\n[", 1);
            return end < 0 ? s : s.Substring(0, end + 1);
        }

        [Fact]
        public void StreamTheEngineDoesNotDecodeGoesToTheMediaPlayerWhenTheOptionsSaySo()
        {
            string o = Run("ac3way MediaPlayer", "play " + Film, "playing", "engine");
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
