namespace VOD
{
    /// <summary>
    /// Order of a film listing.
    /// </summary>
    public class VodSortType
    {
        public enum Types
        {
            ByCaption,
            ByYear2,
            ByIMDb,
            ByKinoPoisk,
            ByDateInProviderBase
        }

        private Types m_Type;

        public VodSortType(Types type)
        {
            m_Type = type;
        }

        public Types Type => m_Type;

        private string m_Caption = null;

        /// <summary>
        /// Name of the order in the sort list; a source may give its own, else the name of the
        /// type.
        /// </summary>
        public string Caption
        {
            get
            {
                if (!string.IsNullOrEmpty(m_Caption))
                    return m_Caption;
                switch (m_Type)
                {
                    case Types.ByCaption: return "Title";
                    case Types.ByYear2: return "Year";
                    case Types.ByIMDb: return "IMDb";
                    case Types.ByKinoPoisk: return "KinoPoisk";
                    case Types.ByDateInProviderBase: return "Date added";
                    default: return m_Type.ToString();
                }
            }
            set { m_Caption = value; }
        }
    }
}
