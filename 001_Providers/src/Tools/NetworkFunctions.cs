/*
 * Finds a hardware address among the machine's Ethernet and Wi-Fi adapters, preferring an adapter
 * that is up.
 */
using System.Net.NetworkInformation;

namespace Tools
{
    public class NetworkFunctions
    {
        /// <summary>
        /// Hardware address of the first working Ethernet or Wi-Fi adapter as upper-case hex
        /// without separators, e.g. "001A2B3C4D5E"; defaultValue when there is none.
        /// </summary>
        public static string GetMAC(string defaultValue)
        {
            // A NetworkInformationException while listing adapters gives defaultValue.
            try
            {
                string any = null;
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Only Ethernet, Gigabit Ethernet and Wi-Fi adapters count; loopback, tunnel
                    // and other kinds are skipped.
                    if (ni.NetworkInterfaceType != NetworkInterfaceType.Ethernet
                        && ni.NetworkInterfaceType != NetworkInterfaceType.Wireless80211
                        && ni.NetworkInterfaceType != NetworkInterfaceType.GigabitEthernet)
                        continue;
                    byte[] bytes = ni.GetPhysicalAddress().GetAddressBytes();
                    // An adapter without an address, or whose address bytes are all zero, is
                    // passed over.
                    if (bytes.Length == 0 || System.Array.TrueForAll(bytes, b => b == 0))
                        continue;
                    string mac = ni.GetPhysicalAddress().ToString();
                    // An adapter that is up is returned at once; otherwise the first usable one is
                    // kept as a fallback. So a down Ethernet adapter listed before an up Wi-Fi
                    // adapter gives the Wi-Fi address.
                    if (ni.OperationalStatus == OperationalStatus.Up)
                        return mac;
                    if (any == null)
                        any = mac;
                }
                if (any != null)
                    return any;
            }
            catch (NetworkInformationException)
            {
            }
            return defaultValue;
        }
    }
}
