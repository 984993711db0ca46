using System.Collections.Generic;
using System.IO;
using BaseTypes;

namespace CPC
{
    /// <summary>
    /// Localized texts by key. The text of the chosen localization comes from the host
    /// (CpcApi.Owner.CreateStreamWithLocalizationText); a key with no text stands for itself.
    /// </summary>
    public static class Loc
    {
        static Dictionary<string, string> _Strings = null;
        static LanguageID _LanguageID = LanguageID.Default();
        static readonly object _Lock = new object();

        /// <summary>
        /// The localization chosen in the options ("" for the default one).
        /// </summary>
        public static string CurrentSelectedLocalization
        {
            get { return UIOptions.Localization ?? ""; }
        }

        /// <summary>
        /// The language of the loaded localization (for audio and guide defaults).
        /// </summary>
        public static LanguageID DefaultLanguageID
        {
            get
            {
                EnsureLoaded();
                return _LanguageID;
            }
        }

        /// <summary>
        /// Drops the loaded texts; the next GetString loads the chosen localization again (after
        /// the user chose another one).
        /// </summary>
        public static void Reset()
        {
            lock (_Lock)
            {
                _Strings = null;
            }
        }

        /// <summary>
        /// The texts of the chosen localization; loaded once the host is there (before that no
        /// text is known and nothing is kept).
        /// </summary>
        static Dictionary<string, string> EnsureLoaded()
        {
            lock (_Lock)
            {
                if (_Strings != null)
                    return _Strings;
                Dictionary<string, string> d = new Dictionary<string, string>();
                if (CpcApi.Owner == null)
                    return d;
                _LanguageID = LanguageID.Default();
                using (Stream s = CpcApi.Owner.CreateStreamWithLocalizationText(CurrentSelectedLocalization))
                {
                    if (s != null)
                        Load(s, d, ref _LanguageID);
                }
                _Strings = d;
                return d;
            }
        }

        /// <summary>
        /// Reads a localization text into d and sets the language it is written in.
        /// </summary>
        static void Load(Stream s, Dictionary<string, string> d, ref LanguageID lng)
        {
            // One "key=text" a line; ";" and "//" start comments; "\n" in a text is a line break.
            // A "LanguageID=xx" line (two-letter code) names the language the texts are written in.
            bool langSet = false;
            using (StreamReader sr = new StreamReader(s, System.Text.Encoding.UTF8, true))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string t = line.Trim();
                    if (t.Length == 0 || t.StartsWith(";") || t.StartsWith("//"))
                        continue;
                    int i = t.IndexOf('=');
                    if (i <= 0)
                        continue;
                    string key = t.Substring(0, i).Trim();
                    string text = t.Substring(i + 1).Trim().Replace("\\n", "\n");
                    if (key.Length == 0)
                        continue;
                    if (key == "LanguageID" && !langSet)
                    {
                        LanguageID id = LanguageID.From2Chars(text);
                        if (id.UIntValue != 0)
                        {
                            lng = id;
                            langSet = true;
                            continue;
                        }
                    }
                    d[key] = text;
                }
            }
            if (!langSet)
            {
                // Without a header the name tells the language ("German.txt"); the default
                // localization is English.
                string name = Path.GetFileNameWithoutExtension(CurrentSelectedLocalization);
                LanguageID id = new LanguageID();
                id.SetFromLanguageName(string.IsNullOrEmpty(name) ? "English" : name);
                if (id.UIntValue != 0)
                    lng = id;
            }
        }

        public static string GetString(string key)
        {
            if (key == null)
                return "";
            string v;
            if (EnsureLoaded().TryGetValue(key, out v) && v != null)
                return v;
            return key;
        }

        /// <summary>
        /// A text that names the application: the vendor's name in it is replaced by the name of
        /// this edition.
        /// </summary>
        public static string GetStringApp(string key)
        {
            string s = GetString(key);
            string app = Customization.Manager.OrigenalAppName;
            if (!string.IsNullOrEmpty(app))
                s = s.Replace("GarroDor", app);
            return s;
        }

        /// <summary>
        /// The localized text of a text that may be a key; the text itself when there is none.
        /// </summary>
        public static string GetStringOrOregenal(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return GetString(text);
        }

        /// <summary>
        /// The hint under the M3U list URL field.
        /// </summary>
        public static string GetM3uLinkHint()
        {
            return GetString("M3uLinkHint");
        }

        /// <summary>
        /// The hint under the VOD list URL field.
        /// </summary>
        public static string GetVodLinkHint()
        {
            return GetString("VodLinkHint");
        }
    }
}
