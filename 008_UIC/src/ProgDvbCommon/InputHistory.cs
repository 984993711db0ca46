using System.Collections.Generic;

namespace ProgDvbCommon
{
    /// <summary>
    /// The texts typed into the URL fields before, per field kind, newest first; kept in the
    /// [InputHistory] section of the options ini file.
    /// </summary>
    public class InputHistory
    {
        public static InputHistory _m = new InputHistory();

        public const int MAX_ITEMS = 10;

        public enum Aliases
        {
            GuideUrl,
            M3uUrl,
            VodListUrl,
            QuickLine
        }

        const string Section = "InputHistory";

        public List<string> GetHistory(Aliases alias)
        {
            List<string> res = new List<string>();
            Tools.NetIniFile ini = CPC.UIOptions.Ini;
            for (int i = 0; i < MAX_ITEMS; i++)
            {
                string s = ini.ReadString(Section, alias.ToString() + i.ToString(), "");
                if (!string.IsNullOrEmpty(s))
                    res.Add(s);
            }
            return res;
        }

        /// <summary>
        /// Puts the text on top of that history (an older copy of it is dropped).
        /// </summary>
        public void AddHistory(Aliases alias, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            List<string> l = GetHistory(alias);
            l.Remove(text);
            l.Insert(0, text);
            Tools.NetIniFile ini = CPC.UIOptions.Ini;
            for (int i = 0; i < MAX_ITEMS; i++)
                ini.WriteString(Section, alias.ToString() + i.ToString(), i < l.Count ? l[i] : "");
        }
    }
}
