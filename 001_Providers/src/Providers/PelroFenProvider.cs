/*
 * Holds the PelroFen account settings and builds the playlist URL from them before each provider
 * update. It keeps them in the providers config file under its key, beside the base settings.
 */
using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The PelroFen IPTV service: login, password, stream quality and server.
    /// </summary>
    public class PelroFenProvider : IptvProvider
    {
        public enum EQuality
        {
            Middle,
            Original
        }

        public enum EServers
        {
            Default,
            Germany1,
            Czeh,
            Germany2,
            Spanish,
            Netherland,
            France
        }

        public string _Login = "";
        public string _Password = "";
        /// <summary>
        /// Original quality selects the ts output in the playlist URL, and Middle selects m3u8.
        /// </summary>
        public EQuality _Quality = EQuality.Original;
        public EServers _Server = EServers.Default;

        public PelroFenProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
            _DEFAULT_NAME = "PelroFen";
        }

        /// <summary>
        /// Root of the service's playlist API, set by the host (the edition).
        /// </summary>
        public static string g_ApiHost = "";

        /// <summary>
        /// The playlist of the service for the login, quality and server set; without a login
        /// nothing is queued.
        /// </summary>
        public override void GetTaskListForProviderUpdate(ExchangeHub.UpdateProviderRequestParams p)
        {
            // With no host or no login the method returns before calling the base, so nothing is
            // queued.
            if (string.IsNullOrEmpty(g_ApiHost) || string.IsNullOrEmpty(_Login))
                return;
            // Login and password are URL-escaped, and the host loses its trailing slashes so no
            // double slash appears. The server goes in as its enum name lowercased; for example,
            // Germany1 gives server=germany1.
            SetUrl(string.Format("{0}/get.php?username={1}&password={2}&type=m3u_plus&output={3}&server={4}",
                g_ApiHost.TrimEnd('/'), System.Uri.EscapeDataString(_Login), System.Uri.EscapeDataString(_Password ?? ""),
                _Quality == EQuality.Original ? "ts" : "m3u8", _Server.ToString().ToLowerInvariant()));
            base.GetTaskListForProviderUpdate(p);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "PfLogin", _Login ?? "");
            ini.WriteString(key, "PfPassword", _Password ?? "");
            ini.WriteString(key, "PfQuality", _Quality.ToString());
            ini.WriteString(key, "PfServer", _Server.ToString());
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            _Login = ini.ReadString(key, "PfLogin", "");
            _Password = ini.ReadString(key, "PfPassword", "");
            // TryParse sets the enum to its default when the stored text is unknown. An
            // unrecognised quality therefore becomes Middle and an unrecognised server becomes
            // Default, not the value held before.
            System.Enum.TryParse(ini.ReadString(key, "PfQuality", _Quality.ToString()), out _Quality);
            System.Enum.TryParse(ini.ReadString(key, "PfServer", _Server.ToString()), out _Server);
        }
    }
}
