using System.Collections.Generic;
using System.Text;
using BaseTypes;
using CPC.Customization;

namespace CPC.Engines.ProgEngine
{
    /// <summary>
    /// The playback way of every class of video, with the edition's defaults, kept in the options
    /// ini file and sent to the engine with the codec settings.
    /// </summary>
    public class PlaybackWays
    {
        public static PlaybackWays _m = new PlaybackWays();

        List<PlaybackWay> _List = null;

        List<PlaybackWay> List
        {
            get
            {
                if (_List == null)
                {
                    BaseCustom c = Manager.Current;
                    List<PlaybackWay> l = new List<PlaybackWay>();
                    l.Add(new PlaybackWay(EChannelCodecClass.Mpeg2, c.GetDefault_PlaybackWay_Mpeg2()));
                    l.Add(new PlaybackWay(EChannelCodecClass.H264_Low, c.GetDefault_PlaybackWay_H264Low()));
                    l.Add(new PlaybackWay(EChannelCodecClass.H264_1080, c.GetDefault_PlaybackWay_H264HiRes()));
                    l.Add(new PlaybackWay(EChannelCodecClass.H265, c.GetDefault_PlaybackWay_H265()));
                    if (EnginesSettings._Ini != null)
                    {
                        foreach (PlaybackWay w in l)
                            w.Load(EnginesSettings._Ini);
                    }
                    _List = l;
                }
                return _List;
            }
        }

        /// <summary>
        /// The way of that class of video; null for EChannelCodecClass.None.
        /// </summary>
        public PlaybackWay Find(EChannelCodecClass id)
        {
            foreach (PlaybackWay w in List)
            {
                if (w.ID == id)
                    return w;
            }
            return null;
        }

        public void Save()
        {
            foreach (PlaybackWay w in List)
                w.Save(EnginesSettings._Ini);
        }

        /// <summary>
        /// Appends "||pw{class number}={way}" and, for MediaCodec, "||pwc{class number}={codec}"
        /// to the engine's codec settings.
        /// </summary>
        public void AddStringToEngine(StringBuilder sb)
        {
            foreach (PlaybackWay w in List)
            {
                sb.Append("||pw" + ((int)w.ID).ToString() + "=" + ((int)w.Way).ToString());
                if (w.Way == PlaybackWay.EWay.MediaCodec && !string.IsNullOrEmpty(w.CodecName))
                    sb.Append("||pwc" + ((int)w.ID).ToString() + "=" + w.CodecName);
            }
        }

        /// <summary>
        /// The class of video the engine reports for the current stream; None when it is not
        /// known.
        /// </summary>
        public static EChannelCodecClass GetCodecTypeByVideoType(EVideoFormatType t)
        {
            switch (t)
            {
                case EVideoFormatType.MPEG2:
                    return EChannelCodecClass.Mpeg2;
            }
            return EChannelCodecClass.None;
        }
    }
}
