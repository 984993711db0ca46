using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Tools
{
    /// <summary>
    /// Pull reader over JSON text. Each Read moves to the next token: the start or end of an
    /// object or array, a property name, or a value. A property name comes as its own token
    /// before the value. PropertyName also holds, on a value or on the start and end of an object
    /// or array, the name of the property it belongs to; elements of an array carry the array's
    /// property name, and top-level items carry "". PropertyName is the name as written between
    /// the quotes, escapes included, while Value is unescaped. Unquoted values (numbers, true,
    /// false, null) come as NotString with their text as Value. Reading stops after the first
    /// complete top-level value, so trailing text such as ";" is ignored. Text that is not JSON
    /// gives one Undefined token, after which Read returns false.
    /// </summary>
    public class JsonReader
    {
        public enum EToken
        {
            Undefined,
            StartObject,
            EndObject,
            StartArray,
            EndArray,
            PropertyName,
            String,
            NotString,
            Number = NotString,
        }

        enum EState
        {
            ValueOrEnd,     // after '[' or at the top level
            Value,          // after ':' or ',' in an array
            KeyOrEnd,       // after '{' or ','
            CommaOrEnd,     // after a value inside an object or array
        }

        class Frame
        {
            public bool IsArray;
            public string Name;
            public string Key = "";
            public EState State;
        }

        string m_Text;
        int m_Pos = 0;
        bool m_bEnd = false;
        List<Frame> m_Stack = new List<Frame>();

        EToken m_Token = EToken.Undefined;
        string m_PropertyName = "";
        string m_Value = "";

        public JsonReader(string text)
        {
            m_Text = text ?? "";
            if (m_Text.Length > 0 && m_Text[0] == '\uFEFF')
                m_Pos = 1;
        }

        public EToken Token { get { return m_Token; } }
        public string PropertyName { get { return m_PropertyName; } }
        public string Value { get { return m_Value; } }

        public bool Read()
        {
            if (m_bEnd)
                return false;
            try
            {
                return ReadToken();
            }
            catch (FormatException)
            {
                return SetUndefined();
            }
        }

        bool SetUndefined()
        {
            m_bEnd = true;
            m_Token = EToken.Undefined;
            m_Value = "";
            return true;
        }

        bool ReadToken()
        {
            SkipSpaces();
            Frame top = m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1] : null;
            if (m_Pos >= m_Text.Length)
            {
                m_bEnd = true;
                if (top != null)
                    return SetUndefined();
                return false;
            }
            char c = m_Text[m_Pos];
            if (top == null)
                return ReadValue(null, "");

            if (top.State == EState.CommaOrEnd)
            {
                if (c == ',')
                {
                    m_Pos++;
                    top.State = top.IsArray ? EState.Value : EState.KeyOrEnd;
                    return ReadToken();
                }
                if (c == (top.IsArray ? ']' : '}'))
                    return EndContainer(top);
                throw new FormatException();
            }

            if (top.IsArray)
            {
                if (c == ']')
                    return EndContainer(top);
                top.State = EState.CommaOrEnd;
                return ReadValue(top, top.Name);
            }

            if (top.State == EState.KeyOrEnd)
            {
                if (c == '}')
                    return EndContainer(top);
                if (c != '"')
                    throw new FormatException();
                int start = m_Pos + 1;
                string key = ReadString();
                top.Key = m_Text.Substring(start, m_Pos - 1 - start);
                SkipSpaces();
                if (m_Pos >= m_Text.Length || m_Text[m_Pos] != ':')
                    throw new FormatException();
                m_Pos++;
                top.State = EState.Value;
                m_Token = EToken.PropertyName;
                m_PropertyName = top.Key;
                m_Value = key;
                return true;
            }

            top.State = EState.CommaOrEnd;
            return ReadValue(top, top.Key);
        }

        bool EndContainer(Frame top)
        {
            m_Pos++;
            m_Stack.RemoveAt(m_Stack.Count - 1);
            m_Token = top.IsArray ? EToken.EndArray : EToken.EndObject;
            m_PropertyName = top.Name;
            m_Value = "";
            if (m_Stack.Count == 0)
                m_bEnd = true;
            return true;
        }

        bool ReadValue(Frame parent, string name)
        {
            char c = m_Text[m_Pos];
            m_PropertyName = name;
            m_Value = "";
            if (c == '{' || c == '[')
            {
                m_Pos++;
                Frame f = new Frame();
                f.IsArray = c == '[';
                f.Name = name;
                f.State = f.IsArray ? EState.ValueOrEnd : EState.KeyOrEnd;
                m_Stack.Add(f);
                m_Token = f.IsArray ? EToken.StartArray : EToken.StartObject;
                return true;
            }
            if (c == '"')
            {
                m_Value = ReadString();
                m_Token = EToken.String;
            }
            else
            {
                int start = m_Pos;
                while (m_Pos < m_Text.Length && ",:{}[]\"".IndexOf(m_Text[m_Pos]) < 0 && !char.IsWhiteSpace(m_Text[m_Pos]))
                    m_Pos++;
                m_Value = m_Text.Substring(start, m_Pos - start);
                double d;
                if (m_Value != "true" && m_Value != "false" && m_Value != "null"
                    && !double.TryParse(m_Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    throw new FormatException();
                m_Token = EToken.NotString;
            }
            if (parent == null)
                m_bEnd = true;
            return true;
        }

        /// <summary>
        /// Reads a quoted string starting at the opening quote and returns it unescaped; the
        /// position ends after the closing quote.
        /// </summary>
        string ReadString()
        {
            m_Pos++;
            StringBuilder sb = null;
            int runStart = m_Pos;
            while (true)
            {
                if (m_Pos >= m_Text.Length)
                    throw new FormatException();
                char c = m_Text[m_Pos];
                if (c == '"')
                {
                    string tail = m_Text.Substring(runStart, m_Pos - runStart);
                    m_Pos++;
                    if (sb == null)
                        return tail;
                    return sb.Append(tail).ToString();
                }
                if (c != '\\')
                {
                    m_Pos++;
                    continue;
                }
                if (sb == null)
                    sb = new StringBuilder();
                sb.Append(m_Text, runStart, m_Pos - runStart);
                if (m_Pos + 1 >= m_Text.Length)
                    throw new FormatException();
                char e = m_Text[m_Pos + 1];
                m_Pos += 2;
                switch (e)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (m_Pos + 4 > m_Text.Length
                            || !int.TryParse(m_Text.Substring(m_Pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            throw new FormatException();
                        sb.Append((char)code);
                        m_Pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
                runStart = m_Pos;
            }
        }

        void SkipSpaces()
        {
            while (m_Pos < m_Text.Length)
            {
                char c = m_Text[m_Pos];
                if (char.IsWhiteSpace(c))
                {
                    m_Pos++;
                }
                else if (c == '/' && m_Pos + 1 < m_Text.Length && m_Text[m_Pos + 1] == '/')
                {
                    while (m_Pos < m_Text.Length && m_Text[m_Pos] != '\n')
                        m_Pos++;
                }
                else if (c == '/' && m_Pos + 1 < m_Text.Length && m_Text[m_Pos + 1] == '*')
                {
                    int end = m_Text.IndexOf("*/", m_Pos + 2, StringComparison.Ordinal);
                    m_Pos = end < 0 ? m_Text.Length : end + 2;
                }
                else
                {
                    break;
                }
            }
        }
    }
}
