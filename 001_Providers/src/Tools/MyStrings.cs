/*
 * Parsing, formatting and text-inspection helpers. The integer parsers read leading digits and
 * stop at the first other character instead of throwing, and the size formatters group digits by
 * thousands. SafeDateTimeNow returns local time through a fallback that caches the offset in two
 * static fields. The right-to-left checks combine a language flag with a scan of the text against
 * a fixed table of character ranges.
 */
using System;
using System.Text;
using BaseTypes;

namespace Tools
{
    public class MyStrings
    {

        /// <summary>
        /// Decodes sr from Base64 and then as UTF-8 text. lastTime is a sticky flag shared across
        /// calls: once decoding fails it becomes 1, and every later call with the same variable
        /// returns the input unchanged without trying again. A successful decode sets it to -1.
        /// </summary>
        public static string GetBase64OfString(string sr, ref int lastTime)
        {
            string result = "";
            if (lastTime == 1)
            {
                result = sr;
            }
            else
                try
                {
                    result = Encoding.UTF8.GetString(Convert.FromBase64String(sr));
                    lastTime = -1;
                }
                catch
                {
                    result = sr;
                    lastTime = 1;
                }
            return result;
        }

        /// <summary>
        /// Reads an optional leading sign, then digits, and stops at the first other character. For
        /// example, "-12ab" gives -12, and "abc" or "" give 0. A sign anywhere but the first
        /// position ends the number.
        /// </summary>
        public static int SafeToInt(string s)
        {
            int result = 0;
            int sign = 1;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (i == 0 && ch == '+')
                    sign = 1;
                else if (i == 0 && ch == '-')
                    sign = -1;
                else if (ch >= '0' && ch <= '9')
                {
                    result = (result * 10) + (ch - '0');
                }
                else
                    break;
            }
            return result * sign;
        }

        /// <summary>
        /// Uses the same leading-digit rule as SafeToUInt32, with no sign accepted. The digits are
        /// accumulated in a uint and then cast to ushort.
        /// </summary>
        public static ushort SafeToUInt16(string s)
        {
            uint result = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch >= '0' && ch <= '9')
                {
                    result = (result * 10) + (uint)(ch - '0');
                }
                else
                    break;
            }
            return (ushort)result;
        }

        public static uint SafeToUInt32(string s)
        {
            uint result = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch >= '0' && ch <= '9')
                {
                    result = (result*10) + (uint)(ch - '0');
                }
                else
                    break;
            }
            return result;
        }
    
        /// <summary>
        /// Parses with the current culture's number format and returns 0 when parsing fails.
        /// </summary>
        public static double SafeToDouble1(string s)
        {
            double result = 0;
            double.TryParse(s, out result);
            return result;
        }

        /// <summary>
        /// Parses a decimal as a fixed-point integer scaled by 10^pow. Both '.' and ',' act as the
        /// decimal separator, and dotPos counts the digits after it. Example: "12.345" with pow 2
        /// reads 12345 with dotPos 3, divides by 10 and truncates to 1234. "1,5" with pow 3 reads
        /// 15 with dotPos 1 and multiplies by 100 to give 1500.
        /// </summary>
        public static int SafeToDouble2(string s, int pow)
        {
            int result = 0;
            int sign = 1;
            int dotPos = -1;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (i == 0 && ch == '-')
                    sign = -1;
                else if ((ch == '.') || (ch == ','))
                    dotPos = 0;
                else if (ch >= '0' && ch <= '9')
                {
                    result = (result * 10) + (ch - '0');
                    if (dotPos >= 0)
                        dotPos++;
                }
                else
                    break;
            }
            // With no separator the number is an integer, so it has no fraction digits.
            if (dotPos < 0)
                dotPos = 0;
            if (dotPos > pow)
            {
                result = (int)(((double)result) / Math.Pow(10, dotPos - pow));
            }
            else
            {
                result = (int)(result * Math.Pow(10, pow - dotPos));
            }

            return result * sign;
        }
        /// <summary>
        /// Shortens str to characterCount and ends it with a single ellipsis character. Counts
        /// under 5 just cut, with no ellipsis, and strings of at most characterCount - 3 are
        /// returned unchanged. Otherwise the cut is at the last space within the first
        /// characterCount - 3 characters if that space lies beyond index characterCount - 10, else
        /// at characterCount - 3. Example: count 20 with a space at index 14 keeps 14 characters
        /// plus the ellipsis.
        /// </summary>
        public static string LimitWithElipsesOnWordBoundary(string str, int characterCount)
        {
            if (characterCount < 5)
                return str.Length <= characterCount ? str : str.Substring(0, characterCount);
            if (str.Length <= characterCount - 3)
                return str;

            int lastSPace = str.Substring(0, characterCount - 3).LastIndexOf(' ');

            if (lastSPace > 0 && lastSPace > characterCount - 10)
            {
                return str.Substring(0, lastSPace) + "…";
            }
            else
            {
                return str.Substring(0, characterCount - 3) + "…";  
            }

        }
        public static string ReplaceTechChars(string st)
        {
            return st.Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
        }
        /// <summary>
        /// Writes a number in space-separated groups of three digits, starting from the billions
        /// group. Leading zero groups are skipped and later groups are zero-padded. Example:
        /// 1234567 gives "1 234 567" and 1000 gives "1 000". Zero prints as "0" because the units
        /// group is always written.
        /// </summary>
        public static string MyInt64SizeToString(Int64 size)
        {
            bool somepr = false;
            string result = "";
            for (Int64 pof = 1000000000L; pof > 0; pof /= 1000)
            {

                int b = (int)((size / pof) % 1000);
                if (somepr)
                {
                    result += string.Format("{0:000} ", b);
                }
                else
                {
                    if (b > 0 || pof == 1)
                    {
                        somepr = true;
                        result = b.ToString() + " ";
                    }
                }
            }

            // Removes the trailing space left after the last group.
            return result.Substring(0,result.Length-1);

        }
        /// <summary>
        /// Formats a byte count as whole MiB plus one or two fraction digits, chosen by the size in
        /// KiB (rembyte). Example: 1572864 bytes is 1536 KiB, that is 1 MiB with 512 KiB left over,
        /// so the result is "1.5". 51200 bytes is 50 KiB and gives "0.05". Exact multiples of 1024
        /// KiB get no fraction.
        /// </summary>
        public static string Int64SizeToMBytesString(Int64 size)
        {
            Int64 rembyte = size >> 10;
            string result = MyInt64SizeToString(size >> 20);
            if (rembyte % 1024 > 0)
            {
                if (rembyte < 100)
                {
                    result += ".0" + ((rembyte % 1024) / 10);
                }
                else if (rembyte < 1000)
                {
                    result += "." + ((rembyte % 1024) / 10);
                }
                else
                    result += "." + ((rembyte % 1024) / 100);
            }

            return result;

        }


        /// <summary>
        /// Reverses HideSpecialCharsToText by turning &lt;BR&gt; markers back into CRLF.
        /// </summary>
        public static string ReturnSpecialCharsToText(string s)
        {
            string result = s.Replace("<BR>", "\r\n");
            return result;
        }

        public static string HideSpecialCharsToText(string s)
        {
            string result = s.Replace("\r\n", "<BR>");
            return result;
        }

        /// <summary>
        /// Only whole hours are shown. For example, +05:30 gives "+05", -03:00 gives "-03" because
        /// the minus comes from the number format, and zero gives "0".
        /// </summary>
        public static string TimeZoneString(TimeSpan tz)
        {
            if (tz == TimeSpan.Zero)
                return "0";
            if (tz < TimeSpan.Zero)
                return "" + string.Format("{0:d2}", tz.Hours);
            return "+" + string.Format("{0:d2}", tz.Hours);
        }

        static TimeSpan _TimeZone = TimeSpan.FromHours(0);
        static bool _TimeZone_NotInited = true;

        /// <summary>
        /// When DateTime.Now throws, falls back to UTC plus the local base offset. The offset is
        /// read once and stays zero if that read also fails. Being the base offset, it does not
        /// include daylight saving.
        /// </summary>
        public static DateTime SafeDateTimeNow()
        {
            DateTime time;
            try
            {
                time = DateTime.Now;
            }
            catch
            {
                time = DateTime.UtcNow;
                if (_TimeZone_NotInited)
                {
                    try
                    {
                        _TimeZone = TimeZoneInfo.Local.BaseUtcOffset;
                    }
                    catch
                    {
                    }
                    _TimeZone_NotInited = false;
                }
                time += _TimeZone;
            }
            return time;
        }

        /// <summary>
        /// A right-to-left language gives true without looking at the text. Only an unknown
        /// language falls back to scanning s, and any other language gives false.
        /// </summary>
        public static bool IsRTLPresent(string s, LanguageID lng)
        {
            if (lng.IsRTL())
                return true;
            if (lng.IsUnknowLanguage())
                return IsRTLPresent( s);
            return false;
        }

        /// <summary>
        /// Returns true at the first character inside any listed range. Characters below the first
        /// range are skipped at once, and the upper branch skips everything below U+FB1D except
        /// U+200F.
        /// </summary>
        public static bool IsRTLPresent(string s)
        {
            if (s == null)
                return false;
            string slow = s;
            foreach (char c in slow)
            {
                if (c < '\u05be')
                    continue;
                if (c <= '\u085e')
                {
                    if (c == '\u05be')
                        return true;
                    if (c == '\u05c0')
                        return true;
                    if (c == '\u05c3')
                        return true;
                    if (c == '\u05c6')
                        return true;
                    if (c >= '\u05d0' && c <= '\u05ea')
                        return true;
                    if (c >= '\u05f0' && c <= '\u05f4')
                        return true;
                    if (c == '\u0608')
                        return true;
                    if (c == '\u060b')
                        return true;
                    if (c == '\u060d')
                        return true;
                    if (c == '\u061b')
                        return true;
                    if (c >= '\u061e' && c <= '\u064a')
                        return true;
                    if (c >= '\u066d' && c <= '\u066f')
                        return true;
                    if (c >= '\u0671' && c <= '\u06d5')
                        return true;
                    if (c >= '\u06e5' && c <= '\u06e6')
                        return true;
                    if (c >= '\u06ee' && c <= '\u06ef')
                        return true;
                    if (c >= '\u06fa' && c <= '\u070d')
                        return true;
                    if (c == '\u0710')
                        return true;
                    if (c >= '\u0712' && c <= '\u072f')
                        return true;
                    if (c >= '\u074d' && c <= '\u07a5')
                        return true;
                    if (c == '\u07b1')
                        return true;
                    if (c >= '\u07c0' && c <= '\u07ea')
                        return true;
                    if (c >= '\u07f4' && c <= '\u07f5')
                        return true;
                    if (c == '\u07fa')
                        return true;
                    if (c >= '\u0800' && c <= '\u0815')
                        return true;
                    if (c == '\u081a')
                        return true;
                    if (c == '\u0824')
                        return true;
                    if (c == '\u0828')
                        return true;
                    if (c >= '\u0830' && c <= '\u083e')
                        return true;
                    if (c >= '\u0840' && c <= '\u0858')
                        return true;
                    if (c == '\u085e')
                        return true;
                }
                else
                {
                    if (c == '\u200f')
                        return true;
                    if (c < '\ufb1d')
                        continue;
                    if (c == '\ufb1d')
                        return true;
                    if (c >= '\ufb1f' && c <= '\ufb28')
                        return true;
                    if (c >= '\ufb2a' && c <= '\ufb36')
                        return true;
                    if (c >= '\ufb38' && c <= '\ufb3c')
                        return true;
                    if (c == '\ufb3e')
                        return true;
                    if (c >= '\ufb40' && c <= '\ufb41')
                        return true;
                    if (c >= '\ufb43' && c <= '\ufb44')
                        return true;
                    if (c >= '\ufb46' && c <= '\ufbc1')
                        return true;
                    if (c >= '\ufbd3' && c <= '\ufd3d')
                        return true;
                    if (c >= '\ufd50' && c <= '\ufd8f')
                        return true;
                    if (c >= '\ufd92' && c <= '\ufdc7')
                        return true;
                    if (c >= '\ufdf0' && c <= '\ufdfc')
                        return true;
                    if (c >= '\ufe70' && c <= '\ufe74')
                        return true;
                    if (c >= '\ufe76' && c <= '\ufefc')
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// div 100 gives two fraction digits and any other div gives three. For example, 123 with
        /// 100 gives "1.23", and 1234 with 1000 gives "1.234".
        /// </summary>
        public static string VersionAsString(int version, int div)
        {
            if (div == 100)
            {
                return string.Format("{0}.{1}{2}", (version / 100), (version % 100) / 10, (version % 10));
            }
            else
            {
                return string.Format("{0}.{1}{2}{3}", (version / 1000), (version % 1000)/100, (version % 100)/10, (version % 10));
            }
        }

        /// <summary>
        /// Accepts only strings over 50 characters, so both prefix Substring calls stay in range,
        /// that start with a JPEG or PNG data-URI prefix. Returns the decoded bytes, or null
        /// otherwise. An invalid Base64 payload throws from Convert.FromBase64String, since nothing
        /// here catches it.
        /// </summary>
        public static byte[] TryGetImageFromStringBase64(string text)
        {
            if (text != null && text.Length > 50)
            {
                string base64 = null;
                if (text.Substring(0, "data:image/jpeg;base64,".Length) == "data:image/jpeg;base64,")
                    base64 = text.Substring("data:image/jpeg;base64,".Length);
                if (text.Substring(0, "data:image/png;base64,".Length) == "data:image/png;base64,")
                    base64 = text.Substring("data:image/png;base64,".Length);
                if (base64 != null)
                {
                    byte[] imageBytes = Convert.FromBase64String(base64);
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        return imageBytes;
                    }
                }
            }
            return null;
        }

    }
}
