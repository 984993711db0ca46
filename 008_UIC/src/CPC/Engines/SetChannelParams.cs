using System;
using BaseTypes;
using ChList;

namespace CPC.Engines
{
    /// <summary>
    /// What Main.SetCurrentChannel is asked to do: stop, play a channel (from the list or by
    /// itself), play a URL, or play a file for the speed test; utcTime is the archive position
    /// (MinValue for live).
    /// </summary>
    public class SetChannelParams
    {
        public enum EOpeation
        {
            Stop,
            Channel,
            Url,
            SpeedTestFile
        }

        public EOpeation Opeation = EOpeation.Stop;
        public Channel Channel = null;
        /// <summary>
        /// The list node the channel was chosen from, or null.
        /// </summary>
        public Node Node = null;
        public string FileName = null;
        public DateTime utcTime = DateTime.MinValue;
        /// <summary>
        /// The channel info is shown after the switch even when the options say otherwise.
        /// </summary>
        public bool bForceShowChannelInfo = false;
        /// <summary>
        /// The engine (playback way) this playback was forced to, Unknown for the channel's own
        /// setting; cleared when the user changes the playback options.
        /// </summary>
        public BaseTypes.EChannelPlaybackModeTag ForcePlaybackWay = BaseTypes.EChannelPlaybackModeTag.Unknown;

        public bool IsPlayback
        {
            get { return Opeation != EOpeation.Stop; }
        }

        private SetChannelParams()
        {
        }

        public SetChannelParams(Node node, bool forceShowChannelInfo)
        {
            Node = node;
            Channel = node == null ? null : node.Channel;
            Opeation = Channel == null ? EOpeation.Stop : EOpeation.Channel;
            bForceShowChannelInfo = forceShowChannelInfo;
        }

        public SetChannelParams(Channel ch, bool forceShowChannelInfo)
        {
            Channel = ch;
            Opeation = ch == null ? EOpeation.Stop : EOpeation.Channel;
            bForceShowChannelInfo = forceShowChannelInfo;
        }

        public static SetChannelParams ParamsForStop()
        {
            return new SetChannelParams();
        }

        /// <summary>
        /// The channel of that ID from the channel list; a stop when the list has none.
        /// </summary>
        public static SetChannelParams ParamsForChannelID(ChannelID id, bool forceShowChannelInfo)
        {
            Channel ch = (ChList.ChannelList._m == null) ? null : ChList.ChannelList._m.FindChannel(id);
            return new SetChannelParams(ch, forceShowChannelInfo);
        }

        /// <summary>
        /// Plays any URL as a channel of its own, captioned with the URL.
        /// </summary>
        public static SetChannelParams PlaybackAnyUrl(string url)
        {
            Channel ch = new Channel();
            ch.m_Url = url;
            ch.m_Caption = url;
            ch.m_ID.SetIptvID(Providers.Devices.VirtualDevID.g_InternetTVUserDeviceID.m_ID.All, url, url, "", 0xABCD);
            SetChannelParams p = new SetChannelParams(ch, true);
            p.Opeation = EOpeation.Url;
            return p;
        }

        /// <summary>
        /// Plays a recorded file as fast as the engine can, for the speed test.
        /// </summary>
        public static SetChannelParams ForSpeedPlayback(string fname)
        {
            SetChannelParams p = new SetChannelParams();
            p.Opeation = EOpeation.SpeedTestFile;
            p.FileName = fname;
            return p;
        }

        public SetChannelParams Clone()
        {
            return (SetChannelParams)MemberwiseClone();
        }
    }
}
