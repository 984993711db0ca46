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
            current = -1;
            List<Item> res = new List<Item>();
            if (ch == null)
                return res;
            List<int> rawIndexes = new List<int>();
            if (ch.m_LngStreams != null)
            {
                for (int i = 0; i < ch.m_LngStreams.Length; i++)
                {
                    ChannelLngStream st = ch.m_LngStreams[i];
                    if (subtitles ? !IsSubtitles(st) : !IsAudio(st))
                        continue;
                    Item it = new Item(st, GetStreamText(st, res.Count, subtitles));
                    it.Channel = ch;
                    res.Add(it);
                    rawIndexes.Add(i);
                }
            }
            int raw = subtitles ? ch.m_rawCurrentSubtitle : ch.m_rawCurrentAudio;
            current = rawIndexes.IndexOf(raw);

            // the audio renditions of an OTT stream (index + 100 stands for the PID, as the engine
            // takes them)
            if (!subtitles && subChannels != null && subChannels.m_SubChannels != null)
            {
                List<SubChannelUrl> flat = new List<SubChannelUrl>();
                Flatten(subChannels.m_SubChannels, flat);
                for (int i = 0; i < flat.Count; i++)
                {
                    if (!flat[i].m_IsRadio)
                        continue;
                    ChannelLngStream st = new ChannelLngStream();
                    st.m_StreamType = EStreamTypes.AudioMPEG2;
                    st.m_Pid = (ushort)(i + 100);
                    Item it = new Item(st, string.IsNullOrEmpty(flat[i].m_Caption) ? GetStreamText(st, res.Count, false) : flat[i].m_Caption);
                    it.Channel = ch;
                    if (flat[i] == subChannels.m_Current)
                        current = res.Count;
                    res.Add(it);
                }
            }

            // numbers tell apart streams of the same text
            for (int i = 0; i < res.Count; i++)
            {
                int n = 1;
                for (int j = i + 1; j < res.Count; j++)
                {
                    if (res[j].Text == res[i].Text)
                        res[j].Text = res[j].Text + " (" + (++n).ToString() + ")";
                }
            }
            if (current < 0 && !subtitles && res.Count > 0)
                current = 0;
            return res;
        }

        /// <summary>
        /// Remembers the chosen stream for its channel (item.Channel), so the channel starts with
        /// it next time.
        /// </summary>
        public static void SetCurrentStream(Item item)
        {
            if (item == null || item.Channel == null)
                return;
            bool subtitles = IsSubtitles(item.LngStream);
            SetCurrentStreamOfChannel(item.Channel, item.LngStream, subtitles);
            ChList.ChannelList list = ChList.ChannelList._m;
            if (list == null)
                return;
            Channel listCh = list.FindChannel(item.Channel.m_ID);
            if (listCh != null && (listCh == item.Channel || SetCurrentStreamOfChannel(listCh, item.LngStream, subtitles)))
                list.TryQuickChannelSave(listCh, listCh.m_ID);
        }

        static bool SetCurrentStreamOfChannel(Channel ch, ChannelLngStream st, bool subtitles)
        {
            if (ch.m_LngStreams == null)
                return false;
            for (int i = 0; i < ch.m_LngStreams.Length; i++)
            {
                if (!ch.m_LngStreams[i].IsSameID(st))
                    continue;
                if (subtitles)
                    ch.m_rawCurrentSubtitle = (sbyte)i;
                else
                    ch.SetAudioIndex(i);
                return true;
            }
            return false;
        }

        static bool IsAudio(ChannelLngStream st)
        {
            return st.m_StreamType == EStreamTypes.AudioMPEG2 || st.m_StreamType == EStreamTypes.MPEG1_LAYER3;
        }

        static bool IsSubtitles(ChannelLngStream st)
        {
            return st.m_StreamType == EStreamTypes.Subtitle || (st.m_StreamType == EStreamTypes.Teletext && st.m_SubType == 1);
        }

        static void Flatten(List<SubChannelUrl> nodes, List<SubChannelUrl> flat)
        {
            foreach (SubChannelUrl u in nodes)
            {
                flat.Add(u);
                if (u.m_Childs != null)
                    Flatten(u.m_Childs, flat);
            }
        }

        /// <summary>
        /// The menu text of a stream: its language, with the codec of the audio (AC3, AAC) or the
        /// teletext page of subtitles.
        /// </summary>
        static string GetStreamText(ChannelLngStream st, int index, bool subtitles)
        {
            string s = st.m_LanguageID.GetName(index);
            if (subtitles)
            {
                if (st.m_SubType == 1)
                    s += " (" + st.GetChannelNumber().ToString() + ")";
            }
            else if (st.m_SubType == 1)
                s += " AC3";
            else if (st.m_SubType == 4)
                s += " AAC";
            return s;
        }
    }
}
