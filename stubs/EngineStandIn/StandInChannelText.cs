// Stands in for the native playback engine: its side of the channel text. The program writes a
// channel to the engine with the device, transponder and modulation fields (dev, tri, dvb, s2e)
// in hex (JniTextConvertor.JniFromChannel) and reads the engine's channels with those fields in
// decimal (JniTextConvertor.JniToChannel), so the engine reads hex and answers in decimal.
using System;
using System.Collections.Generic;
using System.Globalization;
using BaseTypes;
using UIC.Engines.ProgEngine;

namespace EngineStandIn
{
    public static class StandInChannelText
    {
        static readonly string[] HexFields = { "dev", "tri", "dvb", "s2e" };

        /// <summary>
        /// The fields from hex to decimal.
        /// </summary>
        static string Convert(string text)
        {
            List<string> fields = JniTextConvertor.MySplit(text ?? "");
            for (int i = 0; i < fields.Count; i++)
            {
                string f = fields[i];
                if (f.Length < 3 || Array.IndexOf(HexFields, f.Substring(0, 3)) < 0)
                    continue;
                ulong v;
                if (ulong.TryParse(f.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                    fields[i] = f.Substring(0, 3) + v.ToString(CultureInfo.InvariantCulture);
            }
            return string.Join("||", fields);
        }

        /// <summary>
        /// A channel as the program sent it to the engine.
        /// </summary>
        public static Channel Read(string programText)
        {
            return string.IsNullOrEmpty(programText) ? null : JniTextConvertor.JniToChannel(Convert(programText));
        }

        /// <summary>
        /// A channel in the engine's answer form.
        /// </summary>
        public static string Write(Channel ch)
        {
            return Convert(JniTextConvertor.JniFromChannel(ch));
        }
    }
}
