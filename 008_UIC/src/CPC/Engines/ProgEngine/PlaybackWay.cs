using System.Collections.Generic;
using Tools;
using CPC.Customization;

namespace CPC.Engines.ProgEngine
{
    /// <summary>
    /// How the engine decodes one class of video (MPEG-2, H.264 low or high resolution, H.265):
    /// the way, and for MediaCodec the name of the codec.
    /// </summary>
    public class PlaybackWay
    {
        public enum EWay
        {
            MeldaTraEngine,
            OpenMAX,
            MediaCodec,
            UiSw,
            UiAccelerated
        }

        public EChannelCodecClass ID;
        public EWay Way;
        public string CodecName = "";

        const string Section = "PlaybackWays";

        public PlaybackWay(EChannelCodecClass id, EWay def)
        {
            ID = id;
            Way = def;
        }

        /// <summary>
        /// The ways the options offer for this class of video on this platform.
        /// </summary>
        public List<EWay> GetPossibilityList()
        {
            List<EWay> list = new List<EWay>();
            if (GlobalUI.IsProgDVBEnginePossible)
                list.Add(EWay.MeldaTraEngine);
            if (GlobalUI.IsOpenMAXPossible)
                list.Add(EWay.OpenMAX);
            if (GlobalUI.IsFFMpegPossible)
            {
                list.Add(EWay.UiSw);
                list.Add(EWay.UiAccelerated);
            }
            return list;
        }

        public void Load(NetIniFile ini)
        {
            Way = (EWay)ini.ReadInt(Section, ID.ToString(), (int)Way);
            CodecName = ini.ReadString(Section, ID.ToString() + "_Codec", CodecName);
        }

        public void Save(NetIniFile ini)
        {
            if (ini == null)
                return;
            ini.WriteInt(Section, ID.ToString(), (int)Way);
            ini.WriteString(Section, ID.ToString() + "_Codec", CodecName ?? "");
        }

        public override string ToString()
        {
            return ID.ToString() + ":" + Way.ToString();
        }
    }
}
