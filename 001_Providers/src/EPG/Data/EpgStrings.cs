using System;
using System.Net;

namespace EPG.Data
{
    /// <summary>
    /// Text conversions for guide import and export.
    /// </summary>
    public class EpgStrings
    {
        /// <summary>
        /// Decodes HTML/XML character references ("&amp;amp;", "&amp;#1055;" ...) of imported text;
        /// null gives "".
        /// </summary>
        public static string FromWeb(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";
            return WebUtility.HtmlDecode(s);
        }

        /// <summary>
        /// Escapes text for HTML and XML output; null gives "".
        /// </summary>
        public static string ToWeb(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";
            return WebUtility.HtmlEncode(s);
        }

        /// <summary>
        /// XMLTV time: "yyyyMMddHHmmss +hhmm" with the offset of the local time zone, e.g.
        /// "20240131203000 +0100".
        /// </summary>
        public static string XmltTV_DateTime2String(DateTime t)
        {
            TimeSpan off = t.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(t);
            string sign = off < TimeSpan.Zero ? "-" : "+";
            off = off.Duration();
            return string.Format("{0} {1}{2:00}{3:00}", t.ToString("yyyyMMddHHmmss"), sign, off.Hours, off.Minutes);
        }
    }
}
