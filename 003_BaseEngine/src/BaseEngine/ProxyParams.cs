/*
 * Holds proxy settings: an enabled flag, host and port, and an optional login and password.
 */
namespace BaseEngine
{
    public class ProxyParams
    {
        public bool m_bEnabled;
        public string m_Host;
        public int m_Port;
        public bool m_bAuthenticationEnabled;
        public string m_Login;
        public string m_Password;
    }
}
