using System;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The remaining jobs, each run from the program's start through the example host: the
    /// PelroFen source of its edition against the replacement server.
    /// </summary>
    public class RestJobsTests : IClassFixture<ProviderServerFixture>
    {
        const string Magic = "com.meldatra.progtva_magic";
        readonly ProviderServerFixture _S;

        public RestJobsTests(ProviderServerFixture s)
        {
            _S = s;
        }

        string PelroFen(params string[] commands)
        {
            return ExampleProcess.Run(ExampleProcess.NewDataFolder(), Magic, commands).Replace("\r", "");
        }

        [Fact]
        public void PelroFenRowOfTheServersPageEndsInTheServiceChannelList()
        {
            string o = PelroFen("pelrofen " + _S.Base + "/xtream alice alice-pass", "key Back", "tap PelroFen", "tap News");
            Assert.Contains("PelroFen - 5 new, 0 updated, 0 removed channels", o);
            Assert.Contains("News {0}<≡> {1}<?>\n  {2}>First News\n  {3}World Report", ExampleProcess.After(o, "> tap News"));
        }

        /// <summary>
        /// Once set up, the servers entry opens the source's page itself; a wrong password, with
        /// the server and bitrate chosen, ends in the update page's error, and the list stays.
        /// </summary>
        [Fact]
        public void PelroFenWrongPasswordShowsTheServiceErrorAndKeepsTheList()
        {
            string o = PelroFen("pelrofen " + _S.Base + "/xtream alice alice-pass", "pelrofen " + _S.Base + "/xtream alice wrong Czech Middle");
            string after = ExampleProcess.After(o, "alice wrong Czech Middle\n");
            Assert.Contains("  !PelroFen - The remote server returned an error: (401) Unauthorized. (" + _S.Base
                + "/xtream/get.php?username=alice&password=wrong&type=m3u_plus&output=m3u8&server=czeh)", after);
            Assert.Contains("*0. PelroFen (5 channels)", after);
        }
    }
}
