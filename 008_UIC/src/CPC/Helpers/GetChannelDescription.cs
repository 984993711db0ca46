using System.Collections.Generic;
using BaseTypes;

namespace CPC.Helpers
{
    /// <summary>
    /// Texts about a channel for the channel list.
    /// </summary>
    public static class GetChannelDescription
    {
        /// <summary>
        /// Adds the channel's format (radio, crypted, archive, the provider's description of the
        /// stream) to the text given, separated by ", "; the text unchanged when nothing is known.
        /// </summary>
        public static string MakeChannelFormatDescription(Channel ch, string text)
        {
            if (ch == null)
                return text;
            List<string> tags = new List<string>();
            if (ch.GetChannelType() == EChannelType.Radio)
                tags.Add(Loc.GetString("Radio"));
            if (ch.IsFlag(EChFlags.Scrambled) || ch.m_ECM_PID != 0)
                tags.Add("$");
            if (ch.ArchiveRecordTime > System.TimeSpan.Zero)
                tags.Add(Loc.GetString("Archive"));
            if (!string.IsNullOrEmpty(ch.m_Description))
                tags.Add(ch.m_Description.Replace('\n', ' ').Trim());
            tags.RemoveAll(string.IsNullOrEmpty);
            if (tags.Count == 0)
                return text;
            string s = string.Join(", ", tags);
            return string.IsNullOrEmpty(text) ? s : text + ", " + s;
        }
    }
}
