/*
 * Each test drives the example host as its own process through a scripted list of commands and
 * then searches the screens it printed. Every test starts from a new data folder, so no settings
 * carry over from another test. Some tests run the host twice over the same folder, and there the
 * second run can only pass if the first run saved its changes. Assertions often cut the output at
 * an echoed "> command" line so that text from earlier screens cannot match.
 */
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
        public void OptionsChangedOnTheirPageAreReadBackAfterARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            // The playlist is written into the data folder and loaded by the "source" command,
            // which gives the channel lists these tests browse.
            string list = ExampleProcess.WritePlaylist(d);
            // the font one step up, the menu on the right; the first channel of the list at start
            ExampleProcess.Run(d, null, "source " + list, "tap UI Options", "tap Options_UserInterface", "tap 8", "tap RightMenuLabel", "ok",
                "tap Options_Controls", "tap SetLastChannelMode", "tap SetFirstChannelInList", "ok");
            // This second run uses the same folder but no "source" command. So the playing
            // channel, the font size and the right-side menu it reports can only come from
            // settings the first run saved.
            string o = ExampleProcess.Run(d, null, "engine", "key Menu", "tap Main menu", "tap UI Options", "tap Options_UserInterface");
            Assert.Contains("graph 1: Playing News 1", o);
            Assert.Contains("Font size {7}<<> 105 {8}<>>", o);
            Assert.Contains("{10}[x] RightMenuLabel", o);
        }

        [Fact]
        public void KeyLearntOnTheBindingPageIsSavedAndActsAfterARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            // Clear empties the row, the key pressed then is its key; Cancel of the page forgets a change
            string o = ExampleProcess.Run(d, null, "tap UI Options", "tap Options_Controls", "custom", "tap Action_Pause", "cancel", "tap Action_Pause", "key P", "ok",
                "custom", "tap Action_Stop", "cancel", "tap Action_Stop", "key Q", "cancel");
            Assert.Contains("Action_Pause P", o);
            // The taps open a folder and start a channel before the keys are pressed, so P has
            // something to pause.
            string again = ExampleProcess.Run(d, null, "source " + list, "tap Channel list", "tap 3", "tap 3", "tap 4", "wait 300", "key P", "key Q", "engine");
            Assert.Contains("key Q not handled", again);
            // The pause comes from P, the key learnt in the first run, which shows the binding was
            // saved.
            Assert.Contains("graph 1: Playing News 2 (paused)", again);
        }

        [Fact]
        public void KeyPressedAfterTheLearnDialogClosedIsNoRowsKey()
        {
            string d = ExampleProcess.NewDataFolder();
            // one row's dialog closed by Clear, another's by OK, before a key was pressed
            string o = ExampleProcess.Run(d, null, "tap UI Options", "tap Options_Controls", "custom", "tap Action_Pause", "cancel", "tap Action_Stop", "ok", "key P");
            // Neither dialog is still listening when P arrives, so P stays unbound and is reported
            // as not handled.
            Assert.Contains("key P not handled", o);
        }

        [Fact]
        public void ActionByCommandLineReachesTheEngine()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "cmd /VolumeDown", "engine");
            Assert.Contains("command line done", o);
            // A single VolumeDown from the command line shows up both as the engine's starting
            // volume and as a SetVolume call.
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
            // A second new folder is used, so the edition chosen in the first run cannot carry
            // over to this one.
            Assert.Contains("edition NormalVersion", ExampleProcess.Run(ExampleProcess.NewDataFolder(), "any.other.package", "edition"));
        }

        [Fact]
        public void ChannelsAreFoundByNameTypedIntoTheSearchLine()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            string o = ExampleProcess.Run(d, null, "source " + list, "tap Channel list", "tap 3", "tap ?", "type sport", "type xyz", "key Back");
            // Only the output from the search onward is checked, so channel rows shown before the
            // search cannot satisfy the assertions.
            string found = o.Substring(o.IndexOf("> type sport"));
            Assert.Contains("{3}>[sport]\n  {4}Sport 1", found.Replace("\r", ""));
            Assert.Contains("{9}Sport 6", found);
            // The check stops before "type xyz", which limits it to the "sport" results, where a
            // News channel must not appear.
            Assert.DoesNotContain("News 1", found.Substring(0, found.IndexOf("> type xyz")));
            Assert.Contains("No channels", found.Substring(found.IndexOf("> type xyz")));
            // Back ends the search: the list shows its folders again
            Assert.Contains("{3}News\n  {4}Sport", ExampleProcess.After(o, "> key Back"));
        }

        [Fact]
        public void ChannelsAreFoundByTheDigitKeys()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            // numbers 1, 10, 11 and 12 begin with 1; only 12 with 12
            string o = ExampleProcess.Run(d, null, "source " + list, "renumber ByIndex", "key Num1", "key Num2");
            string one = o.Substring(o.IndexOf("> key Num1"));
            Assert.Contains("12 Sport 6", one);
            Assert.Contains("10 Sport 4", one.Substring(0, one.IndexOf("> key Num2")));
            Assert.DoesNotContain("10 Sport 4", one.Substring(one.IndexOf("> key Num2")));
        }

        [Fact]
        public void FirstDigitInTheListAsksForNumbersAndOkSwitchesTheInputToNumbers()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "source " + ExampleProcess.WritePlaylist(d), "tap Channel list", "key Num1", "ok",
                "key Back", "key Back", "tap UI Options", "tap Options_Controls");
            // Carriage returns are removed so the two-line match works whatever line ending the
            // host prints.
            Assert.Contains("Caption_Confirmation\n  {8}Playback_AskSearchByNumber", o.Replace("\r", ""));
            Assert.Contains("Way of input text InputType_OnlyNumbers", o);
        }

        [Fact]
        public void BackReturnsThroughTheMenuHistory()
        {
            string d = ExampleProcess.NewDataFolder();
            string o = ExampleProcess.Run(d, null, "tap UI Options", "tap Options_Record", "key Back", "key Back");
            string back = o.Substring(o.IndexOf("> key Back"));
            // Searching from index 5 skips the "> key Back" at the start of the slice and finds
            // the second one. The first Back lands on UI Options and the second on the channel
            // list.
            Assert.Contains("{0}<<> UI Options", back.Substring(0, back.IndexOf("> key Back", 5)));
            Assert.Contains("{0}Channel list", back.Substring(back.IndexOf("> key Back", 5)));
        }
    }
}
