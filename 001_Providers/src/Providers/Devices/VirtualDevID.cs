using BaseTypes;

namespace Providers.Devices
{
    /// <summary>
    /// Device IDs of the built-in network sources. A network device ID is
    /// DeviceIDWT(dllID, subID, tuner type): subID names the source family (NetProviders.SUB_*),
    /// dllID the list or provider inside it (0 = the family's base ID).
    /// </summary>
    public class VirtualDevID
    {
        public static DeviceIDWT g_BaseInternetTVDeviceID = new DeviceIDWT(0, NetProviders.SUB_INTERNET_TV, ETunerTypes.InternetTV);
        // List numbers follow InternetTV.ListIDManager.g_ListIDArray (index + 1).
        public static DeviceIDWT g_InternetRadioDeviceID = new DeviceIDWT(1, NetProviders.SUB_INTERNET_TV, ETunerTypes.InternetTV);
        public static DeviceIDWT g_InternetTVDeviceID = new DeviceIDWT(2, NetProviders.SUB_INTERNET_TV, ETunerTypes.InternetTV);
        public static DeviceIDWT g_InternetTVUserDeviceID = new DeviceIDWT(4, NetProviders.SUB_INTERNET_TV, ETunerTypes.InternetTV);
        public static DeviceIDWT g_InternetTVMyHtmlDeviceID = new DeviceIDWT(5, NetProviders.SUB_INTERNET_TV, ETunerTypes.InternetTV);

        public static DeviceIDWT g_CydanorTvDeviceID = new DeviceIDWT(1, NetProviders.SUB_CYDANOR_TV, ETunerTypes.IPTV);
        public static DeviceIDWT g_CydanorVodDeviceID = new DeviceIDWT(2, NetProviders.SUB_CYDANOR_TV, ETunerTypes.IPTV);
        public static DeviceIDWT g_RodinaTvDeviceID = new DeviceIDWT(1, NetProviders.SUB_RODINA_TV, ETunerTypes.IPTV);
        public static DeviceIDWT g_TorrentTVTorrent_TV_RuDeviceID = new DeviceIDWT(1, NetProviders.SUB_TORRENT_TV, ETunerTypes.IPTV);
    }
}
