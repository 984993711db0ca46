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

        public override string GetCaption()
        {
            return string.IsNullOrEmpty(m_Url) ? base.GetCaption() : m_Url + (m_Port > 0 ? ":" + m_Port.ToString() : "");
        }
    }
}
