/*
 * Collects a channel's descriptive text, bitrate, audio and video presence, and transport flags,
 * with IsClip telling finite content apart.
 */
using BaseTypes;
using System;

namespace BaseEngine
{
    public class ChannelTextInfo
    {
        public Channel m_Channel;

        public string m_Name;
        public string m_Genre;
        public string m_WebSite;
        public string m_Description;

        public int m_BitrateBPS;

        public bool m_bAudioPresent;
        public bool m_bVideoPresent;

        public bool m_bFirstMarkOnChannel;

        public bool m_bTimeShiftOverNetModule;

        public Int64 m_ContectSize; //0 not defined
        public TimeSpan m_ContectDuration; //0 not defined

        /// <summary>
        /// True when either the size or the duration is set. For example, size 0 with a duration of
        /// 90 seconds counts as a clip, while both at zero does not.
        /// </summary>
        public bool IsClip()
        {
            return m_ContectSize != 0 || m_ContectDuration != TimeSpan.Zero;
        }

        public bool m_bIsHtmlLink;
        public bool m_bNotHttpRedirect;
        public bool m_bIsTsTransport;

        public GraphID m_GraphID;

    }
}
