using System.Collections.Generic;
using BaseEngine;
using BaseTypes;

namespace ProgDvbCommon
{
    /// <summary>
    /// The audio and subtitle streams of a channel, as the stream menus list them, and the
    /// stream chosen per channel.
    /// </summary>
    public static class AudioTypes
    {
        /// <summary>
        /// One stream of a channel: its description in the channel and the text the menu shows.
        /// </summary>
        public class Item
        {
            public ChannelLngStream LngStream;
            public string Text;
            /// <summary>
            /// The channel the stream belongs to (set when it is chosen).
            /// </summary>
            public Channel Channel;

            public Item(ChannelLngStream s, string text)
            {
                LngStream = s;
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// The audio (subtitles false) or subtitle (true) streams of the channel, with the index
        /// of the chosen one in current (-1 when none).
        /// </summary>
        public static List<Item> GetAllAudioStreamsOfChannel(Channel ch, SubChannelsUrlCollection subChannels, out int current, bool subtitles, bool withDisabled)
        {
            // FILL: callers ProgDvbEngineGraph.cs:215,222 (XtvGraph_GetAudioStreams/GetSubtitles,
            // withDisabled false) -> Main.CurrentGraph_GetAudioStreams/GetSubtitles -> the stream menus
            // (GenChannelContextMenu.cs:252,1320,1462, PopupStreamsSelectionDlg.cs). Go through
            // ch.m_LngStreams (null channel: empty list): audio kinds (m_StreamType audio types) for
            // subtitles false, subtitle/teletext-subtitle kinds for true; for each an Item with a text
            // made of the language name (m_LanguageID.GetName) and the codec kind (e.g. "eng AC3"),
            // numbered when names repeat; subChannels (the sub-channel URLs of an OTT stream) add
            // their audio tracks the same way. current = the index of the stream stored for the
            // channel (ch.m_rawCurrentAudio / m_rawCurrentSubtitle), else the first (audio) or -1
            // (subtitles).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Remembers the chosen stream for its channel (item.Channel), so the channel starts with
        /// it next time.
        /// </summary>
        public static void SetCurrentStream(Item item)
        {
            // FILL: callers Actions/SwitchAudioTrack.cs:59,76 after the graph switched. Store the
            // index of item.LngStream in item.Channel.m_LngStreams as the channel's current audio
            // (m_rawCurrentAudio) or subtitle (m_rawCurrentSubtitle) stream, on the list copy too
            // (ChList.ChannelList._m.FindChannel / TryQuickChannelSave).
            throw new System.NotImplementedException("FILL");
        }
    }
}
