// Stands in for the native playback engine: what its tuners and network would receive. The
// stand-in has neither, so the streams that are "on the air" are data the host or a test hands
// in, one stream a line of "key=value" words (name= takes the rest of the line):
//   dvb=474000 sid=1 audio=eng,ger:ac3 sub=eng ttx level=80 quality=70 name=One
//   url=udp://@239.1.1.1:1234 dvr=120 desc=News all day name=Blind one
// dvb: the transponder frequency in kHz (a DVB channel, found by a scan of that frequency; from
// 3 GHz on a satellite one); satip: received through a SAT>IP server on the network, not a tuner;
// url: an address that is live (it locks in a blind search); sid: the service number;
// audio: the audio languages, ":ac3" marks AC3 audio, which the engine does not decode itself;
// sub: DVB subtitle languages; ttx: a teletext stream; radio: no video; dvr: seconds of the
// stream's own timeshift window; level, quality: the signal; desc, name: what the stream tells
// about itself; state: what the engine's network reports while it opens the stream, a state of
// ENetworkConnectionStatus and its buffer percent (state=Buffering:40 stays buffering at 40%,
// state=NetError_TimeOut fails; without it the stream plays).
using System;
using System.Collections.Generic;
using System.Globalization;
using BaseEngine;
using BaseTypes;

namespace EngineStandIn
{
    public class StandInAir
    {
        public class Stream
        {
            public int FrequencyKHz;
            public string Url;
            public ushort Sid = 1;
            public string Name = "";
            public string Description = "";
            public bool Radio;
            public bool SatIp;
            public bool Teletext;
            public bool Ac3;
            public int DvrSeconds;
            public int Level = 75;
            public int Quality = 60;
            public ENetworkConnectionStatus State = ENetworkConnectionStatus.Playing;
            public int BufferPercent = 100;
            public readonly List<ChannelLngStream> Tracks = new List<ChannelLngStream>();

            public ushort VideoPid
            {
                get { return (ushort)(Radio ? 0 : 0x100 + Sid * 0x10); }
            }

            /// <summary>
            /// The channel as the engine reads it from the stream's tables.
            /// </summary>
            public Channel ToChannel()
            {
                Channel ch = new Channel();
                ch.m_ID.m_SID = Sid;
                ch.m_Caption = Name;
                ch.m_Description = Description;
                if (Url != null)
                {
                    ch.m_TunerType = ETunerTypes.IPTV;
                    ch.m_Url = Url;
                }
                else
                {
                    ch.m_TunerType = FrequencyKHz >= SatelliteFromKHz ? ETunerTypes.Satellite : ETunerTypes.Terrestrial;
                    ch.m_Frequency = FrequencyKHz;
                }
                ch.m_VideoPID = VideoPid;
                ch.m_PMT_PID = (ushort)(0x20 + Sid);
                ch.m_PCR_PID = ch.m_VideoPID != 0 ? ch.m_VideoPID : (ushort)(VideoPid + 1);
                ch.m_LngStreams = Tracks.Count == 0 ? null : Tracks.ToArray();
                return ch;
            }
        }

        readonly List<Stream> _Streams = new List<Stream>();
        readonly object _cs = new object();

        /// <summary>
        /// One stream in the line form above; false for a line without dvb= or url=.
        /// </summary>
        public bool Add(string line)
        {
            Stream s = new Stream();
            string rest = (line ?? "").Trim();
            int audioPid = 0, subPid = 0;
            while (rest.Length > 0)
            {
                if (rest.StartsWith("name="))
                {
                    s.Name = rest.Substring(5).Trim();
                    break;
                }
                int sp = rest.IndexOf(' ');
                string w = sp < 0 ? rest : rest.Substring(0, sp);
                rest = sp < 0 ? "" : rest.Substring(sp + 1).TrimStart();
                int eq = w.IndexOf('=');
                string k = eq < 0 ? w : w.Substring(0, eq), v = eq < 0 ? "" : w.Substring(eq + 1);
                switch (k)
                {
                    case "dvb": s.FrequencyKHz = Int(v); break;
                    case "url": s.Url = v; break;
                    case "sid": s.Sid = (ushort)Int(v); break;
                    case "radio": s.Radio = true; break;
                    case "satip": s.SatIp = true; break;
                    case "ttx": s.Teletext = true; break;
                    case "dvr": s.DvrSeconds = Int(v); break;
                    case "level": s.Level = Int(v); break;
                    case "quality": s.Quality = Int(v); break;
                    case "desc": s.Description = v.Replace('_', ' '); break;
                    case "state":
                        Enum.TryParse(v.Split(':')[0], out s.State);
                        s.BufferPercent = v.Contains(":") ? Int(v.Substring(v.IndexOf(':') + 1)) : 0;
                        break;
                    case "audio":
                        foreach (string a in v.Split(','))
                        {
                            ChannelLngStream t = Track(a.Split(':')[0], EStreamTypes.AudioMPEG2, (ushort)(0x101 + s.Sid * 0x10 + audioPid++));
                            if (a.EndsWith(":ac3"))
                            {
                                t.m_SubType = 1;
                                s.Ac3 = true;
                            }
                            s.Tracks.Add(t);
                        }
                        break;
                    case "sub":
                        foreach (string a in v.Split(','))
                            s.Tracks.Add(Track(a, EStreamTypes.Subtitle, (ushort)(0x801 + s.Sid * 0x10 + subPid++)));
                        break;
                }
            }
            if (s.FrequencyKHz == 0 && string.IsNullOrEmpty(s.Url))
                return false;
            if (s.Teletext)
                s.Tracks.Add(Track("", EStreamTypes.Teletext, (ushort)(0x901 + s.Sid * 0x10)));
            lock (_cs)
            {
                _Streams.RemoveAll(x => x.Url != null ? x.Url == s.Url : x.FrequencyKHz == s.FrequencyKHz && x.Sid == s.Sid);
                _Streams.Add(s);
            }
            Action<Stream> changed = Changed;
            if (changed != null)
                changed(s);
            return true;
        }

        /// <summary>
        /// A stream came on the air (or in place of the one with its address or service).
        /// </summary>
        public event Action<Stream> Changed;

        /// <summary>
        /// Lines of the form above; empty lines and lines starting with # are skipped.
        /// </summary>
        public int Load(string text)
        {
            int n = 0;
            foreach (string l in (text ?? "").Split('\n'))
            {
                string t = l.Trim();
                if (t.Length > 0 && !t.StartsWith("#") && Add(t))
                    n++;
            }
            return n;
        }

        static int Int(string v)
        {
            int i;
            return int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0;
        }

        static ChannelLngStream Track(string lng, EStreamTypes type, ushort pid)
        {
            ChannelLngStream t = new ChannelLngStream();
            t.m_StreamType = type;
            t.m_Pid = pid;
            t.m_LanguageID = LanguageID.From2Chars(lng);
            return t;
        }

        /// <summary>
        /// Frequencies from here on (kHz) are satellite ones (received through a converter).
        /// </summary>
        public const int SatelliteFromKHz = 3000000;

        /// <summary>
        /// True while any terrestrial DVB channel is on the air: the stand-in then has a DVB-T
        /// tuner.
        /// </summary>
        public bool HasDvb
        {
            get
            {
                lock (_cs)
                {
                    return _Streams.Exists(x => x.Url == null && !x.SatIp && x.FrequencyKHz < SatelliteFromKHz);
                }
            }
        }

        /// <summary>
        /// True while any satellite channel is on the air: the stand-in then has a DVB-S tuner.
        /// </summary>
        public bool HasSatellite
        {
            get
            {
                lock (_cs)
                {
                    return _Streams.Exists(x => x.Url == null && !x.SatIp && x.FrequencyKHz >= SatelliteFromKHz);
                }
            }
        }

        /// <summary>
        /// True while any channel of a SAT>IP server is on the air: the stand-in then has one.
        /// </summary>
        public bool HasSatIp
        {
            get
            {
                lock (_cs)
                {
                    return _Streams.Exists(x => x.SatIp);
                }
            }
        }

        public Stream FindUrl(string url)
        {
            lock (_cs)
            {
                return string.IsNullOrEmpty(url) ? null : _Streams.Find(x => x.Url == url);
            }
        }

        /// <summary>
        /// The DVB channels of a transponder (a tuner finds a frequency within 1 MHz).
        /// </summary>
        public List<Stream> OnFrequency(int frequencyKHz)
        {
            lock (_cs)
            {
                return _Streams.FindAll(x => x.Url == null && Math.Abs(x.FrequencyKHz - frequencyKHz) < 1000);
            }
        }

        /// <summary>
        /// What a channel the program asks for receives: its address, or its service on its
        /// transponder.
        /// </summary>
        public Stream Find(Channel ch)
        {
            if (ch == null)
                return null;
            if (!string.IsNullOrEmpty(ch.m_Url))
                return FindUrl(ch.m_Url);
            return OnFrequency(ch.m_Frequency).Find(x => x.Sid == ch.m_ID.m_SID);
        }
    }
}
