using System;
using BaseTypes;

namespace Providers.Satellite
{
    /// <summary>
    /// Key of a transponder list: tuner type plus the list name (a satellite position as four
    /// digits of tenths of a degree, e.g. "0130", a region ID, or a playlist ID).
    /// </summary>
    public class CTransponderListID : IComparable<CTransponderListID>
    {
        private ETunerTypes m_Type;
        private string m_ID;

        public CTransponderListID(ETunerTypes type, string id)
        {
            m_Type = type;
            m_ID = id ?? "";
        }

        public CTransponderListID(ETunerTypes type, ushort positionX10)
            : this(type, positionX10.ToString("0000"))
        {
        }

        /// <summary>
        /// For a satellite position given as an int (tenths of a degree).
        /// </summary>
        public CTransponderListID(ETunerTypes type, int positionX10)
            : this(type, (ushort)positionX10)
        {
        }

        /// <summary>
        /// No list chosen ("None" in the settings).
        /// </summary>
        public static CTransponderListID Empty => new CTransponderListID(ETunerTypes.UNKNOW, "");

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(m_ID);
        }

        /// <summary>
        /// The satellite position (tenths of a degree) a satellite list ID names; -1 when the ID is
        /// not a position.
        /// </summary>
        public int SatPosition
        {
            get
            {
                int v;
                return m_ID.Length > 0 && int.TryParse(m_ID, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : -1;
            }
        }

        public ETunerTypes Type => m_Type;

        /// <summary>
        /// The list name as used in the transponder files (file or section name).
        /// </summary>
        public string GetIDForTransponderListsBase()
        {
            return m_ID;
        }

        public int CompareTo(CTransponderListID other)
        {
            if (other == null)
                return 1;
            int c = ((int)m_Type).CompareTo((int)other.m_Type);
            return c != 0 ? c : string.CompareOrdinal(m_ID, other.m_ID);
        }

        public bool IsSame(CTransponderListID other)
        {
            return other != null && CompareTo(other) == 0;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", m_Type, m_ID);
        }
    }
}
