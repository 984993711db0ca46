using System.Globalization;

namespace BaseTypes
{
    /// <summary>
    /// A provider's own ID of a channel, film or file, with its kind. Numbers are kept as their
    /// decimal text, so OttID(t, 42) and OttID(t, "42") are the same ID.
    /// </summary>
    public struct OttID
    {
        EOttIdType m_Type;
        string m_Value;

        public OttID(EOttIdType type, string value)
        {
            m_Type = type;
            m_Value = value ?? "";
        }

        public OttID(EOttIdType type, ulong value)
        {
            m_Type = type;
            m_Value = value.ToString(CultureInfo.InvariantCulture);
        }

        public OttID(EOttIdType type, uint value)
            : this(type, (ulong)value)
        {
        }

        public static OttID Empty()
        {
            return new OttID(EOttIdType.Undefined, "");
        }

        public EOttIdType Type => m_Type;

        public bool IsEmpty => string.IsNullOrEmpty(m_Value);

        public string AsString()
        {
            return m_Value ?? "";
        }

        /// <summary>
        /// True for decimal text that reads back the same from its number ("42", not "042" or "+42").
        /// </summary>
        internal static bool IsCanonicalNumber(string s, out ulong n)
        {
            n = 0;
            if (string.IsNullOrEmpty(s) || (s.Length > 1 && s[0] == '0'))
                return false;
            foreach (char c in s)
                if (c < '0' || c > '9')
                    return false;
            return ulong.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n);
        }

        public override bool Equals(object obj)
        {
            return obj is OttID o && o.m_Type == m_Type && o.AsString() == AsString();
        }

        public override int GetHashCode()
        {
            return ((int)m_Type * 397) ^ AsString().GetHashCode();
        }

        public override string ToString()
        {
            return AsString();
        }
    }
}
