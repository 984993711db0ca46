using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// Playback tags with a meaning of their own in the playback way menu.
    /// </summary>
    public static class PlaybackModes
    {
        /// <summary>
        /// The media codec entry (a codec name is picked with it).
        /// </summary>
        public const EChannelPlaybackModeTag MEDIA_CODEC = EChannelPlaybackModeTag.MediaCodec;

        /// <summary>
        /// Nothing plays, so no tag is in use.
        /// </summary>
        public const EChannelPlaybackModeTag NOTTAG = (EChannelPlaybackModeTag)0xFF;
    }
}
