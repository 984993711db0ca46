using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The jobs of the program's start, each run from the start as the example host joins it
    /// (its own process over a fresh data folder, the engine stand-in handed in).
    /// </summary>
    public class StartJobsTests
    {
        [Fact]
        public void OptionsAreReadBackAfterARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            string first = ExampleProcess.Run(d, null, "opt FontSize 55", "opt RightMenuMode true");
            Assert.Contains("FontSize = 55", first);
            string second = ExampleProcess.Run(d, null, "opt FontSize", "opt RightMenuMode");
            Assert.Contains("FontSize = 55", second);
            Assert.Contains("RightMenuMode = True", second);
        }

        [Fact]
        public void KeyBindingsAreSavedAndLoaded()
        {
            string d = ExampleProcess.NewDataFolder();
            string first = ExampleProcess.Run(d, null, "bind Pause P", "keys-save", "bind Pause Q", "keys-load", "keys");
            Assert.Contains("Pause: key P,", first);
            string second = ExampleProcess.Run(d, null, "keys");
            Assert.Contains("Pause: key P,", second);
        }

        [Fact]
        public void ActionByCommandLineReachesTheEngine()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "cmd /Down", "engine");
            Assert.Contains("command line done", o);
            Assert.Contains("engine started, volume 95", o);
            Assert.Contains("SetVolume 95", o);
        }

        [Fact]
        public void ActionByKeyCodeReachesTheEngine()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string o = ExampleProcess.Run(d, null, "source " + list, "play News 2", "key VolumeDown", "engine");
            Assert.Contains("plays News 2", o);
            Assert.Contains("key VolumeDown handled", o);
            Assert.Contains("engine started, volume 95", o);
        }

        [Fact]
        public void EditionIsChosenByPackageName()
        {
            string d = ExampleProcess.NewDataFolder();
            Assert.Contains("edition XtreamCodesCustom", ExampleProcess.Run(d, "com.meldatra.progtva_client", "edition"));
            Assert.Contains("edition NormalVersion", ExampleProcess.Run(ExampleProcess.NewDataFolder(), "any.other.package", "edition"));
        }

        [Fact]
        public void ChannelsAreFoundByName()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string o = ExampleProcess.Run(d, null, "source " + list, "search sport");
            Assert.Contains("found 6", o);
            Assert.Contains("Sport 6", o);
        }

        [Fact]
        public void ChannelsAreFoundByNumber()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            // numbers 1, 10, 11 and 12 begin with 1
            string o = ExampleProcess.Run(d, null, "source " + list, "renumber ByIndex", "number 1");
            Assert.Contains("found 4", o);
            Assert.Contains("12 Sport 6", o);
        }

        [Fact]
        public void BackReturnsThroughTheMenuHistory()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "open Options_UI", "back");
            int page = o.IndexOf("Options_UserInterface");
            Assert.True(page > 0, o);
            Assert.Contains("panels: menu Menu MainMenu", o.Substring(page));
        }
    }
}
