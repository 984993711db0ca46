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
            if (p == null || p.Channel == null)
                return;
            SetChannelParams np = p.Clone();
            if (permanent)
            {
                p.Channel.m_PlaybackTag = (byte)tag;
                if (ChList.ChannelList._m != null)
                {
                    Channel listCh = ChList.ChannelList._m.FindChannel(p.Channel.m_ID);
                    if (listCh != null)
                    {
                        listCh.m_PlaybackTag = (byte)tag;
                        ChList.ChannelList._m.TryQuickChannelSave(listCh, listCh.m_ID);
                    }
                }
                np.ForcePlaybackWay = EChannelPlaybackModeTag.Unknown;
            }
            else
            {
                // this playback only: the list copy keeps its own tag
                np.Channel = p.Channel.CloneMe();
                np.Channel.m_PlaybackTag = (byte)tag;
                np.ForcePlaybackWay = tag;
            }
            if (setChannel)
                Main.SetCurrentChannel(np);
        }
    }
}
