/*
 * Keeps the whole INI file in memory as an ordered list of sections, each an ordered list of lines
 * that remember their raw text. Load fills that model once in the constructor. The read methods
 * look a key up in the model. WriteString edits or inserts a line and, with auto save, calls Save,
 * which rebuilds the file text only from each section's name and the raw text of its lines. The
 * section list is the lock for every reader and writer, so calls from several threads never
 * interleave on the model; the file itself is touched only in Load and Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NoPCL;

namespace Tools
{
    /// <summary>
    /// INI file of "[section]" headers and "key=value" lines, read whole when constructed.
    /// Section and key names ignore case; comment lines (';' or '#') and the order of lines are
    /// kept when the file is written back. With auto save, every write that changes a value
    /// saves the file at once; otherwise Save writes it. Like the Windows profile functions,
    /// saving never throws.
    /// </summary>
    public class NetIniFile
    {
        /// <summary>
        /// One line of a section as read or written; Raw is the exact text Save writes back, while
        /// Key and Value are the parsed form that lookups use.
        /// </summary>
        class Line
        {
            public string Key;      // null for a comment or blank line
            public string Value;
            public string Raw;
        }

        /// <summary>
        /// Holds the lines after one header; the unnamed section holds the lines before the first
        /// header, and a header that repeats an earlier name adds its lines to that earlier
        /// section.
        /// </summary>
        class Section
        {
            public string Name;
            public List<Line> Lines = new List<Line>();

            /// <summary>
            /// Linear search that ignores case and skips comment lines; with a repeated key the
            /// first one wins for both reads and writes.
            /// </summary>
            public Line Find(string key)
            {
                foreach (Line l in Lines)
                {
                    if (l.Key != null && string.Equals(l.Key, key, StringComparison.OrdinalIgnoreCase))
                        return l;
                }
                return null;
            }
        }

        /// <summary>
        /// With a null file, Load reads nothing and Save returns false, so the instance works only
        /// in memory.
        /// </summary>
        PclFile m_File;
        bool m_bAutoSave;
        /// <summary>
        /// Stays null until Load reads an existing file; then it holds the encoding the reader
        /// ended up with, and Save writes in it.
        /// </summary>
        Encoding m_Encoding;
        /// <summary>
        /// Always starts with the unnamed section; the list is also the lock object for every
        /// access to the model.
        /// </summary>
        List<Section> m_Sections = new List<Section>();

        public NetIniFile(PclFile file) : this(file, true, null)
        {
        }

        public NetIniFile(PclFile file, bool bAutoSave) : this(file, bAutoSave, null)
        {
        }

        /// <summary>
        /// A null encoding reads UTF-8 (or what a byte order mark says) and writes what was read,
        /// UTF-8 for a new file.
        /// </summary>
        public NetIniFile(PclFile file, bool bAutoSave, Encoding enc)
        {
            m_File = file;
            m_bAutoSave = bAutoSave;
            m_Encoding = enc;
            Load();
        }

        void Load()
        {
            // The unnamed section is added before anything else so a key above the first header
            // has a section to go into; Save leaves it out while it stays empty.
            Section cur = new Section();
            cur.Name = "";
            m_Sections.Add(cur);
            // A missing file is not an error: the model simply stays empty.
            if (m_File == null || !m_File.IsExists())
                return;
            // Read errors are swallowed: whatever was parsed before the failure stays in the
            // model, and AfterCloseLastStream is then skipped.
            try
            {
                using (Stream stm = m_File.OpenExistsStreamForRead())
                {
                    // Byte order mark detection is on, so a mark at the start of the file wins
                    // even over a non-null encoding passed in.
                    using (StreamReader sr = new StreamReader(stm, m_Encoding ?? new UTF8Encoding(false), true))
                    {
                        string s;
                        while ((s = sr.ReadLine()) != null)
                        {
                            string t = s.Trim();
                            // A header needs '[' first and a ']' somewhere after it, and text
                            // after the ']' is dropped. So "[Main] ; note" gives the section Main,
                            // and "[]" gives the empty name, which is the unnamed section.
                            if (t.Length > 1 && t[0] == '[' && t.IndexOf(']') > 0)
                            {
                                string name = t.Substring(1, t.IndexOf(']') - 1).Trim();
                                cur = FindSection(name);
                                if (cur == null)
                                {
                                    cur = new Section();
                                    cur.Name = name;
                                    m_Sections.Add(cur);
                                }
                                // Header lines are not stored as lines; Save writes each section's
                                // header from its name, so a repeated header is written only once.
                                continue;
                            }
                            Line l = new Line();
                            l.Raw = s;
                            // The test eq > 0 makes a line starting with '=' a non-key line; such
                            // lines, comments and blank lines keep only Raw and are written back
                            // unchanged.
                            int eq = t.IndexOf('=');
                            if (t.Length > 0 && t[0] != ';' && t[0] != '#' && eq > 0)
                            {
                                l.Key = t.Substring(0, eq).Trim();
                                // The value is trimmed before unquoting, so a = " x " reads as " x
                                // " with its spaces kept.
                                l.Value = Unquote(t.Substring(eq + 1).Trim());
                            }
                            cur.Lines.Add(l);
                        }
                        // CurrentEncoding is read after the whole file has been read, by which
                        // time byte order mark detection has run.
                        if (m_Encoding == null)
                            m_Encoding = sr.CurrentEncoding;
                    }
                }
                m_File.AfterCloseLastStream();
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Only a pair of quotes around the whole value is removed; a lone quote or inner quotes
        /// stay.
        /// </summary>
        static string Unquote(string v)
        {
            if (v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"')
                return v.Substring(1, v.Length - 2);
            return v;
        }

        /// <summary>
        /// Quotes only the values that Load would otherwise change: leading or trailing spaces
        /// would be trimmed, and outer quotes would be stripped. For example, " a" is written as ""
        /// a"", and "x" in quotes is written with a second pair of quotes, which Unquote turns back
        /// into the quoted "x".
        /// </summary>
        static string Quote(string v)
        {
            if (v.Length > 0 && (char.IsWhiteSpace(v[0]) || char.IsWhiteSpace(v[v.Length - 1])
                || (v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"')))
                return "\"" + v + "\"";
            return v;
        }

        Section FindSection(string name)
        {
            foreach (Section sec in m_Sections)
            {
                if (string.Equals(sec.Name, name, StringComparison.OrdinalIgnoreCase))
                    return sec;
            }
            return null;
        }

        Line FindLine(string section, string key)
        {
            Section sec = FindSection(section);
            return sec == null ? null : sec.Find(key);
        }

        public bool IsKeyExists(string section, string key)
        {
            lock (m_Sections)
            {
                return FindLine(section, key) != null;
            }
        }

        public string ReadString(string section, string key, string def)
        {
            lock (m_Sections)
            {
                Line l = FindLine(section, key);
                return l == null ? def : l.Value;
            }
        }

        /// <summary>
        /// Reads the leading integer of the value, as in "12 ; comment"; def when there is none.
        /// </summary>
        public int ReadInt(string section, string key, int def)
        {
            // Walks the digits by hand after an optional sign, with no skipping of leading spaces
            // (values read from the file are already trimmed). For example, "12 ; c" gives 12,
            // "+7" gives 7, and "-" or "abc" give def.
            string v = ReadString(section, key, null);
            if (v == null)
                return def;
            int i = 0;
            bool neg = false;
            if (i < v.Length && (v[i] == '-' || v[i] == '+'))
            {
                neg = v[i] == '-';
                i++;
            }
            int start = i;
            long n = 0;
            // Stopping once n passes int.MaxValue keeps the long from overflowing. "-2147483648"
            // stops at 2147483648 and negates to int.MinValue, while "99999999999" stops at
            // 9999999999 and gives def.
            while (i < v.Length && v[i] >= '0' && v[i] <= '9' && n <= int.MaxValue)
            {
                n = n * 10 + (v[i] - '0');
                i++;
            }
            if (i == start)
                return def;
            if (neg)
                n = -n;
            if (n > int.MaxValue || n < int.MinValue)
                return def;
            return (int)n;
        }

        /// <summary>
        /// "1", "true", "yes" and "on" are true, "0", "false", "no" and "off" false; anything else
        /// gives def.
        /// </summary>
        public bool ReadBool(string section, string key, bool def)
        {
            string v = ReadString(section, key, null);
            if (v == null)
                return def;
            // The value is trimmed and lower-cased first, so " Yes" counts as true.
            switch (v.Trim().ToLowerInvariant())
            {
                case "1":
                case "true":
                case "yes":
                case "on":
                    return true;
                case "0":
                case "false":
                case "no":
                case "off":
                    return false;
            }
            return def;
        }

        /// <summary>
        /// All keys of the section with their values, in file order; empty when the section is
        /// missing. For a repeated key the first value counts.
        /// </summary>
        public Dictionary<string, string> ReadSection(string section)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            lock (m_Sections)
            {
                Section sec = FindSection(section);
                if (sec != null)
                {
                    foreach (Line l in sec.Lines)
                    {
                        // ContainsKey uses the dictionary's case-sensitive default comparer, so
                        // "a=1" and a later "A=2" both appear here, while ReadString sees only the
                        // first.
                        if (l.Key != null && !res.ContainsKey(l.Key))
                            res.Add(l.Key, l.Value);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// A null value is written as an empty one.
        /// </summary>
        public void WriteString(string section, string key, string value)
        {
            if (value == null)
                value = "";
            bool changed = false;
            lock (m_Sections)
            {
                // A section that does not exist yet is appended, so its header comes last in the
                // file.
                Section sec = FindSection(section);
                if (sec == null)
                {
                    sec = new Section();
                    sec.Name = section;
                    m_Sections.Add(sec);
                }
                Line l = sec.Find(key);
                if (l == null)
                {
                    l = new Line();
                    l.Key = key;
                    // A new key goes after the section's last line but before its trailing blank
                    // lines, which keeps a blank separator in front of the next header. For
                    // example, lines ["a=1", ""] become ["a=1", "b=2", ""].
                    int pos = sec.Lines.Count;
                    while (pos > 0 && sec.Lines[pos - 1].Key == null && sec.Lines[pos - 1].Raw.Trim().Length == 0)
                        pos--;
                    sec.Lines.Insert(pos, l);
                    changed = true;
                }
                else if (l.Value != value)
                {
                    changed = true;
                }
                // An unchanged value leaves the line untouched, so its original spacing and
                // quoting survive and no save happens.
                if (changed)
                {
                    l.Value = value;
                    // Raw is rebuilt from the caller's spelling of the key, so any other text the
                    // old line had is replaced.
                    l.Raw = key + "=" + Quote(value);
                }
            }
            // Save runs outside the lock and takes the lock again itself.
            if (changed && m_bAutoSave)
                Save();
        }

        public void WriteInt(string section, string key, int value)
        {
            // Invariant culture keeps the digits plain so ReadInt can parse them back.
            WriteString(section, key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteString(section, key, value ? "1" : "0");
        }

        /// <summary>
        /// Writes the whole file; false if it could not be written.
        /// </summary>
        public bool Save()
        {
            if (m_File == null)
                return false;
            // The text is built under the lock and written after the lock is released, so readers
            // do not wait on the file write.
            StringBuilder sb = new StringBuilder();
            lock (m_Sections)
            {
                foreach (Section sec in m_Sections)
                {
                    // An empty unnamed section is skipped; when it has lines, they come first in
                    // the file, without a header.
                    if (sec.Name.Length == 0 && sec.Lines.Count == 0)
                        continue;
                    if (sec.Name.Length > 0)
                        sb.Append('[').Append(sec.Name).Append("]\r\n");
                    foreach (Line l in sec.Lines)
                        sb.Append(l.Raw).Append("\r\n");
                }
            }
            try
            {
                // IO and access errors turn into false; the model keeps its changes either way.
                m_File.WriteAllTextEnc(sb.ToString(), m_Encoding);
                return true;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return false;
        }
    }
}
