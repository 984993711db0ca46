using BaseTypes;

namespace CPC.Helpers
{
    /// <summary>
    /// Texts about a channel for the channel list.
    /// </summary>
    public static class GetChannelDescription
    {
        /// <summary>
        /// Adds the channel's format (resolution class, radio, crypted, archive) to the text given.
        /// </summary>
        public static string MakeChannelFormatDescription(Channel ch, string text)
        {
            // FILL: caller UIElemetModels/LongList/ChListCommonNodeItem.cs:153 (second line of a
            // channel in the list when no guide text is shown). Append to text, separated by ", ",
            // the short format tags of the channel: "HD"/"SD" from ch.m_VideoFormat and the stream
            // list, "Radio" for ch.GetChannelType() == Radio, "$" when crypted (m_ECM_PID != 0 or the
            // crypted flag), "Archive" when ch.ArchiveRecordTime > 0, and the provider/network name
            // when set; returns text unchanged when nothing is known.
            throw new System.NotImplementedException("FILL");
        }
    }
}
