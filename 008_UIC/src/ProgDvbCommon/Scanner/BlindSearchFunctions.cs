/*
 * Expands an IPTV blind-search range into a count and, optionally, a list of transponders. The
 * range is given as text: first and last multicast IPv4 address, and first and last port.
 * Addresses are parsed into a uint with the first octet highest, and ports must lie in 1..65535.
 * Any parse failure or reversed range leaves counter at 0 and the list unchanged. When the
 * provider has a proxy enabled with a host, each URL goes through that HTTP relay instead of plain
 * udp.
 */
using System.Collections.Generic;
using BaseTypes;

namespace ProgDvbCommon.Scanner
{
    /// <summary>
    /// The steps of an IPTV blind search (a range of multicast addresses and ports).
    /// </summary>
    public static class BlindSearchFunctions
    {
        /// <summary>
        /// Adds one transponder per multicast address and port of the range to list (when list is
        /// not null) and gives their count in counter; the list holds at most maxSteps.
        /// </summary>
        public static void IPTV_UpdateStepsValue(List<TransponderInfo> list, out long counter, string fromMulticast, string toMulticast, string fromPort, string toPort, int maxSteps, Providers.BlindSearchIPTVProvider prov)
        {
            counter = 0;
            uint addr0, addr1;
            int port0, port1;
            if (!ParseIPv4(fromMulticast, out addr0) || !ParseIPv4(toMulticast, out addr1))
                return;
            if (!ParsePort(fromPort, out port0) || !ParsePort(toPort, out port1))
                return;
            // A reversed address or port range counts as no steps, and counter stays 0.
            if (addr1 < addr0 || port1 < port0)
                return;
            long ports = port1 - port0 + 1;
            // Uses long arithmetic so a full address range times many ports cannot overflow.
            // Example: 239.0.0.1..239.0.0.3 with ports 1234..1235 gives 3 × 2 = 6. The count is
            // set before the null check, so a caller can pass a null list just to count.
            counter = ((long)addr1 - addr0 + 1) * ports;
            if (list == null)
                return;

            bool proxy = prov != null && prov.m_bProxyEnable && !string.IsNullOrEmpty(prov.m_ProxyHost);
            for (long a = addr0; a <= addr1; a++)
            {
                // Unpacks the octets from highest to lowest, so the value 0xEF000001 prints back
                // as 239.0.0.1.
                string addr = string.Format("{0}.{1}.{2}.{3}", (a >> 24) & 0xFF, (a >> 16) & 0xFF, (a >> 8) & 0xFF, a & 0xFF);
                for (int port = port0; port <= port1; port++)
                {
                    // The list is not cleared here, so entries already in it count toward
                    // maxSteps. counter keeps the full range size even when the list stops short.
                    if (list.Count >= maxSteps)
                        return;
                    TransponderInfo tr = new TransponderInfo();
                    tr.m_Url = proxy ?
                        string.Format("http://{0}:{1}/udp/{2}:{3}", prov.m_ProxyHost, prov.m_ProxyPort, addr, port) :
                        string.Format("udp://@{0}:{1}", addr, port);
                    // The port is added to the channel name only when the range covers more than
                    // one port.
                    tr.m_ChName = ports > 1 ? addr + ":" + port.ToString() : addr;
                    list.Add(tr);
                }
            }
        }

        static bool ParseIPv4(string s, out uint v)
        {
            v = 0;
            if (string.IsNullOrEmpty(s))
                return false;
            string[] parts = s.Trim().Split('.');
            if (parts.Length != 4)
                return false;
            foreach (string p in parts)
            {
                byte b;
                // NumberStyles.None rejects signs, spaces and thousands separators inside an
                // octet, and byte.TryParse rejects values over 255.
                if (!byte.TryParse(p, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out b))
                    return false;
                v = (v << 8) | b;
            }
            return true;
        }

        static bool ParsePort(string s, out int v)
        {
            v = 0;
            // Port 0 and anything over 65535 are rejected, and surrounding spaces are trimmed
            // before parsing.
            return !string.IsNullOrEmpty(s)
                && int.TryParse(s.Trim(), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out v)
                && v > 0 && v <= 65535;
        }
    }
}
