using System;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The side-menu pages, menus and dialogs, driven from the program's start by keys, taps and
    /// typed text, read from the screen the example prints.
    /// </summary>
    public class PagesMenusDialogsTests
    {
        static string Run(params string[] commands)
        {
            string d = ExampleProcess.NewDataFolder();
            string[] all = new string[commands.Length + 1];
            all[0] = "source " + ExampleProcess.WritePlaylist(d);
            commands.CopyTo(all, 1);
            return ExampleProcess.Run(d, null, all);
        }

        [Fact]
        public void MenuKeyOverThePictureOpensTheChannelMenuWhoseFavouritesMarkWhatPlays()
        {
            // News 2 plays from the list, then News 4 from the guide page
            string o = Run("tap Channel list", "tap 3", "tap 3", "tap 4", "key Guide", "tap News 4 -", "wait 300",
                "key Menu", "tap Edit", "tap ChannelListCaption_Favorites", "list 1");
            Assert.Contains("{0}<<> News 4\n  {1}Video functions", ExampleProcess.After(o, "> key Menu").Replace("\r", ""));
            Assert.Contains("  News 4 * http://127.0.0.1:9/ch4.ts", ExampleProcess.After(o, "> list 1"));
            Assert.DoesNotContain("News 2 *", o);
        }

        [Fact]
        public void ChannelUpAndDownStepThroughTheFolderOfTheListAndStopAtItsEnds()
        {
            string o = Run("tap Channel list", "tap 3", "tap 3", "tap 3", "wait 300", "key ChannelPlus", "wait 1200", "playing",
                "key ChannelMinus", "wait 1200", "key ChannelMinus", "wait 1200", "playing");
            Assert.StartsWith("News 2 (", ExampleProcess.After(o, "> playing\n").Replace("\r", "").TrimStart('\n'));
            // no channel before the first one (the options do not cycle): it stays
            Assert.Contains("News 1 (", ExampleProcess.After(ExampleProcess.After(ExampleProcess.After(o, "> key ChannelMinus"), "> key ChannelMinus"), "> playing"));
        }

        [Fact]
        public void OpenUrlRowOfTheListOpensItsDialogThatPlaysTheAddress()
        {
            string o = Run("tap Channel list", "tap OpenURL", "tap 6", "type http://127.0.0.1:9/x.ts", "ok", "wait 300", "engine");
            Assert.Contains("Please enter url or file location", ExampleProcess.After(o, "> tap OpenURL"));
            Assert.Contains("graph 1: Playing http://127.0.0.1:9/x.ts", ExampleProcess.After(o, "> engine"));
        }

        /// <summary>
        /// A dialog takes the focus once it has opened: the parent password field, and the
        /// address field of Open URL opened by keys alone.
        /// </summary>
        [Fact]
        public void DialogsTakeTheFocusSoTypedTextGoesIntoThem()
        {
            string o = Run("tap UI Options", "tap Parent control", "tap 1", "type 1234", "ok", "key Back", "tap TV Sources", "wait 300", "type 1234", "ok",
                "key Back", "tap Channel list", "key DpadDown", "key Enter", "type http://127.0.0.1:9/x.ts", "ok", "wait 300", "engine");
            string password = ExampleProcess.After(o, "> tap TV Sources");
            Assert.Contains("Parent Password {8}>[****]", ExampleProcess.After(password, "> type 1234"));
            Assert.Contains("<<> TV Sources", ExampleProcess.After(password, "> ok"));
            Assert.Contains("{6}>[http://127.0.0.1:9/x.ts]", ExampleProcess.After(o, "> type http"));
            Assert.Contains("graph 1: Playing http://127.0.0.1:9/x.ts", ExampleProcess.After(o, "> engine"));
        }

        [Fact]
        public void ChannelPropertiesDialogOpenedAnewShowsTheAddressOfItsChannel()
        {
            string o = Run("tap Channel list", "tap 3", "tap 3", "long 5", "tap Properties");
            string dlg = ExampleProcess.After(o, "> tap Properties");
            Assert.Contains("ChName {9}[News 3]", dlg);
            Assert.Contains("ChUrl {10}[http://127.0.0.1:9/ch3.ts]", dlg);
        }

        /// <summary>
        /// The properties of the channel that plays (the channel menu's Edit): its new name and
        /// address go to the list, and played again from it the channel gets the new address.
        /// </summary>
        [Fact]
        public void PropertiesOfThePlayingChannelAreSavedToTheList()
        {
            string o = Run("play News 2", "wait 300", "key Menu", "tap Edit", "tap Properties", "field ChName Morning", "field ChUrl http://127.0.0.1:9/morning.ts", "ok",
                "list", "play News 3", "play Morning", "engine");
            Assert.Contains("    Morning http://127.0.0.1:9/morning.ts", ExampleProcess.After(o, "> list"));
            Assert.Contains("SetChannel Morning http://127.0.0.1:9/morning.ts", ExampleProcess.After(o, "> engine"));
        }
    }
}
