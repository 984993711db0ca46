/*
 * Represents one selectable stream of a channel, built from a language stream, a sub-channel URL,
 * or a plain index that is turned into a synthetic PID.
 */
using BaseEngine;
using BaseTypes;

namespace BaseEngineCP
{
    public class StreamItem
    {
        public string Text; 
        public bool IsSubtitles;

        public Channel Channel;
		public SubChannelUrl Url;
		public ChannelLngStream LngStream;

        public int IndexFromPid
        {
            // Reverses the index constructor's offset: PID 103 gives index 3. It needs LngStream,
            // which the URL constructor leaves null, so items built from a URL throw here.
            get { return LngStream.m_Pid - 100; }
        }

        public StreamItem(Channel ch, string text, ChannelLngStream lngstream)
        {
            Channel = ch;
            Text = text;
            LngStream = lngstream;
            // Whether the entry is a subtitle comes only from the stream type; every other type
            // counts as non-subtitle.
            IsSubtitles = lngstream.m_StreamType == EStreamTypes.Subtitle;
        }
        public StreamItem(Channel ch, string text, SubChannelUrl url)
        {
            Channel = ch;
            Text = text;
            Url = url;
            IsSubtitles = false;
        }

        /// <summary>
        /// Stores index + 100 as a ushort PID, so index 3 becomes PID 103 and IndexFromPid returns
        /// 3; only indexes from -100 to 65435 survive that round trip unchanged.
        /// </summary>
        public StreamItem(Channel ch, string text, int index, bool isSubtitles)
        {
            Channel = ch;
            Text = text;
            Url = null;
            IsSubtitles = isSubtitles;

            LngStream = new ChannelLngStream();
            // When the entry is not a subtitle, its stream type is set to AudioMPEG2.
            LngStream.m_Pid = (ushort)(index + 100); LngStream.m_StreamType = isSubtitles ? EStreamTypes.Subtitle : EStreamTypes.AudioMPEG2;
        }
    }
}
