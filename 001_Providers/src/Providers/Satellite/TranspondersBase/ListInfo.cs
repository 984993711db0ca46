using BaseTypes;

namespace Providers.Satellite.TranspondersBase
{
    /// <summary>
    /// One transponder list offered for a tuner type: its ID and what the user sees (region and
    /// city for terrestrial and cable lists, a caption otherwise).
    /// </summary>
    public class ListInfo
    {
        /// <summary>
        /// Separates region and city in a region ID; IDs are also used as file names.
        /// </summary>
        public const char REGION_DIV = '#';

        public CTransponderListID m_ID;
        public string m_Region = "";
        public string m_City = "";
        private string m_Caption = null;

        public string Caption
        {
            get
            {
                if (!string.IsNullOrEmpty(m_Caption))
                    return m_Caption;
                return (string.IsNullOrEmpty(m_City) ? m_Region : m_Region + " " + m_City).Trim();
            }
            set { m_Caption = value; }
        }

        /// <summary>
        /// "region" or "region#city".
        /// </summary>
        public static string GetRegionStringID(string region, string city)
        {
            region = region ?? "";
            return string.IsNullOrEmpty(city) ? region : region + REGION_DIV + city;
        }

        public static CTransponderListID GetRegionID(ETunerTypes type, string region, string city)
        {
            return new CTransponderListID(type, GetRegionStringID(region, city));
        }

        /// <summary>
        /// Splits a region ID; false for an empty ID.
        /// </summary>
        public static bool ExtractRegionID(string id, out string region, out string city)
        {
            region = "";
            city = "";
            if (string.IsNullOrEmpty(id))
                return false;
            int p = id.IndexOf(REGION_DIV);
            if (p < 0)
            {
                region = id;
            }
            else
            {
                region = id.Substring(0, p);
                city = id.Substring(p + 1);
            }
            return true;
        }
    }
}
