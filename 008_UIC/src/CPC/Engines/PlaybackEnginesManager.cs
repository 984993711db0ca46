using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// The playback way of a channel: the tag stored with the channel (Channel.m_PlaybackTag), a
    /// way forced for one playback, and switching the current channel to another way.
    /// </summary>
    public static class PlaybackEnginesManager
    {
        /// <summary>
        /// The way a channel plays with: a forced way wins, else the channel's own tag.
        /// </summary>
        public static EChannelPlaybackModeTag GetChannelPlaybackTag(Channel ch, EChannelPlaybackModeTag forcePlaybackWay = EChannelPlaybackModeTag.Auto)
        {
            if (forcePlaybackWay != EChannelPlaybackModeTag.Auto)
                return forcePlaybackWay;
            if (ch == null)
                return EChannelPlaybackModeTag.Auto;
            return (EChannelPlaybackModeTag)ch.m_PlaybackTag;
        }

        /// <summary>
        /// The way the current channel plays with; PlaybackModes.NOTTAG when nothing plays.
        /// </summary>
        public static EChannelPlaybackModeTag GetCurrentPlaybackMode()
        {
            if (!Main.IsAnyPlayback())
                return PlaybackModes.NOTTAG;
            return GetChannelPlaybackTag(Main.GetCurrentChannel());
        }

        public static void SetPlaybackTagOfChannelAndSetChannel(SetChannelParams p, EChannelPlaybackModeTag tag, bool permanent)
        {
            SetPlaybackTagOfChannelAndSetChannel(p, tag, permanent, true);
        }

        /// <summary>
        /// Plays p with that way. permanent stores the way with the channel (and saves the list
        /// copy); setChannel false only stores it.
        /// </summary>
        public static void SetPlaybackTagOfChannelAndSetChannel(SetChannelParams p, EChannelPlaybackModeTag tag, bool permanent, bool setChannel)
        {
            // FILL: callers GenChannelContextMenu.cs:824 (playback way menu, permanent true),
            // ChannelContextPlaybackWayCombobox.cs:157 (permanent true, setChannel false: the page
            // applies it later), ProgDvbEngineGraph.cs:459-471 (engine asks for a fallback player,
            // permanent false). With permanent: set p.Channel.m_PlaybackTag = (byte)tag and store it
            // in the channel list (ChList.ChannelList._m.FindChannel(p.Channel.m_ID) copy,
            // TryQuickChannelSave). Without: play once with that way (a clone of the channel with
            // m_PlaybackTag set, so the list keeps its tag). With setChannel: Main.SetCurrentChannel
            // with the channel (Main creates the engine the way needs).
            throw new System.NotImplementedException("FILL");
        }
    }
}
