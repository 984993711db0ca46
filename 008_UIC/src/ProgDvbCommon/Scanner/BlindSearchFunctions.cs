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
        /// not null) and gives their count in counter; at most maxSteps are made.
        /// </summary>
        public static void IPTV_UpdateStepsValue(List<TransponderInfo> list, out long counter, string fromMulticast, string toMulticast, string fromPort, string toPort, int maxSteps, Providers.BlindSearchIPTVProvider prov)
        {
            // FILL: callers ScanerPage.model.cs:152 (builds the scan list, one call per band) and
            // TVSources/UIC.UDP_Proxy.cs (list null: only the count for the page). Parse the IPv4
            // addresses and the ports (bad text: counter 0); counter = addresses * ports; with a list,
            // add for each address and port (up to maxSteps in total) a TransponderInfo whose m_Url is
            // "udp://@addr:port" (through prov's UDP proxy settings when it has one) and m_ChName the
            // address.
            throw new System.NotImplementedException("FILL");
        }
    }
}
