using BaseTypes;

namespace ProgDvbCommon.Scanner
{
    /// <summary>
    /// Texts of the scanner page.
    /// </summary>
    public static class Static
    {
        /// <summary>
        /// The transponder of a channel as one line: frequency (MHz), polarisation and symbol rate
        /// (kS/s) for DVB, e.g. "11727 V 27500"; the URL's host for network channels.
        /// </summary>
        public static string GetTransponderCaptionForChannel(Channel ch)
        {
            if (ch == null)
                return "";
            if (ch.m_ID.m_DevID.IsNetDevice)
            {
                System.Uri u;
                if (!string.IsNullOrEmpty(ch.m_Url) && System.Uri.TryCreate(ch.m_Url, System.UriKind.Absolute, out u))
                    return u.Host;
                return ch.m_Url ?? "";
            }
            string s = (ch.m_Frequency / 1000).ToString();
            if (ch.m_TunerType == ETunerTypes.Satellite)
                s += ch.m_IsVertPol ? " V" : " H";
            if (ch.m_SymbolRate > 0)
                s += " " + (ch.m_SymbolRate / 1000).ToString();
            return s;
        }
    }
}
