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
        public EQuality _Quality = EQuality.Original;
        public EServers _Server = EServers.Default;

        public PelroFenProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
            _DEFAULT_NAME = "PelroFen";
        }

        /// <summary>
        /// The playlist of the service for the login, quality and server set.
        /// </summary>
        public override void GetTaskListForProviderUpdate(ExchangeHub.UpdateProviderRequestParams p)
        {
            // FILL: the update of the PelroFen list (ExchangeHub tasks through the providers engine):
            // the service's playlist URL made from _Login, _Password, _Quality and _Server (its API
            // host per EServers), set with SetUrl, then the usual M3U update of the base class.
            throw new System.NotImplementedException("FILL");
        }
    }
}
