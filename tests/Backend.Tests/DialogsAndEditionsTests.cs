/*
 * Drives the program end to end through ExampleProcess with scripted user steps (tap, long, type,
 * key, ok, cancel, wait and others) and checks the screen text it prints. Each test starts from a
 * new data folder, and later runs on the same folder read back what earlier runs saved. Output is
 * cut at the echoed commands, such as "> ok" or "> tap Exit", with Before, ExampleProcess.After or
 * LastIndexOf, so each assertion reads only the screens that follow one step. The version tests
 * serve a history file and an installer from a LocalSite and point the options file at it, while
 * the edition tests choose the edition through command-line options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The dialogs (rename, parental control, message boxes, the version notification and the
    /// installer download, purchases), the folder and history menus, and the editions, each
    /// driven from the program's start by the user's steps and read from the screen.
    /// </summary>
    public class DialogsAndEditionsTests
    {
        /// <summary>
        /// Returns the output up to the first match of text, with carriage returns removed so
        /// expected strings can use "\n" alone. A missing marker fails the test and prints the
        /// whole output instead of returning an empty slice, so a step that never ran is not
        /// mistaken for a screen that lacked a string.
        /// </summary>
        static string Before(string o, string text)
        {
            int i = o.IndexOf(text, StringComparison.Ordinal);
            Assert.True(i >= 0, "no \"" + text + "\" in:\n" + o);
            return o.Substring(0, i).Replace("\r", "");
        }

        /// <summary>
        /// The twelve channels' playlist as the source, then the commands.
        /// </summary>
        static string Run(string d, params string[] commands)
        {
            // The source command goes first so the playlist is loaded before any of the caller's
            // steps; for example, three commands give an array of four, copied in from index 1.
            string[] all = new string[commands.Length + 1];
            all[0] = "source " + ExampleProcess.WritePlaylist(d);
            commands.CopyTo(all, 1);
            return ExampleProcess.Run(d, null, all);
        }

        // the channel list, its IPTV list and the News folder; long press on a row of it
        static readonly string[] ToNews = { "tap Channel list", "tap 3", "tap 3" };

        /// <summary>
        /// Joins the step arrays in order, so shared openings such as ToNews or SetParentPassword
        /// come ahead of a test's own steps; with no arguments it gives an empty array.
        /// </summary>
        static string[] Steps(params string[][] parts)
        {
            List<string> l = new List<string>();
            foreach (string[] p in parts)
                l.AddRange(p);
            return l.ToArray();
        }

        #region rename, parental control, message boxes, menus

        [Fact]
        public void FavouritesListRenamedInItsDialogIsChosenForTheChannelAndKeepsItsName()
        {
            string d = ExampleProcess.NewDataFolder();
            // The dialog's field {10} starts with the list's default caption, and after "type
            // Kids" and ok, item {2} shows the renamed list. The separate "lists" run proves the
            // name and its one channel were saved to the folder.
            string o = Run(d, Steps(ToNews, new[] { "long 4", "tap Favorite+", "tap Rename", "tap 2", "tap 10", "type Kids", "ok", "tap Kids" }));
            Assert.Contains("Rename {10}>[ChannelListCaption_Favorites#1]", o);
            Assert.Contains("{2}[ ] Kids\n", ExampleProcess.After(o, "> ok"));
            Assert.Contains(" 1. Kids (1 channels)", ExampleProcess.Run(d, null, "lists"));
        }

        [Fact]
        public void ChannelRenamedInItsPropertiesKeepsItsNameAndTheAddressTheUserChanged()
        {
            string d = ExampleProcess.NewDataFolder();
            // Going by what the typed values later show, field 9 holds the name and field 10 the
            // address in the channel's properties.
            Run(d, Steps(ToNews, new[] { "long 5", "tap Properties", "tap 9", "type Morning", "tap 10", "type http://127.0.0.1:9/morning.ts", "ok" }));
            // One run lists the channels, loads the saved list.m3u again as the source and lists
            // once more, so the two listings fall on either side of the source update.
            string o = ExampleProcess.Run(d, null, "list", "source " + Path.Combine(d, "list.m3u"), "list");
            // the next update of the source gives the source's name back, the user's address stays
            Assert.Contains("Morning http://127.0.0.1:9/morning.ts", Before(o, "> source"));
            Assert.Contains("News 3 http://127.0.0.1:9/morning.ts", ExampleProcess.After(o, "> source"));
            // a name changed alone is kept too
            Run(d, Steps(ToNews, new[] { "long 5", "tap Properties", "tap 9", "type Evening", "ok" }));
            Assert.Contains("Evening http://127.0.0.1:9/morning.ts", ExampleProcess.Run(d, null, "list"));
        }

        [Fact]
        public void ScannedChannelRenamedInItsPropertiesKeepsTheNameAfterARestart()
        {
            // The second RunIn is a new start, so the renamed channel can only come from what the
            // first run saved.
            string d = ScannerTests.NewFolder(true);
            ScannerTests.RunIn(d, "scan dvb Germany Berlin", "long One", "tap Properties", "tap 5", "type Uno", "ok");
            Assert.Contains("list Stand-in DVB-T tuner\n  Uno\n  Two Radio\n", ScannerTests.RunIn(d, "list").Replace("\r", ""));
        }

        /// <summary>
        /// The parent password set on its options page.
        /// </summary>
        static readonly string[] SetParentPassword = { "tap UI Options", "tap Parent control", "tap 1", "type 1234", "ok", "key Back" };

        [Fact]
        public void FolderMenuMarksItsChannelsAdultOnlyWithTheParentPasswordAndDeletesItAfterConfirmation()
        {
            // The wrong password 9999 is tried before the right one, 1234, which is the one
            // SetParentPassword stored. Each attempt is followed by reopening the News menu so its
            // checkbox state is printed, and Delete is first cancelled and then confirmed, with a
            // list after each.
            string o = Run(ExampleProcess.NewDataFolder(), Steps(SetParentPassword, new[] { "tap Channel list", "tap 3",
                "long News", "tap Adult channel", "tap 6", "type 9999", "ok", "long News", "key Back", "long News", "tap Adult channel", "tap 6", "type 1234", "ok",
                "long News", "key Back", "long Sport", "key Back", "long News", "tap Delete", "cancel", "list", "long News", "tap Delete", "ok", "list" }));
            // Field {6} is the password prompt that the Adult channel item opens.
            Assert.Contains("Please enter parent password\n  Parent Password {6}[]", ExampleProcess.After(o, "> tap Adult channel"));
            // a wrong password leaves the folder's channels as they were, the right one marks them
            Assert.Contains("{0}<<> News\n  {1}Delete\n  {2}[ ] Adult channel", ExampleProcess.After(o, "> type 9999"));
            Assert.Contains("{0}<<> News\n  {1}Delete\n  {2}[x] Adult channel", ExampleProcess.After(o, "> type 1234"));
            // the channels of another folder are not marked
            Assert.Contains("{0}<<> Sport\n  {1}Delete\n  {2}[ ] Adult channel", ExampleProcess.After(o, "> long Sport"));
            Assert.Contains("Confirmation_Delete / (News)", o);
            // Between cancel and the confirming ok, the News channel is still listed.
            Assert.Contains("News 1 http", Before(ExampleProcess.After(o, "> cancel"), "> ok"));
            // LastIndexOf is needed because "> ok" also follows the password entries; only the
            // slice after the last one shows the list after the confirmed delete.
            string deleted = o.Substring(o.LastIndexOf("> ok", StringComparison.Ordinal));
            Assert.DoesNotContain("News 1 http", deleted);
            Assert.Contains("Sport 1 http", deleted);
        }

        [Fact]
        public void EditMenuOfThePlayingChannelOpensTheMenuOfItsFolder()
        {
            // Tapping 4 plays a channel of News, and wait 300 lets it play before Menu opens the
            // player's menu, whose Edit path leads to the folder's own menu.
            string o = Run(ExampleProcess.NewDataFolder(), Steps(ToNews, new[] { "tap 4", "wait 300", "key Menu", "tap Edit", "tap Folder properties" }));
            Assert.Contains("{0}<<> News\n  {1}Delete\n  {2}[ ] Adult channel", ExampleProcess.After(o, "> tap Folder properties"));
        }

        [Fact]
        public void RatioForAllOfTheListMenuGoesToTheChannelsOfEveryFolderAndToThePicture()
        {
            string d = ExampleProcess.NewDataFolder();
            // The second run plays a channel of Sport, a folder other than the one browsed, so the
            // assertion shows the ratio was stored for every folder's channels and not only for
            // the current one.
            string o = Run(d, Steps(ToNews, new[] { "tap 4", "wait 300", "key Menu", "tap Main menu", "tap Channel list", "tap 0", "tap 1",
                "tap Ratio for all", "tap 16:9" }));
            Assert.Contains("video zoom 100% ratio 16:9", ExampleProcess.After(o, "> tap 16:9"));
            Assert.Contains("video zoom 100% ratio 16:9", ExampleProcess.After(ExampleProcess.Run(d, null, "play Sport 1"), "> play Sport 1"));
        }

        [Fact]
        public void HistoryMenuClearsTheHistoryAndItsRowLeavesTheListRoot()
        {
            // a favourites list makes a second list, so the list's root with its rows is reached
            string o = Run(ExampleProcess.NewDataFolder(), Steps(ToNews, new[] { "tap 4", "wait 300", "key Menu", "tap Main menu", "tap Channel list",
                "long 4", "tap ChannelListCaption_Favorites", "key Menu", "tap Main menu", "tap Channel list", "tap 0", "tap 0",
                "tap History", "tap 1", "tap Button_Clear", "tap Channel list", "tap 0", "tap 0" }));
            // The History row lists the channel played earlier in the run.
            Assert.Contains("{0}<<> History {1}<≡> {2}<?>\n  {3}>News 2", ExampleProcess.After(o, "> tap History"));
            // Tapping 1 on the history row opens its properties, which offer Button_Clear.
            Assert.Contains("{0}<<> Properties\n  {1}Button_Clear", ExampleProcess.After(o, "> tap 1"));
            string cleared = ExampleProcess.After(o, "> tap Button_Clear");
            // After clearing, the root shows no History row and OpenURL sits at slot {5}.
            Assert.DoesNotContain("History", cleared);
            Assert.Contains("{5}OpenURL", cleared);
        }

        [Fact]
        public void ExitAsksFirstAndTheTypeMessageOpensTheManualByItsCustomButton()
        {
            string d = ExampleProcess.NewDataFolder();
            string air = Path.Combine(d, "air.txt");
            File.WriteAllText(air, "url=http://127.0.0.1:9/film.ts audio=eng:ac3 name=Film\n");
            // With --air, the played address carries an ac3 audio entry, which brings up the
            // message whose custom button is pressed.
            string o = ExampleProcess.RunWith(d, new[] { "--air", air }, "tap Exit", "cancel", "play http://127.0.0.1:9/film.ts", "custom",
                "key Menu", "tap Main menu", "tap Exit", "ok", "screen");
            Assert.Contains("Do you want to exit from GarroDor", ExampleProcess.After(o, "> tap Exit"));
            // Cancel on the exit question leaves the app running on its main menu.
            Assert.Contains("{0}Channel list", Before(ExampleProcess.After(o, "> cancel"), "> play"));
            Assert.Contains("{1}<Button_OK> {2}<Short manual> {3}<Button_Cancel>", Before(o, "> custom"));
            // The custom button opens the manual at the anchor that matches the ac3 audio type
            // from the air file.
            Assert.Contains("[open] https://meldatra.example/manual#ac3", ExampleProcess.After(o, "> custom"));
            // The final ok closes the app, so the trailing "screen" step is never echoed and the
            // output ends at the close line.
            Assert.EndsWith("> ok\n[app] closed\n", o.Replace("\r", ""));
        }

        #endregion

        #region the version on the site and the installer

        /// <summary>
        /// A data folder whose options point the version check at the site's history.txt
        /// ([Update] HistoryUrl).
        /// </summary>
        static string DataFolder(LocalSite s)
        {
            string d = ExampleProcess.NewDataFolder();
            // The file holds only the [Update] section, pointing HistoryUrl at this site's
            // history.txt.
            File.WriteAllText(Path.Combine(d, "UIOptions.ini"), "[Update]\nHistoryUrl=" + s.Root + "/history.txt\n");
            return d;
        }

        /// <summary>
        /// The site with its version history (SITE in it stands for the site's address) and an
        /// installer.
        /// </summary>
        static LocalSite SiteWithHistory(string history)
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            LocalSite s = new LocalSite(files);
            // The history is added after the site is created because the SITE placeholder needs
            // s.Root.
            files["/history.txt"] = Encoding.UTF8.GetBytes(history.Replace("SITE", s.Root));
            // The installer is 70000 zero bytes, the length the download test later checks on
            // disk.
            files["/tv.4.9.1.apk"] = new byte[70000];
            return s;
        }

        static readonly string[] App = { "--app", "GarroDor" };

        // the check runs at the start; the main menu is built anew when the About page is left
        static readonly string[] CheckedAtStart = { "wait 3000", "tap AboutMe", "key Back" };

        [Fact]
        public void NewerVersionOnTheSiteIsOfferedAndItsInstallerIsDownloadedAndHandedToThePlatform()
        {
            // The first block carries the edition prefix and an Installer line that points back at
            // this site.
            using (LocalSite s = SiteWithHistory("Droid 4.9.1 (2024-05-01)\n- Faster guide\nInstaller=SITE/tv.4.9.1.apk\n\n4.8.0\n- Older\n"))
            {
                string d = DataFolder(s);
                string o = ExampleProcess.RunWith(d, App, Steps(CheckedAtStart, new[] { "tap Update GarroDor", "tap Whats new", "ok", "wait 2000" }));
                Assert.Contains("{1}Last version on site 4.9.1", o);
                Assert.Contains("New version is available", ExampleProcess.After(o, "> tap Update GarroDor"));
                Assert.Contains("{8}<Whats new>\n  Faster guide\n", ExampleProcess.After(o, "> tap Whats new"));
                Assert.Contains("Downloading tv.4.9.1.apk", ExampleProcess.After(o, "> ok"));
                // The download is saved under Downloads with the MyInst_ prefix before it is
                // handed to the platform.
                string f = Path.Combine(d, "Downloads", "MyInst_tv.4.9.1.apk");
                Assert.Contains("[app] installing is not possible on this host: " + f, o);
                Assert.Equal(70000, new FileInfo(f).Length);
                // the next start removes it
                ExampleProcess.Run(d, null);
                Assert.False(File.Exists(f));
            }
        }

        [Fact]
        public void InstallerTheSiteDoesNotHaveShowsTheErrorAndSkipDropsTheOffer()
        {
            using (LocalSite s = SiteWithHistory("4.9.2\n- Fix\nInstaller=SITE/missing.apk\n"))
            {
                // After ok starts the download of a file the site lacks, cancel closes the error,
                // the second offer is answered with its custom button, and the About round trip
                // rebuilds the menu so the dropped offer can be checked.
                string o = ExampleProcess.RunWith(DataFolder(s), App, Steps(CheckedAtStart,
                    new[] { "tap Update GarroDor", "ok", "wait 1500", "cancel", "tap Update GarroDor", "custom", "tap AboutMe", "key Back" }));
                Assert.Contains("Downloading missing.apk\n  The remote server returned an error: (404)", ExampleProcess.After(o, "> wait 1500"));
                // Only the menu after the last "> key Back" is searched, since the offer appears
                // earlier in the output.
                Assert.DoesNotContain("Update GarroDor", o.Substring(o.LastIndexOf("> key Back", StringComparison.Ordinal)));
            }
        }

        [Fact]
        public void OnlyTheNewestVersionOfThisEditionOnTheSiteCounts()
        {
            // the first block of the Droid edition (or of none) is the newest: here older than 4.8.372
            using (LocalSite s = SiteWithHistory("iOS 9.0.0\n- Not ours\nDroid 4.8.100\n- Older\n5.0.0\n- Below the newest\n"))
            {
                // The iOS block is skipped, and the first block of this edition is older, so the
                // higher 5.0.0 further down is never considered.
                string o = ExampleProcess.RunWith(DataFolder(s), App, CheckedAtStart);
                // The site is still asked, so no offer means the versions were compared, not that
                // the check was skipped.
                Assert.Contains("/history.txt", s.Asked);
                Assert.DoesNotContain("Update GarroDor", o);
                Assert.DoesNotContain("Last version on site", o);
            }
        }

        [Fact]
        public void EditionThatHidesTheNotificationDoesNotAskTheSite()
        {
            using (LocalSite s = SiteWithHistory("4.9.1\n- New\n"))
            {
                string o = ExampleProcess.RunWith(DataFolder(s), new[] { "--package", "com.meldatra.progtva_client", "--app", "GarroDor" }, CheckedAtStart);
                // Asked is empty, so with this package no request reaches the site at all.
                Assert.Empty(s.Asked);
                Assert.DoesNotContain("Update GarroDor", o);
            }
        }

        #endregion

        #region purchases

        // an iOS build sells the Pro version in its store (the stand-in, which completes no purchase)
        static readonly string[] IOS = { "--platform", "iOS" };

        [Fact]
        public void UpgradeOfTheMainMenuIsNotCompletedByTheStoreAndStaysOffered()
        {
            // the example declares the store once the start has shown the main menu: it is built anew
            string o = ExampleProcess.RunWith(ExampleProcess.NewDataFolder(), IOS, "tap AboutMe", "key Back", "tap UpgradeToProfessional", "ok",
                "tap AboutMe", "key Back");
            // The upgrade dialog offers Buy, Restore and Cancel, and ok presses the first of them.
            Assert.Contains("[dialog]\n  Upgrade to Pro\n  {8}<Buy> {9}<Restore> {10}<Button_Cancel>", ExampleProcess.After(o, "> tap UpgradeToProfessional"));
            // This tooltip is the one StoreStandInManager.DoPurchase2 shows, and that method
            // changes no purchase state.
            Assert.Contains("[tooltip] The store did not complete the purchase", ExampleProcess.After(o, "> ok"));
            // After the About round trip rebuilds the main menu, the upgrade item is still there.
            Assert.Contains("{5}UpgradeToProfessional", o.Substring(o.LastIndexOf("> key Back", StringComparison.Ordinal)));
        }

        [Fact]
        public void PaidFunctionOffersTheUpgradeInsteadWhereTheStoreSellsIt()
        {
            // Without the platform option the scheduler works with no upgrade offer, while the iOS
            // run shows the upgrade in place of the paid function.
            string android = ExampleProcess.Run(ExampleProcess.NewDataFolder(), null, "tap Scheduler", "tap Scheduler_new_task");
            Assert.DoesNotContain("Upgrade to Pro", android);
            Assert.DoesNotContain("UpgradeToProfessional", android);
            string ios = ExampleProcess.RunWith(ExampleProcess.NewDataFolder(), IOS, "tap Scheduler", "tap Scheduler_new_task");
            Assert.Contains("ThisFunctionNotSupportedInThisVersion / Upgrade to Pro", ExampleProcess.After(ios, "> tap Scheduler_new_task"));
        }

        #endregion

        #region editions

        static string Edition(string option, string value, params string[] commands)
        {
            // Passes a single option and value pair on a new data folder.
            return ExampleProcess.RunWith(ExampleProcess.NewDataFolder(), new[] { option, value }, commands);
        }

        [Fact]
        public void EditionsShowTheirDefaultsAndHideWhatTheyHide()
        {
            string infinity = Edition("--package", "com.meldatra.progtva_Infinity", "opt FontSize", "tap Channel list", "key Back", "tap TV Sources");
            Assert.Contains("{1}TV Guide", infinity);
            Assert.Contains("FontSize = 85", infinity);
            // This edition starts with an empty channel list, shown as "No channels".
            Assert.Contains("{0}<<> Channel list {1}<≡> {2}<?>\n  {3}>No channels\n[video", ExampleProcess.After(infinity, "> tap Channel list"));
            // The sources page of this edition opens straight on its own login form.
            Assert.Contains("{0}<<> Infinity\n  Login {1}[]", ExampleProcess.After(infinity, "> tap TV Sources"));

            string evsalio = Edition("--package", "com.meldatra.progtva_evsalio", "opt ColorScheme", "tap AboutMe");
            Assert.Contains("{2}Scheduler\n  {3}UI Options", evsalio);
            Assert.Contains("ColorScheme = Red", evsalio);
            Assert.DoesNotContain("Site and forum", evsalio);
            Assert.Contains("<Send support email>", evsalio);

            // with channels, the channel list is the root at the start, in place of the main menu
            string d = ExampleProcess.NewDataFolder();
            // The first run loads the playlist and saves it, so the second start already has
            // channels. The "edition" step only marks where the start screen ends for Before.
            ExampleProcess.RunWith(d, new[] { "--app", "ProgRadio" }, "source " + ExampleProcess.WritePlaylist(d));
            string radio = ExampleProcess.RunWith(d, new[] { "--app", "ProgRadio" }, "edition");
            Assert.Contains("[menu]\n  Channel list {0}<≡> {1}<?>\n  {2}>IPTV", Before(radio, "> edition"));
        }

        [Fact]
        public void EditionsListOnlyTheSourcesTheyKeep()
        {
            string welrilio = Edition("--package", "com.meldatra.progtva_welrilio", "sources");
            // Rows {1} to {6} are the edition's presets, followed by the OK button at {7}.
            Assert.Contains("{0}<<> TV Sources\n  {1}[ ] WelriLio English\n", welrilio);
            Assert.Contains("{6}[ ] WelriLio Plus Full\n  {7}<Button_OK>", welrilio);
            // The edition is chosen here by its long name rather than by a package id.
            string obtanix = Edition("--long-name", "GarroDor ObtaNix", "sources");
            Assert.Contains("[x] ObtaNix", obtanix);
            Assert.DoesNotContain("CydanorTV", obtanix);
            Assert.DoesNotContain("LanviTix", obtanix);
            Assert.DoesNotContain("SovokTV", obtanix);
        }

        /// <summary>
        /// Each of WelriLio's presets is its own source: one set up is the one ticked and kept.
        /// </summary>
        [Fact]
        public void WelriLioPresetIsItsOwnSource()
        {
            string d = ExampleProcess.NewDataFolder();
            string[] package = { "--package", "com.meldatra.progtva_welrilio" };
            // Ticking one preset and confirming twice sets it up; the next run shows it ticked and
            // the others unticked.
            ExampleProcess.RunWith(d, package, "sources", "tap WelriLio English", "ok", "ok");
            string o = ExampleProcess.RunWith(d, package, "sources").Replace("\r", "");
            Assert.Contains("{1}[x] WelriLio English\n  {2}[ ] WelriLio Latino", o);
            // The preset writes a tree with a single tuner.
            Assert.Contains("TunerCount=1\n", File.ReadAllText(Path.Combine(d, "DiseqTree.ini")).Replace("\r", ""));
        }

        [Fact]
        public void ExpiredEditionAndEditionOnAnotherDeviceCloseAtTheStart()
        {
            // One edition prints the close line before "ready", and another closes before printing
            // anything at all, which is why StartsWith is used. The normal app shows no close line
            // followed by "ready".
            Assert.Contains("[app] closed\nready", Edition("--app", "BraviTia Pro").Replace("\r", ""));
            Assert.StartsWith("[app] closed", Edition("--package", "com.meldatra.progtva_TurkmenistanIptv"));
            Assert.DoesNotContain("[app] closed\nready", Edition("--app", "GarroDor").Replace("\r", ""));
        }

        #endregion
    }
}
