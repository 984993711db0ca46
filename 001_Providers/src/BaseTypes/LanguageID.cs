using System;
using System.Collections.Generic;

namespace BaseTypes
{
    /// <summary>
    /// Language of a stream or guide text: the three lower-case letters of its ISO 639-2 code
    /// packed as c0 * 65536 + c1 * 256 + c2, as DVB carries them; 0 is no language. Codes with a
    /// second (terminology) form are kept in the bibliographic form, so "deu" and "ger" are one
    /// language. An unknown two-letter code is kept as its two letters.
    /// </summary>
    public struct LanguageID
    {
        public uint UIntValue;

        public LanguageID(uint value)
        {
            UIntValue = value;
        }

        // ISO 639-1, ISO 639-2/B, ISO 639-2/T (when it differs), English name.
        static readonly string[,] g_Languages =
        {
            { "sq", "alb", "sqi", "Albanian" },
            { "ar", "ara", null, "Arabic" },
            { "hy", "arm", "hye", "Armenian" },
            { "az", "aze", null, "Azerbaijani" },
            { "eu", "baq", "eus", "Basque" },
            { "be", "bel", null, "Belarusian" },
            { "bn", "ben", null, "Bengali" },
            { "bs", "bos", null, "Bosnian" },
            { "bg", "bul", null, "Bulgarian" },
            { "ca", "cat", null, "Catalan" },
            { "zh", "chi", "zho", "Chinese" },
            { "hr", "hrv", null, "Croatian" },
            { "cs", "cze", "ces", "Czech" },
            { "da", "dan", null, "Danish" },
            { "dv", "div", null, "Divehi" },
            { "nl", "dut", "nld", "Dutch" },
            { "en", "eng", null, "English" },
            { "et", "est", null, "Estonian" },
            { "fi", "fin", null, "Finnish" },
            { "fr", "fre", "fra", "French" },
            { "gl", "glg", null, "Galician" },
            { "ka", "geo", "kat", "Georgian" },
            { "de", "ger", "deu", "German" },
            { "el", "gre", "ell", "Greek" },
            { "he", "heb", null, "Hebrew" },
            { "hi", "hin", null, "Hindi" },
            { "hu", "hun", null, "Hungarian" },
            { "is", "ice", "isl", "Icelandic" },
            { "id", "ind", null, "Indonesian" },
            { "ga", "gle", null, "Irish" },
            { "it", "ita", null, "Italian" },
            { "ja", "jpn", null, "Japanese" },
            { "kk", "kaz", null, "Kazakh" },
            { "ko", "kor", null, "Korean" },
            { "ku", "kur", null, "Kurdish" },
            { "ky", "kir", null, "Kyrgyz" },
            { "lv", "lav", null, "Latvian" },
            { "lt", "lit", null, "Lithuanian" },
            { "mk", "mac", "mkd", "Macedonian" },
            { "ms", "may", "msa", "Malay" },
            { "mt", "mlt", null, "Maltese" },
            { "mn", "mon", null, "Mongolian" },
            { "no", "nor", null, "Norwegian" },
            { "ps", "pus", null, "Pashto" },
            { "fa", "per", "fas", "Persian" },
            { "pl", "pol", null, "Polish" },
            { "pt", "por", null, "Portuguese" },
            { "ro", "rum", "ron", "Romanian" },
            { "ru", "rus", null, "Russian" },
            { "sr", "srp", null, "Serbian" },
            { "sd", "snd", null, "Sindhi" },
            { "sk", "slo", "slk", "Slovak" },
            { "sl", "slv", null, "Slovenian" },
            { "es", "spa", null, "Spanish" },
            { "sv", "swe", null, "Swedish" },
            { "tg", "tgk", null, "Tajik" },
            { "ta", "tam", null, "Tamil" },
            { "tt", "tat", null, "Tatar" },
            { "th", "tha", null, "Thai" },
            { "tr", "tur", null, "Turkish" },
            { "tk", "tuk", null, "Turkmen" },
            { "ug", "uig", null, "Uyghur" },
            { "uk", "ukr", null, "Ukrainian" },
            { "ur", "urd", null, "Urdu" },
            { "uz", "uzb", null, "Uzbek" },
            { "vi", "vie", null, "Vietnamese" },
            { "cy", "wel", "cym", "Welsh" },
            { "yi", "yid", null, "Yiddish" },
            { null, "syr", null, "Syriac" },
            { null, "und", null, "Undetermined" },
        };

        static readonly string[] g_RTL = { "ara", "heb", "per", "fas", "urd", "yid", "pus", "snd", "uig", "div", "syr" };

        static uint Pack(string s)
        {
            uint v = 0;
            for (int i = 0; i < 3; i++)
                v = (v << 8) | (i < s.Length ? (uint)char.ToLowerInvariant(s[i]) : 0);
            return v;
        }

        static string Unpack(uint v)
        {
            char[] c = { (char)((v >> 16) & 0xFF), (char)((v >> 8) & 0xFF), (char)(v & 0xFF) };
            int len = c[2] != 0 ? 3 : (c[1] != 0 ? 2 : (c[0] != 0 ? 1 : 0));
            return new string(c, 0, len);
        }

        static int FindRow(string code, int column)
        {
            for (int i = 0; i < g_Languages.GetLength(0); i++)
                if (g_Languages[i, column] == code)
                    return i;
            return -1;
        }

        int FindRow()
        {
            string code = Unpack(UIntValue);
            return code.Length == 3 ? FindRow(code, 1) : -1;
        }

        /// <summary>
        /// The undetermined language ("und"), used for texts that come without a language.
        /// </summary>
        public static LanguageID Default()
        {
            return new LanguageID(Pack("und"));
        }

        /// <summary>
        /// From an ISO 639-1 code such as "en"; a three-letter code is taken as ISO 639-2.
        /// </summary>
        public static LanguageID From2Chars(string s)
        {
            LanguageID id = new LanguageID();
            if (string.IsNullOrEmpty(s))
                return id;
            s = s.Trim().ToLowerInvariant();
            if (s.Length >= 3)
            {
                id.SetLanguageID3(s);
                return id;
            }
            int row = FindRow(s, 0);
            id.UIntValue = row >= 0 ? Pack(g_Languages[row, 1]) : Pack(s);
            return id;
        }

        /// <summary>
        /// From an ISO 639-2 code; shorter text gives no language.
        /// </summary>
        public void SetLanguageID3(string s)
        {
            if (s == null || s.Trim().Length < 3)
            {
                UIntValue = 0;
                return;
            }
            string code = s.Trim().Substring(0, 3).ToLowerInvariant();
            int row = FindRow(code, 2);
            UIntValue = Pack(row >= 0 ? g_Languages[row, 1] : code);
        }

        /// <summary>
        /// ISO 639-1 code, or the ISO 639-2 code when there is none, or "" for no language.
        /// </summary>
        public string GetLanguageID2()
        {
            int row = FindRow();
            if (row >= 0 && g_Languages[row, 0] != null)
                return g_Languages[row, 0];
            return Unpack(UIntValue);
        }

        public bool IsRTL()
        {
            return Array.IndexOf(g_RTL, Unpack(UIntValue)) >= 0;
        }

        public bool IsUnknowLanguage()
        {
            return UIntValue == 0 || UIntValue == Default().UIntValue;
        }

        public bool Compare(LanguageID id)
        {
            return UIntValue == id.UIntValue;
        }

        /// <summary>
        /// English name of the language. A code not in the table gives the code; no language gives
        /// "Language N" for list position index (counted from 0), or "" for a negative index.
        /// </summary>
        public string GetName(int index)
        {
            int row = FindRow();
            if (row >= 0)
                return g_Languages[row, 3];
            if (UIntValue != 0)
                return Unpack(UIntValue);
            return index >= 0 ? "Language " + (index + 1) : "";
        }

        /// <summary>
        /// Inverse of GetName for the table languages; a name not in the table gives no language.
        /// </summary>
        public void SetFromLanguageName(string name)
        {
            UIntValue = 0;
            if (string.IsNullOrEmpty(name))
                return;
            for (int i = 0; i < g_Languages.GetLength(0); i++)
            {
                if (string.Equals(g_Languages[i, 3], name.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    UIntValue = Pack(g_Languages[i, 1]);
                    return;
                }
            }
        }

        public static List<string> GetSortedLanguagesList()
        {
            List<string> list = new List<string>();
            for (int i = 0; i < g_Languages.GetLength(0); i++)
                if (g_Languages[i, 0] != null)
                    list.Add(g_Languages[i, 3]);
            list.Sort(StringComparer.OrdinalIgnoreCase);
            return list;
        }
    }
}
