using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The jobs of the program's Xamarin.Forms shell, driven as a platform drives it (keys, taps,
    /// long presses, typed text) and read from the screen the example prints from its element tree.
    /// </summary>
    public class ShellJobsTests
    {
        [Fact]
        public void FocusedChannelOfTheListPlaysOnOk()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            // the list's root holds the source, the source its groups; Enter opens them, then the
            // second channel of the first group plays
            string o = ExampleProcess.Run(d, null, "source " + list, "tap Channel list", "key Enter", "key Enter", "key DpadDown", "key Enter", "wait 300", "engine");
            string folder = ExampleProcess.After(ExampleProcess.After(o, "> key Enter"), "> key Enter");
            Assert.Contains(">News 1", folder.Substring(0, folder.IndexOf("> key DpadDown")));
            Assert.Contains(">News 2", ExampleProcess.After(o, "> key DpadDown"));
            Assert.Contains("graph 1: Playing News 2", ExampleProcess.After(o, "> engine"));
        }

        [Fact]
        public void MenuAndBackOpenTheMainMenuAndItsSubmenu()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "key Menu", "key DpadDown", "key DpadDown", "key DpadDown", "key DpadDown", "key Enter", "key Back");
            string sub = ExampleProcess.After(o, "> key Enter");
            Assert.Contains("UI Options", sub);
            Assert.Contains("Options_Record", sub);
            Assert.Contains("{3}UI Options", ExampleProcess.After(sub, "> key Back"));
        }

        [Fact]
        public void OptionTypedIntoItsFieldIsSavedAndReadBackAfterARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            string rec = Path.Combine(d, "rec");
            ExampleProcess.Run(d, null, "tap UI Options", "tap Options_Record", "tap 1", "type " + rec, "ok");
            string o = ExampleProcess.Run(d, null, "tap UI Options", "tap Options_Record");
            Assert.Contains("Record folder {1}[" + rec + "]", o);
        }

        [Fact]
        public void LongPressOnAChannelOpensItsMenu()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string o = ExampleProcess.After(ExampleProcess.Run(d, null, "source " + list, "tap Channel list", "tap 3", "tap 3", "long 4"), "> long 4");
            Assert.Contains("<<> News 2", o);
            Assert.Contains("OpenChannel", o);
            Assert.Contains("Properties", o);
        }

        /// <summary>
        /// A search by name in a folder of the list ends when it plays its only match: the list is
        /// whole again.
        /// </summary>
        [Fact]
        public void SearchEndsWhenItsChannelPlays()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "tap Channel list", "tap IPTV", "tap News", "play Sport 6", "list");
            Assert.Contains("plays Sport 6", o);
            Assert.Contains("    News 1 http://127.0.0.1:9/ch1.ts", ExampleProcess.After(o, "> list\n"));
        }

        [Fact]
        public void TeletextAndTimeshiftViewsDrawFromTheirModels()
        {
            string d = ExampleProcess.NewDataFolder();
            string air = Path.Combine(d, "air.txt");
            File.WriteAllText(air, "url=http://127.0.0.1:9/ch2.ts dvr=120 audio=eng ttx name=News 2\n");
            string o = ExampleProcess.RunWith(d, new string[] { "--air", air }, "source " + ExampleProcess.WritePlaylist(d), "play News 2", "wait 300",
                "ttx on", "ttx put 100 0 Index page", "screen", "ttx on", "ts back", "screen");
            string ttx = ExampleProcess.After(o, "> ttx put");
            Assert.Contains("Index page", ttx.Substring(0, ttx.IndexOf("> ttx on")));
            Match m = Regex.Match(ExampleProcess.After(o, "> ts back"), @"(\d\d:\d\d:\d\d) (\d\d:\d\d:\d\d) (\d\d:\d\d:\d\d)\s+cursor \d+%");
            Assert.True(m.Success, o);
            // begin, the viewed time a step back from live, end
            Assert.True(string.CompareOrdinal(m.Groups[1].Value, m.Groups[2].Value) < 0 && string.CompareOrdinal(m.Groups[2].Value, m.Groups[3].Value) < 0, m.Value);
        }
    }
}
