using System;
using System.Collections.Generic;
using System.Text;

namespace Tools
{
    /// <summary>
    /// Names of record files made from a format with placeholders: %channel% (channel caption),
    /// %event% (programme title), %date% (yyyy-MM-dd), %time% (HH-mm-ss). Examples are the formats
    /// the options offer, the first being the default (UIOptions.RecordFormat).
    /// </summary>
    public class RecordFileNameGenerator
    {
        public static RecordFileNameGenerator _m = new RecordFileNameGenerator();

        public List<string> Examples = new List<string>
        {
            "%channel% %date% %time%",
            "%channel%",
            "%event% %channel% %date%",
            "%date% %time% %channel%",
        };

        /// <summary>
        /// The file name (without folder and extension) for a record of channelCaption starting at
        /// localStart; characters not allowed in file names become '_'.
        /// </summary>
        public string Generate(string format, string channelCaption, string eventName, DateTime localStart)
        {
            if (string.IsNullOrEmpty(format))
                format = Examples[0];
            string s = format
                .Replace("%channel%", channelCaption ?? "")
                .Replace("%event%", eventName ?? "")
                .Replace("%date%", localStart.ToString("yyyy-MM-dd"))
                .Replace("%time%", localStart.ToString("HH-mm-ss"));
            StringBuilder sb = new StringBuilder(s.Length);
            char[] bad = System.IO.Path.GetInvalidFileNameChars();
            foreach (char c in s)
                sb.Append(Array.IndexOf(bad, c) >= 0 ? '_' : c);
            string r = sb.ToString().Trim();
            return r.Length == 0 ? "record" : r;
        }
    }
}
