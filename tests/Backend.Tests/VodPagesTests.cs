using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The films as a user browses them, from the program's start through the example host
    /// against the replacement server: the VOD page with the genres and folders of the sources,
    /// a film's details page, its files (seasons, episodes) and the film playing.
    /// </summary>
    public class VodPagesTests : IClassFixture<ProviderServerFixture>
    {
        readonly ProviderServerFixture _Server;

        public VodPagesTests(ProviderServerFixture s)
        {
            _Server = s;
        }

        static string Run(params string[] commands)
        {
            return ExampleProcess.Run(ExampleProcess.NewDataFolder(), null, commands);
        }

        static void Has(string o, string text)
        {
            Assert.True(o.Replace("\r", "").Contains(text), "not found: " + text + "\n" + o);
        }

        /// <summary>
        /// The output after the command line (the screens it printed and what follows).
        /// </summary>
        static string After(string o, string command)
        {
            int i = o.IndexOf("> " + command + "\n");
            Assert.True(i >= 0, "no command " + command + "\n" + o);
            return o.Substring(i);
        }

        [Fact]
        public void StalkerPortalLiveChannelsFilmsAndEpisodes()
        {
            string o = Run("prov Stalker " + _Server.Base + "/stalker alice alice-pass", "prov-update guide", "now First News",
                "prov-url First News", "vod", "vod-open Series", "vod-open Harbour Lights", "vod-play 6",
                "vod", "vod-open Harbour Lights", "vod-play Season 2").Replace("\r", "");
            Has(o, "Stalker portal - Channel list - 4 new");
            Assert.Matches(new Regex(@"now: \d\d:\d\d-\d\d:\d\d \w"), o);
            Has(o, "First News: " + _Server.Base + "/stream/stalker/101.ts?t=");
            Has(After(o, "vod"), "{1}All\n  {2}Drama\n  {3}Comedy\n  {4}Series\n");
            Has(After(o, "vod-open Series"), "{0}<<> Series\n  {1}Harbour Lights\n  1\n");
            Has(o, "Year: 2019 / Country: UK / Director: Neil Grant");
            Has(o, "Life in a small harbour town.");
            Has(o, "{4}Season 1\n  {5}  1\n  {6}  2\n  {7}Season 2\n");
            // each row of the list plays its own file
            Has(o, "plays Harbour Lights - 2 " + _Server.Base + "/stream/stalker/2002.mp4?t=");
            Has(o, "plays Harbour Lights - 1 " + _Server.Base + "/stream/stalker/2003.mp4?t=");
        }

        [Fact]
        public void CydanorTvFilmDetailsAndItsFiles()
        {
            string o = Run("prov CydanorTV " + _Server.Base + "/cydanor alice alice-pass", "vod", "vod-open The Long Road",
                "vod-play The Long Road (SD)", "playing").Replace("\r", "");
            // the page starts with the films of the first genre
            Has(After(o, "vod"), "{0}<<> Drama\n  {1}The Long Road\n  1\n");
            Has(o, "Year: 2011 / Country: USA / Director: Ann Walker");
            Has(o, "Two brothers cross the country.");
            // the service sends the files with the details
            Has(o, "{4}The Long Road\n  {5}The Long Road (SD)\n");
            Has(o, "plays The Long Road - The Long Road (SD) " + _Server.Base + "/stream/cydanor/1002.mp4?t=");
        }

        [Fact]
        public void GenresFromTheLongPressMenu()
        {
            string o = Run("prov CydanorTV " + _Server.Base + "/cydanor alice alice-pass", "vod", "long The Long Road", "tap Genres",
                "wait 1000", "vod-open Series").Replace("\r", "");
            Has(After(o, "tap Genres"), "{2}Drama\n  {3}Comedy\n  {4}Series\n");
            Has(After(o, "vod-open Series"), "{0}<<> Series\n  {1}Harbour Lights\n  1\n");
        }

        [Fact]
        public void SubGenresAGenreWithoutThemAndBackOneLevel()
        {
            string o = Run("prov Stalker " + _Server.Base + "/stalker alice alice-pass", "vod", "vod-open Drama", "vod-open *",
                "key Back", "key Back", "vod-open Comedy", "key Back", "key Back").Replace("\r", "");
            string drama = "{0}<<> Drama\n  {1}*\n  {2}Historical\n  2\n", genres = "{0}<<> Stalker portal VOD\n  {1}All\n  {2}Drama\n";
            Has(After(o, "vod-open Drama"), drama);
            Has(After(o, "vod-open *"), "{0}<<> *\n  {1}The Long Road\n  1\n");
            Assert.StartsWith("> key Back\nkey Back handled\n[menu]\n  " + drama, After(o, "key Back"));
            // a genre without sub-genres lists its films, and back goes to the genres
            Has(After(o, "vod-open Comedy"), "{0}<<> Comedy\n  {1}Harbour Lights\n  1\n");
            Has(After(After(o, "vod-open Comedy"), "key Back"), genres);
            // back at the genres the page closes
            Has(o.Substring(o.LastIndexOf("> key Back")), "{0}Channel list");
        }

        [Fact]
        public void NoSourceIsShown()
        {
            Has(Run("vod"), "!No VOD sources");
        }
    }
}
