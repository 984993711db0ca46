using System.Collections.Generic;
using System.Text;

namespace CPC.Engines
{
    /// <summary>
    /// A DirectShow filter chosen for one role in the Windows graph (a decoder, a renderer, the
    /// demultiplexer); ID is the chosen filter, empty for the automatic choice. The choices are
    /// kept in the [WinCodecs] section of the options ini file.
    /// </summary>
    public class WinCodec
    {
        public string Type;
        public string ID = "";

        public WinCodec(string type)
        {
            Type = type;
        }

        const string Section = "WinCodecs";

        public static WinCodec VideoH264 = new WinCodec("vh264");
        public static WinCodec VideoH265 = new WinCodec("vh265");
        public static WinCodec VideoMPEG2 = new WinCodec("vmpeg2");
        public static WinCodec VideoRenderer = new WinCodec("vrend");
        public static WinCodec AudioAAC = new WinCodec("aaac");
        public static WinCodec AudioMPG = new WinCodec("ampg");
        public static WinCodec AudioAC3 = new WinCodec("aac3");
        public static WinCodec AudioRenderer = new WinCodec("arend");
        public static WinCodec AudioAC3Renderer = new WinCodec("aac3rend");
        public static WinCodec Demultiplexor = new WinCodec("demux");

        static bool _Loaded = false;

        static List<WinCodec> All
        {
            get
            {
                List<WinCodec> l = new List<WinCodec> { VideoH264, VideoH265, VideoMPEG2, VideoRenderer, AudioAAC, AudioMPG, AudioAC3, AudioRenderer, AudioAC3Renderer, Demultiplexor };
                if (!_Loaded && EnginesSettings._Ini != null)
                {
                    _Loaded = true;
                    foreach (WinCodec c in l)
                        c.ID = EnginesSettings._Ini.ReadString(Section, c.Type, "");
                }
                return l;
            }
        }

        /// <summary>
        /// The choices for the engine: "type=id" joined by "||".
        /// </summary>
        public static string GetCodecsString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (WinCodec c in All)
            {
                if (sb.Length > 0)
                    sb.Append("||");
                sb.Append(c.Type + "=" + (c.ID ?? ""));
            }
            return sb.ToString();
        }

        public static void Save()
        {
            if (EnginesSettings._Ini == null)
                return;
            foreach (WinCodec c in All)
                EnginesSettings._Ini.WriteString(Section, c.Type, c.ID ?? "");
        }
    }
}
