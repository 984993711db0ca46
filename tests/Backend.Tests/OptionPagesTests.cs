/*
 * Drives the side menu of the example host by taps, keys and typed text. It then reads what the
 * engine, the pages, or a later process over the same data folder report. Run starts the host over
 * a given folder, and WithList first points it at a playlist written there. Steps joins a prepared
 * sequence such as PlayNews2 with further commands. A second Run over the same folder acts as a
 * restart, so a setting seen there must have been saved. ExampleProcess.After and Last cut the
 * output at a command's prompt, so each check reads only what followed it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The option and information pages of the side menu, reached from the program's start as a
    /// user reaches them (main menu, UI Options, the page's row, or where the program opens
    /// them); an option changed on its page is read back by what uses it or by the page after a
    /// restart.
    /// </summary>
    public class OptionPagesTests
    {
        /// <summary>
        /// Passes null as ExampleProcess.Run's second argument; the waiting-page test fills that
        /// argument with an edition name instead.
        /// </summary>
        static string Run(string d, params string[] commands)
        {
            return ExampleProcess.Run(d, null, commands);
        }

        /// <summary>
        /// The source command goes first so the playlist is loaded before any tap; the given
        /// commands follow in order.
        /// </summary>
        static string WithList(string d, params string[] commands)
        {
            string[] all = new string[commands.Length + 1];
            all[0] = "source " + ExampleProcess.WritePlaylist(d);
            commands.CopyTo(all, 1);
            return Run(d, all);
        }

        /// <summary>
        /// Opens the channel list and taps rows 3, 3 and 4, the path the tests take to News 2. It
        /// then waits 300 ms so playing has begun before the next command.
        /// </summary>
        static readonly string[] PlayNews2 = { "tap Channel list", "tap 3", "tap 3", "tap 4", "wait 300" };

        /// <summary>
        /// Puts first before then, so sequences can be nested, as in the engine-choice test.
        /// </summary>
        static string[] Steps(string[] first, params string[] then)
        {
            string[] all = new string[first.Length + then.Length];
            first.CopyTo(all, 0);
            then.CopyTo(all, first.Length);
            return all;
        }

        [Fact]
        public void AudioPageSendsGainControlAndDelayToTheEngineAndLeavesTheVolumeToTheDevice()
        {
            string d = ExampleProcess.NewDataFolder();
            // The taps check Not use device volume and automatic gain control and choose
            // first-period AGC. engine-settings then prints them together with the delay.
            string o = Run(d, "tap UI Options", "tap Options_Audio", "tap Not use device volume", "tap Automatic gain control",
                "tap AGC Only by first period", "tap 6", "tap 6", "ok", "engine-settings");
            Assert.Contains("delay 100 ms, processor settings off, on, 5000 ms, first period", ExampleProcess.After(o, "> engine-settings"));
            // after a restart: the engine gets them at its start; the volume keys go to the system
            string again = Run(d, "engine-settings", "key VolumeDown", "tap UI Options", "tap Options_Audio");
            Assert.Contains("delay 100 ms, processor settings off, on, 5000 ms, first period", again);
            Assert.Contains("key VolumeDown not handled (left to the system)", again);
            // The page itself still shows both boxes checked after the restart.
            Assert.Contains("{1}[x] Not use device volume\n  {2}[x] Automatic gain control", ExampleProcess.After(again, "> tap Options_Audio"));
        }

        [Fact]
        public void EqualizerPresetChosenOnTheOsdReachesTheEngineAndAgainAfterARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            // Eq_Rock is picked from the on-screen menu while a channel plays. Its band values
            // must reach the engine at once, and again in a new process.
            string o = WithList(d, Steps(PlayNews2, "key Menu", "tap Options_Audio", "tap Eq_Caption", "tap Eq_Rock", "engine-settings"));
            Assert.Contains("Eq_Rock (current)", ExampleProcess.After(o, "> tap Eq_Rock"));
            Assert.Contains("processor settings on, off, 5000 ms, every period, bands 0,80,48,-56,-80,-32,40,88,112,112,112", ExampleProcess.After(o, "> engine-settings"));
            Assert.Contains("bands 0,80,48,-56,-80,-32,40,88,112,112,112", Run(d, "engine-settings"));
        }

        [Fact]
        public void VideoPageRendererAndDeinterlaceReachTheEngineAtTheNextStart()
        {
            string d = ExampleProcess.NewDataFolder();
            // tap 3 opens the deinterlace choice that YADIF then sets, as the page's line after
            // tap YADIF shows. The codecs string the next process reports must carry the change.
            string o = Run(d, "tap UI Options", "tap Options_Video", "tap 32 BPP Video renderer", "tap 3", "tap YADIF", "ok");
            Assert.Contains("Deinterlace (h.264) YADIF", ExampleProcess.After(o, "> tap YADIF"));
            Assert.Contains("codecs vr32=1||dmpg2=1||dh264=1||", Run(d, "engine-settings"));
        }

        [Fact]
        public void LocalizationChosenOnTheUiPageGivesItsTextsAndStaysChosenAfterARestart()
        {
            string d = ExampleProcess.NewDataFolder();
            // A localization file of key=text lines is put where the host looks for it. Choosing
            // German on the page swaps those three labels.
            Directory.CreateDirectory(Path.Combine(d, "Localization"));
            File.WriteAllText(Path.Combine(d, "Localization", "German.txt"), "UI Options=Einstellungen\nOptions_UserInterface=Oberflaeche\nLocalizationLabel=Sprache\n");
            string o = Run(d, "tap UI Options", "tap Options_UserInterface", "tap LocalizationLabel", "tap German", "ok");
            Assert.Contains("{0}<<> Einstellungen\n  {1}Oberflaeche", ExampleProcess.After(o, "> ok"));
            // The restart is driven by the German labels themselves, so the taps only succeed if
            // the choice was kept. The language row then reads Sprache German.
            string again = Run(d, "tap Einstellungen", "tap Oberflaeche", "ok", "tap Oberflaeche", "key Back");
            Assert.Contains("{1}Sprache German", again);
            Assert.DoesNotContain("error:", again);
        }

        [Fact]
        public void EngineChosenOnThePlayersPageIsTheOneThatPlays()
        {
            string d = ExampleProcess.NewDataFolder();
            // the console has no media player: choosing it stops the stand-in and says so
            string o = WithList(d, Steps(new[] { "tap UI Options", "tap Options_Playback", "tap 1", "tap MediaPlayer", "ok", "key Back" },
                Steps(PlayNews2, "engine")));
            // Choosing MediaPlayer on a host without one leaves no engine running, so the engine
            // dump reports it stopped.
            Assert.Contains("MediaPlayer is not available on this host", o);
            Assert.Contains("engine stopped", ExampleProcess.After(o, "> engine"));
            // The second run first closes the same message with ok, then switches the engine back.
            // The page row shows MediaPlayer was kept across the restart, and once switched back,
            // News 2 plays again.
            string again = Run(d, "ok", "tap UI Options", "tap Options_Playback", "tap 1", "tap Engine stand-in", "ok", "key Back", "tap Channel list", "tap 3", "tap 3", "tap 4", "wait 300", "engine");
            Assert.Contains("{1}Engine MediaPlayer", ExampleProcess.After(again, "> tap Options_Playback"));
            Assert.Contains("graph 1: Playing News 2", ExampleProcess.After(again, "> engine"));
        }

        [Fact]
        public void TimeshiftModeSizeAndFolderReachTheEngineSettings()
        {
            string d = ExampleProcess.NewDataFolder();
            string ts = Path.Combine(d, "ts");
            // Row 1 picks the mode, and row 4 takes the typed folder, as the last check shows. The
            // same process switches the mode twice more and prints engine-settings after each
            // switch.
            string o = Run(d, "tap UI Options", "tap Timeshift", "tap 1", "tap TSMode_InFile", "tap 3", "tap 4", "type " + ts, "ok", "engine-settings",
                "tap Timeshift", "tap 1", "tap TSMode_Disabled", "ok", "engine-settings", "tap Timeshift", "tap 1", "tap TSMode_InMemory", "ok", "engine-settings");
            // runs[1] is InFile, runs[2] Disabled and runs[3] InMemory. InFile puts timeshift.ts
            // in the chosen folder, Disabled clears both path and size, and InMemory keeps the
            // size with an empty path.
            string[] runs = o.Replace("\r", "").Split("> engine-settings");
            Assert.StartsWith("\ntimeshift " + Path.Combine(ts, "timeshift.ts") + " size 230686720", runs[1]);
            Assert.StartsWith("\ntimeshift  size 0", runs[2]);
            Assert.StartsWith("\ntimeshift  size 230686720", runs[3]);
            // A new process still shows the chosen folder on the page.
            Assert.Contains("Timeshift folder {4}[" + ts + "]", Run(d, "tap UI Options", "tap Timeshift", "tap 1", "tap TSMode_InFile"));
        }

        /// <summary>
        /// Takes the text after the last occurrence of the marker, compared ordinally, with
        /// carriage returns removed. It fails with the whole output when the marker is missing.
        /// </summary>
        static string Last(string o, string text)
        {
            int i = o.LastIndexOf(text, StringComparison.Ordinal);
            Assert.True(i >= 0, "no \"" + text + "\" in:\n" + o);
            return o.Substring(i + text.Length).Replace("\r", "");
        }

        [Fact]
        public void ParentPasswordIsAskedBeforeTheTvSourcesAndAnAdultMarkAndItsOldPasswordBeforeAChange()
        {
            string d = ExampleProcess.NewDataFolder();
            // The first run sets the password 1234 and exits, so the next run starts locked.
            WithList(d, "tap UI Options", "tap Parent control", "tap 1", "type 1234", "ok");
            // a wrong password opens nothing; the right one marks the channel adult and unlocks
            // the TV sources for the rest of the run
            string o = Run(d, "tap TV Sources", "tap 8", "type 99", "ok", "tap Channel list", "tap 3", "tap 3", "long 5", "tap Adult channel",
                "tap 9", "type 1234", "ok", "long 5", "key Back", "key Back", "tap TV Sources");
            // TV Sources first asks for the password instead of opening.
            Assert.Contains("Parent Password {8}[]", ExampleProcess.After(o, "> tap TV Sources"));
            string wrong = ExampleProcess.After(o, "> type 99");
            // Only the text up to the next command is checked, since the right password opens TV
            // Sources later in the same run.
            Assert.DoesNotContain("<<> TV Sources", wrong.Substring(0, wrong.IndexOf("> tap Channel list")));
            Assert.Contains("Parent Password {9}[]", ExampleProcess.After(o, "> tap Adult channel"));
            // Last is needed because long 5 runs twice, and only the second menu shows the mark.
            Assert.Contains("{4}[x] Adult channel", Last(o, "> long 5"));
            // The final TV Sources tap opens without asking: the right password unlocked it for
            // the rest of the run.
            Assert.Contains("{0}<<> TV Sources", Last(o, "> tap TV Sources"));
            // the old password is asked on the page; a wrong one keeps the page open
            string change = Run(d, "tap UI Options", "tap Parent control", "tap 1", "type 0000", "tap 2", "type 5678", "ok");
            Assert.Contains("Password is incorrect. Access denied", ExampleProcess.After(change, "> ok"));
            Assert.Contains("<<> Parent control", ExampleProcess.After(change, "> ok"));
        }

        [Fact]
        public void SettingsAndListsExportedToAFolderAreImportedIntoAnotherStart()
        {
            string d = ExampleProcess.NewDataFolder();
            string exp = Path.Combine(d, "export");
            // Row 8 of the interface page is the font size's increase button, which the imported
            // page later shows as 105. After custom and a wait, the page reports Completed and
            // UIOptions.ini is in the folder.
            string o = WithList(d, "tap UI Options", "tap Options_UserInterface", "tap 8", "ok", "tap Export and Import", "tap 1", "type " + exp, "custom", "wait 500");
            Assert.Contains("Completed", ExampleProcess.After(o, "> wait 500"));
            Assert.True(File.Exists(Path.Combine(exp, "UIOptions.ini")));
            // an empty folder has nothing to import; the exported one brings the font and the list
            string e = ExampleProcess.NewDataFolder();
            Directory.CreateDirectory(Path.Combine(e, "empty"));
            string i = Run(e, "tap UI Options", "tap Export and Import", "tap 1", "type " + Path.Combine(e, "empty"), "custom2", "wait 300", "ok",
                "tap 1", "type " + exp, "custom2", "wait 800", "list", "key Back", "tap Options_UserInterface");
            // The empty folder is tried first and reports that there is nothing to import.
            Assert.Contains("No exported settings in this folder", ExampleProcess.After(i, "> custom2"));
            // The exported folder then brings in the playlist's channels and the changed font
            // size.
            Assert.Contains("News 2 http://127.0.0.1:9/ch2.ts", ExampleProcess.After(i, "> list"));
            Assert.Contains("Font size {7}<<> 105 {8}<>>", ExampleProcess.After(i, "> tap Options_UserInterface"));
        }

        [Fact]
        public void DebugPageLogLevelReachesTheEngineAndItsButtonsExportLogsShowSizesAndPlayATestFile()
        {
            string d = ExampleProcess.NewDataFolder();
            string logs = Path.Combine(d, "logs-copy");
            Directory.CreateDirectory(logs);
            string ts = Path.Combine(d, "speed.ts");
            // Only the file's path matters to the checks below; its content is zero bytes.
            File.WriteAllBytes(ts, new byte[1880]);
            // a folder that is not there takes no logs
            string o = Run(d, "tap UI Options", "tap Options_Debbuging", "tap 1", "tap Verbose", "key Back", "engine-settings",
                "tap Options_Debbuging", "tap Export logs", "tap 5", "type " + logs + "-none", "ok", "wait 300", "ok",
                "tap Export logs", "tap 5", "type " + logs, "ok", "wait 300", "ok", "tap Check files size", "ok",
                "tap Speed test", "tap 5", "type " + ts, "ok", "wait 300", "engine");
            // Verbose reaches the engine as log level 2, both in this run and in a new process
            // (last check).
            Assert.Contains("log level 2", ExampleProcess.After(o, "> engine-settings"));
            // The folder with -none appended does not exist, so that export fails.
            Assert.Contains("Some file error", ExampleProcess.After(o, "-none"));
            // The newline after the path keeps the match from landing on the -none command, whose
            // text starts the same way.
            Assert.Contains("Completed", ExampleProcess.After(o, "> type " + logs + "\n"));
            Assert.NotEmpty(Directory.GetFiles(logs));
            Assert.Contains("Logs folder: ", ExampleProcess.After(o, "> tap Check files size"));
            // the speed test plays the file chosen as a test
            Assert.Contains("PlaybackFile " + ts + " test", ExampleProcess.After(o, "> engine"));
            Assert.Contains("log level 2", Run(d, "engine-settings"));
        }

        /// <summary>
        /// The relations page's commands show while it has rows: the automatic sets link the
        /// channels to the guide's channels of their names (strict: the same words), Offset for
        /// all gives all the chosen row's offset, Reset drops the links or the offsets.
        /// </summary>
        [Fact]
        public void RelationsPageShowsTheGuideChannelsAndTheTimeOffsetsOfTheSource()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = Path.Combine(d, "rel.m3u");
            // One has a guide id and name in its tags; Two HD has a two-hour shift and no id.
            File.WriteAllText(list, "#EXTM3U\n#EXTINF:-1 tvg-id=\"one.example\" tvg-name=\"One HD\",One\nhttp://127.0.0.1:9/1.ts\n"
                + "#EXTINF:-1 tvg-shift=\"2\",Two HD\nhttp://127.0.0.1:9/2.ts\n");
            string guide = Path.Combine(d, "guide.xml");
            // The guide names g1 "one" and g2 "Two-HD". The strict set links One to g1 but leaves
            // Two HD alone; only the not strict set links Two HD to g2.
            File.WriteAllText(guide, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tv><channel id=\"g1\"><display-name>one</display-name></channel>"
                + "<channel id=\"g2\"><display-name>Two-HD</display-name></channel></tv>\n");
            string o = Run(d, "source " + list + " " + guide, "tap TV Sources", "tap 1", "tap Relations channels with guide channels", "tap Strict auto set",
                "tap Not strict auto set", "tap Relation reset", "tap Time offset table", "tap Two HD - ", "tap Offset for all", "tap Relation reset", "tap Relations table");
            // Before any set, One shows the link taken from its playlist tags and Two HD shows
            // none.
            Assert.Contains("{1}Strict auto set\n  {2}Not strict auto set\n  {3}>Relation reset\n  {4}Time offset table\n[video ChannelsRelations]\n"
                + "  {5}One - rel|one.example|One HD\n  {6}Two HD - -", ExampleProcess.After(o, "> tap Relations channels"));
            Assert.Matches("One - .*\\|g1\\|one\n  \\{6\\}Two HD - -\n", ExampleProcess.After(o, "> tap Strict auto set"));
            Assert.Matches("Two HD - .*\\|g2\\|Two-HD\n", ExampleProcess.After(o, "> tap Not strict auto set"));
            // Reset drops both links, so each row shows a dash.
            Assert.Contains("One - -\n  {6}Two HD - -\n", ExampleProcess.After(o, "> tap Relation reset"));
            // The offset table shows the playlist's tvg-shift of 2 as 02:00:00 for Two HD, and
            // zero for One.
            Assert.Contains("{1}Offset for all\n  {2}Relation reset\n  {3}>Relations table\n[video ChannelsRelations]\n  {4}One - 00:00:00\n  {5}Two HD - 02:00:00",
                ExampleProcess.After(o, "> tap Time offset table"));
            // Offset for all copies the chosen row's two hours to every row; the reset after it
            // sets them all back to zero.
            string offsets = ExampleProcess.After(o, "> tap Offset for all");
            Assert.Contains("One - 02:00:00\n  {5}Two HD - 02:00:00\n", offsets);
            Assert.Contains("One - 00:00:00\n  {5}Two HD - 00:00:00\n", ExampleProcess.After(offsets, "> tap Relation reset"));
            Assert.Contains("{4}>Time offset table\n[video ChannelsRelations]\n  {5}One - -", ExampleProcess.After(o, "> tap Relations table"));
        }

        [Fact]
        public void RegistrationPageShowsTheActivationServersRefusalAndTheLicenceStaysInvalid()
        {
            string d = ExampleProcess.NewDataFolder();
            // The activation server runs on a free local port. Its address is written into the
            // settings file before the process starts, so registration contacts it.
            using (ActivationServer.ActivationServerStandIn s = new ActivationServer.ActivationServerStandIn(LocalSite.FreePort()))
            {
                s.Start();
                File.WriteAllText(Path.Combine(d, "UIOptions.ini"), "[Registration]\nServer=" + s.Url + "\n");
                string o = ExampleProcess.RunWith(d, new[] { "--platform", "Window", "--app", "GarroDor TV" }, "tap Registration", "tap 3", "type abc", "ok", "ok",
                    "type ABCDEF-123456-ABCDEF-123456-ABCDEF", "ok", "ok", "custom", "custom2", "cancel", "tap AboutMe", "tap Site and forum");
                // abc fails the key format on the host itself, before any request.
                Assert.Contains("Registration_Invalid_Key", ExampleProcess.After(o, "> type abc"));
                Assert.Contains(ActivationServer.ActivationServerStandIn.RefusalMessage, ExampleProcess.After(o, "> type ABCDEF"));
                // One request in all shows that only the well-formed key was sent to the server.
                Assert.Equal(1, s.Requests);
                // Buy opens the shop's page, Copy puts the hardware ID on the clipboard
                Assert.Contains("[open] https://", ExampleProcess.After(o, "> custom"));
                // custom2 must put a hex ID in dash-separated groups of four on the clipboard
                // right away.
                Assert.Matches("> custom2\n\\[clipboard\\] [0-9A-F]{4}-[0-9A-F]{4}", o.Replace("\r", ""));
                // the about page: the version and the licence state
                Assert.Contains("{0}<<> GarroDor TV\n  4.8.0-sr2 (372)\n  Registration_InvalidLicense", ExampleProcess.After(o, "> tap AboutMe"));
                Assert.StartsWith("\n[open] https://", ExampleProcess.After(o, "> tap Site and forum"));
            }
        }

        [Fact]
        public void AboutPageOffersTheUpgradeWhichTheStoreDoesNotSellAndOpensTheCredits()
        {
            // an iOS build sells the Pro version in its store (the stand-in): Buy is refused,
            // Restore finds nothing bought, the use stays limited
            string o = ExampleProcess.RunWith(ExampleProcess.NewDataFolder(), new[] { "--platform", "iOS" }, "tap AboutMe", "tap Limited using", "ok",
                "tap Limited using", "cancel", "key Back", "tap AboutMe", "tap Credits");
            // The Limited using row opens an upgrade offer with Buy and Restore buttons.
            Assert.Contains("Upgrade to Pro\n  {6}<Buy> {7}<Restore>", ExampleProcess.After(o, "> tap Limited using"));
            Assert.Contains("[tooltip] The store did not complete the purchase", ExampleProcess.After(o, "> ok"));
            // Last reads the about page reopened at the end, which still shows limited use.
            Assert.Contains("{1}Limited using", Last(o, "> tap AboutMe"));
            Assert.Contains("{0}<<> Credits\n  Credits_Text", ExampleProcess.After(o, "> tap Credits"));
        }

        [Fact]
        public void UpdatingPageReportsWhatTheUpdateOfTheSourceFound()
        {
            string d = ExampleProcess.NewDataFolder();
            string list = ExampleProcess.WritePlaylist(d);
            // One channel is appended, so the update reports 13 new: the twelve of the written
            // playlist plus Extra.
            File.AppendAllText(list, "#EXTINF:-1,Extra\nhttp://127.0.0.1:9/extra.ts\n");
            string o = Run(d, "source " + list, "tap Update", "wait 1000", "screen");
            Assert.Contains("IPTV - 13 new", ExampleProcess.After(o, "> screen"));
            // the playlist gone: the update reports its error
            string e = Run(ExampleProcess.NewDataFolder(), "source http://127.0.0.1:9/x.m3u", "tap Update", "wait 1000", "screen");
            // Nothing answers at that loopback port, so the report line marks the source with !
            // and gives the refused connection.
            Assert.Contains("Report\n  !IPTV - Connection refused", ExampleProcess.After(e, "> screen"));
        }

        [Fact]
        public void WaitingPageOfTheListUpdateOpensAtTheFirstStartOfAnEditionAndIsSkipped()
        {
            // its engine (a media player) is not on the console: the error is closed first
            string o = ExampleProcess.Run(ExampleProcess.NewDataFolder(), "com.meldatra.progtva_pt2", "ok", "cancel");
            Assert.Contains("{0}<<> This process can take time\n  {1}<Button_Skip>", ExampleProcess.After(o, "> ok"));
            Assert.Contains("{0}Channel list", ExampleProcess.After(o, "> cancel"));
        }

        [Fact]
        public void GuideKeyOpensTheChannelListOfTheGuideWhichBrowsesWithoutPlaying()
        {
            // Guide opens a list with the playing channel marked. DpadDown and Enter move the mark
            // to News 3 while News 2 keeps playing.
            string o = WithList(ExampleProcess.NewDataFolder(), Steps(PlayNews2, "key Guide", "key DpadDown", "key Enter", "wait 300", "engine"));
            Assert.Contains("{4}>News 2", ExampleProcess.After(o, "> key Guide"));
            Assert.Contains("{5}>News 3", ExampleProcess.After(o, "> key Enter"));
            // the guide's list browses: what plays stays
            Assert.Contains("graph 1: Playing News 2", ExampleProcess.After(o, "> engine"));
        }

        [Fact]
        public void HistoryListsTheChannelsPlayedAndPlaysTheOneTapped()
        {
            string d = ExampleProcess.NewDataFolder();
            // a second list (favourites) gives the root of the lists, where History is
            string[] steps = Steps(PlayNews2, "key Menu", "tap Main menu", "tap Channel list", "tap 6", "wait 300", "key Menu", "tap Main menu", "tap Channel list", "long 7", "tap ChannelListCaption_Favorites",
                "key Menu", "tap Main menu", "tap Channel list", "tap 0", "tap 0", "tap History", "tap 4", "wait 300", "engine");
            string o = WithList(d, steps);
            Assert.Contains("{0}<<> History {1}<≡> {2}<?>\n  {3}>News 4\n  {4}News 2", ExampleProcess.After(o, "> tap History"));
            Assert.Contains("graph 1: Playing News 2", ExampleProcess.After(o, "> engine"));
            // with the history option off the root has no History row
            string off = Run(d, "tap UI Options", "tap 3", "tap 1", "ok", "key Back", "tap Channel list", "tap 0", "tap 0");
            Assert.DoesNotContain("History", ExampleProcess.After(off, "> tap 0"));
        }

        [Fact]
        public void DeletedChannelIsRestoredFromTheUndeletePage()
        {
            string d = ExampleProcess.NewDataFolder();
            // After Delete, the same long press offers Undelete, listing News 3. Picking it and ok
            // returns the channel, and a new process still lists it.
            string o = WithList(d, "tap Channel list", "tap 3", "tap 3", "long 5", "tap Delete", "ok", "long 5", "tap Undelete", "tap 1", "ok", "list");
            Assert.Contains("{0}<<> Undelete\n  {1}>News 3", ExampleProcess.After(o, "> tap Undelete"));
            Assert.Contains("No channels", ExampleProcess.After(o, "> ok"));
            Assert.Contains("News 3 http://127.0.0.1:9/ch3.ts", ExampleProcess.After(o, "> list"));
            Assert.Contains("News 3 http://127.0.0.1:9/ch3.ts", Run(d, "list"));
        }

        /// <summary>
        /// A channel deleted again among others in one call is restored by one undelete.
        /// </summary>
        [Fact]
        public void ChannelDeletedAgainAmongOthersIsRestoredByOneUndelete()
        {
            // Uses the deleted-channels store directly. SID 5 is deleted alone and then again
            // inside a list of three, and a single UndeleteChannel must clear it, so the repeated
            // delete may leave no second entry behind.
            ChList.CDeletedChannels deleted = new ChList.CDeletedChannels();
            BaseTypes.Channel ch = new BaseTypes.Channel { m_ID = new BaseTypes.ChannelID { m_SID = 5 } };
            deleted.Delete(new System.Collections.Generic.List<BaseTypes.ChannelID> { ch.m_ID });
            deleted.Delete(new System.Collections.Generic.List<BaseTypes.ChannelID> { new BaseTypes.ChannelID { m_SID = 1 }, new BaseTypes.ChannelID { m_SID = 2 }, ch.m_ID });
            deleted.UndeleteChannel(ch);
            Assert.False(deleted.IsDeleted(ch.m_ID));
        }
    }
}
