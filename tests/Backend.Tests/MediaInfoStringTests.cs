/*
 * Checks merging into the slash-separated stream description: Update replaces the entry with the
 * same leading key in place, keeping the order.
 */
using Tools;
using Xunit;

namespace Backend.Tests
{
    public class MediaInfoStringTests
    {
        [Fact]
        public void StreamDescriptionMergeKeepsOrderAndReplacesByKey()
        {
            string s = MediaInfoString.Update("c-2/b-100/s-720x576", "b200");
            Assert.Equal("c-2/b200/s-720x576", s);
            Assert.Equal(200, MediaInfoString.GetBitrate(s));
            // Substring(1) drops the leading character GetValue keeps before the value.
            Assert.Equal("720x576", MediaInfoString.GetValue(MediaInfoString.RESOLUTION, MediaInfoString.SetBitrate(s, 300)).Substring(1));
            Assert.Null(MediaInfoString.GetValue(MediaInfoString.AUDIO, s));
        }
    }
}
