/*
 * Reports input traffic for a source: per-PID sockets with their type, byte count and the streams
 * fed from them, raw TS sockets before and after, and counters for audio, video, channel, dropped
 * and total traffic.
 */
using System.Collections.Generic;

namespace BaseEngine
{
    public class InputTrafficInformation
    {
        public class Socket
        {
            public enum EType
            {
                /// <summary>
                /// Because None is -1, the remaining members count up from 0: Packet184 is 0 and
                /// RawTS is 5.
                /// </summary>
                None = -1,
                Packet184,
                Packet920,
                PSISection,
                PESSection,
                TS,
                RawTS,
            }
            public class Stream
            {
                public int m_UniqID;
                public Socket.EType m_Type;// Stream Type
                public string m_Caption;
            }

            public int m_Pid;
            public EType m_Type;
            public long m_TraficCount;
            public List<Stream> m_Streams;
        }


        public int m_MaxFilterCount;
        public List<Socket> m_Sockets;
        public Socket m_RawTs_Before;
        public Socket m_RawTs_After;

        public long m_AudioTraffic;
        public long m_VideoTraffic;
        public long m_ChannelTraffic;
        public long m_DroppedChannelTraffic;
        public long m_TotalTraffic;
        public string m_TransportType;
        public bool m_bHtmlSource;


        /// <summary>
        /// These static arrays are shared by every instance and stay null until some code assigns
        /// them.
        /// </summary>
        public static bool[] m_Pids_Crypted;
        public static long[] m_Pids_TrafficCounter;
    }
}
