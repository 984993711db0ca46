/*
 * Holds the host, port and password of a network media-server provider. It writes them into the
 * provider config file under the provider's key after the base fields and reads them back the same
 * way. Its caption shows host and port once a host is set, and the settings dialog is opened
 * through PEMain.st.Dialogs.
 */
using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The channels of the vendor's media server on the network (its address, port and
    /// password).
    /// </summary>
    public class ProgMediaClientProvider : BaseNetProvider
    {
        public string m_Url = "";
        public int m_Port = 0;
        public string m_Password = "";

        public ProgMediaClientProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        /// <summary>
        /// The server's page (ProgMediaClientProperties): its address, port and password.
        /// </summary>
        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.ProgMediaClientOptionsDlg(owner, this, result_action);
        }

        public override string GetCaption()
        {
            // Host "srv" with port 8080 gives "srv:8080". Port 0 gives just "srv", and an empty
            // host falls back to the base caption.
            return string.IsNullOrEmpty(m_Url) ? base.GetCaption() : m_Url + (m_Port > 0 ? ":" + m_Port.ToString() : "");
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Host", m_Url);
            ini.WriteInt(key, "Port", m_Port);
            ini.WriteString(key, "Password", m_Password);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            // The current values act as the defaults, so keys missing from the file keep what the
            // fields held before Load.
            m_Url = ini.ReadString(key, "Host", m_Url);
            m_Port = ini.ReadInt(key, "Port", m_Port);
            m_Password = ini.ReadString(key, "Password", m_Password);
        }
    }
}
