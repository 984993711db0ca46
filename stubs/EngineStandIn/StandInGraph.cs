// Stands in for the native playback engine: the state of one playback graph (what it plays,
// pause, timeshift position, audio and subtitle tracks, the recording running in it).
using System;
using System.Collections.Generic;
using System.Text;
using BaseEngine;
using BaseTypes;

namespace EngineStandIn
{
    public class StandInGraph
    {
        public int ID;
        /// <summary>
        /// The channel as the engine read it from its text form; null while nothing plays.
        /// </summary>
        public Channel Channel;
        public string ProviderParamsText = "";
        public string ExtFieldsText = "";
        public string FileName;
        public int SetMode;
        public EEnginePlayBackMode PlaybackMode = EEnginePlayBackMode.None;
        public int SetChannelOperationID;
        public ENetworkConnectionStatus State = ENetworkConnectionStatus.Offline;

        public bool Paused;
        public DateTime UtcStart;
        /// <summary>
        /// When the pause began (MinValue while not paused).
        /// </summary>
        public DateTime UtcPausedAt = DateTime.MinValue;
        /// <summary>
        /// How far the view lags behind the live end of the timeshift buffer.
        /// </summary>
        public TimeSpan Delay = TimeSpan.Zero;
        public int TimeshiftGeneration;

        public int AudioType = -1;
        public int AudioPid = -1;
        public bool SubtitlesEnabled;
        public int SubtitlesPid;
        public bool SubtitlesTeletext;

        public StandInRecord Record;
        /// <summary>
        /// What the channel receives from the air (StandInAir), or null.
        /// </summary>
        public StandInAir.Stream Air;

        public StandInGraph(int id)
        {
            ID = id;
        }

        public bool IsPlaying
        {
            get { return Channel != null && State == ENetworkConnectionStatus.Playing; }
        }

        public void Play(Channel ch, string fileName, StandInAir.Stream air)
        {
            Channel = ch;
            FileName = fileName;
            Air = air;
            if (air != null)
            {
                // the stream's tables give its PIDs and tracks
                Channel a = air.ToChannel();
                ch.m_VideoPID = a.m_VideoPID;
                ch.m_PCR_PID = a.m_PCR_PID;
                ch.m_PMT_PID = a.m_PMT_PID;
                ch.m_LngStreams = a.m_LngStreams;
            }
            Paused = false;
            UtcPausedAt = DateTime.MinValue;
            // a stream with its own timeshift window (DVR) can be viewed back that far
            UtcStart = DateTime.UtcNow.AddSeconds(air == null ? 0 : -air.DvrSeconds);
            Delay = TimeSpan.Zero;
            TimeshiftGeneration++;
            AudioPid = -1;
            AudioType = -1;
            SubtitlesEnabled = false;
            // An address (IPTV, files) always opens; a tuner channel only when it is on the air; a
            // stream on the air as its state tells.
            State = air != null ? air.State : (fileName != null || !string.IsNullOrEmpty(ch.m_Url)) ? ENetworkConnectionStatus.Playing : ENetworkConnectionStatus.NetError_NotSupported;
        }

        public void Stop()
        {
            Channel = null;
            Air = null;
            FileName = null;
            Paused = false;
            UtcPausedAt = DateTime.MinValue;
            Delay = TimeSpan.Zero;
            State = ENetworkConnectionStatus.Stopped;
        }

        /// <summary>
        /// Pause toggles: while paused the live end moves on and the view stays, so the delay
        /// grows by the paused time when playback resumes.
        /// </summary>
        public bool TogglePause()
        {
            if (Channel == null)
                return false;
            if (Paused)
            {
                Delay += DateTime.UtcNow - UtcPausedAt;
                UtcPausedAt = DateTime.MinValue;
                Paused = false;
            }
            else
            {
                UtcPausedAt = DateTime.UtcNow;
                Paused = true;
            }
            TimeshiftGeneration++;
            return true;
        }

        public DateTime UtcEnd
        {
            get { return DateTime.UtcNow; }
        }

        public DateTime UtcView
        {
            get
            {
                if (Paused)
                    return UtcPausedAt - Delay;
                return DateTime.UtcNow - Delay;
            }
        }

        /// <summary>
        /// Moves the view inside the buffer [start, now]; false while nothing plays.
        /// </summary>
        public bool ChangePosition(int deltaSeconds, int generation)
        {
            if (Channel == null)
                return false;
            DateTime now = DateTime.UtcNow;
            DateTime view = UtcView.AddSeconds(deltaSeconds);
            if (view < UtcStart)
                view = UtcStart;
            if (view > now)
                view = now;
            if (Paused)
                Delay = UtcPausedAt - view;
            else
                Delay = now - view;
            if (Delay < TimeSpan.Zero)
                Delay = TimeSpan.Zero;
            TimeshiftGeneration = generation > TimeshiftGeneration ? generation : TimeshiftGeneration + 1;
            return true;
        }

        /// <summary>
        /// The index in the channel's streams of the audio (or subtitle) stream with that PID,
        /// or -1.
        /// </summary>
        public int TrackIndex(int pid, bool subtitles)
        {
            if (Channel == null || Channel.m_LngStreams == null)
                return -1;
            for (int i = 0; i < Channel.m_LngStreams.Length; i++)
            {
                ChannelLngStream s = Channel.m_LngStreams[i];
                bool sub = s.m_StreamType == EStreamTypes.Subtitle || s.m_StreamType == EStreamTypes.Teletext;
                if (sub == subtitles && (s.m_Pid == pid || (subtitles && s.GetChannelNumber() == pid)))
                    return i;
            }
            return -1;
        }

        public int AudioStreamsCount()
        {
            int n = 0;
            if (Channel != null && Channel.m_LngStreams != null)
                foreach (ChannelLngStream s in Channel.m_LngStreams)
                    if (s.m_StreamType == EStreamTypes.AudioMPEG2 || s.m_StreamType == EStreamTypes.MPEG1_LAYER3)
                        n++;
            return n;
        }

        bool HasStream(EStreamTypes t)
        {
            if (Channel != null && Channel.m_LngStreams != null)
                foreach (ChannelLngStream s in Channel.m_LngStreams)
                    if (s.m_StreamType == t)
                        return true;
            return false;
        }

        /// <summary>
        /// Media properties in the engine's text form (comma separated, two-letter keys). The
        /// stand-in decodes nothing, so sizes and bitrates are unknown (0).
        /// </summary>
        public string MediaPropertiesText()
        {
            if (Channel == null)
                return "";
            bool video = Channel.GetChannelType() != EChannelType.Radio;
            int audio = AudioStreamsCount();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("vp{0},vw0,vh0,vb0,ab0", video ? 1 : 0);
            sb.AppendFormat(",ac{0},as{1}", audio > 0 || !video ? 2 : 0, audio > 0 ? audio : 1);
            sb.AppendFormat(",ss{0},tx{1}", HasStream(EStreamTypes.Subtitle) ? 1 : 0, HasStream(EStreamTypes.Teletext) ? 1 : 0);
            return sb.ToString();
        }

        /// <summary>
        /// The timeshift status fields of the engine state (FILETIME >> 20 for the times).
        /// </summary>
        public string TimeshiftText()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("pt{0}", (int)(FileName != null ? EPlaybackType.Playback : EPlaybackType.PT_Channel));
            sb.AppendFormat(",tb{0},te{1},tv{2}", StandInTime.ToStateString(UtcStart), StandInTime.ToStateString(UtcEnd), StandInTime.ToStateString(UtcView));
            double total = (UtcEnd - UtcStart).TotalSeconds;
            int used = total <= 0 ? 0 : (int)(100000.0 * Math.Min(1.0, total / 3600.0));
            sb.AppendFormat(",tu{0},tg{1}", used, TimeshiftGeneration);
            return sb.ToString();
        }

        /// <summary>
        /// The sub channels of what plays (the main address and the channel's extra links) in
        /// the engine's text form.
        /// </summary>
        public string SubChannelsText()
        {
            if (Channel == null || string.IsNullOrEmpty(Channel.m_Url))
                return "";
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("cur0||sci0||cap{0}||url{1}||plb1||rcp1||dlb0", Channel.m_Caption, Channel.m_Url);
            List<string> links = UIC.Engines.ProgEngine.JniTextConvertor.MySplit(ExtFieldsText ?? "");
            string id = null, cap = null;
            foreach (string f in links)
            {
                if (f.Length < 3)
                    continue;
                string k = f.Substring(0, 3), v = f.Substring(3);
                if (k == "l_i") id = v;
                else if (k == "l_c") cap = v;
                else if (k == "l_u" && id != null)
                {
                    sb.AppendFormat("||sci{0}||cap{1}||url{2}||plb1||rcp1||dlb0", id, cap ?? "", v);
                    id = null;
                    cap = null;
                }
            }
            return sb.ToString();
        }
    }
}
