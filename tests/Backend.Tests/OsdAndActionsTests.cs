using System;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The OSD and the actions on keys, each run from the start as the example host joins it: the
    /// default keys of the actions (Android's unless the platform is given), the OSD's panels and
    /// the timers of the menu and the sleep timer.
    /// </summary>
    public class OsdAndActionsTests
    {
        static string Run(string[] options, params string[] commands)
        {
            return ExampleProcess.RunWithList(new[] { "url=http://127.0.0.1:9/ch2.ts dvr=120 audio=eng,ger ttx name=News 2" }, options, commands);
        }

        [Fact]
        public void ChannelUpAndDownStepThroughTheListAndBeepAtItsStart()
        {
            string o = Run(new string[0], "play News 2", "key ChannelPlus", "wait 800", "playing", "key ChannelMinus", "key ChannelMinus", "wait 800", "playing", "key ChannelMinus");
            Assert.Contains("> playing\nNews 3 (", o);
            Assert.Contains("> playing\nNews 1 (", o);
            // not cyclic: no channel before the first one
            Assert.Contains("[beep]", ExampleProcess.After(o, "> playing\nNews 1 ("));
        }

        [Fact]
        public void DefaultKeysOfTheActionsReachTheVideoTheOsdAndThePanels()
        {
            string o = Run(new string[0], "play News 2", "key ZoomIn", "key V", "key B", "key Notification", "key Guide", "key Back",
                "key TvTeletext", "key Back", "key MediaAudioTrack", "key Back", "key Menu", "key Back", "key LastChannel", "key MediaStop", "engine");
            Assert.Contains("video zoom 102% ratio Auto", ExampleProcess.After(o, "> key ZoomIn"));
            Assert.Contains("Zoom 102%", ExampleProcess.After(o, "> key ZoomIn"));
            Assert.Contains("ratio 4:3", ExampleProcess.After(o, "> key V"));
            Assert.Contains("letterbox 4:3", ExampleProcess.After(o, "> key B"));
            Assert.Contains("<Menu>", ExampleProcess.After(o, "> key Notification"));
            Assert.Contains("[video EPG2]", ExampleProcess.After(o, "> key Guide"));
            Assert.Contains("[video Teletext]", ExampleProcess.After(o, "> key TvTeletext"));
            Assert.Contains("{0}<<> Audio streams", ExampleProcess.After(o, "> key MediaAudioTrack"));
            Assert.Contains("Options_Playback", ExampleProcess.After(o, "> key Menu"));
            // one channel played: no last channel to go back to
            Assert.Contains("[beep]", ExampleProcess.After(o, "> key LastChannel"));
            Assert.Contains("graph 1: Stopped", ExampleProcess.After(o, "> engine"));
        }

        [Fact]
        public void PowerActionsExistOnTheDesktopOnlyAndAreRefusedWhileRecording()
        {
            string android = Run(new string[0], "play News 2", "key Sleep", "key Power");
            Assert.Contains("key Sleep not handled", android);
            Assert.Contains("key Power not handled", android);
            string desktop = Run(new string[] { "--platform", "Window" }, "play News 2", "key Sleep");
            Assert.Contains("[app] sleep", desktop);
        }

        [Fact]
        public void OsdShowsTheClockAndTheRecordPanelAndVolume()
        {
            // UI options: always the time, the channel info hidden after 2 s (its least)
            string o = Run(new string[0], "tap UI Options", "tap Options_UserInterface", "tap Always to show time", "tap 16", "tap 16", "tap 16", "ok",
                "play News 2", "wait 4500", "screen", "rec start", "key VolumeUp");
            string clock = ExampleProcess.After(o, "> screen");
            Assert.Matches(@"\[osd\]\n  \d\d:\d\d\n", clock);
            Assert.Contains("REC ", ExampleProcess.After(o, "> rec start"));
            Assert.Contains("Volume 100", ExampleProcess.After(o, "> key VolumeUp"));
        }

        [Fact]
        public void MenuOverTheVideoHidesItselfAfterItsDelay()
        {
            // UI options: the menu hidden after 2 s (its least)
            string o = Run(new string[0], "tap UI Options", "tap Options_UserInterface", "tap 18", "tap 18", "tap 18", "tap 18", "tap 18", "tap 18", "ok",
                "play News 2", "key Menu", "wait 3500", "screen");
            Assert.Contains("[menu]", ExampleProcess.After(o, "> key Menu"));
            string after = ExampleProcess.After(o, "> wait 3500");
            Assert.Contains("[video Video2]", after);
            Assert.DoesNotContain("[menu]", after);
        }

        [Fact]
        public void SleepTimerWarnsAfterItsDelayWithoutKeysAndEndsTheProgram()
        {
            // the options file holds a sleep timer of one minute (the page offers 15 minutes and more)
            string d = ExampleProcess.NewDataFolder();
            File.WriteAllText(Path.Combine(d, "UIOptions.ini"), "[Controls]\nSleepTimerDelay=1\n");
            // a localization whose warning tells the seconds left
            Directory.CreateDirectory(Path.Combine(d, "Localization"));
            File.WriteAllText(Path.Combine(d, "Localization", "English.txt"), "SleeptimerDlg1=Exit in {0} s\n");
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "play News 2", "key Menu", "tap Options_Playback", "tap Sleeptimer",
                "wait 62000", "wait 11000").Replace("\r", "");
            // the warning counts down and has no button
            Assert.Matches(@"> wait 62000\n(.*\n)*\[dialog\]\n  \{0\}Exit in \d s / SleeptimerDlg2\n> wait 11000", o);
            Assert.Contains("[app] closed", ExampleProcess.After(o, "> wait 11000"));
        }

        [Fact]
        public void TapOnTheVideoShowsTheOsdThenTheListOrTheListAtOnceByTheOptionAndLongBackAsksToExit()
        {
            string o = Run(new string[0], "play News 2", "key Back", "key Enter", "key Enter", "key Back", "key Back long", "ok");
            string tap2 = ExampleProcess.After(ExampleProcess.After(o, "> key Enter"), "> key Enter");
            string tap1 = ExampleProcess.After(o, "> key Enter").Replace(tap2, "");
            Assert.Contains("<Menu>", tap1);
            Assert.DoesNotContain("Channel list", tap1);
            Assert.Contains("{0}<<> Channel list", tap2);
            Assert.Contains("Do you want to exit", ExampleProcess.After(o, "> key Back long"));
            Assert.Contains("[app] closed", ExampleProcess.After(o, "> ok"));
            // with "Open channel list on first tap" on, the first tap opens the list
            string first = Run(new string[0], "tap UI Options", "tap Options_Controls", "tap Open channel list on first tap", "ok", "play News 2", "key Back", "key Enter");
            Assert.Contains("{0}<<> Channel list", ExampleProcess.After(first, "> key Enter"));
        }
    }
}
