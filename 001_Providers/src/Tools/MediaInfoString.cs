/*
 * Builds and reads compact stream-description strings made of '/'-separated fields, where each
 * field's first character is the key and the rest is the value. Update merges two such strings key
 * by key. Append adds a field without checking for duplicates. GetValue scans the fields left to
 * right to extract one value, and GetBitrate and SetBitrate are typed wrappers over GetValue and
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Tools
{
    //Формат строки описания потока
    //c-11.5
    //b-1854
    //s-720x576
    //l1P1
    //ts/pw/iph/vw/20180327002149
    //Каждая пара символ-< значение>, разделены с помощью /, без пробелов
    public class MediaInfoString
    {
        public const char AUDIO_CHANNELS = 'c';
        public const char BITRATE = 'b';
        public const char RESOLUTION = 's';
        public const char MARK = 'l';
        public const char TRANSPORT = 't';
        public const char PROTOCOL = 'p';
        public const char AUDIO = 'a';
        public const char VIDEO = 'v';
        public const char RATIO = 'r';
        public const char RATIO_4_3 = '3';
        public const char RATIO_16_9 = '9';
        public const char RATIO_16_10 = '0';
        public const char RATIO_11_5 = '5';

        public const string FULL_GOOGLE_TV_MARK = "le1";
        public const string EXTRACT_MARK = "lex";
        public const string TS_MARK = "lts";
        public const string HLS_MARK = "lhl";
        public const string RTMP_MARK = "lrt";

        public static string DIV = "/";
        public static char DIV_CH = '/';

        public static string Update(string _old, string _new)
        {
            if (string.IsNullOrEmpty(_old))
                return _new;
            if (string.IsNullOrEmpty(_new))
                return _old;
            string[] old = _old.Split(DIV_CH);
            string[] newa = _new.Split(DIV_CH);

            // Fields are keyed by their first character, so a later field with the same key
            // replaces an earlier one, and fields from _new are applied last and win. Example:
            // Update("c2/b100", "b200") gives a string holding c2 and b200. Empty fields from
            // doubled or trailing slashes are dropped.
            Dictionary<char, string> values = new Dictionary<char, string>();
            foreach (string s in _old.Split(DIV_CH))
            {
                if (s != "")
                    values[s[0]] = s;
            }
            foreach (string s in _new.Split(DIV_CH))
            {
                if (s != "")
                    values[s[0]] = s;
            }
            StringBuilder result = new StringBuilder();
            foreach (string s in values.Values)
            {
                if (result.Length != 0)
                    result.Append(DIV);
                result.Append(s);
            }
            return result.ToString();
        }

        public static string Append(string old, string newValue)
        {
            // Only the empty string counts as no previous content. The field is appended without
            // checking for an existing key, so GetValue later returns the first occurrence.
            if (old == "")
                return newValue;
            return old + DIV + newValue;
        }

        public static string Append(string old, char key, string newValue)
        {
            if (old == "")
                return key + newValue;
            return old + DIV + key + newValue;
        }

        public static int GetBitrate(string formatstring)
        {
            string sbr = GetValue(BITRATE, formatstring);
            // A missing bitrate and an unparsable one both give 0, because TryParse leaves br at 0
            // on failure.
            if (sbr == null)
                return 0;
            int br;
            int.TryParse(sbr, out br);
            return br;
        }

        public static string SetBitrate(string formatstring, int br)
        {
            return Update(formatstring, BITRATE + br.ToString());
        }


        public static string GetValue(char name, string formatstring)
        {
            if (string.IsNullOrEmpty(formatstring))
                return null;
            // pos points at the key character of the current field, and nextpos is the following
            // '/' or the end. Example: for "c2/s720x576" and name 's', the first pass checks 'c'
            // and moves pos to 3, and the second pass returns "720x576". Returns null when no
            // field starts with name.
            int pos = 0;
            do
            {
                int nextpos = formatstring.IndexOf(DIV_CH, pos + 1);
                if (nextpos < 0)
                    nextpos = formatstring.Length;
                if (formatstring[pos] == name)
                {
                    return formatstring.Substring(pos + 1, nextpos - pos - 1);
                }
                pos = nextpos + 1;
            } while (pos < formatstring.Length);
            return null;

        }

    }
}
