using System.Collections.Generic;
using BaseTypes;

namespace Tools
{
    /// <summary>
    /// Helpers for internet channels, which have no real PIDs.
    /// </summary>
    public class ItvFunctions
    {
        public const ushort FAKE_VIDEO_PID = 100;
        public const ushort FAKE_AUDIO_PID = 101;

        /// <summary>
        /// Gives an internet channel the PIDs the engine expects from a stream: a video PID for
        /// TV (none for radio) and one audio stream.
        /// </summary>
        public static void SetChannelFakeAudioVideoPids(Channel ch, bool isTV)
        {
            ch.m_VideoPID = isTV ? FAKE_VIDEO_PID : (ushort)0;
            ch.m_PCR_PID = isTV ? FAKE_VIDEO_PID : FAKE_AUDIO_PID;
            ch.m_LngStreams = new ChannelLngStream[1];
            ch.m_LngStreams[0].m_StreamType = isTV ? EStreamTypes.AudioMPEG2 : EStreamTypes.MPEG1_LAYER3;
            ch.m_LngStreams[0].m_Pid = FAKE_AUDIO_PID;
        }

        /// <summary>
        /// Makes the IDs of the channels unique: a channel whose ID equals an earlier one gets the
        /// next free SID. Channels of other devices than devID are left alone.
        /// </summary>
        public static void UpdateOnlyUniqChannelID(DeviceID devID, List<Channel> list)
        {
            HashSet<string> used = new HashSet<string>();
            foreach (Channel ch in list)
            {
                if (ch.m_ID.m_DevID.Compare(devID) != 0)
                    continue;
                int guard = 0;
                while (!used.Add(ch.m_ID.GetAsString()) && guard++ < 0x10000)
                {
                    ch.m_ID.m_SID = (ushort)(ch.m_ID.m_SID + 1);
                }
            }
        }
    }
}
