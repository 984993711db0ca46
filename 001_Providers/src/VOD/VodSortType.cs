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
    }
}
