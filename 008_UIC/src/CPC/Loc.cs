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

        static void EnsureLoaded()
        {
            lock (_Lock)
            {
                if (_Strings != null)
                    return;
                Dictionary<string, string> d = new Dictionary<string, string>();
                if (CpcApi.Owner != null)
                {
                    using (Stream s = CpcApi.Owner.CreateStreamWithLocalizationText(CurrentSelectedLocalization))
                    {
                        if (s != null)
                            Load(s, d, ref _LanguageID);
                    }
                }
                _Strings = d;
            }
        }

        /// <summary>
        /// Reads a localization text into d and sets the language it is written in.
        /// </summary>
        static void Load(Stream s, Dictionary<string, string> d, ref LanguageID lng)
        {
            // FILL: the text the host hands in through ICpcOwnerApi.CreateStreamWithLocalizationText
            // (the localization files of the app, "English.txt" and the like; the name is
            // UIOptions.Localization, "" for the default). Read it as UTF-8 (BOM allowed), one
            // "key=text" per line; lines starting with ";" or "//" and blank lines are skipped; the
            // key and text are trimmed; "\n" in a text stands for a line break; a later key wins.
            // A header line "Language=xx" (two-letter code) sets lng (LanguageID.From2Chars);
            // without one lng stays LanguageID.Default().
            throw new System.NotImplementedException("FILL");
        }

        public static string GetString(string key)
        {
            if (key == null)
                return "";
            EnsureLoaded();
            string v;
            if (_Strings.TryGetValue(key, out v) && v != null)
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
