/*
 * Describes the current media as plain fields: video size before and after the cut, frame rate as
 * text, aspect ratio, bitrates, format and render mode names, audio channel and stream counts, and
 * flags for video, subtitles and teletext.
 */
using BaseTypes;

#pragma warning disable 0169, 0649 //field ... is never assigned, is set by driver

namespace BaseEngine
{
    public class MediaProperties
    {
        public int m_Width;
        public int m_Height;
        public string m_FrameRate;

        public Ratio m_StreamRatio;

        public int m_VideoBitrate;
        public int m_AudioBitrare;

        public string m_AudioFormat;
        public string m_VideoFormat;
        public string m_RenderMode;
        public int m_AudioChannels;

        public int m_WidthAfterCut;

        public int m_HeightAfterCut;
        public bool m_bVideoPresent;

        public int m_AudioStreams;

        public bool m_IsSubtitlesPresent;
        public bool m_IsTeletextPresent;

        public int m_EmptyAduioPid;
    }
}
